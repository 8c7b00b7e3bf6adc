/*
 * Places a finger marker over the board's tutorial move position once at start. The world point
 * goes through the actor camera to the screen, then into the UI camera's world space.
 */
using UnityEngine;

public class DungeonTutorialPanel : MonoBehaviour
{
    [SerializeField]
    Camera actorCamera;
    [SerializeField]
    Camera uiCamera;

    [SerializeField]
    GameObject fingerGameObject;

    void Start()
    {
        Vector3 fingerPos = MonoSingle<BoardLogic>.mThis.tutorialmovePosition;
        fingerPos = uiCamera.ScreenToWorldPoint(actorCamera.WorldToScreenPoint(fingerPos));

        fingerGameObject.transform.position = fingerPos;
        // The +50 and -20 offsets are applied in local space after the world placement, and z is
        // forced to 0.
        fingerGameObject.transform.localPosition = new Vector3(fingerGameObject.transform.localPosition.x + 50, fingerGameObject.transform.localPosition.y - 20, 0);
    }
}
