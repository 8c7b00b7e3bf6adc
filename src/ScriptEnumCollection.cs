/// <summary>
/// Declares plain value enums with no methods or shared state, and every member takes its implicit
/// integer from declaration order, counting up from zero. Several lists reuse member names found in
/// other enums, such as the resist stats, move types or currencies, yet most of their numbers
/// differ, so those members match across enums by name rather than by value.
/// </summary>
public enum PVPRewardType
{
	none,
	rank,
	percent,
}

public enum MaterialType{
	none,
	metal,
	cloth,
	nature,
	liquid,
	monster,
	magic,
}

public enum PvpShopType{
	none,
	recipe,
	evt,
}

/// <summary>
/// No none member here, so time is 0 and is also the enum's default value.
/// </summary>
public enum RareBoxOpenType{
	time,
	crystal,
}

public enum PropCondition{
	none,
	stun,
	shield,
}

public enum ProjectileMoveType{
	none,
	straight,
	parabola,
	warp,
	/// <summary>
	/// The first four members share order and numbers with SkillMoveType (none 0 through warp 3),
	/// and random adds 4.
	/// </summary>
	random,
}

/// <summary>
/// Error is 0 and so is the default value; inserting a member renumbers every member after it.
/// </summary>
public enum RES_CMDS
{
	Error,
	seed,
	version,
	signup,
	account,
	login,
	User,
	Skins,
	Skill,
	Skills,
	ActiveSkills,
	PassiveSkills,
	Job,
	Jobs,
	Characters,
	Character,
	Unit,
	Units,
	ChangeEquip,
	Equipment,
	Equipments,
	EquipmentsSet,
	StrengthenEquipment,
	ChangeEquipInfo,
	Box,
	Boxs,
	OpenBox,
	EndOpeningBox,
	Key,
	Keys,
	Books,
	Materials,
	Recipes,
	Monsters,
	UseItems,
	UseItem,
	UseTicketItem,
	Dices,
	DungeonHists,
	DungeonWeeklyHists,
	DungeonWeeklyInfo,
	DungeonTowerHists,
	DungeonTowerInfo,
	DungeonTowerFriendPos,
	time,
	EntryDungeon,
	EntryWeeklyDungeon,
	EntryTowerDungeon,
	ClearDungeon,
	ClearWeeklyDungeon,
	ClearTowerDungeon,
	SweepingDungeon,
	ClearDungeonPointInfo,
	Achievement,
	Achievements,
	AchievementOld,
	AchievementNew,
	AchievementReward,
	AchievementNotify,
	AchievementPointReward,
	AchievePointRewardHists,
	StoreAchievements,
	StoreAchieveNoti,
	UpdateInfo,
	ShopItem,
	ShopMaterialList,
	SearchFriends,
	SuggestFriends,
	FriendInfo,
	FriendList,
	RequestFriendList,
	ReceiveFriendList,
	PartnerInfo,
	PostalList,
	ReceivePostal,
	DailyLogin,
	Missions,
	MissionNotify,
	MissionReward,
	AccountLinkCheckInfo,
	AccountAssignResult,
	ChangePasscode,
	CheckTesterUser,
	LineNotice,
	PvPMyUserInfo,
	PvPSeasonInfo,
	PvPRankerInfoList,
	PvPUserInfo,
	PvPTotalUserCount,
	PvPTargetUserInfo,
	PvPFriendInfoList,
	PvPResult,
	PvPPreviousRewardInfo,
	PvPRewardInfo,
	PvPShopItem,
	PvPIndexFlag,
	QuestList,
	QuestReward,
	QuestNotify,
}



public enum ResistType{
	none,
	resistDmg,
	resistNormal,
	resistSpecial,
}

public enum RewardBonusType
{
	none,
	passive,
	gameevent,
	booster,
}

public enum RewardType
{ 
	none, //비어있을경우
	exp,
	gold, 
	crystal,
	box,
	rarebox,
	material,
	recipe,
	fellow,
	enchant,
	book,
	key,
	energy,
	ticket,
	/// <summary>
	/// fp is 14 here but 4 in MoneyType, so an integer cast between the two does not keep the
	/// meaning.
	/// </summary>
	fp,
	chronoglass,
	battleenergy,
	pvpcoin,
	equip,
}

public enum SellType
{ 
	none, 
	equipment,
	useItem,
	rarebox,
}

public enum ShopType
{ 
	none, 
	key,
	material,
	energy,
	dice,
	gold,
	crystal,
	evt,
}

public enum Stat{
	none,
	hp,
	atk,
	attackSpeed,
	def,
	critRate,
	critDmg,
	hit,
	dodge,
	mr,
	penetration,
    drain,
	counterAttack,
    bonusAttack,
	/// <summary>
	/// Stat.resistDmg is 14 while ResistType.resistDmg is 1, so an integer cast between the two
	/// enums would not line up.
	/// </summary>
	resistDmg,
	resistNormal,
	resistSpecial,
	endurance
}

public enum SceneName{
	none,
	home,
	worldmap,
	dormitory,
	dungeon,
	battle,
	atelier,
	inventory,
	library,
	achievement,
	mission,
	shop,
	option,
	community,
	mail,
	weeklydungeon,
	tower,
	pvp, 
	pvpshop,
}
	
public enum PresetAnchorType{
	// 좌표 Type 들
    TopCenter,    MiddleCenter,    BottomCenter,
    /// <summary>
    /// Values run column by column: the center column takes 0 to 2, left 3 to 5 and right 6 to 8,
    /// so MiddleLeft is 4.
    /// </summary>
    TopLeft,      MiddleLeft,      BottomLeft,
    TopRight,     MiddleRight,     BottomRight
}

public enum SnapDirection
{
	Horizontal,
	Vertical,
}

public enum SA_EditorNotificationType
{
	Message,
	Achievement,
	Leaderboards,
	Error
}
