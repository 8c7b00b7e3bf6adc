/*
 * Runs one battle scene, either a dungeon wave fight or a PvP match, from setup through turns to
 * the result screen. Start resets battle-scope skill use counts and launches BattleReadyRoutine,
 * which builds the background, actors, HP bars and UI, then starts UpdatedBattleRoutine as an
 * endless state loop driven by BattleManager.inst.BattleState. Each IDLE pass checks for a result,
 * advances action power and plays one turn for the fastest unit through PlayTurnActionRoutine and
 * SkillActionRoutine. Between turns, taps on ground slots queue position swaps in up to three
 * colored pairs, which SwapPlaceRoutine applies at the end of the next turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleLogic : SceneLogic<BattleLogic>
{
	public enum BATTLE_RESULT
	{
		None,
		BattleWin,
		BattleLose,
		BattleDraw,
		BattleGiveUp
	}

	public delegate void DelegateOnTurnAdd();

	/// <summary>
	/// Holds the ground slots tapped for one swap; a finished group has exactly two places, and
	/// SwapPosition reads indexes 0 and 1.
	/// </summary>
	public class SwapPlaceGroup
	{
		public List<GroundTouchObject> m_PlaceList = new List<GroundTouchObject>();

		public void HideMembers()
		{
			for (int i = 0; i < m_PlaceList.Count; i++)
			{
				m_PlaceList[i].Hide();
			}
		}

		public void ShowMembers(Color _color)
		{
			for (int i = 0; i < m_PlaceList.Count; i++)
			{
				m_PlaceList[i].Show(_color);
			}
		}
	}

	[SerializeField]
	private Text waveText;

	[SerializeField]
	private Text battleTitleText;

	[SerializeField]
	private Text bossLevelText;

	[SerializeField]
	private Text bossNameText;

	[SerializeField]
	private GaugeBar bossHPGaugeBar;

	[SerializeField]
	private Image bossThumbImage;

	[SerializeField]
	private GameObject bossStatusObject;

	[SerializeField]
	private BattleSkillSpeechPopup skillSpeechPopup;

	[SerializeField]
	private DungeonHUDControl dungeonHUDControl;

	[SerializeField]
	private GameObject skillSetPanelObject;

	[SerializeField]
	private GameObject m_PvpMessagePos;

	/// <summary>
	/// Used by Camera.main lookups elsewhere only indirectly; the touch raycast in Update goes
	/// through Camera.main, not this field.
	/// </summary>
	public Camera actorCamera;

	public Camera uiCamera;

	public Transform m_BagPos;

	public Transform m_BoxPos;

	public Transform m_RareBoxPos;

	public Transform m_GoldPos;

	public Transform m_SkillNameDirectionPos;

	/// <summary>
	/// Blocks ground taps in OnTouchGround while setup, a result or a swap animation is running;
	/// SwapPlaceRoutine and BattleReadyRoutine set it and clear it.
	/// </summary>
	private bool DontTouchGround;

	public GameObject ForegroundCanvas;

	public GameObject BattleStartEffect;

	public GameObject ActorLayer;

	public GameObject CharacterUICanvas;

	public GameObject noSkillTutorialPanel;

	public GameObject selectSkillTutorialPanel;

	public GameObject changePositionTutorialPanel1;

	public GameObject changePositionTutorialPanel2;

	public Toggle SpeedToggle;

	public Toggle AutoToggle;

	/// <summary>
	/// Time.timeScale used for normal play and restored when the battle ends or is given up.
	/// </summary>
	public float NormalSpeed = 1f;

	/// <summary>
	/// Ground slot 0 and 1 positions, stored by SetPlayer only while the tutorial is not cleared.
	/// </summary>
	public Vector3 ground0Position;

	public Vector3 ground1Position;

	/// <summary>
	/// Time.timeScale used while the speed toggle is on, so the battle plays at twice normal speed.
	/// </summary>
	private float FastSpeed = 2f;

	private LDMember m_CurrentActionUnit;

	/// <summary>
	/// Invoked once per IDLE pass of UpdatedBattleRoutine, after action power is increased and
	/// before the fastest unit is chosen.
	/// </summary>
	public DelegateOnTurnAdd OnDelegateOnTurnAdd;

	/// <summary>
	/// Maps each spawned actor to its HP bar; BattleReadyRoutine activates every bar here once
	/// setup is done. Adding the same actor twice would throw.
	/// </summary>
	public Dictionary<CombatActor, HPBar> hpBarDictionary = new Dictionary<CombatActor, HPBar>();

	private bool isBattleGiveUp;

	/// <summary>
	/// Stored swap pairs waiting to be applied; the array index also picks the pair's color from
	/// m_SwapGroupColorArray, so slot 1 shows blue.
	/// </summary>
	private SwapPlaceGroup[] m_SwapGroupArray = new SwapPlaceGroup[3];

	private Color[] m_SwapGroupColorArray = new Color[3]
	{
		Color.red,
		Color.blue,
		Color.yellow
	};

	/// <summary>
	/// Pair being built from taps; holds zero or one place between taps and is moved into
	/// m_SwapGroupArray when it reaches two.
	/// </summary>
	private SwapPlaceGroup m_TempSwapGroup;

	/// <summary>
	/// Index reserved in m_SwapGroupArray for the temporary group, or -1 when no group is being
	/// built.
	/// </summary>
	private int m_TempSwapGroupIndex = -1;

	/// <summary>
	/// Ground slots registered only while the tutorial is not cleared, so the tutorial helpers
	/// below can color or hide them.
	/// </summary>
	public List<GroundTouchObject> m_GroundTouchObjectsForTutorial = new List<GroundTouchObject>();

	[HideInInspector]
	public CombatActor m_FinalAttacker;

	[HideInInspector]
	public List<SimulationSkill> m_FinalAttackerSkills = new List<SimulationSkill>();

	[HideInInspector]
	public CombatActor m_CounterAttacker;

	/// <summary>
	/// Enemy shown in the boss status panel; its OnChangeHP event is subscribed in ShowUIRoutine
	/// and unsubscribed in OnDestroy.
	/// </summary>
	private LDMember _bossMember;

	private bool isBossLive;

	private GameObject bg;

	private bool m_ToolMode;

	/// <summary>
	/// One-based index of the current wave; NextWave increments it before building the enemies, so
	/// the first wave is 1.
	/// </summary>
	private int m_CurrentWave;

	private int m_MaxWave;

	public LDMember CurrentActionUnit
	{
		get
		{
			return m_CurrentActionUnit;
		}
		// Flips IsMyTurn off on the previous actor and on for the new one only when the unit
		// changes; the field itself is always assigned.
		set
		{
			if (m_CurrentActionUnit != value)
			{
				if (m_CurrentActionUnit != null)
				{
					m_CurrentActionUnit.m_MemberActor.IsMyTurn = false;
				}
				if (value != null)
				{
					value.m_MemberActor.IsMyTurn = true;
				}
			}
			m_CurrentActionUnit = value;
		}
	}

	public bool ToolMode
	{
		get
		{
			return m_ToolMode;
		}
		set
		{
			m_ToolMode = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Tool mode skips all battle setup and only installs the back button handler.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		if (!m_ToolMode)
		{
			ForegroundCanvas.SetActive(value: false);
			if (isPvpBattle())
			{
				BattleManager.inst.MemberList = null;
				// PvP enemies come from the opponent user's data, flagged as enemies, and each
				// non-null one has its passive and equipped skill use counts reset for this
				// battle.
				List<LDMember> enemyList = LDHandler.Inst.MakeMemberList(LDHandler.Inst.m_PvpEnemyUser, false, true);
				enemyList.ForEach(delegate (LDMember member)
				{
					if (member != null)
					{
						member.IsEnemy = true;
					}
				});
				BattleManager.inst.m_EnemyList = enemyList;
				foreach (LDMember enemy in BattleManager.inst.m_EnemyList)
				{
					if (enemy != null)
					{
						List<SimulationPassiveSkill> passiveSkills = enemy.CharacterInformation.MyJob.GetPassiveSkills();
						GameExtendsMethod.ResetUseCount(passiveSkills, SkillActivateCountCheck.battle);
						List<SimulationActiveSkill> equipSkills = enemy.CharacterInformation.MyJob.GetEquipSkills();
						GameExtendsMethod.ResetUseCount(equipSkills, SkillActivateCountCheck.battle);
					}
				}
			}
			else
			{
				// Dungeon battles build wave 1 here; m_MaxWave is the count of waves in the battle
				// prop's monster wave data, used by the wave text.
				BattleManager.inst.m_EnemyList = NextWave();
				PropertyMonsterWaveData propertyMonsterWaveData = BattleManager.inst.BattlePropProperty.SubData as PropertyMonsterWaveData;
				m_MaxWave = propertyMonsterWaveData.m_Wave.Count;
			}
			// Resets battle-scope use counts for the player party's skills the same way as for the
			// enemies, so limits count per battle.
			foreach (LDMember player in BattleManager.inst.MemberList)
			{
				if (player != null)
				{
					List<SimulationPassiveSkill> playerPassiveSkills = player.CharacterInformation.MyJob.GetPassiveSkills();
					GameExtendsMethod.ResetUseCount(playerPassiveSkills, SkillActivateCountCheck.battle);
					List<SimulationActiveSkill> playerEquipSkills = player.CharacterInformation.MyJob.GetEquipSkills();
					GameExtendsMethod.ResetUseCount(playerEquipSkills, SkillActivateCountCheck.battle);
				}
			}
			// Setup runs as a coroutine while the speed and auto toggles are restored from saved
			// settings in the same frame.
			StartCoroutine(BattleReadyRoutine(BoardManager.inst.dungeonID, BattleManager.inst.MemberList, BattleManager.inst.m_EnemyList));
			BattleManager.inst.battleSpeed = SettingManager.Inst.isBattleSpeed;
			BattleManager.inst.AutoMode = SettingManager.Inst.isBattleAutoSkill;
			initSpeedToggle(BattleManager.inst.battleSpeed);
			initAutoToggle(BattleManager.inst.AutoMode);
		}
		// The back button toggles the stop popup: it hides the popup if it is showing, otherwise
		// shows it.
		SetBackButtonCB(delegate
		{
			if (dungeonHUDControl.stopPopup.isActiveAndEnabled)
			{
				dungeonHUDControl.stopPopup.Hide(true, false);
			}
			else
			{
				dungeonHUDControl.stopPopup.ShowPopup();
			}
		});
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (_bossMember != null)
		{
			_bossMember.OnChangeHP -= OnChangeHP;
		}
	}

	protected override void Update()
	{
		base.Update();
		// A click that is not over UI is turned into a 2D point test: the screen point is
		// converted to world space and raycast with a zero direction, so only colliders under that
		// point are hit.
		if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
		{
			Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D raycastHit2D = Physics2D.Raycast(position, Vector2.zero);
			if (raycastHit2D.collider != null)
			{
				if (raycastHit2D.collider.gameObject.tag == "GroundTouchObject")
				{
					// PvP forbids position changes, so a ground tap only shows a message there.
					if (isPvpBattle())
					{
						mThis.PvpMeesage(TextConst.PVP_BATTLE_POSITION_DISABLE);
					}
					else
					{
						GroundTouchObject touchObject = raycastHit2D.collider.gameObject.GetComponent<GroundTouchObject>();
						OnTouchGround(touchObject);
					}
				}
				else
				{
					// Any click off a ground slot, hit or miss, is passed as null, which cancels a
					// half-built swap pair.
					OnTouchGround(null);
				}
			}
			else
			{
				OnTouchGround(null);
			}
		}
	}

	/// <summary>
	/// Collects units on both sides that are dead but whose death animation has not completed,
	/// starts their death processing, then polls every frame until each one reports IsDeadComplete.
	/// It always yields at least one frame, even with an empty list.
	/// </summary>
	private IEnumerator DeadCharactersDeadProcessing()
	{
		List<LDMember> TotalList = new List<LDMember>();
		List<LDMember> retList = BattleManager.inst.m_EnemyList.FindAll((LDMember member) => member != null && !member.isLive && !member.m_MemberActor.IsDeadComplete);
		if (retList != null && retList.Count > 0)
		{
			TotalList.AddRange(retList);
		}
		retList = BattleManager.inst.MemberList.FindAll((LDMember member) => member != null && !member.isLive && !member.m_MemberActor.IsDeadComplete);
		if (retList != null && retList.Count > 0)
		{
			TotalList.AddRange(retList);
		}
		for (int i = 0; i < TotalList.Count; i++)
		{
			if (TotalList[i] != null)
			{
				TotalList[i].m_MemberActor.DoDeadProcessing();
			}
		}
		bool bEnd = false;
		while (!bEnd)
		{
			bEnd = true;
			for (int j = 0; j < TotalList.Count; j++)
			{
				if (TotalList[j] != null && !TotalList[j].m_MemberActor.IsDeadComplete)
				{
					bEnd = false;
					break;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Kills every living, non-null member of the given list through its actor.
	/// </summary>
	private void AllDead(List<LDMember> _list)
	{
		foreach (LDMember item in _list)
		{
			if (item != null && item.isLive)
			{
				item.m_MemberActor.DoDead();
			}
		}
	}

	/// <summary>
	/// A battle is PvP exactly when an opponent user is set on LDHandler; CheckResultRoutine clears
	/// it before leaving for the PVP scene.
	/// </summary>
	public bool isPvpBattle()
	{
		return LDHandler.Inst.m_PvpEnemyUser != null;
	}

	/// <summary>
	/// Does nothing when GetBattleResult returns None. Otherwise it locks ground input, drops all
	/// swap groups, sets END, restores normal speed, reports the result, plays the win, lose or
	/// draw presentation and returns to the board or PVP scene.
	/// </summary>
	private IEnumerator CheckResultRoutine()
	{
		BATTLE_RESULT result = GetBattleResult();
		if (result != BATTLE_RESULT.None)
		{
			DontTouchGround = true;
			ClearGroups(_includeTempGroup: true);
			BattleManager.inst.BattleState = BATTLE_STATE.END;
			Time.timeScale = NormalSpeed;
			int before = 0;
			int after = 0;
			if (!isPvpBattle())
			{
				BattleManager.inst.m_BattleResult = result;
				// Dungeon results are stored on BattleManager and run the end-of-battle passive
				// checks; PvP stops the timer and sends the result, reading the prior point total
				// and the points gained or lost from the response.
				yield return Singleton<PassiveSkillManager>.Instance.BattleEndCheck(this);
			}
			else
			{
				MonoSingle<PvpTimer>.mThis.StopTimer();
				yield return Singleton<PvpManager>.Instance.PvpResult(result, delegate(RecvData recv)
				{
					IDictionary data = recv.GetData(RES_CMDS.PvPUserInfo);
					before = int.Parse(data["pvpPoint"].ToString());
					data = recv.GetData(RES_CMDS.PvPResult);
					after = int.Parse(data["obtainPoint"].ToString());
				});
			}
			// Give-up skips this whole block, so it shows no banner and no victory animation and
			// goes straight to the board camera.
			if (result == BATTLE_RESULT.BattleWin || result == BATTLE_RESULT.BattleLose || result == BATTLE_RESULT.BattleDraw)
			{
				List<LDMember> btWinner = null;
				GameObject mainObject = null;
				if (result == BATTLE_RESULT.BattleWin)
				{
					btWinner = BattleManager.inst.MemberList;
					if (!isPvpBattle())
					{
						// Winning a dungeon battle removes the battle's prop from the board by
						// EventUID.
						BoardManager.inst.m_PropList.RemoveAll((PropProperty obj) => obj.EventUID == BattleManager.inst.BattlePropProperty.EventUID);
						mainObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.Battle, "BattleWin"));
					}
					else
					{
						mainObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.Battle, "PvpWin"));
					}
					Sounds.se_dungeon_battleWin();
				}
				else if (result == BATTLE_RESULT.BattleLose)
				{
					if (!isPvpBattle())
					{
						mainObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.Battle, "BattleLose"));
					}
					else
					{
						mainObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.Battle, "PvpLose"));
					}
					btWinner = BattleManager.inst.m_EnemyList;
				}
				else if (result == BATTLE_RESULT.BattleDraw)
				{
					if (isPvpBattle())
					{
						mainObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.Battle, "PvpDraw"));
					}
					btWinner = null;
				}
				if (isPvpBattle())
				{
					Sounds.se_ui_stamp();
					PvpResultScoreText component;
					// Points gained show an up arrow, lost points a down arrow with the absolute
					// value, e.g. after = -3 gives "( ▼ 3 ) "; zero uses the neutral prefab with
					// no change text.
					if (after > 0)
					{
						component = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIPvp, "PvpScoreUp")).GetComponent<PvpResultScoreText>();
						string text = "( ▲ " + Mathf.Abs(after) + " ) ";
						component.m_ObtainText.text = text;
					}
					else if (after < 0)
					{
						component = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIPvp, "PvpScoreDown")).GetComponent<PvpResultScoreText>();
						string text = "( ▼ " + Mathf.Abs(after) + " ) ";
						component.m_ObtainText.text = text;
					}
					else
					{
						component = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIPvp, "PvpScoreNormal")).GetComponent<PvpResultScoreText>();
					}
					component.m_ScoreText.text = before.ToString();
					ForegroundCanvas.AddChild(component.gameObject);
					// The score object is disabled for one frame after being parented and then
					// enabled again, so its enable-time behavior runs under the foreground canvas.
					component.gameObject.SetActive(value: false);
					yield return null;
					component.gameObject.SetActive(value: true);
				}
				if (btWinner != null)
				{
					// Living winners play their victory action and the loop polls each frame until
					// every living winner reports IsVictoryComplete.
					foreach (LDMember member in btWinner)
					{
						if (member != null && member.isLive)
						{
							member.m_MemberActor.DoVictory();
						}
					}
					bool bEnd = false;
					while (!bEnd)
					{
						bEnd = true;
						foreach (LDMember winner in btWinner)
						{
							if (winner != null && winner.isLive && !winner.m_MemberActor.IsVictoryComplete)
							{
								bEnd = false;
								break;
							}
						}
						yield return null;
					}
				}
				if (isPvpBattle())
				{
					// PvP returns to the PVP scene after a 2 second delay and clears the opponent
					// user at that moment.
					LeanTween.delayedCall(2f, delegate ()
					{
						LDHandler.Inst.m_PvpEnemyUser = null;
						Singleton<GameSceneManager>.Instance.LoadSceneLevel("PVP");
					});
				}
				// Waits until the banner object is destroyed; Unity's null check turns true once
				// it is, and a null banner skips the wait.
				while (mainObject != null)
				{
					yield return null;
				}
			}
			if (!isPvpBattle())
			{
				Singleton<CameraDirectionManager>.Instance.ToBoard("Board", 1f);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Never exits; START runs battle-start passives then the result check, IDLE plays one turn,
	/// and any other state, such as ACTION or END, just waits a frame.
	/// </summary>
	public IEnumerator UpdatedBattleRoutine()
	{
		while (true)
		{
			switch (BattleManager.inst.BattleState)
			{
			case BATTLE_STATE.START:
				yield return Singleton<PassiveSkillManager>.Instance.BattleStartCheck(this);
				yield return StartCoroutine(CheckResultRoutine());
				// The result check may already have moved the state to END; only otherwise does
				// the battle move to IDLE.
				if (BattleManager.inst.BattleState != BATTLE_STATE.END)
				{
					BattleManager.inst.BattleState = BATTLE_STATE.IDLE;
				}
				break;
			case BATTLE_STATE.IDLE:
				yield return StartCoroutine(CheckResultRoutine());
				if (BattleManager.inst.BattleState == BATTLE_STATE.END)
				{
					break;
				}
				// Order matters: action power grows and turn listeners run before findFastest
				// chooses who acts, and a null pick simply retries on the next pass.
				BattleManager.inst.InCreaseActionPower();
				if (OnDelegateOnTurnAdd != null)
				{
					OnDelegateOnTurnAdd();
				}
				CurrentActionUnit = BattleManager.inst.findFastest();
				if (CurrentActionUnit != null)
				{
					yield return PlayTrunAction(CurrentActionUnit);
				}
				break;
			default:
				yield return null;
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Spawns a ground slot for every party index, including empty ones, so swaps can move a member
	/// into an empty slot; actors, HP bars, damage text and skill panels are created only for
	/// non-null members.
	/// </summary>
	private void SetPlayer(List<LDMember> playerMembers)
	{
		// Counts non-null members so each skill panel knows how many panels share the layout.
		int memberCount = 0;
		for (int i = 0; i < playerMembers.Count; i++)
		{
			if (playerMembers[i] != null)
			{
				memberCount++;
			}
		}
		int panelIndex = 0;
		GameObject groundPrefab = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(Strings.GetResourcePath(Strings.Path.Battle, "GroundTouchObject"), cash: false);
		for (int j = 0; j < playerMembers.Count; j++)
		{
			LDMember member = playerMembers[j];
			// Slot j reads its x and y from battle position key 100 + j; z cycles by column, e.g.
			// j = 4 gives key 104 and z = -(4 % 3 + 1) = -2.
			Vector3 position = new Vector3((float)Datatable.Inst.dtBattlePosition[100 + j].x, (float)Datatable.Inst.dtBattlePosition[100 + j].y, -(j % 3 + 1));
			GameObject groundObject = UnityEngine.Object.Instantiate(groundPrefab);
			groundObject.transform.position = position;
			groundObject.GetOrAddComponent<GroundTouchObject>().m_Index = j;
			// Slots start hidden and only appear when tapped into a swap group.
			groundObject.GetOrAddComponent<GroundTouchObject>().Hide();
			if (!TutorialManager.inst.isClearTutorial)
			{
				switch (j)
				{
				case 0:
					ground0Position = position;
					break;
				case 1:
					ground1Position = position;
					break;
				}
				m_GroundTouchObjectsForTutorial.Add(groundObject.GetOrAddComponent<GroundTouchObject>());
			}
			if (member == null)
			{
				continue;
			}
			CombatActor combatActor = Singleton<ObjectFactory>.Instance.CreateCombatActor(member);
			combatActor.m_PlaceIndex = j;
			ActorLayer.AddChild(combatActor);
			combatActor.transform.localPosition = position;
			GameObject hpBarObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.HPBarUser);
			hpBarObject.GetComponent<HPBar>().Init(combatActor, CharacterUICanvas);
			combatActor.HpBarTransform = (hpBarObject.transform as RectTransform);
			hpBarDictionary.Add(combatActor, hpBarObject.GetComponent<HPBar>());
			GameObject damageTextObject = new GameObject("DamageTextManager", typeof(DamageTextManager));
			damageTextObject.GetComponent<DamageTextManager>().InitBattle(combatActor);
			ForegroundCanvas.AddChild(damageTextObject);
			GameObject skillPanelObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.SkillPanel);
			skillPanelObject.GetComponent<SkillSetPanel>().Init(combatActor, panelIndex, memberCount, skillSetPanelObject);
			// panelIndex advances only for real members, so panel indexes stay contiguous even
			// when party slots are empty.
			panelIndex++;
			combatActor.PlayAni(member.FindAniClipName(Strings.AniType.idle), isIdle: true, isBlend: true);
			// Starting action power is a random share of attack speed, truncated to int, e.g.
			// attackSpeed 120 gives a value from 0 to 60.
			combatActor.m_MemberData.currentActioningPower = (int)((float)combatActor.m_MemberData.CharacterInformation.attackSpeed * UnityEngine.Random.Range(0f, 0.5f));
		}
	}

	/// <summary>
	/// Builds level 1, grade 1 enemies from raw character ids; a zero id or an id missing from the
	/// character table yields a null entry so list index still equals position index.
	/// </summary>
	public List<LDMember> MakeEnemyMembersByTool(params int[] ids)
	{
		List<LDMember> list = new List<LDMember>();
		for (int i = 0; i < ids.Length; i++)
		{
			if (ids[i] != 0)
			{
				int characterId = ids[i];
				int level = 1;
				if (Datatable.Inst.dtCharacter.TryGetValue(characterId, out _Datatable.Character value))
				{
					LDHandler.CharacterInfo characterInfo = new LDHandler.CharacterInfo();
					characterInfo.dtCharacterId = characterId;
					characterInfo.unitId = value.unitId;
					characterInfo.weaponItemEquipId = characterInfo.MyJob.dtJob.defaultWeaponId;
					characterInfo.totalExp = Datatable.Inst.dtJobEXP.GetTotalExp(characterInfo.MyJob.dtJob.expId, level);
					characterInfo.level = level;
					characterInfo.MyJob.grade = 1;
					LDMember member = new LDMember(characterInfo);
					member.IsEnemy = true;
					member.m_PositionIndex = i;
					list.Add(member);
				}
				else
				{
					list.Add(null);
				}
			}
			else
			{
				list.Add(null);
			}
		}
		return list;
	}

	/// <summary>
	/// Builds enemies for a one-based wave from the battle prop's monster wave data, e.g. wave 2
	/// reads m_Wave[1]; it returns null when the wave number is past the last wave.
	/// </summary>
	public List<LDMember> MakeEnemyMembers(int _wave)
	{
		List<LDMember> list = new List<LDMember>();
		PropertyMonsterWaveData propertyMonsterWaveData = BattleManager.inst.BattlePropProperty.SubData as PropertyMonsterWaveData;
		if (_wave > propertyMonsterWaveData.m_Wave.Count)
		{
			return null;
		}
		MonsterGroupRewards monsterGroupRewards = propertyMonsterWaveData.m_Wave[_wave - 1];
		for (int i = 0; i < monsterGroupRewards.m_Monsters.Length; i++)
		{
			// Empty monster slots and unknown monster ids become null entries, keeping
			// m_PositionIndex aligned with the wave's m_Monsters index, which OnDead relies on.
			if (monsterGroupRewards.m_Monsters[i] != null)
			{
				int monsterID = monsterGroupRewards.m_Monsters[i].m_MonsterID;
				int level = monsterGroupRewards.m_Monsters[i].m_Level;
				if (Datatable.Inst.dtCharacter.TryGetValue(monsterID, out _Datatable.Character value))
				{
					LDHandler.CharacterInfo characterInfo = new LDHandler.CharacterInfo();
					characterInfo.dtCharacterId = monsterID;
					characterInfo.unitId = value.unitId;
					characterInfo.weaponItemEquipId = characterInfo.MyJob.dtJob.defaultWeaponId;
					characterInfo.totalExp = Datatable.Inst.dtJobEXP.GetTotalExp(characterInfo.MyJob.dtJob.expId, level);
					characterInfo.level = level;
					characterInfo.MyJob.grade = 1;
					LDMember member = new LDMember(characterInfo);
					member.IsEnemy = true;
					member.m_PositionIndex = i;
					list.Add(member);
				}
				else
				{
					list.Add(null);
				}
			}
			else
			{
				list.Add(null);
			}
		}
		return list;
	}

	/// <summary>
	/// Reads BattleManager.inst.m_EnemyList rather than its parameter; enemy i sits at battle
	/// position key 200 + i, faces left and starts with a random skill point rate and random action
	/// power.
	/// </summary>
	private void setEnemy(List<LDMember> enemyMembers)
	{
		for (int i = 0; i < BattleManager.inst.m_EnemyList.Count; i++)
		{
			if (BattleManager.inst.m_EnemyList[i] == null)
			{
				continue;
			}
			LDMember member = BattleManager.inst.m_EnemyList[i];
			CombatActor combatActor = Singleton<ObjectFactory>.Instance.CreateCombatActor(member);
			combatActor.m_PlaceIndex = i;
			ActorLayer.AddChild(combatActor);
			combatActor.transform.localPosition = new Vector3((float)Datatable.Inst.dtBattlePosition[200 + i].x, (float)Datatable.Inst.dtBattlePosition[200 + i].y, -(i % 3 + 1));
			combatActor.PlayAni(member.FindAniClipName(Strings.AniType.idle), isIdle: true, isBlend: true);
			combatActor.LookDirection = GObject.Direction.Left;
			GameObject hpBarObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.HPBarEnemy);
			hpBarObject.GetComponent<HPBar>().Init(combatActor, CharacterUICanvas);
			combatActor.HpBarTransform = (hpBarObject.transform as RectTransform);
			hpBarDictionary.Add(combatActor, hpBarObject.GetComponent<HPBar>());
			GameObject damageTextObject = new GameObject("DamageTextManager", typeof(DamageTextManager));
			damageTextObject.GetComponent<DamageTextManager>().InitBattle(combatActor);
			ForegroundCanvas.AddChild(damageTextObject);
			combatActor.SetSkillPointRateRandom(0f, 1f);
			combatActor.m_MemberData.currentActioningPower = (int)((float)combatActor.m_MemberData.CharacterInformation.attackSpeed * UnityEngine.Random.Range(0f, 0.5f));
		}
	}

	private Coroutine PlayTrunAction(LDMember actionUnit)
	{
		return StartCoroutine(PlayTurnActionRoutine(actionUnit));
	}

	/// <summary>
	/// One turn: mark ACTION, let the actor pick a skill and target, play it, maybe a bonus normal
	/// attack, apply queued swaps, set the actor's new action power, give every living unit
	/// turn-end skill points, run tutorial hooks and return to IDLE.
	/// </summary>
	private IEnumerator PlayTurnActionRoutine(LDMember actionUnit)
	{
		BattleManager.inst.BattleState = BATTLE_STATE.ACTION;
		CombatActor attacker = actionUnit.m_MemberActor;
		SkillSource skillSource = attacker.PrepareSkill();
		LDMember targetUnit = BattleManager.inst.FindSkillTarget(skillSource.SimulSkill, attacker.m_MemberData);
		yield return SkillAction(actionUnit, targetUnit, skillSource);
		if (skillSource.SkillFromType == SkillSource.Type.NoramlAttack)
		{
			// The bonus chance is bonusAttack clamped to the game setting's min and max; with a
			// clamped rate of 0.25, a roll of Random.value up to 0.25 grants a second normal
			// attack if the attacker is still alive.
			float rate = Mathf.Clamp((float)actionUnit.CharacterInformation.bonusAttack, GameSetting.Inst.BattleBonusAttackRateMin, GameSetting.Inst.BattleBonusAttackRateMax);
			if (rate > 0f && UnityEngine.Random.value <= rate && actionUnit.isLive)
			{
				attacker.OnDamageText(DamageTextType.bonus, 0, 0);
				skillSource = attacker.MakeNormalAttack();
				targetUnit = BattleManager.inst.FindSkillTarget(skillSource.SimulSkill, attacker.m_MemberData);
				// A bonus attack with no target found is skipped.
				if (targetUnit != null) yield return SkillAction(actionUnit, targetUnit, skillSource);
			}
		}
		// Swaps queued by the player during the turn are applied only here, after the attack
		// finishes.
		yield return StartCoroutine(SwapPlaceRoutine());
		yield return TutorialManager.inst.evt_ChangePosition();
		// skillSource may now be the bonus attack, so its delay decides the reset; a positive
		// delay starts action power below zero, e.g. delay 30 gives -30, otherwise it is reset to
		// 0.
		if (skillSource.SimulSkill.SkillData.delay > 0)
		{
			actionUnit.currentActioningPower = -skillSource.SimulSkill.SkillData.delay;
		}
		else
		{
			actionUnit.currentActioningPower = 0;
		}
		foreach (LDMember member in BattleManager.inst.MemberList)
		{
			if (member != null && member.isLive)
			{
				member.AddSkillPointByType(SkillPointType.turnend);
			}
		}
		foreach (LDMember enemy in BattleManager.inst.m_EnemyList)
		{
			if (enemy != null && enemy.isLive)
			{
				enemy.AddSkillPointByType(SkillPointType.turnend);
			}
		}
		yield return Singleton<TutorialManager>.Instance.evt_OneturnEnd(actionUnit);
		if (skillSource.SkillFromType == SkillSource.Type.Skill)
		{
			yield return Singleton<TutorialManager>.Instance.evt_SkillEnd(actionUnit);
		}
		BattleManager.inst.BattleState = BATTLE_STATE.IDLE;
	}

	public Coroutine SkillAction(LDMember _actionUnit, LDMember _targetUnit, SkillSource _skillSource)
	{
		return StartCoroutine(SkillActionRoutine(_actionUnit, _targetUnit, _skillSource));
	}

	/// <summary>
	/// A skill that cannot be used plays nothing and keeps its use count, but the attack-end
	/// passive check still runs.
	/// </summary>
	private IEnumerator SkillActionRoutine(LDMember _actionUnit, LDMember _targetUnit, SkillSource _skillSource)
	{
		CombatActor attacker = _actionUnit.m_MemberActor;
		if (_skillSource.SimulSkill.CanUseSkill())
		{
			// playType 2 uses the actor's single effect action; every other type runs cast, move,
			// invoke and move back in that order, with a target set only for the duration.
			if (_skillSource.SimulSkill.SkillData.playType == 2)
			{
				yield return attacker.DoSkillEffectAction(_targetUnit, _skillSource);
			}
			else
			{
				attacker.SetTarget(_targetUnit);
				if (_skillSource.SkillFromType == SkillSource.Type.Skill)
				{
					Singleton<ObjectFactory>.Instance.CreateUI("SkillNameDirection").GetComponent<SkillNameDirection>().SetTarget(mThis.m_SkillNameDirectionPos)
						.SetName(_skillSource.SimulSkill.SkillData.name);
				}
				yield return attacker.CastAction(_skillSource);
				yield return attacker.MoveAction(_skillSource);
				yield return attacker.InvokeAction(_skillSource);
				// Death processing starts without waiting so the attacker can move back while
				// victims play their death actions.
				StartCoroutine(DeadCharactersDeadProcessing());
				// Camera directions are cleared over half the skill's moveBackTime, e.g. 0.6 gives
				// 0.3.
				Singleton<CameraDirectionManager>.Instance.ClearDirections((float)_skillSource.SimulSkill.SkillData.moveBackTime * 0.5f);
				yield return attacker.MoveBackAction(_skillSource);
				attacker.ClearSkillData();
				attacker.SetTarget(null);
			}
			// The use count drops only after every projectile in flight has finished.
			while (!Projectile.IsEmpty())
			{
				yield return null;
			}
			_skillSource.SimulSkill.UseCount--;
		}
		yield return Singleton<PassiveSkillManager>.Instance.AttackEndCheck(this);
	}

	private IEnumerator playSkillVFX(LDMember unit, int skillVFXUid, float eventTime)
	{
		yield return new WaitForSeconds(eventTime);
	}

	private IEnumerator playAnimDataVFX(LDMember unit, string animDataUid, float eventTime)
	{
		yield return new WaitForSeconds(eventTime);
	}

	/// <summary>
	/// Give-up wins over everything. Dungeon boss events check for a wiped enemy side first, so if
	/// both sides fall together it is a win, while other dungeon battles check the player side
	/// first, making the same case a loss.
	/// </summary>
	private BATTLE_RESULT GetBattleResult()
	{
		if (isBattleGiveUp)
		{
			return BATTLE_RESULT.BattleGiveUp;
		}
		int playerIndex = BattleManager.inst.MemberList.FindIndex((LDMember obj) => obj != null && obj.isLive);
		int enemyIndex = BattleManager.inst.m_EnemyList.FindIndex((LDMember obj) => obj != null && obj.isLive);
		if (!isPvpBattle())
		{
			if (BattleManager.inst.BattlePropProperty.eventType == DgEvent.boss)
			{
				if (enemyIndex < 0)
				{
					return BATTLE_RESULT.BattleWin;
				}
				if (playerIndex < 0)
				{
					return BATTLE_RESULT.BattleLose;
				}
			}
			else
			{
				if (playerIndex < 0)
				{
					return BATTLE_RESULT.BattleLose;
				}
				if (enemyIndex < 0)
				{
					return BATTLE_RESULT.BattleWin;
				}
			}
		}
		else
		{
			// In PvP both sides wiped is a draw, and a timeout is a draw only when both sides
			// still have a living unit.
			if (enemyIndex < 0 && playerIndex < 0)
			{
				return BATTLE_RESULT.BattleDraw;
			}
			if (playerIndex < 0)
			{
				return BATTLE_RESULT.BattleLose;
			}
			if (enemyIndex < 0)
			{
				return BATTLE_RESULT.BattleWin;
			}
			if (MonoSingle<PvpTimer>.mThis.isTimeOut)
			{
				return BATTLE_RESULT.BattleDraw;
			}
		}
		return BATTLE_RESULT.None;
	}

	/// <summary>
	/// Moves the state to IDLE so the battle loop's next result check returns BattleGiveUp and ends
	/// the battle.
	/// </summary>
	public void BattleGiveUp()
	{
		BattleManager.inst.BattleState = BATTLE_STATE.IDLE;
		isBattleGiveUp = true;
		Time.timeScale = NormalSpeed;
	}

	/// <summary>
	/// Time scale only changes while no result has been recorded, but the choice is always saved to
	/// settings.
	/// </summary>
	public void OnClickSpeedToggle()
	{
		if (BattleManager.inst.m_BattleResult == BATTLE_RESULT.None)
		{
			if (SpeedToggle.isOn)
			{
				Time.timeScale = FastSpeed;
			}
			else
			{
				Time.timeScale = NormalSpeed;
			}
		}
		BattleManager.inst.battleSpeed = SpeedToggle.isOn;
		SettingManager.Inst.isBattleSpeed = SpeedToggle.isOn;
		SettingManager.Inst.SaveSettingData();
	}

	/// <summary>
	/// In PvP the auto toggle cannot be turned off: it is forced back on with a message; elsewhere
	/// the choice is applied and saved.
	/// </summary>
	public void OnClickAutoToggle()
	{
		if (isPvpBattle())
		{
			if (!AutoToggle.isOn)
			{
				AutoToggle.isOn = true;
				mThis.PvpMeesage(TextConst.PVP_BATTLE_SKILL_MANUAL_DISABLE);
			}
		}
		else
		{
			BattleManager.inst.AutoMode = AutoToggle.isOn;
			SettingManager.Inst.isBattleAutoSkill = AutoToggle.isOn;
			SettingManager.Inst.SaveSettingData();
		}
	}

	public void initAutoToggle(bool toggle)
	{
		// Before the tutorial is cleared, the toggle is locked for tutorial ids below 500; PvP
		// always forces auto on.
		if (!TutorialManager.inst.isClearTutorial && TutorialManager.inst.CurrentTutorialId < 500)
		{
			AutoToggle.interactable = false;
		}
		if (isPvpBattle())
		{
			toggle = true;
		}
		AutoToggle.isOn = toggle;
		BattleManager.inst.AutoMode = toggle;
	}

	public void initSpeedToggle(bool toggle)
	{
		if (!TutorialManager.inst.isClearTutorial && TutorialManager.inst.CurrentTutorialId < 500)
		{
			SpeedToggle.interactable = false;
		}
		if (toggle)
		{
			Time.timeScale = FastSpeed;
		}
		else
		{
			Time.timeScale = NormalSpeed;
		}
		SpeedToggle.isOn = toggle;
		BattleManager.inst.battleSpeed = toggle;
	}

	public Coroutine DropItem(LDMember _member, string[] _rewardItems)
	{
		return StartCoroutine(DropItemRoutines(_member, _rewardItems));
	}

	/// <summary>
	/// Starts every drop but the last without waiting and waits only for the last one, so the
	/// caller's yield ends with that drop; an empty array finishes at once.
	/// </summary>
	private IEnumerator DropItemRoutines(LDMember _memeber, string[] _rewardItems)
	{
		for (int i = 0; i < _rewardItems.Length; i++)
		{
			string rewardItem = _rewardItems[i];
			if (i == _rewardItems.Length - 1)
			{
				yield return StartCoroutine(DropItemRoutine(_memeber, rewardItem));
			}
			else
			{
				StartCoroutine(DropItemRoutine(_memeber, rewardItem));
			}
		}
	}

	/// <summary>
	/// Unknown reward keys drop nothing; a known one flies its thumbnail from the dead member's
	/// position to the matching reward icon at half scale before the board is updated.
	/// </summary>
	private IEnumerator DropItemRoutine(LDMember _memeber, string _rewardItem)
	{
		if (Datatable.Inst.dtRewardList.TryGetValue(_rewardItem, out _Datatable.RewardList rewardData))
		{
			int ItemID = rewardData.id;
			RewardType rewardType = TypeHelper.GetEnum<RewardType>(rewardData.type);
			DropItemDirection direction = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIBattle, "ui_reward_droptail01")).GetOrAddComponent<DropItemDirection>();
			Sprite sp = GameExtendsMethod.GetThumbnailSprite(rewardType, ItemID, SceneLogicInfo.current);
			direction.Init(_memeber.m_MemberActor.transform.position, GetRewardIconPos(rewardType), sp).SetTargetScale(0.5f);
			yield return direction.Go(DropItemDirection.DirectionType.PatternBattle, null);
			BoardManager.inst.AddMaterial(null, 1);
		}
	}

	/// <summary>
	/// For dungeon enemies, checks that the wave data at the member's position still holds this
	/// character, records it as cleared and takes its rewards, setting them to null so a reward
	/// drops only once.
	/// </summary>
	public void OnDead(LDMember _member)
	{
		if (_member.IsEnemy && LDHandler.Inst.m_PvpEnemyUser == null)
		{
			PropertyMonsterWaveData propertyMonsterWaveData = BattleManager.inst.BattlePropProperty.SubData as PropertyMonsterWaveData;
			MonsterGroupRewards monsterGroupRewards = propertyMonsterWaveData.m_Wave[m_CurrentWave - 1];
			if (monsterGroupRewards.m_Monsters[_member.m_PositionIndex].m_MonsterID != _member.CharacterInformation.dtCharacterId)
			{
				Debug.LogError("Cirtical Error...at OnDead() ");
				return;
			}
			monsterGroupRewards.m_ClearMonsters[_member.m_PositionIndex] = _member.CharacterInformation.dtCharacterId;
			string[] rewards = monsterGroupRewards.m_Monsters[_member.m_PositionIndex].m_Rewards;
			monsterGroupRewards.m_Monsters[_member.m_PositionIndex].m_Rewards = null;
			if (rewards != null && rewards.Length > 0)
			{
				DropItem(_member, rewards);
			}
		}
		// While no final attacker is pending, a dying member's death-condition passives become
		// active skills; use counts of the passives read are consumed, and only a non-empty result
		// marks this member as the final attacker.
		if (m_FinalAttacker == null)
		{
			List<SimulationPassiveSkill> readUsedPassiveSkill;
			List<SimulationSkill> deathSkills = PassiveSkillManager.CreateActiveSkills(_member, SkillPassiveActivateCondition.death, out readUsedPassiveSkill);
			GameExtendsMethod.ConsumeUseCount(readUsedPassiveSkill);
			if (deathSkills != null && deathSkills.Count > 0)
			{
				m_FinalAttacker = _member.m_MemberActor;
				m_FinalAttackerSkills = deathSkills;
			}
		}
	}

	public void OnNormalUnderAttack(CombatActor _underAttacker, CombatActor _attacker)
	{
		// A counterattack is queued only if none is pending, the defender is not the pending final
		// attacker, is alive, passes the counterattack roll and is not stunned; the attacker is
		// stored as its hitter.
		if (m_CounterAttacker == null && _underAttacker != m_FinalAttacker && _underAttacker.m_MemberData.isLive && PassiveSkillManager.CheckSucessCounterAttack(_underAttacker.m_MemberData) && !_underAttacker.IsContainBuffClass(BuffClass.stun))
		{
			m_CounterAttacker = _underAttacker;
			m_CounterAttacker.m_Hitter = _attacker;
		}
	}

	/// <summary>
	/// Box, gold and rare box rewards fly to their own icons; materials, recipes, fellows, books
	/// and any other type go to the bag, the last with a warning.
	/// </summary>
	public Transform GetRewardIconPos(RewardType _rewardType)
	{
		switch (_rewardType)
		{
		case RewardType.box:
			return m_BoxPos;
		case RewardType.gold:
			return m_GoldPos;
		case RewardType.rarebox:
			return m_RareBoxPos;
		case RewardType.material:
		case RewardType.recipe:
		case RewardType.fellow:
		case RewardType.book:
			return m_BagPos;
		default:
			Debug.LogWarning("GetRewardIconPos is null defalut Pos returned.. rewardType : " + _rewardType);
			return m_BagPos;
		}
	}

	/// <summary>
	/// Same setup order as BattleReadyRoutine for tool use: background by resource name, then
	/// players, then enemies, with no UI or battle loop.
	/// </summary>
	private IEnumerator BattleReadyByTool(string _bgName, List<LDMember> playerMembers, List<LDMember> enemyies)
	{
		yield return StartCoroutine(MakeBGRoutine(_bgName));
		yield return StartCoroutine(MakePlayersRoutine(playerMembers));
		yield return StartCoroutine(MakeEnemyRoutine(enemyies));
	}

	/// <summary>
	/// Setup order: block touch, fade in, PvP intro or dungeon background, actors, dungeon UI,
	/// passives, wait for the PvP intro, start effect, then the battle loop. The loop starts before
	/// state is set to START, so it waits in its default case until the tutorial hook returns.
	/// </summary>
	private IEnumerator BattleReadyRoutine(int _dungeonID, List<LDMember> playerMembers, List<LDMember> enemyies)
	{
		DontTouchGround = true;
		Singleton<CameraDirectionManager>.Instance.FadeIn(1f, LeanTweenType.linear);
		GameObject directionObj = null;
		PvpStartDirection comp = null;
		if (isPvpBattle())
		{
			ForegroundCanvas.SetActive(value: true);
			directionObj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIPvp, "PvpStartDirection"));
			comp = directionObj.GetComponent<PvpStartDirection>();
			comp.Init(LDHandler.Inst.m_PlayUser, BattleManager.inst.MemberList, Singleton<PvpManager>.Instance.MePvpScore, LDHandler.Inst.m_PvpEnemyUser, BattleManager.inst.m_EnemyList, Singleton<PvpManager>.Instance.EnemyPvpScore);
			ForegroundCanvas.transform.AddChild(directionObj);
			yield return StartCoroutine(MakeBGRoutine(GameSetting.Inst.PVPBattleBG));
		}
		else
		{
			yield return StartCoroutine(MakeBGRoutine(_dungeonID));
		}
		yield return StartCoroutine(MakePlayersRoutine(playerMembers));
		yield return StartCoroutine(MakeEnemyRoutine(enemyies));
		if (comp != null)
		{
			comp.StartDirection();
		}
		if (!isPvpBattle())
		{
			yield return StartCoroutine(ShowUIRoutine());
		}
		yield return StartCoroutine(PassiveActive());
		while (comp != null && !comp.isEnd)
		{
			yield return null;
		}
		yield return StartCoroutine(playBattleStartEffect());
		StartCoroutine(UpdatedBattleRoutine());
		foreach (HPBar hpBar in hpBarDictionary.Values)
		{
			hpBar.gameObject.SetActive(value: true);
		}
		yield return Singleton<TutorialManager>.Instance.evt_BattleStart();
		BattleManager.inst.BattleState = BATTLE_STATE.START;
		DontTouchGround = false;
		if (isPvpBattle())
		{
			MonoSingle<PvpTimer>.mThis.StartTimer();
		}
	}

	/// <summary>
	/// Destroys the previous background first; a dungeon id missing from the table leaves no new
	/// background.
	/// </summary>
	private IEnumerator MakeBGRoutine(int _dungeonID)
	{
		if (bg != null)
		{
			ObjectFactory.SafeDestroy(bg);
		}
		if (Datatable.Inst.dtDungeon.TryGetValue(_dungeonID, out _Datatable.Dungeon data))
		{
			bg = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.BattleBG, data.battleBG));
		}
		yield return null;
	}

	private IEnumerator MakeBGRoutine(string _bgResouce)
	{
		if (bg != null)
		{
			ObjectFactory.SafeDestroy(bg);
		}
		bg = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.BattleBG, _bgResouce));
		yield return null;
	}

	private IEnumerator MakePlayersRoutine(List<LDMember> playerMembers)
	{
		SetPlayer(playerMembers);
		yield return null;
	}

	private IEnumerator MakeEnemyRoutine(List<LDMember> enemies)
	{
		setEnemy(enemies);
		yield return null;
	}

	/// <summary>
	/// Advances the one-based wave counter and builds that wave's enemies; past the last wave
	/// MakeEnemyMembers returns null.
	/// </summary>
	private List<LDMember> NextWave()
	{
		m_CurrentWave++;
		return MakeEnemyMembers(m_CurrentWave);
	}

	private IEnumerator ShowUIRoutine()
	{
		// Shows the wave as current over total, e.g. "1/3".
		waveText.text = $"{m_CurrentWave}/{m_MaxWave}";
		battleTitleText.text = BoardManager.inst.m_Dungeon.name;
		int bossPosition = Datatable.Inst.dtDungeonBattle[BattleManager.inst.BattlePropProperty.dungeonBattleUid].bossPos;
		_bossMember = null;
		// A bossPos of -1 means the battle has no boss panel; otherwise the enemy whose
		// m_PositionIndex equals bossPos is shown and tracked.
		if (bossPosition != -1)
		{
			isBossLive = true;
			bossStatusObject.gameObject.SetActive(value: true);
			foreach (LDMember enemy in BattleManager.inst.m_EnemyList)
			{
				if (enemy != null && enemy.m_PositionIndex == bossPosition)
				{
					_bossMember = enemy;
					break;
				}
			}
			// The first call draws the gauge with current HP before the HP event subscription
			// takes over.
			OnChangeHP(_bossMember.CurrentHp, _bossMember.CurrentHp, _bossMember.MaxHp);
			_bossMember.OnChangeHP += OnChangeHP;
			bossLevelText.text = $"{TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL)} {_bossMember.Level}";
			bossNameText.text = _bossMember.CharacterInformation.UnitName;
			string tempString = _bossMember.CharacterInformation.dtCharacter.FindDefaultSkinData().thumbnail;
			bossThumbImage.sprite = mThis.GetSprite(tempString.GetAtlasName(), tempString.GetSpriteName());
		}
		else
		{
			isBossLive = false;
			bossStatusObject.gameObject.SetActive(value: false);
		}
		ForegroundCanvas.SetActive(value: true);
		yield return null;
	}

	private IEnumerator PassiveActive()
	{
		yield return null;
	}

	/// <summary>
	/// Boss HP listener: grays the thumbnail at 0 HP or less and sets the gauge to new over max.
	/// </summary>
	private void OnChangeHP(int _old, int _new, int _max)
	{
		isBossLive = _new > 0;
		bossThumbImage.color = (isBossLive ? Color.white : Color.gray);
		bossHPGaugeBar.SetGauge(_new, _max);
	}

	/// <summary>
	/// Builds swap pairs from taps. The first tap starts a temporary group in the next free slot
	/// and color, tapping the same place again cancels it, and a second different place completes
	/// the pair. Tapping a place that is already in a stored pair dissolves that pair and starts a
	/// new group from the tapped place.
	/// </summary>
	public void OnTouchGround(GroundTouchObject touchObject)
	{
		// Before the tutorial is cleared, tutorial 405 advances only on slot 0 and 406 only on
		// slot 1; other taps are ignored up to id 406. This runs before the touch lock check.
		if (touchObject != null && !TutorialManager.inst.isClearTutorial)
		{
			if ((TutorialManager.inst.CurrentTutorialId == 405 && touchObject.m_Index == 0) || (TutorialManager.inst.CurrentTutorialId == 406 && touchObject.m_Index == 1))
			{
				TutorialManager.inst.NextSetpTutorial(null);
			}
			else if (TutorialManager.inst.CurrentTutorialId <= 406)
			{
				return;
			}
		}
		if (DontTouchGround)
		{
			return;
		}
		if (touchObject != null)
		{
			SwapPlaceGroup group = GetGroup(touchObject);
			if (group == null)
			{
				if (m_TempSwapGroup == null)
				{
					m_TempSwapGroupIndex = GetEmptyGroupIndex();
					m_TempSwapGroup = new SwapPlaceGroup();
					touchObject.Show(m_SwapGroupColorArray[m_TempSwapGroupIndex]);
					m_TempSwapGroup.m_PlaceList.Add(touchObject);
				}
				else if (m_TempSwapGroup.m_PlaceList.Contains(touchObject))
				{
					m_TempSwapGroup = null;
					m_TempSwapGroupIndex = -1;
					touchObject.Hide();
				}
				else
				{
					touchObject.Show(m_SwapGroupColorArray[m_TempSwapGroupIndex]);
					m_TempSwapGroup.m_PlaceList.Add(touchObject);
					// A finished pair is kept only if at least one of its two slots holds a living
					// party member; a pair of empty or dead slots is hidden and dropped.
					if (m_TempSwapGroup.m_PlaceList.Count == 2)
					{
						if (IsExistMember(m_TempSwapGroup))
						{
							m_SwapGroupArray[m_TempSwapGroupIndex] = m_TempSwapGroup;
						}
						else
						{
							m_TempSwapGroup.HideMembers();
						}
						m_TempSwapGroup = null;
						m_TempSwapGroupIndex = -1;
					}
				}
			}
			else
			{
				int groupIndex = GetGroupIndex(group);
				group.HideMembers();
				m_SwapGroupArray[groupIndex] = null;
				if (m_TempSwapGroup != null)
				{
					m_TempSwapGroupIndex = -1;
					m_TempSwapGroup.HideMembers();
				}
				m_TempSwapGroupIndex = GetEmptyGroupIndex();
				m_TempSwapGroup = new SwapPlaceGroup();
				touchObject.Show(m_SwapGroupColorArray[m_TempSwapGroupIndex]);
				m_TempSwapGroup.m_PlaceList.Add(touchObject);
			}
		}
		else if (m_TempSwapGroup != null)
		{
			m_TempSwapGroup.HideMembers();
			m_TempSwapGroup = null;
			m_TempSwapGroupIndex = -1;
		}
	}

	/// <summary>
	/// Tutorial helper: colors every registered ground slot whose index matches.
	/// </summary>
	public void SetGroundTouchObjectsColor(int index, Color color)
	{
		foreach (GroundTouchObject item in m_GroundTouchObjectsForTutorial)
		{
			if (item.m_Index != index)
			{
				continue;
			}
			item.Show(color);
		}
	}

	public void SetGroundTouchObjectsHide()
	{
		foreach (GroundTouchObject item in m_GroundTouchObjectsForTutorial)
		{
			item.Hide();
		}
	}

	/// <summary>
	/// Hides and removes stored pairs; the half-built group is removed only when asked, as at
	/// battle end.
	/// </summary>
	private void ClearGroups(bool _includeTempGroup = false)
	{
		for (int i = 0; i < m_SwapGroupArray.Length; i++)
		{
			if (m_SwapGroupArray[i] != null)
			{
				m_SwapGroupArray[i].HideMembers();
				m_SwapGroupArray[i] = null;
			}
		}
		if (_includeTempGroup && m_TempSwapGroup != null)
		{
			m_TempSwapGroup.HideMembers();
			m_TempSwapGroup = null;
			m_TempSwapGroupIndex = -1;
		}
	}

	private bool IsExistMember(SwapPlaceGroup _group)
	{
		foreach (GroundTouchObject place in _group.m_PlaceList)
		{
			if (IsExistMember(place))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A slot's m_Index is used directly as an index into the party list, so the party list must
	/// have an entry for every ground slot.
	/// </summary>
	private bool IsExistMember(GroundTouchObject touchObject)
	{
		LDMember member = BattleManager.inst.MemberList[touchObject.m_Index];
		if (member != null && member.isLive)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the first free pair slot, or -1 when all three are taken.
	/// </summary>
	private int GetEmptyGroupIndex()
	{
		for (int i = 0; i < m_SwapGroupArray.Length; i++)
		{
			if (m_SwapGroupArray[i] == null)
			{
				return i;
			}
		}
		return -1;
	}

	private bool IsExistGroup()
	{
		for (int i = 0; i < m_SwapGroupArray.Length; i++)
		{
			if (m_SwapGroupArray[i] != null)
			{
				return true;
			}
		}
		return false;
	}

	private SwapPlaceGroup GetGroup(GroundTouchObject touchObject)
	{
		for (int i = 0; i < m_SwapGroupArray.Length; i++)
		{
			SwapPlaceGroup swapPlaceGroup = m_SwapGroupArray[i];
			if (swapPlaceGroup != null && swapPlaceGroup.m_PlaceList.Contains(touchObject))
			{
				return swapPlaceGroup;
			}
		}
		return null;
	}

	private int GetGroupIndex(SwapPlaceGroup _group)
	{
		if (_group != null)
		{
			for (int i = 0; i < m_SwapGroupArray.Length; i++)
			{
				SwapPlaceGroup swapPlaceGroup = m_SwapGroupArray[i];
				if (swapPlaceGroup == _group)
				{
					return i;
				}
			}
		}
		return -1;
	}

	private int GetGroupIndex(GroundTouchObject touchObject)
	{
		for (int i = 0; i < m_SwapGroupArray.Length; i++)
		{
			SwapPlaceGroup swapPlaceGroup = m_SwapGroupArray[i];
			if (swapPlaceGroup != null && swapPlaceGroup.m_PlaceList.Contains(touchObject))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Applies every stored pair that still has a living member, all at once, waits the same 0.3
	/// seconds the moves take, then clears all pairs; a half-built group is discarded first. Touch
	/// is locked for the whole routine.
	/// </summary>
	private IEnumerator SwapPlaceRoutine()
	{
		DontTouchGround = true;
		List<SwapPlaceGroup> pairList = new List<SwapPlaceGroup>();
		for (int i = 0; i < m_SwapGroupArray.Length; i++)
		{
			SwapPlaceGroup pair = m_SwapGroupArray[i];
			if (pair != null && IsExistMember(pair))
			{
				pairList.Add(pair);
			}
		}
		if (pairList.Count > 0)
		{
			if (m_TempSwapGroup != null)
			{
				m_TempSwapGroup.HideMembers();
				m_TempSwapGroup = null;
				m_TempSwapGroupIndex = -1;
			}
			foreach (SwapPlaceGroup group in pairList)
			{
				StartCoroutine(SwapPosition(group, 0.3f));
			}
			yield return new WaitForSeconds(0.3f);
			ClearGroups();
		}
		DontTouchGround = false;
	}

	/// <summary>
	/// Exchanges the two party list entries at once, then moves each actor to the other slot's
	/// ground position over _time; an empty slot just receives the other member, e.g. slots 0 and 4
	/// swap MemberList[0] and MemberList[4].
	/// </summary>
	private IEnumerator SwapPosition(SwapPlaceGroup group, float _time)
	{
		GroundTouchObject placeA = group.m_PlaceList[0];
		GroundTouchObject placeB = group.m_PlaceList[1];
		Vector3 posA = placeA.transform.position;
		Vector3 posB = placeB.transform.position;
		int indexA = placeA.m_Index;
		int indexB = placeB.m_Index;
		LDMember memberA = BattleManager.inst.MemberList[indexA];
		LDMember memberB = BattleManager.inst.MemberList[indexB];
		BattleManager.inst.MemberList[indexA] = memberB;
		BattleManager.inst.MemberList[indexB] = memberA;
		if (memberA != null && memberA.m_MemberActor != null)
		{
			memberA.m_MemberActor.PlaceChangeMoveTo(posB, _time);
		}
		if (memberB != null && memberB.m_MemberActor != null)
		{
			memberB.m_MemberActor.PlaceChangeMoveTo(posA, _time);
		}
		yield return new WaitForSeconds(_time);
	}

	/// <summary>
	/// Plays the start effect for the length of its first animation clip and calls
	/// MusicController.Create with the battle track at 20% of that length, e.g. a 2.5 second clip
	/// gives 0.5 seconds; without the effect the call happens at once.
	/// </summary>
	private IEnumerator playBattleStartEffect()
	{
		if (BattleStartEffect != null)
		{
			BattleStartEffect.SetActive(value: true);
			float time = BattleStartEffect.GetComponent<Animator>().runtimeAnimatorController.animationClips[0].length;
			LeanTween.delayedCall(base.gameObject, time * 0.2f, delegate ()
			{
				MusicController.Create("Project_SD_BGM_04_Battle_Normal", 1f);
			});
			yield return new WaitForSeconds(time);
			ObjectFactory.SafeDestroy(BattleStartEffect);
		}
		else
		{
			MusicController.Create("Project_SD_BGM_04_Battle_Normal", 1f);
		}
	}

	public void ShowSkillSpeechPopup(Vector3 position, SimulationActiveSkill skill)
	{
		skillSpeechPopup.SetData(position, skill);
	}

	/// <summary>
	/// Creates a PvP message object showing the localized text for the given key under the PvP
	/// message anchor.
	/// </summary>
	public void PvpMeesage(TextConst _text)
	{
		PvpMessage component = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIPvp, "PvpMessage")).GetComponent<PvpMessage>();
		component.m_Message.text = Datatable.Inst.dtUIText.GetML(_text);
		m_PvpMessagePos.AddChild(component.gameObject);
	}
}
