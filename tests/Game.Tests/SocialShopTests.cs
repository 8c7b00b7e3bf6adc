using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Community, PvP, mail, achievements and the shop, driven by their own touch handlers against the
// game-server stand-in.
[Collection("engine")]
public class SocialShopTests
{
	static CommunityCellPrefab Cell(string nickname)
	{
		return UnityEngine.Object.FindObjectsOfType<CommunityCellPrefab>()
			.FirstOrDefault(c => c.transform.Find("nameText").GetComponent<Text>().text.StartsWith(nickname + "("));
	}

	static Button CellButton(CommunityCellPrefab cell, int index) { return cell.transform.Find("Button" + index).GetComponent<Button>(); }

	static string AlertText() { return Play.Alert() == null ? null : Play.Alert().transform.Find("subTitleLabel").GetComponent<Text>().text; }

	static void Tap(CommunityCellPrefab cell, int index) { CellButton(cell, index).OnPointerClick(null); }

	static void LogInAgain(long uid, string passcode)
	{
		Play.LogIn(uid, passcode);
		Play.LoadUserData(true);
		Play.Load("Community", typeof(CommunityLogic));
	}

	/// The request tab's received list as a player sees it before a tap: the tab's own answer in. The tab is on
	/// while the scene loads (Start then turns to the friends), so its list is asked for then too; the cells of that
	/// answer show as the tab opens, while the tab's request is still out, whose late answer would bring back a cell
	/// that a tap has taken off. So that first answer is waited for (it sets the count), then the new cells.
	static CommunityCellPrefab Received(string nickname)
	{
		Assert.True(Play.Wait(() => Play.At<Text>("agreeObject/reciveCountText").text.Length > 0));
		Play.Tap("requestButton");
		CommunityCellPrefab shown = Cell(nickname);
		Assert.True(Play.Wait(() => Cell(nickname) != null && Cell(nickname) != shown));
		return Cell(nickname);
	}

	/// Through the community's wired tabs, with two players: a search with no name keeps the list, an unknown
	/// name lists nobody, a part of a nickname finds its player, who is invited; that player refuses, which
	/// takes the request off the list; invited again, accepts; a gift goes to the new friend and a second one
	/// gives the limit alert; the friend is removed and leaves the list.
	[Fact]
	public void FriendIsSearchedInvitedAcceptedGiftedAndRemoved()
	{
		using (new Play.Server())
		{
			Play.NewUser("Friend");
			long friendUid = LDHandler.Inst.privateData.uid;
			string friendPasscode = LDHandler.Inst.privateData.passcode;
			Play.NewUser();
			BuiltInStringTable.Instance.Load(); // as the title does
			long myUid = LDHandler.Inst.privateData.uid;
			string myPasscode = LDHandler.Inst.privateData.passcode;

			Play.Load("Community", typeof(CommunityLogic));
			Play.Tap("requestButton");
			Play.Tap("recommendTab");
			Assert.True(Play.Wait(() => Cell("Friend") != null));
			Play.Tap("searchButton");
			Engine.Run(5);
			Assert.NotNull(Cell("Friend"));
			Play.At<InputField>("nameField").text = "Nobody";
			Play.Tap("searchButton");
			Assert.True(Play.Wait(() => Cell("Friend") == null));
			Play.At<InputField>("nameField").text = "frie";
			Play.Tap("searchButton");
			Assert.True(Play.Wait(() => Cell("Friend") != null));
			Tap(Cell("Friend"), 3);
			Assert.True(Play.Wait(() => Cell("Friend") == null));

			LogInAgain(friendUid, friendPasscode);
			Tap(Received("Tester"), 4);
			Assert.True(Play.Wait(() => Cell("Tester") == null));

			LogInAgain(myUid, myPasscode);
			Play.Tap("requestButton");
			Play.Tap("recommendTab");
			Assert.True(Play.Wait(() => Cell("Friend") != null));
			Tap(Cell("Friend"), 3);
			Assert.True(Play.Wait(() => Cell("Friend") == null));

			LogInAgain(friendUid, friendPasscode);
			Tap(Received("Tester"), 2);
			Assert.True(Play.Wait(() => LDHandler.Inst.m_PlayUser.Friends.ContainsKey(myUid)));

			Play.Tap("listButton");
			Assert.True(Play.Wait(() => Cell("Tester") != null));
			CommunityCellPrefab cell = Cell("Tester");
			Tap(cell, 0);
			Assert.True(Play.Wait(() => !cell.isSendOK));
			Assert.True(LDHandler.Inst.m_PlayUser.Friends[myUid].sendFriendPointDate > 0);
			Tap(cell, 0);
			Assert.Equal(Datatable.Inst.dtUIText.GetML(TextConst.COMMUNITY_BALLOON_LIMIT_GIFT), AlertText());

			Tap(cell, 4);
			Play.Alert().transform.Find("LeftButton").GetComponent<Button>().OnPointerClick(null);
			Assert.True(Play.Wait(() => Cell("Tester") == null));
			Assert.Empty(LDHandler.Inst.m_PlayUser.Friends);
		}
	}

	/// The friend list opens sorted oldest login first; the login sort button turns it to the latest login
	/// first; the level sort button sorts the highest level first, and a second tap the lowest first.
	[Fact]
	public void FriendListIsSortedByLoginAndLevel()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser("Ann");
			long ann = LDHandler.Inst.privateData.uid;
			Play.NewUser("Bob");
			long bob = LDHandler.Inst.privateData.uid;
			Play.NewUser();
			lock (server.Game)
			{
				server.Account().friends[ann] = 0L;
				server.Account().friends[bob] = 0L;
				server.Account(ann).user.lastLogin -= 3600000L;
				server.Account(ann).user.level = 3;
				server.Account(bob).user.level = 2;
			}
			Func<string> order = () => string.Join(",", UnityEngine.Object.FindObjectsOfType<CommunityCellPrefab>()
				.Select(c => c.transform.Find("nameText").GetComponent<Text>().text.Split('(')[0]));

			Play.Load("Community", typeof(CommunityLogic));
			Assert.True(Play.Wait(() => order() == "Ann,Bob"));
			Play.Tap("listObject/dateSortButton");
			Assert.True(Play.Wait(() => order() == "Bob,Ann"));
			Play.Tap("listObject/levelSortButton");
			Assert.True(Play.Wait(() => order() == "Ann,Bob"));
			Play.Tap("listObject/levelSortButton");
			Assert.True(Play.Wait(() => order() == "Bob,Ann"));
		}
	}

	/// A gift to someone who is no friend (the list out of date) gives the client's error.
	[Fact]
	public void AGiftToNoFriendGivesTheError()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			BuiltInStringTable.Instance.Load();
			Play.Load("Community", typeof(CommunityLogic));
			Assert.True(Play.Wait(() => Play.At<Text>("listObject/friendCountText").text.Length > 0));
			CommunityCellPrefab cell = Play.Prefab<CommunityCellPrefab>();
			cell.isSendOK = true;
			Play.Find<CommunityListObject>().GiftButtonCB(LDHandler.Inst.privateData.uid + 1000, cell);
			string error = BuiltInStringTable.Instance.GetString(NET_ERROR_CODE.NOT_FOUND_FRIEND.ToString());
			Assert.True(Play.Wait(() => AlertText() == error));
		}
	}

	/// The arena's header shows the battle energy full at its regen cap; the start button shows its cost and
	/// starts a match against the other player (battle energy paid, the rival's party loaded); the battle plays to its result, which shows the points before and
	/// their change, pays PvP coins, and goes back to the arena.
	[Fact]
	public void PvpMatchIsPlayedToItsResult()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser("Rival");
			long rival = LDHandler.Inst.privateData.uid;
			Play.NewUser();
			TutorialManager.inst.CurrentTutorialId = TutorialManager.inst.EndTutorialId;
			Engine.RegisterScene("Battle", typeof(BattleLogic));
			Play.Load("PVP", typeof(PVPLogic));
			LDHandler.User me = LDHandler.Inst.m_PlayUser;
			int energy = me.BattleEnergy, coins = me.PVPCoin;
			Assert.Equal(__Datatable.GameSettingEx.Inst.PVPCostBattleEnergy.ToString(), Play.At<Text>("historyObject/costText").text);
			int full = __Datatable.GameSettingEx.Inst.BattleEnergyRegenMax;
			Assert.Equal(full + "/" + full, Play.At<Text>("commonHUD/energyText").text);

			Play.Tap("historyObject/startButton");
			Assert.True(Play.Wait(() => Engine.CurrentSceneName == "Battle"));
			Assert.Equal(rival, LDHandler.Inst.m_PvpEnemyUser.uidUser);
			Assert.NotEmpty(LDHandler.Inst.m_PvpEnemyUser.Units);
			Assert.Equal(energy - __Datatable.GameSettingEx.Inst.PVPCostBattleEnergy, me.BattleEnergy);

			PvpResultScoreText score = null;
			Assert.True(Play.Wait(() => (score = Play.Find<PvpResultScoreText>()) != null, 60));
			int points = (int)server.Account().pvpPoint, change = points - 1000;
			Assert.Equal("1000", score.m_ScoreText.text);
			Assert.Equal(change == 0 ? "" : "( " + (change > 0 ? "▲" : "▼") + " 20 ) ", score.m_ObtainText.text);
			Assert.Equal(coins + (change > 0 ? 10 : change < 0 ? 2 : 0), me.PVPCoin);
			Assert.True(Play.Wait(() => Engine.CurrentSceneName == "PVP"));
		}
	}

	/// With no other player, the start gives the not-found alert and stays in the arena.
	[Fact]
	public void PvpWithNoRivalGivesTheNotFoundAlert()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			BuiltInStringTable.Instance.Load();
			Play.Load("PVP", typeof(PVPLogic));
			Play.Tap("historyObject/startButton");
			string error = BuiltInStringTable.Instance.GetString(NET_ERROR_CODE.NOT_FOUND_USER.ToString());
			Assert.True(Play.Wait(() => AlertText() == error));
			Assert.Equal("PVP", Engine.CurrentSceneName);
		}
	}

	/// The arena's party button opens the dorm's party editor on the versus party; a move saves it as the
	/// PvP party (the normal party stays), and the dorm's back button comes back to the arena, which shows it.
	[Fact]
	public void PvpPartyIsEditedInTheDorm()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			TutorialManager.inst.CurrentTutorialId = TutorialManager.inst.EndTutorialId;
			Engine.RegisterScene("Dorm", typeof(DormLogic));
			Play.Load("PVP", typeof(PVPLogic));
			LDHandler.User me = LDHandler.Inst.m_PlayUser;
			int unit = me.pvpParty[0];
			Play.Tap("historyObject/partyButton");
			Assert.True(Play.Wait(() => Engine.CurrentSceneName == "Dorm"));
			Assert.True(Play.At<Transform>("dormPartyEdit/pvpPartyObject").gameObject.activeSelf);

			Play.Tap("dormPartyEdit/changePositionButton");
			Play.Tap("dormPartyEdit/patyPositionChangeButton/slot4");
			Assert.True(Play.Wait(() => me.pvpParty[4] == unit));
			Assert.Equal(unit, me.partyList[me.usingPartyIndex][0]);
			Play.Tap("sceneTitle/backButton");
			Assert.True(Play.Wait(() => Engine.CurrentSceneName == "PVP"));
			Assert.Equal(me.nickname, Play.At<Text>("pvpPartyObject/cell4/nameText").text);
		}
	}

	/// The reward list button shows the season's rewards, one row a PVPReward row of its group.
	[Fact]
	public void PvpRewardListIsShown()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			Play.Load("PVP", typeof(PVPLogic));
			Play.Tap("historyObject/rewardListButton");
			Assert.True(Play.At<PVPRewardListPopup>("historyObject/rewardListPopup").gameObject.activeSelf);
			Assert.Equal(Datatable.Inst.dtPVPReward.Count, UnityEngine.Object.FindObjectsOfType<PVPRewarCellPrefab>().Length);
			Play.Tap("historyObject/rewardListPopup/closeButton");
			Assert.True(Play.Wait(() => !Play.At<PVPRewardListPopup>("historyObject/rewardListPopup").gameObject.activeSelf));
		}
	}

	/// A player past the tutorial comes home, where the day's attendance reward arrives as mail; the mailbox
	/// lists it, and receiving it gives its reward to the player. A mail of exp, received, adds to the
	/// player's exp, not to the friend points.
	[Fact]
	public void MailIsListedAndItsRewardReceived()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			TutorialManager.inst.CurrentTutorialId = TutorialManager.inst.EndTutorialId;
			GameDataManager.inst.isCheckedLogin = false;
			Play.Load("Home", typeof(HomeLogic));
			Play.ConfirmEventPopup();
			Assert.True(Play.Wait(() => GameDataManager.inst.isCheckedLogin));

			HomeLogic.mThis.OpenPostal();
			PostalCellPrefab cell = null;
			Assert.True(Play.Wait(() => (cell = Play.Find<PostalCellPrefab>()) != null));
			LDHandler.User me = LDHandler.Inst.m_PlayUser;
			LDHandler.Postal mail = me.Postals.Values.Single();
			Assert.Equal(mail.senderName, cell.transform.Find("senderText").GetComponent<Text>().text);
			long wealth = me.Gold + me.Crystal + me.FriendPoint;

			cell.transform.Find("reciveButton").GetComponent<Button>().onClick.Invoke();
			Assert.True(Play.Wait(() => me.Postals.Count == 0));
			Assert.True(me.Gold + me.Crystal + me.FriendPoint > wealth);
			Assert.Null(Play.Find<PostalCellPrefab>());

			server.Mail(RewardType.exp, 30);
			int exp = me.totalExp, friendPoints = me.FriendPoint;
			Play.Tap("PostalObject(Clone)/CloseButton");
			Play.Tap("MainButtons/Mail");
			Assert.True(Play.Wait(() => (cell = Play.Find<PostalCellPrefab>()) != null));
			cell.transform.Find("reciveButton").GetComponent<Button>().onClick.Invoke();
			Assert.True(Play.Wait(() => me.Postals.Count == 0));
			Assert.Equal(exp + 30, me.totalExp);
			Assert.Equal(friendPoints, me.FriendPoint);
		}
	}

	static AchievementCell CellTitled(string title)
	{
		return UnityEngine.Object.FindObjectsOfType<AchievementCell>().FirstOrDefault(c => c.transform.Find("titleText").GetComponent<Text>().text == title);
	}

	/// After a first dungeon clear, the achievements screen lists the dungeon achievements of the tables; the
	/// completed one's reward is received, and the next of its group takes its place; of two point milestones
	/// that reward reached, the first is shown and received.
	[Fact]
	public void AchievementRewardIsReceived()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			GameDataManager.inst.m_AchievementSceneType = AchievementSceneType.Achivement;
			Play.Load("Achievement", typeof(AchievementLogic));
			Play.LoadUserData(false);
			Play.ClearDungeon(LDHandler.Inst.m_PlayUser.DungeonEasy.Keys.First());
			Play.Load("Achievement", typeof(AchievementLogic));
			_Datatable.Achievement row = Datatable.Inst.dtAchievement.Values.First(a => a.count == 1 && Datatable.Inst.dtAchievementGroup[a.achievementGroupId].achievementObject == (int)AchievementObject.dungeonclear);
			AchievementCell cell = null;
			Assert.True(Play.Wait(() => (cell = CellTitled(row.name)) != null));
			Assert.Equal(Datatable.Inst.dtAchievementGroup.Values.Count(g => g.achievementType == (int)AchievementType.dungeon), UnityEngine.Object.FindObjectsOfType<AchievementCell>().Length);

			LDHandler.User me = LDHandler.Inst.m_PlayUser;
			int crystals = me.Crystal;
			server.Account().user.achievementPoint = Datatable.Inst.dtAchievementPointReward[2].achievementPoint;
			cell.transform.Find("reciveButton").GetComponent<Button>().onClick.Invoke();
			Assert.True(Play.Wait(() => me.Achievements[row.achievementId].receivedAt != 0));
			Assert.Equal(crystals + row.rewardCount, me.Crystal);
			Assert.True(me.Achievements.ContainsKey(row.achievementId + 1));

			Play.LoadUserData(false);
			Play.Load("Achievement", typeof(AchievementLogic));
			Assert.Equal(2, me.AchievementPointRewards.Count);
			Assert.True(Play.Wait(() => Play.At<Text>("achievementObjects/rewardCountText").text != ""));
			Assert.Equal(Datatable.Inst.dtAchievementPointReward[1].count.ToString(), Play.At<Text>("achievementObjects/rewardCountText").text);
			Play.Tap("achievementObjects/reciveButton");
			Assert.True(Play.Wait(() => me.AchievementPointRewards[1].receivedAt != 0));
			Assert.Equal(0, me.AchievementPointRewards[2].receivedAt);
		}
	}

	static ShopSingleCell ShopCell(int goodsId)
	{
		string name = Datatable.Inst.dtGoods[goodsId].goodsName;
		return UnityEngine.Object.FindObjectsOfType<ShopSingleCell>().FirstOrDefault(c => c.transform.Find("nameText").GetComponent<Text>().text == name);
	}

	static void OpenShopPage(string page)
	{
		TutorialManager.inst.CurrentTutorialId = TutorialManager.inst.EndTutorialId;
		Play.Load("Home", typeof(HomeLogic));
		Play.Tap("MainButtons/Shop");
		Assert.True(Play.Wait(() => Play.Find<ShopSingleCell>() != null));
		Play.Tap(page);
	}

	/// The shop's pages: each page button lists its Shop row's goods.
	[Fact]
	public void ShopPagesListTheirGoods()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			OpenShopPage("tapButtons/keysPage");
			foreach (var (page, shop) in new[] { ("keysPage", ShopType.key), ("energyPage", ShopType.energy), ("dicePage", ShopType.dice), ("goldPage", ShopType.gold) })
			{
				Play.Tap("tapButtons/" + page);
				Assert.NotNull(ShopCell(int.Parse(Datatable.Inst.dtShop[(int)shop].size1GoodsIds.Split(',')[0])));
			}
		}
	}

	/// On the materials page a material is bought with gold and comes to the player; after it the dice page's
	/// goods cost more gold than is left, and the shop gives its gold alert without asking the server.
	[Fact]
	public void ShopItemIsBoughtWithGoldUntilTooLittleIsLeft()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			OpenShopPage("tapButtons/materialsPage");
			_Datatable.Goods material = Datatable.Inst.dtGoods.Values.First(g => g.moneyType == (int)MoneyType.gold && g.materialId != 0);
			Assert.True(Play.Wait(() => ShopCell(material.goodsId) != null));
			LDHandler.User me = LDHandler.Inst.m_PlayUser;
			long gold = me.Gold;

			ShopCell(material.goodsId).transform.Find("thisButton").GetComponent<Button>().OnPointerClick(null);
			Play.Alert().transform.Find("LeftButton").GetComponent<Button>().OnPointerClick(null);
			Assert.True(Play.Wait(() => me.Gold == gold - material.price));
			Assert.Equal(1, me.Materials[material.materialId].count);
			Play.Alert().transform.Find("OkButton").GetComponent<Button>().OnPointerClick(null);

			Play.Tap("tapButtons/dicePage");
			_Datatable.Goods dice = Datatable.Inst.dtGoods[int.Parse(Datatable.Inst.dtShop[(int)ShopType.dice].size1GoodsIds.Split(',')[0])];
			Assert.True(dice.moneyType == (int)MoneyType.gold && dice.price > me.Gold);
			ShopCell(dice.goodsId).transform.Find("thisButton").GetComponent<Button>().OnPointerClick(null);
			Assert.Equal(Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_GOLD_TEXT), AlertText());
			Engine.Run(5);
			Assert.Equal(gold - material.price, me.Gold);
		}
	}

	/// On a phone, the crystals page's in-app goods wait for the store's prices ("???"); a purchase goes to
	/// the billing, which answers unpaid, so nothing is charged or given.
	[Fact]
	public void InAppPurchaseIsAnsweredUnpaid()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			RuntimePlatform platform = Application.platform;
			Application.platform = RuntimePlatform.Android;
			try
			{
				OpenShopPage("tapButtons/crystalsPage");
				_Datatable.Goods goods = Datatable.Inst.dtGoods[int.Parse(Datatable.Inst.dtShop[(int)ShopType.crystal].size1GoodsIds.Split(',')[0])];
				ShopSingleCell cell = ShopCell(goods.goodsId);
				Assert.Equal("???", cell.transform.Find("priceText").GetComponent<Text>().text);
				LDHandler.User me = LDHandler.Inst.m_PlayUser;
				int crystals = me.Crystal;
				string failed = null;
				Application.logMessageReceived += (message, trace, type) => { if (message.StartsWith("Product Purchase Failed")) failed = message; };

				cell.transform.Find("thisButton").GetComponent<Button>().OnPointerClick(null);
				Play.Alert().transform.Find("LeftButton").GetComponent<Button>().OnPointerClick(null);
				Assert.True(Play.Wait(() => failed != null));
				Assert.Equal(crystals, me.Crystal);
				Assert.False(PlayerPrefs.HasKey("BuyInfo"));
			}
			finally
			{
				Application.platform = platform;
			}
		}
	}
}
