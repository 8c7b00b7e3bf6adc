// Part of the game-server stand-in (a console program standing in for the game's server): the in-memory state of users, characters, items and dungeons.
using System.Collections.Generic;

namespace GameServer
{
	// The server's state. Each class has the public fields of the client's LDHandler class of the
	// same name, so an object goes out as the dictionary the client's GetFields reads.

	public class Attendance { public string attendanceRewardId = "0"; public long receivedAt; public int month; public int day; }

	public class User
	{
		public int usingPartyIndex;
		public long uidUser;
		public int level = 1;
		public string nickname;
		public int inventoryEquipmentSlot;
		public int crystal;
		public string uniqueName;
		public int totalExp;
		public long lastLogin;
		public int energyAdd;
		public int friendPoint;
		public long gold;
		public int playerUnitId;
		public int inventoryBoxSlot;
		public int energy;
		public long energySync = -1;
		public int battleEnergy;
		public long battleEnergySync = -1;
		public int achievementPoint;
		public int TutorialSeq;
		public int craftCount;
		public int useDice;
		public Attendance Attendance = new Attendance();
		public int pvpCoin;
		public List<List<int>> partyList = new List<List<int>>();
		public List<int> subTutorialSeq = new List<int>();
		public List<int> pvpParty = new List<int>();
	}

	public class Unit { public int unitId; public int setCharacterId; public List<int> characterList = new List<int>(); }
	public class Character { public int id; public int dtCharacterId; public int jobId; public int unitId; public int skinId; public Dictionary<int, int> equipments = new Dictionary<int, int>(); }
	public class Job { public int id; public int level = 1; public int dtJobId; public int totalExp; public int grade = 1; public List<int> skills = new List<int>(); public List<int> setSkills = new List<int>(); public List<int> passiveSkills = new List<int>(); }
	public class Skill { public int id; public int skillId; public int level; public int skillSetId; }
	public class Skin { public int id; public int dtSkinId; }
	public class EnchantSlot { public int id; public int enchantEffectId; public int gemId; }
	public class Equipment
	{
		public int id; public int dtItemEquipId; public int strengthen; public int grade = 1; public double strengthenBonus;
		public int mainStatEnum; public int subStatEnum1; public int subStatEnum2;
		public double mainStat; public double subStat1; public double subStat2;
		public int useCharacterId; public Dictionary<int, EnchantSlot> enchantSlots = new Dictionary<int, EnchantSlot>(); public float multiple = 1;
	}
	public class Item { public int id; public int count; public string type; }
	public class Recipe { public int id; public int count; }
	public class Dice { public int id; public int totalExp; public int level = 1; }
	public class DungeonHist { public int id; public int tryCount; public long clearDate; public int clearCount; public string grade = string.Empty; }
	public class Achievement { public int id; public int groupId; public long updateAt; public long receivedAt; public int count; public long startAt; public long completeAt; }
	public class PointReward { public int id; public long updateAt; public long receivedAt; public long startAt; public long completeAt; }
	public class Mission { public int id; public long receivedAt; public long createAt; public int count; public int missionType; public long completeAt; }
	public class Postal
	{
		public string uuid; public long startAt; public string rewardThumbnail; public long uidUser; public string rewardMessage; public string itemStatus = "none";
		public string senderName; public int postalType; public long finishAt; public long receivedAt; public string senderThumbnail; public long createAt;
		public string rewardId; public string message; public string senderUid; public string fromId;
	}
	public class QuestObject { public int currentValue; public int targetValue; }
	public class Quest { public int questId; public int status; public List<QuestObject> objectInfos = new List<QuestObject>(); }
	public class FriendRequest { public string uuid; public long from; public long to; public long createAt; }

	/// <summary>A dungeon run between entry and clear.</summary>
	public class Entry { public long entryNumber; public int dungeonId; public string kind; public Dictionary<string, object> events; }

	/// <summary>One account: sign-in data and, once createUser ran, the player's game data.</summary>
	public class Account
	{
		public long uid; public string passcode; public string token; public string accountType; public string aid; public string email;
		public User user;
		public int nextId = 1;
		public Dictionary<int, Unit> units = new Dictionary<int, Unit>();
		public Dictionary<int, Character> characters = new Dictionary<int, Character>();
		public Dictionary<int, Job> jobs = new Dictionary<int, Job>();
		public Dictionary<int, Skill> activeSkills = new Dictionary<int, Skill>();
		public Dictionary<int, Skill> passiveSkills = new Dictionary<int, Skill>();
		public Dictionary<int, Skin> skins = new Dictionary<int, Skin>();
		public Dictionary<int, Equipment> equipments = new Dictionary<int, Equipment>();
		public Dictionary<int, Equipment> equipmentsSet = new Dictionary<int, Equipment>();
		public Dictionary<int, Recipe> recipes = new Dictionary<int, Recipe>();
		public Dictionary<int, Item> materials = new Dictionary<int, Item>();
		public Dictionary<int, Item> useItems = new Dictionary<int, Item>();
		public Dictionary<int, Dice> dices = new Dictionary<int, Dice>();
		public Dictionary<string, Dictionary<int, DungeonHist>> dungeons = new Dictionary<string, Dictionary<int, DungeonHist>>
			{ { "easy", new Dictionary<int, DungeonHist>() }, { "normal", new Dictionary<int, DungeonHist>() }, { "hard", new Dictionary<int, DungeonHist>() } };
		public Dictionary<int, DungeonHist> weekly = new Dictionary<int, DungeonHist>();
		public Dictionary<int, Achievement> achievements = new Dictionary<int, Achievement>();
		public Dictionary<int, PointReward> pointRewards = new Dictionary<int, PointReward>();
		public Dictionary<int, Mission> missions = new Dictionary<int, Mission>();
		public Dictionary<string, Postal> postals = new Dictionary<string, Postal>();
		public Dictionary<int, Quest> quests = new Dictionary<int, Quest>();
		public HashSet<int> questsDone = new HashSet<int>();
		public Dictionary<long, long> friends = new Dictionary<long, long>();		// friend uid -> gift sent at
		public Dictionary<long, long> partnerAt = new Dictionary<long, long>();		// friend uid -> taken as partner at
		public Dictionary<string, long> counters = new Dictionary<string, long>();	// progress of achievements, missions, quests
		public Entry entry;
		public int pvpPoint = 1000;
		public Dictionary<int, int> shopBought = new Dictionary<int, int>();		// material goods id -> bought this period
		public long shopPeriodStart;
		public int shopSheet = 1;
	}
}
