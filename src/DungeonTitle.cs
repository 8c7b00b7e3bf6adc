/*
 * Deactivates its object at Start during a PvP battle, when a BattleLogic instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonTitle : MonoBehaviour
{
	[SerializeField]
	private Text dungeonText;
	[SerializeField]
	private Text waveText;
	
	private void Start()
	{
		if (MonoSingle<BattleLogic>.mThis != null && MonoSingle<BattleLogic>.mThis.isPvpBattle())
		{
			gameObject.SetActive( false );
		}
	}
}
