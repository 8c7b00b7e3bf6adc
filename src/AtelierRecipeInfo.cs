/*
 * Fills a recipe detail panel for a crafted equipment item: thumbnail, level-based frame, rank and
 * name, then the possible ranges of the item's main and sub stats. Each stat's base value is read
 * by reflection from the ItemEquip field named after the Stat enum, and is scaled by the game's
 * craft min and max multipliers. After the text is set, the two stat boxes are resized to their
 * new text height and stacked, and their total becomes the scroll content height.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static _Datatable;

public class AtelierRecipeInfo : MonoBehaviour 
{
	[SerializeField]
    private SpriteChangebyLevel frameImage;
	[SerializeField]
	private SpriteChangebyLevel backImage;
	[SerializeField]
	private Image thumbImage;
	[SerializeField]
	private Text rankText;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text mainStatNameText;
	[SerializeField]
	private Text mainStatValueText;
	[SerializeField]
	private Text subStatNameText;
	[SerializeField]
	private Text subStatValueText;
	[SerializeField]
	private RectTransform mainStatRect;
	[SerializeField]
	private RectTransform subStatRect;

	[SerializeField]
	private ScrollView scrollView;

	private LibraryEquipPopup _libEquipPopup;
	private float _tempFloat;
	private LDHandler.SimulationRecipe _recipe;
	private ItemRecipe _dtRecipe;
	private ItemEquip _equip;
	public void SetData(int recipeId, ISceneLogic scene, LibraryEquipPopup libEquipPopup = null)
	{
		_libEquipPopup = libEquipPopup;
		// Null when the player does not own this recipe; the table entries below are read either
		// way.
		_recipe = !LDHandler.Inst.m_PlayUser.Recipes.ContainsKey(recipeId) ? null : LDHandler.Inst.m_PlayUser.Recipes[recipeId];
		_dtRecipe = Datatable.Inst.dtItemRecipe[recipeId];
		_equip = Datatable.Inst.dtItemEquip[_dtRecipe.craftItemId];
		string spriteAtlasStr = _dtRecipe.thumbnail;
		thumbImage.sprite = scene.GetSprite(spriteAtlasStr.GetAtlasName(), spriteAtlasStr.GetSpriteName());

		frameImage.SetLevel(_equip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
		backImage.SetLevel(_equip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);

		rankText.text = Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_RANK) + " " + _equip.level.ToString();
		nameText.text = _dtRecipe.itemName;

		// main and sub are comma-separated Stat ids, with one output line per id.
		var mainStatsStr = _equip.main.Split(new char[]{','});
		var subStatsStr = _equip.sub.Split(new char[]{','});

		string mainStatNamesTemp = string.Empty;
		string mainStatValuesTemp = string.Empty;
		string subStatNamesTemp = string.Empty;
		string subStatValuesTemp = string.Empty;

		for (int i = 0; i < mainStatsStr.Length; i++) 
		{
			if (i != 0) {
				mainStatNamesTemp += "\n";
				mainStatValuesTemp += "\n";
			}

			var statType = int.Parse(mainStatsStr[i]);

			mainStatNamesTemp += Datatable.Inst.dtUIText.GetML("ENUM_STAT_" + ((Stat)statType).ToString().ToUpper());
			Type type = typeof(ItemEquip);
			var fieldinfo = type.GetField(((Stat)statType).ToString());
			var dtStatDataType = Datatable.Inst.dtStatDataType[statType];
			double value;
			// The cast must match the field's declared type: times 1 means the field is read as
			// int, otherwise as double, and a mismatched unbox throws.
			if(dtStatDataType.times == 1)
				value = (int)fieldinfo.GetValue(_equip);
			else
				value = (double)fieldinfo.GetValue(_equip);

			// Example: value 10, times 1, min 0.8, max 1.2 and a format of "{0}" give "8~12".
			var minValueStr = string.Format(Datatable.Inst.dtStatDataType[statType].type, GameSetting.Inst.ItemCraftStatMainMin * value * Datatable.Inst.dtStatDataType[statType].times);
			var maxValueStr = string.Format(Datatable.Inst.dtStatDataType[statType].type, GameSetting.Inst.ItemCraftStatMainMax * value * Datatable.Inst.dtStatDataType[statType].times);

			mainStatValuesTemp += string.Format("{0}~{1}", minValueStr, maxValueStr);
		}

		// Same steps as the main loop, using the sub multipliers.
		for (int i = 0; i < subStatsStr.Length; i++) 
		{
			if (i != 0) {
				subStatNamesTemp += "\n";
				subStatValuesTemp += "\n";
			}

			var statType = int.Parse(subStatsStr[i]);

			subStatNamesTemp += Datatable.Inst.dtUIText.GetML("ENUM_STAT_" + ((Stat)statType).ToString().ToUpper());
			Type type = typeof(ItemEquip);
			var fieldinfo = type.GetField(((Stat)statType).ToString());
			var dtStatDataType = Datatable.Inst.dtStatDataType[statType];
			double value;
			if(dtStatDataType.times == 1)
				value = (int)fieldinfo.GetValue(_equip);
			else
				value = (double)fieldinfo.GetValue(_equip);

			var minValueStr = string.Format(Datatable.Inst.dtStatDataType[statType].type, GameSetting.Inst.ItemCraftStatSubMin * value * Datatable.Inst.dtStatDataType[statType].times);
			var maxValueStr = string.Format(Datatable.Inst.dtStatDataType[statType].type, GameSetting.Inst.ItemCraftStatSubMax * value * Datatable.Inst.dtStatDataType[statType].times);

			subStatValuesTemp += string.Format("{0}~{1}", minValueStr, maxValueStr);
		}

		// preferredHeight is read before and after the text change, so the box grows by the
		// difference: going from 30 to 90, it grows by 60.
		_tempFloat = mainStatNameText.preferredHeight;
		mainStatNameText.text = mainStatNamesTemp;
		mainStatValueText.text = mainStatValuesTemp;
		mainStatRect.SetSizeDeltaY(mainStatRect.sizeDelta.y + mainStatNameText.preferredHeight - _tempFloat);

		// Sub stats start directly below the resized main box.
		subStatRect.SetAnchoredPosY(-mainStatRect.sizeDelta.y);
		_tempFloat = subStatNameText.preferredHeight;
		subStatNameText.text = subStatNamesTemp;
		subStatValueText.text = subStatValuesTemp;
		subStatRect.SetSizeDeltaY(subStatRect.sizeDelta.y + subStatNameText.preferredHeight - _tempFloat);

		// Content height is the sum of both boxes, so scrolling covers both.
		scrollView.SetContentViewHeight(mainStatRect.sizeDelta.y + subStatRect.sizeDelta.y);
	}
}
