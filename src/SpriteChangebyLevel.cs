using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the sprite of its image for a level: the levels 1 to max are split evenly over frameMax
/// sprites, so the sprite changes every max / frameMax levels.
/// </summary>
[RequireComponent(typeof(Image))]
public class SpriteChangebyLevel : MonoBehaviour
{
    [SerializeField]
    private Sprite[] sprites;

    /// <summary>
    /// For example with max 10 and frameMax 5, levels 1-2 take sprite 0 and levels 9-10 sprite 4.
    /// A level below 1 takes the first sprite and one above max the last.
    /// </summary>
    public void SetLevel(int level, int max, int frameMax)
    {
        if (sprites == null || sprites.Length == 0 || max <= 0 || frameMax <= 0)
            return;

        int index = (Mathf.Clamp(level, 1, max) - 1) * frameMax / max;
        index = Mathf.Min(index, Mathf.Min(frameMax, sprites.Length) - 1);
        GetComponent<Image>().sprite = sprites[index];
    }
}
