/*
 * Keeps the client's model of the logged-in player and the rules that turn it into game values.
 * LDHandler is one shared instance (Inst) holding the player User, the clock offsets behind
 * SyncUtcNow and serverTime, the encoded login file, and the change events that the User's
 * currency and energy setters raise. Most server records come as a pair of nested types: an
 * underscore base class with the raw fields, and a derived class that adds cached datatable
 * lookups and computed values. Req_UserDataRoutine fetches the home data and loads each section
 * into the User's dictionaries. Units and CharacterInfos get linked back to that User, and
 * CharacterInfo reaches its Job, equipment and skills through this link to sum stats.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AL;
using AL.Extends;

public class LDHandler
{
	/// <summary>
	/// Filled in from outside this class. MakeMemberList puts the first unit of this user into the
	/// first negative slot of a party, and also resets this user's active skill points.
	/// </summary>
	public User m_FriendPlayer;
	public User m_PvpEnemyUser;

	/// <summary>
	/// Built when the type is first used. Inst always returns this same object, and the nested
	/// types call back into it for synced time and change events.
	/// </summary>
	private static LDHandler _inst = new LDHandler();
	public static LDHandler Inst { get { return _inst; } }

	/// <summary>
	/// Req_UserDataRoutine replaces this with a new User when initUserData is true. Any reference
	/// taken before that keeps pointing at the old object.
	/// </summary>
	public User m_PlayUser = new User();

	/// <summary>
	/// Server UTC minus device UTC, as measured by UpdateSyncTime. It stays zero until the first
	/// time response arrives, so until then SyncUtcNow equals the device clock.
	/// </summary>
	TimeSpan m_GapFromServer;
	public DateTime SyncUtcNow {
		get {
			// Example: if the server was 3 seconds ahead when UpdateSyncTime ran, the gap is +3000
			// ms, and every read returns device UtcNow plus 3 s. The Kind stays Utc because
			// AddMilliseconds keeps it.
			DateTime syncUtc = DateTime.UtcNow.AddMilliseconds(m_GapFromServer.TotalMilliseconds);
			return syncUtc;
		}
	}

	/// <summary>
	/// Transforms a user uid in two steps. First it XORs the uid with a fixed mask, then it makes
	/// six SwapBit calls on fixed bit pairs. The twelve bit positions named in those calls are all
	/// different, and none of them is bit 28, which is the only bit the mask flips.
	/// </summary>
	public static long ConvertUIDUser(long uiduser)
	{
		uiduser ^= 0x10000000;
		uiduser = uiduser.SwapBit(1, 21);
		uiduser = uiduser.SwapBit(3, 18);
		uiduser = uiduser.SwapBit(4, 17);
		uiduser = uiduser.SwapBit(5, 15);
		uiduser = uiduser.SwapBit(10, 20);
		uiduser = uiduser.SwapBit(14, 24);
		return uiduser;
	}

	/// <summary>
	/// Holds the session identity. uid is sent as uidUser in the home request, and aid is copied in
	/// by the Google and Apple save methods.
	/// </summary>
	public class PrivateData
	{
		public long uid = 0;
		public string passcode = string.Empty;
		public string aid = string.Empty;

		/// <summary>
		/// Sets only uid and passcode. aid keeps whatever value it had before.
		/// </summary>
		public void SetData(long uid, string passcode)
		{
			this.uid = uid;
			this.passcode = passcode;
		}
	}

	private PrivateData m_PrivateData = new PrivateData();
	public PrivateData privateData { get { return m_PrivateData; } set { m_PrivateData = value; } }
	private string m_Token = string.Empty;
	public string Token { get { return m_Token; } set { m_Token = value; } }

	/// <summary>
	/// This is a bare file name. PersistentStore.GetPath turns it into a full path each time the
	/// file is checked, read or written.
	/// </summary>
	private static string m_UserLoginFile = "UserLoginData.json";
	/// <summary>
	/// This object is written as JSON by JsonEncode2 and read back with Util.GetFields, so the
	/// field names act as the JSON keys. Renaming a field orphans values already saved under the
	/// old name.
	/// </summary>
	public class CUserLoginData
	{
		public bool isGuest = false;
		public bool isGoogle = false;
		public bool isApple = false;
		public string ID = string.Empty;
		public string PASSWORD = string.Empty;
		public string googleID = string.Empty;
		public string appleID = string.Empty;
	}

	private CUserLoginData m_UserLoginData = new CUserLoginData();
	public CUserLoginData UserLoginData { get { return m_UserLoginData; } set { m_UserLoginData = value; } }
	/// <summary>
	/// Checks only that the file exists. It does not check whether the file's content can be
	/// decoded.
	/// </summary>
	public bool IsExistUserLoginFile()
	{
		return File.Exists(PersistentStore.GetPath(m_UserLoginFile));
	}

	/// <summary>
	/// Reads the file with the steps of the save methods reversed: read the bytes, ALEDecode them,
	/// UTF-8 decode, then JSON decode into m_UserLoginData. It returns true only for a guest record
	/// with both an ID and a PASSWORD. For a Google or Apple record the fields are still filled,
	/// but the method returns false.
	/// </summary>
	public bool LoadUserLoginData()
	{
		if (IsExistUserLoginFile())
		{
			var data = Util.ReadFile(PersistentStore.GetPath(m_UserLoginFile));
			if (data == null || data.Length == 0)
				return false;
			data = Util.ALEDecode(data);
			var json = Util.Utf8Decode(data);
			Util.GetFields(m_UserLoginData, Util.JsonDecode(json));
			
			// Example: a record with isGuest false and a non-empty googleID leaves m_UserLoginData
			// filled and returns false. The caller then has to use IsLoginedGoogle or IsLoginApple
			// to tell what kind of login it is.
			return m_UserLoginData.isGuest && !string.IsNullOrEmpty(m_UserLoginData.ID) && !string.IsNullOrEmpty(m_UserLoginData.PASSWORD);
		}
		return false;
	}

	/// <summary>
	/// In the usual case m_UserLoginData is not null, and the answer comes from memory. It is true
	/// only when isGoogle is set and googleID is non-empty. That means LoadUserLoginData or a save
	/// method must run first for the file's content to count.
	/// </summary>
	public bool IsLoginedGoogle()
	{
		if (m_UserLoginData == null)
		{
			if (IsExistUserLoginFile())
			{
				var data = Util.ReadFile(PersistentStore.GetPath(m_UserLoginFile));
				if (data == null || data.Length == 0)
					return false;
				data = Util.ALEDecode(data);
				var json = Util.Utf8Decode(data);
				Util.GetFields(m_UserLoginData, Util.JsonDecode(json));
				return m_UserLoginData.isGoogle && !string.IsNullOrEmpty(m_UserLoginData.googleID);
			}
			else
				return false;
		}
		else
			return m_UserLoginData.isGoogle && !string.IsNullOrEmpty(m_UserLoginData.googleID);
	}

	/// <summary>
	/// When login data is in memory, this returns true only if isApple is set and appleID is
	/// non-empty. It mirrors IsLoginedGoogle.
	/// </summary>
	public bool IsLoginApple()
	{
		if (m_UserLoginData == null)
		{
			if (IsExistUserLoginFile())
			{
				var data = Util.ReadFile(PersistentStore.GetPath(m_UserLoginFile));
				if (data == null || data.Length == 0)
					return false;
				data = Util.ALEDecode(data);
				var json = Util.Utf8Decode(data);
				Util.GetFields(m_UserLoginData, Util.JsonDecode(json));
				return m_UserLoginData.isGoogle && !string.IsNullOrEmpty(m_UserLoginData.googleID);
			}
			else
				return false;
		}
		else
			return m_UserLoginData.isApple && !string.IsNullOrEmpty(m_UserLoginData.appleID);
	}

	/// <summary>
	/// A null argument keeps the stored ID or PASSWORD, so the method can be called with no
	/// arguments just to switch the record back to guest. It clears the Google flag and Google ID.
	/// Other fields keep their current values before the whole object is written out.
	/// </summary>
	public void SaveUserGuestLoginData(string _ID = null, string _PASSWORD = null)
	{
		if (_ID != null)
			m_UserLoginData.ID = _ID;
		if (_PASSWORD != null)
			m_UserLoginData.PASSWORD = _PASSWORD;
		m_UserLoginData.isGuest = true;
		m_UserLoginData.isGoogle = false;
		m_UserLoginData.googleID = string.Empty;
		// Encoding order is JSON, then UTF-8 bytes, then ALEEncode, then write. LoadUserLoginData
		// and loadLDHandlerData undo these steps in reverse order.
		var json = Util.JsonEncode2(m_UserLoginData);
		var enc = Util.Utf8Encode(json);
		enc = Util.ALEEncode(enc);
		Util.WriteFile(PersistentStore.GetPath(m_UserLoginFile), enc, true);
	}

	/// <summary>
	/// Marks the record as a Google login and stores aid both in the file record and in
	/// privateData.aid. If aid is null, it is written as is, and IsLoginedGoogle then reports
	/// false.
	/// </summary>
	public void SaveUserGoogleLoginData(string aid = null)
	{
		m_UserLoginData.isGuest = false;
		m_UserLoginData.isGoogle = true;
		m_UserLoginData.googleID = aid;
		m_PrivateData.aid = aid;
		var json = Util.JsonEncode2(m_UserLoginData);
		var enc = Util.Utf8Encode(json);
		enc = Util.ALEEncode(enc);
		Util.WriteFile(PersistentStore.GetPath(m_UserLoginFile), enc, true);
	}

	/// <summary>
	/// Sets isApple and appleID and also copies aid into privateData.aid. Only the fields assigned
	/// here change before the object is written out.
	/// </summary>
	public void SaveUserAppleLoginData(string aid = null)
	{
		m_UserLoginData.isGuest = false;
		m_UserLoginData.isApple = true;
		m_UserLoginData.appleID = aid;
		m_PrivateData.aid = aid;
		var json = Util.JsonEncode2(m_UserLoginData);
		var enc = Util.Utf8Encode(json);
		enc = Util.ALEEncode(enc);
		Util.WriteFile(PersistentStore.GetPath(m_UserLoginFile), enc, true);
	}

	/// <summary>
	/// Builds one list entry for each slot of the chosen party, so the result's Count equals
	/// party.Count and index i matches party position i. An owned unit becomes a member, the first
	/// negative id becomes the friend's unit, and any other slot becomes null.
	/// </summary>
	public List<LDMember> MakeMemberList(User _EditUser, bool _IncludeFriend, bool _isPvp)
	{
		List<LDMember> members = new List<LDMember>();
		int friendSlot = 1;

		// Every active skill of the edited user, and of the friend when one is included, gets its
		// points reset at rate 1 before members are built.
		foreach (var skill in _EditUser.ActiveSkills)
		{
			skill.Value.SetSkillPointWithRate(1f);
		}

		if (_IncludeFriend && m_FriendPlayer != null)
		{
			foreach (var skill in m_FriendPlayer.ActiveSkills)
			{
				skill.Value.SetSkillPointWithRate(1f);
			}
		}

		// For PvP the party is pvpParty. Otherwise it is the list at usingPartyIndex in partyList,
		// so that index must be in range or the indexer throws.
		List<int> party = null;
		if (_isPvp)
		{
			party = _EditUser.pvpParty;
		}
		else
		{
			party = _EditUser.partyList[_EditUser.usingPartyIndex];
		}

		// Example: party [12, -1, -1, 7], with units 12 and 7 owned and a friend set, gives
		// [member 12, friend, null, member 7]. The second -1 finds friendSlot already at 0, so it
		// gets a null entry.
		for (int i = 0; i < party.Count; i++)
		{
			int unitId = party[i];
			if (_EditUser.Units.ContainsKey(unitId))
			{
				LDMember member = new LDMember(_EditUser.Units[unitId]);
				member.m_PositionIndex = i;
				members.Add(member);
			}
			else if (_IncludeFriend && friendSlot > 0 && m_FriendPlayer != null && unitId < 0)
			{
				// With one friend slot, only one friend member can appear no matter how many
				// negative ids the party holds.
				friendSlot--;
				// Takes the first unit in the friend's Units enumeration. The friend must own at
				// least one unit, or First throws.
				LDMember friendMember = new LDMember(m_FriendPlayer.Units.Values.First());
				friendMember.isFriend = true;
				friendMember.m_PositionIndex = i;
				members.Add(friendMember);
			}
			else
			{
				// The null entry keeps later members at their party index. Callers must expect
				// gaps in the list.
				members.Add(null);
			}
		}
		return members;
	}

	/// <summary>
	/// Raw recipe record as received: a table id and how many the player holds.
	/// </summary>
	public class _Recipe : NetElement
	{
		public int id;
		public int count;

		public _Recipe()
		{
		}
	}

	public class SimulationRecipe : _Recipe
	{
		_Datatable.ItemRecipe m_dtRecipe = null;
		public SimulationRecipe()
		{
		}

		/// <summary>
		/// The setter caps the count at ItemRecipeMax. With a max of 99, setting 150 stores 99.
		/// Values below the cap, negatives included, are stored unchanged.
		/// </summary>
		public int Count
		{
			set {
				this.count = Math.Min(value, GameSetting.Inst.ItemRecipeMax);
			}
			get{return this.count; }
		}

		/// <summary>
		/// The row is looked up again whenever the cached row's itemId differs from id. A missing
		/// id leaves the cache null, so the next read tries the lookup again.
		/// </summary>
		public _Datatable.ItemRecipe dtRecipe
		{
			get 
			{
				if (m_dtRecipe == null || m_dtRecipe.itemId != this.id)
				{
					Datatable.Inst.dtItemRecipe.TryGetValue(this.id, out m_dtRecipe);
				}
				return m_dtRecipe;
			}


		}
	}

	#region Reward
	public class _Reward : NetElement
	{
		public int type;
		public int itemId;
		public int value;

		public _Reward()
		{
		}
	}

	public class Reward : _Reward
	{
		public Reward()
		{
		}

		/// <summary>
		/// Converts the raw int type into the RewardType enum through TypeHelper on every read.
		/// </summary>
		public RewardType rewardType { get { return TypeHelper.GetEnum<RewardType>(this.type); } }
	}

	public List<Reward> rewards = new List<Reward>();
	/// <summary>
	/// Rebuilds rewards with one new Reward for each element of l. Afterwards rewards.Count equals
	/// l.Count, and the earlier contents are gone.
	/// </summary>
	public void evtRewards(IList l)
	{
		rewards.Clear();
		l.ForEach(r => {
				Reward reward = new Reward();
				rewards.Add(reward);
				});
	}

	#endregion Reward

	#region Achievement	

	#region _Achievement
	public class _Achievement : NetElement
	{
		public int id;
		public int groupId;
		public long updateAt;
		public long receivedAt;
		public int count;
		public long startAt;
		public long completeAt;

		public _Achievement()
		{
		}
	}
	#endregion


	#region Achievement
	public class Achievement : _Achievement
	{
		public Achievement()
		{
		}

		/// <summary>
		/// Looked up on every read, with no cache. Returns null for an id missing from the table.
		/// </summary>
		public _Datatable.Achievement dtAchievement 
		{
			get 
			{
				if (Datatable.Inst.dtAchievement.ContainsKey (id))
					return Datatable.Inst.dtAchievement [id]; 
				else
					return null;
			}
		}
		/// <summary>
		/// Reads dtAchievement twice, so the achievement id must exist in the table. Otherwise
		/// .achievementGroupId is read from null. Returns 0 when the group row is missing.
		/// </summary>
		public int achievementType 
		{
			get 
			{
				if (Datatable.Inst.dtAchievementGroup.ContainsKey (dtAchievement.achievementGroupId))
					return Datatable.Inst.dtAchievementGroup [dtAchievement.achievementGroupId].achievementType; 
				else
					return 0;
			}
		}
	}
	#endregion Achievement

	#endregion Achievement
	#region _AchievePointReward
	public class _AchievePointReward : NetElement
	{
		public int id;
		public long updateAt;
		public long receivedAt;
		public long startAt;
		public long completeAt;

		public _AchievePointReward()
		{
		}
	}
	#endregion

	#region AchievePointReward
	public class AchievePointReward : _AchievePointReward
	{
		public AchievePointReward()
		{
		}

		/// <summary>
		/// A missing id logs a warning and returns null, so callers must handle null.
		/// </summary>
		public _Datatable.AchievementPointReward dtAchievePointReward 
		{ 
			get
			{ 
				if (Datatable.Inst.dtAchievementPointReward.ContainsKey (id))
					return Datatable.Inst.dtAchievementPointReward [id];
				else
				{
					Debug.LogWarning("invalid dtAchievementPointReward id");
					return null;
				}
			}
		}
	}
	#endregion


	#region TreasureBox
	/// <summary>
	/// openStartAt is read as milliseconds since the Unix epoch, and 0 means opening has not
	/// started. rewardId and type are kept as the strings sent by the server.
	/// </summary>
	public class _TreasureBox : NetElement
	{
		public int id;
		public int dungeonId;
		public string rewardId;
		public string type;
		public long openStartAt;

		public _TreasureBox()
		{
		}
	}

	public class TreasureBox : _TreasureBox
	{
		/// <summary>
		/// default(DateTime) here means either "not converted yet" or "not started". OpenStartTime,
		/// IsOpenable and IsOpenStarted all rely on that one value.
		/// </summary>
		DateTime m_OpenStartTime = default(DateTime);
		public TreasureBox()
		{
		}

		/// <summary>
		/// Converts openStartAt only once, the first time it is non-zero. After that the cached
		/// time is returned even if openStartAt changes. While openStartAt is 0, the result is
		/// default(DateTime).
		/// </summary>
		public DateTime OpenStartTime
		{
			get
			{
				if (openStartAt != 0)
				{
					if (m_OpenStartTime == default(DateTime))
					{
						double dtime = openStartAt;
						// The epoch is built with an unspecified Kind. Subtracting it from
						// SyncUtcNow compares raw ticks, which treats it as UTC.
						m_OpenStartTime = new DateTime(1970,1,1,0,0,0,0);
						m_OpenStartTime = m_OpenStartTime.AddMilliseconds(dtime);
					}
				}
				return m_OpenStartTime;
			}
		}

		public bool IsOpenable()
		{
			// This reads OpenStartTime, which converts openStartAt on first use.
			if (this.OpenStartTime != default(DateTime))
			{
				TimeSpan elapsed = Inst.SyncUtcNow - this.OpenStartTime;
				// Elapsed seconds are truncated before the comparison. Example: with
				// InventoryBoxOpenTime 60, 59.9 s elapsed becomes 59 and returns false, and 60.2 s
				// becomes 60 and returns true.
				return (int)elapsed.TotalSeconds >= GameSetting.Inst.InventoryBoxOpenTime;
			}
			return false;
		}

		/// <summary>
		/// True as soon as openStartAt has been non-zero on some read, because that read caches a
		/// non-default time.
		/// </summary>
		public bool IsOpenStarted()
		{
			return this.OpenStartTime != default(DateTime);
		}

		/// <summary>
		/// Example: with an open time of 60 and 45.5 s elapsed, this returns 14.5. A box that has
		/// not started has an elapsed time measured from year 1, so the result clamps to 0.
		/// </summary>
		public float GetRemainSec()
		{
			TimeSpan elapsed = Inst.SyncUtcNow - this.OpenStartTime;
			float remainSec = GameSetting.Inst.InventoryBoxOpenTime - (float)elapsed.TotalSeconds;
			remainSec = Mathf.Max(remainSec, 0);
			return remainSec;
		}
	}
	#endregion

	#region _Character
	/// <summary>
	/// equipments maps a slot number to an item id. The accessors below treat slot 1 as the weapon
	/// and slot 2 as body armor, and 0 as an empty slot.
	/// </summary>
	public class _Character : NetElement
	{
		public int id;
		public int dtCharacterId;
		public int jobId;
		public int unitId;
		public int skinId;
		public Dictionary<int, int> equipments = new Dictionary<int, int>();

		public _Character()
		{
		}

	}

	#region CharacterInfo
	public class CharacterInfo : _Character
	{

		#region 추가 편의 멤버
		#region 권한
		/// <summary>
		/// Set by User.UpdateCB_Character when the character enters a User's dictionary. Most stat
		/// getters check it for null. GetAllEquipLevels and MyJob, when jobId is above 0, read it
		/// without checking.
		/// </summary>
		LDHandler.User m_User;
		public LDHandler.User User { get { return m_User; } set { m_User = value; } }
		#endregion

		#region 착용중인 장비 정보 
		/// <summary>
		/// Returns the worn items found in the User's EquipmentsSet, in the dictionary's value
		/// order. Empty slots and ids the user does not own are skipped, and with no User the list
		/// is empty.
		/// </summary>
		public List<Equipment> GetEquipments()
		{
			List<Equipment> ret = new List<Equipment>();
			if (this.User != null)
			{
				foreach(int itemId in this.equipments.Values)
				{
					if (itemId != 0 && this.User.EquipmentsSet.ContainsKey(itemId))
					{
						ret.Add(this.User.EquipmentsSet[itemId]);
					}
				}
			}
			return ret;
		}
		#endregion

		#region 캐릭터 이름
		/// <summary>
		/// A unit whose table unitType is 1 shows the play user's nickname. Any other unit shows
		/// its table unitName.
		/// </summary>
		public string UnitName{ get{
				if(this.ParentUnit.dtUnitData.unitType == 1)
				{
					return LDHandler.Inst.m_PlayUser.nickname;
				}
				else
				{
					return this.ParentUnit.dtUnitData.unitName;
				}
			} }
		#endregion


		#region 부모 UnitData
		LDHandler.Unit m_ParentUnit;

		/// <summary>
		/// Re-resolves whenever no unit is cached or the cached unit's unitId no longer matches
		/// this.unitId. A value assigned through the setter is kept only while its unitId matches.
		/// </summary>
		public LDHandler.Unit ParentUnit
		{
			get {
				if (m_ParentUnit == null || m_ParentUnit.unitId != this.unitId) {
					if (this.User == null || !this.User.Units.TryGetValue (this.unitId, out m_ParentUnit))
					{
						// Fallback when there is no User or the unit is not owned: a bare Unit
						// whose unitId comes from the character table row. If that id differs from
						// this.unitId, every read builds a fresh Unit.
						m_ParentUnit = new Unit ();
						m_ParentUnit.characterList = null;
						m_ParentUnit.setCharacterId = 0;
						m_ParentUnit.unitId = dtCharacter.unitId;
					}
				}

			return m_ParentUnit;
			}
			set{ m_ParentUnit = value; }
		}
		#endregion

		#region 장비의 레벨 합산
		// 착용중인 장비의 레벨 합산
		public int GetAllEquipLevels 
		{
			get 
			{
				int sum = 0;
				// Assumes the slots are keyed 1 to Count with no gaps. A missing key throws
				// KeyNotFoundException. Example: keys {1,2} are read, but keys {1,3} fail at slot
				// 2. A User must also be set.
				for (int i = 1; i < this.equipments.Count + 1; i++) 
				{
					if (this.equipments [i] != 0 && this.User.EquipmentsSet.ContainsKey (this.equipments [i])) 
					{
						sum += this.User.EquipmentsSet[this.equipments [i]].dtData.level;
					}
				}
				return sum;
			}
		}
		#endregion

		#region MyJob
		Job m_MyJob;
		/// <summary>
		/// Built once and then cached. A positive jobId found in the User's JobBag reuses that Job.
		/// Otherwise a new Job is made from the character table's jobId, and it is not added to any
		/// JobBag.
		/// </summary>
		public Job MyJob{
			get {
				if (m_MyJob == null) {
					if (this.jobId > 0) {
						if (this.User.JobBag.ContainsKey (jobId)) {
							m_MyJob = this.User.JobBag [jobId];
						} else {
							m_MyJob = LDHandler.Job.CreateJob (this.dtCharacter.jobId);
						}
					} else {
						m_MyJob = LDHandler.Job.CreateJob (this.dtCharacter.jobId);
					}
					// The back-link lets Job.User and Job.GetPassiveSkills reach this character's
					// User and equipment.
					m_MyJob.Character = this;
				}
				
				return m_MyJob;
			}
			set{ m_MyJob = value; }
		}
		#endregion

		#region Job의 exp 필드 접근
		/// <summary>
		/// Reads and writes go straight to the Job, so changing totalExp here also changes exp and
		/// maxExp the next time they are read.
		/// </summary>
		public int totalExp{ 
			get{ return this.MyJob.totalExp; }
			set{ this.MyJob.totalExp = value; }
		}
		#endregion

		#region Weapon
		/// <summary>
		/// Reading this property can change equipments. A missing or 0 weapon slot is filled with
		/// the job's default weapon id, so later loops over equipments.Values also see that id.
		/// </summary>
		public int weaponItemEquipId
		{
			get
			{
				if(equipments.ContainsKey(1) == false)
				{
					// The job must resolve to a dtJob row here, or defaultWeaponId is read from
					// null.
					equipments.Add(1, MyJob.dtJob.defaultWeaponId);
				}
				else if(equipments[1] == 0)
				{
					equipments[1] = MyJob.dtJob.defaultWeaponId;
				}

				return equipments[1];
			}
			set
			{
				if(equipments.ContainsKey(1) == false)
				{
					equipments.Add(1, value);
				}
				else
				{
					equipments[1] = value;
				}
			}
		}
		#endregion

		#region Armor
		/// <summary>
		/// Slot 2 returns 0 when absent. Unlike the weapon getter, this getter never writes into
		/// the dictionary.
		/// </summary>
		public int bodyItemEquipId
		{
			get
			{
				if(equipments.ContainsKey(2) == false)
				{
					return 0;
				}

				return equipments[2];
			}
			set
			{
				// The dictionary indexer adds the key if missing and replaces it otherwise, so
				// this setter needs no ContainsKey check.
				equipments[2] = value;
			}
		}
		#endregion

		#region 몬스터가 착용중인 장비의 타입별 아이템 아이디 얻어오기



		/// <summary>
		/// The type index is one more than the slot key. Example: GetEquipByType(2) returns slot 1
		/// (the weapon), and a missing slot returns 0.
		/// </summary>
		public int GetEquipByType( int index )
		{
			if (this.equipments.ContainsKey( index-1 ))
				return this.equipments[index-1];

			return 0;
		}


		#endregion

		#region 예외적인 애니매이션을 다른 애니매이션으로 사용하기.
		/// <summary>
		/// Built on the first FindExceptAni call from dtCharacter.customAnim and never rebuilt,
		/// even if dtCharacterId changes later.
		/// </summary>
		private Dictionary<string, string> m_ExecptAni = null;

		public string FindExceptAni(string _key)
		{

			if( m_ExecptAni == null )
			{
				m_ExecptAni = new Dictionary<string, string>();

				if ( false == string.IsNullOrEmpty( dtCharacter.customAnim ) )
				{
					// Expects comma-separated key=value pairs. Example: "idle=idle_b,run=run_b"
					// maps idle to idle_b and run to run_b.
					string[] values = dtCharacter.customAnim.Split(',');

					foreach( string v in values)
					{
						string[] keyValue = v.Split('=');

						if( keyValue.Length != 2)
						{
							Debug.LogError("FindExceptAni() keyValue Length is Not 2 : " + keyValue);
						}

						// If a key appears again, the first value is kept and an error is logged.
						if( false == m_ExecptAni.ContainsKey( keyValue[0]) )
						{
							m_ExecptAni.Add( keyValue[0], keyValue[1]);
						}
						else
						{
							Debug.LogError("FindExceptAni Error....Ani Key is Duplicate.. : " + keyValue[0]);
						}
					}
				}
			}		

			if(m_ExecptAni.ContainsKey(_key))
			{
				return m_ExecptAni[_key];
			}

			// An empty string means no override. FindAniClipName tests for this to fall through to
			// the animation table.
			return string.Empty;
		}
		#endregion

		/// <summary>
		/// The table row of the weapon in slot 1: the owned equipment's row, else the job's
		/// default weapon, as attackTypeId reads it.
		/// </summary>
		public _Datatable.ItemEquip FindWeaponEquipData()
		{
			if (this.User != null && this.User.EquipmentsSet.ContainsKey(this.weaponItemEquipId))
				return Datatable.Inst.dtItemEquip[this.User.EquipmentsSet[this.weaponItemEquipId].dtItemEquipId];
			return Datatable.Inst.dtItemEquip[this.MyJob.dtJob.defaultWeaponId];
		}

		/// <summary>
		/// The clip for an action: the character's own customAnim entry first, else the AnimData
		/// row for the weapon's group and the action, else the action's own name.
		/// </summary>
		public string FindAniClipName(string _aniType)
		{
			string clip = FindExceptAni(_aniType);
			if (!string.IsNullOrEmpty(clip))
				return clip;
			// Scans every AnimData row in the table's value order and returns the first clip whose
			// weapon group and action both match. FindWeaponEquipData must find a table row for
			// the weapon or the job default, or its indexer throws.
			int weapon = FindWeaponEquipData().group;
			foreach (var anim in Datatable.Inst.dtAnimData.Values)
			{
				if (anim.weapon == weapon && anim.action == _aniType)
					return anim.clip;
			}
			return _aniType;
		}

		#region 캐릭터 테이블 데이터

		_Datatable.Character m_CharTableData;
		/// <summary>
		/// Looked up again whenever the cached row's characterId differs from dtCharacterId. If the
		/// id is missing from the table, the result is null, and getters that use it (ParentUnit's
		/// fallback, MyJob, FindExceptAni) will fail on that null.
		/// </summary>
		public _Datatable.Character dtCharacter
		{
			get
			{
				if(m_CharTableData == null || m_CharTableData.characterId != this.dtCharacterId)
				{
					Datatable.Inst.dtCharacter.TryGetValue (this.dtCharacterId, out m_CharTableData);
				}
				return m_CharTableData;
			}
		}
		#endregion

		#region 레벨
		/// <summary>
		/// Level lives on the Job, so characters that share one Job object also share its level.
		/// </summary>
		public int level
		{
			get{ return this.MyJob.level; }
			set{ this.MyJob.level = value; }
		}
		#endregion

		#region 최대 레벨
		public int maxLevel
		{
			get{ return MyJob.maxLevel; }
		}
		#endregion

		#region exp
		public int exp
		{
			get{ return this.MyJob.exp; }
		}
		#endregion

		#region maxExp
		public int maxExp
		{
			get{ return this.MyJob.maxExp; }
		}
		#endregion

		#region remainExp
		public int remainExp
		{
			get{ return this.MyJob.remainExp; }
		}
		#endregion

		#region 공격타입
		/// <summary>
		/// Uses the owned weapon's table typeId if the weapon is in EquipmentsSet, and otherwise
		/// the job's default weapon. Reading weaponItemEquipId can fill slot 1 first.
		/// </summary>
		public int attackTypeId
		{
			get
			{
				int sum = 0;
				if(this.User != null && this.User.EquipmentsSet.ContainsKey(this.weaponItemEquipId))
				{
					sum = Datatable.Inst.dtItemEquip [this.User.EquipmentsSet[this.weaponItemEquipId].dtItemEquipId].typeId;
				}
				else
				{
					sum = Datatable.Inst.dtItemEquip [this.MyJob.dtJob.defaultWeaponId].typeId;
				}

				// A typeId of 0 on the weapon row means none, and the job's own typeId is used
				// instead.
				if (sum == 0) 
				{
					sum = MyJob.dtJob.typeId;
				}

				return sum;
			}
		}
		#endregion

		#region 방어타입
		/// <summary>
		/// Unlike the attack side, there is no default armor. Without owned body armor, sum stays 0
		/// and the job's typeId is used.
		/// </summary>
		public int defenceTypeId
		{
			get
			{
				int sum = 0;
				if(this.User != null && this.User.EquipmentsSet.ContainsKey(this.bodyItemEquipId))
				{
					sum = Datatable.Inst.dtItemEquip [this.User.EquipmentsSet[this.bodyItemEquipId].dtItemEquipId].typeId;
				}

				if (sum == 0) 
				{
					sum = MyJob.dtJob.typeId;
				}

				return sum;
			}
		}
		#endregion

		#region 공격속성

		/// <summary>
		/// Same steps as attackTypeId, but reads attrId from the weapon row and then from the job.
		/// </summary>
		public int attackAttributeId
		{
			get
			{
				int sum = 0;
				if(this.User != null && this.User.EquipmentsSet.ContainsKey(this.weaponItemEquipId))
				{
					sum = Datatable.Inst.dtItemEquip [this.User.EquipmentsSet[this.weaponItemEquipId].dtItemEquipId].attrId;
				}
				else
				{
					sum = Datatable.Inst.dtItemEquip [this.MyJob.dtJob.defaultWeaponId].attrId;
				}

				if (sum == 0) 
				{
					sum = MyJob.dtJob.attrId;
				}

				return sum;
			}
		}
		#endregion

		#region 방어속성

		public int defenceAttributeId
		{
			get
			{
				int sum = 0;
				if(this.User != null && this.User.EquipmentsSet.ContainsKey(this.bodyItemEquipId))
				{
					sum = Datatable.Inst.dtItemEquip [this.User.EquipmentsSet[this.bodyItemEquipId].dtItemEquipId].attrId;
				}

				if (sum == 0) 
				{
					sum = MyJob.dtJob.attrId;
				}

				return sum;
			}
		}
		#endregion

		#region 스텟accesser
		#region HP
		/// <summary>
		/// Job hp plus the hp bonus of every item in equipments that the User owns in
		/// EquipmentsSet. Example: job hp 1750 with two owned items giving 120 and 30 returns 1900.
		/// Items that are not owned add nothing.
		/// </summary>
		public int hp
		{
			get
			{
				int charHp = MyJob.hp;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charHp += this.User.EquipmentsSet[itemEquipId].hp;
					}
				}

				return charHp;
			}
		}
		#endregion

		#region ATK
		public int atk
		{
			get
			{
				int charAtk = MyJob.atk;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charAtk += this.User.EquipmentsSet[itemEquipId].atk;
					}
				}

				return charAtk;
			}
		}
		#endregion

		#region 공격속도
		public int attackSpeed
		{
			get
			{
				int atkSpeed = MyJob.attackSpeed;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						atkSpeed += this.User.EquipmentsSet[itemEquipId].attackSpeed;
					}
				}

				return atkSpeed;
			}
		}

		#endregion

		#region Def
		public int def
		{
			get
			{
				int charDef = MyJob.def;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charDef += this.User.EquipmentsSet[itemEquipId].def;
					}
				}

				return charDef;
			}
		}
		#endregion

		#region CritRate
		/// <summary>
		/// The double-valued stats add up item bonuses without truncation, while int stats like hp
		/// and atk use each item's already-floored value.
		/// </summary>
		public double critRate
		{
			get
			{
				double charCritRate = MyJob.critRate;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charCritRate += this.User.EquipmentsSet[itemEquipId].critRate;
					}
				}

				return charCritRate;
			}
		}
		#endregion

		#region CritDamage
		public double critDmg
		{
			get
			{
				double charCritDmg = MyJob.critDmg;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charCritDmg += this.User.EquipmentsSet[itemEquipId].critDmg;
					}
				}

				return charCritDmg;
			}
		}
		#endregion

		#region Hit
		public double hit
		{
			get
			{
				double charHit = MyJob.hit;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charHit += this.User.EquipmentsSet[itemEquipId].hit;
					}
				}

				return charHit;
			}
		}
		#endregion

		#region Dodge
		public double dodge
		{
			get
			{
				double charDodge = MyJob.dodge;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charDodge += this.User.EquipmentsSet[itemEquipId].dodge;
					}
				}

				return charDodge;
			}
		}
		#endregion

		#region Mr
		public double mr
		{
			get
			{
				double charMr = MyJob.mr;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charMr += this.User.EquipmentsSet[itemEquipId].mr;
					}
				}

				return charMr;
			}
		}
		#endregion

		#region Penetration
		public double penetration
		{
			get
			{
				double charPenetration = MyJob.penetration;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charPenetration += this.User.EquipmentsSet[itemEquipId].penetration;
					}
				}

				return charPenetration;
			}
		}
		#endregion

		#region Drain
		public double drain
		{
			get
			{
				double charDrain = MyJob.drain;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charDrain += this.User.EquipmentsSet[itemEquipId].drain;
					}
				}

				return charDrain;
			}
		}
		#endregion
		#region AttackReflectRate
		public double counterAttack
		{
			get
			{
				double charCounterAttack = MyJob.counterAttack;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charCounterAttack += this.User.EquipmentsSet[itemEquipId].counterAttack;
					}
				}

				return charCounterAttack;
			}
		}
		#endregion
		#region DoubleAttack
		public double bonusAttack
		{
			get
			{
				double charBonusAttack = MyJob.bonusAttack;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charBonusAttack += this.User.EquipmentsSet[itemEquipId].bonusAttack;
					}
				}

				return charBonusAttack;
			}
		}
		#endregion
		#region DamageReduction
		public double resistDmg
		{
			get
			{
				double charResistDmg = MyJob.resistDmg;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charResistDmg += this.User.EquipmentsSet[itemEquipId].resistDmg;
					}
				}

				return charResistDmg;
			}
		}
		#endregion
		#region ResistNormal
		public double resistNormal
		{
			get
			{
				double charResistNormal = MyJob.resistNormal;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charResistNormal += this.User.EquipmentsSet[itemEquipId].resistNormal;
					}
				}

				return charResistNormal;
			}
		}
		#endregion
		#region ResistSpecial
		public double resistSpecial
		{
			get
			{
				double charResistSpecial = MyJob.resistSpecial;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charResistSpecial += this.User.EquipmentsSet[itemEquipId].resistSpecial;
					}
				}

				return charResistSpecial;
			}
		}
		#endregion
		#region Endurance
		public double endurance
		{
			get
			{
				double charEndurance = MyJob.endurance;
				foreach(int itemEquipId in equipments.Values)
				{
					if(this.User != null && this.User.EquipmentsSet.ContainsKey(itemEquipId))
					{
						charEndurance += this.User.EquipmentsSet[itemEquipId].endurance;
					}
				}

				return charEndurance;
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Grades 1 to 4 select promotionId_0 to promotionId_3 from the character table. Any other
		/// grade returns 0, which IsEnablePromotion treats as "no promotion".
		/// </summary>
		public int GetCurrentPromotionID()
		{
			if (this.MyJob.grade == 1) 
			{
				return this.dtCharacter.promotionId_0;
			}
			else if (this.MyJob.grade == 2) 
			{
				return this.dtCharacter.promotionId_1;
			}
			else if (this.MyJob.grade == 3) 
			{
				return this.dtCharacter.promotionId_2;
			}
			else if (this.MyJob.grade == 4) 
			{
				return this.dtCharacter.promotionId_3;
			}

			return 0;
		}

		/// <summary>
		/// Counts books in the global play user's UseItems, not in this.User. A non-zero promotion
		/// id must exist in dtCharacterPromotion, or the indexer throws.
		/// </summary>
		public bool IsEnablePromotion()
		{
			int promotionId = GetCurrentPromotionID ();
			LDHandler.User user = LDHandler.Inst.m_PlayUser;

			if (promotionId != 0) 
			{
				_Datatable.CharacterPromotion promotionData = Datatable.Inst.dtCharacterPromotion [promotionId];

				int bookCount0 = user.UseItems.ContainsKey (promotionData.book_0) ? user.UseItems [promotionData.book_0].count : 0;
				int bookCount1 = user.UseItems.ContainsKey (promotionData.book_1) ? user.UseItems [promotionData.book_1].count : 0;
				int bookCount2 = user.UseItems.ContainsKey (promotionData.book_2) ? user.UseItems [promotionData.book_2].count : 0;

				// All three book requirements must be met together. Example: needs of 5, 2 and 0
				// are met by holdings of 5, 3 and none, because a missing book counts as 0 and 0
				// >= 0.
				return (bookCount0 >= promotionData.bookCount_0 && bookCount1 >= promotionData.bookCount_1 && bookCount2 >= promotionData.bookCount_2);
			}

			return false;
		}
		#endregion
	}
	#endregion

	#endregion

	#region Dice

	/// <summary>
	/// level starts at 1 so the exp lookups in Dice have a valid first row before the server fills
	/// in a level.
	/// </summary>
	public class _Dice : NetElement
	{
		public int id;
		public int totalExp;
		public int level = 1;


		public _Dice()
		{
		}
	}

	public class Dice : _Dice
	{
		public Dice()
		{
		}

		public _Datatable.Dice dtDice
		{
			get 
			{
				if (Datatable.Inst.dtDice.ContainsKey (id)) {
					return Datatable.Inst.dtDice [id];
				} else {
					return null;
				}


			}
		}


		/// <summary>
		/// Exp earned within the current level. Example: totalExp 450 with a table totalExp of 300
		/// for this level gives 150. The level must be a key in dtDiceExp.
		/// </summary>
		public int currnetExp
		{
			get
			{
				return 	this.totalExp - Datatable.Inst.dtDiceExp[this.level].totalExp;
			}

		}	
		/// <summary>
		/// Returns -1 once level reaches DiceLevelMax, so callers must treat -1 as "no further
		/// target".
		/// </summary>
		public int currentTargetExp{
			get {
				if (this.level >= GameSetting.Inst.DiceLevelMax) {
					Debug.LogWarning ("dice level is Max");
					return -1;
				} else {
					return Datatable.Inst.dtDiceExp [this.level].exp;
				}

			}
		}

		/// <summary>
		/// Chance that a controlled roll lands. It starts from 1/faces, adds a level bonus taken
		/// from the dice row's excellentBonus list, subtracts the dungeon jamming values, adds a
		/// dungeon passive, and never goes below 1/faces. The dice id must exist in the table.
		/// </summary>
		public float DiceControlRate(DiceMode _diceMode, bool isEnterDungeon, bool isExistDungeonKeeper)
		{
			_Datatable.Dice diceData = dtDice;

			double diceLevelBonusRate = 0.0;
			List<double> bonus_Double = diceData.excellentBonus.GetDoubles ();
			// The level is clamped into the list's range, so levels past the end reuse the last
			// entry. Example: level 7 with five bonuses reads index 4.
			int l = Mathf.Clamp (level, 1, bonus_Double.Count);
			diceLevelBonusRate = bonus_Double [l - 1];

			float rand = 0.0f;
			float amauletRatio = 0.0f;
			float rapidBoostRatio = 0.0f;

			// 주사위 타입에 따른 기본 Rand
			switch (_diceMode) {
			// Any mode not named below falls through to the six-sided base of 1/6.
			case DiceMode.DICE_6:
			default:
				rand = 1.0f / 6.0f;
				break;
			case DiceMode.DICE_4:
				rand = 1.0f / 4.0f;
				break;
			case DiceMode.DICE_4x2:
				rand = 1.0f / 8.0f;
				break;
			}

			float controlRate = (float)(rand + diceLevelBonusRate + amauletRatio);

            float jammingValue = 0;
            float jammingValue_DungeonKeeper = 0;
            float jammingValue_DungeonEnter = 0;
            // Each jamming value is subtracted only when its flag is set. BoardManager.inst must
            // exist whenever a flag is true.
            if(isExistDungeonKeeper)
                jammingValue_DungeonKeeper = BoardManager.inst.jammingDungeonKeeper;

            if(isEnterDungeon)
                jammingValue_DungeonEnter = BoardManager.inst.jammingDungeonEnter;

            float act_Overwrite_Passive_Value = 0;
            // The passive manager receives 0 and returns a value through the out parameter.
            // Whatever it writes is added to the rate below.
            PassiveSkillManager.Instance.CheckApplyAtivateDungeonPassive(DungeonPassive.dicecontrolrate, act_Overwrite_Passive_Value, false, false, out act_Overwrite_Passive_Value);

            jammingValue = controlRate + rapidBoostRatio - jammingValue_DungeonEnter - jammingValue_DungeonKeeper + act_Overwrite_Passive_Value;       
                // Example: DICE_6 (0.1667) plus a bonus of 0.05, minus a jamming value of 0.1,
                // gives 0.1167. That is below 0.1667, so 0.1667 is returned.
                jammingValue = jammingValue < rand? rand :jammingValue;

            return jammingValue;

		}				
	}
	#endregion

	#region _Dungeon 
	public class _Dungeon : NetElement
	{
		public int id;
		public int tryCount;
		public long clearDate;
		public int clearCount;
		public string grade = string.Empty;
		public _Dungeon()
		{
		}
	}
	#endregion
	#region _Equipment
	/// <summary>
	/// Server equipment record. The main stat and two sub stats are enum ids with raw values,
	/// multiple scales them in GetBonusStat, and strengthen indexes dtStrengthen.
	/// </summary>
	public class _Equipment : NetElement
	{
		public int id;
		public int dtItemEquipId;
		public int strengthen;
		public int grade;
		public double strengthenBonus;
		public int mainStatEnum;
		public int subStatEnum1;
		public int subStatEnum2;
		public double mainStat;
		public double subStat1;
		public double subStat2;
		public int useCharacterId;
		public Dictionary<int, enchantSlot> enchantSlots;
		public float multiple;

		public _Equipment()
		{
		}
	}

	#region Equipment
	public class Equipment : _Equipment
	{
		public Equipment()
		{
		}
		/// <summary>
		/// Makes one passive skill for each enchant slot that has both a gem and an effect, copying
		/// skillId and level from the skill row. enchantSlots must not be null, and both table
		/// lookups throw on a missing id.
		/// </summary>
		public List<SimulationPassiveSkill> GetPassiveSkills()
		{
			var ret = new List<SimulationPassiveSkill>();
			foreach(var enchant in this.enchantSlots.Values)
			{
				if (enchant.gemId != 0 && enchant.enchantEffectId != 0) {
					var passive = new SimulationPassiveSkill ();
					var key = Datatable.Inst.dtEnchantEffect [enchant.enchantEffectId].skillUid;
					var row = Datatable.Inst.dtSkill [key];
					passive.skillId = row.skillId;
					passive.level = row.level;
					ret.Add (passive);
				}
			}
			return ret;
		}
		_Datatable.ItemEquip m_dtEquipItem;
		/// <summary>
		/// Looked up again when dtItemEquipId changes. Unlike the TryGetValue caches elsewhere, the
		/// indexer throws on an id missing from the table.
		/// </summary>
		public _Datatable.ItemEquip dtData
		{ 
			get
			{
				if (this.m_dtEquipItem == null || this.m_dtEquipItem.itemId != this.dtItemEquipId) 
				{
					this.m_dtEquipItem = Datatable.Inst.dtItemEquip[this.dtItemEquipId];
				}
				return this.m_dtEquipItem;
			}
		}

		/// <summary>
		/// Integer stats floor the scaled bonus. Example: an atk bonus of 120 with a multiple of
		/// 1.25 is 150.0, and a bonus of 150 with a multiple of 1.25 is 187.5, which floors to 187.
		/// </summary>
		public int hp
		{
			get
			{				
				return (int)Math.Floor(GetBonusStat((int)Stat.hp));
			}
		}

		public int atk
		{
			get
			{
				return (int)Math.Floor(GetBonusStat((int)Stat.atk));
			}
		}

		public int attackSpeed
		{
			get
			{
				return (int)Math.Floor(GetBonusStat((int)Stat.attackSpeed));
			}
		}

		public int def
		{
			get
			{
				return (int)Math.Floor(GetBonusStat((int)Stat.def));
			}

		}

		public double critRate
		{
			get{	 
				return GetBonusStat ((int)Stat.critRate);
			}
		}

		public double critDmg
		{
			get{	
				return GetBonusStat ((int)Stat.critDmg);
			}
		}

		public double hit
		{
			get{ 	
				return GetBonusStat ((int)Stat.hit);
			}
		}

		public double dodge
		{
			get{
				return GetBonusStat ((int)Stat.dodge);
			}
		}

		public double mr
		{
			get
			{
				return GetBonusStat((int)Stat.mr);
			}
		}

		public double penetration
		{
			get
			{
				return GetBonusStat((int)Stat.penetration);
			}
		}

		public double drain
		{
			get
			{
				return GetBonusStat((int)Stat.drain);
			}
		}

		public double counterAttack
		{
			get
			{
				return GetBonusStat((int)Stat.counterAttack);
			}
		}

		public double bonusAttack
		{
			get
			{
				return GetBonusStat((int)Stat.bonusAttack);
			}
		}

		public double resistDmg
		{
			get
			{
				return GetBonusStat((int)Stat.resistDmg);
			}
		}

		public double resistNormal
		{
			get
			{
				return GetBonusStat((int)Stat.resistNormal);
			}
		}

		public double resistSpecial
		{
			get
			{
				return GetBonusStat((int)Stat.resistSpecial);
			}
		}

		public double endurance
		{
			get
			{
				return GetBonusStat((int)Stat.endurance);
			}
		}

		public _Datatable.ItemEquip itemEquip
		{
			get{ return Datatable.Inst.dtItemEquip[dtItemEquipId]; }
		}
		/// <summary>
		/// Adds every one of the three stat slots whose enum matches, each scaled by multiple.
		/// Example: mainStatEnum atk with 100 and subStatEnum1 atk with 20, at multiple 1.5, gives
		/// 180. A stat in no slot gives 0.
		/// </summary>
		private double GetBonusStat(int stat)
		{
			double value = 0;

			if (stat == mainStatEnum) 
			{
				value += mainStat * multiple;
			}

			if (stat == subStatEnum1) 
			{
				value += subStat1 * multiple;
			}

			if (stat == subStatEnum2)
			{
				value += subStat2 * multiple;
			}

			return value;
		}

		/// <summary>
		/// Converts the main stat enum number into its Stat name. The sub-stat strings below return
		/// empty when the enum is 0.
		/// </summary>
		public string mainStatString
		{
			get
			{
				return ((Stat)mainStatEnum).ToString();
			}
		}

		public string subStat1String
		{
			get
			{
				if (subStatEnum1 == 0)
					return string.Empty;
				return ((Stat)subStatEnum1).ToString();
			}
		}

		public string subStat2String
		{
			get
			{
				if (subStatEnum2 == 0)
					return string.Empty;
				return ((Stat)subStatEnum2).ToString();
			}
		}

		/// <summary>
		/// Removes this item's scaled share of a stat from value, using the current strengthen
		/// level's multiplier and checking main, sub1, sub2 in that order. Only the first matching
		/// slot is removed. Example: value 500, main stat 100 and multiplier 1.2 return 380.
		/// </summary>
		public double GetCompareStat(int stat, double value)
		{
			var sReinforce = (float)Datatable.Inst.dtStrengthen[strengthen].value;
			// Stat ids 1 to 4 are handled in integers, with value and the share each truncated.
			// All other ids are handled in doubles.
			if (stat == 1 || stat == 2 || stat == 3 || stat == 4) 
			{
				if (stat == mainStatEnum) 
				{
					return (int)value - (int)((mainStat) * sReinforce);
				}
				else if (stat == subStatEnum1) 
				{					
					return (int)value - (int)((sReinforce) * subStat1 );
				}
				else if (stat == subStatEnum2) 
				{				
					return (int)value - (int)((sReinforce) * subStat2);
				}
			}
			else
			{
				if (stat == mainStatEnum) 
				{
					return value - (mainStat) * sReinforce;
				}
				else if (stat == subStatEnum1) 
				{					
					return value - (sReinforce) * subStat1;
				}
				else if (stat == subStatEnum2) 
				{				
					return value - (sReinforce) * subStat2;
				}
			}
			return value;
		}

		/// <summary>
		/// Text for what the last strengthen level added to one stat slot: index 0 is main, 1 is
		/// sub1, 2 is sub2. Returns null when not strengthened. The dtStrengthen rows for
		/// strengthen and strengthen - 1 must both exist.
		/// </summary>
		public string GetStrengthenStatAddValue(int index)
		{
			if (strengthen <= 0)
				return null;

			double dValue = 0;
			int stat = 0;


			if (index == 0) 
			{
				dValue = mainStat ;
				stat = mainStatEnum;

			} 
			else if (index == 1) 
			{				
				dValue = subStat1;
				stat = subStatEnum1;

			} 
			else if (index == 2) 
			{				
				dValue = subStat2;
				stat = subStatEnum2;
			}

			if (stat == 1 || stat == 2 || stat == 4 || stat == 3) {
				// Example: a main stat of 100 with multipliers 1.2 now and 1.1 before gives
				// (int)120 minus (int)110, which is 10, put into the stat's format string.
				return string.Format (Datatable.Inst.dtStatDataType [stat].type, (int)((dValue) * Datatable.Inst.dtStrengthen [strengthen].value) - (int)((dValue) * (Datatable.Inst.dtStrengthen [strengthen - 1].value)));
			}
			// Non-integer stats take the same difference without truncation, times the stat's
			// display factor from dtStatDataType, before formatting.
			return string.Format (Datatable.Inst.dtStatDataType [stat].type, (dValue * Datatable.Inst.dtStrengthen [strengthen].value - (dValue) * (Datatable.Inst.dtStrengthen [strengthen - 1].value)) * Datatable.Inst.dtStatDataType [stat].times);
		}		
	}
	#endregion Equipment

	#region _enchantSlot
	/// <summary>
	/// One enchant socket. A gemId or enchantEffectId of 0 means the socket adds no passive in
	/// GetPassiveSkills.
	/// </summary>
	public class _enchantSlot : NetElement
	{
		public int id;
		public int enchantEffectId;
		public int gemId;
		public _enchantSlot()
		{
		}
	}
	#endregion

	#region enchantSlot
	public class enchantSlot : _enchantSlot
	{
		public enchantSlot()
		{
		}
	}

	#endregion enchantSlot

	#endregion

	#region _Friend
	/// <summary>
	/// Friend record. The UnitId to ArmorId fields describe the friend's shown unit, and the dates
	/// are milliseconds since the Unix epoch.
	/// </summary>
	public class _Friend : NetElement
	{
		public string nickname;
		public int level;
		public long lastLogin;
		public long uidUser;
		public string uniqueName;
		public long sendFriendPointDate;
		public long dungeonPartnerDate;

		public int UnitId;
		public int CharacterId;
		public Job Job;
		public int SkinId;
		public int WeaponId;
		public int ArmorId;

		public _Friend ()
		{
		}
	}

	public class Friend : _Friend
	{
		public Friend()
		{
		}

		/// <summary>
		/// True when the last partner date, as a UTC calendar day, is before today's synced UTC
		/// day. Example: partnered at 23:50 yesterday UTC gives true right after midnight, while
		/// partnered at 00:10 today gives false until tomorrow.
		/// </summary>
		public bool isDungeonEntryEnable
		{
			get
			{
				var dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); 
				var dungeonPartnerDateTime = dt.AddMilliseconds (dungeonPartnerDate);
				return dungeonPartnerDateTime.Date < Inst.SyncUtcNow.Date;
			}
		}


	}

	/// <summary>
	/// A Friend that also carries the tower id it belongs to.
	/// </summary>
	public class TowerFriend : Friend
	{
		public int towerId;
		public TowerFriend()
		{
		}
	}
	#endregion _Friend
	#region _FriendRequest
	public class _FriendRequest : NetElement
	{
		public string nickname;
		public int level;
		public int SkinId;
		public long lastLogin;
		public long uidUser;
		public string uniqueName;
		public string uuid;

		public _FriendRequest()
		{
		}
	}
	#endregion
	#region FriendRequest
	public class FriendRquest : _FriendRequest
	{
		public FriendRquest()
		{
		}
	}
	#endregion
	#region _Job
	/// <summary>
	/// Raw job record. skills lists the job's active skill ids, setSkills the equipped active ids,
	/// and passiveSkills the passive ids. All three are resolved against the User's skill
	/// dictionaries.
	/// </summary>
	public class _Job : NetElement
	{
		public int id;
		public int level;
		public int dtJobId;
		public int totalExp;
		public int grade;
		public List<int> skills = new List<int>();
		public List<int> setSkills = new List<int>();
		public List<int> passiveSkills = new List<int>();

		public _Job()
		{
		}
	}
	#endregion
	#region Job
	/// <summary>
	/// Adds client-side caches to the raw job: derived exp values, the grade table row, and passive
	/// skills grouped by stat and by dungeon effect.
	/// </summary>
	public class Job : _Job
	{
		//클라이언트 데이터
		int m_UpdateSaveExp = 0;
		/// <summary>
		/// m_Exp and m_MaxExp are refreshed only by UpdateSaveTotalExp. m_UpdateSaveExp records the
		/// totalExp they were computed from.
		/// </summary>
		int m_Exp = 0;								//exp
		int m_MaxExp = 0;							// maxexp
		

		_Datatable.JobLevel m_dtJobLevel;

		#region 권한
		LDHandler.CharacterInfo m_Character;
		/// <summary>
		/// Reads through the owning character, so Character must be set first, for example by
		/// CharacterInfo.MyJob. Otherwise this throws.
		/// </summary>
		public LDHandler.User User { get { return m_Character.User; } }

		public LDHandler.CharacterInfo Character
		{
			get{ return m_Character; }
			set{ m_Character = value; }
		}
		#endregion
		/// <summary>
		/// Shared counter for jobs made on the client. CreateJob increments it before use, so the
		/// ids run 1, 2, 3 for the life of the process.
		/// </summary>
		static public int tempUID = 0;
		public Job()
		{
		}
	
		#region Passive
		/// <summary>
		/// Lazy caches, built from job and equipment passives and cleared by ResetPassives.
		/// OnUpdated rebuilds both when a Character is set.
		/// </summary>
		Dictionary<Stat, List<SimulationPassiveSkill>> m_StatPassives;
		Dictionary<DungeonPassive, List<SimulationPassiveSkill>> m_DungeonPassives;

		/// <summary>
		/// Clears both caches. The next DungeonPassives read or GetPassiveStatValue call rebuilds
		/// them from the current skills and equipment.
		/// </summary>
		public void ResetPassives()
		{
			m_StatPassives = null;
			m_DungeonPassives = null;
		}
		/// <summary>
		/// Built on first read from GetPassiveSkills, which needs Character to be set.
		/// </summary>
		public Dictionary<DungeonPassive, List<SimulationPassiveSkill>> DungeonPassives
		{
			get
			{
				if (m_DungeonPassives == null)
				{
					m_DungeonPassives = MakeDungeonPassives (GetPassiveSkills ());
				}
				return m_DungeonPassives;
			}
		}
		#endregion

		#region DataTable
		// 잡 등급 테이블 데이터 가져오기
		public _Datatable.JobLevel dtJobLevel
		{ 
			// Fetched again whenever the cached row's rank differs from Grade. The indexer throws
			// if that grade has no row.
			get
			{
				if (m_dtJobLevel == null || m_dtJobLevel.rank != this.Grade) 
				{
					m_dtJobLevel = Datatable.Inst.dtJobLevel[this.Grade];
				}
				return m_dtJobLevel;
			}
		}
		#endregion

		#region grade
		/// <summary>
		/// A grade of 0 or below is written back as 1, so reading Grade can change the raw grade
		/// field.
		/// </summary>
		public int Grade {
			get {
				if (grade <= 0) {
					grade = 1;
				}
				return grade;
			}
		}

		#endregion

		#region Level & Exp
		// totalExp를 이용해 exp, maxExp를 구한다(역으로)
		void UpdateSaveTotalExp()
		{
			// Recomputes when totalExp has changed or maxExp is still 0. Example: totalExp 350,
			// with 300 needed to reach the current level, gives exp 50, and maxExp is the size of
			// the current level. Each recompute writes four warnings to the log.
			if (this.totalExp != m_UpdateSaveExp || m_MaxExp == 0) 
			{
				// 전체 경험치에서(서버에서 저장된) 해당 레벨에 기본 경험치 값을 뺀 것을 exp로 설정
				// 배경 : 해당 레벨에서의 경험치만 유저에게 표시해 주어야 하니까
				m_Exp = this.totalExp - TableExtendsMethods.GetTotalExp (Datatable.Inst.dtJobEXP, this.dtJob.expId, this.level - 1);

				// 이전의 exp와 앞으로 업데이트 될 exp가 서로 다르면 레벨의 총 exp값을 갱신한다.
				m_MaxExp = TableExtendsMethods.GetMaxExpByLevel (Datatable.Inst.dtJobEXP, dtJob.expId, this.level);

				// 이전 갱신 exp를 저장한다.
				m_UpdateSaveExp = this.totalExp;
				Debug.LogWarning("total exp : " + this.totalExp);
				Debug.LogWarning("level -1 exp : " + TableExtendsMethods.GetTotalExp (Datatable.Inst.dtJobEXP, dtJob.expId, this.level-1));
				Debug.LogWarning("m_exp : " + m_Exp);
				Debug.LogWarning("m_MaxExp : " + m_MaxExp);
			}
		}
		#endregion
		/// <summary>
		/// For each DungeonPassive other than none, collects the passives that PassiveSkillManager
		/// reports as having that effect. Only effects with at least one passive get a key, so an
		/// empty source gives an empty map.
		/// </summary>
		Dictionary<DungeonPassive, List<SimulationPassiveSkill>> MakeDungeonPassives(List<SimulationPassiveSkill> _sources)
		{
			Dictionary<DungeonPassive, List<SimulationPassiveSkill>> dic = new Dictionary<DungeonPassive, List<SimulationPassiveSkill>> ();
			if (_sources != null && _sources.Count > 0) 
			{
				System.Array arr = Enum.GetValues (typeof(DungeonPassive));
				foreach (object obj in arr) 
				{
					DungeonPassive ntype = (DungeonPassive)((int)obj);
					if (ntype == DungeonPassive.none)
						continue;
					List<SimulationPassiveSkill> list = new List<SimulationPassiveSkill> ();
					foreach (SimulationPassiveSkill passive_ in _sources) 
					{
						_Datatable.SkillPassiveEffect enableEffect = PassiveSkillManager.IsDungeonPassive (passive_, ntype);
						if (enableEffect != null)
							list.Add (passive_);
					}
					if(list.Count > 0)
						dic.Add (ntype, list);
				}
			}

			return dic;
		}

		/// <summary>
		/// Adds a key for every Stat except none, even when its list is empty. Each passive found
		/// for a stat is also given that effect's statValue through UpdateStatValue, which
		/// GetPassiveStatValue reads later.
		/// </summary>
		Dictionary<Stat, List<SimulationPassiveSkill>> MakePermanentStatPassives(List<SimulationPassiveSkill> _sources)
		{
			Dictionary<Stat, List<SimulationPassiveSkill>> dic = new Dictionary<Stat, List<SimulationPassiveSkill>> ();
			if (_sources != null && _sources.Count > 0) 
			{
				System.Array arr = Enum.GetValues (typeof(Stat));
				foreach (object obj in arr) 
				{
					Stat nType = (Stat)((int)obj);
					if (nType == Stat.none)
						continue;
					List<SimulationPassiveSkill> list = new List<SimulationPassiveSkill> ();
					dic.Add (nType, list);

					foreach (SimulationPassiveSkill passive_ in _sources) 
					{
						_Datatable.SkillPassiveEffect enableEffect = PassiveSkillManager.IsPermanentStatPassive (passive_, nType);
						if (enableEffect != null) 
						{
							// This writes into the passive object itself. That object is the same
							// instance held in the User's PassiveSkills, so the value is visible
							// wherever that skill is used.
							passive_.UpdateStatValue (nType, (float)enableEffect.statValue);
							list.Add (passive_);
						}

					}
				}
			}

			return dic;
		}

		/// <summary>
		/// Called when the record updates. With a Character present, both passive caches are
		/// rebuilt at once from a single GetPassiveSkills list. Without one, the old caches stay.
		/// </summary>
		public override void OnUpdated ()
		{
			base.OnUpdated ();
			if (Character != null) {
				var passives = this.GetPassiveSkills();
				m_StatPassives = MakePermanentStatPassives (passives);
				m_DungeonPassives = MakeDungeonPassives (passives);
			}
		}

		#region Skill

		#region 착용 스킬 리스트 얻어오기
		/// <summary>
		/// 장착된 액티브 스킬 획득
		/// </summary>
		/// <returns></returns>
		public List<SimulationActiveSkill> GetEquipSkills()
		{
			// Returns null when nothing is equipped. Otherwise it returns the equipped ids found
			// in the User's ActiveSkills, in setSkills order, skipping ids the user does not hold.
			if (setSkills.Count > 0) 
			{
				List<SimulationActiveSkill> skills = new List<SimulationActiveSkill>();
				foreach (var skillId in this.setSkills)
				{
					if(this.User.ActiveSkills.ContainsKey(skillId))
					{
						skills.Add(this.User.ActiveSkills[skillId]);
					}
				}

				return skills;
			}
			return null;
		}

		/// <summary>
		/// Same as GetEquipSkills but over all of the job's active ids, and also null when there
		/// are none.
		/// </summary>
		public List<SimulationActiveSkill> GetJobActiveSkills()
		{
			if (skills.Count > 0) 
			{
				List<SimulationActiveSkill> skills = new List<SimulationActiveSkill>();
				foreach (var skillId in this.skills)
				{
					if(this.User.ActiveSkills.ContainsKey(skillId))
					{
						skills.Add(this.User.ActiveSkills[skillId]);
					}
				}
				
				return skills;
			}
			return null;
		}

		/// <summary>
		/// Unlike the active getters, this never returns null. With no passive ids it returns an
		/// empty list, which GetPassiveSkills then adds to.
		/// </summary>
		public List<SimulationPassiveSkill> GetJobPassiveSkills()
		{
			List<SimulationPassiveSkill> passiveskills = new List<SimulationPassiveSkill>();
			if (passiveSkills.Count > 0) 
			{
				foreach (var skillId in this.passiveSkills)
				{
					if(this.User.PassiveSkills.ContainsKey(skillId))
					{
						passiveskills.Add(this.User.PassiveSkills[skillId]);
					}
				}
				
			}
			return passiveskills;
		}

		/// <summary>
		/// Job passives first, then the passives from the character's worn equipment, taken from
		/// Character.GetEquipments. Needs Character and its User.
		/// </summary>
		public List<SimulationPassiveSkill> GetPassiveSkills()
		{
			List<SimulationPassiveSkill> passiveskills = GetJobPassiveSkills();
			passiveskills.AddRange(Character.GetEquipments().GetPassiveSkills());
			return passiveskills;
			
		}
		#endregion

		#region 레벨 관련
		// exp를 넣으면 레벨을 반환
		public int GetLevel(int _exp)
		{
			// Level reached with this exp, read from the player-job exp table for this job's
			// expId.
			return TableExtendsMethods.GetLevel(Datatable.Inst.dtJobEXP, this.dtJob.expId, _exp); 
		}

		// 레벨을 넣으면 해당 레벨의 원래 경험치를 반환
		public int GetTotalExp(int _level)
		{
			return TableExtendsMethods.GetTotalExp(Datatable.Inst.dtJobEXP, this.dtJob.expId, _level); 
		}
		// 레벨을 입력하면 해당 레벨의 맥스 경험치를 반환
		public int GetMaxExpByLevel(int _level)
		{
			return TableExtendsMethods.GetMaxExpByLevel(Datatable.Inst.dtJobEXP, dtJob.expId, _level);
		}
		#endregion

		#region 직업 모드에서 배울 수 있는 모든 스킬 목록 ( 여기서 액티브 & 패시브 분리 )

		/// <summary>
		/// 직업 모드에서 배울수 있는 모든 스킬 목록( 여기서 액티브 & 패시브 분리 )
		/// </summary>
		/// <returns></returns>
		public List<SimulationSkill> GetJobAllSkills()
		{
			// The check covers both id lists. A job with neither returns null, and
			// GetEnableSkillCount then fails on Count.
			if (skills.Count > 0 || this.passiveSkills.Count > 0) 
			{
				// Passives go in before actives. A null active list, from a job with only passive
				// ids, adds nothing.
				List<SimulationSkill> skills = new List<SimulationSkill>();
				List<SimulationPassiveSkill> passiveSkills = this.GetJobPassiveSkills ();
				List<SimulationActiveSkill> activeSkills = this.GetJobActiveSkills ();
				if (passiveSkills != null) 
				{
					foreach (SimulationPassiveSkill pskill_ in passiveSkills)
					{
						skills.Add(pskill_);
					}
				}

				if (activeSkills != null) 
				{
					foreach (SimulationActiveSkill askill_ in activeSkills)
					{
						skills.Add (askill_);
					}
				}

				return skills;
			}
			return null;

		}

		/// <summary>
		///  배워진 스킬의 개수를 반환 ( 배워진 스킬이라는 것은... 스킬의 레벨이 1 이상 부터 )
		/// </summary>
		/// <returns>The enable skill count.</returns>
		public int GetEnableSkillCount() 
		{
			// Counts skills with Level above 0.
			List<SimulationSkill> allSkills = GetJobAllSkills ();
			int count = 0;
			for (int i = 0; i < allSkills.Count; i++) 
			{
				if (allSkills [i].Level > 0) 
				{
					count++;
				}
			}
			return count;
		}

		#endregion

		#region 스킬 아이디별 스킬 목록
		/// <summary>
		/// Gated on setSkills being non-empty, but it collects from skills, the job's full active
		/// list, keyed by skill id. A repeated id in skills makes Dictionary.Add throw.
		/// </summary>
		public Dictionary<int, SimulationSkill> GetActiveSkillWithSkillSetId()
		{
			if (setSkills.Count > 0)
			{
				Dictionary<int, SimulationSkill> skillDic = new Dictionary<int, SimulationSkill>();
				foreach (var skillId in this.skills)
				{
					if(this.User.ActiveSkills.ContainsKey(skillId))
					{
						skillDic.Add(skillId, this.User.ActiveSkills[skillId]);
					}
				}

				return skillDic;
			}
			return null;
		}

		public Dictionary<int, SimulationSkill> GetPassiveSkillWithSkillSetId()
		{
			if (setSkills.Count > 0)
			{
				Dictionary<int, SimulationSkill> skillDic = new Dictionary<int, SimulationSkill>();
				// As with the active map, the job's passive skills found among the user's passives
				// are included, keyed by skill id, and null is returned when setSkills is empty.
				foreach (var skillId in this.passiveSkills)
				{
					if(this.User.PassiveSkills.ContainsKey(skillId))
					{
						skillDic.Add(skillId, this.User.PassiveSkills[skillId]);
					}
				}

				return skillDic;
			}
			return null;
		}
		#endregion
		#endregion

		#region Job 데이블 검색
		// 해당 잡의 테이블을 찾아 반환
		public _Datatable.Job dtJob
		{ 
			get 
			{
				if (Datatable.Inst.dtJob.ContainsKey (this.dtJobId)) {
					return Datatable.Inst.dtJob [this.dtJobId]; 
				} else {
					return null;
				}

			}
		}
		#endregion JobData

		#region DungeonPassive
		/// <summary>
		/// Sums the effect value of every passive registered for this dungeon effect, counting only
		/// those whose CanUseSkill is true at call time. Returns 0 when the effect has no entry.
		/// </summary>
		public double GetDungeonPassiveValue(DungeonPassive _dungeonPassive)
		{
			double ret = 0;
			if (this.DungeonPassives.ContainsKey(_dungeonPassive))
			{
				List<SimulationPassiveSkill> list = DungeonPassives[_dungeonPassive];

				foreach (SimulationPassiveSkill skill in list)
				{
					if(skill.CanUseSkill())
					{
						ret += GameExtendsMethod.GetDungonePassiveValue(GameExtendsMethod.GetDungonePassiveEffects(skill.PassiveEffects, _dungeonPassive));
					}
				}
			}
			return ret;
		}
		#endregion DungeonPassive

		
		/// <summary>
		/// Builds the stat cache on first use, then sums the per-stat values that
		/// MakePermanentStatPassives stored on each passive. Example: two passives holding 0.05 and
		/// 0.03 for atk return 0.08.
		/// </summary>
		public double GetPassiveStatValue(Stat _stat)
		{
			double ret = 0;
			if (this.m_StatPassives == null) 
			{
				m_StatPassives = MakePermanentStatPassives (this.GetPassiveSkills ());
			}
			if (m_StatPassives.ContainsKey(_stat))
			{
				List<SimulationPassiveSkill> list = m_StatPassives[_stat];
				foreach(SimulationPassiveSkill passive in list)
				{
					ret += passive.GetStatValue(_stat);
				}
			}
			return ret;
		}

		#region StatValue
		/// <summary>
		/// Comes from the grade row, so promotion, by changing grade, can raise the cap.
		/// </summary>
		public int maxLevel
		{ 
			get { 
				return dtJobLevel.maxLevel; 
			}
		}
		
		public int exp
		{
			get { 	
				UpdateSaveTotalExp();
				return m_Exp;
			}
		}
		
		public int maxExp
		{
			get { 	
				UpdateSaveTotalExp();
				return m_MaxExp;
			}
		}

		/// <summary>
		/// Reads maxExp before exp. Both go through UpdateSaveTotalExp, so the second read finds
		/// the cache already current.
		/// </summary>
		public int remainExp
		{
			get
			{
				return maxExp - exp;
			}
		}

		public int hp
		{
			get {
                // Base value grows linearly with level. Example: hp 1000, levelUpHp 0.1 and level
                // 5 give 1000 * 1.4 = 1400.
                int tmp_hp = (int)(dtJob.hp * (1 + dtJob.levelUpHp * (this.level - 1)));
				// Passive and grade bonuses each scale the level-based value and are truncated on
				// their own. Example: 1400 with passive 0.05 (70) and statBonus 0.2 (280) gives
				// 1750.
				tmp_hp = tmp_hp + (int)(tmp_hp * this.GetPassiveStatValue(Stat.hp)) + (int)(tmp_hp * this.dtJobLevel.statBonus); 

				return tmp_hp;
			}
		}

		public int atk
		{
			get {
                int tmp_atk = (int)(dtJob.atk * (1 + dtJob.levelUpAtk * (this.level - 1)));
				tmp_atk = tmp_atk + (int)(tmp_atk * this.GetPassiveStatValue(Stat.atk)) + (int)(tmp_atk * this.dtJobLevel.statBonus); 

				return tmp_atk;
			}
		}

		public int attackSpeed
		{
			get {
                int tmp_speed = (int)(dtJob.attackSpeed * (1 + dtJob.levelUpAttackSpeed * (this.level - 1)));
				tmp_speed = tmp_speed + (int)(tmp_speed * this.GetPassiveStatValue(Stat.attackSpeed)) + (int)(tmp_speed * this.dtJobLevel.statBonus); 

				return tmp_speed;
			}
		}

		public int def
		{
			get {
                int tmp_def = (int)(dtJob.def * (1 + dtJob.levelUpDef * (this.level - 1)));
				tmp_def = tmp_def + (int)(tmp_def * this.GetPassiveStatValue(Stat.def)) + (int)(tmp_def * this.dtJobLevel.statBonus); 
				return tmp_def;
			}
		}

		public double critRate
		{
			get {
                // The double stats follow the same formula as the int ones, without truncation at
                // any step.
                double tmp_rate = dtJob.critRate * (1 + dtJob.levelUpCritRate * (this.level - 1));
				tmp_rate = tmp_rate + tmp_rate * this.GetPassiveStatValue(Stat.critRate) + tmp_rate * this.dtJobLevel.statBonus;

				return tmp_rate;
			}
		}
		
		public double critDmg
		{
			get {
                double tmp_critDamage = dtJob.critDmg * (1  + dtJob.levelUpCritDmg * (this.level - 1));
				tmp_critDamage = tmp_critDamage + tmp_critDamage * this.GetPassiveStatValue(Stat.critDmg) + tmp_critDamage * this.dtJobLevel.statBonus;

				return tmp_critDamage;
			}
		}

		public double hit
		{
			get {
                double tmp_hit = dtJob.hit * (1 + dtJob.levelUpHit * (this.level - 1));
				tmp_hit = tmp_hit + tmp_hit * this.GetPassiveStatValue(Stat.hit) + tmp_hit * this.dtJobLevel.statBonus;

				return tmp_hit;
			}
		}
	
		public double dodge
		{
			get {
                double tmp_dodge = dtJob.dodge * (1 + dtJob.levelUpDodge * (this.level - 1));
				tmp_dodge = tmp_dodge + tmp_dodge * this.GetPassiveStatValue(Stat.dodge) + tmp_dodge * this.dtJobLevel.statBonus;

				return tmp_dodge;
			}
		}
		
		public double mr
		{
			get {
                double tmp_mr = dtJob.mr * (1 + dtJob.levelUpMr * (this.level - 1));
				tmp_mr = tmp_mr + tmp_mr * this.GetPassiveStatValue(Stat.mr) + tmp_mr*this.dtJobLevel.statBonus;

				return tmp_mr;
			}
		}

		public double penetration
		{
			get {
                double tmp_per = dtJob.penetration * (1 + dtJob.levelUpPenetration * (this.level - 1));
				tmp_per = tmp_per + tmp_per * this.GetPassiveStatValue(Stat.penetration) + tmp_per * this.dtJobLevel.statBonus;

				return tmp_per;
			}
		}
		
		public double drain
		{
			get {
                double tmp_drain = dtJob.drain * (1+ dtJob.levelUpDrain * (this.level - 1));
				tmp_drain = tmp_drain + tmp_drain * this.GetPassiveStatValue(Stat.drain) + tmp_drain * this.dtJobLevel.statBonus;

				return tmp_drain;
			}
		}

		public double counterAttack
		{
			get {
                double tmp_ratio = dtJob.counterAttack * (1 + dtJob.levelUpCounterAttack * (this.level - 1));
				tmp_ratio = tmp_ratio + tmp_ratio * this.GetPassiveStatValue(Stat.counterAttack) + tmp_ratio * this.dtJobLevel.statBonus;

				return tmp_ratio;
			}
		}

		public double bonusAttack
		{
			get {
                double tmp_ratio = dtJob.bonusAttack * (1 + dtJob.levelUpBonusAttack * (this.level - 1));
				tmp_ratio = tmp_ratio + tmp_ratio * this.GetPassiveStatValue(Stat.bonusAttack) + tmp_ratio * this.dtJobLevel.statBonus;

				return tmp_ratio;
			}
		}

		public double resistDmg
		{
			get {
                double tmp_resistdmg = dtJob.resistDmg * (1 + dtJob.levelUpResistDmg * (this.level - 1));
				tmp_resistdmg = tmp_resistdmg + tmp_resistdmg * this.GetPassiveStatValue(Stat.resistDmg) + tmp_resistdmg * this.dtJobLevel.statBonus;

				return tmp_resistdmg;
			}
		}

		public double resistNormal
		{
			get {
                double tmp_result = dtJob.resistNormal * (1 + dtJob.levelUpResistNormal * (this.level - 1));
				tmp_result = tmp_result + tmp_result * this.GetPassiveStatValue(Stat.resistNormal) + tmp_result * this.dtJobLevel.statBonus;

				return tmp_result;
			}
		}
		public double resistSpecial
		{
			get {
                double tmp_result = dtJob.resistSpecial * (1 + dtJob.levelUpResistSpecial * (this.level - 1));
				tmp_result = tmp_result + tmp_result * this.GetPassiveStatValue(Stat.resistSpecial) + tmp_result * this.dtJobLevel.statBonus;

				return tmp_result;
			}
		}

		public int endurance
		{
			get {
                int tmp_result = (int)(dtJob.endurance * (1 + dtJob.levelUpEndurance * (this.level - 1)));
				// Endurance adds both bonuses in double and truncates once. Example: 101 with 0.05
				// and 0.05 gives 5.05 + 5.05 = 10.1, which becomes 10, for 111 in total.
				tmp_result += (int)(tmp_result * this.GetPassiveStatValue(Stat.endurance) + tmp_result * this.dtJobLevel.statBonus);

				return tmp_result;
			}
		}
		// ----- Passive -------
		public int PassiveHp
		{
			get {
                // The Passive getters return only the passive share of each stat, the same term
                // the full getter adds, without base or grade bonus. Example: 1400 with passive
                // 0.05 gives 70.
                int tmp_hp = (int)(dtJob.hp * (1 + dtJob.levelUpHp * (this.level - 1)));
				tmp_hp = (int)(tmp_hp * this.GetPassiveStatValue(Stat.hp));

				return tmp_hp;
			}
		}

		public int PassiveAtk
		{
			get {
                int tmp_atk = (int)(dtJob.atk * (1 + dtJob.levelUpAtk * (this.level - 1)));
				tmp_atk = (int)(tmp_atk * this.GetPassiveStatValue(Stat.atk));

				return tmp_atk;
			}
		}

		public int PassiveAttackSpeed
		{
			get {
                int tmp_speed = (int)(dtJob.attackSpeed * (1 + dtJob.levelUpAttackSpeed * (this.level - 1)));
				tmp_speed = (int)(tmp_speed * this.GetPassiveStatValue(Stat.attackSpeed));

				return tmp_speed;
			}
		}

		public int PassiveDef
		{
			get {
                int tmp_def = (int)(dtJob.def * (1 + dtJob.levelUpDef * (this.level - 1)));
				tmp_def = (int)(tmp_def * this.GetPassiveStatValue(Stat.def));

				return tmp_def;
			}
		}

		public double PassiveCritRate
		{
			get {
                double tmp_rate = dtJob.critRate * (1 + dtJob.levelUpCritRate * (this.level - 1));
				tmp_rate = tmp_rate * this.GetPassiveStatValue(Stat.critRate);

				return tmp_rate;
			}
		}
		
		public double PassiveCritDmg
		{
			get {
                double tmp_critDamage = dtJob.critDmg * (1  + dtJob.levelUpCritDmg * (this.level - 1));
				tmp_critDamage = tmp_critDamage* this.GetPassiveStatValue(Stat.critDmg);

				return tmp_critDamage;
			}
		}

		public double PassiveHit
		{
			get {
                double tmp_hit = dtJob.hit * (1 + dtJob.levelUpHit * (this.level - 1));
				tmp_hit = tmp_hit * this.GetPassiveStatValue(Stat.hit);

				return tmp_hit;
			}
		}
		
		public double PassiveDodge
		{
			get {
                double tmp_dodge = dtJob.dodge * (1 + dtJob.levelUpDodge * (this.level - 1));
				tmp_dodge = tmp_dodge * this.GetPassiveStatValue(Stat.dodge);

				return tmp_dodge;
			}
		}
		
		public double PassiveMr
		{
			get {
                double tmp_mr = dtJob.mr * (1 + dtJob.levelUpMr * (this.level - 1));
				tmp_mr = tmp_mr * this.GetPassiveStatValue(Stat.mr);

				return tmp_mr;
			}
		}

		public double PassivePenetration
		{
			get {
                double tmp_per = dtJob.penetration * (1 + dtJob.levelUpPenetration * (this.level - 1));
				tmp_per = tmp_per * this.GetPassiveStatValue(Stat.penetration);

				return tmp_per;
			}
		}
		
		public double PassiveDrain
		{
			get {
                double tmp_drain = dtJob.drain * (1+ dtJob.levelUpDrain * (this.level - 1));
				tmp_drain = tmp_drain* this.GetPassiveStatValue(Stat.drain);

				return tmp_drain;
			}
		}
		public double PassiveCounterAttack
		{
			get {
                double tmp_ratio = dtJob.counterAttack * (1 + dtJob.levelUpCounterAttack * (this.level - 1));
				tmp_ratio = tmp_ratio * this.GetPassiveStatValue(Stat.counterAttack);

				return tmp_ratio;
			}
		}

		public double PassiveBonusAttack
		{
			get {
                double tmp_ratio = dtJob.bonusAttack * (1 + dtJob.levelUpBonusAttack * (this.level - 1));
				tmp_ratio = tmp_ratio * this.GetPassiveStatValue(Stat.bonusAttack);

				return tmp_ratio;
			}
		}

		public double PassiveResistDmg
		{
			get {
                double tmp_resistdmg = dtJob.resistDmg * (1 + dtJob.levelUpResistDmg * (this.level - 1));
				tmp_resistdmg = tmp_resistdmg * this.GetPassiveStatValue(Stat.resistDmg);

				return tmp_resistdmg;
			}
		}

		public double PassiveResistNormal
		{
			get {
                double tmp_result = dtJob.resistNormal * (1 + dtJob.levelUpResistNormal * (this.level - 1));
				tmp_result = tmp_result * this.GetPassiveStatValue(Stat.resistNormal);

				return tmp_result;
			}
		}
		public double PassiveResistSpecial
		{
			get {
                double tmp_result = dtJob.resistSpecial * (1 + dtJob.levelUpResistSpecial * (this.level - 1));
				tmp_result = tmp_result * this.GetPassiveStatValue(Stat.resistSpecial);

				return tmp_result;
			}
		}

		public int PassiveEndurance
		{
			get {
                int tmp_result = (int)(dtJob.endurance * (1 + dtJob.levelUpEndurance * (this.level - 1)));
				tmp_result = (int)(tmp_result * this.GetPassiveStatValue(Stat.endurance));

				return tmp_result;
			}
		}
		#endregion StatValue

		/// <summary>
		/// Makes a Job that exists only on the client: a fresh tempUID id, the given table id and
		/// zero exp. The caller must set Character before reading User-based values.
		/// </summary>
		public static Job CreateJob(int _jobID)
		{
			Job pJob = new Job ();
			pJob.id = ++tempUID;
			pJob.dtJobId = _jobID;
			pJob.totalExp = 0;

			return pJob;
		}
	}
	#endregion
	#region _Mission
	public class _Mission : NetElement
	{
		public int id;
		public long receivedAt;
		public long createAt;
		public int count;
		public int missionType;
		public long completeAt;

		public _Mission()
		{
		}
	}
	#endregion _Mission

	#region Mission
	public class Mission : _Mission
	{
		public Mission()
		{
		}

		/// <summary>
		/// Returns null when the mission id is not in the table.
		/// </summary>
		public _Datatable.Mission dtMission 
		{
			get 
			{
				if (Datatable.Inst.dtMission.ContainsKey (id)) {
					return Datatable.Inst.dtMission [id]; 
				} else {
					return null;
				}
			}
		}
	}
	#endregion
	#region _Postal
	public class _Postal : NetElement
	{
		public string uuid;
		public long startAt;
		public string rewardThumbnail;
		public long uidUser;
		public string rewardMessage;
		public string itemStatus;
		public string senderName;
		public int postalType;
		public long finishAt;
		/// <summary>
		/// Comment notes it as the receive time, where 0 means not yet received.
		/// </summary>
		public long receivedAt;					//우편 수령 시각, 0이면 미수령
		public string senderThumbnail;
		public long createAt;
		public string rewardId;					//보상 아이템 , json
		public string message;
		public string senderUid;
		public string fromId;
		public _Postal()
		{
		}
	}
	#endregion
	#region Postal
	public class Postal : _Postal
	{
		public Postal()
		{
		}
	}
	#endregion
	#region _Skill
	public class _Skill : NetElement
	{
		public int id;
		public int skillId;
		public int level;
		public int skillSetId;

		public _Skill()
		{
		}
	}
	#endregion

	#region _Skin
	public class _Skin : NetElement
	{
		public int id;
		public int dtSkinId;
		public _Skin()
		{
		}
	}
	#endregion
	#region _Unit
	/// <summary>
	/// Raw unit record. setCharacterId names the character in use from the User's Characters, and
	/// characterList holds that unit's character ids.
	/// </summary>
	public class _Unit : NetElement
	{

		public int unitId;
		public int setCharacterId;
		public List<int> characterList = new List<int>();

		public _Unit()
		{
		}

	}

	#region Unit

	public class Unit : _Unit
	{
		LDHandler.CharacterInfo m_CharacterInformation;

		public Unit()
		{
		}

		#region 권한 
		/// <summary>
		/// Set by User.UpdateCB_Unit when the unit enters the dictionary. CharacterInformation
		/// reads it without a null check.
		/// </summary>
		LDHandler.User m_User;
		public LDHandler.User User{ get{ return m_User; } set{ m_User = value; } }
		#endregion

		#region CharacterInfomation
		public LDHandler.CharacterInfo CharacterInformation
		{
			get
			{  
				if (m_CharacterInformation == null || m_CharacterInformation.id != this.setCharacterId)
				{
					// A setCharacterId of 0 keeps whatever was cached. When nothing is cached or the
					// id is not among the user's characters, null is returned.
					if (setCharacterId != 0) 
					{
						m_User.Characters.TryGetValue (setCharacterId, out m_CharacterInformation);
					}
				}
			    // Each read points the character's ParentUnit back at this unit. That way the
			    // character's ParentUnit cache matches this object as long as the unit ids agree.
			    if (m_CharacterInformation != null)
			        m_CharacterInformation.ParentUnit = this;
				return m_CharacterInformation;
			}
			set
			{
				 m_CharacterInformation = value;
				if(m_CharacterInformation != null)
				{
					m_CharacterInformation.ParentUnit = this;
				}
			}
		}

		#endregion

		_Datatable.Unit m_UnitData;
		/// <summary>
		/// Looked up again when unitId changes, through TryGetValue. An id missing from the table
		/// gives null.
		/// </summary>
		public _Datatable.Unit dtUnitData 
		{
			get{ 
				if (m_UnitData == null || m_UnitData.unitId != this.unitId)
				{
					Datatable.Inst.dtUnit.TryGetValue (this.unitId, out m_UnitData);
					return m_UnitData;
				}
				return m_UnitData;
			} 
		}	

		#region 체크

		/// <summary>
		/// 레벨업 가능한 스킬이 하나라도 있는지 체크
		/// </summary>
		/// <returns></returns>
		public bool CheckEnableLevelUpSkill()
		{
			// 보유 스킬별로 레벨업이 가능한 스킬인지 체크
			int jobLevel = this.CharacterInformation.MyJob.level;
			//액티브
			foreach (var skill in this.CharacterInformation.MyJob.GetActiveSkillWithSkillSetId().Values)
			{
				// Requires a character whose job has setSkills, since both maps return null
				// otherwise. An active skill counts only if it can level at the job level and also
				// allows the current weapon's group. A passive only needs the level check.
				if ( skill.IsEnableLevelUp(jobLevel) 
					&& skill.IsWeaponEnable( GameExtendsMethod.FindWeaponEquipData( this.CharacterInformation ).group ) )
				{
					return true;
				}
			}
			//패시브
			foreach(var skill in this.CharacterInformation.MyJob.GetPassiveSkillWithSkillSetId().Values)
			{
				// Any one passive that can level up is enough to return true.
				if ( skill.IsEnableLevelUp( jobLevel ) == true)
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// 승급 가능 체크
		/// </summary>
		/// <returns></returns>
		public bool CheckEnablePromotion()
		{
			// Same rule as CharacterInfo.IsEnablePromotion, reached through this unit's current
			// character. Books are counted in the global play user.
			int promotionId = this.CharacterInformation.GetCurrentPromotionID ();
			LDHandler.User user = LDHandler.Inst.m_PlayUser;

			if (promotionId != 0) 
			{
				_Datatable.CharacterPromotion promotionData = Datatable.Inst.dtCharacterPromotion [promotionId];

				int bookCount0 = user.UseItems.ContainsKey (promotionData.book_0) ? user.UseItems [promotionData.book_0].count : 0;
				int bookCount1 = user.UseItems.ContainsKey (promotionData.book_1) ? user.UseItems [promotionData.book_1].count : 0;
				int bookCount2 = user.UseItems.ContainsKey (promotionData.book_2) ? user.UseItems [promotionData.book_2].count : 0;

				return (bookCount0 >= promotionData.bookCount_0 && bookCount1 >= promotionData.bookCount_1 && bookCount2 >= promotionData.bookCount_2);
			}

			return false;
		}
		#endregion
	}
	#endregion

	#endregion


	#region _User
	/// <summary>
	/// Attendance state the server sends inside the user record.
	/// </summary>
	public class Attendance : NetElement
	{
		public string attendanceRewardId;
		public long receivedAt;
		public int month;
		public int day;
	}

	public class _User : NetElement
	{
		public int usingPartyIndex;
		public long uidUser;				//uid
		public int level;					//레벨
		
		public string nickname;				//닉네임
		public int inventoryEquipmentSlot;	//장비 인벤 가능 갯수
		public int crystal;					//크리스탈 수
		public string uniqueName;			//고유 이름
		public int totalExp;				//경험치
		
		public long lastLogin;				//마지막 로그인 타임
		public int energyAdd;				//스태미너 획득 가능한 남은 횟수
		public int friendPoint;				//우정포인트
		public long gold;						//골드
		public int playerUnitId;			//플레이어 유닛ID
		
		public int inventoryBoxSlot;			//보물상자 인벤 가능 갯수
		public int energy;					//현재 에너지
		public long energySync;				//에너지 동기화 서버로 부터 받은 값
		public int battleEnergy;			//현재 에너지
		public long battleEnergySync;		//에너지 동기화 서버로 부터 받은 값
		public int achievementPoint;		//업적포인트
		
		public int TutorialSeq;				//튜토리얼 시퀀스
		public int craftCount;				//제작한 갯수
		public int useDice;					//현재 사용중인 주사위 id
		public Attendance Attendance;		//출석 정보
		public int pvpCoin;					//PVP 재화

		/// <summary>
		/// Each inner list holds unit ids for one party. Negative ids mark the slot MakeMemberList
		/// fills with the friend.
		/// </summary>
		public List<List<int>> partyList = new List<List<int>>();       //unitId를 5개씩 담은 것
        public List<int> subTutorialSeq = new List<int>();
        public List<int> pvpParty = new List<int>();
        public _User()
		{
		}
	}
	/// <summary>
	/// Adds the player's collections, keyed by the server ids, plus property setters that raise
	/// LDHandler's change events.
	/// </summary>
	public class User : _User
	{
		#region LDData
		// 내부 데이터
		int m_UpdateSaveExp = 0;
		int m_Exp = 0;								//exp
		int m_MaxExp = 0;							//max exp
		#endregion

		#region NetData
		// 서버에 받은 값과 연동시킬 데이타
		AL.NetDictionary<int, LDHandler.Unit> m_Units = new NetDictionary<int, LDHandler.Unit>();
		AL.NetDictionary<int, LDHandler.CharacterInfo> m_Characters = new NetDictionary<int, LDHandler.CharacterInfo>();
		AL.NetDictionary<int, LDHandler.SimulationRecipe> m_Recipes = new NetDictionary<int, LDHandler.SimulationRecipe>();
		AL.NetDictionary<int, LDHandler.Job> m_JobBag = new NetDictionary<int, LDHandler.Job>();
		AL.NetDictionary<int, LDHandler.Equipment> m_Equipments = new NetDictionary<int, LDHandler.Equipment>();
		AL.NetDictionary<int, LDHandler.Equipment> m_EquipmentsSet = new NetDictionary<int, LDHandler.Equipment>();
		AL.NetDictionary<int, LDHandler.Material> m_Materials = new NetDictionary<int, LDHandler.Material>();
		AL.NetDictionary<int, SimulationActiveSkill> m_ActiveSkills = new NetDictionary<int, SimulationActiveSkill>();
		AL.NetDictionary<int, SimulationPassiveSkill> m_PassiveSkills = new NetDictionary<int, SimulationPassiveSkill>();

		AL.NetDictionary<int, SimulationDungeon> m_DungeonEasy = new NetDictionary<int, SimulationDungeon>();
		AL.NetDictionary<int, SimulationDungeon> m_DungeonNormal = new NetDictionary<int, SimulationDungeon>();
		AL.NetDictionary<int, SimulationDungeon> m_DungeonHard = new NetDictionary<int, SimulationDungeon>();
		AL.NetDictionary<int, SimulationSkin> m_Skins = new NetDictionary<int, SimulationSkin>();
		AL.NetDictionary<int, LDHandler.TreasureBox> m_Boxes = new NetDictionary<int, LDHandler.TreasureBox>();
		AL.NetDictionary<int, LDHandler.UseItem> m_UseItems = new NetDictionary<int, LDHandler.UseItem>();
		AL.NetDictionary<int, LDHandler.Achievement> m_Achievements = new NetDictionary<int, LDHandler.Achievement>();
		AL.NetDictionary<int, LDHandler.AchievePointReward> m_AchievementPointRewards = new NetDictionary<int, LDHandler.AchievePointReward>();
		AL.NetDictionary<int, LDHandler.Mission> m_Missions = new NetDictionary<int, LDHandler.Mission>();
		AL.NetDictionary<long, LDHandler.Friend> m_Friends = new NetDictionary<long, LDHandler.Friend>();
		AL.NetDictionary<long, LDHandler.FriendRquest> m_FriendRecives = new NetDictionary<long, LDHandler.FriendRquest>();
		AL.NetDictionary<long, LDHandler.FriendRquest> m_FriendRequests = new NetDictionary<long, LDHandler.FriendRquest>();
		AL.NetDictionary<string, LDHandler.Postal> m_Postals = new NetDictionary<string, LDHandler.Postal>();
		AL.NetDictionary<int, LDHandler.Dice> m_Dices = new NetDictionary<int, LDHandler.Dice>();
		#endregion


		#region 지역변수
		/// <summary>
		/// Recomputes when totalExp changes or MaxExp is still 0. exp is totalExp minus the player
		/// table total at the current level, and MaxExp is that level's size. Example: totalExp
		/// 1200 minus 1000 gives exp 200.
		/// </summary>
		private void UpdateSaveTotalExp()
		{
			if (this.totalExp != m_UpdateSaveExp || m_MaxExp == 0) 
			{
				// 전체 경험치에서(서버에서 저장된) 해당 레벨에 기본 경험치 값을 뺀 것을 exp로 설정
				// 배경 : 해당 레벨에서의 경험치만 유저에게 표시해 주어야 하니까
				m_Exp = this.totalExp - TableExtendsMethods.GetTotalExp(Datatable.Inst.dtPlayerEXP, this.level );
				
				// 이전의 exp와 앞으로 업데이트 될 exp가 서로 다르면 레벨의 총 exp값을 갱신한다.
				m_MaxExp = TableExtendsMethods.GetMaxExpByLevel(Datatable.Inst.dtPlayerEXP, this.level );
				
				// 이전 갱신 exp를 저장한다.
				m_UpdateSaveExp = this.totalExp;
			}
		}
		#endregion

		#region NetData Update
		/// <summary>
		/// Copies a freshly parsed User into this one, keeping this object and its dictionaries.
		/// The currency and energy properties go first so their change events fire with the old and
		/// new values. The raw fields are then overwritten.
		/// </summary>
		public void UpdateUserData (User _setData)
		{
			Gold = _setData.gold;
			FriendPoint = _setData.friendPoint;
			Level = _setData.level;
			Crystal = _setData.crystal;
			// Energy is read from the source through its property, which returns the same raw
			// energy field.
			Energy = _setData.Energy;
			BattleEnergy = _setData.BattleEnergy;
			PVPCoin = _setData.PVPCoin;

			this.usingPartyIndex = 	_setData.usingPartyIndex;
			this.uidUser = _setData.uidUser;				//uid
			this.level = _setData.level;					//레벨
			
			this.nickname = _setData.nickname;				//닉네임
			this.inventoryEquipmentSlot = _setData.inventoryEquipmentSlot;	//장비 인벤 가능 갯수
			this.crystal = _setData.crystal;					//크리스탈 수
			this.uniqueName = _setData.uniqueName;			//고유 이름
			this.totalExp = _setData.totalExp;				//경험치
			
			this.lastLogin = _setData.lastLogin;				//마지막 로그인 타임
			this.energyAdd = _setData.energyAdd;				//스태미너 획득 가능한 남은 횟수
			// partyList, subTutorialSeq and pvpParty are taken by reference, so this user and
			// _setData share those lists afterwards.
			this.partyList = _setData.partyList;				// 유닛 list<list<int>>
			
			this.friendPoint = _setData.friendPoint;				//우정포인트
			this.gold = _setData.gold;						//골드
			this.playerUnitId = _setData.playerUnitId;			//플레이어 유닛ID
			this.inventoryBoxSlot = _setData.inventoryBoxSlot;			//보물상자 인벤 가능 갯수
			this.energy = _setData.energy;					//스테미너 코스트
			// The server's sync times are applied after the Energy and BattleEnergy setters, so
			// they replace the -1 those setters may have written at the energy max.
			this.energySync = _setData.energySync;				//스태미너 코스트 보충 타이머
			this.battleEnergy = _setData.battleEnergy;			//배틀 스태미너 코스트
			this.battleEnergySync = _setData.battleEnergySync;		//배틀 스태미너 코스트 보충 타이머
			this.achievementPoint = _setData.achievementPoint;		//업적포인트
			
			this.TutorialSeq = _setData.TutorialSeq;				//튜토리얼 시퀀스
			this.craftCount = _setData.craftCount;				//제작한 갯수
			this.subTutorialSeq = _setData.subTutorialSeq;		//서브 튜토리얼 시퀀스 list<int>
			this.useDice = _setData.useDice;					//현재 사용중인 주사위 id
			this.Attendance = _setData.Attendance;				//출석 정보

			this.pvpCoin = _setData.pvpCoin;						// pvp 재화 수
			this.pvpParty = _setData.pvpParty;	 			// pvp deck info


			OnUpdated();
		}
		#endregion

		#region Util
		public override void OnUpdated()
		{
			base.OnUpdated ();
		}
		/// <summary>
		/// Time left until the next energy point. A sync of -1 means full, which gives zero.
		/// Example: a regen of 300 s is 5 minutes. With 2 minutes since the sync, 3 minutes are
		/// left, and the span goes negative once the period has passed.
		/// </summary>
		public TimeSpan regenNextEnergyTime
		{
			get
			{
				if (energySync == -1)
				{
					return TimeSpan.Zero;
				}
				DateTime utcnow = Inst.SyncUtcNow;
				double dtime = energySync;
				var dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				DateTime syncTime = dt.AddMilliseconds(dtime);
				// The seconds are divided by 60 in integers before building the span, so 330 s
				// gives 5 minutes, not 5.5.
				TimeSpan span = new TimeSpan(0, GameSetting.Inst.EnergyRegenSec / 60, 0) - (utcnow - syncTime);
				return span;
			}
		}

		public TimeSpan regenNextBattleEnergyTime
		{
			get
			{
				if (battleEnergySync == -1)
				{
					return TimeSpan.Zero;
				}
				DateTime utcnow = Inst.SyncUtcNow;
				double dtime = battleEnergySync;
				var dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				DateTime syncTime = dt.AddMilliseconds(dtime);
				TimeSpan span = new TimeSpan(0, GameSetting.Inst.BattleEnergyRegenSec / 60, 0) - (utcnow - syncTime);
				return span;
			}
		}
		#endregion Util

		#region ValueAccesser

		#region Gold
		/// <summary>
		/// The change event fires only when the value actually changes, and gets the old and new
		/// amounts before the field is assigned. Handlers reading Gold inside the event still see
		/// the old value.
		/// </summary>
		public long Gold
		{
			get { return gold; }
			set
			{
				if (gold != value)
				{
					if (Inst.OnChangeGold != null)
					{
						Inst.OnChangeGold(gold, value);
					}
				}
				gold = value;
			}
		}
		#endregion Gold

		#region PVP Coin
		public int PVPCoin
		{
			get {return pvpCoin;}
			set {
				if(pvpCoin != value)
				{
					if(Inst.OnChangePVPCoin != null)		
					{
						Inst.OnChangePVPCoin(pvpCoin, value);
					}
				}
				pvpCoin = value;
			}
		}
		#endregion
		#region Friend Point
		public int FriendPoint
		{
			get { return friendPoint; }
			set
			{
				if (friendPoint != value)
				{
					if (Inst.OnChangeFriendPont != null)
					{
						Inst.OnChangeFriendPont(friendPoint, value);
					}
				}
				friendPoint = value;
			}
		}
		#endregion Friend Point

		#region Level
		public int Level
		{
			get{ return level; }
			set{ level = value; }
		}

		public int Exp
		{
			get { 
				UpdateSaveTotalExp();
				return m_Exp;
			}
		}

		public int MaxExp
		{
			get { 
				UpdateSaveTotalExp();
				return m_MaxExp;
			}
		}
		#endregion Level

		#region Crystal
		public int Crystal
		{
			get {return crystal;}
			set {
				if(crystal != value)
				{
					if(Inst.OnChangeCrystal != null)		
					{
						Inst.OnChangeCrystal(crystal, value);
					}
				}
				crystal = value;
			}
		}
		#endregion Crystal



		#region BattleEnergy
		public int BattleEnergy
		{
			get {return battleEnergy;}
			// Reaching BattleEnergyMax or more marks the battle energy as full with a sync of -1.
			// The change event then fires as for Gold.
			set {if(GameSetting.Inst.BattleEnergyMax <= value) 
				{
					battleEnergySync = -1; 
				} 	
				if(battleEnergy != value) 
				{
					if(Inst.OnChangeBattleEnergy != null)		
					{
						Inst.OnChangeBattleEnergy(battleEnergy, value);
					}
				}
				battleEnergy = value;
				
			}
		}
		#endregion BattleEnergy

		#region Energy
		public int Energy
		{
			get {return energy;}
			// At or above EnergyRegenMax the sync becomes -1, which regenNextEnergyTime reads as
			// zero time left.
			set {if(GameSetting.Inst.EnergyRegenMax <= value) 
				{
					energySync = -1; 
				} 

				if(energy != value) 
				{
					if(Inst.OnChangeEnergy != null)		
					{
						Inst.OnChangeEnergy(energy, value);
					}
				}
				energy = value;	
					
			}
		}
		#endregion Energy
		#region Units
		public AL.NetDictionary<int, LDHandler.Unit> Units 
		{ 
			get
			{ 
				return m_Units; 
			}
			set
			{
				m_Units = value;
			}
		}

		/// <summary>
		/// Passed as the update callback so each unit the server sends is linked to this User,
		/// which its CharacterInformation needs.
		/// </summary>
		public void UpdateCB_Unit(LDHandler.Unit _unit)
		{
			_unit.User = this;
		}

		/// <summary>
		/// Links each incoming character to this User, so its equipment, job and stat getters can
		/// reach the user's dictionaries.
		/// </summary>
		public void UpdateCB_Character(LDHandler.CharacterInfo _character)
		{
			_character.User = this;
		}
		#endregion

		#region Characters
		public AL.NetDictionary<int, LDHandler.CharacterInfo> Characters 
		{ 
			get
			{ 
				return m_Characters; 
			}
			set 
			{ 
				m_Characters = value; 
			}
		}
		#endregion

		#region Recipes
		public AL.NetDictionary<int, LDHandler.SimulationRecipe> Recipes 
		{ 
			get
			{ 
				return m_Recipes; 
			}
			set
			{ 	
				m_Recipes = value; 
			}
		}
		#endregion
		#region JobBag
		public AL.NetDictionary<int, LDHandler.Job> JobBag 
		{ 
			get
			{ 
				return m_JobBag; 
			}
			set
			{ 	
				m_JobBag = value; 
			}
		}
		#endregion

		#region Equipments
		public AL.NetDictionary<int, LDHandler.Equipment> Equipments 
		{ 
			get
			{ 
				return m_Equipments; 
			}
			set
			{ 	
				m_Equipments = value; 
			}
		}
		/// <summary>
		/// The CharacterInfo equipment lookups, stat sums and weapon type checks read this
		/// dictionary, not Equipments.
		/// </summary>
		public AL.NetDictionary<int, LDHandler.Equipment> EquipmentsSet
		{ 
			get
			{ 
				return m_EquipmentsSet; 
			}
			set
			{ 	
				m_EquipmentsSet = value; 
			}
		}
		#endregion

		#region Materials
		public AL.NetDictionary<int, LDHandler.Material> Materials 
		{ 
			get
			{ 
				return m_Materials; 
			}
			set
			{ 	
				m_Materials = value; 
			}
		}
		#endregion
		#region ACTIVE / PASSIVE SKILLS
		public AL.NetDictionary<int, SimulationActiveSkill> ActiveSkills 
		{ 
			get
			{ 
				return m_ActiveSkills; 
			}
			set
			{ 	
				m_ActiveSkills = value; 
			}
		}

		public AL.NetDictionary<int, SimulationPassiveSkill> PassiveSkills 
		{ 
			get
			{ 
				return m_PassiveSkills; 
			}
			set
			{ 	
				m_PassiveSkills = value; 
			}
		}
		#endregion 	SimulationSkills

		#region dungeon
		public AL.NetDictionary<int, SimulationDungeon> DungeonEasy
		{ 
			get
			{ 
				return m_DungeonEasy; 
			}
			set
			{ 	
				m_DungeonEasy = value; 
			}
		}

		public AL.NetDictionary<int, SimulationDungeon> DungeonNormal
		{ 
			get
			{ 
				return m_DungeonNormal; 
			}
			set
			{ 	
				m_DungeonNormal = value; 
			}
		}

		public AL.NetDictionary<int, SimulationDungeon> DungeonHard
		{ 
			get
			{ 
				return m_DungeonHard; 
			}
			set
			{ 	
				m_DungeonHard = value; 
			}
		}
		#endregion dungeon
		#region skin
		public AL.NetDictionary<int, SimulationSkin> Skins
		{
			get
			{ 
				return m_Skins; 
			}
			set
			{ 	
				m_Skins = value; 
			}
		}
		#endregion
		#region inventory Boxes
		public AL.NetDictionary<int, LDHandler.TreasureBox> Boxes
		{
			get
			{ 
				return m_Boxes; 
			}
			set
			{ 	
				m_Boxes = value; 
			}
		}
		#endregion

		#region UseItems
		public AL.NetDictionary<int, LDHandler.UseItem> UseItems
		{
			get
			{ 
				return m_UseItems; 
			}
			set
			{ 	
				m_UseItems = value; 
			}
		}
		#endregion

		#region Achievement
		public AL.NetDictionary<int, LDHandler.Achievement> Achievements
		{
			get
			{ 
				return m_Achievements; 
			}
			set
			{ 	
				m_Achievements = value; 
			}
		}
		#endregion

		#region AchievementPointReward
		public AL.NetDictionary<int, LDHandler.AchievePointReward> AchievementPointRewards
		{
			get
			{ 
				return m_AchievementPointRewards; 
			}
			set
			{ 	
				m_AchievementPointRewards = value; 
			}
		}
		#endregion

		#region Mission
		public AL.NetDictionary<int, LDHandler.Mission> Missions
		{
			get
			{ 
				return m_Missions; 
			}
			set
			{ 	
				m_Missions = value; 
			}
		}
		#endregion

		#region In-Game 

		/// <summary>
		/// Total number of dungeon records the user holds over all three difficulties.
		/// </summary>
		public int AllDungeonCount
		{
			get
			{
				return m_DungeonEasy.Count + m_DungeonNormal.Count + m_DungeonHard.Count;
			}
		}

		/// <summary>
		/// Checks hard first, then normal, then easy, and returns the first non-null result.
		/// </summary>
		public SimulationDungeon FindLastDungeon()
		{
			SimulationDungeon lastDungeon = GameExtendsMethod.FindLastDungeon(m_DungeonHard);

			if (lastDungeon != null)
				return lastDungeon;

			lastDungeon = GameExtendsMethod.FindLastDungeon(m_DungeonNormal);

			if (lastDungeon != null)
				return lastDungeon;

			return GameExtendsMethod.FindLastDungeon(m_DungeonEasy);
		}

		/// <summary>
		/// Chosen by GameDataManager's difficulty 1, 2 or 3. Any other value returns null, which
		/// TryNextDugeon would then dereference.
		/// </summary>
		public AL.NetDictionary<int, SimulationDungeon> CurrentDungeons
		{
			get
			{
				if( GameDataManager.inst.m_DifficultyLevel == 1 )
				{
					return DungeonEasy;
				}
				if( GameDataManager.inst.m_DifficultyLevel == 2)
				{
					return DungeonNormal;
				}
				if( GameDataManager.inst.m_DifficultyLevel == 3)
				{
					return DungeonHard;
				}
				return null;
			}
		}

		#endregion In-Game 

		#region Friends
		public AL.NetDictionary<long, LDHandler.Friend> Friends
		{
			get
			{ 
				return m_Friends; 
			}
			set
			{ 	
				m_Friends = value; 
			}
		} 
		#endregion Friends

		#region FriendReceives
		public AL.NetDictionary<long, LDHandler.FriendRquest> FriendRecives
		{
			get
			{ 
				return m_FriendRecives; 
			}
			set
			{ 	
				m_FriendRecives = value; 
			}
		}
		#endregion FriendReceives

		#region FriendRequests
		public AL.NetDictionary<long, LDHandler.FriendRquest> FriendRequests
		{
			get
			{ 
				return m_FriendRequests; 
			}
			set
			{ 	
				m_FriendRequests = value; 
			}
		}
		#endregion FriendRequests

		#region PostalBox
		public AL.NetDictionary<string, LDHandler.Postal> Postals
		{
			get
			{ 
				return m_Postals; 
			}
			set
			{ 	
				m_Postals = value; 
			}
		}
		#endregion PostalBox

		#region Dice
		public AL.NetDictionary<int, LDHandler.Dice> Dices
		{
			get
			{ 
				return m_Dices; 
			}
			set
			{ 	
				m_Dices = value; 
			}
		}

		#endregion Dice

		#region Quest / TimeEvent
		AL.NetDictionary<int, LDHandler.QuestInfo> m_Quests = new NetDictionary<int, LDHandler.QuestInfo>();
		public AL.NetDictionary<int, LDHandler.QuestInfo> Quests { get { return m_Quests; } set { m_Quests = value; } }
		AL.NetDictionary<int, LDHandler.TimeEvent> m_TimeEvents = new NetDictionary<int, LDHandler.TimeEvent>();
		public AL.NetDictionary<int, LDHandler.TimeEvent> TimeEvents { get { return m_TimeEvents; } set { m_TimeEvents = value; } }
		// Hours the server's clock is ahead of GMT; TimeEventNotiPopup moves local hours by it.
		public int SeverGMTTime;
		// Rare box entries queued before they are opened (OpenRewardGroup).
		public List<IList> WaitToAdd = new List<IList>();
		#endregion

		#endregion ValueAccesser

		#region 편의기능
		/// <summary>
		/// True when the last table dungeon of that difficulty is in the user's records with a
		/// clearCount above 0. The difficulty must be easy, normal or hard, or diffityDungeon stays
		/// null.
		/// </summary>
		public bool IsAllClear(DungeonDiffticult _diffityCult)
		{
			AL.NetDictionary<int, SimulationDungeon> diffityDungeon = null;
			int lastID = TableExtendsMethods.FindLastDungeonID (Datatable.Inst.dtDungeon, _diffityCult);
			if (_diffityCult == DungeonDiffticult.easy) 
			{
				diffityDungeon = m_DungeonEasy;
			}
			else if (_diffityCult == DungeonDiffticult.normal) 
			{
				diffityDungeon = m_DungeonNormal;
			}
			else if (_diffityCult == DungeonDiffticult.hard) 
			{
				diffityDungeon = m_DungeonHard;
			}

			if (!diffityDungeon.ContainsKey (lastID)) 
			{
				return false;
			}
			SimulationDungeon dun = diffityDungeon [lastID];
			return (dun.clearCount > 0);
		}
		#endregion

		/// <summary>
		/// Throws if useDice is not a key in Dices.
		/// </summary>
		public Dice CurrentDice
		{
			get {
				return Dices [this.useDice];
			}
		}
	}
	#endregion

	#region Quest
	public class QuestObjectInfo
	{
		public int currentValue;
		public int targetValue;
		/// <summary>
		/// Example: 3 of 5 is not clear, and 5 of 5 or 6 of 5 is clear.
		/// </summary>
		public bool isClearQuest { get { return currentValue >= targetValue; } }
	}

	public class QuestInfo : NetElement
	{
		public int questId;
		public int status;							// QuestState
		public List<QuestObjectInfo> objectInfos = new List<QuestObjectInfo>();
		// Filled by QuestManager: objectives that this update completed, in order.
		public List<int> clearObjectIndexs;

		/// <summary>
		/// Indexer lookup, so a questId missing from dtQuest throws.
		/// </summary>
		public _Datatable.Quest questData
		{
			get { return Datatable.Inst.dtQuest[questId]; }
		}
	}
	#endregion

	#region TimeEvent
	public class TimeEvent : NetElement
	{
		public int eventId;
		public string localStartDate;
		public string localFinishDate;
		public List<int> week = new List<int>();	// 1 Monday .. 7 Sunday
		public int localStartTime;					// hours
		public int localFinishTime;
	}
	#endregion

	#region _UseItem
	public class _UseItem : NetElement
	{
		public int id;
		public int count;
		public string type;

		public _UseItem()
		{
		}
	}
	#endregion
	#region UseItem
	public class UseItem : _UseItem
	{
		_Datatable.ItemUse m_dtData;
		public UseItem()
		{
		}	
		/// <summary>
		/// Looked up again when id changes. Returns null for an id missing from dtItemUse, which
		/// GetTimeSandCount reads without a check.
		/// </summary>
		public _Datatable.ItemUse dtData
		{ 
			get
			{
				if (this.m_dtData == null || this.m_dtData.itemId != this.id) 
				{
					Datatable.Inst.dtItemUse.TryGetValue(this.id, out this.m_dtData);
				}
				return this.m_dtData;
			}
		}
	}
	#endregion
	#region _Material
	public class _Material : NetElement
	{
		public int id;
		public int count;
		public string type;
		public _Material()
		{
		}
	}
	#endregion
	#region Material
	public class Material : _Material
	{
		_Datatable.ItemMaterial m_dtData;
		public Material()
		{
		}	
		/// <summary>
		/// Same caching as UseItem.dtData, using the material table.
		/// </summary>
		public _Datatable.ItemMaterial dtData
		{ 
			get
			{
				if (this.m_dtData == null || this.m_dtData.itemId != this.id) 
				{
					Datatable.Inst.dtItemMaterial.TryGetValue(this.id, out this.m_dtData);
				}
				return this.m_dtData;
			}
		}		
	}
	#endregion

	/// <summary>
	/// Change events receive the value before and after the change.
	/// </summary>
	public delegate void DelegateChangeValueLong(long _old, long _new);
	public delegate void DelegateChangeValueInt(int _old, int _new);

	private List<List<int>> decks = new List<List<int>>();

	/// <summary>
	/// Raised by the User property setters only when the value differs. Listeners must be attached
	/// to Inst, since the setters reach these through Inst.
	/// </summary>
	public DelegateChangeValueLong OnChangeGold;
	public DelegateChangeValueInt OnChangePVPCoin;
	public DelegateChangeValueInt OnChangeCrystal;
	public DelegateChangeValueInt OnChangeEnergy;
	public DelegateChangeValueInt OnChangeBattleEnergy;
	public DelegateChangeValueInt OnChangeFriendPont;
	public DelegateChangeValueInt OnChangeMaterial;
	public DelegateChangeValueInt OnChangeBox;
	public DelegateChangeValueInt OnChangeRareBox;

	/// <summary>
	/// Updates a single material entry in the play user's Materials. evtMaterials below updates
	/// many entries at once.
	/// </summary>
	public void evtMaterial(object k, IDictionary d)
	{
		m_PlayUser.Materials.UpdateValue(k, d);
	}

	public void evtMaterials(IDictionary d)
	{
		m_PlayUser.Materials.UpdateValues(d);
	}

	/// <summary>
	/// Replaces decks with a new list, with one int list per incoming entry, filled through
	/// Util.GetListFields.
	/// </summary>
	public void evtDecks(IList d)
	{
		decks = new List<List<int>>();
		d.ForEach (d2 => {
			var list = new List<int>();
			Util.GetListFields(list, d2);
			decks.Add(list);
		});
	}

	/// <summary>
	/// Server time minus client time in milliseconds, set by evtTime and 0 before that.
	/// </summary>
	long serverTimeDT;
	public void evtTime(long d)
	{
		// Example: if the server says 1,000,500 while Util.Millis reads 1,000,000, the offset is
		// 500. ToServerTime(2,000,000) then gives 2,000,500, and ToClientTime reverses it.
		serverTimeDT = d - clientTime;
	}

	public long ToServerTime(long clientTime)
	{
		return clientTime + serverTimeDT;
	}

	public long ToClientTime(long serverTime)
	{
		return serverTime - serverTimeDT;
	}

	/// <summary>
	/// Current time shifted into server milliseconds. This is separate from m_GapFromServer, which
	/// SyncUtcNow uses.
	/// </summary>
	public long serverTime { get { return ToServerTime(Util.Millis); } }
	public long clientTime { get { return Util.Millis; } }
	
	#region 정보 저장 
	public bool IsExistFile(string fileName)
	{
		return File.Exists(PersistentStore.GetPath(fileName));
	}	
	
	/// <summary>
	/// Adds ".json" to fileName and decodes in reverse save order. Returns false for a missing or
	/// empty file, in which case d is left as it was.
	/// </summary>
	private bool loadLDHandlerData(string fileName, ref object d)
	{
		if( !IsExistFile(fileName +".json") )
		{
			return false;
		}
		var data = Util.ReadFile(PersistentStore.GetPath(fileName + ".json"));
		if (data == null || data.Length == 0) 
		{
			return false;
		}		
		data = Util.ALEDecode(data);
		var json = Util.Utf8Decode(data);
		d =	Util.JsonDecode(json);
		return true;
	}
	/// <summary>
	/// Writes d in the same encoded format as the login file, under fileName plus ".json".
	/// </summary>
	public void saveLDHandlerData(string fileName, object d)
	{
		var json = Util.JsonEncode2(d);
		var enc = Util.Utf8Encode(json);
		enc = Util.ALEEncode(enc);
		Util.WriteFile(PersistentStore.GetPath(fileName + ".json"), enc, true);
	}

	/// <summary>
	/// Takes the server's timestamp from the response and stores the server-minus-device gap for
	/// SyncUtcNow. A response with no time section leaves the gap unchanged.
	/// </summary>
	public void UpdateSyncTime (RecvData recv)
	{
		var time = recv.GetData (RES_CMDS.time);
		if (time != null) {
			DateTime utcnow2 = DateTime.UtcNow;
			long timestamp = Convert.ToInt64(time["time"]);
			var utc = GameUtil.GetTimeUTC(timestamp);
			this.m_GapFromServer = utc - utcnow2;
		}
	}

	/// <summary>
	/// Parses into a temporary User first, so UpdateUserData can compare the old and new currency
	/// values and raise change events.
	/// </summary>
	public void UpdateUser(System.Collections.IDictionary userInfo)
	{     
		User newUser = new User();
		Util.GetFields(newUser, userInfo);
		this.m_PlayUser.UpdateUserData(newUser);
	}

	/// <summary>
	/// Coroutine that fetches the home data and applies it to the play user. With initUserData the
	/// User is replaced first, so dictionary entries from the old user do not carry over.
	/// </summary>
	public IEnumerator Req_UserDataRoutine(Action cb = null, bool initUserData = false)
	{
		#region 서버에서 데이터 받아오기

		if (initUserData) {
			m_PlayUser = new User ();
		}

		var reqUserData = ReqObject.Create (REQ_CMDS.home)
		.AddParam ("uidUser", Inst.privateData.uid);


		// The success callback applies the User section first, so later sections land on the
		// current m_PlayUser. Units and Characters are updated with callbacks that link each entry
		// back to the user.
		using (var req = PacketHandler.Request(reqUserData, (recv) => 
				{
					Debug.LogWarning("Req_UserDataRoutine");
					var dUser = recv.GetData (RES_CMDS.User);
					UpdateUser (dUser);
					var user = Inst.m_PlayUser;
					
					dUser = recv.GetData (RES_CMDS.Units);
					user.Units.UpdateValues (dUser, m_PlayUser.UpdateCB_Unit);
					
					dUser = recv.GetData (RES_CMDS.ActiveSkills);
					user.ActiveSkills.UpdateValues (dUser);
					
					dUser = recv.GetData (RES_CMDS.PassiveSkills);
					user.PassiveSkills.UpdateValues (dUser);
					
					dUser = recv.GetData (RES_CMDS.Characters);
					user.Characters.UpdateValues (dUser, user.UpdateCB_Character);
					
					dUser = recv.GetData (RES_CMDS.Jobs);
					user.JobBag.UpdateValues (dUser);
					
					dUser = recv.GetData (RES_CMDS.Skins);
					user.Skins.UpdateValues (dUser);
					
					dUser = recv.GetData (RES_CMDS.Equipments);
					user.Equipments.UpdateValues (dUser);
					
					dUser = recv.GetData (RES_CMDS.EquipmentsSet);
					user.EquipmentsSet.UpdateValues (dUser);
					
					dUser = recv.GetData (RES_CMDS.Recipes);
					user.Recipes.UpdateValues (dUser);
					
					dUser = recv.GetData (RES_CMDS.Materials);
					user.Materials.UpdateValues (dUser);
					
					// Dungeon history arrives as one object with "easy", "normal" and "hard" keys,
					// each holding its own dictionary. A missing key gives null for that
					// difficulty.
					dUser = recv.GetData (RES_CMDS.DungeonHists);
					
					IDictionary subDUser = null;
					subDUser = (System.Collections.IDictionary)dUser ["easy"];
					user.DungeonEasy.UpdateValues (subDUser);
					
					subDUser = (System.Collections.IDictionary)dUser ["normal"];
					user.DungeonNormal.UpdateValues (subDUser);
					
					subDUser = (System.Collections.IDictionary)dUser ["hard"];
					user.DungeonHard.UpdateValues (subDUser);
					
					dUser = recv.GetData (RES_CMDS.Boxs);
					user.Boxes.UpdateValues (dUser);
					
					dUser = recv.GetData (RES_CMDS.UseItems);
					user.UseItems.UpdateValues (dUser);
					
					dUser = recv.GetData (RES_CMDS.Achievements);
					user.Achievements.UpdateValues (dUser);
					
					dUser = recv.GetData (RES_CMDS.AchievePointRewardHists);
					user.AchievementPointRewards.UpdateValues (dUser);				

					dUser = recv.GetData (RES_CMDS.Missions);
					user.Missions.UpdateValues (dUser);


					#region 사회
					dUser = recv.GetData (RES_CMDS.FriendList);
					user.Friends.UpdateValues (dUser);
					
					dUser = recv.GetData (RES_CMDS.ReceiveFriendList);
					user.FriendRecives.UpdateValues (dUser);
					
					dUser = recv.GetData (RES_CMDS.PostalList);
					user.Postals.UpdateValues (dUser);
					
					#endregion Social
					
					dUser = recv.GetData (RES_CMDS.Dices);
					user.Dices.UpdateValues (dUser);
					
					var storeAchievements = recv.GetDataObject (RES_CMDS.StoreAchievements);
					NoticeManager.Instance.StoreAchievementNotify (storeAchievements);
					
					// cb runs only after every section has been applied. On failure only a warning
					// is logged, and cb is not called.
					if (cb != null) {
						cb ();
					}

				},
				(obj) => 
				{
					Debug.LogWarning(obj);
				}, true))
		{

				// Yields once per frame until the request finishes. The using block then disposes
				// the request.
				while (!req.isDone)
					yield return null;

		}
			#endregion Req user data

	}
	#endregion 정보 저장

	#region 던전 레벨 enable 체크 부터...
	/// <summary>
	/// Picks a format by age: more than 7 days shows total days, more than 1 day shows days and
	/// hours, otherwise hours and minutes. Example: 30 hours is 1.25 days, so it shows 1 day 6
	/// hours.
	/// </summary>
	public static string GetTimeLastLoginText(TimeSpan timeSpan)
	{
		if (timeSpan.TotalDays > 7)
		{
			return string.Format(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMUNITY_LASTVISIT_WEEK), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMUNITY_LASTVISIT_TIME), (int)timeSpan.TotalDays);
		}
		else if (timeSpan.TotalDays > 1)
		{
			return string.Format(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMUNITY_LASTVISIT_DAY), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMUNITY_LASTVISIT_TIME), timeSpan.Days, timeSpan.Hours);
		}
		else
		{
			return string.Format(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMUNITY_LASTVISIT_HOUR), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMUNITY_LASTVISIT_TIME), timeSpan.Hours, timeSpan.Minutes);
		}
	}

	/// <summary>
	/// Converts a server millisecond timestamp to UTC and measures its age against the synced
	/// clock.
	/// </summary>
	public static string GetTimeLastLoginText(long time)
	{
		DateTime currentTime = Inst.SyncUtcNow;
		DateTime lastLoginTime = GetDateTimeFromSeverTime(time);
		return GetTimeLastLoginText(currentTime - lastLoginTime);
	}

	/// <summary>
	/// Server times are milliseconds since the Unix epoch, returned as a UTC DateTime.
	/// </summary>
	public static DateTime GetDateTimeFromSeverTime(long time)
	{
		DateTime convertDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		convertDateTime = convertDateTime.AddMilliseconds(time);
		return convertDateTime;
	}

	#region 차원문 선택 함수~

	#region 다음 던전을 찾는 함수
	/// <summary>
	/// Finds the dungeon after dungeonId in the current difficulty, or 0 when that is not allowed
	/// yet. An uncleared known dungeon returns 0. An unknown id is allowed only if the table has it
	/// with a positive nextUid.
	/// </summary>
	public int TryNextDugeon(int dungeonId)
	{
		_Datatable.Dungeon lastDungeonData;
		SimulationDungeon lastDungeon;
		if (m_PlayUser.CurrentDungeons.TryGetValue(dungeonId, out lastDungeon))
		{
			if (lastDungeon.clearCount <= 0)
			{
				return 0;
			}
			lastDungeonData = lastDungeon.dtData;
		}
		else
		{
			if (Datatable.Inst.dtDungeon.TryGetValue(dungeonId, out lastDungeonData) == false)
			{
				return 0;
			}
			if (lastDungeonData.nextUid <= 0)
			{
				return 0;
			}
		}

		SimulationDungeon nextDungeonData;
		// A next dungeon already in the records is returned as is, with no change to the
		// difficulty or last dungeon id.
		if (m_PlayUser.CurrentDungeons.TryGetValue(lastDungeonData.nextUid, out nextDungeonData))
		{
			return nextDungeonData.id;
		}
		else
		{
			_Datatable.Dungeon nextDugeonTable;
			if (Datatable.Inst.dtDungeon.TryGetValue(lastDungeonData.nextUid, out nextDugeonTable))
			{
				nextDungeonData = new SimulationDungeon();
				nextDungeonData.id = lastDungeonData.nextUid;

				// The difficulty is switched to the next dungeon's level before CurrentDungeons is
				// read again. That way the new record goes into that level's dictionary, for
				// example normal after the last easy dungeon.
				GameDataManager.inst.m_DifficultyLevel = nextDugeonTable.level;

				if (!m_PlayUser.CurrentDungeons.ContainsKey(nextDungeonData.id))
				{
					m_PlayUser.CurrentDungeons.Add(nextDungeonData.id, nextDungeonData);
				}
				GameDataManager.inst.m_LastDungeonId = nextDungeonData.id;
				return GameDataManager.inst.m_LastDungeonId;
			}

			// When the table has no row for nextUid, the previously stored last dungeon id is
			// returned unchanged.
			return GameDataManager.inst.m_LastDungeonId;
		}
	}
	#endregion

	#region 난이도 별 들어갈 수 있는 던전인지 확인
	/// <summary>
	/// Levels 1 to 3 check easy, normal or hard records. Any other level returns false.
	/// </summary>
	public bool IsEnableLevelDungeon(int level, int dungeonId)
	{
		if (level == 1)
		{
			return m_PlayUser.DungeonEasy.ContainsKey(dungeonId);
		}
		else if (level == 2)
		{
			return m_PlayUser.DungeonNormal.ContainsKey(dungeonId);
		}
		else if (level == 3)
		{
			return m_PlayUser.DungeonHard.ContainsKey(dungeonId);
		}

		return false;
	}

	/// <summary>
	/// Takes the level from the dungeon table. The id must exist there, or the indexer throws.
	/// </summary>
	public bool IsEnableLevelDungeon(int dungeonId)
	{
		return IsEnableLevelDungeon(Datatable.Inst.dtDungeon[dungeonId].level, dungeonId);
	}
	#endregion

	#region 모래시계 랭크 확인
	/// <summary>
	/// True when the user's record at the dungeon's table level has a rank of S or better.
	/// </summary>
	public bool IsEnableSandTimeRank(int dungeonId)
	{
		int level = Datatable.Inst.dtDungeon[dungeonId].level;

		if (level == 1)
		{
			return m_PlayUser.DungeonEasy.ContainsKey(dungeonId) && m_PlayUser.DungeonEasy[dungeonId].Rank >= SimulationDungeon.RANK_TYPE.S;
		}
		else if (level == 2)
		{
			return m_PlayUser.DungeonNormal.ContainsKey(dungeonId) && m_PlayUser.DungeonNormal[dungeonId].Rank >= SimulationDungeon.RANK_TYPE.S;

		}
		else if (level == 3)
		{
			return m_PlayUser.DungeonHard.ContainsKey(dungeonId) && m_PlayUser.DungeonHard[dungeonId].Rank >= SimulationDungeon.RANK_TYPE.S;
		}

		return false;
	}

	/// <summary>
	/// Returns the count of the matching item. If several entries match, the last one in
	/// enumeration order wins, and 0 means none was found.
	/// </summary>
	public int GetTimeSandCount()
	{
		int count = 0;

		foreach (var item in LDHandler.Inst.m_PlayUser.UseItems.Values)
		{
			if (item.dtData.itemId == GameSetting.Inst.ChronoglassItemId)
			{
				count = item.count;
			}
		}

		return count;
	}

	/// <summary>
	/// 묶음 단위인지 한개인지로 모래시계를 소모 & 오류 확인
	/// </summary>
	/// <param name="isOne"></param>
	public void UseTimeSandCount(bool isOne)
	{
		// A bundle uses ChronoglassUseBundleCount, and a single use takes 1.
		int useValue = !isOne ? GameSetting.Inst.ChronoglassUseBundleCount : 1;
		foreach (var item in LDHandler.Inst.m_PlayUser.UseItems.Values)
		{
			if (item.dtData.itemId == GameSetting.Inst.ChronoglassItemId)
			{
				// A shortfall is only logged. The count is still reduced and can go below 0. The
				// change is local and sends nothing to the server.
				if (item.count - useValue < 0)
				{
					Debug.LogWarning("time sand count error!!");
				}

				item.count -= useValue;
			}
		}
	}
	#endregion
	#endregion

	#endregion
}
