/*
 * Each LateUpdate copies orthographic size, position and view matrix from the
 * CameraDirectionManager's control camera, so this camera mirrors it after that frame's Update.
 */
using UnityEngine;
using AL;

public class DirectionCamera : MonoBehaviour
{
	private Camera								m_Camera;
	private Transform							m_Trans;

	private void Start()
	{
		m_Camera				=		GetComponent<Camera>();
		m_Trans					=		transform;
	}

	public void LateUpdate()
	{
		var cameraControl = Singleton<CameraDirectionManager>.Instance.ControlCamera;
		m_Camera.orthographicSize = cameraControl.orthographicSize;
		m_Trans.position = cameraControl.transform.position;
		m_Camera.worldToCameraMatrix = cameraControl.worldToCameraMatrix;
	}
}
