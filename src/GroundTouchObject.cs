/*
 * Shows or hides a tinted sprite on its own GameObject, and keeps each awake instance in a shared
 * static list from Awake until OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundTouchObject : MonoBehaviour
{

    /// <summary>
    /// Relies on Awake having run, because it uses the renderer cached there.
    /// </summary>
    public void Show(Color _color)
    {
        m_SpriteRenderer.color = _color;
        m_SpriteRenderer.enabled = true;
    }

    SpriteRenderer m_SpriteRenderer;

    public void Hide()
    {
        m_SpriteRenderer.color = Color.white;
        m_SpriteRenderer.enabled = false;
    }

    static List<GroundTouchObject> m_List = new List<GroundTouchObject>();
    public int m_Index = -1;
    private void Awake()
    {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        m_List.Add(this);
    }

    private void OnDestroy()
    {
        m_List.Remove(this);
    }
}
