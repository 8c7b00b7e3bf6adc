/*
 * One unit entry in the compare popup's character list. SetData shows the unit's name, level,
 * thumbnail, leader mark and grade sprites, adds a notice when the unit's job cannot equip the
 * given item, and stores a tap callback. CheckThumb tints the entry gray and shows a check mark to
 * mark it as selected.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class EquipComparePopupCharCell : MonoBehaviour
{
	#region member variable
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text levelText;
	[SerializeField]
	private Text limitTitleText;
	[SerializeField]
	private Image leaderImage;
	[SerializeField]
	private Image thumbImage;
	[SerializeField]
	private Image frameImage;
	[SerializeField]
	private Image checkImage;
	[SerializeField]
	private Image limitTextBGImage;

	[SerializeField]
	private SpriteChangebyLevel bagLevel;
	[SerializeField]
	private SpriteChangebyLevel frameLevel;
	[SerializeField]
	private SpriteChangebyLevel starLevel;
	
	[SerializeField]
	private GameObject limitObject;

	/// <summary>
	/// Original level text color, captured in SetData so CheckThumb(false) can restore it instead
	/// of using white.
	/// </summary>
	private Color tempLevelColor;
	#endregion

	private Action<EquipComparePopupCharCell> _cb;
	public LDHandler.Unit unitData;
	public LDHandler.CharacterInfo charData;
	
	public void SetData(LDHandler.Unit _unit, _Datatable.ItemEquip equip, System.Action<EquipComparePopupCharCell> cb, ISceneLogic scene)
	{
		// The job's grade and the two promotion maxima from settings drive all three level sprites
		// alike.
		int grade = 1;
		int maxLevel = GameSetting.Inst.CharacterPromotionMax;
		int maxFrameLevel = GameSetting.Inst.CharacterPromotionFrameMax;

		bagLevel.gameObject.SetActive(true);
		frameLevel.gameObject.SetActive(true);

		unitData = _unit;
		charData = _unit.CharacterInformation;
		grade = charData.MyJob.grade;

		tempLevelColor = levelText.color;
		
		_Datatable.Unit unitInfo = charData.ParentUnit.dtUnitData;
		
		nameText.text = charData.UnitName;
		levelText.text = Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_LEVEL) + charData.level.ToString();
		
		thumbImage.gameObject.SetActive(true);
		var imageName = charData.FindSkinData().thumbnail;
		thumbImage.sprite = scene.GetSprite(imageName.GetAtlasName(), imageName.GetSpriteName());

		// The leader image is shown only for unitType 0.
		leaderImage.gameObject.SetActive(unitInfo.unitType == 0);
		starLevel.gameObject.SetActive(true);
		starLevel.SetLevel(grade, maxLevel, maxFrameLevel);
		bagLevel.SetLevel (grade, maxLevel, maxFrameLevel);
		frameLevel.SetLevel (grade, maxLevel, maxFrameLevel);
		
		var isJob= equip.IsEquipJob(charData);

		if (isJob)
		{
			limitObject.gameObject.SetActive(false);
		}
		else
		{
			limitObject.gameObject.SetActive(true);
			// The text is cleared first to measure its empty height; the background grows by the
			// difference, e.g. empty 20 and message 50 adds 30.
			limitTitleText.text = string.Empty;
			var preHeight = limitTitleText.preferredHeight;
			limitTitleText.text = Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_ITEM_EQUIPLIMIT);
			limitTextBGImage.rectTransform.SetSizeDeltaY((limitTextBGImage.rectTransform.sizeDelta.y 
				+ limitTitleText.preferredHeight) - preHeight);
		}
		
		_cb = cb;
	}

	/// <summary>
	/// A selected entry is tinted gray and shows the check image; deselecting restores white and
	/// the saved level color.
	/// </summary>
	public void CheckThumb(bool isCheck)
	{
		if (isCheck)
		{
			nameText.color = Color.gray;
			levelText.color = Color.gray;
			leaderImage.color = Color.gray;
			thumbImage.color = Color.gray;
			frameImage.color = Color.gray;
		}
		else
		{
			nameText.color = Color.white;
			levelText.color = tempLevelColor;
			leaderImage.color = Color.white;
			thumbImage.color = Color.white;
			frameImage.color = Color.white;
		}
		checkImage.gameObject.SetActive(isCheck);
	}

	public void TouchThisButton()
	{
		if (_cb != null)
		{
			_cb(this);
		}
	}
}
