/*
 * Fills one bonus row. The heading text comes from the bonus type; then exp, star and gold, in
 * that order, each get an item only when positive. Each item is made from the matching
 * BonusRewardView prefab, shows "+N%", and is parented under the next slot. The row's preferred
 * height is 40 per placed item, so exp 10 and gold 5 give two items and a height of 80.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BonusLayoutElement : MonoBehaviour
{

    [SerializeField]
    List<RectTransform> m_RewardPosLiset = null;
    [SerializeField]
    Text m_RewardKindText = null;
	
	/// <summary>
	/// Not reset between calls, so a second SetReward fills later slots.
	/// </summary>
	int m_CurrentIndex = 0;
	
	
	public void SetReward(RewardBonusType _type, int _Exp, int _Star, int _Gold)
    {
		Dictionary<string, _Datatable.UIText> dt_ui = Datatable.Inst.dtUIText;
		
		// Any other type leaves the heading unchanged.
		switch(_type)
        {
		case RewardBonusType.booster:
			m_RewardKindText.text = dt_ui.GetML(TextConst.DUNGEON_RESULT_BONUS_BOOSTER);
			break;
		case RewardBonusType.gameevent:
			m_RewardKindText.text = dt_ui.GetML(TextConst.DUNGEON_RESULT_BONUS_EVENT);
			break;
		case RewardBonusType.passive:
			m_RewardKindText.text = dt_ui.GetML(TextConst.DUNGEON_RESULT_BONUS_SKILL);
			break;
		}
		
		BonusRewardItem item = null;
		
		if(_Exp > 0)
        {
			item = (Instantiate(BonusRewardView.mThis.m_BonusRewardItemExp) as GameObject).GetComponent<BonusRewardItem>();
			item.m_RewardText.text = string.Format("+{0}%", _Exp);
		}
		
		if(item != null)
        {
			// The slot list needs at least as many entries as there are positive values, up to
			// three.
			m_RewardPosLiset[m_CurrentIndex].AddChild(item.transform);
			m_CurrentIndex++;
		}
		
		item = null;
		
		if(_Star > 0)
        {
			item = (Instantiate(BonusRewardView.mThis.m_BonusRewardItemStar) as GameObject).GetComponent<BonusRewardItem>();
			item.m_RewardText.text = string.Format("+{0}%", _Star);
		}
		
		if(item != null)
        {
			m_RewardPosLiset[m_CurrentIndex].AddChild(item.transform);
			m_CurrentIndex++;
		}
		
		item = null;
		
		if(_Gold > 0)
        {
			item = (Instantiate(BonusRewardView.mThis.m_BonusRewardItemGold) as GameObject).GetComponent<BonusRewardItem>();
			item.m_RewardText.text = string.Format("+{0}%", _Gold);
		}
		
		if(item != null)
        {
			m_RewardPosLiset[m_CurrentIndex].AddChild(item.transform);
			m_CurrentIndex++;
		}
		
		LayoutElement le = GetComponent<LayoutElement>();
		le.preferredHeight = m_CurrentIndex * 40;
		
    }
}
