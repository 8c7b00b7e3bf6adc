// Part of the game-server stand-in (a console program standing in for the game's server): the commands' dispatch, accounts, sign-up and login.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using D = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer
{
	public class GameError : Exception
	{
		public readonly NET_ERROR_CODE Code;
		public GameError(NET_ERROR_CODE code) : base(code.ToString()) { Code = code; }
	}

	/// <summary>A request's parameters and the account that sent it.</summary>
	public class Req
	{
		public D p;
		public Account a;
		public object Obj(string k) { object v; return p != null && p.TryGetValue(k, out v) ? v : null; }
		public bool Has(string k) { return Obj(k) != null; }
		public string Str(string k) { return Convert.ToString(Obj(k), CultureInfo.InvariantCulture) ?? string.Empty; }
		public long Long(string k)
		{
			object v = Obj(k);
			long n;
			if (v is long || v is double) return Convert.ToInt64(v);
			if (v is string && long.TryParse((string)v, out n)) return n;
			throw new GameError(NET_ERROR_CODE.INVALID_PARAMETER);
		}
		public int Int(string k) { return (int)Long(k); }
		public List<object> List(string k) { var l = Obj(k) as List<object>; if (l == null) throw new GameError(NET_ERROR_CODE.INVALID_PARAMETER); return l; }
	}

	/// <summary>
	/// The in-memory game: accounts and their players, changed by the commands. Each command is a
	/// method named after its REQ_CMDS member; it reads the request, checks it (throwing the
	/// NET_ERROR_CODE the client expects), changes the state and fills the answer's data.
	/// </summary>
	public partial class Game
	{
		readonly Tables T;
		readonly Dictionary<long, Account> m_Accounts = new Dictionary<long, Account>();
		readonly List<FriendRequest> m_Requests = new List<FriendRequest>();
		readonly Random m_Random = new Random(7);
		long m_NextUid = 100001;
		long m_NextEntry = 1;
		D m_Data;	// the answer being made, for the notices that progress adds

		static readonly HashSet<REQ_CMDS> s_Open = new HashSet<REQ_CMDS> { REQ_CMDS.version, REQ_CMDS.signup, REQ_CMDS.login, REQ_CMDS.checkTesterUser };

		public Game(Tables tables) { T = tables; }

		public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }
		static void Fail(NET_ERROR_CODE code) { throw new GameError(code); }
		static void Check(bool ok, NET_ERROR_CODE code) { if (!ok) throw new GameError(code); }

		public Account FindAccount(long uid) { Account a; m_Accounts.TryGetValue(uid, out a); return a; }

		public D Handle(string cmdName, string body)
		{
			var answer = new D();
			try
			{
				REQ_CMDS cmd;
				MethodInfo m = null;
				if (Enum.TryParse(cmdName, out cmd))
					m = GetType().GetMethod(cmdName, BindingFlags.NonPublic | BindingFlags.Instance);
				Check(m != null, NET_ERROR_CODE.UNKNOWN_COMMAND);
				D root = null;
				try { root = Json.Read(body) as D; } catch (Exception) { }
				Check(root != null, NET_ERROR_CODE.INVALID_PACKET);
				var r = new Req { p = root.ContainsKey("params") ? root["params"] as D : new D() };
				if (!s_Open.Contains(cmd))
				{
					r.a = FindAccount(root.ContainsKey("uidUser") ? Convert.ToInt64(root["uidUser"]) : 0);
					Check(r.a != null && r.a.token != null && r.a.token == Convert.ToString(root["token"]), NET_ERROR_CODE.DONT_MATCH_TOKEN);
					if (r.a.user != null) Regen(r.a.user);
				}
				var data = m_Data = new D();
				try { m.Invoke(this, new object[] { r, data }); }
				catch (TargetInvocationException e) { throw e.InnerException; }
				// a request's tutorialSeq is the step that the tutorial saves with it (a craft's 9011, a party's 800);
				// a skill level-up's is a sub-tutorial's id
				int seq = r.Has("tutorialSeq") ? r.Int("tutorialSeq") : 0;
				if (seq > 0 && r.a != null && r.a.user != null)
				{
					if (cmd != REQ_CMDS.levelupSkill) r.a.user.TutorialSeq = seq;
					else if (!r.a.user.subTutorialSeq.Contains(seq)) r.a.user.subTutorialSeq.Add(seq);
				}
				data["time"] = new D { { "time", Now } };
				answer["error"] = NET_ERROR_CODE.SUCCESS.ToString();
				answer["data"] = data;
			}
			catch (GameError e) { answer["error"] = e.Code.ToString(); }
			catch (Exception e)
			{
				Console.Error.WriteLine(cmdName + ": " + e);
				answer["error"] = NET_ERROR_CODE.INVALID_PARAMETER.ToString();
			}
			return answer;
		}

		#region helpers
		int Setting(string id, int def) { return T.SettingInt(id, def); }

		User U(Req r) { Check(r.a.user != null, NET_ERROR_CODE.NOT_FOUND_USER); return r.a.user; }

		/// <summary>Energy and battle energy regain one point per regen interval up to their caps.</summary>
		void Regen(User u)
		{
			long now = Now;
			int sec = Setting("EnergyRegenSec", 300), max = Setting("EnergyRegenMax", 30);
			if (u.energy >= max) u.energySync = -1;
			else if (u.energySync <= 0) u.energySync = now;
			else { long n = (now - u.energySync) / (sec * 1000L); u.energy = (int)Math.Min(max, u.energy + n); u.energySync = u.energy >= max ? -1 : u.energySync + n * sec * 1000L; }
			sec = Setting("BattleEnergyRegenSec", 600); max = Setting("BattleEnergyRegenMax", 5);
			if (u.battleEnergy >= max) u.battleEnergySync = -1;
			else if (u.battleEnergySync <= 0) u.battleEnergySync = now;
			else { long n = (now - u.battleEnergySync) / (sec * 1000L); u.battleEnergy = (int)Math.Min(max, u.battleEnergy + n); u.battleEnergySync = u.battleEnergy >= max ? -1 : u.battleEnergySync + n * sec * 1000L; }
		}

		void Spend(User u, MoneyType money, long cost)
		{
			switch (money)
			{
				case MoneyType.crystal: Check(u.crystal >= cost, NET_ERROR_CODE.NOT_ENOUGH_CRYSTAL); u.crystal -= (int)cost; break;
				case MoneyType.fp: Check(u.friendPoint >= cost, NET_ERROR_CODE.NOT_ENOUGH_FRIEND_POINT); u.friendPoint -= (int)cost; break;
				case MoneyType.pvpcoin: Check(u.pvpCoin >= cost, NET_ERROR_CODE.NOT_ENOUGH_PVP_COIN); u.pvpCoin -= (int)cost; break;
				case MoneyType.cash: Fail(NET_ERROR_CODE.NOT_PURCHASED); break;
				default: Check(u.gold >= cost, NET_ERROR_CODE.NOT_ENOUGH_GOLD); u.gold -= cost; break;
			}
		}

		void SpendEnergy(User u, int cost)
		{
			Check(u.energy >= cost, NET_ERROR_CODE.NOT_ENOUGH_ENERGY);
			if (u.energySync == -1 && u.energy - cost < Setting("EnergyRegenMax", 30)) u.energySync = Now;
			u.energy -= cost;
		}

		/// <summary>The player's level is the last PlayerEXP row whose totalExp the exp reaches; each level reached sends its PlayerLevelReward by mail.</summary>
		void AddUserExp(Account a, int exp)
		{
			User u = a.user;
			u.totalExp += exp;
			int level = u.level;
			foreach (var row in T["PlayerEXP"])
				if (row.I("totalExp") <= u.totalExp) level = Math.Max(level, row.I("level"));
			foreach (var row in T["PlayerLevelReward"].Where(x => x.I("level") > u.level && x.I("level") <= level))
				SendMail(a, "PlayerLevelReward", row.S("level"), RewardItems(row.S("rewardId")), row.S("mailThumb"));
			u.level = level;
			Progress(a, m_Data, AchievementObject.userlevel, 0, level, true);
		}

		/// <summary>A job's level from its JobEXP totals, as the client's GetLevel counts it.</summary>
		void AddJobExp(Job job, int exp)
		{
			job.totalExp += exp;
			var jobRow = T.Find("Job", job.dtJobId);
			var expRow = jobRow == null ? null : T.Find("JobEXP", jobRow.I("expId"));
			if (expRow == null) return;
			var totals = (Json.Read(expRow.S("totalExp")) as List<object> ?? new List<object>()).Select(Convert.ToInt64).ToList();
			int i = 0;
			while (i < totals.Count && totals[i] <= job.totalExp) i++;
			job.level = Math.Max(job.level, Math.Min(i + 1, totals.Count));
		}

		static string Difficulty(int level) { return level == 3 ? "hard" : level == 2 ? "normal" : "easy"; }

		Item AddItem(Dictionary<int, Item> items, int id, int count, string type)
		{
			Item it;
			if (!items.TryGetValue(id, out it)) items[id] = it = new Item { id = id, type = type };
			it.count += count;
			return it;
		}

		/// <summary>
		/// Gives one reward (a RewardType with an id and a value) and records it in the answer's
		/// reward dictionary, in the form AchievementObjects.CheckRewardDic reads.
		/// </summary>
		void Grant(Account a, D outDic, RewardType type, int id, int value)
		{
			User u = a.user;
			switch (type)
			{
				case RewardType.exp: AddUserExp(a, value); Add(outDic, "exp", value); break;
				case RewardType.gold: u.gold = Math.Min(u.gold + value, Setting("GoldMax", int.MaxValue)); Add(outDic, "gold", value); Progress(a, m_Data, AchievementObject.goldget, 0, value); break;
				case RewardType.crystal: u.crystal += value; Add(outDic, "crystal", value); break;
				case RewardType.fp: u.friendPoint = Math.Min(u.friendPoint + value, Setting("FriendPointMax", int.MaxValue)); Add(outDic, "fp", value); break;
				case RewardType.energy: u.energy += value; Add(outDic, "energy", value); break;
				case RewardType.battleenergy: u.battleEnergy += value; break;
				case RewardType.pvpcoin: u.pvpCoin += value; Add(outDic, "pvpcoin", value); break;
				case RewardType.material:
					AddItem(a.materials, id, value, "material");
					Progress(a, m_Data, AchievementObject.materialget, id, value);
					Add(Sub(outDic, "material"), id.ToString(), value);
					break;
				case RewardType.recipe:
					Recipe rc;
					if (!a.recipes.TryGetValue(id, out rc)) a.recipes[id] = rc = new Recipe { id = id };
					rc.count = Math.Min(rc.count + value, Setting("ItemRecipeMax", 100));
					Add(Sub(outDic, "recipe"), id.ToString(), value);
					break;
				case RewardType.fellow:
					var row = T.Find("Character", id);
					if (row != null && !a.characters.Values.Any(c => c.dtCharacterId == id)) AddCharacter(a, row);
					Add(Sub(outDic, "fellow"), id.ToString(), 1);
					break;
				case RewardType.equip:
					var itemRow = T.Find("ItemEquip", id);
					for (int i = 0; itemRow != null && i < Math.Max(1, value); i++) { var e = NewEquipment(a, itemRow); a.equipments[e.id] = e; }
					Add(Sub(outDic, "equip"), id.ToString(), Math.Max(1, value));
					break;
				case RewardType.none: break;
				default:	// book, enchant, key, ticket, chronoglass: use items
					AddItem(a.useItems, id, value, type.ToString());
					Sub(outDic, "UseItems")[id.ToString()] = new Item { id = id, count = value, type = type.ToString() };
					break;
			}
		}

		static void Add(D d, string key, long value) { object o; d[key] = (d.TryGetValue(key, out o) ? Convert.ToInt64(o) : 0) + value; }
		static D Sub(D d, string key) { object o; if (!d.TryGetValue(key, out o)) d[key] = o = new D(); return (D)o; }

		/// <summary>A reward id of the Reward tables: Reward rows give groups, groups give lists, list rows give (type, id, value).</summary>
		List<D> RewardItems(string rewardId)
		{
			var items = new List<D>();
			foreach (var reward in T["Reward"].Where(x => x.S("rewardId") == rewardId))
				foreach (var group in T["RewardGroup"].Where(x => x.S("rewardGroupId") == reward.S("rewardGroupId")))
					foreach (var item in T["RewardList"].Where(x => x.S("rewardListId") == group.S("rewardListId")))
						items.Add(new D { { "type", item.I("type") }, { "id", item.I("id") }, { "value", item.I("value") } });
			return items;
		}

		void GrantItems(Account a, D outDic, IEnumerable<object> items)
		{
			foreach (D item in items)
				Grant(a, outDic, (RewardType)Convert.ToInt32(item["type"]), Convert.ToInt32(item["id"]), Convert.ToInt32(item["value"]));
		}

		void GrantRewardId(Account a, D outDic, string rewardId) { GrantItems(a, outDic, RewardItems(rewardId)); }

		/// <summary>A reward shown by a thumbnail name and a count (achievements, missions, attendance): gold, friend points or crystals.</summary>
		static RewardType ThumbType(string thumb)
		{
			string t = (thumb ?? string.Empty).ToLowerInvariant();
			return t.Contains("gold") ? RewardType.gold : t.Contains("fp") || t.Contains("friend") ? RewardType.fp : RewardType.crystal;
		}

		void GrantThumb(Account a, D outDic, string thumb, int count) { Grant(a, outDic, ThumbType(thumb), 0, count); }

		/// <summary>A character of the tables joins the player: its unit, job, skills and default skin come with it.</summary>
		Character AddCharacter(Account a, Row row)
		{
			var c = new Character { id = a.nextId++, dtCharacterId = row.I("characterId"), unitId = row.I("unitId") };
			c.equipments[1] = 0;
			c.equipments[2] = 0;
			var skin = a.skins.Values.FirstOrDefault(s => s.dtSkinId == row.I("defaultSkinId"));
			if (skin == null) { skin = new Skin { id = a.nextId++, dtSkinId = row.I("defaultSkinId") }; a.skins[skin.id] = skin; }
			c.skinId = skin.id;
			var job = new Job { id = a.nextId++, dtJobId = row.I("jobId") };
			var jobRow = T.Find("Job", job.dtJobId);
			if (jobRow != null)
			{
				var defaults = jobRow.Ints("defaultSkillSetIds");
				foreach (int setId in jobRow.Ints("skillSetIds"))
				{
					var set = T.Find("JobSkillSet", setId);
					if (set == null) continue;
					var skill = new Skill { id = a.nextId++, skillId = set.I("skillId"), level = set.I("defaultLevel"), skillSetId = setId };
					if (set.I("skillType") == 3) { a.passiveSkills[skill.id] = skill; job.passiveSkills.Add(skill.id); }
					else
					{
						a.activeSkills[skill.id] = skill; job.skills.Add(skill.id);
						if (defaults.Contains(setId)) job.setSkills.Add(skill.id);
					}
				}
			}
			while (job.setSkills.Count < 2) job.setSkills.Add(0);	// two skill slots, 0 when empty
			a.jobs[job.id] = job;
			c.jobId = job.id;
			a.characters[c.id] = c;
			Unit unit;
			if (!a.units.TryGetValue(c.unitId, out unit)) a.units[c.unitId] = unit = new Unit { unitId = c.unitId, setCharacterId = c.id };
			unit.characterList.Add(c.id);
			return c;
		}

		/// <summary>What a friend, partner or PvP target shows of a player (Friend fields).</summary>
		D FriendInfo(Account f, long sentAt = 0, long partnerAt = 0)
		{
			var u = f.user;
			Unit unit; f.units.TryGetValue(u.playerUnitId, out unit);
			Character c = null;
			if (unit != null) f.characters.TryGetValue(unit.setCharacterId, out c);
			Job job = null;
			if (c != null) f.jobs.TryGetValue(c.jobId, out job);
			Func<int, int> equip = slot => { int id; Equipment e; return c != null && c.equipments.TryGetValue(slot, out id) && f.equipmentsSet.TryGetValue(id, out e) ? e.dtItemEquipId : 0; };
			Skin skin = null;
			if (c != null) f.skins.TryGetValue(c.skinId, out skin);
			return new D {
				{ "nickname", u.nickname }, { "level", u.level }, { "lastLogin", u.lastLogin }, { "uidUser", u.uidUser }, { "uniqueName", u.uniqueName },
				{ "sendFriendPointDate", sentAt }, { "dungeonPartnerDate", partnerAt },
				{ "UnitId", u.playerUnitId }, { "CharacterId", c == null ? 0 : c.dtCharacterId }, { "Job", job }, { "SkinId", skin == null ? 0 : skin.dtSkinId },
				{ "WeaponId", equip(1) }, { "ArmorId", equip(2) } };
		}

		/// <summary>A player's fighting data (units, characters, jobs, skills, skins, equipped items) under the RES_CMDS the client reads.</summary>
		void PutPlayer(Account a, D d, User user = null)
		{
			d["User"] = user ?? a.user;
			d["Units"] = a.units;
			d["Characters"] = a.characters;
			d["Jobs"] = a.jobs;
			d["ActiveSkills"] = a.activeSkills;
			d["PassiveSkills"] = a.passiveSkills;
			d["Skins"] = a.skins;
			d["EquipmentsSet"] = a.equipmentsSet;
		}

		IEnumerable<Account> Players { get { return m_Accounts.Values.Where(x => x.user != null); } }
		#endregion

		#region title
		void version(Req r, D d)
		{
			string min = T.Setting("AppVersionMin");
			Check(string.IsNullOrEmpty(min) || CompareVersion(r.Str("appVersion"), min) >= 0, NET_ERROR_CODE.REQUIRE_APP_UPDATE);
			d["version"] = new D { { "isPassVersion", true }, { "store", r.Str("store") } };
		}

		static int CompareVersion(string a, string b)
		{
			Version va, vb;
			return Version.TryParse(a, out va) && Version.TryParse(b, out vb) ? va.CompareTo(vb) : string.CompareOrdinal(a, b);
		}

		void signup(Req r, D d)
		{
			string type = r.Str("accountType");
			Check(type == "guest" || type == "google", NET_ERROR_CODE.INVALID_PARAMETER);
			Account a = type == "google" ? m_Accounts.Values.FirstOrDefault(x => x.aid == r.Str("aid") && x.aid != string.Empty) : null;
			if (a == null)
			{
				a = new Account { uid = m_NextUid++, passcode = m_Random.Next(10000000, 99999999).ToString(), accountType = type, aid = type == "google" ? r.Str("aid") : null };
				m_Accounts[a.uid] = a;
			}
			d["signup"] = new D { { "uidUser", a.uid }, { "passcode", a.passcode } };
		}

		void login(Req r, D d)
		{
			Account a = FindAccount(r.Long("uidUser"));
			Check(a != null, NET_ERROR_CODE.NOT_FOUND_ACCOUNT);
			Check(a.passcode == r.Str("passcode"), NET_ERROR_CODE.DONT_MATCH_PASSCODE);
			a.token = Guid.NewGuid().ToString("N");
			if (a.user != null) a.user.lastLogin = Now;
			d["login"] = new D { { "token", a.token }, { "isUserData", a.user != null }, { "uidUser", a.uid } };
		}

		void checkTesterUser(Req r, D d)
		{
			// No tester list is kept, so no address is on it.
			Fail(NET_ERROR_CODE.INVALID_TESTER_USER);
		}

		void checkAccountLink(Req r, D d)
		{
			Account target = m_Accounts.Values.FirstOrDefault(x => x.aid == r.Str("aid") && !string.IsNullOrEmpty(x.aid));
			Func<Account, D> info = x => x == null || x.user == null ? new D() : new D { { "uidUser", x.uid }, { "nickname", x.user.nickname }, { "level", x.user.level } };
			d["AccountLinkCheckInfo"] = new D { { "isSameAccount", target == null || target == r.a }, { "currentInfo", info(r.a) }, { "targetInfo", info(target) } };
		}

		void assignAccount(Req r, D d)
		{
			Account a = FindAccount(r.Long("uidUser"));
			Check(a != null, NET_ERROR_CODE.NOT_FOUND_ACCOUNT);
			foreach (var other in m_Accounts.Values.Where(x => x.aid == r.Str("aid"))) other.aid = null;
			a.aid = r.Str("aid");
			a.accountType = r.Str("store");
			d["AccountAssignResult"] = new D { { "uidUser", a.uid }, { "aid", a.aid } };
		}

		void changePasscode(Req r, D d)
		{
			Check(r.a.passcode == r.Str("oldPasscode"), NET_ERROR_CODE.DONT_MATCH_PASSCODE);
			Check(r.Str("newPasscode").Length >= 4, NET_ERROR_CODE.INVALID_PARAMETER);
			r.a.passcode = r.Str("newPasscode");
			d["ChangePasscode"] = new D { { "passcode", r.a.passcode } };
		}

		void createUser(Req r, D d)
		{
			Account a = r.a;
			Check(a.user == null, NET_ERROR_CODE.ALREADY_EXIST_USER);
			string name = r.Str("nickname").Trim();
			Check(name.Length > 0, NET_ERROR_CODE.INVALID_PARAMETER);
			Check(!Players.Any(x => x.user.nickname == name), NET_ERROR_CODE.DUPLICATE_NICKNAME);
			var charRow = T.Find("Character", r.Str("gender") == "female" ? Setting("InitCharacterIdFemale", 0) : Setting("InitCharacterIdMale", 0));
			Check(charRow != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			var u = new User
			{
				uidUser = a.uid, nickname = name, uniqueName = a.uid.ToString(), lastLogin = Now,
				gold = Setting("GoldInit", 0), crystal = Setting("CrystalInit", 0), friendPoint = Setting("FriendPointInit", 0),
				energy = Setting("EnergyInit", Setting("EnergyRegenMax", 30)), battleEnergy = Setting("BattleEnergyRegenMax", 5),
				inventoryEquipmentSlot = Setting("InitInventoryEquip", 50), inventoryBoxSlot = Setting("InitInventoryBox", 4),
			};
			a.user = u;
			var c = AddCharacter(a, charRow);
			u.playerUnitId = c.unitId;
			var equipRow = T.Find("ItemEquip", Setting("InitEquipId", 0));	// a first item in the bag (the tutorial's strengthen takes it)
			if (equipRow != null) { var e = NewEquipment(a, equipRow); a.equipments[e.id] = e; }
			int slots = Setting("PartyPositionCountMax", 6);
			for (int i = 0; i < Setting("PartyCountMax", 3); i++)
				u.partyList.Add(Enumerable.Range(0, slots).Select(x => x == 0 ? c.unitId : 0).ToList());
			u.pvpParty = new List<int>(u.partyList[0]);
			var dice = T["Dice"].FirstOrDefault(x => x.I("price") == 0) ?? T["Dice"].FirstOrDefault();
			if (dice != null) { a.dices[dice.I("diceId")] = new Dice { id = dice.I("diceId") }; u.useDice = dice.I("diceId"); }
			var first = T["Dungeon"].Where(x => x.I("mode") <= 1 && x.I("level") <= 1 && x.I("prevUid") <= 0).OrderBy(x => x.I("uid")).FirstOrDefault();
			if (first != null) a.dungeons["easy"][first.I("uid")] = new DungeonHist { id = first.I("uid") };
			StartAchievements(a);
			StartMissions(a);
			StartQuests(a);
			Regen(u);
			d["User"] = u;
		}

		void home(Req r, D d)
		{
			Account a = r.a;
			U(r);
			PutPlayer(a, d);
			d["Equipments"] = a.equipments;
			d["Recipes"] = a.recipes;
			d["Materials"] = a.materials;
			d["DungeonHists"] = a.dungeons;
			d["Boxs"] = new D();
			d["UseItems"] = a.useItems;
			d["Achievements"] = a.achievements;
			d["AchievePointRewardHists"] = a.pointRewards;
			ResetMissions(a);
			d["Missions"] = a.missions;
			d["FriendList"] = FriendList(a);
			d["ReceiveFriendList"] = ReceiveList(a);
			d["PostalList"] = PostalList(a);
			d["Dices"] = a.dices;
			d["StoreAchievements"] = new List<int>();
			d["LineNotice"] = LineNotices();
		}

		/// <summary>The line notices of data/server/LineNotice.json not yet over (start and finish in UTC milliseconds).</summary>
		List<D> LineNotices()
		{
			return T["LineNotice"].Where(x => (long)x.D("finish") > Now).Select(x => new D {
				{ "sn", x.I("sn") }, { "start", (long)x.D("start") }, { "finish", (long)x.D("finish") }, { "type", x.I("type") },
				{ "isUseRichText", x.I("isUseRichText") != 0 }, { "notice", x.S("notice") } }).ToList();
		}

		/// <summary>The next day of the month's attendance: one reward a UTC day, sent as mail: its rewardThumb's kind, as many as its rewardName says ("Crystal x20").</summary>
		void dailyLogin(Req r, D d)
		{
			User u = U(r);
			var now = DateTime.UtcNow;
			var last = DateTimeOffset.FromUnixTimeMilliseconds(u.Attendance.receivedAt).UtcDateTime;
			int rewardId = 0;
			if (u.Attendance.receivedAt == 0 || last.Date < now.Date)
			{
				int day = u.Attendance.month == now.Month && last.Year == now.Year ? u.Attendance.day + 1 : 1;
				var row = T["AttendanceReward"].FirstOrDefault(x => x.I("month") == now.Month && x.I("day") == day)
					?? T["AttendanceReward"].FirstOrDefault(x => x.I("day") == day);
				if (row != null)
				{
					rewardId = row.I("attendanceRewardId");
					u.Attendance = new Attendance { attendanceRewardId = rewardId.ToString(), receivedAt = Now, month = now.Month, day = day };
					var type = ThumbType(row.S("rewardThumb"));
					string name = T.Find("ML_en", "AttendanceReward.rewardName." + rewardId)?.S("Text") ?? "";
					var items = new List<D> { new D { { "type", (int)type }, { "id", 0 }, { "value", int.Parse("0" + name.Substring(name.LastIndexOf('x') + 1)) } } };
					SendMail(r.a, "AttendanceReward", rewardId, items, row.S("mailThumb"));
					Progress(r.a, d, AchievementObject.gamevisit, 0, 1);
				}
			}
			d["DailyLogin"] = new D { { "attendanceRewardId", rewardId } };
			d["LineNotice"] = LineNotices();
			d["User"] = u;
			d["PostalList"] = PostalList(r.a);
		}

		void tutorial(Req r, D d)
		{
			User u = U(r);
			int seq = r.Int("sequence");
			if (r.Str("tutorialType") == "main") u.TutorialSeq = Math.Max(u.TutorialSeq, seq);
			else if (!u.subTutorialSeq.Contains(seq)) u.subTutorialSeq.Add(seq);
			d["User"] = u;
		}

		void updateInfo(Req r, D d)
		{
			User u = U(r);
			d["UpdateInfo"] = new D {
				{ "energy", u.energy }, { "energySync", u.energySync }, { "battleEnergy", u.battleEnergy }, { "battleEnergySync", u.battleEnergySync },
				{ "crystal", u.crystal }, { "gold", u.gold }, { "friendPoint", u.friendPoint }, { "lastLogin", u.lastLogin } };
		}
		#endregion
	}
}
