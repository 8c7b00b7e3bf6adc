/*
 * Changes the account passcode on the server. On enable it shows the stored passcode, and
 * SetPasscode records the new one. Confirm sends the uid together with the old and new passcodes.
 * On success the passcode returned by the server is stored, and for non-Google users the guest
 * login data is saved again. updatePasscodeCB then runs and the popup hides. On failure the error
 * is only logged and the popup stays open.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangePasscodePopup : MonoBehaviour
{
    [SerializeField]
    private Text nowPasscodeText;

    /// <summary>
    /// Stays empty until SetPasscode is called, and it is sent as newPasscode as it stands.
    /// </summary>
    string _passcode = string.Empty;

    public System.Action updatePasscodeCB;

    void OnEnable()
    {
        nowPasscodeText.text = LDHandler.Inst.privateData.passcode.ToString();
    }

    public void SetPasscode(string str)
    {
        _passcode = str;
    }

    public void TouchConfirmButton()
    {
        CheckPasscodeValid();
    }

    public void TouchCancelButton()
    {
        Hide();
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }

    #region Unlock CheckValid

    public void CheckPasscodeValid()
    {
        ChangePasscode();
    }

    #endregion

    #region PasscodeChange

    public void ChangePasscode()
    {
        StartCoroutine(ChangePasscodeRountine());
    }

    IEnumerator ChangePasscodeRountine()
    {
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.changePasscode)
            .AddParam("uidUser", LDHandler.Inst.privateData.uid)
            .AddParam("oldPasscode", LDHandler.Inst.privateData.passcode)
            .AddParam("newPasscode", _passcode);

        using (PacketHandler hander = PacketHandler.Request(ReqAccout, (RecvData recv) =>
        {
            Debug.LogWarning("ChangePasscode Sucess...");

            // The passcode stored locally is the one the server returns, not the locally entered
            // _passcode.
            string passcode = recv.GetData(RES_CMDS.ChangePasscode)["passcode"].ToString();
            LDHandler.Inst.privateData.passcode = passcode;
            // The converted uid is saved as the id, matching the id format the guest login screen
            // parses.
            if(LDHandler.Inst.IsLoginedGoogle() == false)
                LDHandler.Inst.SaveUserGuestLoginData(LDHandler.ConvertUIDUser(LDHandler.Inst.privateData.uid).ToString(), passcode);

            if (updatePasscodeCB != null)
                updatePasscodeCB();

            Hide();

        }, (object obj) =>
        {
            Debug.LogError(obj);
        }))
        {
            while (!hander.isDone)
                yield return null;
        }
    }

    #endregion
}
