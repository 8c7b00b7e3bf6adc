/*
 * Keeps a non-negative count for each member of enum T, and a member counts as active while its
 * count is above zero. SetFlag raises OnChangeFlag only when a member crosses between active and
 * inactive. Active replays true for every member that is already active.
 */
using UnityEngine;
using System;

public class EnumFlagCount<T> where T : struct
{
    public delegate void OnChangeFlagDelegae(T _type, bool active);
    public OnChangeFlagDelegae OnChangeFlag;

    /// <summary>
    /// Slots are indexed by each member's int value, so the values must run from 0 to n-1.
    /// </summary>
    int[] m_FlagsCount = new int[Enum.GetNames(typeof(T)).Length];
    
    public void SetFlag(T _type, int _count, bool _overwrite = true)
    {
        _count = Mathf.Max(0, _count);

        int key = (int)Enum.Parse(typeof(T), _type.ToString());
        int current = m_FlagsCount[key];
        bool oldActive = current > 0;

        int update = 0;
        if( _overwrite )
        {
            update = _count;
        }
        else
        {
            // Without overwrite the larger count is kept: current 3 with _count 1 stays 3.
            update = Mathf.Max(_count, current);
        }

        m_FlagsCount[key] = update;
        bool newActive = update > 0;

        if(newActive != oldActive && OnChangeFlag != null )
        {
            OnChangeFlag(_type, newActive);
        }
    }

    public int GetFlagCount(T _type)
    {
        int key = (int)Enum.Parse(typeof(T), _type.ToString());
        return  m_FlagsCount[key];
    }

    public bool IsFlag(T _type)
    {
        return GetFlagCount(_type) > 0;
    }

    public void ClearFlag(T _type)
    {
        // Zeroes the slot without raising OnChangeFlag, even if the member was active.
        int key = (int)Enum.Parse(typeof(T), _type.ToString());
        m_FlagsCount[key] = 0;
    }

    public void Active()
    {
        for( int i=0;i<m_FlagsCount.Length;++i)
        {
            if( m_FlagsCount[i] > 0 && OnChangeFlag != null)
            {
                OnChangeFlag(TypeHelper.GetEnum<T>(i), true);
            }
        }
    }
}
