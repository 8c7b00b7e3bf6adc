/*
 * Runs the client side of a PvP match. A start request records the season, loads the opponent's
 * full user data into LDHandler.Inst.m_PvpEnemyUser along with both point totals, and then loads
 * the Battle scene behind a fade. After the battle, PvpResult reports a win, draw or loss for the
 * same season and opponent and passes the response to the caller. PvpStartProcess has to succeed
 * before PvpResult is called, because the finish request reads the season and opponent that the
 * start stored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
public class PvpManager : Singleton<PvpManager> {
	private int m_MePvpScore;
	private int m_EnemyPvpScore;
	private int m_SeasonID;

	public int MePvpScore
	{
		get{ return m_MePvpScore; }
		set{ m_MePvpScore = value; }
	}

	public int EnemyPvpScore
	{
		get{ return m_EnemyPvpScore; }
		set{ m_EnemyPvpScore = value; }
	}

	public void Init()
	{
		// Clearing the opponent stops StartBattle from loading the scene until a new start
		// response arrives.
		LDHandler.Inst.m_PvpEnemyUser = null;
	}

	public Coroutine PvpStartProcess(int _seasonID, bool _useEnergy)
	{
		return StartCoroutine(PvpStartProcessRoutine(_seasonID, _useEnergy));
	}

	private IEnumerator PvpStartProcessRoutine(int _seasonID, bool _useEnergy)
	{
		// Stored here so the finish request can send the same season.
		m_SeasonID = _seasonID;
		ReqObject reqObject = ReqObject.Create(REQ_CMDS.startPvP).AddParam("seasonId", _seasonID)
			.AddParam("entryType", _useEnergy ? "energy" : "crystal");
		using(PacketHandler hd = PacketHandler.Request(reqObject,
			delegate(RecvData recv) {
				OnRecvEnemyUserData(recv);
			},
			delegate(object obj) {
				Debug.LogError(obj);
			},
			true, true))
		{
			// The caller can yield the returned Coroutine until the request completes; on success,
			// the handler has already started the scene load.
			while(!hd.isDone)
			{
				yield return null;
			}
		}
	}

	public Coroutine PvpResult(BattleLogic.BATTLE_RESULT result, System.Action<RecvData> _resultCallback)
	{
		return StartCoroutine(PvpFinishProcessRoutine(result, _resultCallback));
	}

	private IEnumerator PvpFinishProcessRoutine(BattleLogic.BATTLE_RESULT result, System.Action<RecvData> _resultCallback)
	{
		string resultString;
		// Any result other than a draw or a win is sent as "lose".
		if( result == BattleLogic.BATTLE_RESULT.BattleDraw)
		{
			resultString = "draw";
		}
		else if(result == BattleLogic.BATTLE_RESULT.BattleWin)
		{
			resultString = "win";
		}
		else
		{
			resultString = "lose";
		}
		ReqObject reqObject = ReqObject.Create(REQ_CMDS.finishPvP)
			.AddParam("seasonId", m_SeasonID)
			.AddParam("pvpResult", resultString)
			.AddParam("targetUidUser", LDHandler.Inst.m_PvpEnemyUser.uidUser);
		
		using(PacketHandler hd = PacketHandler.Request(reqObject,
			delegate(RecvData recv) {

				IDictionary userData = recv.GetData(RES_CMDS.User);
				if(userData != null)
				{
					// The user data is refreshed before the callback runs, so the callback sees
					// the updated state.
					LDHandler.Inst.UpdateUser(userData);
				}

				if(_resultCallback != null)
				{
					_resultCallback(recv);
				}
			},
			delegate(object obj) {
				Debug.LogError(obj);
			},
			true, true))
		{
			while(!hd.isDone)
			{
				yield return null;
			}
		}
	}

	private void OnRecvEnemyUserData(RecvData recv)
	{
		IDictionary data = recv.GetData(RES_CMDS.PvPMyUserInfo);
		if(data != null)
		{
			LDHandler.Inst.UpdateUser(data);
		}
		
		data = recv.GetData(RES_CMDS.User);
		// A new User object replaces any earlier opponent, so units and skills from a previous
		// match are not carried over.
		LDHandler.Inst.m_PvpEnemyUser = new LDHandler.User();
		AL.Util.GetFields(LDHandler.Inst.m_PvpEnemyUser, data);
		
		
		LDHandler.User enemy = LDHandler.Inst.m_PvpEnemyUser;
		data = recv.GetData(RES_CMDS.Units);
		enemy.Units.UpdateValues(data, enemy.UpdateCB_Unit);
		
		data = recv.GetData(RES_CMDS.ActiveSkills);
		enemy.ActiveSkills.UpdateValues(data);
		
		data = recv.GetData(RES_CMDS.PassiveSkills);
		enemy.PassiveSkills.UpdateValues(data);
		
		data = recv.GetData(RES_CMDS.Characters);
		enemy.Characters.UpdateValues(data, enemy.UpdateCB_Character);
		
		data = recv.GetData(RES_CMDS.Jobs);
		enemy.JobBag.UpdateValues(data);
		
		data = recv.GetData(RES_CMDS.Skins);
		enemy.Skins.UpdateValues(data);
		
		data = recv.GetData(RES_CMDS.EquipmentsSet);
		enemy.EquipmentsSet.UpdateValues(data);
		
		data = recv.GetData(RES_CMDS.PvPTargetUserInfo);
		if(data != null)
		{
			// The point value is parsed from its string form. If the section is absent, the score
			// keeps its earlier value.
			EnemyPvpScore = int.Parse(data["pvpPoint"].ToString());
		}

		data = recv.GetData(RES_CMDS.PvPUserInfo);

		if(data != null)
		{
			MePvpScore = int.Parse(data["pvpPoint"].ToString());
		}
		
		// The battle begins directly from the response handler.
		StartBattle();
	}
	
	private void StartBattle()
	{
		if(LDHandler.Inst.m_PvpEnemyUser != null)
		{
			ToBattle();
		}
	}

	public Coroutine ToBattle()
	{
		return StartCoroutine (ToBattleRoutine ());
	}

	private IEnumerator ToBattleRoutine()
	{
		AsyncOperation async = SceneManager.LoadSceneAsync("Battle");
		// The scene loads in the background but does not activate until the fade-out ends and the
		// new-scene preprocessing has run.
		async.allowSceneActivation = false;
		yield return CameraDirectionManager.Instance.FadeOut (1f, LeanTweenType.linear);
		
		GameSceneManager.Instance.OnPreProcessNewScene ();
		async.allowSceneActivation = true;
	}
}
