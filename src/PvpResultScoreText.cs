/*
 * Holds the score and obtained-amount Text fields for a PVP result.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvpResultScoreText : MonoBehaviour {

	[SerializeField]
	public Text m_ScoreText;
	[SerializeField]
	public Text m_ObtainText;

}
