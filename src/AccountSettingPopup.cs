/*
 * One popup serves both the Google and the Apple account flows. SetGoogleData or SetAppleData
 * stores three callbacks, picks the icon and label, and shows the popup. Each Touch handler
 * invokes its stored callback when it is set and then hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccountSettingPopup : MonoBehaviour
{
    [SerializeField]
    private Sprite appleSprite;
    [SerializeField]
    private Sprite googleSprite;

    [SerializeField]
    private Text buttonText;

    [SerializeField]
    private Button uidButton;
    [SerializeField]
    private Button googleButton;
    [SerializeField]
    private Button closeButton;

    private System.Action<string> _uidCB;
    private System.Action _googleCB;
    private System.Action _closeCB;

    /// <summary>
    /// Stays "pc" until one of the Set methods runs, and it is passed to the uid callback.
    /// </summary>
    private string _platform = "pc";

    public void SetGoogleData(System.Action<string> uidCB, System.Action googleCB, System.Action closeCB)
    {
        _uidCB = uidCB;
        _googleCB = googleCB;
        _closeCB = closeCB;

        _platform = "google";
        googleButton.image.sprite = googleSprite;

        buttonText.text = Datatable.Inst.dtUIText.GetML(TextConst.TITLE_ACCOUNT_GOOGLE);

        gameObject.SetActive(true);
    }

    public void SetAppleData(System.Action<string> uidCB, System.Action appleCB, System.Action closeCB)
    {
        _uidCB = uidCB;
        // The Apple callback shares the Google slot, so TouchGooglePlayButton fires it in Apple
        // mode.
        _googleCB = appleCB;
        _closeCB = closeCB;

        _platform = "apple";
        googleButton.image.sprite = appleSprite;

        buttonText.text = Datatable.Inst.dtUIText.GetML(TextConst.TITLE_ACCOUNT_APPLE);

        gameObject.SetActive(true);
    }


    #region Button CB

    public void TouchUIDButton()
    {
        // The uid callback receives the current platform string, for example "google" after
        // SetGoogleData.
        if (_uidCB != null)
            _uidCB(_platform);
        Hide();
    }

    public void TouchGooglePlayButton()
    {
        if(_googleCB != null)
            _googleCB();
        Hide();
    }

    public void TouchCloseButton()
    {
        if (_closeCB != null)
            _closeCB();
        Hide();
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }

    #endregion
}
