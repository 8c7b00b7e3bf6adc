using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CharLevelBox : MonoBehaviour
{
    [SerializeField] private Image m_Thumbnail;           // 캐릭터 썸네일
    [SerializeField] private Text m_LevelUpText;          // 레벨업 텍스트
    [SerializeField] private Slider m_ExpGauge;           // 경험치 게이지
    [SerializeField] private Text m_GetExpText;           // 획득 경험치
    [SerializeField] private Sprite m_MaxGaugeSprite;     // 레벨제한 때 사용할 경험치 게이지
    [SerializeField] private Text m_JobLevelText;         // 캐릭 레벨 (승급시 레벨이 1이 되는데 요구사항)
    [SerializeField] private GameObject m_LimitedText;    // 레벨제한 걸렸을 때 출력되는 오브젝트
    [SerializeField] private SpriteChangebyLevel m_SpriteChangeByLevel; // 캐릭터 프레임 아이콘(바로 뒤에 있는 아이콘)
    [SerializeField] private SpriteChangebyLevel m_SpriteChangeByLevel2; // 캐릭터 프레임 아이콘(제일 앞에 있는것)

    private LDMember m_Member;                            // 대상 멤버
    private int m_StartExp;                              // 경험치 초기값
    private int m_TargetExp;                             // 경험치 변동 타겟

    public void Init(LDMember getMember, Sprite thumbNail, int _oldExp, int _newEXP, bool isLevelUp)
    {
        m_Member = getMember;

        // 캐릭터 썸네일
        m_Thumbnail.sprite = thumbNail;

        // 획득 경험치
        m_GetExpText.text = string.Format("+{0}", _newEXP - _oldExp);

        // 경험치
        m_StartExp = _oldExp;
        m_TargetExp = _newEXP;
        

        // 집합 정보. (레벨도 구해옴)
        int iStartLevel = m_Member.CharacterInformation.MyJob.GetLevel(m_StartExp);
        int iEndLevel = m_Member.CharacterInformation.MyJob.GetLevel(m_TargetExp);
        int iMaxLevel = m_Member.CharacterInformation.MyJob.maxLevel;

        // 꽉 찬 상태. (레벨 넘어가는 상황이 요구되지 않음)
        if (iStartLevel >= iMaxLevel)
        {
            SetLimitSprite();
        }
        else
        {
            // 현재 스탯에서의 경험치 (이전 레벨까지 누적된 경험치를 뺀 값)
            int getStartTotalExp = m_Member.CharacterInformation.MyJob.GetTotalExp(iStartLevel);
            // 그 레벨업에까지 요구되는 경험치
            int getStartMaxlevelExp = m_Member.CharacterInformation.MyJob.GetMaxExpByLevel(iStartLevel);

            // 최종 값
            m_ExpGauge.value = (getStartMaxlevelExp - (getStartTotalExp - (float)_oldExp)) / getStartMaxlevelExp;
        }

        // 레벨 갱신
        m_JobLevelText.text = "LV " + iStartLevel.ToString ();

        // 레벨업 텍스트는 잠깐 있다가 나타나기 때문에 초기화때는 꺼둠
        m_LevelUpText.gameObject.SetActive(false);

        // 캐릭터 프레임 이미지 세팅
        m_SpriteChangeByLevel.SetLevel(getMember.CharacterInformation.MyJob.grade,
            GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
        m_SpriteChangeByLevel2.SetLevel(getMember.CharacterInformation.MyJob.grade,
            GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
    }

    void SetLimitSprite()
    {
        // The slider's target graphic must be an Image for the sprite swap.
        Image expGaugeSprite = m_ExpGauge.targetGraphic as Image;
        expGaugeSprite.sprite = m_MaxGaugeSprite;

        m_ExpGauge.value = 1;
        m_LimitedText.SetActive(true);
    }

    /// <summary>
    /// Init must run first, since the routine reads the member and the exp values it sets.
    /// </summary>
    public Coroutine updateEXP (float _time)
    {
        return StartCoroutine(updateExpRoutine(_time));
    }

    private IEnumerator updateExpRoutine(float _time)
    {
        int oldLevel = m_Member.CharacterInformation.MyJob.GetLevel(m_StartExp);
        int newLevel = m_Member.CharacterInformation.MyJob.GetLevel(m_TargetExp);
        int limitLevel = m_Member.CharacterInformation.MyJob.maxLevel;
        int OldMaxExp = m_Member.CharacterInformation.MyJob.GetMaxExpByLevel(oldLevel);
        int NewMaxExp = m_Member.CharacterInformation.MyJob.GetMaxExpByLevel(newLevel);

        // 레벨업 경우
        if (oldLevel != newLevel)
        {
            // 지나간 경험치의 Rate 를 반영
            LeanTween.value(gameObject, m_ExpGauge.value, (float)1, 1-m_ExpGauge.value).setOnUpdate((x) =>
            {
                m_ExpGauge.value = x;
            }).setOnComplete(() => 
            {
                // 레벨 업
                Sounds.se_ui_LVUp();
                m_LevelUpText.gameObject.SetActive(true);
                m_JobLevelText.text = "LV " + newLevel.ToString();
                // The text pops to double size, then shrinks back to normal.
                LeanTween.scale(m_JobLevelText.gameObject, Vector3.one * 2, 0.2f).setOnComplete(() =>
                {
                    LeanTween.scale(m_JobLevelText.gameObject, Vector3.one, 0.3f);
                });                

                // 최종 레벨이 최대 레벨이면
                // Max 경험치로 채워진 상태 출력
                if (newLevel >= limitLevel)
                {                    
                    // At the cap the bar fills over one second, and only then switches to the
                    // limit sprite and notice.
                    LeanTween.value(gameObject, (float)0, 1, 1).setOnUpdate((x) =>
                    {
                        m_ExpGauge.value = x;
                    }).setOnComplete(() => 
                    {
                        SetLimitSprite();
                    });
                }
                else
                {
                    // 현재 스탯에서의 경험치 (이전 레벨까지 누적된 경험치를 뺀 값)
                    int newTotalExp = m_Member.CharacterInformation.MyJob.GetTotalExp(newLevel);
                    // Fill fraction within a level. If the level needs 100, the total for that
                    // level is 250 and the target exp is 220, the fill is (100 - (250 - 220)) /
                    // 100 = 0.7.
                    float targetRate = ((float)NewMaxExp - (newTotalExp - m_TargetExp)) / NewMaxExp;

                    // The bar restarts from empty for the new level, and the duration equals the
                    // target rate, so the speed stays at one gauge per second.
                    LeanTween.value(gameObject, (float)0, targetRate, targetRate).setOnUpdate((x) =>
                    {
                        m_ExpGauge.value = x;
                    });
                }
            });
        }
        // 레벨업이 없는 경우
        else
        {
            // 이전 레벨이 최고 레벨이면
            // 이미 꽉차 있는 상황이기때문에 MAX 게이지로 초기화
            if (oldLevel >= limitLevel)
            {
                SetLimitSprite();
            }
            else
            {
                int newTotalExp = m_Member.CharacterInformation.MyJob.GetTotalExp(newLevel);
                float targetRate = ((float)NewMaxExp - (newTotalExp - m_TargetExp)) / NewMaxExp; 

                // The duration is the distance between the current and target fill, which keeps
                // the same speed as the level-up path.
                LeanTween.value(gameObject, 
                    m_ExpGauge.value, targetRate, targetRate - m_ExpGauge.value).setOnUpdate((x) =>
                {
                    m_ExpGauge.value = x;
                });
            }
        }

        // The wait lasts while any tween on this object runs, so a caller yielding on the returned
        // Coroutine resumes after the bar settles. The level text scale tweens run on another
        // object and are not waited for.
        while (LeanTween.isTweening(gameObject))
        {
            yield return null;
        }
    }

}
