using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A reward icon of the dungeon result: it pops out of its box, then moves to its slot of the
/// centre group. The setters return the icon so they can be chained.
/// </summary>
public class RewardItemIcon : MonoBehaviour
{
    const float MoveTime = 0.3f;
    const float PopTime = 0.2f;

    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Text countText;

    public RewardItemIcon SetSprite(Sprite sprite)
    {
        iconImage.sprite = sprite;
        return this;
    }

    public RewardItemIcon SetCount(int count)
    {
        countText.text = count.ToString();
        return this;
    }

    /// <summary>
    /// The icons of one rare box pop one after another, index 0 first, 0.1 seconds apart.
    /// </summary>
    public void RareBoxIconAnimation(int index)
    {
        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one, PopTime).setDelay(index * 0.1f).setEase(LeanTweenType.easeOutQuart);
    }

    /// <summary>
    /// Goes under the slot and glides to its centre after delay seconds.
    /// </summary>
    public void MoveCenterAction(Transform slot, float delay)
    {
        transform.SetParent(slot, true);
        LeanTween.moveLocal(gameObject, Vector3.zero, MoveTime).setDelay(delay).setEase(LeanTweenType.easeOutExpo);
    }

    /// <summary>
    /// The skip of the direction: any motion stops and the icon sits in its slot at once.
    /// </summary>
    public void SkipAction(Transform slot)
    {
        LeanTween.cancel(gameObject);
        transform.SetParent(slot, false);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        gameObject.SetActive(true);
    }
}
