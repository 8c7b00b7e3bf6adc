/*
 * Shows a PvP team's nickname, buff icon, score and combined HP bar. Init sums the members'
 * maximum HP and subscribes to each member's HP change event; each change re-sums current HP, and
 * a back image follows the bar after a delay to show the lost amount.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PvpGauge : MonoBehaviour
{
    [SerializeField]
    Image m_HpGauge;
    [SerializeField]
    Text m_HpCurrentText;
    [SerializeField]
    Text m_NickNameText;
    [SerializeField]
    Image m_BuffIcon;
    [SerializeField]
    Text m_PvpPointText;
    [SerializeField]
    Image m_BackDirectionImage;

    float m_MaxHP = 0f;
    float m_CurrentHP = 0f;
    List<LDMember> m_Team;

    public void Init(LDHandler.User user, List<LDMember> team, int pvpScore, bool buff)
    {
        // 팀의 최대 HP 구해서 넣어 주기
        m_Team = team;
        for (int i = 0; i < m_Team.Count; i++)
        {
            var member = m_Team[i];
            if (member != null)
            {
                m_MaxHP += member.MaxHp;
                member.OnChangeHP += UpdateHp;
            }
        }
        // Draws the bar once; the arguments are ignored because UpdateHp recomputes from the team.
        UpdateHp(0, 0, 0);

        // 닉네임 넣어 주기
        m_NickNameText.text = user.nickname;

        // 버프 아이콘 처리
        m_BuffIcon.gameObject.SetActive(buff);

        // pvp 포인트 표시하기
        m_PvpPointText.text = pvpScore.ToString();
    }

    /// <summary>
    /// Members at 100/200 and 50/100 give 150 of 300, so the text shows 150 and the fill is 0.5.
    /// </summary>
    void UpdateHp(int old, int newHp, int mapHp)
    {
        float beforeHp = m_CurrentHP;
        m_CurrentHP = 0f;
        for (int i = 0; i < m_Team.Count; i++)
        {
            var member = m_Team[i];
            if (member != null)
            {
                m_CurrentHP += member.CurrentHp;
            }
        }
        // HP 게이지 처리하기
        m_HpCurrentText.text = ((int)m_CurrentHP).ToString();
        m_HpGauge.fillAmount = m_CurrentHP / m_MaxHP;

        // At full HP the back image is left alone; otherwise the cancel restarts the 0.5 s wait,
        // so the back image slides down after the last hit.
        if (m_CurrentHP != m_MaxHP)
        {
            LeanTween.cancel(m_BackDirectionImage.gameObject);
            LeanTween.delayedCall(m_BackDirectionImage.gameObject, 0.5f, () =>
            {
                LeanTween.value(m_BackDirectionImage.gameObject, m_BackDirectionImage.fillAmount, m_HpGauge.fillAmount, 0.3f)
                         .setOnUpdate((float x) =>
                         {
                             m_BackDirectionImage.fillAmount = x;
                         });
            });
        }
    }

    private void OnDestroy()
    {
        if (m_Team != null)
        {
            for (int i = 0; i < m_Team.Count; i++)
            {
                var member = m_Team[i];
                if (member != null)
                {
                    // Unsubscribes so members that outlive this gauge stop calling into it.
                    member.OnChangeHP -= UpdateHp;
                }
            }
        }
    }
}
