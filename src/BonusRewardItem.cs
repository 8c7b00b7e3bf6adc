/*
 * Holds the text where a bonus item shows its percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusRewardItem : MonoBehaviour {

    [SerializeField]
    public Text m_RewardText = null;
	
}
