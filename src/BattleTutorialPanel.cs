/*
 * Places a tutorial finger over one of two battle ground positions, chosen by the current tutorial
 * id, by projecting that point from the battle camera into the UI camera's space.
 */
using UnityEngine;

public class BattleTutorialPanel : MonoBehaviour
{
	[SerializeField]
	private Camera battleCamera;
	[SerializeField]
	private Camera uiCamera;
	[SerializeField]
	private GameObject fingerGameObject;
	
	private void Start()
	{
		Vector3 ground = new Vector3();
		
		if(TutorialManager.inst.CurrentTutorialId == 405)
		{
			ground = MonoSingle<BattleLogic>.mThis.ground0Position;
		}
		else if(TutorialManager.inst.CurrentTutorialId == 406)
		{
			ground = MonoSingle<BattleLogic>.mThis.ground1Position;
		}
		
		ground = uiCamera.ScreenToWorldPoint(battleCamera.WorldToScreenPoint(ground));
		
		fingerGameObject.transform.position = ground;
		// The finger then shifts 50 right and 20 down in local space, with local z set to zero.
		fingerGameObject.transform.localPosition = new Vector3(fingerGameObject.transform.localPosition.x + 50, fingerGameObject.transform.localPosition.y - 20, 0);
	}
}
