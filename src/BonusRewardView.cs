/*
 * Each AddReward call instantiates a BonusLayoutElement row, fills it, and appends it to the
 * vertical layout group. The group stacks rows by their preferred heights. BonusLayoutElement
 * reads the three public item prefabs through mThis.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusRewardView : MonoSingle<BonusRewardView>
{
    [SerializeField]
    VerticalLayoutGroup m_BonuslayoutGroup = null;
    [SerializeField]
    Object m_BonuslayoutElemntSource = null;

	public Object m_BonusRewardItemExp = null;
	public Object m_BonusRewardItemGold = null;
	public Object m_BonusRewardItemStar = null;

    public void AddReward(RewardBonusType _type,int _Exp,int _Star,int _Gold)
    {
        BonusLayoutElement element = (Instantiate(m_BonuslayoutElemntSource) as GameObject).GetComponent<BonusLayoutElement>();
        element.SetReward(_type,_Exp,_Star,_Gold);
        m_BonuslayoutGroup.transform.AddChild(element.transform);
    }

}
