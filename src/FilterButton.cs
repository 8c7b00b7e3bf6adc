/*
 * Sets up one filter button with a label, an icon and a click callback that gets back the value
 * the button was given, and can grey out and lock the button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FilterButton : MonoBehaviour 
{
    [SerializeField]
    private Image filterIconImage;
    [SerializeField]
    private Text filterNameText;
    [SerializeField]
    private Button thisButton;

    public void SetFilterButton<T>(T enumIndex, string filterNameStr, Sprite sprite, Action<T> touchButtonCB) where T : struct
    {
        filterNameText.text = filterNameStr;
        filterIconImage.sprite = sprite;

        // Clearing first keeps a reused button from invoking earlier callbacks too.
        thisButton.onClick.RemoveAllListeners();
        thisButton.onClick.AddListener(()=>
            {
                if(touchButtonCB != null)
                    touchButtonCB(enumIndex);
                
                Sounds.click();
            });
    }

    public void SetEnable(bool isEnable)
    {
        filterIconImage.color = isEnable ? Color.white : Color.gray;
        filterNameText.color = isEnable ? Color.white : Color.gray;
        thisButton.image.color = isEnable ? Color.white : Color.gray;
        thisButton.interactable = isEnable;
    }
}
