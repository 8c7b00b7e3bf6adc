/*
 * Fills one cell of the job list for a given table character id. SetData looks for a character of
 * the unit whose table id matches; if one is owned, SetHandlerData shows the player's job level,
 * experience, skill level total and a change button, or a check mark when it is the unit's current
 * character. If none is owned, SetDTData shows the job from the table, greyed out with no level or
 * gauge and the unlock condition text. The change button reports _charId through the callback
 * given to SetData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static LDHandler;
using static _Datatable;

public class JobCellPrefab : MonoBehaviour
{
    /// <summary>
    /// 잡 이름
    /// </summary>
    [SerializeField]
    private Text nameText;
    /// <summary>
    /// 잡 경험치 1.2% 이런 텍스트
    /// </summary>
    [SerializeField]
    private Text expText;
    /// <summary>
    /// 잡 속성 설명
    /// </summary>
    [SerializeField]
    private Text attributeValueText;
    /// <summary>
    /// 잡 스킬 타이틀 , 없는잡일 경우 현재 캐릭 / 언락조건 으로 나옴
    /// </summary>
    [SerializeField]
    private Text skillTitleText;
    /// <summary>
    /// 잡 스킬 총 개수 / 설명
    /// </summary>
    [SerializeField]
    private Text skillValueText;
    /// <summary>
    /// 잡 레벨
    /// </summary>
    [SerializeField]
    private Text jobLevelText;
    /// <summary>
    /// 잡 변경 버튼
    /// </summary>
    [SerializeField]
    private Button jobChnageButton;
    /// <summary>
    /// 레벨제한걸렸을때 보여줄 이미지
    /// </summary>
    [SerializeField]
    private Image expLimitImage;
    /// <summary>
    /// 레벨에 따른 경험치게이지바
    /// </summary>
    [SerializeField]
    private Image gaugeImage;
    [SerializeField]
    private Image overShadowImage;
    /// <summary>
    /// 잡에 따른 이미지
    /// </summary>
    [SerializeField]
    private Image thumbImage;
    /// <summary>
    /// 공격 타입에 따른 이미지
    /// </summary>
    [SerializeField]
    private Image typeImage;
    /// <summary>
    /// 잡에 따른 이미지
    /// </summary>
    [SerializeField]
    private Image attrImage;
    /// <summary>
    /// 현재 켜져있는 캐릭 잡일 경우 나올 이미지
    /// </summary>
    [SerializeField]
    private Image checkImage;

    [SerializeField]
    private GaugeBar gaugerBar;

    /// <summary>
    /// Callback given by the job list; receives _charId when the change button is touched.
    /// </summary>
    Action<int> _touchCellCB;
    /// <summary>
    /// Holds the table character id from SetData, then the player's character id once
    /// SetHandlerData runs.
    /// </summary>
    int _charId;

    public void SetData(LDHandler.Unit unit, int charId, Action<int> touchCellCB)
    {
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
        // Find on the list returns 0 when no character matches, which is why the owned branch
        // needs an id above 0.
        int iCharId = unit.characterList.Find(obj => EditUser.Characters[obj].dtCharacterId == charId);
        // Stored before branching; SetHandlerData overwrites it at its end with the player's
        // character id.
        _charId = charId;
        _touchCellCB = touchCellCB;
        if (iCharId > 0)
        {
            SetHandlerData(unit, EditUser.Characters[iCharId]);
        }
        else
        {
            SetDTData(Datatable.Inst.dtCharacter[_charId]);
        }
    }

    /// <summary>
    /// 잡 셋팅
    /// </summary>
    /// <param name="charInfo"></param>
    void SetHandlerData(LDHandler.Unit unit, LDHandler.CharacterInfo charInfo)
    {
        //버튼 상태에 따라 조정
        if (charInfo.id == unit.setCharacterId)
        {
            jobChnageButton.gameObject.SetActive(false);
            checkImage.gameObject.SetActive(true);
        }
        else
        {
            jobChnageButton.gameObject.SetActive(true);
            jobChnageButton.onClick.AddListener(TouchJobChangeButton);
            checkImage.gameObject.SetActive(false);
        }
        overShadowImage.gameObject.SetActive(false);  

        LDHandler.Job job = charInfo.MyJob;
        nameText.text = job.dtJob.jobName;
        jobLevelText.text = string.Format("{0} {1}", TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL), job.level);
        // At or above max level the limit image and text replace the gauge.
        if (job.maxLevel <= job.level)
        {
            expLimitImage.gameObject.SetActive(true);
            gaugeImage.gameObject.SetActive(false);
            expText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL_LIMITED);
        }
        else
        {
            expLimitImage.gameObject.SetActive(false);
            gaugeImage.gameObject.SetActive(true);
            // With exp 30 and maxExp 250 the text is "12.00%"; zero exp prints "0.00%" without
            // dividing.
            expText.text = (job.exp > 0) ? string.Format("{0:N2}%", (float)job.exp / (float)job.maxExp * 100f) : "0.00%";
            gaugerBar.SetGauge(job.exp, job.maxExp);
        }
        // Icon names are split into an atlas name and a sprite name before the sprite is fetched
        // from DormLogic.
        string iconName = TableExtendsMethods.FindSkinData(charInfo).thumbnail;
        thumbImage.sprite = MonoSingle<DormLogic>.mThis.GetSprite(GameExtendsMethod.GetAtlasName(iconName), GameExtendsMethod.GetSpriteName(iconName));

        // The attack type icon key is the prefix plus the enum name in upper case, looked up in
        // the UI image table.
        iconName = Strings.Prefix.enumAttackType + ((AttackType)charInfo.attackTypeId).ToString().ToUpper();
        iconName = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, iconName);
        typeImage.sprite = MonoSingle<DormLogic>.mThis.GetSprite(GameExtendsMethod.GetAtlasName(iconName), GameExtendsMethod.GetSpriteName(iconName));

        int attrId = charInfo.MyJob.dtJob.attrId;
        // An attribute id of 0 hides the attribute icon.
        if( attrId != 0)
        {
            attrImage.gameObject.SetActive(true);
            iconName = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage,
                                                 Strings.Prefix.enumAttr + ((Attr)charInfo.MyJob.dtJob.attrId).ToString().ToUpper());
            attrImage.sprite = MonoSingle<DormLogic>.mThis.GetSprite(GameExtendsMethod.GetAtlasName(iconName), GameExtendsMethod.GetSpriteName(iconName));
        }
        else
        {
            attrImage.gameObject.SetActive(false);
        }

        attributeValueText.text = job.dtJob.jobDesc;

        // Adds up current and max levels of all active and passive skills: two actives at 3 and 2
        // of max 5 and one passive at 4 of max 10 give "9 / 20".
        int totalMaxLevel = 0;
        int currentLevel = 0;
        for (int i = 0; i < job.GetJobActiveSkills().Count; i++)
        {
            totalMaxLevel += Datatable.Inst.dtJobSkillSet[job.GetJobActiveSkills()[i].skillSetId].maxLevel;
            currentLevel += job.GetJobActiveSkills()[i].Level;
        }

        for (int i = 0; i < job.GetJobPassiveSkills().Count; i++)
        {
            totalMaxLevel += Datatable.Inst.dtJobSkillSet[job.GetJobPassiveSkills()[i].skillSetId].maxLevel;
            currentLevel += job.GetJobPassiveSkills()[i].Level;
        }
        skillTitleText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_JOB_SKILL);
        skillValueText.text = string.Format("{0} / {1}", currentLevel, totalMaxLevel );
        _charId = charInfo.id;
    }

    /// <summary>
    /// Shows a job the unit does not own, from table data only: shadow on, no level or gauge, and
    /// the unlock condition where the skill total would be.
    /// </summary>
    void SetDTData(_Datatable.Character charInfo)
    {
        overShadowImage.gameObject.SetActive(true);
        checkImage.gameObject.SetActive(false);
        jobChnageButton.gameObject.SetActive(false);
        jobLevelText.text = string.Empty;

        _Datatable.Job job = charInfo.FindJobData();
        nameText.text = job.jobName;
        expLimitImage.gameObject.SetActive(false);
        gaugeImage.gameObject.SetActive(false);
        expText.text = string.Empty;

        string iconName = charInfo.FindDefaultSkinData().thumbnail;
        thumbImage.sprite = MonoSingle<DormLogic>.mThis.GetSprite(GameExtendsMethod.GetAtlasName(iconName), GameExtendsMethod.GetSpriteName(iconName));

        iconName = Strings.Prefix.enumAttackType + ((AttackType)charInfo.FindJobData().typeId).ToString().ToUpper();
        iconName = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, iconName);
        typeImage.sprite = MonoSingle<DormLogic>.mThis.GetSprite(GameExtendsMethod.GetAtlasName(iconName), GameExtendsMethod.GetSpriteName(iconName));

        int attrId = charInfo.FindJobData().attrId;
        if (attrId != 0)
        {
            attrImage.gameObject.SetActive(true);
            iconName = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage,
                                                 Strings.Prefix.enumAttr + ((Attr)charInfo.FindJobData().attrId).ToString().ToUpper() );
            attrImage.sprite = MonoSingle<DormLogic>.mThis.GetSprite(GameExtendsMethod.GetAtlasName(iconName), GameExtendsMethod.GetSpriteName(iconName));
        }
        else
        {
            attrImage.gameObject.SetActive(false);
        }

        attributeValueText.text = job.jobDesc;
        skillTitleText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_JOB_CONDITION);
        skillValueText.text = charInfo.unlockText;

        // The button image and label are greyed and the label gets the disabled text.
        jobChnageButton.image.color = Color.gray;
        jobChnageButton.GetComponentInChildren<Text>().color = Color.gray;
        jobChnageButton.GetComponentInChildren<Text>().text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_JOB_BUTTON_DISABLED);
    }

    /// <summary>
    /// 잡 변경 버튼 터치
    /// </summary>
    public void TouchJobChangeButton()
    {
        // Passes _charId only when a callback was given.
        if (_touchCellCB != null)
            _touchCellCB(_charId);
    }
}
