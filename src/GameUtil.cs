using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameUtil
{
    /// <summary>
    /// A unix time in milliseconds (as the server sends them) as a UTC DateTime.
    /// </summary>
    public static DateTime GetTimeUTC(long milliseconds)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).UtcDateTime;
    }

    public static string EscapeURL(string text)
    {
        return Uri.EscapeDataString(text);
    }

    /// <summary>
    /// The middle of the positions (their average).
    /// </summary>
    public static Vector2 ComputeCenterPos(List<Vector2> positions)
    {
        Vector2 sum = Vector2.zero;
        foreach (Vector2 pos in positions)
            sum += pos;
        return positions.Count == 0 ? sum : sum / positions.Count;
    }

    /// <summary>
    /// Every T on the objects and their children.
    /// </summary>
    public static List<T> GetComponentsAll<T>(this List<GameObject> objects) where T : Component
    {
        List<T> ret = new List<T>();
        foreach (GameObject go in objects)
            ret.AddRange(go.GetComponentsInChildren<T>(true));
        return ret;
    }

    public static void SetAlpha(this List<SpriteRenderer> renderers, float alpha)
    {
        foreach (SpriteRenderer renderer in renderers)
        {
            Color color = renderer.color;
            color.a = alpha;
            renderer.color = color;
        }
    }

    /// <summary>
    /// An alert that can only send the player back to the title, where the game starts again.
    /// </summary>
    public static void Alert_GameRestart(string title, string desc)
    {
        AlertManager.inst.ShowAlertView(title, desc, new string[] { BuiltInStringTable.Instance.GetString("CONFIRM") }, false,
            (view, button) => Singleton<GameSceneManager>.Instance.GoTitle(), null, null, true);
    }
}
