/*
 * Confirmation popup showing a title, a message and a cost with a gold or crystal icon; either
 * button hides it and runs the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using static _Datatable;
using System;

public class AtlierConfirmPopup : PopupUI
{
    [SerializeField] private Text titleText;
    [SerializeField] private Text contentText;
    [SerializeField] private Text goldCountText;
    [SerializeField] private Button confirmButton;
    [SerializeField] private Button cancelButton;
    [SerializeField] private Image goldImage;
    [SerializeField] private Image crystalImage;
    private Action _confirmCB;
    private Action _cancelmCB;

    public void SetData(string titleString, string contentString, int countString, bool isUseGold, Action confiremCB)
    {
        titleText.text = titleString;
        contentText.text = contentString;
        goldCountText.text = countString.ToString();
        // Exactly one currency icon shows: gold when isUseGold is true, crystal otherwise.
        goldImage.gameObject.SetActive(isUseGold);
        crystalImage.gameObject.SetActive(!isUseGold);
        _confirmCB = confiremCB;
    }

    public void TouchConfirmButton()
    {
        // The popup is hidden first, so a callback that opens it again leaves it visible.
        gameObject.SetActive(false);
        if(_confirmCB != null)
        {
            _confirmCB();
        }
    }

    public void TouchCancelButton()
    {
        gameObject.SetActive(false);
        if(_cancelmCB != null)
        {
            _cancelmCB();
        }
    }
}
