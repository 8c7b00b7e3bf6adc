/*
 * Fills the bottom section of a character info panel: three stat rows (HP, ATK, DEF) and three
 * skill slots (normal attack plus two set skills). SetData reads the character's job from the
 * passed CharacterInfo and the skill objects from the play user held by LDHandler.Inst. Icons come
 * from DormLogic.mThis.GetSprite, using atlas and sprite names split out of each thumbnail string.
 * Each call rewrites every text and toggles every slot image, so the box can be reused for another
 * character.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using static LDHandler;

public class CharacterInfoBottomBox : MonoBehaviour
{
	#region private - member variable

	[SerializeField] private Text stat1TitleText;
	[SerializeField] private Text stat2TitleText;
	[SerializeField] private Text stat3TitleText;
	
	[SerializeField] private Text stat1ValueText;
	[SerializeField] private Text stat2ValueText;
	[SerializeField] private Text stat3ValueText;
	
	[SerializeField] private Text stat1AddValueText;
	[SerializeField] private Text stat2AddValueText;
	[SerializeField] private Text stat3AddValueText;
	
	[SerializeField] private Button normalAttackButton;
	[SerializeField] private Button skill1Button;
	[SerializeField] private Button skill2Button;
	
	[SerializeField] private Image normalAttackDefaultImage;
	[SerializeField] private Image skill1DefaultImage;
	[SerializeField] private Image skill2DefaultImage;
	
	[SerializeField] private Image normalAttackImage;
	[SerializeField] private Image skill1Image;
	[SerializeField] private Image skill2Image;

	[SerializeField] private Text skill1NotWeaponText;
	[SerializeField] private Text skill2NotWeaponText;
	
	[SerializeField] private Image skill1TextBGImage;
	[SerializeField] private Image skill2TextBGImage;
	#endregion
	
	#region public - 
    #endregion
	
    #region public - Function
	/// <summary>
	/// Requires info.MyJob.setSkills to have at least one element, because index 0 is read without
	/// a check; index 1 is guarded by Count. A skill id of 0 marks an empty slot.
	/// </summary>
	public void SetData( LDHandler.CharacterInfo info )
	{
		var _EditUser = LDHandler.Inst.m_PlayUser;
		
		// Titles are fetched from the UI text table on every call, so they follow the current
		// language.
		stat1TitleText.text = Datatable.Inst.dtUIText.GetML(TextConst.ENUM_STAT_HP);
		stat2TitleText.text = Datatable.Inst.dtUIText.GetML(TextConst.ENUM_STAT_ATK);
		stat3TitleText.text = Datatable.Inst.dtUIText.GetML(TextConst.ENUM_STAT_DEF);
		
		var myJob = info.MyJob;
		
		var hp = info.hp;
		var atk = info.atk;
		var def = info.def;
		
		var statHp = myJob.hp;
		var statAtk = myJob.atk;
		var statDef = myJob.def;
		
		stat1ValueText.text = Strings.GetStatValueString(Stat.hp, (double)hp);
		stat2ValueText.text = Strings.GetStatValueString(Stat.atk, (double)atk);
		stat3ValueText.text = Strings.GetStatValueString(Stat.def, (double)def);
		
		// The bracketed bonus is total minus job base plus job passive. For example, hp 1200, job
		// hp 1000 and PassiveHp 50 shows "(+250)".
		stat1AddValueText.text = string.Format("(+{0})", Strings.GetStatValueString(Stat.hp, (double)(hp - statHp + myJob.PassiveHp)));
		stat2AddValueText.text = string.Format("(+{0})", Strings.GetStatValueString(Stat.atk, (double)(atk - statAtk + myJob.PassiveAtk)));
		stat3AddValueText.text = string.Format("(+{0})", Strings.GetStatValueString(Stat.def, (double)(def - statDef + myJob.PassiveDef)));
		
		var thumbnail = string.Empty;
		string atlasName = string.Empty;
		string imageName = string.Empty;
		
		var enableSkill = true;
		List<int> disableSkillSlot = new List<int>();
		
		// For a filled slot, the icon comes from the user's ActiveSkills entry keyed by the skill
		// id. The warning text and its background appear only when that skill cannot be used with
		// the equipped weapon's group.
		if (myJob.setSkills[0] != 0)
		{
			thumbnail = _EditUser.ActiveSkills[myJob.setSkills[0]].SkillData.thumbnail;
			atlasName = thumbnail.GetAtlasName();
			imageName = thumbnail.GetSpriteName();
			skill1Image.sprite = DormLogic.mThis.GetSprite(atlasName, imageName);
			
			enableSkill = _EditUser.ActiveSkills[myJob.setSkills[0]].IsWeaponEnable(info.FindWeaponEquipData().group);
			skill1NotWeaponText.gameObject.SetActive(!enableSkill);
			skill1TextBGImage.gameObject.SetActive(!enableSkill);
		}
		else
		{
			skill1NotWeaponText.gameObject.SetActive(false);
			skill1TextBGImage.gameObject.SetActive(false);
		}
		
		if (myJob.setSkills.Count > 1 && myJob.setSkills[1] != 0)
		{
			thumbnail = _EditUser.ActiveSkills[myJob.setSkills[1]].SkillData.thumbnail;
			atlasName = thumbnail.GetAtlasName();
			imageName = thumbnail.GetSpriteName();
			skill2Image.sprite = DormLogic.mThis.GetSprite(atlasName, imageName);
			
			enableSkill = true;
			enableSkill = _EditUser.ActiveSkills[myJob.setSkills[1]].IsWeaponEnable(info.FindWeaponEquipData().group);
			skill2NotWeaponText.gameObject.SetActive(!enableSkill);
			skill2TextBGImage.gameObject.SetActive(!enableSkill);
		}
		else
		{
			skill2NotWeaponText.gameObject.SetActive(false);
			skill2TextBGImage.gameObject.SetActive(false);
		}
		
		// The normal attack slot always shows a real icon, so its placeholder is always hidden.
		normalAttackDefaultImage.gameObject.SetActive(false);
		normalAttackImage.gameObject.SetActive(true);
		
		// The key is the equipped weapon's defaultAttack with "LV1" appended, selecting the
		// level-1 skill row. A defaultAttack of "Slash" would look up "SlashLV1".
		thumbnail = Datatable.Inst.dtSkill[info.FindWeaponEquipData().defaultAttack + "LV1"].thumbnail;
		atlasName = thumbnail.GetAtlasName();
		imageName = thumbnail.GetSpriteName();
		normalAttackImage.sprite = DormLogic.mThis.GetSprite(atlasName, imageName);
		
		// Placeholder and real icon are toggled as opposites per slot. When setSkills has a single
		// element, both skill-2 images end up hidden.
		skill1DefaultImage.gameObject.SetActive(myJob.setSkills[0] == 0);
		skill2DefaultImage.gameObject.SetActive(myJob.setSkills.Count > 1 && myJob.setSkills[1] == 0);
		
		skill1Image.gameObject.SetActive(myJob.setSkills[0] != 0);
		skill2Image.gameObject.SetActive(myJob.setSkills.Count > 1 && myJob.setSkills[1] != 0);
	}
	
    #endregion

	#region private - helper function
	#endregion
}
