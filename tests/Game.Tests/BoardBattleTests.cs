using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The dungeon board and the battle, played by the program's own rules over the engine stand-in.
    [Collection("engine")]
    public class BoardBattleTests
    {
        /// The skill panel prefab holds two skill slots; its arrays get two children each, as the prefab file would.
        static void GiveTwoSlots(SkillSetPanel panel)
        {
            foreach (var f in typeof(SkillSetPanel).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
            {
                if (!f.FieldType.IsArray) continue;
                System.Type e = f.FieldType.GetElementType();
                System.Array slots = System.Array.CreateInstance(e, 2);
                for (int i = 0; i < 2; i++)
                {
                    var child = new GameObject(f.Name + i);
                    child.transform.SetParent(panel.transform, false);
                    slots.SetValue(e == typeof(GameObject) ? (object)child : child.AddComponent(e), i);
                }
                f.SetValue(panel, slots);
            }
        }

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
        /// skills and damage) until one side is down, and the result names the side left standing.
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
            GiveTwoSlots(Resources.Load<GameObject>(Strings.Path.SkillPanel).GetComponent<SkillSetPanel>());
            Play.Load("Battle", typeof(BattleLogic));
            try
            {
                Assert.True(Engine.RunUntil(() => BattleManager.inst.m_BattleResult != BattleLogic.BATTLE_RESULT.None, 30000));

                List<LDMember> members = BattleManager.inst.MemberList.Where(m => m != null).ToList();
                List<LDMember> enemies = BattleManager.inst.m_EnemyList.Where(m => m != null).ToList();
                Assert.Equal(monsters.Count(id => id != 0), enemies.Count);
                Assert.All(enemies, m => Assert.False(m.isLive));
                Assert.Contains(members, m => m.isLive);
                Assert.Equal(BattleLogic.BATTLE_RESULT.BattleWin, BattleManager.inst.m_BattleResult);
            }
            finally
            {
                BoardManager.inst.Cleanup();
                BattleManager.inst.m_BattleResult = BattleLogic.BATTLE_RESULT.None;
            }
        }
    }
}
