using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Home's popups through their wired buttons, against the game-server stand-in: the daily login, the dice, the
// header, settings, achievements and missions, a quest from Home's giver, help, notices and event popups.
[Collection("engine")]
public class HomePopupTests
{
	static void Tap(Component under, string path) { under.transform.Find(path).GetComponent<Button>().OnPointerClick(null); }

	static string Text(Component under, string path) { return under.transform.Find(path).GetComponent<Text>().text; }

	static T Shown<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy); }

	/// A user past the tutorial comes to Home, whose first visit of the session checks the daily login (its
	/// popup closed when asked).
	static LoginEventObject EnterHome(bool closeLogin = false)
	{
		Play.NewUser();
		GameDataManager.inst.isCheckedLogin = false; // a new session: no login checked, no mail or shop popup open
		PostalObject.isMailPopup = ShopObject.isShopPopup = false;
		GameDataManager.inst.m_PopupList.Clear();
		Play.Enter("Home", typeof(HomeLogic));
		Play.ConfirmEventPopup();
		LoginEventObject login = Play.At<LoginEventObject>("loginEventObject");
		Assert.True(Play.Wait(() => login.gameObject.activeSelf));
		if (closeLogin)
			Play.Tap("loginEventObject/closeButton");
		return login;
	}

	/// The login popup lists the month's seven days and closes; the day's mail, from Relena with its row's text,
	/// holds what the day's row names, and received, it comes to the header's gold; a line notice of the server shows.
	[Fact]
	public void DailyLoginShowsItsDaysClosesAndItsMailPays()
	{
		using (new Play.Server())
		{
			LoginEventObject login = EnterHome();
			var today = Datatable.Inst.dtAttendanceReward[int.Parse(LDHandler.Inst.m_PlayUser.Attendance.attendanceRewardId)];
			for (int day = 1; day <= 7; day++)
				Assert.Equal(Datatable.Inst.dtAttendanceReward[today.month * 100 + day].rewardName, Text(login, "day" + day + "/nameText"));
			Play.Tap("loginEventObject/closeButton");
			Assert.True(Play.Wait(() => !login.gameObject.activeSelf));

			long gold = LDHandler.Inst.m_PlayUser.Gold;
			Play.Tap("MainButtons/Mail");
			Assert.True(Play.Wait(() => Shown<PostalCellPrefab>() != null));
			Assert.Equal(Datatable.Inst.dtNPCData["Relena"].name, Text(Shown<PostalCellPrefab>(), "senderText"));
			Assert.Equal(today.mailText, Text(Shown<PostalCellPrefab>(), "messageText"));
			Tap(Shown<PostalObject>(), "ReceiveAllButton");
			Assert.True(Play.Wait(() => LDHandler.Inst.m_PlayUser.Gold != gold));
			Assert.Equal(today.rewardName, "Gold x" + (LDHandler.Inst.m_PlayUser.Gold - gold));
			Assert.Equal(LDHandler.Inst.m_PlayUser.Gold.ToString("N0"), Text(Play.At<WorldMapHUD>("topUI/HUD"), "goldText"));
			Assert.Contains(Engine.AllGameObjects, g => g.activeInHierarchy && g.TryGetComponent(out Text t) && t.text.StartsWith("Welcome to the guild"));
		}
	}

	/// The back key (down for a frame, as the host's `back` presses it, once the loading cover is gone) closes the
	/// open mailbox; at Home it asks whether to quit, and the alert's Quit ends the program.
	[Fact]
	public void BackKeyClosesTheMailboxThenQuits()
	{
		using (new Play.Server())
		{
			EnterHome(true);
			Assert.True(Play.Wait(() => Shown<LoginEventObject>() == null));
			Play.Tap("MainButtons/Mail");
			Assert.True(Play.Wait(() => Shown<PostalCellPrefab>() != null && !LoadingManager.inst.IsShowingLoading()));
			Input.Press(KeyCode.Escape);
			Assert.True(Play.Wait(() => Shown<PostalObject>() == null && !LoadingManager.inst.IsShowingLoading()));
			Input.Press(KeyCode.Escape);
			Assert.True(Play.Wait(() => Play.Alert() != null));
			Assert.Equal(Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_QUIT_TEXT), Text(Play.Alert(), "subTitleLabel"));
			Tap(Play.Alert(), "LeftButton");
			Assert.True(Application.QuitRequested);
		}
	}

	/// The month's seventh day pays what its row names (Crystal x20), not a count made from the day.
	[Fact]
	public void SeventhLoginDayPaysWhatItsRowNames()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			dynamic attendance = server.Account().user.Attendance;
			attendance.month = DateTime.UtcNow.Month;
			attendance.day = 6;
			attendance.receivedAt = DateTimeOffset.UtcNow.AddDays(-1).ToUnixTimeMilliseconds();
			System.Collections.IDictionary postals = null;
			Play.Send(ReqObject.Create(REQ_CMDS.dailyLogin), recv => postals = recv.GetData(RES_CMDS.PostalList));
			var row = Datatable.Inst.dtAttendanceReward.Values.First(r => r.day == 7);
			var rewards = postals.Values.Cast<System.Collections.IDictionary>()
				.SelectMany(p => ((System.Collections.IList)AL.Util.JsonDecode(Convert.ToString(p["rewardId"]))).Cast<System.Collections.IDictionary>());
			Assert.Equal(row.rewardName, "Crystal x" + Convert.ToInt32(rewards.Single(r => Convert.ToInt32(r["type"]) == (int)RewardType.crystal)["value"]));
		}
	}

	/// The crystal dice is bought, levelled up (in gold, as its button shows, not in its crystals) and put to
	/// use; the gold dice, now too dear, gives the gold alert.
	[Fact]
	public void DiceIsBoughtLevelledUpUsedAndOneTooDearAlerts()
	{
		using (new Play.Server())
		{
			EnterHome(true);
			Play.Tap("diceButton");
			Func<int, DiceUpgradeCellPrefab> cell = id => UnityEngine.Object.FindObjectsOfType<DiceUpgradeCellPrefab>().First(c => c.dtDice.diceId == id);
			Assert.True(Play.Wait(() => UnityEngine.Object.FindObjectsOfType<DiceUpgradeCellPrefab>().Length == 3));
			var user = LDHandler.Inst.m_PlayUser;
			int crystal = user.Crystal;
			Tap(cell(3), "buyButton");
			Assert.True(Play.Wait(() => user.Dices.ContainsKey(3)));
			Assert.Equal(crystal - Datatable.Inst.dtDice[3].price, user.Crystal);

			long gold = user.Gold;
			Tap(cell(3), "leftLevelUpButton");
			Assert.True(Play.Wait(() => user.Dices[3].level == 2));
			Assert.Equal(gold - Datatable.Inst.dtDice[3].levelUpPrice, user.Gold);
			Assert.Equal(crystal - Datatable.Inst.dtDice[3].price, user.Crystal);

			Tap(cell(3), "rightEquipButton");
			Assert.True(Play.Wait(() => user.useDice == 3));

			Assert.True(Datatable.Inst.dtDice[2].price > user.Gold);
			Tap(cell(2), "buyButton");
			Assert.Equal(Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_GOLD_TITLE), Text(Play.Alert(), "titleLabel"));
			Assert.False(user.Dices.ContainsKey(2));
		}
	}

	/// The header's gold and energy buttons open the shop on those pages.
	[Fact]
	public void HeaderGoldAndEnergyOpenTheShop()
	{
		using (new Play.Server())
		{
			EnterHome(true);
			Play.Tap("topUI/HUD/goldButton");
			Assert.True(Play.Wait(() => Shown<ShopObject>() != null));
			Tap(Shown<ShopObject>(), "CloseButton");
			Assert.True(Play.Wait(() => Shown<ShopObject>() == null));
			Play.Tap("topUI/HUD/EnergyButton");
			Assert.True(Play.Wait(() => Shown<ShopObject>() != null));
		}
	}

	/// The passcode is changed; log out's ID login refuses the old one and takes the new one, which brings
	/// Home back; the volumes and push choices are kept for the next start.
	[Fact]
	public void PasscodeChangedLogOutAndInAgainSettingsKept()
	{
		using (new Play.Server())
		{
			EnterHome(true);
			Play.Tap("topUI/HUD/OptionButton");
			string option = "topUI/HUD/optionPopup/";
			Play.At<Slider>(option + "gameSetting/bgmVolumeSlider").value = 0.25f;
			Play.Tap(option + "gameSetting/pushOff");
			Play.Tap(option + "notiSetting/eventOn");
			Play.Tap(option + "accountSetting/changePasscodeButton");
			Play.At<InputField>(option + "accountSetting/changePasscodePopup/passcodeField").text = "4321";
			Play.Tap(option + "accountSetting/changePasscodePopup/confirmButton");
			Assert.True(Play.Wait(() => LDHandler.Inst.privateData.passcode == "4321"));
			string old = Text(Play.At<AccountSettingObject>(option + "accountSetting"), "passcodeText") == "4321" ? "0000" : null;
			Assert.NotNull(old);

			Play.Tap(option + "accountSetting/logoutButton");
			Play.Tap(option + "accountSetting/accountSettingPopup/uidButton");
			string id = LDHandler.ConvertUIDUser(LDHandler.Inst.privateData.uid).ToString();
			Play.At<InputField>(option + "accountSetting/deviceLoginPopup/idInputField").text = id;
			Play.At<InputField>(option + "accountSetting/deviceLoginPopup/pwInputField").text = old;
			Play.Tap(option + "accountSetting/deviceLoginPopup/LoginButton");
			Assert.True(Play.Wait(() => Play.Alert() != null));
			Assert.Equal(Datatable.Inst.dtUIText.GetML(TextConst.OPTION_POPUP_LOGINFAIL_TITLE), Text(Play.Alert(), "titleLabel"));
			Tap(Play.Alert(), "OkButton");
			Play.At<InputField>(option + "accountSetting/deviceLoginPopup/pwInputField").text = "4321";
			Play.Tap(option + "accountSetting/deviceLoginPopup/LoginButton");
			Assert.True(Play.Wait(() => Engine.CurrentSceneName == "Home" && HomeLogic.mThis != null && !Play.At<AccountSettingObject>(option + "accountSetting").gameObject.activeInHierarchy));

			var kept = new SettingManager();
			Assert.Equal(0.25f, kept.bgmVolume);
			Assert.False(kept.isUsePush);
			Assert.True(kept.isEnableEventPush);
		}
	}

	static string[] Titles() { return UnityEngine.Object.FindObjectsOfType<AchievementCell>().Where(c => c.gameObject.activeInHierarchy).Select(c => Text(c, "titleText")).ToArray(); }

	/// Each tab of the achievements and of the missions lists its own (the point gauge aims at the first
	/// milestone); a dungeon cleared, the day's dungeon mission pays.
	[Fact]
	public void EachAchievementAndMissionTabListsAndADoneOnePays()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			GameDataManager.inst.m_AchievementSceneType = AchievementSceneType.Achivement;
			Play.Enter("Achievement", typeof(AchievementLogic));
			Assert.True(Play.Wait(() => Titles().Length > 0));
			Assert.Equal("0/" + Datatable.Inst.dtAchievementPointReward[1].achievementPoint, Text(Play.At<AchievementObjects>("achievementObjects"), "gaugeBarText"));
			var seen = new List<string>();
			foreach (string tab in new[] { "dungeonTab", "fellowTab", "equipTab", "communityTab", "normalTab", "dailyTab", "weeklyTab", "monthlyTab" })
			{
				if (tab == "dailyTab")
				{
					Play.ClearDungeon(Datatable.Inst.dtQuest[1001].objLinkDungeon_0);
					GameDataManager.inst.m_AchievementSceneType = AchievementSceneType.Mission;
					Play.Enter("Achievement", typeof(AchievementLogic));
				}
				Play.Tap((tab.EndsWith("lyTab") ? "missionObject" : "achievementObjects") + "/tapButtons/" + tab);
				Assert.True(Play.Wait(() => Titles().Length > 0 && !seen.Contains(Titles()[0])));
				seen.Add(Titles()[0]);
			}

			Play.Tap("missionObject/tapButtons/dailyTab");
			Assert.True(Play.Wait(() => Titles().Length > 0));
			int crystal = LDHandler.Inst.m_PlayUser.Crystal;
			long gold = LDHandler.Inst.m_PlayUser.Gold;
			AchievementCell done = UnityEngine.Object.FindObjectsOfType<AchievementCell>().First(c => c.gameObject.activeInHierarchy && c.transform.Find("reciveButton").GetComponent<Button>().interactable);
			Tap(done, "reciveButton");
			Assert.True(Play.Wait(() => LDHandler.Inst.m_PlayUser.Crystal != crystal || LDHandler.Inst.m_PlayUser.Gold != gold));
		}
	}

	/// The day's missions received one by one fill the daily tab's gauge (1/3, 2/3, then done); filled, its
	/// button pays the bonus that the tab shows.
	[Fact]
	public void DailyMissionsReceivedFillTheDailyGaugeWhoseBonusPays()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			foreach (dynamic m in (System.Collections.IEnumerable)server.Account().missions.Values)
				if ((int)m.missionType == (int)MissionType.daily) m.completeAt = 1L;
			GameDataManager.inst.m_AchievementSceneType = AchievementSceneType.Mission;
			Play.Enter("Achievement", typeof(AchievementLogic));
			var missions = Play.At<MissionObject>("missionObject");
			Assert.True(Play.Wait(() => Titles().Length == 3));
			for (int i = 1; i <= 3; i++)
			{
				Tap(UnityEngine.Object.FindObjectsOfType<AchievementCell>().First(c => c.gameObject.activeInHierarchy && !c.transform.Find("clearImage").gameObject.activeSelf), "reciveButton");
				Assert.True(Play.Wait(() => Text(missions, "gaugeBarText") == (i < 3 ? i + "/3" : Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_COMPLETE))));
			}
			int crystal = LDHandler.Inst.m_PlayUser.Crystal;
			Tap(missions, "reciveButton");
			Assert.True(Play.Wait(() => LDHandler.Inst.m_PlayUser.Crystal == crystal + Datatable.Inst.dtMissionCompleteReward[1].count));
		}
	}

	/// The quest list comes with Home: the giver stands there; tapped, the quest shows and its close accepts it;
	/// once its dungeon is cleared, the giver's quest pays and the next quest comes; a later Home has the giver too.
	[Fact]
	public void QuestFromHomesGiverIsAcceptedAndRewarded()
	{
		using (new Play.Server())
		{
			EnterHome(true);
			var quests = LDHandler.Inst.m_PlayUser.Quests;
			QuestCharActorPrefab giver = null;
			Assert.True(Play.Wait(() => (giver = Shown<QuestCharActorPrefab>()) != null && quests.ContainsKey(1001)));
			giver.OnPointerClick(null);
			QuestInfoPopup info = null;
			Assert.True(Play.Wait(() => (info = Shown<QuestInfoPopup>()) != null));
			Tap(info, "CloseButton");
			Assert.True(Play.Wait(() => Shown<QuestInfoPopup>() == null && quests[1001].status == (int)QuestState.ongoing));

			_Datatable.Quest data = Datatable.Inst.dtQuest[1001];
			Play.ClearDungeon(data.objLinkDungeon_0);
			Assert.True(Play.Wait(() => quests[1001].status == (int)QuestState.complete));

			giver.OnPointerClick(null);
			Assert.True(Play.Wait(() => (info = Shown<QuestInfoPopup>()) != null));
			Tap(info, "completeButton");
			Assert.True(Play.Wait(() => !quests.ContainsKey(1001) && Shown<RewardPopupScroll>() != null));
			Tap(Shown<RewardPopupScroll>(), "CloseButton");
			Assert.True(Play.Wait(() => Shown<RewardPopupScroll>() == null));
			Assert.True(quests.ContainsKey(int.Parse(data.nextQuest)));

			Play.Enter("Home", typeof(HomeLogic)); // back to Home: its giver stands there again
			Assert.True(Play.Wait(() => Shown<QuestCharActorPrefab>() != null));
		}
	}

	/// Help opens on the first topic; a tap on another topic's name shows it; the Up button the popup hides is
	/// the wired one.
	[Fact]
	public void HelpTopicIsRead()
	{
		using (new Play.Server())
		{
			EnterHome(true);
			Play.Tap("quickButtons/HelpButton");
			HelpPopupObject help = null;
			Assert.True(Play.Wait(() => (help = Shown<HelpPopupObject>()) != null));
			Assert.False(help.transform.Find("upButton").gameObject.activeSelf);
			HelpSubTitleCellPrefab topic = help.GetComponentsInChildren<HelpSubTitleCellPrefab>()[1];
			Tap(topic, "subTitleText");
			var row = Datatable.Inst.dtHelpList[topic.id];
			Assert.Equal(string.Format("[{0}] {1}", Datatable.Inst.dtHelpMenuGroup[row.helpGroupId].helpGroupName, row.helpName), Text(help, "titleText"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}

	/// The notices list their banners; a banner's tap opens its web page.
	[Fact]
	public void NoticeIsOpened()
	{
		using (new Play.Server())
		{
			EnterHome(true);
			Play.Tap("noticeButton");
			NoticeCell cell = null;
			Assert.True(Play.Wait(() => (cell = Shown<NoticeCell>()) != null));
			Tap(cell, "thisImage");
			Assert.Equal(Datatable.Inst.dtNoticeList[1].webLink, Application.LastOpenedURL);
		}
	}

	/// The notice flagged for a popup (NoticeList) shows before the daily login; its OK lets the login popup come.
	[Fact]
	public void EventPopupConfirmLetsTheDailyLoginCome()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			GameDataManager.inst.isCheckedLogin = false;
			Play.Enter("Home", typeof(HomeLogic));
			EventPopup popup = null;
			Assert.True(Play.Wait(() => (popup = Shown<EventPopup>()) != null));
			Assert.False(Play.At<LoginEventObject>("loginEventObject").gameObject.activeSelf);
			Tap(popup, "confirmButton");
			Assert.True(Play.Wait(() => Play.At<LoginEventObject>("loginEventObject").gameObject.activeSelf));
		}
	}
}
