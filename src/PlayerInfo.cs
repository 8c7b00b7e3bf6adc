/*
 * Fills the player panel once, in Awake, from LDHandler's play user: level, nickname, current and
 * max exp as text, and the exp gauge; nothing in this class refreshes it later.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour {
	[SerializeField] Text playerLevelText;
	[SerializeField] Text playerNameText;
	[SerializeField] Text playerExpLeftText;
	[SerializeField] Text playerExpRightText;
	[SerializeField] GaugeBar expGaugeBar;
	// Use this for initialization
	void Awake ()
	{	
		PlayerInfoReset();
	}

	void PlayerInfoReset()
	{
		var playUser = LDHandler.Inst.m_PlayUser;
		playerLevelText.text = playUser.Level.ToString();
		playerNameText.text = playUser.nickname;
		playerExpLeftText.text = playUser.Exp.ToString();
		playerExpRightText.text = playUser.MaxExp.ToString();
		expGaugeBar.SetGauge(playUser.Exp, playUser.MaxExp);
	}
}
