using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every live instance of T from Awake until OnDestroy, so callers can wait until none is
/// left. Derived classes overriding OnDestroy must call base.OnDestroy.
/// </summary>
public class ManageObject<T> : MonoBehaviour where T : ManageObject<T>
{
    static List<T> m_List = new List<T>();

    public static bool IsEmpty()
    {
        return m_List.Count == 0;
    }

    protected virtual void Awake()
    {
        m_List.Add((T)this);
    }

    protected virtual void OnDestroy()
    {
        m_List.Remove((T)this);
    }
}
