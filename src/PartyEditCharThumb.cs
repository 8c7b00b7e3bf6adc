/**

   페이지: Party Edit

   UI Thumbnail

 **/

using UnityEngine;
using UnityEngine.UI;

using System;

public class PartyEditCharThumb : MonoBehaviour
{
	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text levelText;

	[SerializeField]
	private Image leaderImage;

	[SerializeField]
	private Image thumbImage;

	[SerializeField]
	private Image frameImage;

	[SerializeField]
	private Image checkImage;

	[SerializeField]
	private Image friendFrameImage;

	[SerializeField]
	private SpriteChangebyLevel bagLevel;

	[SerializeField]
	private SpriteChangebyLevel frameLevel;

	[SerializeField]
	private SpriteChangebyLevel starLevel;

	/// <summary>
	/// Holds the level text colour captured in SetData before any graying, so CheckThumb(false) can
	/// put it back.
	/// </summary>
	private Color tempLevelColor;

	public LDHandler.CharacterInfo charData;
	public CharacterInfoCell characterInfoCell;

	/// <summary>
	/// Holds the callback stored by SetData; TouchButton forwards its index argument to it.
	/// </summary>
	private Action<int> _cb;

	/// <summary>
	/// A null character draws an empty slot: the texts are cleared and the leader, thumbnail and
	/// stars are hidden, but the bag and frame are still shown at level 1. A real character uses
	/// its job grade for all three level sprites, while the level text shows charData.level.
	/// </summary>
	public void SetData(LDHandler.CharacterInfo _charInfo, Action<int> cb, ISceneLogic scene)
	{
		int level = 1;
		int maxLevel = GameSetting.Inst.CharacterPromotionMax;
		int levelMaxRate = GameSetting.Inst.CharacterPromotionFrameMax;

		bagLevel.gameObject.SetActive(true);
		frameLevel.gameObject.SetActive(true);
		friendFrameImage.gameObject.SetActive(false);

		if (_charInfo == null)
		{
			nameText.text = string.Empty;
			levelText.text = string.Empty;
			leaderImage.gameObject.SetActive(false);
			thumbImage.gameObject.SetActive(false);
			starLevel.gameObject.SetActive(false);
		}
		else
		{
			charData = _charInfo;
			level = charData.MyJob.grade;

			tempLevelColor = levelText.color;

			_Datatable.Unit dtUnit = charData.ParentUnit.dtUnitData;

			nameText.text = charData.UnitName;
			levelText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL) + charData.level.ToString(); 

			thumbImage.gameObject.SetActive(true);
			string index  = TableExtendsMethods.FindSkinData(_charInfo).thumbnail;
			// scene is dereferenced below, so it must be non-null whenever a character is passed.
			Debug.LogWarning(index);
			Debug.LogWarning(scene == null);
			thumbImage.sprite = scene.GetSprite(GameExtendsMethod.GetAtlasName(index), GameExtendsMethod.GetSpriteName(index));

			// The leader icon is shown only when the unit's type is PLAYER.
			leaderImage.gameObject.SetActive(dtUnit.unitType == (int)UnitType.PLAYER);
			starLevel.gameObject.SetActive(true);
			starLevel.SetLevel(level, maxLevel, levelMaxRate);
		}

		// The bag and frame are set in both branches, so an empty slot keeps the default level of
		// 1.
		bagLevel.SetLevel(level, maxLevel, levelMaxRate);
		frameLevel.SetLevel(level, maxLevel, levelMaxRate);

		_cb = cb;
	}

	/// <summary>
	/// Hides every character visual and the level sprites and shows only the friend frame. charData
	/// and _cb keep whatever the last SetData stored.
	/// </summary>
	public void SetFriendCell()
	{
		nameText.text = string.Empty;
		levelText.text = string.Empty;
		leaderImage.gameObject.SetActive(false);
		thumbImage.gameObject.SetActive(false);
		starLevel.gameObject.SetActive(false);
		bagLevel.gameObject.SetActive(false);
		frameLevel.gameObject.SetActive(false);

		friendFrameImage.gameObject.SetActive(true);
	}

	/// <summary>
	/// Checking grays the name, level, leader, thumbnail and frame and shows the check mark.
	/// Unchecking restores white and the level colour saved by SetData.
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

	public void TouchButton(int index)
	{
		// Does nothing until SetData has supplied a callback.
		if (_cb != null) _cb(index);
	}
}
