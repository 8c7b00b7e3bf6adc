/*
 * Shows a job detail popup for one character. It fills in the job level and exp gauge, the job's
 * type, attribute and default skin images, the weapon and armor kinds the job allows, how many
 * skills are learned, and a table of seventeen stat rows. Sprites come from the DormLogic
 * singleton, so the popup only works while that logic exists. Closing the popup deactivates it
 * instead of destroying it, so calling SetData again reuses it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DetailJobPopup : PopupUI {
    [SerializeField] private Text levelText;
    [SerializeField] private Text nameText;
    [SerializeField] private Text limitedText;
    [SerializeField] private Text descText;
    [SerializeField] private Text activeSkillCountText;
    [SerializeField] private Text passiveSkillCountText;
    [SerializeField] private GaugeBar gaugeBar;
    [SerializeField] private Image typeImage;
    [SerializeField] private Image attributeImage;
    [SerializeField] private Image thumbImage;
    [SerializeField] private Image limitImage;
    [SerializeField] private Image gaugeImage;
    /// <summary>
    /// Indexed by weapon id minus 3. A slot is white when the job allows that weapon and gray when
    /// it does not.
    /// </summary>
    [SerializeField] private Image[] weaponImags;
    /// <summary>
    /// Indexed by armor id minus 13, and tinted the same way as the weapon images.
    /// </summary>
    [SerializeField] private Image[] amorImags;
    /// <summary>
    /// Needs at least 17 entries. SetData writes indices 0 through 16 in a fixed stat order.
    /// </summary>
    [SerializeField] private JobStatPrefab[] stats;

    /// <summary>
    /// Scratch buffers reused by each SetData call. tempIntList is cleared before each of its two
    /// uses.
    /// </summary>
    private string tempString;
    private string[] tempStrings;
    private List<int> tempIntList = new List<int>();

    public void SetData(LDHandler.CharacterInfo charInfo) {
        levelText.text = string.Format("{0} {1}", TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL), charInfo.MyJob.level);
        nameText.text = charInfo.MyJob.dtJob.jobName;
        // At or above the job's max level, the gauge is hidden and only the limit image and the
        // "LIMITED" label show. The gauge is set only below the cap.
        if (charInfo.MyJob.level >= charInfo.MyJob.maxLevel) {
            limitImage.gameObject.SetActive(true);
            gaugeImage.gameObject.SetActive(false);
            limitedText.text = "LIMITED";
        } else {
            limitImage.gameObject.SetActive(false);
            gaugeImage.gameObject.SetActive(true);
            // An exp of zero or less shows "0.00%" directly, without dividing. Otherwise exp 30 of
            // maxExp 120 shows "25.00%".
            if (charInfo.MyJob.exp <= 0)
                limitedText.text = "0.00%";
            else
                limitedText.text = string.Format("{0:N2}%", ((float)charInfo.MyJob.exp / (float)charInfo.MyJob.maxExp) * 100);
            gaugeBar.SetGauge(charInfo.MyJob.exp, charInfo.MyJob.maxExp);
        }
        descText.text = charInfo.MyJob.dtJob.jobDescDetail;

        //job
        tempString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage,
            string.Format("{0}{1}", Strings.Prefix.enumAttackType, ((AttackType)charInfo.MyJob.dtJob.typeId).ToString().ToUpper()));
        typeImage.sprite = MonoSingle<DormLogic>.mThis.GetSprite(
            GameExtendsMethod.GetAtlasName(tempString),
            GameExtendsMethod.GetSpriteName(tempString));

        //attribute
        tempString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage,
            string.Format("{0}{1}", Strings.Prefix.enumAttr, ((Attr)charInfo.MyJob.dtJob.attrId).ToString().ToUpper()));
        attributeImage.sprite = MonoSingle<DormLogic>.mThis.GetSprite(
            GameExtendsMethod.GetAtlasName(tempString),
            GameExtendsMethod.GetSpriteName(tempString));

        //image
        tempString = TableExtendsMethods.FindDefaultSkinData(charInfo.dtCharacter).thumbnail;
        thumbImage.sprite = MonoSingle<DormLogic>.mThis.GetSprite(
            GameExtendsMethod.GetAtlasName(tempString),
            GameExtendsMethod.GetSpriteName(tempString));

        // weapons is a comma-separated list of integer ids. Each entry must parse as an integer,
        // because int.Parse throws FormatException otherwise, including on an empty string. For
        // example, "3,5" gives indices 0 and 2, which lights weaponImags[0] and weaponImags[2].
        tempStrings = charInfo.MyJob.dtJob.weapons.Split(',');
        tempIntList.Clear();
        for (int i = 0; i < tempStrings.Length; i++) {
            tempIntList.Add(int.Parse(tempStrings[i]) - 3);
        }
        for (int i = 0; i < weaponImags.Length; i++) {
            weaponImags[i].color = tempIntList.Contains(i) ? Color.white : Color.gray;
        }

        // Same scheme as the weapons list, but with an offset of 13. For example, "13,14" lights
        // amorImags[0] and amorImags[1].
        tempStrings = charInfo.MyJob.dtJob.armors.Split(',');
        tempIntList.Clear();
        for (int i = 0; i < tempStrings.Length; i++) {
            tempIntList.Add(int.Parse(tempStrings[i]) - 13);
        }
        for (int i = 0; i < amorImags.Length; i++) {
            amorImags[i].color = tempIntList.Contains(i) ? Color.white : Color.gray;
        }

        // t is the job's total number of passive skills and c counts those with a level above 0,
        // so 2 learned out of 5 shows "2/5".
        int t = charInfo.MyJob.GetJobPassiveSkills().Count;
        int c = 0;
        for (int i = 0; i < t; i++) {
            if (charInfo.MyJob.GetJobPassiveSkills()[i].level > 0) c++;
        }
        passiveSkillCountText.text = string.Format("{0}/{1}", c, t);


        // Same learned/total count, applied to active skills.
        t = charInfo.MyJob.GetJobActiveSkills().Count;
        c = 0;
        for (int i = 0; i < t; i++) {
            if (charInfo.MyJob.GetJobActiveSkills()[i].level > 0) c++;
        }
        activeSkillCountText.text = string.Format("{0}/{1}", c, t);

        // Each row gets the stat kind, the character's value, the job's value and the job's
        // passive value, in that argument order.
        stats[0].SetData(Stat.hp, charInfo.hp, charInfo.MyJob.hp, charInfo.MyJob.PassiveHp);
        stats[1].SetData(Stat.atk, charInfo.atk, charInfo.MyJob.atk, charInfo.MyJob.PassiveAtk);
        stats[2].SetData(Stat.attackSpeed, charInfo.attackSpeed, charInfo.MyJob.attackSpeed, charInfo.MyJob.PassiveAttackSpeed);
        stats[3].SetData(Stat.def, charInfo.def, charInfo.MyJob.def, charInfo.MyJob.PassiveDef);
        stats[4].SetData(Stat.endurance, charInfo.endurance, charInfo.MyJob.endurance, charInfo.MyJob.PassiveEndurance);
        stats[5].SetData(Stat.critRate, charInfo.critRate, charInfo.MyJob.critRate, charInfo.MyJob.PassiveCritRate);
        stats[6].SetData(Stat.critDmg, charInfo.critDmg, charInfo.MyJob.critDmg, charInfo.MyJob.PassiveCritDmg);
        stats[7].SetData(Stat.hit, charInfo.hit, charInfo.MyJob.hit, charInfo.MyJob.PassiveHit);
        stats[8].SetData(Stat.dodge, charInfo.dodge, charInfo.MyJob.dodge, charInfo.MyJob.PassiveDodge);
        stats[9].SetData(Stat.mr, charInfo.mr, charInfo.MyJob.mr, charInfo.MyJob.PassiveMr);
        stats[10].SetData(Stat.penetration, charInfo.penetration, charInfo.MyJob.penetration, charInfo.MyJob.PassivePenetration);
        stats[11].SetData(Stat.drain, charInfo.drain, charInfo.MyJob.drain, charInfo.MyJob.PassiveDrain);
        stats[12].SetData(Stat.counterAttack, charInfo.counterAttack, charInfo.MyJob.counterAttack, charInfo.MyJob.PassiveCounterAttack);
        stats[13].SetData(Stat.bonusAttack, charInfo.bonusAttack, charInfo.MyJob.bonusAttack, charInfo.MyJob.PassiveBonusAttack);
        stats[14].SetData(Stat.resistDmg, charInfo.resistDmg, charInfo.MyJob.resistDmg, charInfo.MyJob.PassiveResistDmg);
        stats[15].SetData(Stat.resistNormal, charInfo.resistNormal, charInfo.MyJob.resistNormal, charInfo.MyJob.PassiveResistNormal);
        stats[16].SetData(Stat.resistSpecial, charInfo.resistSpecial, charInfo.MyJob.resistSpecial, charInfo.MyJob.PassiveResistSpecial);
    }

    public void TouchJobChangeButton() {

    }

    public void TouchCloseButton() {
        Hide();
    }

    /// <summary>
    /// Only deactivates the popup, so its fields and child state stay as they were until the next
    /// SetData.
    /// </summary>
    private void Hide() {
        //#103603 직업 더보기 팝업 처리 방식 수정
        gameObject.SetActive(false);
    }
}
