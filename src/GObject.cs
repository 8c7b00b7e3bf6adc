using UnityEngine;

/// <summary>
/// Base of the objects placed in a scene: board props, board actors and battle actors. It keeps
/// its own transform in m_Trans from Awake on.
/// </summary>
public class GObject : MonoBehaviour
{
    /// <summary>
    /// Facing read straight from the tables (event look, dungeon dir), so the values are fixed:
    /// 0 to 3 run clockwise from Right and opposite faces differ by 2.
    /// </summary>
    public enum Direction
    {
        none = -1,
        Right = 0,
        Down,
        Left,
        Up,
    }

    public Transform m_Trans;

    protected virtual void Awake()
    {
        m_Trans = transform;
    }
}
