/*
 * Lets the player pick between two accounts shown side by side when signing in with Google or
 * Apple. SetGoogleData and SetAppleData fill both cards, reset the choice and show the popup; they
 * differ only in the id label and which platform icon is visible. Touching a card sets _selectId
 * to 1 for the left card or 2 for the right one and refreshes the highlights. The login button
 * then opens a confirmation alert for the chosen path and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class GooglePlaySelectDataPopup : MonoBehaviour
{
    [SerializeField] private Image googleImage;
    [SerializeField] private Image appleImage;
    [SerializeField] private Text idText;
    [SerializeField] private GoogleAccountDataObject leftData;
    [SerializeField] private GoogleAccountDataObject rightData;
    [SerializeField] private Button  cancelButton;
    [SerializeField] private Button loginButton;

    /// <summary>
    /// 0 means nothing is chosen, 1 the left card and 2 the right card. SetButtons reads it to
    /// highlight the cards and color the login button.
    /// </summary>
    private int _selectId;
    private bool _isGoogle = true;

    public void SetGoogleData(string aid, GoogleAccountDataObject.AccountInfo info1, GoogleAccountDataObject.AccountInfo info2)
    {
        _isGoogle = true;
        idText.text = aid;
        leftData.SetData(info1, TouchLeftDataCB);
        rightData.SetData(info2, TouchRightDataCB);
        _selectId = 0;
        SetButtons();
        googleImage.gameObject.SetActive(true);
        appleImage.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
    
    public void SetAppleData(string iosId, GoogleAccountDataObject.AccountInfo info1, GoogleAccountDataObject.AccountInfo info2)
    {
        _isGoogle = false;
        idText.text = iosId;
        leftData.SetData(info1, TouchLeftDataCB);
        rightData.SetData(info2, TouchRightDataCB);
        _selectId = 0;
        SetButtons();
        googleImage.gameObject.SetActive(false);
        appleImage.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    public void TouchCloseButton()
    {
        Hide();
    }

    public void TouchLoginButton()
    {
        string aid = null;
        // For the left card, its stored id is parsed and passed through ConvertUIDUser before the
        // assign alert opens. For the right card, the id label text goes to the sign-up alert.
        // With nothing chosen, the popup just closes.
        if (_selectId == 1)
        {
            aid = leftData.id;
            TouchSelectAccountCB(LDHandler.ConvertUIDUser(long.Parse(aid)));
        }
        else if (_selectId == 2)
        {
            TouchSelectGoogleCB(idText.text);
        }
        // Hide runs right away, so the popup is already closed while the confirmation alert is
        // still open.
        Hide();
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
    
    #region callback
    private void TouchLeftDataCB()
    {
        // Touching the card that is already chosen returns early and leaves the highlights as they
        // are.
        if (_selectId == 1)
            return;
        _selectId = 1;
        SetButtons();
    }

    private void TouchRightDataCB()
    {
        if (_selectId == 2)
            return;
        _selectId = 2;
        SetButtons();
    }

    private void SetButtons()
    {
        leftData.SetSelect(_selectId == 1);
        rightData.SetSelect(_selectId == 2);
        // The button color follows whether a card is chosen, but the button still takes touches at
        // _selectId 0, where TouchLoginButton only closes the popup.
        loginButton.SetButtonEnableColor(_selectId != 0);
    }

    private void TouchSelectAccountCB(long id)
    {
        AlertManager.inst.ShowAlertView(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.OPTION_POPUP_CLIENTDATA_TITLE),
            TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.OPTION_POPUP_CLIENTDATA_DESC),
            new[] { TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CANCEL) },
            false, delegate(AlertView view, Button button)
            {
                // The delegate is the confirm button's alone, so Cancel closes the alert
                // without assigning.
                Singleton<GameManager>.Instance.AssignAccount(id);
            });
    }

    private void TouchSelectGoogleCB(string aid)
    {
        AlertManager.inst.ShowAlertView(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.OPTION_POPUP_SERVERDATA_TITLE),
            TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.OPTION_POPUP_SERVERDATA_DESC),
            new[] { TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CANCEL) },
            false, delegate(AlertView view, Button button)
            {
                // On confirm, the account is signed up with the id that was shown in idText when
                // the popup was filled.
                Singleton<GameManager>.Instance.GoogleSignUp(aid);
            });
    }
    #endregion
}
