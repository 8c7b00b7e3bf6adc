/*
 * Deactivates its object at Start when a BattleLogic instance exists and reports a PvP battle.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonBossSatus : MonoBehaviour
{
	[SerializeField]
	private Image thumbImage;
	[SerializeField]
	private GaugeBar hpGaugeBar;
	
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text LevelText;

	private void Start()
	{
		if (MonoSingle<BattleLogic>.mThis != null && MonoSingle<BattleLogic>.mThis.isPvpBattle())
		{
			gameObject.SetActive( false );
		}
	}
}
