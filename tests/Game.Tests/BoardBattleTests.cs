using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// The dungeon board and the battle, played by the program's own rules over the engine stand-in.
[Collection("engine")]
public class BoardBattleTests
{
	/// A dice value of 4: PathFinder lists the routes of four steps from the player's tile on a
	/// board of the tables, and the player's actor walks one of them tile by tile to its end.
	[Fact]
	public void DiceValueMovesThePlayerAlongPathFindersRouteToItsEnd()
	{
		Engine.Reset();
		Play.LoadTables();
		BoardManager board = BoardManager.inst;
		board.Cleanup();
		_Datatable.Dungeon dungeon = Datatable.Inst.dtDungeon.Values.First();
		board.MakeBoard(Datatable.Inst.dtDungeonTile[dungeon.tileId]);
		board.pathFinder.Init(board);

		const int dice = 4;
		Point start = Enumerable.Range(0, board.height).SelectMany(y => Enumerable.Range(0, board.width).Select(x => new Point(x, y)))
			.First(p => board.boardAt(p.x, p.y) > 0);
		var routes = new List<Node>();
		board.pathFinder.SearchTile(new Node(null, start.x, start.y), dice, routes);
		Assert.NotEmpty(routes);
		List<Point> path = board.pathFinder.GetPathFromNode(routes[routes.Count - 1]);
		Assert.Equal(dice + 1, path.Count);

		LDHandler.CharacterInfo character = Singleton<ObjectFactory>.Instance.CreateDefaultCharacterInfo(Datatable.Inst.dtCharacter.Keys.First(), 1);
		PlayerBoardActor player = Singleton<ObjectFactory>.Instance.CreateSpineActor<PlayerBoardActor>(character);
		player.CharactorInfo = character;
		var prop = new PropProperty(0, null) { eventType = DgEvent.player, x = start.x, y = start.y };
		player.SetPropData(prop);

		var landed = new List<Point>();
		player.MoveObject(path, (step, mover, route) =>
		{
			landed.Add(new Point(mover.GetPorpProperty().x, mover.GetPorpProperty().y));
			return null;
		});
		Assert.True(Engine.RunUntil(() => landed.Count == dice, 600));
		Engine.Run(2);

		Assert.Equal(path.Skip(1), landed);
		Assert.All(landed, p => Assert.True(board.boardAt(p.x, p.y) > 0));
		Point end = path[dice];
		Assert.Equal(end, new Point(prop.x, prop.y));
		Assert.Equal(TileObject.GetTile3DPos(end.x, end.y), player.transform.localPosition);
		board.Cleanup();
	}

	/// 1-1's layout (DungeonTile 1) leaves no tile where a roll of 1 to 8 offers no tile to move to.
	[Fact]
	public void OnTheFirstLayoutEveryRollOffersATileFromEveryTile()
	{
		Engine.Reset();
		Play.LoadTables();
		BoardManager board = BoardManager.inst;
		board.Cleanup();
		board.MakeBoard(Datatable.Inst.dtDungeonTile[1]);
		board.pathFinder.Init(board);
		for (int y = 0; y < board.height; y++)
			for (int x = 0; x < board.width; x++)
			{
				if (board.boardAt(x, y) <= 0) continue;
				for (int dice = 1; dice <= 8; dice++)
				{
					var routes = new List<Node>();
					board.pathFinder.SearchTile(new Node(null, x, y), dice, routes);
					Assert.True(routes.Count > 0, $"no tile for {dice} from ({x}, {y})");
				}
			}
		board.Cleanup();
	}

	static LDMember MakeMember(int characterId, int level, int position)
	{
		var info = new LDHandler.CharacterInfo();
		info.dtCharacterId = characterId;
		info.unitId = Datatable.Inst.dtCharacter[characterId].unitId;
		info.weaponItemEquipId = info.MyJob.dtJob.defaultWeaponId;
		info.totalExp = Datatable.Inst.dtJobEXP.GetTotalExp(info.MyJob.dtJob.expId, level);
		info.level = level;
		info.MyJob.grade = 1;
		return new LDMember(info) { m_PositionIndex = position };
	}

	/// A party of six level-20 characters of the tables against the first wave of a dungeon
	/// battle of the tables: BattleLogic runs turns (BattleManager's targets, CombatActor's
	/// skills and damage) until one side is down, and the result names the side left standing. Each
	/// normal attack is followed by a bonus attack, which finds no target once the last foe is down.
	/// A heal's target is the ally lowest on HP.
	[Fact]
	public void PartyFightsTheMonstersOfABattleToTheEnd()
	{
		Engine.Reset();
		Play.LoadTables();
		LDHandler.Inst.m_PvpEnemyUser = null;
		TutorialManager.inst.CurrentTutorialId = TutorialManager.inst.EndTutorialId; // a player past the tutorial
		BoardManager.inst.Cleanup();
		BattleManager.inst.m_BattleResult = BattleLogic.BATTLE_RESULT.None;
		BattleManager.inst.BattleState = BATTLE_STATE.READY;

		_Datatable.DungeonBattle battle = Datatable.Inst.dtDungeonBattle.Values.First(b => b.wave == 1);
		int[] monsters = { battle.monster_0, battle.monster_1, battle.monster_2, battle.monster_3, battle.monster_4, battle.monster_5 };
		int[] levels = { battle.level_0, battle.level_1, battle.level_2, battle.level_3, battle.level_4, battle.level_5 };
		_Datatable.DungeonEvent battleEvent = Datatable.Inst.dtDungeonEvent.Values.First(e => e.type == (int)DgEvent.battle);
		var wave = new PropertyMonsterWaveData(battleEvent.uid, 1, 1, DgEvent.battle, battleEvent);
		wave.m_Wave.Add(new MonsterGroupRewards(battle.uid, monsters, monsters.Select(_ => new List<string>()).ToList(), levels));
		BattleManager.inst.BattlePropProperty = new PropProperty(battleEvent.uid, wave);
		BoardManager.inst.m_Dungeon = Datatable.Inst.dtDungeon[battle.group];

		int[] party = Datatable.Inst.dtUnit.Values.Where(u => u.unitType == (int)UnitType.USER || u.unitType == 2) // the user's and the fellows' units, not the monsters'
			.Select(u => u.defaultCharacterId)
			.Where(id => Datatable.Inst.dtCharacter.ContainsKey(id)).Take(6).ToArray();
		BoardManager.inst.memberList = party.Select((id, i) => MakeMember(id, 20, i)).ToList();

		// The battle scene's own objects besides its logic: the PvP timer that damage reads.
		new GameObject("PvpTimer").AddComponent<PvpTimer>();
		float bonusMin = __Datatable.GameSettingEx.Inst.BattleBonusAttackRateMin;
		__Datatable.GameSettingEx.Inst.BattleBonusAttackRateMin = 1f;
		Play.Load("Battle", typeof(BattleLogic));
		try
		{
			// A heal (skill 103, whose first action heals) finds no ally while all are above the heal rate,
			// then the ally lowest on HP of those at or below it.
			var heal = new SimulationActiveSkill { skillId = 103, level = 1 };
			List<LDMember> allies = BattleManager.inst.MemberList.Where(m => m != null).ToList();
			allies.ForEach(m => m.CurrentHp = m.MaxHp);
			Assert.Null(BattleManager.inst.FindSkillTarget(heal, allies[0]));
			allies[1].CurrentHp = allies[1].MaxHp / 2;
			allies[2].CurrentHp = allies[2].MaxHp / 4;
			Assert.Same(allies[2], BattleManager.inst.FindSkillTarget(heal, allies[0]));
			allies.ForEach(m => m.CurrentHp = m.MaxHp);

			Assert.True(Engine.RunUntil(() => BattleManager.inst.m_BattleResult != BattleLogic.BATTLE_RESULT.None, 30000));

			List<LDMember> members = BattleManager.inst.MemberList.Where(m => m != null).ToList();
			List<LDMember> enemies = BattleManager.inst.m_EnemyList.Where(m => m != null).ToList();
			Assert.Equal(monsters.Count(id => id != 0), enemies.Count);
			Assert.All(enemies, m => Assert.False(m.isLive));
			Assert.Contains(members, m => m.isLive);
			Assert.Equal(BattleLogic.BATTLE_RESULT.BattleWin, BattleManager.inst.m_BattleResult);
			Assert.Equal(0, Engine.ExceptionCount);
		}
		finally
		{
			__Datatable.GameSettingEx.Inst.BattleBonusAttackRateMin = bonusMin;
			BoardManager.inst.Cleanup();
			BattleManager.inst.m_BattleResult = BattleLogic.BATTLE_RESULT.None;
		}
	}

	const string Map = "worldMapContainerObj/worldMapObj/";

	/// The user, past the tutorial, takes a dungeon of the world map's first area alone (as
	/// WorldInventoryLibraryTests does): the entry's events become the Board's props.
	static void EnterBoard(int no)
	{
		Play.Enter("World", typeof(WorldLogic));
		Engine.RegisterScene("Board", typeof(BoardLogic));
		Engine.RegisterScene("Battle", typeof(BattleLogic));
		Play.Tap(Map + "Dungeon" + no);
		Play.Tap(Map + "rewardInfoPopup/normalButton");
		Play.Tap(Map + "dungeonInfoPopup/readyButton");
		Play.Tap(Map + "friendChoicePopup/startButton");
		Assert.True(Play.Wait(() => SceneManager.GetActiveScene().name == "Board" && BoardManager.inst.BoardState == BoardState.PLAYER_TURN_BEFORE_DICE));
	}

	/// The server opens the next dungeon to the user, as clearing the one before does.
	static void Reach(Play.Server server, int dungeonId)
	{
		dynamic account = server.Account();
		lock (server.Game)
		{
			dynamic hists = account.dungeons["easy"];
			dynamic hist = System.Activator.CreateInstance(((object)hists).GetType().GetGenericArguments()[1]);
			hist.id = dungeonId;
			hists[dungeonId] = hist;
		}
	}

	/// Fights the prop's battle in the Battle scene with Auto switched on; gives whether the party
	/// and the monsters used skills, and the side left standing.
	static BattleLogic.BATTLE_RESULT Fight(PropProperty prop, HashSet<bool> skillUsers)
	{
		BattleManager.inst.BattlePropProperty = prop;
		BattleManager.inst.m_BattleResult = BattleLogic.BATTLE_RESULT.None;
		BattleManager.inst.BattleState = BATTLE_STATE.READY;
		Play.Load("Battle", typeof(BattleLogic));
		Toggle auto = Play.At<Toggle>("AutoToggle");
		if (!auto.isOn)
			auto.OnPointerClick(null);
		Assert.True(BattleManager.inst.AutoMode);
		Assert.True(Engine.RunUntil(() => BattleManager.inst.BattleState == BATTLE_STATE.START, 3000));
		foreach (LDMember m in BattleManager.inst.MemberList.Concat(BattleManager.inst.m_EnemyList).Where(m => m != null))
		{
			bool enemy = m.IsEnemy;
			m.m_MemberActor.OnUseSkill += skill => skillUsers.Add(enemy);
		}
		Assert.True(Engine.RunUntil(() => BattleManager.inst.m_BattleResult != BattleLogic.BATTLE_RESULT.None, 60000));
		return BattleManager.inst.m_BattleResult;
	}

	/// A new user alone (one level-1 character) takes 1-1 as the tutorial does: its first battle,
	/// then the boss. Each battle is one wave of the board ("1/1"), the boss found at its slot;
	/// the fighters carry their skills (the character its job's set skills, the boss its job row's)
	/// and, on Auto, both sides use them, and the party wins both.
	[Fact]
	public void NewUserWinsTheFirstDungeonsBattleAndBossWithSkillsOnBothSides()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			EnterBoard(1);
			List<PropProperty> props = BoardManager.inst.m_PropList;
			PropProperty battle = props.First(p => p.eventType == DgEvent.battle), boss = props.Single(p => p.eventType == DgEvent.boss);
			var used = new HashSet<bool>();
			try
			{
				Assert.Equal(BattleLogic.BATTLE_RESULT.BattleWin, Fight(battle, used));
				Assert.True(Play.Wait(() => SceneManager.GetActiveScene().name == "Board" && BoardManager.inst.BoardState == BoardState.PLAYER_TURN_BEFORE_DICE));
				Assert.Equal(BattleLogic.BATTLE_RESULT.BattleWin, Fight(boss, used));
				Assert.Equal("1/1", Play.At<Text>("waveText").text);
				LDMember bossMember = BattleManager.inst.m_EnemyList[Datatable.Inst.dtDungeonBattle[boss.dungeonBattleUid].bossPos];
				Assert.Equal(Datatable.Inst.dtDungeon[110101].bossCharacterId, bossMember.CharacterInformation.dtCharacterId);
				Assert.Equal(bossMember.CharacterInformation.UnitName, Play.At<Text>("bossNameText").text);
				LDMember hero = BattleManager.inst.MemberList.First(m => m != null);
				Assert.Equal(hero.CharacterInformation.MyJob.GetEquipSkills(), hero.m_MemberActor.GameSkills.Select(g => (SimulationActiveSkill)g.SimulationSkill));
				Assert.Single(bossMember.m_MemberActor.GameSkills);
				Assert.Equal(new HashSet<bool> { false, true }, used);
				Assert.True(Play.Wait(() => Play.Find<MenuSelect>() != null)); // the board's clear
				Assert.Equal(0, Engine.ExceptionCount); // no turn is played after the result: the scene hidden stops the battle
			}
			finally
			{
				BoardManager.inst.Cleanup();
				BattleManager.inst.m_BattleResult = BattleLogic.BATTLE_RESULT.None;
			}
		}
	}

	/// 1-2's board holds a prop of each kind the tables give (start, its two battles, gold,
	/// material, box, heal, card, trap, boss); its box starts the box quest, whose panel shows;
	/// a roll of 3 and a tap on the box's tile take the player onto the box: the box is counted
	/// and the quest is done.
	[Fact]
	public void SecondDungeonsBoardHoldsItsPropsAndTheBoxMetFulfilsTheBoxQuest()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			Reach(server, 110102);
			EnterBoard(2);
			try
			{
				List<DgEvent> kinds = BoardManager.inst.m_PropList.Select(p => p.eventType).ToList();
				Assert.Equal(2, kinds.Count(k => k == DgEvent.battle));
				Assert.Subset(new HashSet<DgEvent>(kinds), new HashSet<DgEvent> { DgEvent.start, DgEvent.gold, DgEvent.material, DgEvent.box, DgEvent.heal, DgEvent.card, DgEvent.trap, DgEvent.boss });
				BoardQuestPanel panel = Play.At<BoardQuestPanel>("boardUI/m_BoardQuestPanel");
				Assert.True(panel.gameObject.activeSelf);
				Assert.Equal(1, BoardManager.inst.boardQuest.goalVal);

				PropProperty box = BoardManager.inst.m_PropList.Single(p => p.eventType == DgEvent.box);
				BoardLogic.mThis.SetDiceNum(3);
				Engine.Run(30);
				Play.At<Button>("TileObject (" + box.x + ", " + box.y + ")/m_MoveableObject").OnPointerClick(null);
				Assert.True(Engine.RunUntil(() => BoardManager.inst.BoardGetBox == 1, 1000));
				Engine.Run(30);
				Assert.Equal(1, BoardManager.inst.boardQuest.currentVal);
				Assert.Equal("1/1", panel.transform.Find("progressText").GetComponent<Text>().text);
				Assert.Equal(0, Engine.ExceptionCount);
			}
			finally
			{
				BoardManager.inst.Cleanup();
			}
		}
	}

	/// 1-1 cleared (the board's clear, as its boss falls): the result's details show the clear's
	/// exp, the exp the server paid (rewards.exp, as the summary reads it too).
	[Fact]
	public void ClearsResultDetailsShowItsExp()
	{
		using (new Play.Server())
		{
			Play.NewUser();
			EnterBoard(1);
			int exp = LDHandler.Inst.m_PlayUser.totalExp;
			try
			{
				BoardLogic.mThis.ChangeState(BoardState.BOARD_CLEAR);
				Assert.True(Play.Wait(() => Play.Find<MenuSelect>() != null && Play.Find<MenuSelect>().RewardDetailBtn.isActiveAndEnabled));
				int paid = LDHandler.Inst.m_PlayUser.totalExp - exp;
				Assert.True(paid > 0);
				Play.Find<MenuSelect>().RewardDetailBtn.OnPointerClick(null);
				RewardDetailInfo details = Play.Find<RewardDetailInfo>();
				Assert.True(details.isActiveAndEnabled);
				Assert.StartsWith(Datatable.Inst.dtUIText.GetML(TextConst.ENUM_REWARDTYPE_EXP) + " " + paid + "\n", details.transform.Find("rewardText").GetComponent<Text>().text);
			}
			finally
			{
				BoardManager.inst.Cleanup();
			}
		}
	}
}
