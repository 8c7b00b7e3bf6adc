/*
 * Fills a skill detail popup from a SimulationSkill and the owning character's job: level, name,
 * type, weapon kinds, target/effect/next-level text, icons, and the state of the strengthen,
 * slot-change and equip buttons. SetData stores four caller callbacks and rewires the button
 * listeners; the Touch methods only forward to those callbacks. isSkill, filled in SetData,
 * records whether the skill sits in the character's first or second set-skill slot, and
 * TouchChoiceButton reads it to choose equip or unequip. Closing destroys spawned level-up effects
 * and deactivates the popup through its own private Hide, not PopupUI's.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Reflection;

/**

   페이지: Skill

   Skill 정보 팝업

 **/

public class SkillInfoPopup : PopupUI
{
	[SerializeField]
	private Text levelText;

	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text typeText;

	[SerializeField]
	private Text weaponValueText;

	[SerializeField]
	private Text skillInfoText;

	[SerializeField]
	private Text changeSlotText;

	[SerializeField]
	private Text choiceButtonText;

	[SerializeField]
	private Text strengthenGoldText;

	[SerializeField]
	private Text strengthenTitleText;

	[SerializeField]
	private Text reasonText;

	[SerializeField]
	private Image typeImage;

	[SerializeField]
	private Image attributeImage;

	[SerializeField]
	private Image thumbImage;

	[SerializeField]
	private Image goldIconImage;

	[SerializeField]
	private Image[] skillImages;

	[SerializeField]
	private Image plusText;

	[SerializeField]
	private Button changeSlotButton;

	[SerializeField]
	private Button choiceButton;

	[SerializeField]
	private Button strengthenButton;

	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private GameObject effectPositionObject;

	[SerializeField]
	private GameObject levelUpEffectObject;

	/// <summary>
	/// Callbacks are replaced on every SetData call; a null callback makes the matching touch do
	/// nothing.
	/// </summary>
	private Action _slotChangeButtonCB = null;
	private Action _choiceButtonCB = null;
	private Action<bool> _unChoiceButtonCB = null;
	private Action<int> _strengthenCB = null;

	/// <summary>
	/// Holds the gold cost read for the current level, or 0 at max level; it is passed to the
	/// strengthen callback.
	/// </summary>
	private int _strengthenCost = 0;

	/// <summary>
	/// The uppercased EquipTypeSub name is appended to this prefix to form a UI text key.
	/// </summary>
	private string prefixSubEquip = "ENUM_EQUIPTYPESUB_";

	/// <summary>
	/// Has one entry per set-skill slot, true where that slot holds this skill; the slot loop in
	/// SetData writes one entry per skillImages element.
	/// </summary>
	private bool[] isSkill = new bool[2];
	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="skill">Skill.</param>
	/// <param name="charInfo">Char info.</param>
	/// <param name="slotChangeButtonCB">Slot change button CB.</param>
	/// <param name="choiceButtonCB">Choice button CB.</param>
	public void SetData(SimulationSkill skill, LDHandler.CharacterInfo charInfo, bool isWeaponLimitOK, Action slotChangeButtonCB, Action choiceButtonCB, Action<bool> unChoiceButtonCB, Action<int> strengthenCB)
	{
		LDHandler.User user = LDHandler.Inst.m_PlayUser;

		_slotChangeButtonCB = slotChangeButtonCB;
		_choiceButtonCB = choiceButtonCB;
		_unChoiceButtonCB = unChoiceButtonCB;
		_strengthenCB = strengthenCB;

		_Datatable.Skill dtSkill = skill.SkillData;

		levelText.text = string.Format("{0} {1}", TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL), skill.Level);
		nameText.text = dtSkill.name;

		// Type 2 shows the active label and type 3 the passive label; any other type leaves
		// typeText as it was.
		if (dtSkill.skillType == 2)
		{
			typeText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_SKILL_ACTIVE);
		}
		else if (dtSkill.skillType == 3)
		{
			typeText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_SKILL_PASSIVE);
		}

		string tmpString = string.Empty;

		if (!string.IsNullOrEmpty(dtSkill.weapon))
		{
			// weapon is a comma-separated list of EquipTypeSub integers, e.g. "1,3" gives two
			// localized names joined by ", ". int.Parse throws on a non-numeric entry.
			string[] subEquipIds = dtSkill.weapon.Split(',');
			for (int i = 0; i < subEquipIds.Length; i++)
			{
				if (tmpString != string.Empty)
					tmpString += ", ";
				tmpString += Datatable.Inst.dtUIText[prefixSubEquip + ((EquipTypeSub)int.Parse(subEquipIds[i])).ToString().ToUpper()].text;
			}
		}

		weaponValueText.text = tmpString;

		// The six placeholders are filled in three label/value pairs (target, effect, next-level
		// effect), with a blank line between pairs.
		tmpString = "\n{0}\n{1}\n\n{2}\n{3}\n\n{4}\n{5}\n";

		// 비용이랑 비교 켜기
		_Datatable.JobSkillSet dtSSet = Datatable.Inst.dtJobSkillSet[skill.skillSetId];
		Type tmpType = typeof(_Datatable.JobSkillSet);

		// Reflection reads the table fields named for the current level, e.g. level 2 reads
		// level_2 and cost_2. At or above maxLevel both become 0 and no field is read; below it
		// the field must exist, or GetValue is called on null.
		FieldInfo fid = tmpType.GetField("level_" + skill.Level.ToString());
		int levelReq = (skill.level >= Datatable.Inst.dtJobSkillSet[skill.skillSetId].maxLevel) ? 0 : (int)fid.GetValue(dtSSet);

		FieldInfo fi = tmpType.GetField("cost_" + skill.Level.ToString());
		_strengthenCost = (skill.level >= Datatable.Inst.dtJobSkillSet[skill.skillSetId].maxLevel) ? 0 : (int)fi.GetValue(dtSSet);

		bool isCanLevelUp = skill.level < Datatable.Inst.dtJobSkillSet[skill.skillSetId].maxLevel;
		// At max level the requirement is 0, so this is always true there.
		bool isEnoughLevel = levelReq <= charInfo.MyJob.level;

		string nextDescString = string.Empty;

		if(isCanLevelUp)
		{
			// The next level's text is keyed as skillId + "LV" + next level, e.g. skill 1001 at
			// level 2 looks up "1001LV3". A missing key leaves it empty.
			string tmpSkillID = dtSkill.skillId.ToString() + "LV" + (skill.level + 1).ToString();
			nextDescString = Datatable.Inst.dtSkill.ContainsKey(tmpSkillID) ? Datatable.Inst.dtSkill[tmpSkillID].desc : string.Empty;
		}

		tmpString = string.Format(tmpString,
			TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_SKILL_POPUP_TARGET),
			dtSkill.targetDesc,
			TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_SKILL_POPUP_EFFECT),
			dtSkill.desc,
			TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_SKILL_POPUP_NEXTLEVEL_EFFECT),
			nextDescString);

		// Turns literal backslash-n sequences from the table text into real line breaks.
		skillInfoText.text = tmpString.Replace("\\n", "\n");

		// The strengthen button takes the first matching state: max level, job level too low, not
		// enough gold, or available. Every state clears the old listeners, and only the last adds
		// one.
		if (!isCanLevelUp)
		{
			reasonText.color = Color.gray;
			reasonText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_SKILL_BUTTON_LEVELUP_MAX);
			strengthenGoldText.text = string.Empty;
			strengthenTitleText.text = string.Empty;
			plusText.gameObject.SetActive(false);
			goldIconImage.gameObject.SetActive(false);
			strengthenButton.image.color = Color.gray;
			strengthenButton.onClick.RemoveAllListeners();
		}
		else if (!isEnoughLevel)
		{
			reasonText.color = Color.gray;
			reasonText.text = string.Format(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_SKILL_BUTTON_LEVELUP_DISABLE), levelReq);
			strengthenGoldText.text = string.Empty;
			strengthenTitleText.text = string.Empty;
			plusText.gameObject.SetActive(false);
			goldIconImage.gameObject.SetActive(false);
			strengthenButton.image.color = Color.gray;
			strengthenButton.onClick.RemoveAllListeners();
		}
		else if (user.Gold < _strengthenCost)
		{
			reasonText.text = string.Empty;
			strengthenGoldText.color = new Color(1f, 0.23921569f, 0.21960784f);
			strengthenTitleText.color = Color.gray;
			strengthenGoldText.text = _strengthenCost.ToString();
			strengthenTitleText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_SKILL_BUTTON_LEVELUP);
			plusText.gameObject.SetActive(true);
			goldIconImage.gameObject.SetActive(true);
			goldIconImage.color = Color.gray;
			strengthenButton.image.color = Color.gray;
			strengthenButton.onClick.RemoveAllListeners();
		}
		else
		{
			reasonText.text = string.Empty;
			strengthenGoldText.text = _strengthenCost.ToString();
			strengthenTitleText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ATELIER_MENU_NAME_STRENGTHEN);
			strengthenGoldText.color = Color.white;
			strengthenTitleText.color = Color.white;
			plusText.gameObject.SetActive(true);
			goldIconImage.gameObject.SetActive(true);
			goldIconImage.color = Color.white;
			strengthenButton.image.color = Color.white;
			strengthenButton.onClick.RemoveAllListeners();
			strengthenButton.onClick.AddListener(() => { TouchStrengthenButton(); Sounds.click(); });
		}

		// The close listener is reset on each SetData, so repeated calls do not stack handlers.
		closeButton.onClick.RemoveAllListeners();
		closeButton.onClick.AddListener(() => { TouchCloseButton(); Sounds.click(); });

		// A zero type or attribute id hides its icon. Otherwise the enum name is uppercased,
		// joined to a prefix, looked up in the UI image table and resolved through the DormLogic
		// singleton's sprites.
		if (dtSkill.typeId == 0)
		{
			typeImage.gameObject.SetActive(false);
		}
		else
		{
			typeImage.gameObject.SetActive(true);
			tmpString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, Strings.Prefix.enumAttackType + ((AttackType)dtSkill.typeId).ToString().ToUpper());
			typeImage.sprite = MonoSingle<DormLogic>.mThis.GetSprite(GameExtendsMethod.GetAtlasName(tmpString), GameExtendsMethod.GetSpriteName(tmpString));
		}

		if (dtSkill.attrId == 0)
		{
			attributeImage.gameObject.SetActive(false);
		}
		else
		{
			attributeImage.gameObject.SetActive(true);
			tmpString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, Strings.Prefix.enumAttr + ((Attr)dtSkill.attrId).ToString().ToUpper());
			attributeImage.sprite = MonoSingle<DormLogic>.mThis.GetSprite(GameExtendsMethod.GetAtlasName(tmpString), GameExtendsMethod.GetSpriteName(tmpString));
		}

		tmpString = dtSkill.thumbnail;
		thumbImage.sprite = MonoSingle<DormLogic>.mThis.GetSprite(GameExtendsMethod.GetAtlasName(tmpString), GameExtendsMethod.GetSpriteName(tmpString));

		// Slots beyond the character's setSkills count are hidden and marked false.
		for (int i = 0; i < skillImages.Length; i++)
		{
			if (i <= charInfo.MyJob.setSkills.Count - 1)
			{
				isSkill[i] = charInfo.MyJob.setSkills[i] == skill.id;
				skillImages[i].gameObject.SetActive((isSkill[i]));
			}
			else
			{
				skillImages[i].gameObject.SetActive(false);
				isSkill[i] = false;
			}
		}

		// 스킬 교체 버튼
		changeSlotButton.onClick.RemoveAllListeners();
		// Slot change is enabled only for an active skill (type 2) that is already in a slot and
		// passes the weapon limit; otherwise the button is grayed with no listener.
		if (skill.SkillData.skillType == 2)
		{
			if ((!isSkill[0] && !isSkill[1]) || !isWeaponLimitOK)
			{
				changeSlotButton.image.color = Color.gray;
				changeSlotText.color = Color.gray;
			}
			else
			{
				changeSlotButton.image.color = Color.white;
				changeSlotText.color = Color.white;
				changeSlotButton.onClick.AddListener(TouchChangeSlotButton);
			}
		}
		else
		{
			changeSlotButton.image.color = Color.gray;
			changeSlotText.color = Color.gray;
			choiceButtonText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_ITEM_BUTTON_EQUIP);
		}

		// 장비 버튼
		choiceButton.onClick.RemoveAllListeners();
		if (skill.SkillData.skillType == 2)
		{
			if (!isSkill[0] && !isSkill[1])
			{
				choiceButtonText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_ITEM_BUTTON_EQUIP);
			}
			else
			{
				choiceButtonText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_ITEM_BUTTON_UNEQUIP);
			}

			// An equipped skill that fails the weapon limit can still be touched, so it can be
			// unequipped. Otherwise the button is grayed at level 0 or when the weapon limit
			// fails, e.g. an unequipped level-0 skill is gray.
			if ((isSkill[0] || isSkill[1]) && !isWeaponLimitOK)
			{
				choiceButton.image.color = Color.white;
				choiceButtonText.color = Color.white;
				choiceButton.onClick.AddListener(TouchChoiceButton);
			}
			else
			{
				if (skill.level < 1 || !isWeaponLimitOK)
				{
					choiceButton.image.color = Color.gray;
					choiceButtonText.color = Color.gray;
				}
				else
				{
					choiceButton.image.color = Color.white;
					choiceButtonText.color = Color.white;
					choiceButton.onClick.AddListener(TouchChoiceButton);
				}
			}
		}
		else
		{
			choiceButton.image.color = Color.gray;
			choiceButtonText.color = Color.gray;
		}
	}

	public void TouchChangeSlotButton()
	{
		if (_slotChangeButtonCB != null)
			_slotChangeButtonCB();
	}
	/// <summary>
	/// Touch the choice button.
	/// </summary>
	public void TouchChoiceButton()
	{
		// For an equipped skill, the unequip callback gets true if it sits in the first slot and
		// false if it sits in the second.
		if (isSkill[0] || isSkill[1])
		{
			if (_unChoiceButtonCB != null)
				_unChoiceButtonCB(isSkill[0]);
		}
		else
		{
			if (_choiceButtonCB != null)
				_choiceButtonCB();
		}
	}
	/// <summary>
	/// Touch the strengthen button.
	/// </summary>
	public void TouchStrengthenButton()
	{
		if (_strengthenCB != null)
			_strengthenCB(_strengthenCost);
	}
	/// <summary>
	/// Shows the level up effect.
	/// </summary>
	public void ShowLevelUpEffect()
	{
		// Each call adds another effect instance under effectPositionObject; Hide removes them.
		GameObject go = Instantiate(levelUpEffectObject) as GameObject;

		effectPositionObject.AddChild(go);
		go.transform.AddLocalPosXY(0f, 0f);
		Sounds.se_ui_skillBuildup();
	}
	/// <summary>
	/// Touch the close button.
	/// </summary>
	public void TouchCloseButton()
	{
		Hide();
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	private void Hide()
	{
		// Destroy is deferred to frame end, so the cached childCount and GetChild(i) stay
		// consistent through the loop.
		int childCount =  effectPositionObject.transform.childCount;

		for (int i = 0; i < childCount; i++)
		{
			Destroy(effectPositionObject.transform.GetChild(i).gameObject);
		}

		gameObject.SetActive(false);
	}
}
