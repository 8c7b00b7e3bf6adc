/*
 * Plays the PVP versus intro. After half a second it spawns a blast effect and springs both team
 * panels and the VS image to their local origin, then fades itself out and destroys itself. All
 * tweens use manual time, which Update advances, and isEnd lets callers poll for the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PvpStartDirection : MonoBehaviour {

	[SerializeField]
	private PvpTeamInfo m_MyTeam;
	[SerializeField]
	private PvpTeamInfo m_EnemyTeam;
	[SerializeField]
	private Image m_VsImage;

	private bool m_bEnd = false;

	public bool isEnd{
		get{ return m_bEnd;}
	}

	public void StartDirection(){
		LeanTween.delayedCall (0.5f, ()=>{
			Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath (Strings.Path.UIPvp, "PVP_VSblast01"));
			LeanTween.moveLocal(m_MyTeam.gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeSpring).setUseManualTime(true);
			LeanTween.moveLocal(m_EnemyTeam.gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeSpring).setUseManualTime(true);
			LeanTween.moveLocal(m_VsImage.gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeSpring).setUseManualTime(true);
			Sounds.se_ui_pvp_enter_effect();

			LeanTween.delayedCall (gameObject, 1.0f, ()=>{
				CanvasGroup cg=gameObject.GetOrAddComponent<CanvasGroup>();
				// Timeline from the StartDirection call: the effect appears at 0.5s, the fade
				// begins at 1.5s, isEnd turns true at 2.4s and the object is destroyed at 2.5s, so
				// isEnd becomes true just before removal.
				LeanTween.delayedCall(gameObject, 0.9f, ()=>{
					m_bEnd = true;
				}).setUseManualTime(true);
				LeanTween.value(gameObject, 1, 0, 1.0f).setOnUpdate((x)=>{
					cg.alpha =x;
				}).setOnComplete(()=>{
					Destroy(gameObject);
				}).setUseManualTime(true);

			}).setUseManualTime(true);
		}).setUseManualTime(true);
	}

		void Update(){
		// Sets the static LeanTween manual delta that every manual-time tween shares, so these
		// tweens keep running while Time.timeScale is zero.
		LeanTween.dtManual = Time.unscaledDeltaTime;
		}
	
	public void Init( LDHandler.User _me, List<LDMember> myTeam, int _mePvpScore, LDHandler.User _enemy, List<LDMember> enemyTeam, int _enemyPvpScore ){
		m_MyTeam.Init (myTeam, _mePvpScore, (int)_me.level,_me.nickname);
		m_EnemyTeam.Init (enemyTeam, _enemyPvpScore, (int)_enemy.level, _enemy.nickname);
	}
}
