/*
 * Fills one small library grid cell for an equipment recipe, a material or a character unit,
 * chosen by LibraryType, and turns the cell into a button that reports its id to a callback. Each
 * case sets the visibility of the images it uses. Owned entries show level frames or counts, while
 * entries the player lacks get the disable overlay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LibrarySmallCell : MonoBehaviour
{
	[SerializeField]
	private Text rankText;

	[SerializeField]
	private Text materialCountText;

	[SerializeField]
	private Image typeImage;

	[SerializeField]
	private Image attributeImage;

	[SerializeField]
	private Image thumbImage;

	[SerializeField]
	private Image normalFrameImage;

	[SerializeField]
	private SpriteChangebyLevel levelframeImage;

	[SerializeField]
	private Image normalBackImage;

	[SerializeField]
	private SpriteChangebyLevel levelBackImage;

	[SerializeField]
	private SpriteChangebyLevel levelStraeImage;

	[SerializeField]
	private Image disableImage;

	/// <summary>
	/// Scratch string holding the image key or thumbnail path of the current lookup.
	/// </summary>
	private string tempString;

	private int _id;

	private Action<int> _cb;

	public void SetData(int id, LibraryType type, Action<int> cb)
	{
		LDHandler.User mPlayUser = LDHandler.Inst.m_PlayUser;
		_cb = cb;
		_id = id;
		// Listeners are cleared so only one handler exists; it reads _cb and _id at tap time, so
		// the latest SetData always wins.
		base.GetComponent<Button>().onClick.RemoveAllListeners();
		base.GetComponent<Button>().onClick.AddListener(delegate
		{
			if (_cb != null)
			{
				_cb(_id);
			}
			Sounds.click();
		});
		switch (type)
		{
		// Here id is a recipe id, and the cell shows the equipment that the recipe crafts.
		case LibraryType.EquipType:
		{
			_Datatable.ItemRecipe itemRecipe = Datatable.Inst.dtItemRecipe[_id];
			_Datatable.ItemEquip itemEquip = Datatable.Inst.dtItemEquip[itemRecipe.craftItemId];
			// Uses a fixed "Rank" word rather than the localized label the detail popup uses.
			rankText.text = string.Format("{0} {1}", "Rank", itemEquip.level);
			materialCountText.text = string.Empty;
			if (itemEquip.typeId != 0)
			{
				tempString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, $"{Strings.Prefix.enumAttackType}{((AttackType)itemEquip.typeId).ToString().ToUpper()}");
				typeImage.gameObject.SetActive(true);
				typeImage.sprite = LibraryLogic.mThis.GetSprite(GameExtendsMethod.GetAtlasName(tempString), GameExtendsMethod.GetSpriteName(tempString));
			}
			else
			{
				typeImage.gameObject.SetActive(false);
			}
			if (itemEquip.attrId != 0)
			{
				// Here the whole key, prefix included, is upper-cased.
				tempString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, $"{Strings.Prefix.enumAttr}{((Attr)itemEquip.attrId)}".ToUpper());
				attributeImage.gameObject.SetActive(true);
				attributeImage.sprite = LibraryLogic.mThis.GetSprite(GameExtendsMethod.GetAtlasName(tempString), GameExtendsMethod.GetSpriteName(tempString));
			}
			else
			{
				attributeImage.gameObject.SetActive(false);
			}
			tempString = itemEquip.thumbnail;
			thumbImage.sprite = LibraryLogic.mThis.GetSprite(GameExtendsMethod.GetAtlasName(tempString), GameExtendsMethod.GetSpriteName(tempString));
			// The overlay marks recipes the player does not own.
			if (!mPlayUser.Recipes.ContainsKey(id))
			{
				disableImage.gameObject.SetActive(true);
			}
			else
			{
				disableImage.gameObject.SetActive(false);
			}
			normalBackImage.gameObject.SetActive(false);
			normalFrameImage.gameObject.SetActive(false);
			levelframeImage.SetLevel(itemEquip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
			levelBackImage.SetLevel(itemEquip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
			levelStraeImage.gameObject.SetActive(false);
			break;
		}
		case LibraryType.MaterialType:
		{
			_Datatable.ItemMaterial itemMaterial = Datatable.Inst.dtItemMaterial[_id];
			bool flag = mPlayUser.Materials.ContainsKey(id);
			rankText.text = string.Empty;
			typeImage.gameObject.SetActive(false);
			attributeImage.gameObject.SetActive(false);
			tempString = itemMaterial.thumbnail;
			thumbImage.sprite = LibraryLogic.mThis.GetSprite(GameExtendsMethod.GetAtlasName(tempString), GameExtendsMethod.GetSpriteName(tempString));
			// The count is shown only for owned materials; missing ones get empty text and the
			// overlay.
			materialCountText.text = ((!flag) ? string.Empty : mPlayUser.Materials[id].count.ToString());
			disableImage.gameObject.SetActive(!flag);
			normalBackImage.gameObject.SetActive(true);
			normalFrameImage.gameObject.SetActive(true);
			levelframeImage.gameObject.SetActive(false);
			levelBackImage.gameObject.SetActive(false);
			levelStraeImage.gameObject.SetActive(false);
			break;
		}
		// Here id is a unit id; the thumbnail comes from the default skin of the unit's default
		// character.
		case LibraryType.CharacterType:
		{
			_Datatable.Unit unit = Datatable.Inst.dtUnit[id];
			_Datatable.Character character = Datatable.Inst.dtCharacter[unit.defaultCharacterId];
			materialCountText.text = string.Empty;
			rankText.text = string.Empty;
			typeImage.gameObject.SetActive(false);
			attributeImage.gameObject.SetActive(false);
			tempString = character.FindDefaultSkinData().thumbnail;
			thumbImage.sprite = LibraryLogic.mThis.GetSprite(GameExtendsMethod.GetAtlasName(tempString), GameExtendsMethod.GetSpriteName(tempString));
			normalBackImage.gameObject.SetActive(false);
			normalFrameImage.gameObject.SetActive(false);
			if (mPlayUser.Units.ContainsKey(id))
			{
				disableImage.gameObject.SetActive(false);
				levelframeImage.gameObject.SetActive(true);
				levelStraeImage.gameObject.SetActive(true);
				levelBackImage.gameObject.SetActive(true);
				// Frames follow the owned unit's job grade against the promotion maxima instead of
				// an item level.
				int lv = mPlayUser.Units[_id].CharacterInformation.MyJob.grade;
				int faceMax = GameSetting.Inst.CharacterPromotionMax;
				int aniTimingMax = GameSetting.Inst.CharacterPromotionFrameMax;
				levelframeImage.SetLevel(lv, faceMax, aniTimingMax);
				levelBackImage.SetLevel(lv, faceMax, aniTimingMax);
				levelStraeImage.SetLevel(lv, faceMax, aniTimingMax);
			}
			else
			{
				disableImage.gameObject.SetActive(true);
				levelframeImage.gameObject.SetActive(false);
				levelStraeImage.gameObject.SetActive(false);
				levelBackImage.gameObject.SetActive(false);
				// Units the player lacks fall back to the plain frame and back images.
				normalBackImage.gameObject.SetActive(true);
				normalFrameImage.gameObject.SetActive(true);
			}
			break;
		}
		}
	}
}
