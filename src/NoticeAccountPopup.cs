/*
 * Popup that shows the player's converted UID and passcode and runs a callback once it is closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeAccountPopup : PopupUI {
	[SerializeField] private Text uidText;
	[SerializeField] private Text passcodeText;

	private System.Action _endCB;

	/// <summary>
	/// Runs the callback whenever the popup is disabled, so closing through Hide reaches the
	/// caller.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		if (this._endCB != null){
			this._endCB();
		}
	}

	public void SetData(System.Action endCB)
	{
		this._endCB = endCB;
		this.uidText.text = LDHandler.ConvertUIDUser(LDHandler.Inst.privateData.uid).ToString();
		this.passcodeText.text = LDHandler.Inst.privateData.passcode.ToString();
	}

	public void TouchCloseButton()
	{
		this.Hide(true, true);
	}
}
