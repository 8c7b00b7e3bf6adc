/*
 * Collects a numeric user id and a passcode and hands them to a callback supplied by the caller.
 * SetData opens the popup and stores the callbacks, SetID and SetPW supply the values, and
 * TouchLoginButton checks them before calling back. TouchCancelButton runs the cancel callback and
 * closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeviceLoginPopup : MonoBehaviour
{
    [SerializeField]
    InputField idInputField;
    [SerializeField]
    InputField pwInputField;

    private string _id;
    private string _pw;
    private System.Action<string, string> _cb;
    private System.Action _cancelCB;

	public void SetData(System.Action<string, string> cb, System.Action cancelCB = null)
    {
        // If the popup is already active, the call returns here, so the callbacks from the first
        // call stay in place.
        if (gameObject.activeSelf)
            return;

        _cb = cb;
        _cancelCB = cancelCB;
        gameObject.SetActive(true);
    }

    public void TouchLoginButton()
    {
        if (string.IsNullOrEmpty(_id))
        {
            ShowInvalidUid();
            return;
        }
        if (string.IsNullOrEmpty(_pw))
        {
            ShowInvalidPasscode();
            return;
        }

        // An id that fails to parse, such as "abc", or that parses to zero leaves uid at 0 and
        // shows the invalid-uid alert. The callback gets the original strings, not the parsed
        // number.
        long uid = 0;
        long.TryParse(_id, out uid);
        if (uid == 0)
        {
            ShowInvalidUid();
            return;
        }

        if (_cb != null)
            _cb(_id, _pw);
    }

    public void ShowInvalidUid()
    {
        AlertManager.inst.ShowAlertView("uid invalid", "uid invalid", new string[] { Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM) });
    }

    public void ShowInvalidPasscode()
    {
        AlertManager.inst.ShowAlertView("passcode invalid", "passcode invalid", new string[] { Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM) });
    }

    public void TouchCancelButton()
    {
        if(_cancelCB != null)
            _cancelCB();
        gameObject.SetActive(false);
    }

	public void SetID(string id)
	{
		_id = id;
	}

	public void SetPW(string pw)
	{
		_pw = pw;
	}
}
