/*
 * Drives the home screen. Start makes the letter box once, then builds the UI through InitUI when
 * the tutorial is cleared, or otherwise moves the tutorial on. InitUI locks main buttons by level,
 * spawns the leader's Spine actor, runs the daily login check after the event popups unless it is
 * already done, and fetches quests. Main buttons are reached by casting HomeMainButtonType to an
 * index into mainButtons, and most Set...NewMark methods light a mark at the first matching
 * play-user record. Dungeon entries fetch server data and load their scene only from the success
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using static Strings;
using Spine;

public class HomeLogic : SceneLogic<HomeLogic>
{
	[SerializeField] GameObject PlayerCharacterPosition;
	[SerializeField] LoginEventObject loginEventObject;
	/// <summary>
	/// Looked up by casting HomeMainButtonType values to ints, so the inspector order must match
	/// that enum; only SetQuestIcon checks the index against Length.
	/// </summary>
	[SerializeField] HomeMainButton[] mainButtons;
	[SerializeField] Image[] newImages;
	[SerializeField] GameObject topUI;
	[SerializeField] GameObject quickButtons;
	[SerializeField] Canvas foregroundCanvas;
	[SerializeField] DiceUpgrageObject diceUpgrageObject;
	[SerializeField] LetterBox letterBox;
	[SerializeField] HomeQuickButtonNewIcon noticeButton;
	[SerializeField] HomeQuickButtonNewIcon communityButton;
	[SerializeField] HomeQuickButtonNewIcon diceButton;
	[SerializeField] EventPopupManager eventPopupManager;

	public GameObject gateTutorialPanel;
	public GameObject dormTutorialPanel;
	public GameObject atelierTutorialPanel;
	public GameObject achievementTutorialPanel;
	public TutorialRegistPopup tutorialRegistPopup;
	public ScrollRect scrollRect;

	private SpineActor _actor;
	private bool isPlayCharAni = false;

	protected override void Start()
	{
		base.Start();
		ShopObject.isShopPopup = false;
		Debug.LogWarning("uid : " + LDHandler.Inst.privateData.uid);

		// Instantiated from the serialized prefab only while GameDataManager holds no letter box,
		// so a later Start that finds one set reuses it and skips SetData.
		if (GameDataManager.inst.letterBox == null)
		{
			GameObject letterBoxGO = (GameObject)Instantiate(letterBox.gameObject);
			GameDataManager.inst.letterBox = letterBoxGO.GetComponent<LetterBox>();
			GameDataManager.inst.letterBox.SetData(foregroundCanvas, this);
		}

		// Read before any tutorial call so the top-UI test after the branch still sees the id on
		// entry, even if the steps below change CurrentTutorialId.
		int tutoId = TutorialManager.inst.CurrentTutorialId;
		if (TutorialManager.inst.isClearTutorial)
		{
			InitUI();
		}
		else
		{
			if (tutoId > 9000)
			{
				TutorialManager.inst.CheckTutorialExit();
			}
			else
			{
				// Ids 0 and 100 keep their id and step only while below EndTutorialId; any other
				// id up to 9000 is first replaced with HomeResumeId.
				switch (tutoId)
				{
					case 0:
					case 100:
						if (TutorialManager.inst.CurrentTutorialId < TutorialManager.inst.EndTutorialId)
						{
							TutorialManager.inst.NextSetpTutorial();
						}
						break;

					default:
						// When the resumed id differs from TutorialSeq, a TutorialSeq at or past
						// EndTutorialId steps at once; otherwise the step waits for the
						// SaveTutorial callback. Example with EndTutorialId 200: TutorialSeq 105
						// and resumed id 103 differ and 105 < 200, so the save goes out first.
						TutorialManager.inst.CurrentTutorialId = TutorialManager.inst.HomeResumeId();
						if (LDHandler.Inst.m_PlayUser.TutorialSeq != TutorialManager.inst.CurrentTutorialId)
						{
							Debug.LogWarning("TutorialSeq  : " + LDHandler.Inst.m_PlayUser.TutorialSeq + ",  CurrentTutorialId : " + TutorialManager.inst.CurrentTutorialId);
							if (LDHandler.Inst.m_PlayUser.TutorialSeq >= TutorialManager.inst.EndTutorialId)
							{
								TutorialManager.inst.NextSetpTutorial();
							}
							else
							{
								TutorialManager.inst.SaveTutorial(() =>
								{
									TutorialManager.inst.NextSetpTutorial();
								});
							}
						}
						else
						{
							if (TutorialManager.inst.CurrentTutorialId < TutorialManager.inst.EndTutorialId)
							{
								TutorialManager.inst.NextSetpTutorial();
							}
						}
					break;
				}
			}
		}

		// The top UI stays hidden through tutorial id 106 and is shown from 107 on (the id Home started
		// at, before going back to a Home panel), even while the tutorial is still running.
		if (TutorialManager.inst.CurrentTutorialId > 106 || tutoId > 106)
		{
			topUI.gameObject.SetActive(true);
		}

		BoardManager.inst.Cleanup();
	}

	public void InitUI()
	{
		var playUser = LDHandler.Inst.m_PlayUser;

		// A button is locked while the level is below its unlock level and also receives that
		// level; with HomeUnlockLevelPVP 10, level 9 locks PVP and level 10 unlocks it.
		mainButtons[(int)HomeMainButtonType.PVP].SetLockButton(playUser.Level < GameSetting.Inst.HomeUnlockLevelPVP,
													GameSetting.Inst.HomeUnlockLevelPVP);
		mainButtons[(int)HomeMainButtonType.Event].SetLockButton(playUser.Level < GameSetting.Inst.HomeUnlockLevelEvent,
															 GameSetting.Inst.HomeUnlockLevelEvent);
		mainButtons[(int)HomeMainButtonType.Tower].SetLockButton(playUser.Level < GameSetting.Inst.HomeUnlockLevelTower,
													  GameSetting.Inst.HomeUnlockLevelTower);

		// With no leader no actor is made and _actor is not assigned, which PlayCharAnimation
		// checks for.
		var leader = playUser.Units.FindLeaderCharacter();
		if (leader != null)
		{
			_actor = Singleton<CharacterCache>.Instance.CreateSpineActor<SpineActor>(playUser, leader);
			PlayerCharacterPosition.AddChild(_actor.gameObject);
			_actor.PlayAni(leader.FindAniClipName(AniType.idle), true);
		}

		// isCheckedLogin is set here only inside the dailyLogin response callback, so while the
		// request fails the flag stays false and the next InitUI repeats the popups and the check;
		// the popup manager is hidden once CheckLogin starts.
		if (!GameDataManager.inst.isCheckedLogin)
			eventPopupManager.ShowEventData(() => { CheckLogin(); eventPopupManager.gameObject.SetActive(false); });
		quickButtons.SetActive(true);
		topUI.gameObject.SetActive(true);
		SetButtonNewImages();
		// The quest list comes with Home (caller "home"); a user made in this session has no quest manager yet.
		if (QuestManager.inst == null)
			new GameObject("QuestManager", typeof(QuestManager));
		QuestManager.inst.questNpcActorPrefabDic.Clear(); // the givers placed in an earlier Home went with it
		StartCoroutine(QuestManager.inst.UpdateQuestInfosFromServer());
	}

	/// <summary>
	/// Hides every main button but the one at index id; an id outside the array hides them all, and
	/// SetMainButtonAllEnable shows them again.
	/// </summary>
	public void SetMainButtonDisable(int id)
	{
		for (int i = 0; i < mainButtons.Length; i++)
		{
			if (i == id)
				continue;

			mainButtons[i].gameObject.SetActive(false);
		}
	}

	public void SetMainButtonAllEnable()
	{
		for (int i = 0; i < mainButtons.Length; i++)
		{
			mainButtons[i].gameObject.SetActive(true);
		}
	}

	public void OpenInvetory()
	{
		InventoryUI.ShowInventory(InventoryUI.SelectCategory.Equipment);
	}

	public void GoDorm()
	{
		Singleton<GameSceneManager>.Instance.LoadSceneLevel("Dorm");
	}

	public void GoLibrary()
	{
		Singleton<GameSceneManager>.Instance.LoadSceneLevel("Library");
	}

	public void GoShop()
	{
		ShopObject.ShowInventory(mThis, ShopType.evt);
	}

	public void GoAchievement()
	{
		GameDataManager.inst.m_AchievementSceneType = AchievementSceneType.Achivement;
		Singleton<GameSceneManager>.Instance.LoadSceneLevel("Achievement");
	}

	public void GoMission()
	{
		GameDataManager.inst.m_AchievementSceneType = AchievementSceneType.Mission;
		Singleton<GameSceneManager>.Instance.LoadSceneLevel("Achievement");
	}

	public void GoCommunity()
	{
		Singleton<GameSceneManager>.Instance.LoadSceneLevel("Community");
	}

	public void GoPVP()
	{
		Singleton<GameSceneManager>.Instance.LoadSceneLevel("PVP");
	}

	public void OpenPostal()
	{
		PostalObject.ShowPostal(this);
	}

	/// <summary>
	/// Centered at local (0, 0) on the foreground canvas and moved to last sibling, which draws it
	/// above that canvas's other children.
	/// </summary>
	public void OpenNotice()
	{
		GameObject noticePopup = Singleton<ObjectFactory>.Instance.CreateGameObject(Path.NoticePopupPrefab);
		foregroundCanvas.AddChild(noticePopup);
		noticePopup.transform.SetLocalPosXY(0f, 0f);
		noticePopup.transform.SetAsLastSibling();
	}

	public void TouchHelpButton()
	{
		HelpPopupObject.ShowHelpPopup(mThis);
	}

	public void TouchLoginEventButton()
	{
		Debug.LogWarning(LDHandler.Inst.m_PlayUser.Attendance == null);
		loginEventObject.SetData(int.Parse(LDHandler.Inst.m_PlayUser.Attendance.attendanceRewardId), false);
	}

	/// <summary>
	/// Refreshes the five main-button marks, then the quick buttons: community gets the count of
	/// pending friend receives, notice and dice always get 0.
	/// </summary>
	public void SetButtonNewImages()
	{
		SetDormNewMark();
		SetAtelierNewMark();
		SetAchievementNewMark();
		SetMissionNewMark();
		SetPostalNewMark();

		noticeButton.SetData(0);
		communityButton.SetData(LDHandler.Inst.m_PlayUser.FriendRecives.Count);
		diceButton.SetData(0);
	}

	public void SetAtelierNewMark()
	{
		int index = (int)HomeMainButtonType.Atelier;
		// The mark goes on at the first recipe id IsMakeRecipe accepts and off when none does,
		// including when the user has no recipes.
		var recipes = LDHandler.Inst.m_PlayUser.Recipes.Keys.ToList();
		foreach (int craftId in recipes)
		{
			if (AtlierCraftList.IsMakeRecipe(craftId))
			{
				mainButtons[index].SetNewImageActive(true);
				return;
			}
		}
		mainButtons[index].SetNewImageActive(false);
	}

	public void SetAchievementNewMark()
	{
		int index = (int)HomeMainButtonType.Achievement;
		// Checked in order: the isNewAchievement flag, then any achievement, then any point
		// reward. Example: completeAt 1 with receivedAt 0 lights the mark; once receivedAt is set
		// too, that record is skipped.
		if (GameDataManager.inst.isNewAchievement)
		{
			mainButtons[index].SetNewImageActive(true);
			return;
		}

		LDHandler.Achievement[] value = LDHandler.Inst.m_PlayUser.Achievements.Values.ToArray();
		foreach (LDHandler.Achievement achi in value)
		{
			if (achi.completeAt != 0 && achi.receivedAt == 0)
			{
				mainButtons[index].SetNewImageActive(true);
				return;
			}
		}

		LDHandler.AchievePointReward[] ar = LDHandler.Inst.m_PlayUser.AchievementPointRewards.Values.ToArray();
		foreach (LDHandler.AchievePointReward pr in ar)
		{
			if (pr.completeAt != 0 && pr.receivedAt == 0)
			{
				mainButtons[index].SetNewImageActive(true);
				return;
			}
		}

		mainButtons[index].SetNewImageActive(false);
	}

	public void SetMissionNewMark()
	{
		int index = (int)HomeMainButtonType.Mission;

		// Same rule as achievements: the isNewMission flag, or any mission with completeAt nonzero
		// and receivedAt zero.
		if (GameDataManager.inst.isNewMission)
		{
			mainButtons[index].SetNewImageActive(true);
			return;
		}

		var missions = LDHandler.Inst.m_PlayUser.Missions.Values.ToArray();
		foreach (var mission in missions)
		{
			if (mission.completeAt != 0 && mission.receivedAt == 0)
			{
				mainButtons[index].SetNewImageActive(true);
				return;
			}
		}
		mainButtons[index].SetNewImageActive(false);
	}

	public void SetPostalNewMark()
	{
		int index = (int)HomeMainButtonType.Mail;
		// Any postal held, or the isNewPostal flag, lights the mail mark; CheckLoginRoutine calls
		// this again after replacing the postal list.
		mainButtons[index].SetNewImageActive(LDHandler.Inst.m_PlayUser.Postals.Count > 0 || GameDataManager.inst.isNewPostal);
	}

	public void SetDormNewMark()
	{
		// Per unit, in order: an active skill that can level at the job level and fits the
		// equipped weapon's group, a levelable passive skill, or a possible promotion; the first
		// hit ends the scan.
		int index = (int)HomeMainButtonType.Dorm;

		// 유닛들 순회
		var value = LDHandler.Inst.m_PlayUser.Units.Values.ToArray();
		foreach (var unit in value)
		{
			var character = unit.CharacterInformation;
			int unitLevel = character.MyJob.level;

			// active 스킬 순회
			var activeSkills = character.MyJob.GetActiveSkillWithSkillSetId().Values.ToArray();
			foreach (var skill in activeSkills)
			{
				if (skill.IsEnableLevelUp(unitLevel) && skill.IsWeaponEnable(character.FindWeaponEquipData().group))
				{
					mainButtons[index].SetNewImageActive(true);
					return;
				}
			}

			// passive 스킬 순회
			var passiveSkills = character.MyJob.GetPassiveSkillWithSkillSetId().Values.ToArray();
			foreach (var passiveskill in passiveSkills)
			{
				if (passiveskill.IsEnableLevelUp(unitLevel))
				{
					mainButtons[index].SetNewImageActive(true);
					return;
				}
			}

			// character promotion 체크
			if (unit.CharacterInformation.IsEnablePromotion())
			{
				mainButtons[index].SetNewImageActive(true);
				return;
			}
		}
		mainButtons[index].SetNewImageActive(false);
	}

	public void SetEnableQuickButton(bool isEnable)
	{
		quickButtons.SetActive(isEnable);
	}

	public void SetEnableHUD(bool isEnable)
	{
		topUI.SetActive(isEnable);
	}

	Coroutine CheckLogin()
	{
		return StartCoroutine(CheckLoginRoutine());
	}

	/// <summary>
	/// Sends dailyLogin with uidUser and waits frame by frame inside the using block, so the
	/// handler is disposed once done; the response callback does all the work, the isSucess check
	/// afterwards only logs.
	/// </summary>
	IEnumerator CheckLoginRoutine()
	{
		var EditUser = LDHandler.Inst.m_PlayUser;
		Debug.LogWarning("dailyLogin Send...Start");
		var ReqAccout = ReqObject.Create(REQ_CMDS.dailyLogin).AddParam("uidUser", EditUser.uidUser);
		int attendanceRewardId = 0;
		using (PacketHandler hander = PacketHandler.Request(ReqAccout, (recv) =>
		{
				var data = recv.GetData(RES_CMDS.DailyLogin);
			    if (data != null)
				    attendanceRewardId = data["attendanceRewardId"] != null ? int.Parse(data["attendanceRewardId"].ToString()) : 0;

				if (attendanceRewardId != 0)
				{
					loginEventObject.SetData(attendanceRewardId, true);

				    var userData = recv.GetData(RES_CMDS.User);
                    if (userData != null)
				        LDHandler.Inst.UpdateUser(userData);

				    var postalData = recv.GetData(RES_CMDS.PostalList);
				    if (postalData != null)
				    {
					    // A new dictionary replaces the old, so postals absent from this response
					    // are dropped rather than kept.
					    EditUser.Postals = new AL.NetDictionary<string, LDHandler.Postal>();
					    EditUser.Postals.UpdateValues(postalData);
				    }

					mThis.SetPostalNewMark();
				}
				else
				{
					Singleton<SubTutorialManager>.Instance.CheckTutorialRewardRecive();
				}
                GameDataManager.inst.isCheckedLogin = true;
			    LineNoticeManager.inst.GetLineNotice();
		}, (obj) => Debug.LogError(obj), bDimBackground:true))
		{
			while (!hander.isDone)
			{
				yield return null;
			}

			if (hander.isSucess)
			{
				Debug.LogWarning("sucess");
			}
			else
			{
				Debug.LogWarning("fail");
			}
		}
	}

	public void TouchDiceUpgrade()
	{
		diceUpgrageObject.ShowPopup();
	}

	public void TouchPlayCharActionButton()
	{
		PlayCharAnimation();
	}

	void PlayCharAnimation()
	{
		if (_actor == null)
			return;

		_actor.PlayAni(LDHandler.Inst.m_PlayUser.Units.FindLeaderCharacter().FindAniClipName(AniType.victory), false);
		_actor.AddAni(LDHandler.Inst.m_PlayUser.Units.FindLeaderCharacter().FindAniClipName(AniType.idle), true);
	}

	[SerializeField] GameObject questActorParent;
	/// <summary>
	/// One slot per HomeMainButtonType value, indexed like mainButtons; each slot keeps the icon
	/// object SetQuestIconActive returned, so the next call hands it back.
	/// </summary>
	GameObject[] _questIcons = new GameObject[System.Enum.GetValues(typeof(HomeMainButtonType)).Length];

	/// <summary>Places the NPCs that hold quests, after each quest list.</summary>
	public void InitQuestActor()
	{
		QuestManager.inst.InitHomeNpcActor(questActorParent);
	}

	/// <summary>Marks the buttons that lead to an ongoing quest objective: the gate for dungeons, the
	/// atelier for recipes and strengthening, the dorm for promotions and skill levels.</summary>
	public void SetQuestIconHomeButtons()
	{
		var quest = QuestManager.inst;
		SetQuestIcon(HomeMainButtonType.Gate, quest.IsContainDungeonId());
		SetQuestIcon(HomeMainButtonType.Atelier, quest.IsContainRecipeId() || quest.IsContainStrengthenEquipId());
		SetQuestIcon(HomeMainButtonType.Dorm, quest.IsContainPromotionChar() || quest.IsSkillLevelUpCharId());
	}

	void SetQuestIcon(HomeMainButtonType type, bool isActive)
	{
		if ((int)type < mainButtons.Length)
			_questIcons[(int)type] = QuestManager.SetQuestIconActive(isActive, mainButtons[(int)type].gameObject, _questIcons[(int)type], false);
	}

	public void OnClickTowerDungeon()
	{
		StartCoroutine(OnClickTowerDungeonRoutine());
	}

	IEnumerator OnClickTowerDungeonRoutine()
	{
		var reqObject = ReqObject.Create(REQ_CMDS.getTowerDungeonInfo);
		using (PacketHandler hd = PacketHandler.Request(reqObject, (recv) =>
		{
			var dataHist = recv.GetData(RES_CMDS.DungeonTowerHists);
			if (dataHist != null  && dataHist.Count > 0)
			{
				InifiniteDungeonLogic.m_LastDungeonTowerInfo = new TowerDungeon();
				// History fills a new TowerDungeon field by field; an empty or missing history
				// keeps the previous m_LastDungeonTowerInfo.
				AL.Util.GetFields(InifiniteDungeonLogic.m_LastDungeonTowerInfo, dataHist);
			}

			dataHist = recv.GetData(RES_CMDS.DungeonTowerFriendPos);
			InifiniteDungeonLogic.m_Friends.UpdateValues(dataHist);

			// Rebuilt from scratch, grouping friends by towerId: friends on towers 3, 3 and 5 give
			// {3: [two friends], 5: [one friend]}.
			InifiniteDungeonLogic.m_DungeonFriendsList.Clear();
			foreach (LDHandler.TowerFriend info in InifiniteDungeonLogic.m_Friends.Values)
			{
				if (InifiniteDungeonLogic.m_DungeonFriendsList.ContainsKey(info.towerId))
					InifiniteDungeonLogic.m_DungeonFriendsList[info.towerId].Add(info);
				else
					InifiniteDungeonLogic.m_DungeonFriendsList.Add(info.towerId, new List<LDHandler.TowerFriend> { info });
			}

			Singleton<GameSceneManager>.Instance.LoadSceneLevel("InfiniteDungeon");
		}, (obj) => Debug.LogError(obj), bDimBackground:true))
		{
			while (!hd.isDone)
			{
				yield return null;
			}
		}
	}

	public void OnClickDayofWeekDungeon()
	{
		StartCoroutine(OnClickDayofWeekDungeonRoutine());
	}

	IEnumerator OnClickDayofWeekDungeonRoutine()
	{
		var reqObject = ReqObject.Create(REQ_CMDS.getWeeklyDungeonInfo);
		using (PacketHandler hd = PacketHandler.Request(reqObject, (recv) =>
		{
			var dataHist = recv.GetData(RES_CMDS.DungeonWeeklyHists);
			DayDungeonLogic.m_DungeonInfo.UpdateValues(dataHist);

			dataHist = recv.GetData(RES_CMDS.DungeonWeeklyInfo);
			// dayOfWeek and nextResetTime come from the weekly info section; nextResetTime is a
			// number turned into a UTC time before the DayDungeon scene loads.
			DayDungeonLogic.DayOfWeek = System.Convert.ToInt32(dataHist["dayOfWeek"]);
			var nextResetTime = System.Convert.ToInt64(dataHist["nextResetTime"]);
			DayDungeonLogic.m_ResetDate = GameUtil.GetTimeUTC(nextResetTime);

			Singleton<GameSceneManager>.Instance.LoadSceneLevel("DayDungeon");
		}, (obj) => Debug.LogError(obj), bDimBackground:true))
		{
			while (!hd.isDone)
			{
				yield return null;
			}
		}
	}
}
