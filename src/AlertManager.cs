/*
 * Creates and tracks alert popups. Each alert is a prefab instance placed last under the
 * foreground AlertUI canvas, filled through AlertView, and registered both in alertViewList and in
 * GameDataManager's popup list. The confirm helpers and the TextConst overload turn their keys
 * into localized strings and then call the string ShowAlertView. Closing goes back through the
 * manager: the view's hidePopupDelegate calls AlertVideHide, which unregisters, hides and destroys
 * the alert. Awake must run before any caller uses inst, because inst is only assigned there.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlertManager : _Manager 
{

	private static AlertManager inst_;

	private NoticeAlertView _noticeAlertView;

	private List<AlertView> alertViewList = new List<AlertView>();

	public static AlertManager inst
	{
		get
		{
			return inst_;
		}
	}

	public void Awake()
	{
		canvas_ = null;
		inst_ = this;
		alertViewList.Clear();
	}

	/// <summary>
	/// desc : 1개 버튼이 있는 알럿
	/// </summary>
	/// <returns>The confirm single button popup.</returns>
	/// <param name="title">Title.</param>
	/// <param name="subTitle">Sub title.</param>
	/// <param name="cb">Cb.</param>
	public AlertView ShowConfirmSingleButtonPopup(string title, string subTitle, System.Action<AlertView, UnityEngine.UI.Button> cb = null)
	{
		// Shows a single Confirm button with outside touch enabled, so tapping the background also
		// closes the alert; cb fires only for the button.
		return ShowAlertView(title, subTitle, 
			new string[]
			{
				Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM)
			}, 
			true, cb);
	}

	/// <summary>
	/// desc : 2개 버튼이 있는 알럿
	/// </summary>
	/// <returns>The confirm double button popup.</returns>
	/// <param name="title">Title.</param>
	/// <param name="subTitle">Sub title.</param>
	/// <param name="cb">Cb.</param>
	public AlertView ShowConfirmDoubleButtonPopup(string title, string subTitle, System.Action<AlertView, UnityEngine.UI.Button> cb = null)
	{
		// Shows Confirm then Cancel with outside touch disabled; cb goes only to Confirm, so
		// Cancel has no callback and just closes the alert.
		return ShowAlertView(title, subTitle, 
			new string[]
			{
				Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM),
				Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL)
			}, 
			false, cb);
	}

	public AlertView ShowAlertView(TextConst title, TextConst subTitle, TextConst[] buttonNames, bool isEnableOutSideTouch = false, 
		System.Action<AlertView, UnityEngine.UI.Button> cb1 = null, System.Action<AlertView, UnityEngine.UI.Button> cb2 = null,
		System.Action<AlertView, UnityEngine.UI.Button> cb3 = null, bool NotClose = false)
	{
		// Each key is localized in order, so names[i] labels the i-th visible button.
		var names = new string[buttonNames.Length];
		for (int i = 0; i < buttonNames.Length; i++) {
			var name = Datatable.Inst.dtUIText.GetML(buttonNames[i]);
			names[i] = name;
		}
		return ShowAlertView(Datatable.Inst.dtUIText.GetML(title), Datatable.Inst.dtUIText.GetML(subTitle), names, isEnableOutSideTouch, cb1, cb2, cb3, NotClose);
	}

	public AlertView ShowAlertView(string title, string subTitle, string[] buttonNames, bool isEnableOutSideTouch = false, 
		System.Action<AlertView, UnityEngine.UI.Button> cb1 = null, System.Action<AlertView, UnityEngine.UI.Button> cb2 = null,
		System.Action<AlertView, UnityEngine.UI.Button> cb3 = null, bool NotClose = false)
	{
		GameObject alertView = null;

		FindForegoundCanvas(CanvasType.AlertUI);

		// If no AlertUI canvas was found, nothing is created and the caller receives null.
		if (canvas_ == null) return null;

		alertView = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.AlertViewPrefabPath);
		// Parenting without keeping world position lets the prefab keep its layout values, and
		// making it the last sibling draws it above earlier alerts.
		alertView.transform.SetParent(canvas_.transform, false);
		alertView.transform.SetAsLastSibling();
		AlertData alertData = new AlertData(title, subTitle, string.Empty, buttonNames);

		var av = alertView.GetComponent<AlertView>();
		alertViewList.Add(av);
		// Closing always goes through AlertVideHide, so the alert leaves both lists before it is
		// destroyed.
		av.hidePopupDelegate = (tempAlertView) => 
		{ 
			AlertVideHide(tempAlertView);
		};

		// Callbacks are passed as three slots that AlertView hands to the visible buttons in
		// order, so cb2 and cb3 are ignored for a one-button alert.
		av.ShowAlerView(alertData, isEnableOutSideTouch, 
		                new System.Action<AlertView, UnityEngine.UI.Button>[]{cb1, cb2, cb3},
						NotClose);
		GameDataManager.inst.m_PopupList.Add(av);
		return av;
	}

	public void AlertVideHide(_UI alertView)
	{
		// Object.Destroy takes effect only after the current frame's update, so the Hide call
		// after it still reaches the live view.
		AlertViewHideCB(alertView);
		alertView.Hide();
		GameDataManager.inst.m_PopupList.Remove(alertView);
	}

	public void AlertViewHideCB(_UI alertView) 
	{
		alertViewList.Remove(alertView.GetComponent<AlertView>());
		MonoBehaviour.Destroy(alertView.gameObject);
	}

	public NoticeAlertView ShowNoticeAlertView(string msg, Color color) 
	{
		// Only one notice exists at a time: an earlier notice that still exists is destroyed
		// before the new one is made.
		if (_noticeAlertView != null)
			Destroy(_noticeAlertView.gameObject);
		
		GameObject noticeAlertView = null;

		// Notices go on the PopupUI canvas, not on the AlertUI canvas used by alerts.
		FindForegoundCanvas(CanvasType.PopupUI);

		if (canvas_ == null) return null;

		noticeAlertView = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.NoticeAlertViewPrefabPath);
		noticeAlertView.transform.SetParent(canvas_.transform, false);
		noticeAlertView.transform.SetAsLastSibling();
		noticeAlertView.GetComponent<NoticeAlertView>().ShowNotice(msg, color);

		_noticeAlertView = noticeAlertView.GetComponent<NoticeAlertView>();
		return _noticeAlertView;
	}

	public void AddChildImAlertCanvas(GameObject gameObject, bool isLastsibling = true)
	{
		FindForegoundCanvas(CanvasType.PopupUI);
		if (canvas_ == null) return;
		canvas_.AddChild(gameObject);
		if (isLastsibling)
			gameObject.transform.SetAsLastSibling();
	}
}
