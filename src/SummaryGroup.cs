/*
 * Runs a results sequence on a panel that starts transparent. Show stores the current local
 * position and starts ShowRoutine. ShowRoutine fills the party and summary panels from resultDic,
 * fades in while moving to local zero, shows the star rank and adds any passive bonus reward. It
 * then shows the summary and party experience, waits, and fades out back to the stored position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SummaryGroup : MonoBehaviour
{
    [SerializeField]
    ResultStarPanel         m_ResultStarPanel;

    [SerializeField]
    ResultPartyPanel        m_PartyPanel;

    [SerializeField]
    ResultSummary           m_SummaryPanel;

    [SerializeField]
    BonusRewardView         m_BonusRewardView;

    /// <summary>
    /// Captured by Show before the fade-in moves the panel to zero, and Disappear tweens back to
    /// it.
    /// </summary>
    Vector3                 m_SaveLocal;

    void Awake()
    {
        // Starts invisible so nothing shows before ShowRoutine fades the panel in.
        this.gameObject.GetOrAddComponent<CanvasGroup>().alpha = 0f;
    }

    /// <summary>
    /// The returned Coroutine lets a caller yield until the whole sequence, fade-out included, has
    /// finished.
    /// </summary>
    public Coroutine Show(IDictionary resultDic)
    {
        m_SaveLocal = this.transform.localPosition;
        return  StartCoroutine(ShowRoutine(resultDic));
    }

    IEnumerator Disappear(float _time = 0.3f)
    {
        LeanTween.value(this.gameObject, 1.0f, 0.0f, _time).setOnUpdate((float alpha) => 
        {
            this.gameObject.GetOrAddComponent<CanvasGroup>().alpha = alpha;
        });

        LeanTween.moveLocal(this.gameObject, m_SaveLocal, _time);

        // Waits until every LeanTween on this GameObject ends, covering both the alpha and move
        // tweens; any other tween on the object also extends the wait.
        while( LeanTween.isTweening(this.gameObject) )
        {
            yield return null;
        }
    }

    IEnumerator ShowRoutine(IDictionary resultDic)
    {
        // ShowRoutine reads jobInfo, currentGrade, passiveBonusRate and rewards with its exp entry
        // from resultDic.
        IDictionary JobInfo = (IDictionary)resultDic["jobInfo"];
        m_PartyPanel.Init(JobInfo);
        m_SummaryPanel.Init(resultDic);

        LeanTween.value(this.gameObject, 0f, 1f, 0.3f).setOnUpdate((float alpha) =>
        {
            this.gameObject.GetOrAddComponent<CanvasGroup>().alpha = alpha;
        });

        LeanTween.moveLocal(this.gameObject, Vector3.zero, 0.3f);

        while( LeanTween.isTweening(this.gameObject) )
        {
            yield return null;
        }
        // The rank comes from ToDungeonRank applied to the string form of currentGrade.
        SimulationDungeon.RANK_TYPE rank = resultDic["currentGrade"].ToString().ToDungeonRank();
        yield return m_ResultStarPanel.Show(rank);

        IDictionary passiveBonus = (IDictionary)resultDic["passiveBonusRate"];
        if( passiveBonus != null && passiveBonus.Count > 0 )
        {
            int bonusRank = 0;
            int bonusExp = 0;
            int bonusGold = 0;

            object ret = passiveBonus["rank"];
            if( ret != null )
            {
                double value = Convert.ToDouble(ret);
                // Each rate is multiplied by 100 and truncated toward zero: 0.155 gives 15, and
                // 0.009 gives 0.
                bonusRank = (int)(value * 100);
            }
            ret = passiveBonus["exp"];
            if (ret != null)
            {
                double value = Convert.ToDouble(ret);
                bonusExp = (int)(value * 100d);
            }
            ret = passiveBonus["gold"];
            if (ret != null)
            {
                double value = Convert.ToDouble(ret);
                bonusGold = (int)(value * 100d);
            }

            // A reward is added only when at least one scaled bonus is positive, so rates that
            // truncate to 0 add nothing.
            if (bonusRank > 0 || bonusExp > 0 || bonusGold > 0 )
            {
                // Arguments go in exp, rank, gold order, which differs from the order they were
                // read.
                m_BonusRewardView.AddReward(RewardBonusType.passive, bonusExp, bonusRank, bonusGold);
            }
        }

        yield return m_SummaryPanel.Show(resultDic);

        // Convert.ToInt32 rounds a fractional exp to the nearest integer with ties to even, so
        // 12.5 gives 12.
        int getExp = Convert.ToInt32(((IDictionary)resultDic["rewards"])["exp"]);
        yield return m_PartyPanel.Show(getExp, 0.5f);

        // Holds the finished results on screen for 1.5 seconds before the fade-out.
        yield return new WaitForSeconds(1.5f);
        // Disappear fades alpha from 1 to 0 over 0.3 seconds while moving back to m_SaveLocal.
        yield return StartCoroutine(Disappear());
    }
}
