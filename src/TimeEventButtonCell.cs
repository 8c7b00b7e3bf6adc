using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One icon of the time-event notice: the event's icon and bonus text; touching it reports its
/// index to the notice, which shows the event's details.
/// </summary>
public class TimeEventButtonCell : MonoBehaviour
{
    [SerializeField]
    private Button button;
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Text valueText;

    public void SetData(Action<int> touchCB, int index, Sprite sprite, string text)
    {
        iconImage.sprite = sprite;
        valueText.text = text;
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => touchCB(index));
    }
}
