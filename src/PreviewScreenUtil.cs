using UnityEngine;

/// <summary>
/// Screen helpers of the plug-in's preview scenes (XScaleModifayer).
/// </summary>
public static class PreviewScreenUtil
{
    /// <summary>
    /// The screen rectangle, in pixels, that the object's renderer covers as the main camera sees
    /// it.
    /// </summary>
    public static Rect getObjectBounds(GameObject go)
    {
        Bounds bounds = go.GetComponent<Renderer>().bounds;
        Vector3 min = Camera.main.WorldToScreenPoint(bounds.min);
        Vector3 max = Camera.main.WorldToScreenPoint(bounds.max);
        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }
}
