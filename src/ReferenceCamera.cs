/*
 * Copies another camera's orthographic size onto this camera every frame in LateUpdate, after
 * Update code has had a chance to change it.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ReferenceCamera : MonoBehaviour
{

    public Camera m_ReferenceCamera;
    private Camera m_Camera;


    private void Awake()
    {
        m_Camera = GetComponent<Camera>();

    }


    private void LateUpdate()
    {


        if (m_ReferenceCamera != null && m_Camera != null)
        {
            m_Camera.orthographicSize = m_ReferenceCamera.orthographicSize;
        }
    }

}
