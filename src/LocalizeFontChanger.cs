/*
 * Applies a runtime-loaded font to Text components. Every live instance is kept in a static list,
 * so SetLoadedFont updates existing objects and Start covers objects created later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LocalizeFontChanger : MonoBehaviour
{
    public static void SetLoadedFont( Font _font )
    {
        m_Font = _font;
        foreach( var t in m_List )
        {
            t.ApplyFont( m_Font );
        }
    }
    private static List< LocalizeFontChanger > m_List = new List< LocalizeFontChanger >();
    void Awake () 
    {
        m_List.Add( this );
    }

    void OnDestroy()
    {
        m_List.Remove( this );
    }

	void Start ()
    {
        if( m_Font != null )
        {
            ApplyFont( m_Font );
        }
	}
    void ApplyFont( Font _font )
    {
        var texts = GetComponents< Text >();
        foreach( var text in texts )
        {
            // Only empty font slots are filled, so a font set in the inspector is kept.
            if( text.font == null )
            {
                text.font = _font;
            }
        }
    }

    static Font m_Font;
}
