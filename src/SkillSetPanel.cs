/*
 * Drives one character's battle panel: the portrait, up to two skill thumbnails with charge
 * gauges, weapon-limit markers, and tap handling that sets the actor's ReserveSkill. Init must run
 * first. It subscribes slot-specific gauge handlers to each skill's OnChangeSkillPoint, hooks the
 * actor's resurrection, skill-use and death events, and places the panel by character index.
 * OnDestroy unhooks these and clears ReserveSkill. Slot indexes 0 and 1 are shared by the image
 * arrays, by the _isSelectableSkills and _isEnableSkills flags, and by GameSkills.
 */
using UnityEngine;
using UnityEngine.UI;

// SkillSetPanel
// 배틀 중 각 캐릭터별로 게이지 퍼센테이지와 선택터치 패널
// 1. 각 스킬 별 퍼센테이지 표현 
// 2. 스킬 터치시 해당 핸들러 넘김
// 3. 스킬 터치시 선택된 이미지 SELECT 텍스쳐로 표현
public class SkillSetPanel : MonoBehaviour
{
    [SerializeField]
    private RectTransform thisRectTransform;
    [SerializeField]
    private Image charThumbImage;
    [SerializeField]
    private Image[] skillThumbnailImages;
    [SerializeField]
    private Image[] skillGaugeImages;
    [SerializeField]
    private Image[] skillSelectedImages;
    [SerializeField]
    private Image skill1WeaponLimitImage;
    [SerializeField]
    private Image skill2WeaponLimitImage;
    [SerializeField]
    private GaugeBar[] skillGaugeBars;
    [SerializeField]
    private Button[] skillButtons;
    [SerializeField]
    private GameObject[] skillEnableEffects;

    /// <summary>
    /// True while a selection marker is shown. SetSkillTouch uses it to toggle or switch slots, and
    /// OnUseSkill clears it after the release animation.
    /// </summary>
    private bool _isSelected = false;
    private bool[] _isSelectableSkills = new bool[2] { true, true };        //무기 제한에의한, 사용 가능하냐(true 적,가능 / false 회색,불능). 
    /// <summary>
    /// Starts true, so a skill that is already full when Init paints its gauge does not play the
    /// enable effect. The effect plays only when a slot goes from not full to full.
    /// </summary>
    private bool[] _isEnableSkills = new bool[2] { true, true };           //게이지 다참.
    private LDMember _ldMember = null;

    /// <summary>
    /// Horizontal spacing between panels, counted back from the last character's position.
    /// </summary>
    private float offSetX = -100.0f;

    /// <summary>
    /// Lets the tutorial step advance only on the first skill 1 tap.
    /// </summary>
    bool isFirst = true;

    /// <summary>
    /// Returns early if Init never ran or the actor is gone. Otherwise it unsubscribes the gauge
    /// handlers that match the number of skills Init hooked.
    /// </summary>
    void OnDestroy()
    {
        if (_ldMember == null || _ldMember.m_MemberActor == null)
            return;

        if (_ldMember.m_MemberActor.GameSkills.Count == 1)
        {
            _ldMember.m_MemberActor.GameSkills[0].SimulationSkill.OnChangeSkillPoint -= SetSkill1Gauge;
        }
        else if (_ldMember.m_MemberActor.GameSkills.Count == 2)
        {
            _ldMember.m_MemberActor.GameSkills[0].SimulationSkill.OnChangeSkillPoint -= SetSkill1Gauge;
            _ldMember.m_MemberActor.GameSkills[1].SimulationSkill.OnChangeSkillPoint -= SetSkill2Gauge;
        }

        _ldMember.m_MemberActor.ReserveSkill = null;
        _ldMember.m_MemberActor.OnRessurection -= SetRessurection;
        _ldMember.m_MemberActor.OnUseSkill -= OnUseSkill;
        _ldMember.m_MemberActor.OnDead -= SetDead;
        _ldMember.m_MemberActor.OnRessurection -= SetRessurection;
    }

    public void Init(CombatActor actor, int charIndex, int charMaxCount, GameObject parentGameObject)
    {
        _ldMember = actor.m_MemberData;

        int weaponType = _ldMember.CharacterInformation.FindWeaponEquipData().type;

        string thumb = _ldMember.CharacterInformation.FindSkinData().thumbnail;
        charThumbImage.sprite = BattleLogic.mThis.GetSprite(thumb.GetAtlasName(), thumb.GetSpriteName());

        // With no skills, both thumbnails and both limit markers are hidden and no gauge handler
        // is subscribed.
        if (actor.GameSkills.Count == 0)
        {
            skillThumbnailImages[0].gameObject.SetActive(false);
            skillThumbnailImages[1].gameObject.SetActive(false);
            skill1WeaponLimitImage.gameObject.SetActive(false);
            skill2WeaponLimitImage.gameObject.SetActive(false);
        }
        else if (actor.GameSkills.Count == 1)
        {
            actor.GameSkills[0].SimulationSkill.OnChangeSkillPoint += SetSkill1Gauge;
            // Paints the gauge once with an old value of 0, so it shows the current points before
            // any change event fires.
            SetSkill1Gauge(0, actor.GameSkills[0].SimulationSkill.SkillPoint, actor.GameSkills[0].SimulationSkill.SkillData.maxSkillPoint);
            skillThumbnailImages[1].gameObject.SetActive(false);

            thumb = actor.GameSkills[0].SimulationSkill.SkillData.thumbnail;
            skillThumbnailImages[0].sprite = BattleLogic.mThis.GetSprite(thumb.GetAtlasName(), thumb.GetSpriteName());
            skillGaugeImages[0].gameObject.SetActive(true);

            // Weapon-group compatibility decides whether this slot can be tapped and toggles a
            // limit marker.
            if (actor.GameSkills[0].SimulationSkill.IsWeaponEnable(_ldMember.CharacterInformation.FindWeaponEquipData().group))
            {
                _isSelectableSkills[0] = true;
                skill2WeaponLimitImage.gameObject.SetActive(false);
            }
            else
            {
                _isSelectableSkills[0] = false;
                skill2WeaponLimitImage.gameObject.SetActive(true);
            }

            skill1WeaponLimitImage.gameObject.SetActive(false);
        }
        else
        {
            // With two or more skills, only the first two are shown. Each gets its own handler,
            // and then the delegate is invoked with an old value of 0 to paint the starting gauge.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    actor.GameSkills[i].SimulationSkill.OnChangeSkillPoint += SetSkill1Gauge;
                }
                else
                {
                    actor.GameSkills[i].SimulationSkill.OnChangeSkillPoint += SetSkill2Gauge;
                }

                actor.GameSkills[i].SimulationSkill.OnChangeSkillPoint(
                    0, actor.GameSkills[i].SimulationSkill.SkillPoint, actor.GameSkills[i].SimulationSkill.SkillData.maxSkillPoint
                    );

                thumb = actor.GameSkills[i].SimulationSkill.SkillData.thumbnail;
                skillThumbnailImages[i].sprite = BattleLogic.mThis.GetSprite(thumb.GetAtlasName(), thumb.GetSpriteName());

                skillGaugeImages[i].gameObject.SetActive(true);
            }

            if (!actor.GameSkills[1].SimulationSkill.IsWeaponEnable(_ldMember.CharacterInformation.FindWeaponEquipData().group))
            {
                skill1WeaponLimitImage.gameObject.SetActive(true);
                _isSelectableSkills[1] = false;
            }
            else
            {
                _isSelectableSkills[1] = true;
                skill1WeaponLimitImage.gameObject.SetActive(false);
            }

            if (!actor.GameSkills[0].SimulationSkill.IsWeaponEnable(_ldMember.CharacterInformation.FindWeaponEquipData().group))
            {
                skill2WeaponLimitImage.gameObject.SetActive(true);
                _isSelectableSkills[0] = false;
            }
            else
            {
                skill2WeaponLimitImage.gameObject.SetActive(false);
                _isSelectableSkills[0] = true;
            }
        }

        if (parentGameObject != null)
        {
            parentGameObject.AddChild(thisRectTransform);
        }

        // Places panels from the right. With 3 characters, index 0 goes to x = −200, index 1 to
        // −100 and index 2 to 0.
        thisRectTransform.SetAnchoredPosX(offSetX * (charMaxCount - charIndex - 1));
        thisRectTransform.SetAnchoredPosY(0f);
        
        // Gives an actor that is already dead the gray look at once, without waiting for an OnDead
        // event.
        if (!actor.IsLive)
            SetDead();

        _ldMember.m_MemberActor.OnRessurection += SetRessurection;
        _ldMember.m_MemberActor.OnUseSkill += OnUseSkill;
        _ldMember.m_MemberActor.OnDead += SetDead;
        _ldMember.m_MemberActor.OnRessurection += SetRessurection;
    }

    private void SetSkill1Gauge(int old_, int new_, int max_)
    {
        SetSkillGauge(0, old_, new_, max_);
    }

    private void SetSkill2Gauge(int old_, int new_, int max_)
    {
        SetSkillGauge(1, old_, new_, max_);
    }

    /// <summary>
    /// The gauge bar is fed max − points, so it shows the uncharged part shrinking as points grow.
    /// For example, with max 50, old 10 and new 30, it tweens from 40 to 20 over 0.1 seconds and is
    /// then set to exactly 20 on completion, because per-step values are truncated.
    /// </summary>
    private void SetSkillGauge(int index, int old_, int new_, int max_)
    {
        // The one-second enable effect plays only when the slot was not already marked full.
        if (max_ <= new_ && _isEnableSkills[index] == false)
        {
            skillEnableEffects[index].gameObject.SetActive(true);
            LeanTween.delayedCall(
                1f, 
                ()=>{
                    skillEnableEffects[index].gameObject.SetActive(false);
                }
            );
        }

        // When the skill is full, the overlay turns transparent white and the bar goes to 100
        // percent. The overlay alpha then flashes up over 0.1 seconds and down over 0.15 seconds,
        // and the slot is marked full.
        if (max_ <= new_)
        {
            LeanTween.value(gameObject, (float)old_, 100.0f, 0.1f).
                setOnUpdateRatio(
                (float rate1, float rate2) =>
                {
                    skillGaugeBars[index].SetGauge(max_ - (int)rate1, max_);
                }
                ).setOnComplete(() =>
                {
                    skillGaugeImages[index].color = new Vector4(1f, 1f, 1f, 0);
                    skillGaugeBars[index].SetPercent(100);
                    LeanTween.alpha(skillGaugeImages[index].rectTransform, 1f, 0.1f)
                        .setOnComplete(() =>
                        {
                            LeanTween.alpha(skillGaugeImages[index].rectTransform, 0f, 0.15f);
                        })
                        ;

                    _isEnableSkills[index] = true;
                }
                );
        }
        else
        {
            // Below full, the slot is marked not full and the overlay turns half-transparent
            // black.
            _isEnableSkills[index] = false;
            skillGaugeImages[index].color = new Vector4(0f, 0f, 0f, 0.5f);
            LeanTween.value(gameObject, (float)old_, (float)new_, 0.1f).
                setOnUpdateRatio(
                (float rate1, float rate2) =>
                {
                    skillGaugeBars[index].SetGauge(max_ - (int)rate1, max_);
                }
                ).
                setOnComplete(
                () =>
                {
                    skillGaugeBars[index].SetGauge(max_ - new_, max_);
                }
                );
        }
    }

    /// <summary>
    /// Finds the used skill's slot by reference and plays the release animation. The marker scales
    /// to 1.3 over 0.1 seconds and fades out over 0.05 seconds. It is then hidden, with its alpha
    /// reset to 100/255 and its scale reset to 1 for the next selection, and the selection flag is
    /// cleared.
    /// </summary>
    private void OnUseSkill(GameSkill skill)
    {
        int index = _ldMember.m_MemberActor.GameSkills.FindIndex(
                    (GameSkill tempSkill) =>
                    {
                        return tempSkill == skill;
                    }
                    );

        LeanTween.scale(skillSelectedImages[index].rectTransform, new Vector3(1.3f, 1.3f, 1), 0.1f)
            .setOnComplete(()=> {

                LeanTween.alpha(skillSelectedImages[index].rectTransform, 0, 0.05f)
                    .setOnComplete(()=> {
                        skillSelectedImages[index].gameObject.SetActive(false);
                        skillSelectedImages[index].color = new Vector4(skillSelectedImages[index].color.r, skillSelectedImages[index].color.g, skillSelectedImages[index].color.b, 100f/255);
                        skillSelectedImages[index].transform.localScale = new Vector3(1, 1, 1);
                        _isSelected = false;
                    })
                ;

            })
            ;
    }

    /// <summary>
    /// Grays the portrait and both thumbnails and hides the markers and gauges. It also clears
    /// ReserveSkill, so a dead actor keeps no queued skill.
    /// </summary>
    private void SetDead()
    {
        Color color = Color.gray;
        _ldMember.m_MemberActor.ReserveSkill = null;
        charThumbImage.color = color;
        skillSelectedImages[0].gameObject.SetActive(false);
        skillSelectedImages[1].gameObject.SetActive(false);
        skillThumbnailImages[0].color = color;
        skillThumbnailImages[1].color = color;
        skillGaugeImages[0].gameObject.SetActive(false);
        skillGaugeImages[1].gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores the white tint and the gauges. Selection markers stay hidden until the next tap.
    /// </summary>
    private void SetRessurection()
    {
        Color color = Color.white;
        charThumbImage.color = color;
        skillThumbnailImages[0].color = color;
        skillThumbnailImages[1].color = color;
        skillGaugeImages[0].gameObject.SetActive(true);
        skillGaugeImages[1].gameObject.SetActive(true);
    }

    /// <summary>
    /// Ignored when the slot is weapon-limited or the member is dead. While the tutorial is
    /// unfinished, taps count only from step 402, and at exactly that step the first tap advances
    /// the tutorial once.
    /// </summary>
    public void TouchSkill1Button()
    {
        if (_isSelectableSkills[0] == false || _ldMember.isLive == false)
            return;
        if (TutorialManager.inst.isClearTutorial == false)
        {
            if (TutorialManager.inst.CurrentTutorialId < 402)
                return;
        }

        if (TutorialManager.inst.isClearTutorial == false && TutorialManager.inst.CurrentTutorialId == 402)
        {
            if (isFirst)
            {
                isFirst = false;
                TutorialManager.inst.NextSetpTutorial();

            }

        }
        SetSkillTouch(0);
    }

    /// <summary>
    /// Uses the same gating as TouchSkill1Button but never advances the tutorial.
    /// </summary>
    public void TouchSkill2Button()
    {
        if (_isSelectableSkills[1] == false || _ldMember.isLive == false)
            return;
        if (TutorialManager.inst.isClearTutorial == false)
        {
            if (TutorialManager.inst.CurrentTutorialId < 402)
                return;
        }
        SetSkillTouch(1);
    }

    /// <summary>
    /// In a PVP battle, only a message is shown and nothing is reserved. Otherwise at most one slot
    /// is selected: tapping the shown slot deselects it and clears ReserveSkill, and tapping the
    /// other slot hides its marker and selects this one.
    /// </summary>
    private void SetSkillTouch(int index)
    {
        //PVP 배틀 체크 .. 매뉴얼 스킬 비활성화
        if (BattleLogic.mThis.isPvpBattle())
        {
            BattleLogic.mThis.PvpMeesage(TextConst.PVP_BATTLE_SKILL_MANUAL_DISABLE);
        }
        else
        {
            Sounds.se_ui_skillBtn();
            if (_isSelected)
            {
                if (skillSelectedImages[index].gameObject.activeInHierarchy)
                {
                    skillSelectedImages[index].gameObject.SetActive(false);
                    _ldMember.m_MemberActor.ReserveSkill = null;
                    _isSelected = false;
                    return;
                }
                else
                {
                    int index_ = (index == 0) ? 1 : 0;
                    skillSelectedImages[index_].gameObject.SetActive(false);
                }
            }

            skillSelectedImages[index].gameObject.SetActive(true);
            _ldMember.m_MemberActor.ReserveSkill = _ldMember.m_MemberActor.GameSkills[index];
            _isSelected = true;
        }
    }

    public void LongTouchSkill1Button()
    {
        SetSkillInfoSpeechPopup(0);
    }

    public void LongTouchSkill2Button()
    {
        SetSkillInfoSpeechPopup(1);
    }

    /// <summary>
    /// A long press shows the skill info popup at the button's position, but only after the
    /// tutorial is cleared and while a battle instance exists.
    /// </summary>
    private void SetSkillInfoSpeechPopup(int index)
    {
        if (TutorialManager.inst.isClearTutorial == false)
            return;
        if (_ldMember.m_MemberActor.GameSkills[index] == null)
            return;

        if (BattleLogic.mThis == null)
            return;

        BattleLogic.mThis.ShowSkillSpeechPopup(skillButtons[index].transform.position, _ldMember.m_MemberActor.GameSkills[index].SimulationSkill);

    }
}
