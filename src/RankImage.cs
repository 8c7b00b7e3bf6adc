/*
 * Shows the reward rank sprite for a dungeon rank on this object's Image. The F, C, B, A and S
 * sprites come from the "reward2" atlas through the scene logic; for any other rank, the object is
 * hidden.
 */
using UnityEngine;

using UnityEngine.UI;

using static _Datatable;
public class RankImage : MonoBehaviour {

	public void SetRankImage(SimulationDungeon.RANK_TYPE _rank, ISceneLogic _logic)
	{
		Sprite raknSprite = null;
		switch(_rank)
		{
		case SimulationDungeon.RANK_TYPE.F : raknSprite = _logic.GetSprite("reward2","battle_reward_rank_f");  break;
		case SimulationDungeon.RANK_TYPE.C : raknSprite = _logic.GetSprite("reward2","battle_reward_rank_c");  break;
		case SimulationDungeon.RANK_TYPE.B : raknSprite = _logic.GetSprite("reward2","battle_reward_rank_b");  break;
		case SimulationDungeon.RANK_TYPE.A : raknSprite = _logic.GetSprite("reward2","battle_reward_rank_a");  break;
		case SimulationDungeon.RANK_TYPE.S : raknSprite = _logic.GetSprite("reward2","battle_reward_rank_s");  break;
	
		default: break;
		}
		
		Image _sprite = GetComponent<Image>();
		if(_sprite != null)
		{
			// When there is no sprite, either because the rank is unlisted or the lookup returned
			// null, the object is deactivated rather than keeping its old sprite. Nothing here
			// turns it back on.
			if(raknSprite != null)
			{
				_sprite.sprite = raknSprite;
			}
			else
			{
				_sprite.gameObject.SetActive(false);
			}
		
		}
	}
}
