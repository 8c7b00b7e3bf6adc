/*
 * Scales the attached camera's orthographic size once in Awake by 16:9 divided by the current
 * aspect; on a 4:3 screen (aspect 1.333) the size grows by about 1.333.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class AspectRationCameraSizeControl : MonoBehaviour
{
    float m_ControledSize;

    public float ControledSize
    {
        get { return m_ControledSize; }
    }


    void Awake()
    {
        Camera Camera = GetComponent<Camera>();
        float aspectRatio = 1.7777778f / Camera.aspect; // 16:9
        m_ControledSize = Camera.orthographicSize;
        m_ControledSize *= aspectRatio;

        Camera.orthographicSize = m_ControledSize;
    }
}
