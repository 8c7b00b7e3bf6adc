/*
 * Login popup that keeps the id and password typed into its fields and sets LoginOK once both are
 * non-empty. It makes no request itself; the result is read from LoginOK, Id_ and Pw_.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginPopup : _UI
{
	[SerializeField]
	InputField idInputField;
	[SerializeField]
	InputField pwInputField;

	string id_;
	public string Id_ {
		get {
			return id_;
		}
		set {
			id_ = value;
		}
	}

	string pw_;
	public string Pw_ {
		get {
			return pw_;
		}
		set {
			pw_ = value;
		}
	}
	bool m_LoginOK;

	public bool LoginOK {
		get {
			return m_LoginOK;
		}
	}

	public void ShowLoginPopup()
	{
		Show ();
		// These listeners copy every edit of the input fields into Id_ and Pw_. SetIDString and
		// SetPWString write the same backing fields directly.
		idInputField.onValueChanged.AddListener((string str)=>
			{
				Id_ = str;
			});
		pwInputField.onValueChanged.AddListener ((string str) => 
			{
				Pw_ = str;
			});

		this.gameObject.GetOrAddComponent<CanvasGroup> ().interactable = true;
		// LoginOK reads false from each showing until TouchLoginButton passes both checks.
		m_LoginOK = false;
	}

	public void SetIDString(string inputID)
	{
		id_ = inputID;
	}

	public void SetPWString(string inputPW)
	{
		pw_ = inputPW;
	}
		

	/// <summary>
	/// 로그인 팝업의 로그인 버튼 핸들러
	/// </summary>
	public void TouchLoginButton()
	{
		if (string.IsNullOrEmpty (id_)) {
			AlertManager.inst.ShowAlertView ("ID Error", "ID Error", new string[] { "OK" });

			return;
		} else if (string.IsNullOrEmpty (pw_)) {
			AlertManager.inst.ShowAlertView ("PW Error", "PW Error", new string[] { "OK" });
			return;
		}


		// After a valid submit, input is blocked until the next ShowLoginPopup makes the group
		// interactable again.
		this.gameObject.GetOrAddComponent<CanvasGroup> ().interactable = false;

		m_LoginOK = true;
		Debug.LogWarning ("Start Login");
	}

}
