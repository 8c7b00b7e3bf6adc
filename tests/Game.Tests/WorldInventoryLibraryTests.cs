using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The world map, the weekly dungeons, the inventory and the library, for a user that the game-server
// stand-in has just made, past the tutorial.
[Collection("engine")]
public class WorldInventoryLibraryTests
{
	/// The server opens a dungeon of a difficulty to the user, as clearing the one before would have.
	static void Reach(Play.Server server, string difficulty, int dungeonId)
	{
		dynamic account = server.Account();
		lock (server.Game)
		{
			dynamic hists = account.dungeons[difficulty];
			dynamic hist = Activator.CreateInstance(((object)hists).GetType().GetGenericArguments()[1]);
			hist.id = dungeonId;
			hists[dungeonId] = hist;
		}
	}

	const string Map = "worldMapContainerObj/worldMapObj/";

	static void Click(string path) { Play.At<Button>(path).onClick.Invoke(); }

	static string TextOf(string path) { return Play.At<Text>(path).text; }

	/// A dungeon of the map's area taken alone: its reward list, its info, the partner choice's start.
	static void StartAlone(int no)
	{
		Click(Map + "Dungeon" + no);
		Click(Map + "rewardInfoPopup/normalButton");
		Click(Map + "dungeonInfoPopup/readyButton");
		Click(Map + "friendChoicePopup/startButton");
	}

	/// The world map opens on the area of the user's last dungeon, with a button for each of its
	/// dungeons (only the opened first one playable); the arrows step to the next area and back.
	[Fact]
	public void WorldMapShowsTheAreaOfTheLastDungeonAndStepsBetweenAreas()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			Play.Enter("World", typeof(WorldLogic));

			Assert.Equal("1. " + Datatable.Inst.dtArea[1].name, TextOf(Map + "worldNameText"));
			var buttons = Enumerable.Range(1, 4).Select(i => Play.At<Common.ResourceManager.DungeonButton>(Map + "Dungeon" + i)).ToArray();
			Assert.Equal(new[] { true, true, true, false }, buttons.Select(b => b.gameObject.activeSelf));
			Assert.Equal("1-2", buttons[1].transform.Find("dungeonName").GetComponent<Text>().text);
			Assert.Equal(new[] { true, false, false }, buttons.Take(3).Select(b => b.GetComponent<Button>().interactable));

			Click("chapterNextObj");
			Engine.Step();
			Assert.Equal(2, GameDataManager.inst.m_AreaID);
			Assert.Equal("2. " + Datatable.Inst.dtArea[2].name, TextOf(Map + "worldNameText"));
			Click("chapterPrevObj");
			Engine.Step();
			Assert.Equal("1. " + Datatable.Inst.dtArea[1].name, TextOf(Map + "worldNameText"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}

	/// A dungeon's button opens its reward list, that its info; the partner choice starts it alone:
	/// the entryDungeon answer spends the entry energy and the Board scene loads on that dungeon.
	[Fact]
	public void DungeonInfoThenEntryLoadsTheBoard()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			Play.Enter("World", typeof(WorldLogic));
			var dungeon = Datatable.Inst.dtDungeon[110101];
			int energy = LDHandler.Inst.m_PlayUser.Energy;
			Engine.RegisterScene("Board", typeof(BoardLogic));

			Click(Map + "Dungeon1");
			Assert.StartsWith("[" + Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_EASY) + "][1-1]", TextOf(Map + "rewardInfoPopup/titleText"));
			Click(Map + "rewardInfoPopup/normalButton");
			Assert.True(Play.At<DungeonInfoPopup>(Map + "dungeonInfoPopup").gameObject.activeSelf);
			Assert.Equal(dungeon.desc, Play.At<DungeonInfoPopup>(Map + "dungeonInfoPopup").transform.Find("descText").GetComponent<Text>().text);
			Click(Map + "dungeonInfoPopup/readyButton");
			Assert.True(Play.At<FriendChoicePopup>(Map + "friendChoicePopup").gameObject.activeSelf);
			Click(Map + "friendChoicePopup/startButton"); // no partner chosen

			Assert.True(Play.Wait(() => SceneManager.GetActiveScene().name == "Board"));
			Assert.Equal(110101, BoardManager.inst.m_Dungeon.uid);
			Assert.Equal(energy - dungeon.enterCost, LDHandler.Inst.m_PlayUser.Energy);
		}
	}

	/// Out of energy, the server refuses the entry and the request's alert says why; the map stays.
	[Fact]
	public void EntryWithoutEnergyShowsTheServersError()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			BuiltInStringTable.Instance.Load(); // as Title loads it
			lock (server.Game) server.Account().user.energy = 0;
			Play.Enter("World", typeof(WorldLogic));
			StartAlone(1);
			Assert.True(Play.Wait(() => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.isActiveAndEnabled && t.text == BuiltInStringTable.Instance.GetString("NOT_ENOUGH_ENERGY"))));
			Assert.Equal("World", SceneManager.GetActiveScene().name);
		}
	}

	/// With a normal dungeon reached, the map opens on normal (the furthest difficulty); the panel
	/// keeps hard shut, and picking easy shows area 1 of easy with its first dungeon playable.
	[Fact]
	public void DifficultyPanelSwitchesBetweenReachedDifficulties()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			Reach(server, "normal", 120101);
			Play.Enter("World", typeof(WorldLogic));
			Assert.Equal(2, GameDataManager.inst.m_DifficultyLevel);
			Assert.Equal(Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_NORMAL), TextOf(Map + "difficultButton/Label"));

			Click(Map + "difficultButton");
			Assert.True(Play.At<Transform>(Map + "worldMapDifficultPanel").gameObject.activeSelf);
			Assert.True(Play.At<Button>(Map + "worldMapDifficultPanel/normalButton").interactable);
			Assert.False(Play.At<Button>(Map + "worldMapDifficultPanel/hardButton").interactable);

			Click(Map + "worldMapDifficultPanel/easyButton");
			Engine.Step();
			Assert.Equal(1, GameDataManager.inst.m_DifficultyLevel);
			Assert.False(Play.At<Transform>(Map + "worldMapDifficultPanel").gameObject.activeSelf);
			Assert.Equal(Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_EASY), TextOf(Map + "difficultButton/Label"));
			Assert.True(Play.At<Button>(Map + "Dungeon1").interactable);
			Assert.False(Play.At<Button>(Map + "Dungeon2").interactable);
			Click(Map + "Dungeon1");
			Assert.StartsWith("[" + Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_EASY) + "][1-1]", TextOf(Map + "rewardInfoPopup/titleText"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}

	/// The last easy dungeon cleared (the board's clear) opens the first normal one: the result's
	/// next-dungeon button takes the map to it, on normal, and the difficulty panel opens normal.
	[Fact]
	public void ClearingTheLastEasyDungeonOpensNormal()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			Reach(server, "easy", 110203);
			Play.Enter("World", typeof(WorldLogic));
			Engine.RegisterScene("Board", typeof(BoardLogic));
			StartAlone(3);
			Assert.True(Play.Wait(() => SceneManager.GetActiveScene().name == "Board" && BoardManager.inst.BoardState == BoardState.PLAYER_TURN_BEFORE_DICE));
			Assert.Equal(110203, BoardManager.inst.m_Dungeon.uid);
			BoardLogic.mThis.ChangeState(BoardState.BOARD_CLEAR);
			Assert.True(Play.Wait(() => Play.Find<MenuSelect>() != null && Play.Find<MenuSelect>().NextBtn.isActiveAndEnabled));
			Play.Find<MenuSelect>().NextBtn.OnPointerClick(null);
			Assert.True(Play.Wait(() => SceneManager.GetActiveScene().name == "World"));
			Engine.Run(3);
			Assert.Equal(2, GameDataManager.inst.m_DifficultyLevel);
			Assert.Contains(120101, LDHandler.Inst.m_PlayUser.DungeonNormal.Keys);
			Click(Map + "difficultButton");
			Assert.True(Play.At<Button>(Map + "worldMapDifficultPanel/normalButton").interactable);
			BoardManager.inst.Cleanup();
		}
	}

	/// A reward icon of 1-1's reward list (its DungeonInfoList rows), tapped, shows that reward's name beside it.
	[Fact]
	public void RewardIconTappedShowsTheRewardsName()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			Play.Enter("World", typeof(WorldLogic));
			Click(Map + "Dungeon1");
			Engine.Run(3);
			var box = Datatable.Inst.dungeonInfoRewardDictionary[110101].boxList[0];
			Play.Tap("RewardIconSetterCellPrefab(Clone)");
			Assert.Equal(GameExtendsMethod.GetRewardName(box.type, box.id), TextOf("rewardInfoTextPopup/nameText"));
			BoardManager.inst.Cleanup();
		}
	}

	/// Home's weekly-dungeon button asks getWeeklyDungeonInfo and opens DayDungeon; its cards.
	static Transform[] OpenDayDungeon()
	{
		Play.Enter("Home", typeof(HomeLogic));
		Engine.RegisterScene("DayDungeon", typeof(DayDungeonLogic));
		Click("MainButtons/DayDungeon");
		Assert.True(Play.Wait(() => SceneManager.GetActiveScene().name == "DayDungeon"));
		Engine.Run(3);
		return Play.At<Transform>("m_DungeonLayoutRoot").Cast<Transform>().ToArray();
	}

	/// DayDungeon shows today's title, the entries left this week, and a card for each of today's
	/// three dungeons, normal and hard locked until the difficulty below is cleared.
	[Fact]
	public void DayDungeonListsTodaysThreeDungeons()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			Transform[] cards = OpenDayDungeon();

			var week = Datatable.Inst.dtWeeklyDungeon[(int)DateTime.UtcNow.DayOfWeek];
			Assert.Equal(week.title, TextOf("m_DayDungeonName"));
			Assert.Equal(__Datatable.GameSettingEx.Inst.WeeklyDungeonLimit + "/" + __Datatable.GameSettingEx.Inst.WeeklyDungeonLimit, TextOf("m_EnterContText"));
			int[] ids = { week.easyDungeonId, week.normalDungeonId, week.hardDungeonId };
			Assert.Equal(ids.Select(id => Datatable.Inst.dtDungeon[id].name), cards.Select(c => c.Find("m_DiffiticultText").GetComponent<Text>().text));
			Assert.Equal(ids.Select(id => Datatable.Inst.dtDungeon[id].enterCost.ToString()), cards.Select(c => c.Find("m_CostText").GetComponent<Text>().text));
			Assert.Equal(new[] { false, true, true }, cards.Select(c => c.Find("m_Lock").gameObject.activeSelf));
		}
	}

	/// The world's last easy dungeon cleared, the normal card opens, and the server lets it enter its board;
	/// hard stays locked until the last normal one is cleared.
	[Fact]
	public void DayDungeonNormalCardOpensOnceTheWorldsLastEasyDungeonIsCleared()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			int lastEasy = Datatable.Inst.dtDungeon.Values.Where(d => d.mode == 1 && d.level == 1).Max(d => d.uid);
			Reach(server, "easy", lastEasy);
			Play.ClearDungeon(lastEasy);
			Transform[] cards = OpenDayDungeon();
			Assert.Equal(new[] { false, false, true }, cards.Select(c => c.Find("m_Lock").gameObject.activeSelf));
			Engine.RegisterScene("Board", typeof(BoardLogic));

			cards[1].Find("m_DungeonButton").GetComponent<Button>().OnPointerClick(null);
			Assert.True(Play.Wait(() => SceneManager.GetActiveScene().name == "Board"));
			Assert.Equal(Datatable.Inst.dtWeeklyDungeon[(int)DateTime.UtcNow.DayOfWeek].normalDungeonId, BoardManager.inst.m_Dungeon.uid);
			BoardManager.inst.Cleanup();
		}
	}

	/// The easy card's button sends entryWeeklyDungeon; the answer spends the energy and the Board
	/// scene loads on that dungeon as a weekly one.
	[Fact]
	public void DayDungeonCardEntersTheWeeklyDungeon()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			Transform[] cards = OpenDayDungeon();
			int id = Datatable.Inst.dtWeeklyDungeon[(int)DateTime.UtcNow.DayOfWeek].easyDungeonId;
			int energy = LDHandler.Inst.m_PlayUser.Energy;
			Engine.RegisterScene("Board", typeof(BoardLogic));

			cards[0].Find("m_DungeonButton").GetComponent<Button>().onClick.Invoke();
			Assert.True(Play.Wait(() => SceneManager.GetActiveScene().name == "Board"));
			Assert.Equal(id, BoardManager.inst.m_Dungeon.uid);
			Assert.True(BoardManager.inst.isWeeklyDungeon);
			Assert.Equal(energy - Datatable.Inst.dtDungeon[id].enterCost, LDHandler.Inst.m_PlayUser.Energy);
		}
	}

	/// Each day dungeon cleared (the board's clear) takes one off today's count that DayDungeon shows;
	/// when none is left, the cards are locked and the server refuses an entry, which the alert says.
	[Fact]
	public void DayDungeonClearsLowerTodaysCountUntilTheEntryIsRefused()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			BuiltInStringTable.Instance.Load(); // as Title loads it
			int limit = __Datatable.GameSettingEx.Inst.WeeklyDungeonLimit;
			try
			{
				for (int clear = 1; clear <= limit; clear++)
				{
					Transform[] cards = OpenDayDungeon();
					Engine.RegisterScene("Board", typeof(BoardLogic));
					cards[0].Find("m_DungeonButton").GetComponent<Button>().OnPointerClick(null);
					Assert.True(Play.Wait(() => SceneManager.GetActiveScene().name == "Board" && BoardManager.inst.BoardState == BoardState.PLAYER_TURN_BEFORE_DICE));
					BoardLogic.mThis.ChangeState(BoardState.BOARD_CLEAR);
					Assert.True(Play.Wait(() => DayDungeonLogic.m_DungeonInfo.Values.Sum(h => h.clearCount) == clear));
				}
				Transform[] locked = OpenDayDungeon();
				Assert.Equal("0/" + limit, TextOf("m_EnterContText"));
				Assert.True(locked[0].Find("m_Lock").gameObject.activeSelf);
				locked[0].Find("m_DungeonButton").GetComponent<Button>().OnPointerClick(null);
				Assert.True(Play.Wait(() => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.isActiveAndEnabled && t.text == BuiltInStringTable.Instance.GetString("LOCKED_DUNGEON"))));
				Assert.Equal("DayDungeon", SceneManager.GetActiveScene().name);
			}
			finally
			{
				DayDungeonLogic.m_DungeonInfo.Clear();
				BoardManager.inst.Cleanup();
			}
		}
	}

	/// The library's equipment tab lists the recipes shown in the library, a list per equipment
	/// type and a box per group; a cell opens the recipe's popup. Counts are of the recipes the user has.
	[Fact]
	public void LibraryListsTheEquipmentRecipesByTypeAndGroup()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.recipe, 40002, 1);
			Play.Enter("Library", typeof(LibraryLogic));

			Engine.Run(10); // a list a frame
			var recipes = Datatable.Inst.dtItemRecipe.Values.Where(r => r.showLibrary).Select(r => Datatable.Inst.dtItemEquip[r.craftItemId])
				.Where(e => e.level > 0 && e.group != 2).ToList();
			for (int type = (int)EquipType.weapon; type <= (int)EquipType.accessory; type++)
			{
				Transform list = Play.At<Transform>("libraryEquipObject/list" + (type - 2) + "/contentsRectTransform");
				Assert.Equal(recipes.Where(e => e.type == type).Select(e => e.group).Distinct().Count(), list.childCount);
				Assert.Equal(recipes.Count(e => e.type == type), list.GetComponentsInChildren<LibrarySmallCell>(true).Length);
			}
			// the weapon boxes by group (sword, bow, staff): the user has the staff's recipe
			Assert.Equal(new[] { "0/1", "0/1", "1/1" }, Play.At<Transform>("libraryEquipObject/list0/contentsRectTransform").Cast<Transform>()
				.Select(box => box.Find("countText").GetComponent<Text>().text));

			Click("libraryEquipObject/filter1");
			Assert.True(Play.At<Transform>("libraryEquipObject/list1").gameObject.activeSelf);
			Assert.False(Play.At<Transform>("libraryEquipObject/list0").gameObject.activeSelf);
			Play.At<Transform>("libraryEquipObject/list1/contentsRectTransform").GetComponentInChildren<LibrarySmallCell>().GetComponent<Button>().onClick.Invoke();
			Assert.True(Play.At<Transform>("libraryEquipObject/libraryEquipPopup").gameObject.activeSelf);
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}

	/// The material tab lists every material of the tables, a list per material type, each cell
	/// showing the count the user has; the character tab lists the fellows.
	[Fact]
	public void LibraryListsMaterialsAndCharacters()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.material, 30001, 3);
			server.Give(RewardType.fellow, 1101, 1);
			Play.Enter("Library", typeof(LibraryLogic));

			var user = LDHandler.Inst.m_PlayUser;
			Click("tapButtons/tab1");
			Engine.Step();
			Assert.False(Play.At<Transform>("libraryEquipObject").gameObject.activeSelf);
			for (int type = (int)MaterialType.metal; type <= (int)MaterialType.magic; type++)
			{
				int[] ids = Datatable.Inst.dtItemMaterial.Where(m => m.Value.type == type).Select(m => m.Key).ToArray();
				var cells = Play.At<Transform>("libraryMaterialObject/list" + (type - 1) + "/contentsRectTransform").GetComponentsInChildren<LibrarySmallCell>(true);
				Assert.Equal(ids.OrderBy(id => id).Select(id => user.Materials.ContainsKey(id) ? user.Materials[id].count.ToString() : ""),
					cells.Select(c => c.transform.Find("materialCountText").GetComponent<Text>().text));
			}

			Click("tapButtons/tab2");
			Engine.Step();
			int fellows = Datatable.Inst.dtUnit.Values.Count(u => u.unitType == 2);
			int owned = user.Units.Keys.Count(id => Datatable.Inst.dtUnit[id].unitType == 2);
			Transform box = Play.At<Transform>("libraryCharObjects/scrollView/contentsRectTransform").GetChild(0);
			Assert.Equal(fellows, box.GetComponentsInChildren<LibrarySmallCell>().Length);
			Assert.Equal(owned + "/" + fellows, box.Find("countText").GetComponent<Text>().text);
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}

	/// The library's small cell of an id (a recipe, a material, a unit) in the open tab.
	static void TapCell(int id)
	{
		UnityEngine.Object.FindObjectsOfType<LibrarySmallCell>().First(c => c.gameObject.activeInHierarchy
			&& (int)typeof(LibrarySmallCell).GetField("_id", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c) == id).GetComponent<Button>().OnPointerClick(null);
		Engine.Step();
	}

	/// A fellow's cell opens the character popup: its top box, its skills on the stat tab, then
	/// its stories in order on the story tab, at the level that opens all three; close hides it.
	[Fact]
	public void LibraryCharacterPopupShowsStatsAndStory()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.fellow, 1101, 1);
			foreach (dynamic c in server.Account().characters.Values)	// Mira at the level that opens her third story
				if (c.dtCharacterId == 1101)
					server.Account().jobs[c.jobId].level = __Datatable.GameSettingEx.Inst.LibraryOpenCharacterStory3;
			Play.Enter("Library", typeof(LibraryLogic));
			Click("tapButtons/tab2");
			TapCell(11);
			var mira = LDHandler.Inst.m_PlayUser.Units[11].CharacterInformation;
			Assert.Equal(mira.UnitName, TextOf("charInfoPopup/topBox/charNameText"));
			Assert.NotEmpty(Play.At<Transform>("charInfoPopup/statObject/scrollView/contentsRectTransform").GetComponentsInChildren<LibrarySkillCell>());
			Play.At<Button>("charInfoPopup/storyButton").OnPointerClick(null);
			Assert.Equal(Datatable.Inst.dtCharacter[1101].story_0, TextOf("charInfoPopup/storyObject/storyText1"));
			Assert.Equal(Datatable.Inst.dtCharacter[1101].story_1, TextOf("charInfoPopup/storyObject/storyText2"));
			Assert.Equal(Datatable.Inst.dtCharacter[1101].story_2, TextOf("charInfoPopup/storyObject/storyText3"));
			Play.At<Button>("charInfoPopup/closeButton").OnPointerClick(null);
			Assert.False(Play.At<Transform>("libraryCharObjects/charInfoPopup").gameObject.activeSelf);
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}

	/// A material's cell lists the dungeons that drop it; a recipe's popup's make button opens the
	/// atelier on that recipe.
	[Fact]
	public void LibraryMaterialListsItsDungeonsAndARecipesMakeOpensTheAtelier()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.recipe, 40001, 1);
			Play.Enter("Library", typeof(LibraryLogic));
			Click("tapButtons/tab1");
			TapCell(30001);
			Assert.Equal(Datatable.Inst.dtDungeon[110101].name, TextOf("materialDungeonInfoPopup/spot0/dungeonNameText"));
			Assert.Equal(Datatable.Inst.dtDungeon[110102].name, TextOf("materialDungeonInfoPopup/spot1/dungeonNameText"));
			Assert.False(Play.At<Transform>("materialDungeonInfoPopup/spot2").gameObject.activeSelf);
			Play.At<Button>("materialDungeonInfoPopup/closeButton").OnPointerClick(null);

			Click("tapButtons/tab0");
			TapCell(40001);
			Engine.RegisterScene("Atelier", typeof(AtelierLogic));
			Play.At<Button>("libraryEquipPopup/makeButton").OnPointerClick(null);
			string name = Datatable.Inst.dtItemEquip[Datatable.Inst.dtItemRecipe[40001].craftItemId].itemName;
			Assert.True(Play.Wait(() => Play.Find<AtelierLogic>() != null && TextOf("craft/recipeInfo/nameText") == name));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}

	/// Home's inventory button opens the inventory on its equipment page, which lists the user's equipment by
	/// name; its materials page lists the materials held with their counts.
	[Fact]
	public void HomeInventoryListsTheUsersItems()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.equip, 10004, 1);
			server.Give(RewardType.material, 30001, 3);
			GameDataManager.inst.isCheckedLogin = true; // no daily login check, whose answer would come to the inventory
			Play.Enter("Home", typeof(HomeLogic));
			Engine.RegisterScene("Inventory", typeof(InventoryLogic));

			Play.Tap("MainButtons/Inventory");
			Engine.Step();
			var user = LDHandler.Inst.m_PlayUser;
			var held = user.Equipments.Values.Concat(user.EquipmentsSet.Values).Select(e => e.dtData.itemName).ToArray();
			Assert.Equal(2, held.Length);
			Assert.Equal(held, Play.At<Transform>("inventoryUI/equipment").GetComponentsInChildren<EquipmentItemCell>().Select(c => c.transform.Find("m_ItemNameText").GetComponent<Text>().text));

			Play.Tap("inventoryUI/tapButtons/materialPage");
			var cell = Play.At<InventoryMaterialCell>("inventoryUI/materials/InventoryMaterialCell(Clone)");
			Assert.True(cell.gameObject.activeInHierarchy);
			Assert.Equal(Datatable.Inst.dtItemMaterial[30001].itemName + " 3", cell.transform.Find("m_ItemNameText").GetComponent<Text>().text + " " + cell.transform.Find("countText").GetComponent<Text>().text);
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}

	static LDHandler.User UserWith(params (string difficulty, int id)[] dungeons)
	{
		Play.LoadTables();
		var user = new LDHandler.User();
		foreach (var (difficulty, id) in dungeons)
			(difficulty == "easy" ? user.DungeonEasy : difficulty == "normal" ? user.DungeonNormal : user.DungeonHard).UpdateValue(id, new System.Collections.Hashtable { { "id", id } });
		return user;
	}

	/// FindLastDungeon (the world map opens on it): the furthest dungeon of the highest difficulty reached.
	[Fact]
	public void LastDungeonIsTheFurthestOfTheHighestDifficulty()
	{
		Assert.Null(UserWith().FindLastDungeon());
		Assert.Equal(110103, UserWith(("easy", 110101), ("easy", 110103), ("easy", 110102)).FindLastDungeon().id);
		Assert.Equal(120101, UserWith(("easy", 110203), ("normal", 120101)).FindLastDungeon().id);
	}
}
