/*
 * Fills an equipment slot button with either the item's thumbnail and enchant icons or a plain
 * sprite, and routes its click to a callback that receives the button itself. The enchant icons
 * use six images in two groups of three, and buttonIndex parity picks the group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static LDHandler;

public class EquipButton : MonoBehaviour {

	public int buttonIndex;

	[SerializeField]
	private Image [] enchantIconImages;
	[SerializeField]
	private Image defaulteImage;
	[SerializeField]
	private Image thumbImage;

	[SerializeField]
	private GameObject checkGameObject;

	private Action<EquipButton> _cb;
	private ISceneLogic _scene;

	public void SetData(Equipment equip, int _buttonIndex, ISceneLogic scene, Action<EquipButton> cb)
	{
		_scene = scene;
		buttonIndex = _buttonIndex;

		if (equip == null) {
			defaulteImage.gameObject.SetActive(true);
			thumbImage.gameObject.SetActive(false);

			foreach (var i in enchantIconImages)
				i.gameObject.SetActive(false);
		}			
		else {
			defaulteImage.gameObject.SetActive(false);
			thumbImage.gameObject.SetActive(true);

			var thumbFullName = equip.dtData.thumbnail;
			thumbImage.sprite = _scene.GetSprite(thumbFullName);

			int startIndex, endIndex;
			// Even indexes show icons in images 3 to 5 and hide 0 to 2; odd indexes use 0 to 2 and
			// hide 3 to 5, so enchantIconImages needs at least six entries.
			if(_buttonIndex % 2 == 0)
			{
				startIndex = 3;
				endIndex = 0;
			}
			else
			{
				startIndex = 0;
				endIndex = 3;
			}

			// Only the first three enchant slots are shown; e.g. buttonIndex 2 with two slots
			// fills images 3 and 4 and hides 5.
			for(int i = startIndex; i < startIndex + 3; i++)
			{
				if(i - startIndex < equip.enchantSlots.Count)
				{
					var enchantId = equip.enchantSlots[i - startIndex].gemId;
					enchantIconImages[i].gameObject.SetActive(true);
					// A gemId of 0 gets the fixed empty-enchant icon instead of a table lookup.
					if(enchantId != 0)
					{
						thumbFullName = Datatable.Inst.dtItemUse[enchantId].miniThumbnail;
					}
					else
					{
						thumbFullName = "common2,enchant_icon_empty";
					}
					enchantIconImages[i].sprite = _scene.GetSprite(thumbFullName);

				}
				else
				{
					enchantIconImages[i].gameObject.SetActive(false);
				}
			}

			for(int i = endIndex; i < endIndex + 3; i ++)
			{
				enchantIconImages[i].gameObject.SetActive(false);
			}
		}

		SetButtonOnClick(cb);
		
	}

	public void SetData(Sprite sprite, int _buttonIndex, Action<EquipButton> cb)
	{		
		buttonIndex = _buttonIndex;
		
		if (sprite == null) {
			defaulteImage.gameObject.SetActive(true);
			thumbImage.gameObject.SetActive(false);
		}			
		else {
			defaulteImage.gameObject.SetActive(false);
			thumbImage.gameObject.SetActive(true);
			thumbImage.sprite = sprite;
		}

		SetButtonOnClick(cb);

		foreach (var i in enchantIconImages)
			i.gameObject.SetActive(false);		
	}

	public void SetCheckIcon(bool isCheck)
	{
		// Buttons without a check object ignore this call.
		if (checkGameObject == null)
			return;

		checkGameObject.SetActive(isCheck);
	}

	private void SetButtonOnClick(Action<EquipButton> cb)
	{
		_cb = cb;
		// Old listeners are removed so each SetData leaves one click handler, which passes this
		// button to the latest callback.
		GetComponent<Button>().onClick.RemoveAllListeners();
		GetComponent<Button>().onClick.AddListener(()=>{
			_cb(this);
			Sounds.click();
		});
	}
}
