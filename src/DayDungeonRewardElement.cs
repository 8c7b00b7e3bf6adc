/*
 * Shows one reward row: a star sprite chosen by star count, plus the reward text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DayDungeonRewardElement : MonoBehaviour
{
        #region Serialized Variables

#pragma warning disable 0649
		[SerializeField]
		private List<Sprite> m_Stars;
		[SerializeField]
		private Image m_Star;
		[SerializeField]
		private Text m_RewardText;

#pragma warning restore

    #endregion

        #region Public Methods

        public void Init(int starCount, string rewardText)
		{
			// Star counts are 1-based: count 1 uses m_Stars[0] and count 3 uses m_Stars[2].
			var spriteIndex = starCount - 1;
			m_Star.sprite = m_Stars[spriteIndex];
			m_RewardText.text = rewardText;
		}

        #endregion
}
