/*
 * Holds the game's static data tables as public fields on one class. Each row type is a nested
 * class of plain columns, and each table is a Dictionary keyed by int or string, or, for four
 * tables, a List. A Load method per table replaces its field with a new empty container and passes
 * it, with the raw loaded object, to AL.Util.GetDictFields or GetListFields. Localized columns are
 * not stored on the rows; each is a virtual property that calls Datatable.Inst.GetML with the
 * row's runtime type, the column name and the row's id. The three-argument GetML here turns that
 * into a key such as Dungeon.name.101 and looks it up in dtML, which LoadML fills from ID/Text
 * rows and which stays null until LoadML first runs.
 */
using System.Collections;
using System.Collections.Generic;

public class _Datatable : object {

	/// <summary>
	/// Localized text, keyed by strings shaped TypeName.column.id as built by the three-argument
	/// GetML. Unlike the other dictionaries it has no initializer, so it is null until LoadML runs,
	/// and a GetML call before that throws NullReferenceException instead of returning an empty
	/// string.
	/// </summary>
	public Dictionary<string,string> dtML; // ID	Text	
	/// <summary>
	/// Every dictionary table starts as an empty instance, so reading one before its Load method
	/// runs finds no rows rather than throwing. The trailing comment lists the source columns,
	/// including localized ones such as name and desc that exist on the row class only as computed
	/// properties.
	/// </summary>
	public Dictionary<int,Achievement> dtAchievement = new Dictionary<int,Achievement>(); // achievementId	achievementGroupId	achievementPoint	count	rewardThumb	rewardCount	name	desc

/// <summary>
/// Row of the achievement table. name and desc are not stored: each read goes through GetML, so the
/// text reflects whatever dtML holds at the moment of the read, not at load time. With the
/// three-argument GetML below, achievementId 12 gives the key Achievement.name.12, because
/// Type.Name of a nested class is the class's own name without _Datatable in front.
/// </summary>
public class Achievement : object {
	public int achievementId;
	public int achievementGroupId;
	public int achievementPoint;
	public int count;
	public string rewardThumb;
	public int rewardCount;
	/// <summary>
	/// Virtual and built on GetType(), so a subclass that does not override it looks its text up
	/// under the subclass name instead of Achievement.
	/// </summary>
	public virtual string name { get { return Datatable.Inst.GetML(GetType(), "name", achievementId.ToString()); } }
	public virtual string desc { get { return Datatable.Inst.GetML(GetType(), "desc", achievementId.ToString()); } }
}
	public Dictionary<int,AchievementGroup> dtAchievementGroup = new Dictionary<int,AchievementGroup>(); // achievementGroupId	achievementType	achievementObject	valueReset	achievementIds	

public class AchievementGroup : object {
	public int achievementGroupId;
	public int achievementType;
	public int achievementObject;
	public bool valueReset;
	/// <summary>
	/// The member ids are one raw string column; nothing in this class splits it or checks that
	/// those ids exist in dtAchievement.
	/// </summary>
	public string achievementIds;
}
	public Dictionary<int,AchievementPointReward> dtAchievementPointReward = new Dictionary<int,AchievementPointReward>(); // pointId	achievementPoint	count	thumbnail	

public class AchievementPointReward : object {
	public int pointId;
	public int achievementPoint;
	public int count;
	/// <summary>
	/// thumbnail is fetched from the text table rather than stored, so the image name can differ
	/// with the loaded text. pointId 3 gives the key AchievementPointReward.thumbnail.3, and a
	/// missing entry yields an empty string, not null.
	/// </summary>
	public virtual string thumbnail { get { return Datatable.Inst.GetML(GetType(), "thumbnail", pointId.ToString()); } }
}
	/// <summary>
	/// Keyed by a string; rows also carry an int weapon and a string action, but no lookup by that
	/// pair exists here, so finding a clip by weapon and action means scanning the values.
	/// </summary>
	public Dictionary<string,AnimData> dtAnimData = new Dictionary<string,AnimData>(); // uid	weapon	action	clip	

public class AnimData : object {
	public string uid;
	public int weapon;
	public string action;
	public string clip;
}
	public Dictionary<int,Area> dtArea = new Dictionary<int,Area>(); // area	worldBG	worldBGSprite	name	

public class Area : object {
	public int area;
	public string worldBG;
	public string worldBGSprite;
	/// <summary>
	/// Text key uses the area number itself: area 2 gives Area.name.2.
	/// </summary>
	public virtual string name { get { return Datatable.Inst.GetML(GetType(), "name", area.ToString()); } }
}
	public Dictionary<int,AttackTypeTable> dtAttackTypeTable = new Dictionary<int,AttackTypeTable>(); // attackType	dmgMod	

public class AttackTypeTable : object {
	public int attackType;
	/// <summary>
	/// dmgMod is kept as raw text here and in AttrTable; neither class parses it into numbers.
	/// </summary>
	public string dmgMod;
}
	public Dictionary<int,AttendanceReward> dtAttendanceReward = new Dictionary<int,AttendanceReward>(); // attendanceRewardId	month	day	mailThumb	rewardThumb	rewardName	mailTitle	mailText	rewardThumbText	

/// <summary>
/// All four text properties share attendanceRewardId as the id, so reward 5 reads
/// AttendanceReward.rewardName.5, AttendanceReward.mailTitle.5 and so on. month and day are plain
/// ints with no range check.
/// </summary>
public class AttendanceReward : object {
	public int attendanceRewardId;
	public int month;
	public int day;
	public string mailThumb;
	public string rewardThumb;
	public virtual string rewardName { get { return Datatable.Inst.GetML(GetType(), "rewardName", attendanceRewardId.ToString()); } }
	public virtual string mailTitle { get { return Datatable.Inst.GetML(GetType(), "mailTitle", attendanceRewardId.ToString()); } }
	public virtual string mailText { get { return Datatable.Inst.GetML(GetType(), "mailText", attendanceRewardId.ToString()); } }
	public virtual string rewardThumbText { get { return Datatable.Inst.GetML(GetType(), "rewardThumbText", attendanceRewardId.ToString()); } }
}
	public Dictionary<int,AttrTable> dtAttrTable = new Dictionary<int,AttrTable>(); // attr	dmgMod	

public class AttrTable : object {
	public int attr;
	public string dmgMod;
}
	public Dictionary<int,BattlePosition> dtBattlePosition = new Dictionary<int,BattlePosition>(); // posId	side	pos	x	y	

/// <summary>
/// x and y are doubles, unlike most numeric columns in these tables, which are int.
/// </summary>
public class BattlePosition : object {
	public int posId;
	public int side;
	public int pos;
	public double x;
	public double y;
}
	public Dictionary<int,BuffList> dtBuffList = new Dictionary<int,BuffList>(); // buffId	buffType	buffClass	group	priority	resistType	duration	attackType	attr	statUp	statUpValue	statDown	statDownValue	valuePt	atkPer	hpPer	sizePer	param_0	param_1	param_2	invokeVFXIds	continueVFXIds	battleThumb	battleThumbGroup	

/// <summary>
/// statUp and statDown are strings while their amounts statUpValue and statDownValue are doubles,
/// and the VFX id columns are single strings, so each row holds raw values left for the reader to
/// interpret. param_0 to param_2 are three fixed int slots.
/// </summary>
public class BuffList : object {
	public int buffId;
	public int buffType;
	public int buffClass;
	public int group;
	public int priority;
	public int resistType;
	public int duration;
	public int attackType;
	public int attr;
	public string statUp;
	public double statUpValue;
	public string statDown;
	public double statDownValue;
	public int valuePt;
	public double atkPer;
	public double hpPer;
	public double sizePer;
	public int param_0;
	public int param_1;
	public int param_2;
	public string invokeVFXIds;
	public string continueVFXIds;
	public string battleThumb;
	public int battleThumbGroup;
}
	public Dictionary<int,CameraVFX> dtCameraVFX = new Dictionary<int,CameraVFX>(); // cameraVFXId	numberOfShakes	shakeAmount	shakeDistance	shakeSpeed	decayRate	bgType	bgColor	bgFadeTime	blinkType	blinkCount	blinkColor	blinkFadeInTime	blinkKeepTime	blinkFadeOutTime	blinkGapTime	focusType	focusTarget	zoomRate	focusTime	

/// <summary>
/// Colours (bgColor, blinkColor) and shakeAmount are raw strings; every timing column is a double,
/// and the type columns are ints.
/// </summary>
public class CameraVFX : object {
	public int cameraVFXId;
	public int numberOfShakes;
	public string shakeAmount;
	public double shakeDistance;
	public double shakeSpeed;
	public double decayRate;
	public int bgType;
	public string bgColor;
	public double bgFadeTime;
	public int blinkType;
	public int blinkCount;
	public string blinkColor;
	public double blinkFadeInTime;
	public double blinkKeepTime;
	public double blinkFadeOutTime;
	public double blinkGapTime;
	public int focusType;
	public int focusTarget;
	public double zoomRate;
	public double focusTime;
}
	public Dictionary<int,Character> dtCharacter = new Dictionary<int,Character>(); // characterId	unitId	skinGroupId	defaultSkinId	jobId	charUnlockCond	charUnlockValue	scale	customAnim	promotionId_0	promotionId_1	promotionId_2	promotionId_3	statAtk	statAs	statHp	statDef	statEtc	unlockText	story.0	story.1	story.2	

/// <summary>
/// Four promotion slots, numbered 0 to 3, hold ints of the same type as
/// CharacterPromotion.promotionId; no join between the two tables happens here. Stat multipliers
/// are doubles.
/// </summary>
public class Character : object {
	public int characterId;
	public int unitId;
	public int skinGroupId;
	public int defaultSkinId;
	public int jobId;
	public int charUnlockCond;
	public int charUnlockValue;
	public double scale;
	public string customAnim;
	public int promotionId_0;
	public int promotionId_1;
	public int promotionId_2;
	public int promotionId_3;
	public double statAtk;
	public double statAs;
	public double statHp;
	public double statDef;
	public double statEtc;
	public virtual string unlockText { get { return Datatable.Inst.GetML(GetType(), "unlockText", characterId.ToString()); } }
	/// <summary>
	/// A C# name cannot contain a dot, so the property is story_0 while the column passed to GetML
	/// keeps it: characterId 7 gives the key Character.story.0.7.
	/// </summary>
	public virtual string story_0 { get { return Datatable.Inst.GetML(GetType(), "story.0", characterId.ToString()); } }
	public virtual string story_1 { get { return Datatable.Inst.GetML(GetType(), "story.1", characterId.ToString()); } }
	public virtual string story_2 { get { return Datatable.Inst.GetML(GetType(), "story.2", characterId.ToString()); } }
}
	public Dictionary<int,CharacterPromotion> dtCharacterPromotion = new Dictionary<int,CharacterPromotion>(); // promotionId	book_0	bookCount_0	book_1	bookCount_1	book_2	bookCount_2	

/// <summary>
/// Three book slots, each a book id paired with a count by the shared suffix, so book_1 goes with
/// bookCount_1.
/// </summary>
public class CharacterPromotion : object {
	public int promotionId;
	public int book_0;
	public int bookCount_0;
	public int book_1;
	public int bookCount_1;
	public int book_2;
	public int bookCount_2;
}
	public Dictionary<int,Dice> dtDice = new Dictionary<int,Dice>(); // diceId	diceThumb	diceMoveAi	d4Thumb	d6Thumb	d8Thumb	d4Prefab	d6Prefab	d8Prefab	moneyType	price	levelUpPrice	speed	excellentBonus	diceName	diceDesc	

/// <summary>
/// Three die sizes each get a thumbnail and a prefab column; speed and excellentBonus stay raw
/// strings, and both text properties are keyed by diceId.
/// </summary>
public class Dice : object {
	public int diceId;
	public string diceThumb;
	public int diceMoveAi;
	public string d4Thumb;
	public string d6Thumb;
	public string d8Thumb;
	public string d4Prefab;
	public string d6Prefab;
	public string d8Prefab;
	public int moneyType;
	public int price;
	public int levelUpPrice;
	public string speed;
	public string excellentBonus;
	public virtual string diceName { get { return Datatable.Inst.GetML(GetType(), "diceName", diceId.ToString()); } }
	public virtual string diceDesc { get { return Datatable.Inst.GetML(GetType(), "diceDesc", diceId.ToString()); } }
}
	public Dictionary<int,DiceExp> dtDiceExp = new Dictionary<int,DiceExp>(); // diceLevel	totalExp	exp	levelUpCost	

/// <summary>
/// exp and totalExp are ints while levelUpCost is a double, so arithmetic mixing them promotes to
/// double.
/// </summary>
public class DiceExp : object {
	public int diceLevel;
	public int totalExp;
	public int exp;
	public double levelUpCost;
}
	public Dictionary<int,DiceMoveAI> dtDiceMoveAI = new Dictionary<int,DiceMoveAI>(); // moveAIId	popupPrefab	name	popupTitle	popupDesc	

/// <summary>
/// Every readable text on this row comes from dtML; only the popup prefab name is a stored column.
/// </summary>
public class DiceMoveAI : object {
	public int moveAIId;
	public string popupPrefab;
	public virtual string name { get { return Datatable.Inst.GetML(GetType(), "name", moveAIId.ToString()); } }
	public virtual string popupTitle { get { return Datatable.Inst.GetML(GetType(), "popupTitle", moveAIId.ToString()); } }
	public virtual string popupDesc { get { return Datatable.Inst.GetML(GetType(), "popupDesc", moveAIId.ToString()); } }
}
	public Dictionary<int,Dungeon> dtDungeon = new Dictionary<int,Dungeon>(); // uid	mode	level	area	no	prevUid	nextUid	tileId	enterCost	posX	posY	dir	bossCharacterId	bossTextFlag	scale	dungeonBG	battleBG	dungeonSound	name	desc	

/// <summary>
/// prevUid and nextUid are plain ints pointing at other dungeon ids; nothing here follows or
/// validates those links. Text keys use uid, for example Dungeon.desc.101.
/// </summary>
public class Dungeon : object {
	public int uid;
	public int mode;
	public int level;
	public int area;
	public int no;
	public int prevUid;
	public int nextUid;
	public int tileId;
	public int enterCost;
	public int posX;
	public int posY;
	public int dir;
	public int bossCharacterId;
	public bool bossTextFlag;
	public double scale;
	public string dungeonBG;
	public string battleBG;
	public string dungeonSound;
	public virtual string name { get { return Datatable.Inst.GetML(GetType(), "name", uid.ToString()); } }
	public virtual string desc { get { return Datatable.Inst.GetML(GetType(), "desc", uid.ToString()); } }
}
	public Dictionary<int,DungeonBattle> dtDungeonBattle = new Dictionary<int,DungeonBattle>(); // uid	battleId	group	wave	nextWaveUid	battleType	ai	boardCharacterId	bossPos	monster_0	monster_1	monster_2	monster_3	monster_4	monster_5	level_0	level_1	level_2	level_3	level_4	level_5	

/// <summary>
/// Six enemy slots, 0 to 5, each a monster id paired with a level by suffix; ai is a raw string and
/// nextWaveUid is an int with no link checking.
/// </summary>
public class DungeonBattle : object {
	public int uid;
	public int battleId;
	public int group;
	public int wave;
	public int nextWaveUid;
	public int battleType;
	public string ai;
	public int boardCharacterId;
	public int bossPos;
	public int monster_0;
	public int monster_1;
	public int monster_2;
	public int monster_3;
	public int monster_4;
	public int monster_5;
	public int level_0;
	public int level_1;
	public int level_2;
	public int level_3;
	public int level_4;
	public int level_5;
}
	public Dictionary<int,DungeonEvent> dtDungeonEvent = new Dictionary<int,DungeonEvent>(); // uid	eventId	type	tag	resourceName	destroy	trigger	activate	monster	turn	sight	move	look	

/// <summary>
/// Event behaviour columns are ints apart from tag, resourceName and the destroy flag.
/// </summary>
public class DungeonEvent : object {
	public int uid;
	public int eventId;
	public int type;
	public string tag;
	public string resourceName;
	public bool destroy;
	public int trigger;
	public int activate;
	public int monster;
	public int turn;
	public int sight;
	public int move;
	public int look;
}
	public Dictionary<int,DungeonEventCard> dtDungeonEventCard = new Dictionary<int,DungeonEventCard>(); // uid	cardId	type	cardImage	cardName	cardDesc	

/// <summary>
/// Text keys use uid rather than cardId, so two rows sharing a cardId still read separate text: uid
/// 40 gives DungeonEventCard.cardName.40.
/// </summary>
public class DungeonEventCard : object {
	public int uid;
	public int cardId;
	public int type;
	public string cardImage;
	public virtual string cardName { get { return Datatable.Inst.GetML(GetType(), "cardName", uid.ToString()); } }
	public virtual string cardDesc { get { return Datatable.Inst.GetML(GetType(), "cardDesc", uid.ToString()); } }
}
	public Dictionary<int,DungeonEventDesc> dtDungeonEventDesc = new Dictionary<int,DungeonEventDesc>(); // dgEvent	title	desc	

/// <summary>
/// Only an id and two localized texts; title and desc both come from dtML under the dgEvent value.
/// </summary>
public class DungeonEventDesc : object {
	public int dgEvent;
	public virtual string title { get { return Datatable.Inst.GetML(GetType(), "title", dgEvent.ToString()); } }
	public virtual string desc { get { return Datatable.Inst.GetML(GetType(), "desc", dgEvent.ToString()); } }
}
	public Dictionary<int,DungeonEventRandom> dtDungeonEventRandom = new Dictionary<int,DungeonEventRandom>(); // uid	randomEventId	

public class DungeonEventRandom : object {
	public int uid;
	public int randomEventId;
}
	/// <summary>
	/// A List rather than a Dictionary, with no initializer: it is null until LoadDungeonInfoList
	/// runs, and rows carry no key, so several rows may share a dungeonId and finding them means
	/// scanning the whole list.
	/// </summary>
	public List<DungeonInfoList> dtDungeonInfoList; // dungeonId	infoType	rewardType	id	

public class DungeonInfoList : object {
	public int dungeonId;
	public int infoType;
	public int rewardType;
	public int id;
}
	public Dictionary<int,DungeonTile> dtDungeonTile = new Dictionary<int,DungeonTile>(); // tileId	tileSetId	tiles	

/// <summary>
/// tiles is one raw string column; tileSetId refers to a DungeonTileSet row by value only.
/// </summary>
public class DungeonTile : object {
	public int tileId;
	public int tileSetId;
	public string tiles;
}
	public Dictionary<int,DungeonTileSet> dtDungeonTileSet = new Dictionary<int,DungeonTileSet>(); // tileSetId	atlasName	mainTile	mainTileRate	subTiles	

/// <summary>
/// mainTileRate is a double; subTiles is a raw string left unparsed.
/// </summary>
public class DungeonTileSet : object {
	public int tileSetId;
	public string atlasName;
	public string mainTile;
	public double mainTileRate;
	public string subTiles;
}
	public Dictionary<int,EnchantEffect> dtEnchantEffect = new Dictionary<int,EnchantEffect>(); // enchantEffectId	skillUid	enchantName	enchantDesc	

/// <summary>
/// skillUid is a string, the same type as the keys of dtSkill; both text properties are keyed by
/// enchantEffectId.
/// </summary>
public class EnchantEffect : object {
	public int enchantEffectId;
	public string skillUid;
	public virtual string enchantName { get { return Datatable.Inst.GetML(GetType(), "enchantName", enchantEffectId.ToString()); } }
	public virtual string enchantDesc { get { return Datatable.Inst.GetML(GetType(), "enchantDesc", enchantEffectId.ToString()); } }
}
	public Dictionary<string,GameSettingData> dtGameSettingData = new Dictionary<string,GameSettingData>(); // id	type	value	

/// <summary>
/// Every column is a string, including type and value, so no conversion happens on load; callers
/// convert value themselves.
/// </summary>
public class GameSettingData : object {
	public string id;
	public string type;
	public string value;
}
	public Dictionary<int,Goods> dtGoods = new Dictionary<int,Goods>(); // goodsId	goodsThumb	thumbSizeX	thumbSizeY	sortOrder	materialId	inAppType	moneyType	price	rewardId	bonusFlag	bonusCount	bonusRewardId	limitedSale	sellStartDate	sellEndDate	saleStartDate	saleEndDate	saleRate	iosAppId	androidAppId	goodsName	goodsDesc	bonusText	limitedSaleText	

/// <summary>
/// Sale and sell windows are raw strings, not parsed dates, and saleRate is a double. The four
/// texts are keyed by goodsId, so goodsId 9 reads Goods.goodsName.9.
/// </summary>
public class Goods : object {
	public int goodsId;
	public string goodsThumb;
	public double thumbSizeX;
	public double thumbSizeY;
	public int sortOrder;
	public int materialId;
	public int inAppType;
	public int moneyType;
	public int price;
	public string rewardId;
	public bool bonusFlag;
	public int bonusCount;
	public string bonusRewardId;
	public bool limitedSale;
	public string sellStartDate;
	public string sellEndDate;
	public string saleStartDate;
	public string saleEndDate;
	public double saleRate;
	public string iosAppId;
	public string androidAppId;
	public virtual string goodsName { get { return Datatable.Inst.GetML(GetType(), "goodsName", goodsId.ToString()); } }
	public virtual string goodsDesc { get { return Datatable.Inst.GetML(GetType(), "goodsDesc", goodsId.ToString()); } }
	public virtual string bonusText { get { return Datatable.Inst.GetML(GetType(), "bonusText", goodsId.ToString()); } }
	public virtual string limitedSaleText { get { return Datatable.Inst.GetML(GetType(), "limitedSaleText", goodsId.ToString()); } }
}
	public Dictionary<int,HelpList> dtHelpList = new Dictionary<int,HelpList>(); // helpID	helpGroupId	helpVersion	helpName	helpImageURL	

/// <summary>
/// helpImageURL comes through dtML, so the address read can change with the loaded text table.
/// </summary>
public class HelpList : object {
	public int helpID;
	public int helpGroupId;
	public int helpVersion;
	public virtual string helpName { get { return Datatable.Inst.GetML(GetType(), "helpName", helpID.ToString()); } }
	public virtual string helpImageURL { get { return Datatable.Inst.GetML(GetType(), "helpImageURL", helpID.ToString()); } }
}
	public Dictionary<int,HelpMenuGroup> dtHelpMenuGroup = new Dictionary<int,HelpMenuGroup>(); // id	order	helpListIds	helpGroupName	

/// <summary>
/// helpListIds is a single raw string; order is a plain int.
/// </summary>
public class HelpMenuGroup : object {
	public int id;
	public int order;
	public string helpListIds;
	public virtual string helpGroupName { get { return Datatable.Inst.GetML(GetType(), "helpGroupName", id.ToString()); } }
}
	public Dictionary<int,InventoryBoxExpand> dtInventoryBoxExpand = new Dictionary<int,InventoryBoxExpand>(); // space	price	nextSpace	

/// <summary>
/// Same shape as InventoryEquipExpand, but the two live in separate dictionaries, so an equal space
/// value in each does not collide.
/// </summary>
public class InventoryBoxExpand : object {
	public int space;
	public int price;
	public int nextSpace;
}
	public Dictionary<int,InventoryEquipExpand> dtInventoryEquipExpand = new Dictionary<int,InventoryEquipExpand>(); // space	price	nextSpace	

public class InventoryEquipExpand : object {
	public int space;
	public int price;
	public int nextSpace;
}
	public Dictionary<int,ItemEquip> dtItemEquip = new Dictionary<int,ItemEquip>(); // itemId	thumbnail	lookAtlas	sellPrice	strengthenCost	level	type	group	tag	gender	equipJob	unequipJob	equipTag	defaultAttack	typeId	attrId	main	sub	hp	atk	attackSpeed	def	endurance	critRate	critDmg	hit	dodge	mr	penetration	drain	counterAttack	bonusAttack	resistDmg	resistNormal	resistSpecial	itemName	itemDesc	

/// <summary>
/// Base stats split by type: hp, atk, attackSpeed, def and endurance are ints, and the rate and
/// resistance columns are doubles. equipJob, unequipJob, main and sub stay raw strings.
/// </summary>
public class ItemEquip : object {
	public int itemId;
	public string thumbnail;
	public string lookAtlas;
	public int sellPrice;
	public int strengthenCost;
	public int level;
	public int type;
	public int group;
	public string tag;
	public int gender;
	public string equipJob;
	public string unequipJob;
	public string equipTag;
	public int defaultAttack;
	public int typeId;
	public int attrId;
	public string main;
	public string sub;
	public int hp;
	public int atk;
	public int attackSpeed;
	public int def;
	public int endurance;
	public double critRate;
	public double critDmg;
	public double hit;
	public double dodge;
	public double mr;
	public double penetration;
	public double drain;
	public double counterAttack;
	public double bonusAttack;
	public double resistDmg;
	public double resistNormal;
	public double resistSpecial;
	public virtual string itemName { get { return Datatable.Inst.GetML(GetType(), "itemName", itemId.ToString()); } }
	public virtual string itemDesc { get { return Datatable.Inst.GetML(GetType(), "itemDesc", itemId.ToString()); } }
}
	public Dictionary<int,ItemEquipType> dtItemEquipType = new Dictionary<int,ItemEquipType>(); // type	typeSub	

/// <summary>
/// typeSub is a single raw string keyed by the int type.
/// </summary>
public class ItemEquipType : object {
	public int type;
	public string typeSub;
}
	public Dictionary<int,ItemMaterial> dtItemMaterial = new Dictionary<int,ItemMaterial>(); // itemId	thumbnail	sellPrice	level	type	tag	dropDungeonList	itemName	itemDesc	

/// <summary>
/// dropDungeonList is one string column; it is not split into dungeon ids here.
/// </summary>
public class ItemMaterial : object {
	public int itemId;
	public string thumbnail;
	public int sellPrice;
	public int level;
	public int type;
	public string tag;
	public string dropDungeonList;
	public virtual string itemName { get { return Datatable.Inst.GetML(GetType(), "itemName", itemId.ToString()); } }
	public virtual string itemDesc { get { return Datatable.Inst.GetML(GetType(), "itemDesc", itemId.ToString()); } }
}
	public Dictionary<int,ItemRecipe> dtItemRecipe = new Dictionary<int,ItemRecipe>(); // itemId	thumbnail	craftItemId	gold	materialId_0	materialCount_0	materialId_1	materialCount_1	materialId_2	materialCount_2	materialId_3	materialCount_3	materialId_4	materialCount_4	statAtk	statAs	statHp	statDef	statEtc	dropDungeon	dropScene	showLibrary	itemName	itemDesc	

/// <summary>
/// Five material slots, 0 to 4, each an id paired with a count by suffix. craftItemId and the int
/// drop columns are values only; no table lookup is made from them here.
/// </summary>
public class ItemRecipe : object {
	public int itemId;
	public string thumbnail;
	public int craftItemId;
	public int gold;
	public int materialId_0;
	public int materialCount_0;
	public int materialId_1;
	public int materialCount_1;
	public int materialId_2;
	public int materialCount_2;
	public int materialId_3;
	public int materialCount_3;
	public int materialId_4;
	public int materialCount_4;
	public double statAtk;
	public double statAs;
	public double statHp;
	public double statDef;
	public double statEtc;
	public int dropDungeon;
	public int dropScene;
	public bool showLibrary;
	public virtual string itemName { get { return Datatable.Inst.GetML(GetType(), "itemName", itemId.ToString()); } }
	public virtual string itemDesc { get { return Datatable.Inst.GetML(GetType(), "itemDesc", itemId.ToString()); } }
}
	public Dictionary<int,ItemUse> dtItemUse = new Dictionary<int,ItemUse>(); // itemId	thumbnail	miniThumbnail	sellPrice	level	type	tag	enchantPrice	removePrice	enchantEffectList	diceValue	itemName	itemDesc	useDesc	

/// <summary>
/// enchantEffectList is a raw string; three texts (itemName, itemDesc, useDesc) are keyed by
/// itemId, so item 30 reads ItemUse.useDesc.30.
/// </summary>
public class ItemUse : object {
	public int itemId;
	public string thumbnail;
	public string miniThumbnail;
	public int sellPrice;
	public int level;
	public int type;
	public string tag;
	public int enchantPrice;
	public int removePrice;
	public string enchantEffectList;
	public int diceValue;
	public virtual string itemName { get { return Datatable.Inst.GetML(GetType(), "itemName", itemId.ToString()); } }
	public virtual string itemDesc { get { return Datatable.Inst.GetML(GetType(), "itemDesc", itemId.ToString()); } }
	public virtual string useDesc { get { return Datatable.Inst.GetML(GetType(), "useDesc", itemId.ToString()); } }
}
	public Dictionary<int,Job> dtJob = new Dictionary<int,Job>(); // jobId	thumbnail	learn	job	tag	weapons	armors	defaultWeaponId	typeId	attrId	expId	skillSetIds	defaultSkillSetIds	hp	atk	attackSpeed	def	endurance	critRate	critDmg	hit	dodge	mr	penetration	drain	counterAttack	bonusAttack	resistDmg	resistNormal	resistSpecial	levelUpHp	levelUpAtk	levelUpAttackSpeed	levelUpDef	levelUpEndurance	levelUpCritRate	levelUpCritDmg	levelUpHit	levelUpDodge	levelUpMr	levelUpPenetration	levelUpDrain	levelUpCounterAttack	levelUpBonusAttack	levelUpResistDmg	levelUpResistNormal	levelUpResistSpecial	friendChargeInit	friendChargeLevelUp	friendChargeUseCount	jobName	jobDesc	jobDescDetail	

/// <summary>
/// Each base stat has a matching levelUp column; base values for hp to endurance are ints while all
/// levelUp values are doubles. weapons, armors, skillSetIds and defaultSkillSetIds are raw strings.
/// </summary>
public class Job : object {
	public int jobId;
	public string thumbnail;
	public int learn;
	public int job;
	public string tag;
	public string weapons;
	public string armors;
	public int defaultWeaponId;
	public int typeId;
	public int attrId;
	public int expId;
	public string skillSetIds;
	public string defaultSkillSetIds;
	public int hp;
	public int atk;
	public int attackSpeed;
	public int def;
	public int endurance;
	public double critRate;
	public double critDmg;
	public double hit;
	public double dodge;
	public double mr;
	public double penetration;
	public double drain;
	public double counterAttack;
	public double bonusAttack;
	public double resistDmg;
	public double resistNormal;
	public double resistSpecial;
	public double levelUpHp;
	public double levelUpAtk;
	public double levelUpAttackSpeed;
	public double levelUpDef;
	public double levelUpEndurance;
	public double levelUpCritRate;
	public double levelUpCritDmg;
	public double levelUpHit;
	public double levelUpDodge;
	public double levelUpMr;
	public double levelUpPenetration;
	public double levelUpDrain;
	public double levelUpCounterAttack;
	public double levelUpBonusAttack;
	public double levelUpResistDmg;
	public double levelUpResistNormal;
	public double levelUpResistSpecial;
	public double friendChargeInit;
	public double friendChargeLevelUp;
	public int friendChargeUseCount;
	public virtual string jobName { get { return Datatable.Inst.GetML(GetType(), "jobName", jobId.ToString()); } }
	public virtual string jobDesc { get { return Datatable.Inst.GetML(GetType(), "jobDesc", jobId.ToString()); } }
	public virtual string jobDescDetail { get { return Datatable.Inst.GetML(GetType(), "jobDescDetail", jobId.ToString()); } }
}
	public Dictionary<int,JobEXP> dtJobEXP = new Dictionary<int,JobEXP>(); // expId	totalExp	

/// <summary>
/// totalExp is a string here, unlike the int totalExp in DiceExp and PlayerEXP.
/// </summary>
public class JobEXP : object {
	public int expId;
	public string totalExp;
}
	public Dictionary<int,JobIconSlot> dtJobIconSlot = new Dictionary<int,JobIconSlot>(); // job	iconSlot	

public class JobIconSlot : object {
	public int job;
	public int iconSlot;
}
	public Dictionary<int,JobLevel> dtJobLevel = new Dictionary<int,JobLevel>(); // rank	maxLevel	statBonus	

/// <summary>
/// Keyed by rank; statBonus is a double.
/// </summary>
public class JobLevel : object {
	public int rank;
	public int maxLevel;
	public double statBonus;
}
	public Dictionary<int,JobSkillSet> dtJobSkillSet = new Dictionary<int,JobSkillSet>(); // skillSetId	skillType	skillId	requireJob	requireJobLevel	defaultLevel	maxLevel	level_0	level_1	level_2	level_3	level_4	level_5	level_6	level_7	level_8	level_9	cost_0	cost_1	cost_2	cost_3	cost_4	cost_5	cost_6	cost_7	cost_8	cost_9	skillUseHPRate	

/// <summary>
/// Ten level slots and ten cost slots, level_0 to level_9 and cost_0 to cost_9; maxLevel is a
/// separate int and nothing here ties it to the slot count.
/// </summary>
public class JobSkillSet : object {
	public int skillSetId;
	public int skillType;
	public int skillId;
	public int requireJob;
	public int requireJobLevel;
	public int defaultLevel;
	public int maxLevel;
	public int level_0;
	public int level_1;
	public int level_2;
	public int level_3;
	public int level_4;
	public int level_5;
	public int level_6;
	public int level_7;
	public int level_8;
	public int level_9;
	public int cost_0;
	public int cost_1;
	public int cost_2;
	public int cost_3;
	public int cost_4;
	public int cost_5;
	public int cost_6;
	public int cost_7;
	public int cost_8;
	public int cost_9;
	public double skillUseHPRate;
}
	public Dictionary<int,Mission> dtMission = new Dictionary<int,Mission>(); // missionId	missionGroupId	count	rewardThumb	rewardCount	name	desc

/// <summary>
/// Like Achievement without a point column; text keys use missionId.
/// </summary>
public class Mission : object {
	public int missionId;
	public int missionGroupId;
	public int count;
	public string rewardThumb;
	public int rewardCount;
	public virtual string name { get { return Datatable.Inst.GetML(GetType(), "name", missionId.ToString()); } }
	public virtual string desc { get { return Datatable.Inst.GetML(GetType(), "desc", missionId.ToString()); } }
}
	public Dictionary<int,MissionCompleteReward> dtMissionCompleteReward = new Dictionary<int,MissionCompleteReward>(); // missionType	count	thumbnail	

/// <summary>
/// thumbnail comes from dtML under missionType, so type 2 reads MissionCompleteReward.thumbnail.2.
/// </summary>
public class MissionCompleteReward : object {
	public int missionType;
	public int count;
	public virtual string thumbnail { get { return Datatable.Inst.GetML(GetType(), "thumbnail", missionType.ToString()); } }
}
	public Dictionary<int,MissionGroup> dtMissionGroup = new Dictionary<int,MissionGroup>(); // missionGroupId	missionType	missionObject	missionIds	

public class MissionGroup : object {
	public int missionGroupId;
	public int missionType;
	public int missionObject;
	public string missionIds;
}
	public Dictionary<int,NoticeList> dtNoticeList = new Dictionary<int,NoticeList>(); // noticeId	noticeStartDate	noticeEndDate	webLink	popupImageFlag	popupImageURL	listImageURL	showOrder	

/// <summary>
/// Start and end are raw date strings; webLink and both image addresses come from dtML keyed by
/// noticeId.
/// </summary>
public class NoticeList : object {
	public int noticeId;
	public string noticeStartDate;
	public string noticeEndDate;
	public bool popupImageFlag;
	public int showOrder;
	public virtual string webLink { get { return Datatable.Inst.GetML(GetType(), "webLink", noticeId.ToString()); } }
	public virtual string popupImageURL { get { return Datatable.Inst.GetML(GetType(), "popupImageURL", noticeId.ToString()); } }
	public virtual string listImageURL { get { return Datatable.Inst.GetML(GetType(), "listImageURL", noticeId.ToString()); } }
}
	public Dictionary<string,OptionLanguages> dtOptionLanguages = new Dictionary<string,OptionLanguages>(); // id	displayText	onService	sorting	

/// <summary>
/// Keyed by the string id; onService is an int, not a bool.
/// </summary>
public class OptionLanguages : object {
	public string id;
	public string displayText;
	public int onService;
	public int sorting;
}
	public Dictionary<int,PVPGoods> dtPVPGoods = new Dictionary<int,PVPGoods>(); // goodsId	goodsThumb	thumbSizeX	thumbSizeY	sortOrder	materialId	inAppType	moneyType	price	bonusFlag	bonusCount	limitedSale	sellStartDate	sellEndDate	saleStartDate	saleEndDate	saleRate	iosAppId	androidAppId	goodsName	goodsDesc	bonusText	limitedSaleText	

/// <summary>
/// Same columns as Goods except rewardId and bonusRewardId. Since GetML uses GetType().Name, text
/// lives under PVPGoods.goodsName.9, apart from Goods.goodsName.9.
/// </summary>
public class PVPGoods : object {
	public int goodsId;
	public string goodsThumb;
	public double thumbSizeX;
	public double thumbSizeY;
	public int sortOrder;
	public int materialId;
	public int inAppType;
	public int moneyType;
	public int price;
	public bool bonusFlag;
	public int bonusCount;
	public bool limitedSale;
	public string sellStartDate;
	public string sellEndDate;
	public string saleStartDate;
	public string saleEndDate;
	public double saleRate;
	public string iosAppId;
	public string androidAppId;
	public virtual string goodsName { get { return Datatable.Inst.GetML(GetType(), "goodsName", goodsId.ToString()); } }
	public virtual string goodsDesc { get { return Datatable.Inst.GetML(GetType(), "goodsDesc", goodsId.ToString()); } }
	public virtual string bonusText { get { return Datatable.Inst.GetML(GetType(), "bonusText", goodsId.ToString()); } }
	public virtual string limitedSaleText { get { return Datatable.Inst.GetML(GetType(), "limitedSaleText", goodsId.ToString()); } }
}
	public Dictionary<int,PVPReward> dtPVPReward = new Dictionary<int,PVPReward>(); // id	rewardGroup	rewardType	rankValue	crystalValue	pvpcoinValue	

/// <summary>
/// All reward amounts are ints.
/// </summary>
public class PVPReward : object {
	public int id;
	public int rewardGroup;
	public int rewardType;
	public int rankValue;
	public int crystalValue;
	public int pvpcoinValue;
}
	public Dictionary<int,PVPShop> dtPVPShop = new Dictionary<int,PVPShop>(); // shopType	size1GoodsIds	size2GoodsIds	sortTap	shopName	

/// <summary>
/// Same shape as Shop, but the type name separates the text: shopType 1 reads PVPShop.shopName.1
/// here and Shop.shopName.1 there.
/// </summary>
public class PVPShop : object {
	public int shopType;
	public string size1GoodsIds;
	public string size2GoodsIds;
	public int sortTap;
	public virtual string shopName { get { return Datatable.Inst.GetML(GetType(), "shopName", shopType.ToString()); } }
}
	/// <summary>
	/// List with no initializer, null until LoadPlayerEXP runs; rows are reached by position or
	/// scan, not by level key.
	/// </summary>
	public List<PlayerEXP> dtPlayerEXP; // level	totalExp	exp	

public class PlayerEXP : object {
	public int level;
	public int totalExp;
	public int exp;
}
	public Dictionary<int,PlayerLevelReward> dtPlayerLevelReward = new Dictionary<int,PlayerLevelReward>(); // level	rewardId	mailThumb	rewardThumb	mailTitle	mailText	rewardThumbText	

/// <summary>
/// Text keys use the level, so level 10 reads PlayerLevelReward.mailTitle.10; rewardId is a raw
/// string.
/// </summary>
public class PlayerLevelReward : object {
	public int level;
	public string rewardId;
	public string mailThumb;
	public string rewardThumb;
	public virtual string mailTitle { get { return Datatable.Inst.GetML(GetType(), "mailTitle", level.ToString()); } }
	public virtual string mailText { get { return Datatable.Inst.GetML(GetType(), "mailText", level.ToString()); } }
	public virtual string rewardThumbText { get { return Datatable.Inst.GetML(GetType(), "rewardThumbText", level.ToString()); } }
}
	public Dictionary<string,PushAlarm> dtPushAlarm = new Dictionary<string,PushAlarm>(); // pushId	showDelay	showCount	repeatDelay	title	desc	

/// <summary>
/// The id is a string, so a row with a null pushId throws NullReferenceException from ToString when
/// its title or desc is read.
/// </summary>
public class PushAlarm : object {
	public string pushId;
	public int showDelay;
	public int showCount;
	public int repeatDelay;
	public virtual string title { get { return Datatable.Inst.GetML(GetType(), "title", pushId.ToString()); } }
	public virtual string desc { get { return Datatable.Inst.GetML(GetType(), "desc", pushId.ToString()); } }
}
	/// <summary>
	/// List with no initializer, null until LoadRecipeBonus runs.
	/// </summary>
	public List<RecipeBonus> dtRecipeBonus; // count	percent	goldBonus	

public class RecipeBonus : object {
	public int count;
	public double percent;
	public double goldBonus;
}
	public Dictionary<string,Reward> dtReward = new Dictionary<string,Reward>(); // uid	rewardId	rewardGroupId	

/// <summary>
/// Reward, RewardGroup and RewardList all use string keys and share the rewardGroupId and
/// rewardListId columns by name; nothing here joins them.
/// </summary>
public class Reward : object {
	public string uid;
	public string rewardId;
	public string rewardGroupId;
}
	public Dictionary<string,RewardGroup> dtRewardGroup = new Dictionary<string,RewardGroup>(); // uid	rewardGroupId	rewardListId	

public class RewardGroup : object {
	public string uid;
	public string rewardGroupId;
	public string rewardListId;
}
	public Dictionary<string,RewardList> dtRewardList = new Dictionary<string,RewardList>(); // uid	rewardListId	type	id	value	

public class RewardList : object {
	public string uid;
	public string rewardListId;
	public int type;
	public int id;
	public int value;
}
	public Dictionary<int,Shop> dtShop = new Dictionary<int,Shop>(); // shopType	size1GoodsIds	size2GoodsIds	sortTap	shopName	

/// <summary>
/// Size-specific goods lists are raw strings; sortTap is an int.
/// </summary>
public class Shop : object {
	public int shopType;
	public string size1GoodsIds;
	public string size2GoodsIds;
	public int sortTap;
	public virtual string shopName { get { return Datatable.Inst.GetML(GetType(), "shopName", shopType.ToString()); } }
}
	public Dictionary<string,Skill> dtSkill = new Dictionary<string,Skill>(); // skillUid	skillId	level	thumbnail	skillType	tag	weapon	maxSkillPoint	delay	move	target	playType	targetPosType	typeId	attrId	actionEventIds	castAnim	castTime	castVFXIds	moveStartAnim	moveAnim	moveEndAnim	dist	moveType	moveOffset	moveDestOffset	moveTime	moveVFXIds	action	actionDelay	actionVFXIDs	moveBackStartAnim	moveBackAnim	moveBackEndAnim	moveBackType	moveBackOffset	moveBackTime	moveBackVFXIds	moveBackDelay	activateScene	activateType	passiveSkillEffectIds	activateCondition	conditionRate	conditionValue	activateCountCheck	activateCount	activateVFXIDs	castSound	moveSound	actionSound	moveBackSound	name	desc	targetDesc	

/// <summary>
/// Keyed by the string skillUid. Animation, VFX id and sound columns are raw strings; timings,
/// offsets and distances are doubles. Text keys use skillUid, and a null skillUid throws when a
/// text property is read.
/// </summary>
public class Skill : object {
	public string skillUid;
	public int skillId;
	public int level;
	public string thumbnail;
	public int skillType;
	public string tag;
	public string weapon;
	public int maxSkillPoint;
	public int delay;
	public int move;
	public int target;
	public int playType;
	public int targetPosType;
	public int typeId;
	public int attrId;
	public string actionEventIds;
	public string castAnim;
	public double castTime;
	public string castVFXIds;
	public string moveStartAnim;
	public string moveAnim;
	public string moveEndAnim;
	public double dist;
	public int moveType;
	public double moveOffset;
	public double moveDestOffset;
	public double moveTime;
	public string moveVFXIds;
	public string action;
	public double actionDelay;
	public string actionVFXIDs;
	public string moveBackStartAnim;
	public string moveBackAnim;
	public string moveBackEndAnim;
	public int moveBackType;
	public double moveBackOffset;
	public double moveBackTime;
	public string moveBackVFXIds;
	public double moveBackDelay;
	public int activateScene;
	public int activateType;
	public string passiveSkillEffectIds;
	public int activateCondition;
	public double conditionRate;
	public double conditionValue;
	public int activateCountCheck;
	public int activateCount;
	public string activateVFXIDs;
	public string castSound;
	public string moveSound;
	public string actionSound;
	public string moveBackSound;
	public virtual string name { get { return Datatable.Inst.GetML(GetType(), "name", skillUid.ToString()); } }
	public virtual string desc { get { return Datatable.Inst.GetML(GetType(), "desc", skillUid.ToString()); } }
	public virtual string targetDesc { get { return Datatable.Inst.GetML(GetType(), "targetDesc", skillUid.ToString()); } }
}
	public Dictionary<int,SkillActionEvent> dtSkillActionEvent = new Dictionary<int,SkillActionEvent>(); // skillEventId	eventType	skillEffectId	skillArea	spawnPoint	shootDelay	moveType	moveOffset	moveTime	hitPoint	hitRandomRange	projectile	projectileScale	projectileColor	projectileDestroyDelay	shootSound	hitSound	hitEventVFXIds	

/// <summary>
/// Spawn and hit points, projectile colour and VFX ids are raw strings; timing and scale columns
/// are doubles.
/// </summary>
public class SkillActionEvent : object {
	public int skillEventId;
	public int eventType;
	public int skillEffectId;
	public int skillArea;
	public string spawnPoint;
	public double shootDelay;
	public int moveType;
	public double moveOffset;
	public double moveTime;
	public string hitPoint;
	public double hitRandomRange;
	public string projectile;
	public double projectileScale;
	public string projectileColor;
	public double projectileDestroyDelay;
	public string shootSound;
	public string hitSound;
	public string hitEventVFXIds;
}
	public Dictionary<int,SkillEffect> dtSkillEffect = new Dictionary<int,SkillEffect>(); // skillEffectId	effectType	defaultValue	atkPer	hpPer	critRate	critDmg	hit	penetration	drain	buffId_0	prob_0	buffId_1	prob_1	buffId_2	prob_2	releaseBuffClass	

/// <summary>
/// Three buff slots pair buffId_n with a double prob_n; releaseBuffClass is a raw string.
/// </summary>
public class SkillEffect : object {
	public int skillEffectId;
	public int effectType;
	public int defaultValue;
	public double atkPer;
	public double hpPer;
	public double critRate;
	public double critDmg;
	public double hit;
	public double penetration;
	public double drain;
	public int buffId_0;
	public double prob_0;
	public int buffId_1;
	public double prob_1;
	public int buffId_2;
	public double prob_2;
	public string releaseBuffClass;
}
	public Dictionary<int,SkillPassiveEffect> dtSkillPassiveEffect = new Dictionary<int,SkillPassiveEffect>(); // skillPassiveEffectId	passiveEffectType	skillArea	stat	statValue	dungeonPassive	dungeonPassiveValue	skillUid	

/// <summary>
/// skillUid is a string, matching the key type of dtSkill; statValue and dungeonPassiveValue are
/// doubles.
/// </summary>
public class SkillPassiveEffect : object {
	public int skillPassiveEffectId;
	public int passiveEffectType;
	public int skillArea;
	public int stat;
	public double statValue;
	public int dungeonPassive;
	public double dungeonPassiveValue;
	public string skillUid;
}
	public Dictionary<int,SkillPointType> dtSkillPointType = new Dictionary<int,SkillPointType>(); // skillPointType	skillPoint	

public class SkillPointType : object {
	public int skillPointType;
	public int skillPoint;
}
	public Dictionary<int,SkillVFX> dtSkillVFX = new Dictionary<int,SkillVFX>(); // skillVFXId	vfxType	target	delay	vfx	spawnPoint	sticky	speed	scale	posOffect	posRandomRange	rotation	color	screenPos	cameraVFXId	vfxSound	

/// <summary>
/// cameraVFXId is an int, the same type as the keys of dtCameraVFX. Offset, rotation, colour and
/// screen position are raw strings.
/// </summary>
public class SkillVFX : object {
	public int skillVFXId;
	public int vfxType;
	public int target;
	public double delay;
	public string vfx;
	public string spawnPoint;
	public bool sticky;
	public double speed;
	public double scale;
	public string posOffect;
	public double posRandomRange;
	public string rotation;
	public string color;
	public string screenPos;
	public int cameraVFXId;
	public string vfxSound;
}
	public Dictionary<int,Skin> dtSkin = new Dictionary<int,Skin>(); // skinId	skinGroupId	prefab	thumbnail	vol	height	pricefree	gold	crystal	hitSound	deathSound	skinName	

/// <summary>
/// skinGroupId has the same type as Character.skinGroupId; skinName comes from dtML under skinId.
/// </summary>
public class Skin : object {
	public int skinId;
	public int skinGroupId;
	public string prefab;
	public string thumbnail;
	public double vol;
	public double height;
	public int pricefree;
	public int gold;
	public int crystal;
	public string hitSound;
	public string deathSound;
	public virtual string skinName { get { return Datatable.Inst.GetML(GetType(), "skinName", skinId.ToString()); } }
}
	public Dictionary<int,StatDataType> dtStatDataType = new Dictionary<int,StatDataType>(); // stat	times	type	

/// <summary>
/// type is a raw string and times an int.
/// </summary>
public class StatDataType : object {
	public int stat;
	public int times;
	public string type;
}
	public Dictionary<int,StoreAchievement> dtStoreAchievement = new Dictionary<int,StoreAchievement>(); // storeAchievementId	appleGamecenterId	googlePlayGameId	count	

/// <summary>
/// Two store id columns as strings and an int count; no text properties.
/// </summary>
public class StoreAchievement : object {
	public int storeAchievementId;
	public string appleGamecenterId;
	public string googlePlayGameId;
	public int count;
}
	public Dictionary<int,StoryDialogue> dtStoryDialogue = new Dictionary<int,StoryDialogue>(); // dialogueId	nextDialogueId	leftCharType	leftChar	leftCharSize	leftCharMoveTime	leftCharEmotion	rightCharType	rightChar	rightCharSize	rightCharMoveTime	rightCharEmotion	textBoxType	showTime	centerImageType	centerImage	centerImageMoveTime	sizeX	sizeY	offsetY	bgImageType	bgImage	bgImageShadow	charName	dialogue	

/// <summary>
/// nextDialogueId is an int link to another dialogue row, not followed here. charName and dialogue
/// come from dtML under dialogueId, so dialogue 100 reads StoryDialogue.dialogue.100.
/// </summary>
public class StoryDialogue : object {
	public int dialogueId;
	public int nextDialogueId;
	public int leftCharType;
	public string leftChar;
	public double leftCharSize;
	public double leftCharMoveTime;
	public int leftCharEmotion;
	public int rightCharType;
	public string rightChar;
	public double rightCharSize;
	public double rightCharMoveTime;
	public int rightCharEmotion;
	public int textBoxType;
	public double showTime;
	public int centerImageType;
	public string centerImage;
	public double centerImageMoveTime;
	public double sizeX;
	public double sizeY;
	public double offsetY;
	public int bgImageType;
	public string bgImage;
	public string bgImageShadow;
	public virtual string charName { get { return Datatable.Inst.GetML(GetType(), "charName", dialogueId.ToString()); } }
	public virtual string dialogue { get { return Datatable.Inst.GetML(GetType(), "dialogue", dialogueId.ToString()); } }
}
	public Dictionary<int,StoryEvent> dtStoryEvent = new Dictionary<int,StoryEvent>(); // storyEventId	skipFlag	startDialogue	eventName	eventDesc	

/// <summary>
/// startDialogue is an int of the same type as StoryDialogue.dialogueId.
/// </summary>
public class StoryEvent : object {
	public int storyEventId;
	public bool skipFlag;
	public int startDialogue;
	public virtual string eventName { get { return Datatable.Inst.GetML(GetType(), "eventName", storyEventId.ToString()); } }
	public virtual string eventDesc { get { return Datatable.Inst.GetML(GetType(), "eventDesc", storyEventId.ToString()); } }
}
	/// <summary>
	/// List with no initializer, null until LoadStrengthen runs; value, cost and rateGreat are
	/// doubles.
	/// </summary>
	public List<Strengthen> dtStrengthen; // strengthen	value	cost	rateGreat	

public class Strengthen : object {
	public int strengthen;
	public double value;
	public double cost;
	public double rateGreat;
}
	public Dictionary<int,StrengthenSuccessRate> dtStrengthenSuccessRate = new Dictionary<int,StrengthenSuccessRate>(); // rankGap	successRate	failBonusRate	

/// <summary>
/// Keyed by rankGap; both rates are doubles.
/// </summary>
public class StrengthenSuccessRate : object {
	public int rankGap;
	public double successRate;
	public double failBonusRate;
}
	public Dictionary<int,SubTutorial> dtSubTutorial = new Dictionary<int,SubTutorial>(); // subTutorialId	storyEventId	checkDgEvent	checkDungeonUid	checkPriority	

/// <summary>
/// Four int checks per row; checkPriority is a plain int with no ordering applied here.
/// </summary>
public class SubTutorial : object {
	public int subTutorialId;
	public int storyEventId;
	public int checkDgEvent;
	public int checkDungeonUid;
	public int checkPriority;
}
	public Dictionary<int,TextFiltering> dtTextFiltering = new Dictionary<int,TextFiltering>(); // textid	text	

/// <summary>
/// text is stored on the row, unlike UIText where text is read from dtML.
/// </summary>
public class TextFiltering : object {
	public int textid;
	public string text;
}
	public Dictionary<int,TowerDungeon> dtTowerDungeon = new Dictionary<int,TowerDungeon>(); // towerId	dungeonId	bossThumb	rewardListCount	rewardThumb1	rewardCount1	rewardThumb2	rewardCount2	posGuideLine	

/// <summary>
/// Reward slots are numbered 1 and 2 here, not 0 and 1 as in the other numbered columns.
/// </summary>
public class TowerDungeon : object {
	public int towerId;
	public int dungeonId;
	public string bossThumb;
	public int rewardListCount;
	public string rewardThumb1;
	public int rewardCount1;
	public string rewardThumb2;
	public int rewardCount2;
	public string posGuideLine;
}
	public Dictionary<string,TypeList> dtTypeList = new Dictionary<string,TypeList>(); // uid	enumType	value	enumNumber	

/// <summary>
/// value is a string and enumNumber an int; keyed by the string uid.
/// </summary>
public class TypeList : object {
	public string uid;
	public string enumType;
	public string value;
	public int enumNumber;
}
	public Dictionary<string,UIImage> dtUIImage = new Dictionary<string,UIImage>(); // imageId	enumNumber	resourceName	

public class UIImage : object {
	public string imageId;
	public int enumNumber;
	/// <summary>
	/// The resource name comes from dtML: imageId btnOk gives UIImage.resourceName.btnOk, and a
	/// missing entry yields an empty string.
	/// </summary>
	public virtual string resourceName { get { return Datatable.Inst.GetML(GetType(), "resourceName", imageId.ToString()); } }
}
	public Dictionary<string,UIText> dtUIText = new Dictionary<string,UIText>(); // textid	enumNumber	text	

public class UIText : object {
	public string textid;
	public int enumNumber;
	/// <summary>
	/// UIText rows hold only the id and number; the text itself is always read from dtML under
	/// UIText.text.&lt;textid&gt;.
	/// </summary>
	public virtual string text { get { return Datatable.Inst.GetML(GetType(), "text", textid.ToString()); } }
}
	public Dictionary<string,URLTable> dtURLTable = new Dictionary<string,URLTable>(); // id	type	

public class URLTable : object {
	public string id;
	/// <summary>
	/// type is the only value besides the id, and it is read from dtML, not stored.
	/// </summary>
	public virtual string type { get { return Datatable.Inst.GetML(GetType(), "type", id.ToString()); } }
}
	public Dictionary<int,Unit> dtUnit = new Dictionary<int,Unit>(); // unitId	unitType	gender	tag	defaultCharacterId	characterIds	unitName	unitDesc	

/// <summary>
/// characterIds is a raw string; defaultCharacterId is a single int.
/// </summary>
public class Unit : object {
	public int unitId;
	public int unitType;
	public int gender;
	public string tag;
	public int defaultCharacterId;
	public string characterIds;
	public virtual string unitName { get { return Datatable.Inst.GetML(GetType(), "unitName", unitId.ToString()); } }
	public virtual string unitDesc { get { return Datatable.Inst.GetML(GetType(), "unitDesc", unitId.ToString()); } }
}
	public Dictionary<int,WeeklyDungeon> dtWeeklyDungeon = new Dictionary<int,WeeklyDungeon>(); // weekId	sceneBG	easyDungeonId	easyBG	easyRewardStar_0	easyRewardStar_1	easyRewardStar_2	normalDungeonId	normalBG	normalRewardStar_0	normalRewardStar_1	normalRewardStar_2	hardDungeonId	hardBG	hardRewardStar_0	hardRewardStar_1	hardRewardStar_2	title	easyLockDesc	easyRewardDesc.0	easyRewardDesc.1	easyRewardDesc.2	normalLockDesc	normalRewardDesc.0	normalRewardDesc.1	normalRewardDesc.2	hardLockDesc	hardRewardDesc.0	hardRewardDesc.1	hardRewardDesc.2	

/// <summary>
/// Three difficulties each carry a dungeon id, a background and three reward-star ints; the lock
/// and reward texts come from dtML under weekId.
/// </summary>
public class WeeklyDungeon : object {
	public int weekId;
	public string sceneBG;
	public int easyDungeonId;
	public string easyBG;
	public int easyRewardStar_0;
	public int easyRewardStar_1;
	public int easyRewardStar_2;
	public int normalDungeonId;
	public string normalBG;
	public int normalRewardStar_0;
	public int normalRewardStar_1;
	public int normalRewardStar_2;
	public int hardDungeonId;
	public string hardBG;
	public int hardRewardStar_0;
	public int hardRewardStar_1;
	public int hardRewardStar_2;
	public virtual string title { get { return Datatable.Inst.GetML(GetType(), "title", weekId.ToString()); } }
	public virtual string easyLockDesc { get { return Datatable.Inst.GetML(GetType(), "easyLockDesc", weekId.ToString()); } }
	/// <summary>
	/// Column keeps the dot: weekId 3 gives WeeklyDungeon.easyRewardDesc.0.3.
	/// </summary>
	public virtual string easyRewardDesc_0 { get { return Datatable.Inst.GetML(GetType(), "easyRewardDesc.0", weekId.ToString()); } }
	public virtual string easyRewardDesc_1 { get { return Datatable.Inst.GetML(GetType(), "easyRewardDesc.1", weekId.ToString()); } }
	public virtual string easyRewardDesc_2 { get { return Datatable.Inst.GetML(GetType(), "easyRewardDesc.2", weekId.ToString()); } }
	public virtual string normalLockDesc { get { return Datatable.Inst.GetML(GetType(), "normalLockDesc", weekId.ToString()); } }
	public virtual string normalRewardDesc_0 { get { return Datatable.Inst.GetML(GetType(), "normalRewardDesc.0", weekId.ToString()); } }
	public virtual string normalRewardDesc_1 { get { return Datatable.Inst.GetML(GetType(), "normalRewardDesc.1", weekId.ToString()); } }
	public virtual string normalRewardDesc_2 { get { return Datatable.Inst.GetML(GetType(), "normalRewardDesc.2", weekId.ToString()); } }
	public virtual string hardLockDesc { get { return Datatable.Inst.GetML(GetType(), "hardLockDesc", weekId.ToString()); } }
	public virtual string hardRewardDesc_0 { get { return Datatable.Inst.GetML(GetType(), "hardRewardDesc.0", weekId.ToString()); } }
	public virtual string hardRewardDesc_1 { get { return Datatable.Inst.GetML(GetType(), "hardRewardDesc.1", weekId.ToString()); } }
	public virtual string hardRewardDesc_2 { get { return Datatable.Inst.GetML(GetType(), "hardRewardDesc.2", weekId.ToString()); } }
}

	/// <summary>
	/// The tables below (quests, their NPCs, the welcome gifts, the timed events) come from another
	/// version of the game. A quest keeps three objective slots and three reward slots in numbered
	/// columns that callers read by name (ObjType_0, rewardId_2...).
	/// </summary>
	public Dictionary<int,Quest> dtQuest = new Dictionary<int,Quest>(); // questId	npc	startDialogue	clearDialogue	rewardDialogue	nextQuest	QuesstObjGroup	ObjType_0	objParam_0	objCount_0	objLinkScene_0	objLinkDungeon_0	objDialog_0	ObjType_1	objParam_1	objCount_1	objLinkScene_1	objLinkDungeon_1	objDialog_1	ObjType_2	objParam_2	objCount_2	objLinkScene_2	objLinkDungeon_2	objDialog_2	rewardType_0	rewardId_0	rewardCount_0	rewardType_1	rewardId_1	rewardCount_1	rewardType_2	rewardId_2	rewardCount_2	questName	npcDesc	objDesc.0	objDesc.1	objDesc.2	

/// <summary>
/// Slots pair by suffix, so objective 1 is ObjType_1 with objParam_1, objCount_1 and the link and
/// dialog columns ending _1. nextQuest and npc are strings while questId is an int; objDesc_n reads
/// the dotted column objDesc.n.
/// </summary>
public class Quest : object {
	public int questId;
	public string npc;
	public int startDialogue;
	public int clearDialogue;
	public int rewardDialogue;
	public string nextQuest;
	public int QuesstObjGroup;
	public int ObjType_0;
	public string objParam_0;
	public int objCount_0;
	public int objLinkScene_0;
	public int objLinkDungeon_0;
	public int objDialog_0;
	public int ObjType_1;
	public string objParam_1;
	public int objCount_1;
	public int objLinkScene_1;
	public int objLinkDungeon_1;
	public int objDialog_1;
	public int ObjType_2;
	public string objParam_2;
	public int objCount_2;
	public int objLinkScene_2;
	public int objLinkDungeon_2;
	public int objDialog_2;
	public int rewardType_0;
	public int rewardId_0;
	public int rewardCount_0;
	public int rewardType_1;
	public int rewardId_1;
	public int rewardCount_1;
	public int rewardType_2;
	public int rewardId_2;
	public int rewardCount_2;
	public virtual string questName { get { return Datatable.Inst.GetML(GetType(), "questName", questId.ToString()); } }
	public virtual string npcDesc { get { return Datatable.Inst.GetML(GetType(), "npcDesc", questId.ToString()); } }
	public virtual string objDesc_0 { get { return Datatable.Inst.GetML(GetType(), "objDesc.0", questId.ToString()); } }
	public virtual string objDesc_1 { get { return Datatable.Inst.GetML(GetType(), "objDesc.1", questId.ToString()); } }
	public virtual string objDesc_2 { get { return Datatable.Inst.GetML(GetType(), "objDesc.2", questId.ToString()); } }
}
	public Dictionary<string,NPCData> dtNPCData = new Dictionary<string,NPCData>(); // npc	prefab	homePrefab	idleAnim	actionAnim	actionMin	actionMax	homeFlip	homePosX	homePosY	name	emptyText	

/// <summary>
/// actionMin, actionMax and the home position are floats, the only float columns among these
/// tables; text is keyed by the string npc.
/// </summary>
public class NPCData : object {
	public string npc;
	public string prefab;
	public string homePrefab;
	public string idleAnim;
	public string actionAnim;
	public float actionMin;
	public float actionMax;
	public bool homeFlip;
	public float homePosX;
	public float homePosY;
	public virtual string name { get { return Datatable.Inst.GetML(GetType(), "name", npc.ToString()); } }
	public virtual string emptyText { get { return Datatable.Inst.GetML(GetType(), "emptyText", npc.ToString()); } }
}
	public Dictionary<int,WelcomeGift> dtWelcomeGift = new Dictionary<int,WelcomeGift>(); // welcomeGiftId	group	day	rewardType	id	value	rewardThumb	rewardThumbText	

/// <summary>
/// rewardThumbText comes from dtML under welcomeGiftId; group and day are plain ints.
/// </summary>
public class WelcomeGift : object {
	public int welcomeGiftId;
	public int group;
	public int day;
	public int rewardType;
	public int id;
	public int value;
	public string rewardThumb;
	public virtual string rewardThumbText { get { return Datatable.Inst.GetML(GetType(), "rewardThumbText", welcomeGiftId.ToString()); } }
}
	public Dictionary<int,EventData> dtEventData = new Dictionary<int,EventData>(); // eventId	eventType	param	

/// <summary>
/// param is one double per event.
/// </summary>
public class EventData : object {
	public int eventId;
	public int eventType;
	public double param;
}
	/// <summary>
	/// Checks ContainsKey before indexing, so a missing key returns string.Empty instead of
	/// throwing KeyNotFoundException; callers cannot tell a missing entry from an empty text. A
	/// null key throws ArgumentNullException.
	/// </summary>
	public virtual string GetML(string key) {
		return dtML.ContainsKey(key) ? dtML[key] : string.Empty;
	}
	/// <summary>
	/// Joins the type name, the column and the id with dots: Goods, goodsName and 9 give
	/// Goods.goodsName.9. A null id concatenates as empty, giving Goods.goodsName. with a trailing
	/// dot.
	/// </summary>
	public string GetML(System.Type type, string key, string id) {
		return GetML(type.Name + "." + key + "." + id);
	}
	/// <summary>
	/// Unlike the table loaders, this keeps an existing dtML and only creates one when it is null,
	/// so several calls merge their rows.
	/// </summary>
	public void LoadML(object objs) {
		if (dtML == null)
			dtML = new Dictionary<string,string>();
		// objs must be an IDictionary whose values are themselves IDictionary rows; anything else
		// throws InvalidCastException. The outer keys are not used.
		foreach (DictionaryEntry entry in (IDictionary)objs) {
			IDictionary row = (IDictionary)entry.Value;
			// The indexer overwrites, so a repeated ID keeps the Text of the last row read; a null
			// ID throws ArgumentNullException, and a non-string value throws InvalidCastException.
			dtML[(string)row["ID"]] = (string)row["Text"];
		}
	}
	/// <summary>
	/// Assigns a new empty dictionary before the helper call, so rows from a previous load are
	/// dropped from this field. Any reference to the old dictionary held elsewhere keeps the old
	/// rows, and if the call throws the field still holds the new dictionary, not the previous one.
	/// </summary>
	public void LoadAchievement(object objs) {
		dtAchievement = new Dictionary<int,Achievement>();
		AL.Util.GetDictFields(dtAchievement, objs);
	}
	public void LoadAchievementGroup(object objs) {
		dtAchievementGroup = new Dictionary<int,AchievementGroup>();
		AL.Util.GetDictFields(dtAchievementGroup, objs);
	}
	public void LoadAchievementPointReward(object objs) {
		dtAchievementPointReward = new Dictionary<int,AchievementPointReward>();
		AL.Util.GetDictFields(dtAchievementPointReward, objs);
	}
	public void LoadAnimData(object objs) {
		dtAnimData = new Dictionary<string,AnimData>();
		AL.Util.GetDictFields(dtAnimData, objs);
	}
	public void LoadArea(object objs) {
		dtArea = new Dictionary<int,Area>();
		AL.Util.GetDictFields(dtArea, objs);
	}
	public void LoadAttackTypeTable(object objs) {
		dtAttackTypeTable = new Dictionary<int,AttackTypeTable>();
		AL.Util.GetDictFields(dtAttackTypeTable, objs);
	}
	public void LoadAttendanceReward(object objs) {
		dtAttendanceReward = new Dictionary<int,AttendanceReward>();
		AL.Util.GetDictFields(dtAttendanceReward, objs);
	}
	public void LoadAttrTable(object objs) {
		dtAttrTable = new Dictionary<int,AttrTable>();
		AL.Util.GetDictFields(dtAttrTable, objs);
	}
	public void LoadBattlePosition(object objs) {
		dtBattlePosition = new Dictionary<int,BattlePosition>();
		AL.Util.GetDictFields(dtBattlePosition, objs);
	}
	public void LoadBuffList(object objs) {
		dtBuffList = new Dictionary<int,BuffList>();
		AL.Util.GetDictFields(dtBuffList, objs);
	}
	public void LoadCameraVFX(object objs) {
		dtCameraVFX = new Dictionary<int,CameraVFX>();
		AL.Util.GetDictFields(dtCameraVFX, objs);
	}
	public void LoadCharacter(object objs) {
		dtCharacter = new Dictionary<int,Character>();
		AL.Util.GetDictFields(dtCharacter, objs);
	}
	public void LoadCharacterPromotion(object objs) {
		dtCharacterPromotion = new Dictionary<int,CharacterPromotion>();
		AL.Util.GetDictFields(dtCharacterPromotion, objs);
	}
	public void LoadDice(object objs) {
		dtDice = new Dictionary<int,Dice>();
		AL.Util.GetDictFields(dtDice, objs);
	}
	public void LoadDiceExp(object objs) {
		dtDiceExp = new Dictionary<int,DiceExp>();
		AL.Util.GetDictFields(dtDiceExp, objs);
	}
	public void LoadDiceMoveAI(object objs) {
		dtDiceMoveAI = new Dictionary<int,DiceMoveAI>();
		AL.Util.GetDictFields(dtDiceMoveAI, objs);
	}
	public void LoadDungeon(object objs) {
		dtDungeon = new Dictionary<int,Dungeon>();
		AL.Util.GetDictFields(dtDungeon, objs);
	}
	public void LoadDungeonBattle(object objs) {
		dtDungeonBattle = new Dictionary<int,DungeonBattle>();
		AL.Util.GetDictFields(dtDungeonBattle, objs);
	}
	public void LoadDungeonEvent(object objs) {
		dtDungeonEvent = new Dictionary<int,DungeonEvent>();
		AL.Util.GetDictFields(dtDungeonEvent, objs);
	}
	public void LoadDungeonEventCard(object objs) {
		dtDungeonEventCard = new Dictionary<int,DungeonEventCard>();
		AL.Util.GetDictFields(dtDungeonEventCard, objs);
	}
	public void LoadDungeonEventDesc(object objs) {
		dtDungeonEventDesc = new Dictionary<int,DungeonEventDesc>();
		AL.Util.GetDictFields(dtDungeonEventDesc, objs);
	}
	public void LoadDungeonEventRandom(object objs) {
		dtDungeonEventRandom = new Dictionary<int,DungeonEventRandom>();
		AL.Util.GetDictFields(dtDungeonEventRandom, objs);
	}
	/// <summary>
	/// List variant: the list is replaced and then passed to GetListFields instead of
	/// GetDictFields.
	/// </summary>
	public void LoadDungeonInfoList(object objs) {
		dtDungeonInfoList = new List<DungeonInfoList>();
		AL.Util.GetListFields(dtDungeonInfoList, objs);
	}
	public void LoadDungeonTile(object objs) {
		dtDungeonTile = new Dictionary<int,DungeonTile>();
		AL.Util.GetDictFields(dtDungeonTile, objs);
	}
	public void LoadDungeonTileSet(object objs) {
		dtDungeonTileSet = new Dictionary<int,DungeonTileSet>();
		AL.Util.GetDictFields(dtDungeonTileSet, objs);
	}
	public void LoadEnchantEffect(object objs) {
		dtEnchantEffect = new Dictionary<int,EnchantEffect>();
		AL.Util.GetDictFields(dtEnchantEffect, objs);
	}
	/// <summary>
	/// Replacing dtGameSettingData leaves other tables untouched; each loader works on its own
	/// field only.
	/// </summary>
	public void LoadGameSettingData(object objs) {
		dtGameSettingData = new Dictionary<string,GameSettingData>();
		AL.Util.GetDictFields(dtGameSettingData, objs);
	}
	public void LoadGoods(object objs) {
		dtGoods = new Dictionary<int,Goods>();
		AL.Util.GetDictFields(dtGoods, objs);
	}
	public void LoadHelpList(object objs) {
		dtHelpList = new Dictionary<int,HelpList>();
		AL.Util.GetDictFields(dtHelpList, objs);
	}
	public void LoadHelpMenuGroup(object objs) {
		dtHelpMenuGroup = new Dictionary<int,HelpMenuGroup>();
		AL.Util.GetDictFields(dtHelpMenuGroup, objs);
	}
	public void LoadInventoryBoxExpand(object objs) {
		dtInventoryBoxExpand = new Dictionary<int,InventoryBoxExpand>();
		AL.Util.GetDictFields(dtInventoryBoxExpand, objs);
	}
	public void LoadInventoryEquipExpand(object objs) {
		dtInventoryEquipExpand = new Dictionary<int,InventoryEquipExpand>();
		AL.Util.GetDictFields(dtInventoryEquipExpand, objs);
	}
	public void LoadItemEquip(object objs) {
		dtItemEquip = new Dictionary<int,ItemEquip>();
		AL.Util.GetDictFields(dtItemEquip, objs);
	}
	public void LoadItemEquipType(object objs) {
		dtItemEquipType = new Dictionary<int,ItemEquipType>();
		AL.Util.GetDictFields(dtItemEquipType, objs);
	}
	public void LoadItemMaterial(object objs) {
		dtItemMaterial = new Dictionary<int,ItemMaterial>();
		AL.Util.GetDictFields(dtItemMaterial, objs);
	}
	public void LoadItemRecipe(object objs) {
		dtItemRecipe = new Dictionary<int,ItemRecipe>();
		AL.Util.GetDictFields(dtItemRecipe, objs);
	}
	public void LoadItemUse(object objs) {
		dtItemUse = new Dictionary<int,ItemUse>();
		AL.Util.GetDictFields(dtItemUse, objs);
	}
	public void LoadJob(object objs) {
		dtJob = new Dictionary<int,Job>();
		AL.Util.GetDictFields(dtJob, objs);
	}
	public void LoadJobEXP(object objs) {
		dtJobEXP = new Dictionary<int,JobEXP>();
		AL.Util.GetDictFields(dtJobEXP, objs);
	}
	public void LoadJobIconSlot(object objs) {
		dtJobIconSlot = new Dictionary<int,JobIconSlot>();
		AL.Util.GetDictFields(dtJobIconSlot, objs);
	}
	public void LoadJobLevel(object objs) {
		dtJobLevel = new Dictionary<int,JobLevel>();
		AL.Util.GetDictFields(dtJobLevel, objs);
	}
	public void LoadJobSkillSet(object objs) {
		dtJobSkillSet = new Dictionary<int,JobSkillSet>();
		AL.Util.GetDictFields(dtJobSkillSet, objs);
	}
	public void LoadMission(object objs) {
		dtMission = new Dictionary<int,Mission>();
		AL.Util.GetDictFields(dtMission, objs);
	}
	public void LoadMissionCompleteReward(object objs) {
		dtMissionCompleteReward = new Dictionary<int,MissionCompleteReward>();
		AL.Util.GetDictFields(dtMissionCompleteReward, objs);
	}
	public void LoadMissionGroup(object objs) {
		dtMissionGroup = new Dictionary<int,MissionGroup>();
		AL.Util.GetDictFields(dtMissionGroup, objs);
	}
	public void LoadNoticeList(object objs) {
		dtNoticeList = new Dictionary<int,NoticeList>();
		AL.Util.GetDictFields(dtNoticeList, objs);
	}
	public void LoadOptionLanguages(object objs) {
		dtOptionLanguages = new Dictionary<string,OptionLanguages>();
		AL.Util.GetDictFields(dtOptionLanguages, objs);
	}
	public void LoadPVPGoods(object objs) {
		dtPVPGoods = new Dictionary<int,PVPGoods>();
		AL.Util.GetDictFields(dtPVPGoods, objs);
	}
	public void LoadPVPReward(object objs) {
		dtPVPReward = new Dictionary<int,PVPReward>();
		AL.Util.GetDictFields(dtPVPReward, objs);
	}
	public void LoadPVPShop(object objs) {
		dtPVPShop = new Dictionary<int,PVPShop>();
		AL.Util.GetDictFields(dtPVPShop, objs);
	}
	/// <summary>
	/// List variant; until this runs dtPlayerEXP is null.
	/// </summary>
	public void LoadPlayerEXP(object objs) {
		dtPlayerEXP = new List<PlayerEXP>();
		AL.Util.GetListFields(dtPlayerEXP, objs);
	}
	public void LoadPlayerLevelReward(object objs) {
		dtPlayerLevelReward = new Dictionary<int,PlayerLevelReward>();
		AL.Util.GetDictFields(dtPlayerLevelReward, objs);
	}
	public void LoadPushAlarm(object objs) {
		dtPushAlarm = new Dictionary<string,PushAlarm>();
		AL.Util.GetDictFields(dtPushAlarm, objs);
	}
	/// <summary>
	/// List variant; until this runs dtRecipeBonus is null.
	/// </summary>
	public void LoadRecipeBonus(object objs) {
		dtRecipeBonus = new List<RecipeBonus>();
		AL.Util.GetListFields(dtRecipeBonus, objs);
	}
	public void LoadReward(object objs) {
		dtReward = new Dictionary<string,Reward>();
		AL.Util.GetDictFields(dtReward, objs);
	}
	public void LoadRewardGroup(object objs) {
		dtRewardGroup = new Dictionary<string,RewardGroup>();
		AL.Util.GetDictFields(dtRewardGroup, objs);
	}
	public void LoadRewardList(object objs) {
		dtRewardList = new Dictionary<string,RewardList>();
		AL.Util.GetDictFields(dtRewardList, objs);
	}
	public void LoadShop(object objs) {
		dtShop = new Dictionary<int,Shop>();
		AL.Util.GetDictFields(dtShop, objs);
	}
	public void LoadSkill(object objs) {
		dtSkill = new Dictionary<string,Skill>();
		AL.Util.GetDictFields(dtSkill, objs);
	}
	public void LoadSkillActionEvent(object objs) {
		dtSkillActionEvent = new Dictionary<int,SkillActionEvent>();
		AL.Util.GetDictFields(dtSkillActionEvent, objs);
	}
	public void LoadSkillEffect(object objs) {
		dtSkillEffect = new Dictionary<int,SkillEffect>();
		AL.Util.GetDictFields(dtSkillEffect, objs);
	}
	public void LoadSkillPassiveEffect(object objs) {
		dtSkillPassiveEffect = new Dictionary<int,SkillPassiveEffect>();
		AL.Util.GetDictFields(dtSkillPassiveEffect, objs);
	}
	public void LoadSkillPointType(object objs) {
		dtSkillPointType = new Dictionary<int,SkillPointType>();
		AL.Util.GetDictFields(dtSkillPointType, objs);
	}
	public void LoadSkillVFX(object objs) {
		dtSkillVFX = new Dictionary<int,SkillVFX>();
		AL.Util.GetDictFields(dtSkillVFX, objs);
	}
	public void LoadSkin(object objs) {
		dtSkin = new Dictionary<int,Skin>();
		AL.Util.GetDictFields(dtSkin, objs);
	}
	public void LoadStatDataType(object objs) {
		dtStatDataType = new Dictionary<int,StatDataType>();
		AL.Util.GetDictFields(dtStatDataType, objs);
	}
	public void LoadStoreAchievement(object objs) {
		dtStoreAchievement = new Dictionary<int,StoreAchievement>();
		AL.Util.GetDictFields(dtStoreAchievement, objs);
	}
	public void LoadStoryDialogue(object objs) {
		dtStoryDialogue = new Dictionary<int,StoryDialogue>();
		AL.Util.GetDictFields(dtStoryDialogue, objs);
	}
	public void LoadStoryEvent(object objs) {
		dtStoryEvent = new Dictionary<int,StoryEvent>();
		AL.Util.GetDictFields(dtStoryEvent, objs);
	}
	/// <summary>
	/// List variant; until this runs dtStrengthen is null.
	/// </summary>
	public void LoadStrengthen(object objs) {
		dtStrengthen = new List<Strengthen>();
		AL.Util.GetListFields(dtStrengthen, objs);
	}
	public void LoadStrengthenSuccessRate(object objs) {
		dtStrengthenSuccessRate = new Dictionary<int,StrengthenSuccessRate>();
		AL.Util.GetDictFields(dtStrengthenSuccessRate, objs);
	}
	public void LoadSubTutorial(object objs) {
		dtSubTutorial = new Dictionary<int,SubTutorial>();
		AL.Util.GetDictFields(dtSubTutorial, objs);
	}
	public void LoadTextFiltering(object objs) {
		dtTextFiltering = new Dictionary<int,TextFiltering>();
		AL.Util.GetDictFields(dtTextFiltering, objs);
	}
	public void LoadTowerDungeon(object objs) {
		dtTowerDungeon = new Dictionary<int,TowerDungeon>();
		AL.Util.GetDictFields(dtTowerDungeon, objs);
	}
	public void LoadTypeList(object objs) {
		dtTypeList = new Dictionary<string,TypeList>();
		AL.Util.GetDictFields(dtTypeList, objs);
	}
	public void LoadUIImage(object objs) {
		dtUIImage = new Dictionary<string,UIImage>();
		AL.Util.GetDictFields(dtUIImage, objs);
	}
	public void LoadUIText(object objs) {
		dtUIText = new Dictionary<string,UIText>();
		AL.Util.GetDictFields(dtUIText, objs);
	}
	public void LoadURLTable(object objs) {
		dtURLTable = new Dictionary<string,URLTable>();
		AL.Util.GetDictFields(dtURLTable, objs);
	}
	public void LoadUnit(object objs) {
		dtUnit = new Dictionary<int,Unit>();
		AL.Util.GetDictFields(dtUnit, objs);
	}
	public void LoadWeeklyDungeon(object objs) {
		dtWeeklyDungeon = new Dictionary<int,WeeklyDungeon>();
		AL.Util.GetDictFields(dtWeeklyDungeon, objs);
	}
	/// <summary>
	/// Reloading quests does not refresh their text, which still comes from dtML on every property
	/// read.
	/// </summary>
	public void LoadQuest(object objs) {
		dtQuest = new Dictionary<int,Quest>();
		AL.Util.GetDictFields(dtQuest, objs);
	}
	public void LoadNPCData(object objs) {
		dtNPCData = new Dictionary<string,NPCData>();
		AL.Util.GetDictFields(dtNPCData, objs);
	}
	public void LoadWelcomeGift(object objs) {
		dtWelcomeGift = new Dictionary<int,WelcomeGift>();
		AL.Util.GetDictFields(dtWelcomeGift, objs);
	}
	/// <summary>
	/// Same replace-then-fill order as every dictionary loader above.
	/// </summary>
	public void LoadEventData(object objs) {
		dtEventData = new Dictionary<int,EventData>();
		AL.Util.GetDictFields(dtEventData, objs);
	}
}
