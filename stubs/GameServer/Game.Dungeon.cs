// Part of the game-server stand-in (a console program standing in for the game's server): dungeons, the board's layout and the clear.
using System;
using System.Collections.Generic;
using System.Linq;
using D = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer
{
	// Dungeons: entry lays out the board's events, clear checks the run and pays it out.
	public partial class Game
	{
		static readonly string[] s_Ranks = { "", "F", "C", "B", "A", "S" };

		/// <summary>
		/// The board events of a dungeon (the "dungeonEvent" that BoardManager reads), keyed by
		/// DungeonEvent uid, so each DungeonEvent row is one prop of the board: on the walkable tiles
		/// of the dungeon's DungeonTile (x, y 1-based), start on the first and the boss on the last;
		/// between them, spread evenly, one battle per battleType 1 DungeonBattle row of the dungeon
		/// (group = dungeon uid), each on its own battle row of DungeonEvent, then gold and material;
		/// then a box, a heal, a card and a trap on the free tiles, while the props take at most half
		/// of the tiles. The client's battle fights the first wave it is given and counts the rest, so
		/// each battle sends its one row, the boss the battleType 2 row: all six slots, 0 where empty,
		/// as the battle finds the boss at the row's bossPos slot.
		/// </summary>
		D Layout(Row dungeon)
		{
			var tileRow = T.Find("DungeonTile", dungeon.I("tileId"));
			var cells = new List<int[]>();
			var rows = tileRow == null ? null : Json.Read(tileRow.S("tiles")) as List<object>;
			for (int y = 0; rows != null && y < rows.Count; y++)
			{
				var line = rows[y] as List<object> ?? new List<object>();
				for (int x = 0; x < line.Count; x++)
					if (Convert.ToInt32(line[x]) > 0) cells.Add(new[] { x + 1, y + 1 });
			}
			if (cells.Count == 0) cells.Add(new[] { 1, 1 });
			Func<DgEvent, List<Row>> of = type => T["DungeonEvent"].Where(x => x.I("type") == (int)type).ToList();
			var waves = T["DungeonBattle"].Where(b => b.I("group") == dungeon.I("uid")).ToList();
			var placed = new List<Tuple<Row, Row>>();
			Func<DgEvent[], IEnumerable<Tuple<Row, Row>>> firsts = types => types.SelectMany(t => of(t).Take(1)).Select(e => Tuple.Create(e, (Row)null));
			placed.AddRange(firsts(new[] { DgEvent.start }));
			placed.AddRange(of(DgEvent.battle).Zip(waves.Where(b => b.I("battleType") == 1), Tuple.Create));
			placed.AddRange(firsts(new[] { DgEvent.gold, DgEvent.material }));
			placed.AddRange(of(DgEvent.boss).Take(1).Zip(waves.Where(b => b.I("battleType") == 2), Tuple.Create));
			var at = new List<int[]>();
			for (int i = 0; i < placed.Count; i++)
				at.Add(cells[i == placed.Count - 1 ? cells.Count - 1 : i * (cells.Count - 1) / Math.Max(1, placed.Count - 1)]);
			var free = cells.Where(c => !at.Contains(c)).ToList();
			var extras = firsts(new[] { DgEvent.box, DgEvent.heal, DgEvent.card, DgEvent.trap }).Take(Math.Max(0, cells.Count / 2 - placed.Count)).ToList();
			for (int i = 0; i < extras.Count; i++)
			{
				placed.Add(extras[i]);
				at.Add(free[(2 * i + 1) * free.Count / (2 * extras.Count)]);
			}
			int level = Math.Max(1, dungeon.I("level")) * Math.Max(1, dungeon.I("no"));
			// "value": gold and heal amounts, boxes and materials counts, a trap's damage (added to HP)
			var values = new Dictionary<DgEvent, int> { { DgEvent.gold, 50 * level }, { DgEvent.material, 1 }, { DgEvent.box, 1 }, { DgEvent.heal, 20 * level }, { DgEvent.trap, -5 * level } };
			var board = new D();
			for (int i = 0; i < placed.Count; i++)
			{
				var e = placed[i].Item1;
				var type = (DgEvent)e.I("type");
				var ev = new D { { "type", type.ToString() }, { "x", at[i][0] }, { "y", at[i][1] } };
				if (values.ContainsKey(type)) ev["value"] = values[type];
				switch (type)
				{
					case DgEvent.battle:
					case DgEvent.boss:
						var w = placed[i].Item2;
						var slots = Enumerable.Range(0, 6).ToList();
						ev["monsters"] = new D { { w.S("uid"), slots.Select(s => w.I("monster_" + s)).ToList() } };
						ev["levels"] = new D { { w.S("uid"), slots.Select(s => w.I("level_" + s)).ToList() } };
						ev["rewards"] = new D { { w.S("uid"), slots.Select(s => new List<string>()).ToList() } };
						break;
					case DgEvent.card:	// value1: the gold, heal or box count of the card's kind
						var cards = T["DungeonEventCard"];
						var card = cards[(Math.Max(1, dungeon.I("no")) - 1) % cards.Count];
						var kind = (CardEvent)card.I("type") == CardEvent.gold ? DgEvent.gold : (CardEvent)card.I("type") == CardEvent.heal ? DgEvent.heal : DgEvent.box;
						ev["cardUid"] = card.I("uid");
						ev["value0"] = 0; ev["value1"] = values[kind]; ev["value2"] = 0;
						break;
					case DgEvent.material:
						var mat = T["ItemMaterial"].FirstOrDefault(m => m.Ints("dropDungeonList").Contains(dungeon.I("uid"))) ?? T["ItemMaterial"].FirstOrDefault();
						ev["itemId"] = mat == null ? 0 : mat.I("itemId");
						break;
				}
				board[e.S("uid")] = ev;
			}
			return board;
		}

		D Enter(Req r, D d, Row dungeon, string kind)
		{
			User u = U(r);
			SpendEnergy(u, dungeon.I("enterCost"));
			var entry = new Entry { entryNumber = m_NextEntry++, dungeonId = dungeon.I("uid"), kind = kind, events = Layout(dungeon) };
			r.a.entry = entry;
			Progress(r.a, d, AchievementObject.dungeontry, entry.dungeonId, 1);
			d["User"] = u;
			return new D { { "entryNumber", entry.entryNumber }, { "dungeonId", entry.dungeonId }, { "jammingDungeonEnter", 0.0 }, { "jammingDungeonKeeper", 0.0 }, { "dungeonEvent", entry.events } };
		}

		void entryDungeon(Req r, D d)
		{
			var dungeon = T.Find("Dungeon", r.Int("dungeonId"));
			Check(dungeon != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			DungeonHist hist;
			Check(r.a.dungeons[Difficulty(dungeon.I("level"))].TryGetValue(dungeon.I("uid"), out hist), NET_ERROR_CODE.LOCKED_DUNGEON);
			d["EntryDungeon"] = Enter(r, d, dungeon, "normal");
			hist.tryCount++;
		}

		void getDungeonPartner(Req r, D d)
		{
			long uid = r.Long("uidFriend");
			Account f = FindAccount(uid);
			Check(f != null && f.user != null && r.a.friends.ContainsKey(uid), NET_ERROR_CODE.NOT_FOUND_FRIEND);
			long at;
			Check(!r.a.partnerAt.TryGetValue(uid, out at) || DateTimeOffset.FromUnixTimeMilliseconds(at).UtcDateTime.Date < DateTime.UtcNow.Date, NET_ERROR_CODE.ALREADY_RECEIVED);
			r.a.partnerAt[uid] = Now;
			PutPlayer(f, d);
			Progress(r.a, d, AchievementObject.friendwithdungeon, 0, 1);
			d["FriendInfo"] = new D { { uid.ToString(), FriendInfo(f, r.a.friends[uid], Now) } };
		}

		/// <summary>
		/// Checks the run's entry number, grades it by the share of its battles the player won
		/// (all: S, two thirds: A, a third: B, else C; a fail or give-up is F), pays the exp and
		/// gold (the exp in rewards.exp alone, as the result's readers take it: the board sets the user's exp from
		/// userInfo and then adds the bag), and gives the party's jobs their exp on a clear.
		/// </summary>
		D Clear(Req r, D d, string kind, Row dungeon)
		{
			User u = U(r);
			var data = r.Obj("dungeonData") as D;
			Check(data != null, NET_ERROR_CODE.INVALID_PARAMETER);
			var entry = r.a.entry;
			Check(entry != null && entry.kind == kind && entry.entryNumber == Convert.ToInt64(data["entryNumber"]) && entry.dungeonId == dungeon.I("uid"), NET_ERROR_CODE.NOT_ENTERED_DUNGEON);
			r.a.entry = null;
			string clearType = Convert.ToString(data.ContainsKey("clearType") ? data["clearType"] : "");
			bool clear = clearType != "fail" && clearType != "giveup";
			var hit = (data.ContainsKey("events") ? data["events"] as D : null) ?? new D();
			int battles = entry.events.Values.Count(e => IsBattle(e)), won = entry.events.Where(e => IsBattle(e.Value) && hit.ContainsKey(e.Key)).Count();
			int rank = !clear ? 1 : battles == 0 || won == battles ? 5 : won * 3 >= battles * 2 ? 4 : won * 3 >= battles ? 3 : 2;

			int oldExp = u.totalExp, oldLevel = u.level;
			var bag = new D();
			var box = new D();
			int exp = 0;
			if (clear)
			{
				exp = 10 * Math.Max(1, dungeon.I("level")) * (5 + dungeon.I("no"));
				AddUserExp(r.a, exp);
				long gold = 0;
				foreach (var e in entry.events.Where(x => hit.ContainsKey(x.Key)).Select(x => (D)x.Value))
				{
					if ((string)e["type"] == "gold") gold += Convert.ToInt64(e["value"]);
					if ((string)e["type"] == "material") Grant(r.a, box, RewardType.material, Convert.ToInt32(e["itemId"]), Convert.ToInt32(e["value"]));
					if ((string)e["type"] == "box") GrantDungeonInfo(r.a, box, entry.dungeonId, DungeonInfoType.rewardbox);
					if ((string)e["type"] == "rarebox") GrantDungeonInfo(r.a, box, entry.dungeonId, DungeonInfoType.rewardrarebox);
					if (IsBattle(e)) GrantDungeonInfo(r.a, box, entry.dungeonId, DungeonInfoType.rewardmonster);
				}
				GrantDungeonInfo(r.a, box, entry.dungeonId, DungeonInfoType.rewardrecipe);
				Grant(r.a, bag, RewardType.gold, 0, (int)(gold + 20 * rank));
				if (box.ContainsKey("fellow")) PutPlayer(r.a, d);	// the client reloads the characters a fellow brings
			}
			var jobOld = new D();
			var jobNew = new D();
			foreach (int unitId in u.partyList[u.usingPartyIndex].Where(x => x > 0))
			{
				Unit unit; Character c; Job job;
				if (!r.a.units.TryGetValue(unitId, out unit) || !r.a.characters.TryGetValue(unit.setCharacterId, out c) || !r.a.jobs.TryGetValue(c.jobId, out job)) continue;
				jobOld[job.id.ToString()] = new D { { "level", job.level }, { "totalExp", job.totalExp } };
				if (clear) AddJobExp(job, 5 * Math.Max(1, dungeon.I("level")) * (5 + dungeon.I("no")));
				jobNew[job.id.ToString()] = job;
			}
			if (clear)
			{
				Progress(r.a, d, AchievementObject.dungeonclear, dungeon.I("uid"), 1);
				Progress(r.a, d, AchievementObject.dungeonbattlewin, 0, won);
				if (kind == "weekly") QuestProgress(r.a, d, QuestObjectiveType.weeklydungeonclear, dungeon.I("uid"), 1, false);
			}
			foreach (var e in hit.Values.OfType<D>().Where(e => e.ContainsKey("monsters")))
				foreach (var killed in ((D)e["monsters"]).Values.OfType<List<object>>().SelectMany(x => x))
					QuestProgress(r.a, d, QuestObjectiveType.killcharacter, Convert.ToInt32(killed), 1, false);
			return new D {
				{ "dungeonId", dungeon.I("uid") }, { "clearType", clear ? "clear" : clearType }, { "currentGrade", s_Ranks[rank] },
				{ "rewards", new D { { "box", box }, { "bag", bag }, { "exp", exp }, { "rarebox", new List<object>() } } },
				{ "jobInfo", new D { { "old", jobOld }, { "new", jobNew } } },
				{ "userInfo", new D { { "oldExp", oldExp }, { "newExp", u.totalExp }, { "oldLevel", oldLevel }, { "newLevel", u.level }, { "newEnergy", u.energy } } },
				{ "passiveBonusRate", new D() } };
		}

		/// <summary>
		/// What a dungeon gives by the tables: one of each of its DungeonInfoList rows of that kind, the
		/// rows its info popup shows (rewardmonster for a battle won, rewardbox for a box opened,
		/// rewardrarebox for a rare box opened, rewardrecipe for the clear).
		/// </summary>
		void GrantDungeonInfo(Account a, D outDic, int dungeonId, DungeonInfoType kind)
		{
			foreach (var row in T["DungeonInfoList"].Where(x => x.I("dungeonId") == dungeonId && x.I("infoType") == (int)kind))
				Grant(a, outDic, (RewardType)row.I("rewardType"), row.I("id"), 1);
		}

		static bool IsBattle(object e) { var t = (string)((D)e)["type"]; return t == "battle" || t == "boss"; }

		static void Record(DungeonHist hist, D result)
		{
			if ((string)result["clearType"] != "clear") return;
			hist.clearCount++;
			hist.clearDate = Now;
			if (Array.IndexOf(s_Ranks, (string)result["currentGrade"]) > Array.IndexOf(s_Ranks, hist.grade ?? "")) hist.grade = (string)result["currentGrade"];
		}

		void clearDungeon(Req r, D d)
		{
			var dungeon = T.Find("Dungeon", Convert.ToInt32(((r.Obj("dungeonData") as D) ?? new D { { "dungeonId", 0 } })["dungeonId"]));
			Check(dungeon != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			var result = Clear(r, d, "normal", dungeon);
			var hists = r.a.dungeons[Difficulty(dungeon.I("level"))];
			var hist = hists[dungeon.I("uid")];
			Record(hist, result);
			var next = T.Find("Dungeon", dungeon.I("nextUid"));
			if ((string)result["clearType"] == "clear" && next != null && !r.a.dungeons[Difficulty(next.I("level"))].ContainsKey(next.I("uid")))
				r.a.dungeons[Difficulty(next.I("level"))][next.I("uid")] = new DungeonHist { id = next.I("uid") };
			result["dungeonGrade"] = hist;
			d["ClearDungeon"] = result;
			d["Dices"] = r.a.dices;
		}

		/// <summary>A sweep (time sand) pays a cleared S-rank dungeon without playing: one chronoglass and the entry energy a run.</summary>
		void useSweepingItem(Req r, D d)
		{
			User u = U(r);
			var dungeon = T.Find("Dungeon", r.Int("dungeonId"));
			Check(dungeon != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			DungeonHist hist;
			Check(r.a.dungeons[Difficulty(dungeon.I("level"))].TryGetValue(dungeon.I("uid"), out hist) && hist.grade == "S", NET_ERROR_CODE.LOCKED_DUNGEON);
			int runs = r.Str("useType") == "single" ? 1 : Setting("ChronoglassUseBundleCount", 10);
			Item glass;
			Check(r.a.useItems.TryGetValue(Setting("ChronoglassItemId", 0), out glass) && glass.count >= runs, NET_ERROR_CODE.NOT_ENOUGH_ITEM);
			SpendEnergy(u, dungeon.I("enterCost") * runs);
			glass.count -= runs;
			var basic = new D();
			var jobOld = new D();
			var jobNew = new D();
			var party = u.partyList[u.usingPartyIndex].Where(x => x > 0 && r.a.units.ContainsKey(x)).Select(x => r.a.jobs[r.a.characters[r.a.units[x].setCharacterId].jobId]).ToList();
			foreach (var job in party) jobOld[job.id.ToString()] = new D { { "level", job.level }, { "totalExp", job.totalExp } };
			for (int i = 0; i < runs; i++)
			{
				Grant(r.a, basic, RewardType.exp, 0, 10 * Math.Max(1, dungeon.I("level")) * (5 + dungeon.I("no")));
				Grant(r.a, basic, RewardType.gold, 0, 100);
				foreach (var job in party) AddJobExp(job, 5 * Math.Max(1, dungeon.I("level")) * (5 + dungeon.I("no")));
			}
			foreach (var job in party) jobNew[job.id.ToString()] = job;
			d["SweepingDungeon"] = new D { { "basicReward", basic }, { "bonusRewards", new D() }, { "jobInfo", new D { { "old", jobOld }, { "new", jobNew } } } };
			d["User"] = u;
			d["UseItems"] = r.a.useItems;
		}

		#region weekly and tower dungeons
		// The WeeklyDungeon row of today: weekId 0 is Sunday.
		static int DayOfWeek { get { return (int)DateTime.UtcNow.DayOfWeek; } }

		void getWeeklyDungeonInfo(Req r, D d)
		{
			U(r);
			d["DungeonWeeklyHists"] = Weekly(r.a);
			d["DungeonWeeklyInfo"] = new D { { "dayOfWeek", DayOfWeek }, { "nextResetTime", new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1)).ToUnixTimeMilliseconds() } };
		}

		/// <summary>Today's weekly hists: those of an earlier day are dropped, as the day's count starts again.</summary>
		Dictionary<int, DungeonHist> Weekly(Account a)
		{
			foreach (var old in a.weekly.Where(h => DateTimeOffset.FromUnixTimeMilliseconds(h.Value.clearDate).UtcDateTime.Date < DateTime.UtcNow.Date).ToList())
				a.weekly.Remove(old.Key);
			return a.weekly;
		}

		/// <summary>
		/// Only the dungeons of today's WeeklyDungeon row may be entered, while today's clears of them all
		/// stay under WeeklyDungeonLimit (the day dungeon screen shows the limit less those clears); its
		/// normal and hard ones only as the day dungeon's cards open them.
		/// </summary>
		void entryWeeklyDungeon(Req r, D d)
		{
			int id = r.Int("dungeonId");
			var week = T.Find("WeeklyDungeon", DayOfWeek);
			Check(week != null && (week.I("easyDungeonId") == id || week.I("normalDungeonId") == id || week.I("hardDungeonId") == id), NET_ERROR_CODE.LOCKED_DUNGEON);
			// Normal opens once the last easy dungeon (the highest uid of the level's rows, as the client finds it) is cleared, hard the last normal
			int below = week.I("normalDungeonId") == id ? 1 : week.I("hardDungeonId") == id ? 2 : 0;
			var last = T["Dungeon"].Where(x => x.I("level") == below).OrderBy(x => x.I("uid")).LastOrDefault();
			DungeonHist lastHist;
			Check(below == 0 || last != null && r.a.dungeons[Difficulty(below)].TryGetValue(last.I("uid"), out lastHist) && lastHist.clearCount > 0, NET_ERROR_CODE.LOCKED_DUNGEON);
			var dungeon = T.Find("Dungeon", id);
			Check(dungeon != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			Check(Weekly(r.a).Values.Sum(h => h.clearCount) < Setting("WeeklyDungeonLimit", 3), NET_ERROR_CODE.LOCKED_DUNGEON);
			DungeonHist hist;
			if (!r.a.weekly.TryGetValue(id, out hist))
				r.a.weekly[id] = hist = new DungeonHist { id = id };
			d["EntryWeeklyDungeon"] = Enter(r, d, dungeon, "weekly");
			hist.tryCount++;
			hist.clearDate = Now;
		}

		void clearWeeklyDungeon(Req r, D d)
		{
			var data = (r.Obj("dungeonData") as D) ?? new D { { "dungeonId", 0 } };
			var dungeon = T.Find("Dungeon", Convert.ToInt32(data["dungeonId"]));
			Check(dungeon != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			var result = Clear(r, d, "weekly", dungeon);
			Record(r.a.weekly[dungeon.I("uid")], result);
			d["ClearWeeklyDungeon"] = result;
			d["DungeonWeeklyHists"] = Weekly(r.a);
			d["Dices"] = r.a.dices;
		}

		readonly Dictionary<long, D> m_Tower = new Dictionary<long, D>();

		void getTowerDungeonInfo(Req r, D d)
		{
			U(r);
			D hist;
			d["DungeonTowerHists"] = m_Tower.TryGetValue(r.a.uid, out hist) ? hist : new D();
			var friends = new D();
			foreach (var f in r.a.friends.Keys)
				if (m_Tower.TryGetValue(f, out hist))
				{
					var info = FriendInfo(FindAccount(f));
					info["towerId"] = hist["towerId"];
					friends[f.ToString()] = info;
				}
			d["DungeonTowerFriendPos"] = friends;
		}

		/// <summary>Clears a tower floor (the board of the floor's dungeon); a clear records the floor as the player's tower hist.</summary>
		void clearTowerDungeon(Req r, D d)
		{
			var data = (r.Obj("dungeonData") as D) ?? new D();
			var tower = T.Find("TowerDungeon", data.ContainsKey("towerId") ? data["towerId"] : 0);
			Check(tower != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			var dungeon = T.Find("Dungeon", tower.I("dungeonId"));
			Check(dungeon != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			if (r.a.entry == null || r.a.entry.kind != "tower")
				r.a.entry = new Entry { entryNumber = Convert.ToInt64(data.ContainsKey("entryNumber") ? data["entryNumber"] : 0), dungeonId = dungeon.I("uid"), kind = "tower", events = Layout(dungeon) };
			var result = Clear(r, d, "tower", dungeon);
			if ((string)result["clearType"] == "clear")
				m_Tower[r.a.uid] = new D { { "id", dungeon.I("uid") }, { "towerId", tower.I("towerId") }, { "clearCount", 1 }, { "clearDate", Now }, { "grade", result["currentGrade"] } };
			d["ClearTowerDungeon"] = result;
			D hist;
			d["DungeonTowerHists"] = m_Tower.TryGetValue(r.a.uid, out hist) ? hist : new D();
		}

		void useTicketItem(Req r, D d)
		{
			U(r);
			Item ticket;
			Check(r.a.useItems.TryGetValue(r.Int("ticketId"), out ticket) && ticket.count > 0, NET_ERROR_CODE.NOT_ENOUGH_ITEM);
			ticket.count--;
			d["UseItems"] = r.a.useItems;
		}
		#endregion
	}
}
