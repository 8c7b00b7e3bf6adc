/*
 * Moves a GameObject or Transform to one of nine screen anchors, optionally inset by a pixel
 * offset and seen through a given camera. Every overload forwards to DoScreenPlacement, filling in
 * Vector2.zero and Camera.main when the offset or the camera is left out. DoScreenPlacement builds
 * a screen point from the anchor and offset, converts it to a world point at the target's current
 * depth, and sets the target's world position.
 */
using UnityEngine;

public static class ScreenPlacementExtension
{
    public static void ScreenPlacement(this GameObject target,
                                        ScreenPosition position)
    {
        // Uses Camera.main, so the scene needs a camera tagged MainCamera.
        DoScreenPlacement(target.transform, position,
                             Vector2.zero, Camera.main);
    }
 
	public static void ScreenPlacement(this GameObject target,
										ScreenPosition position, 
										Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, 
			             Vector2.zero, renderingCamera);
	}

    public static void ScreenPlacement(this GameObject target,
                                        ScreenPosition position,
                                        Vector2 pixelsFromEdge)
    {
        DoScreenPlacement(target.transform, position,
                                pixelsFromEdge, Camera.main);
    }
 
    public static void ScreenPlacement(this GameObject target,
				                        ScreenPosition position,
				                        Vector2 pixelsFromEdge,
				                        Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position,
                                pixelsFromEdge, renderingCamera);
    }



	
	/// <summary>
	/// Same four overloads for a Transform; target.transform here is the Transform itself.
	/// </summary>
	public static void ScreenPlacement(this Transform target,
										ScreenPosition position)
	{
		DoScreenPlacement(target.transform, position,
			Vector2.zero, Camera.main);
	}
	
	public static void ScreenPlacement(this Transform target,
										ScreenPosition position, 
										Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, 
			Vector2.zero, renderingCamera);
	}
	
	public static void ScreenPlacement(this Transform target,
										ScreenPosition position,
										Vector2 pixelsFromEdge)
	{
		DoScreenPlacement(target.transform, position,
			pixelsFromEdge, Camera.main);
	}
	
	public static void ScreenPlacement(this Transform target,
										ScreenPosition position,
										Vector2 pixelsFromEdge,
										Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position,
			pixelsFromEdge, renderingCamera);
	}

    private static void DoScreenPlacement(this Transform target,
                                            ScreenPosition position,
                                            Vector2 pixelsFromEdge,
                                            Camera renderingCamera)
    {     
 
        Vector3 screenPos = Vector3.zero;
		float cameraZPosition;
 
		// Distance along z from the camera to the target, so ScreenToWorldPoint keeps the target
		// at its own depth. For example, a camera at z -10 and a target at z 0 give 10, leaving
		// the target at z 0 for a camera facing +z.
		cameraZPosition = -renderingCamera.transform.position.z + target.position.z;
 
        // Screen coordinates start at the bottom left. The x offset pushes in from the left or
        // right edge. The y offset moves the point down on the upper and middle rows but up on the
        // lower row, and the middle column shifts right by x.
        switch(position)
        {

            case ScreenPosition.UpperLeft:
                
                screenPos = renderingCamera.ScreenToWorldPoint( new Vector3(pixelsFromEdge.x , Screen.height - pixelsFromEdge.y, cameraZPosition) );
                
                break;
 
            case ScreenPosition.UpperMiddle:
 
                // Screen.width/2 is integer division, so an odd width such as 1081 gives 540.
                screenPos = renderingCamera.ScreenToWorldPoint( new Vector3(Screen.width/2 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, cameraZPosition) );

                break;
 
            case ScreenPosition.UpperRight:
 
                // For example, a 1920×1080 screen and an offset of (50, 30) give the screen point
                // (1870, 1050).
                screenPos = renderingCamera.ScreenToWorldPoint( new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, cameraZPosition) );

                break;
 
            case ScreenPosition.Left:
 
                screenPos = renderingCamera.ScreenToWorldPoint( new Vector3(pixelsFromEdge.x, (Screen.height/2) - pixelsFromEdge.y, cameraZPosition) );

                break;
 
            case ScreenPosition.Middle:
 
                screenPos = renderingCamera.ScreenToWorldPoint( new Vector3((Screen.width/2) + pixelsFromEdge.x, (Screen.height/2) - pixelsFromEdge.y, cameraZPosition) );

                break;
 
            case ScreenPosition.Right:
			
                screenPos = renderingCamera.ScreenToWorldPoint( new Vector3(Screen.width - pixelsFromEdge.x, (Screen.height/2) - pixelsFromEdge.y, cameraZPosition) );

                break;

            case ScreenPosition.LowerLeft:
 
                screenPos = renderingCamera.ScreenToWorldPoint( new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, cameraZPosition) );

                break;
 
            case ScreenPosition.LowerMiddle:
 
                screenPos = renderingCamera.ScreenToWorldPoint( new Vector3((Screen.width/2) + pixelsFromEdge.x, pixelsFromEdge.y, cameraZPosition) );

                break;
 
            case ScreenPosition.LowerRight:
 
                screenPos = renderingCamera.ScreenToWorldPoint( new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, cameraZPosition) );

                break;
 
        }
 
        // A position outside the nine cases leaves screenPos at zero, which puts the target at the
        // world origin.
        target.transform.position = screenPos; 
 
    }
}
