/*
 * Popup shown during repeat dungeon play, with an animated cancel button. The static isShow flag
 * allows only one popup at a time. The popup closes when the player cancels or when the repeat
 * dungeon flag turns false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RepeatDungeonPopup : _Manager
{
	[SerializeField] private Image bgImage;
	[SerializeField] private Button cancelButton;
	[SerializeField] private GameObject xAnimationGameObject;

	[SerializeField] private Image searchIconImage;

	public static bool isShow = false;

	private System.Action _endCB;

	public static void ShowPopup(System.Action endCB)
	{
		if (isShow == true)
		{
			return;
		}
		RepeatDungeonPopup popup = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.RepeatDungeonPopup).GetComponent<RepeatDungeonPopup>();
		popup.FindForegoundCanvas(CanvasType.PopupUI);
		popup.canvas_.AddChild(popup);
		// Init runs after the popup is attached to the popup canvas.
		popup.Init(endCB);
		popup.transform.SetAsLastSibling();
		isShow = true;
	}

	/// <summary>
	/// The cancel button starts at the centre and grows to 1.5 over 0.1s. The search icon is then
	/// swapped for the X animation, and the button shrinks back and slides to y -330 over 0.5s.
	/// Only after that does the end callback run.
	/// </summary>
	private void Init(Action endCB)
	{
		this._endCB = endCB;
		this.cancelButton.transform.SetLocalPosXY(0f, 0f);
		LeanTween.scale(this.cancelButton.gameObject, new Vector3(1.5f, 1.5f, 1f), 0.1f)
		.setOnComplete(() =>
		{
			this.searchIconImage.gameObject.SetActive(false);
			this.xAnimationGameObject.SetActive(true);
			LeanTween.scale(this.cancelButton.gameObject, new Vector3(1f, 1f, 1f), 0.1f);
			LeanTween.moveLocalY(this.cancelButton.gameObject, -330f, 0.5f)
			.setOnComplete(() =>
			{
				if (this._endCB != null){
					this._endCB();
				}
			});
		});
	}

	void OnEnable()
	{
		GameDataManager.inst.changeRepeatDungeonFlagDelegate += ChangeRepeatDungeonFlag;
	}

	/// <summary>
	/// Unsubscribes so a disabled popup gets no more flag changes, and stops the button tweens.
	/// </summary>
	void OnDisable()
	{
		GameDataManager.inst.changeRepeatDungeonFlagDelegate -= ChangeRepeatDungeonFlag;

		LeanTween.cancel(cancelButton.gameObject);
	}

	public void ChangeRepeatDungeonFlag(bool isRepeatDungeon)
	{
		if (isRepeatDungeon == false)
		{
			Hide();
		}
	}

	public void TouchCancelButton()
	{
		LeanTween.moveLocalY(this.cancelButton.gameObject, -430f, 0.1f)
		.setOnComplete(() =>
		{
			Hide();
		});
	}

	/// <summary>
	/// Clears isShow so ShowPopup can open a new popup, then disables this object.
	/// </summary>
	private void Hide()
	{
		isShow = false;
		GameDataManager.inst.SetNoRepeatDungeon(ChangeRepeatDungeonFlag);
		this.gameObject.SetActive(false);
	}
}
