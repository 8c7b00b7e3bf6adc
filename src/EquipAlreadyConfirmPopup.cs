/*
 * Confirmation popup showing two characters' names and skin thumbnails side by side; confirm runs
 * the stored callback and then hides, while cancel only hides.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EquipAlreadyConfirmPopup : PopupUI
{
	[SerializeField]
	private Text leftCharNameText;
	[SerializeField]
	private Text rightCharNameText;
	[SerializeField]
	private Image leftCharThumbImage;
	[SerializeField]
	private Image rightCharThumbImage;
	[SerializeField]
	private Button confirmButton;
	[SerializeField]
	private Button cancelButton;

	private Action _cb;

	public void SetData(LDHandler.CharacterInfo leftCharInfo, LDHandler.CharacterInfo rightCharInfo, Action cb)
	{
		leftCharNameText.text = leftCharInfo.UnitName;

		var thumbFullName = leftCharInfo.FindSkinData().thumbnail;
		// Sprites come from DormLogic.mThis, so that scene logic must be present.
		leftCharThumbImage.sprite = DormLogic.mThis.GetSprite(thumbFullName.GetAtlasName(), thumbFullName.GetSpriteName());

		rightCharNameText.text = rightCharInfo.UnitName;

		thumbFullName = rightCharInfo.FindSkinData().thumbnail;
		rightCharThumbImage.sprite = DormLogic.mThis.GetSprite(thumbFullName.GetAtlasName(), thumbFullName.GetSpriteName());

		_cb = cb;

		// Listeners are cleared before adding so repeated SetData calls don't stack handlers and
		// run the callback more than once.
		confirmButton.onClick.RemoveAllListeners();
		confirmButton.onClick.AddListener(()=>
			{
				TouchConfirmButton();
				Sounds.click();
			});

		cancelButton.onClick.RemoveAllListeners();
		cancelButton.onClick.AddListener(()=>
			{
				TouchCancelButton();
				Sounds.click();
			});
	}

	public void TouchConfirmButton()
	{
		// A null callback is allowed; the popup still hides.
		if(_cb != null)
			_cb();
		Hide();
	}

	public void TouchCancelButton()
	{
		Hide();
	}

	private void Hide()
	{
		gameObject.SetActive(false);
	}
}
