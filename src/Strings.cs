/// <summary>
/// Holds the fixed text keys, resource paths, animation names, key prefixes and one colour that
/// other code looks up, plus helpers that build a resource path and turn a Stat into display text.
/// Path strings are put together from a few root folders when the class is first used. The stat
/// helpers read the shared Datatable instance. GetStatName builds a key from a prefix and the stat
/// name and asks the UI text table for it. GetStatValueString formats a number using that stat's
/// row in the stat data-type table.
/// </summary>
public static class Strings
{
    /// <summary>
    /// Each sound field holds the same text as its own name, so callers can name a sound key
    /// through a checked field instead of typing a literal. Because these are static readonly and
    /// not const, the value is read at run time and is not copied into calling code when it is
    /// compiled.
    /// </summary>
    public static class Sound
    {
        public static readonly string se_ui_clickBtn = "se_ui_clickBtn";
        public static readonly string se_ui_diceRoll1 = "se_ui_diceRoll1";
        public static readonly string se_ui_diceRoll2 = "se_ui_diceRoll2";
        public static readonly string se_ui_HUDUp1 = "se_ui_HUDUp1";
        public static readonly string se_ui_HUDUp2 = "se_ui_HUDUp2";
        public static readonly string se_ui_HUDUp3 = "se_ui_HUDUp3";
        public static readonly string se_ui_fanfare1 = "se_ui_fanfare1";
        public static readonly string se_ui_stamp = "se_ui_stamp";
        public static readonly string se_ui_charSelect = "se_ui_charSelect";
        public static readonly string se_ui_craft = "se_ui_craft";
        public static readonly string se_ui_setJewel = "se_ui_setJewel";
        public static readonly string se_ui_setEquip1 = "se_ui_setEquip1";
        public static readonly string se_ui_setEquip2 = "se_ui_setEquip2";
        public static readonly string se_ui_skillBtn = "se_ui_skillBtn";
        public static readonly string se_dungeon_battleEnter = "se_dungeon_battleEnter";
        public static readonly string se_dungeon_clearMission = "se_dungeon_clearMission";
        public static readonly string se_dungeon_trapFire = "se_dungeon_trapFire";
        public static readonly string se_dungeon_charHeal = "se_dungeon_charHeal";
        public static readonly string se_dungeon_dkAppear = "se_dungeon_dkAppear";
        public static readonly string se_dungeon_cardSpin = "se_dungeon_cardSpin";
        public static readonly string se_dungeon_cardBad = "se_dungeon_cardBad";
        public static readonly string se_ui_skillBuildup = "se_ui_skillBuildup";
        public static readonly string se_ui_skillEquip = "se_ui_skillEquip";
        public static readonly string se_ui_charPartySet = "se_ui_charPartySet";
        public static readonly string se_ui_mailGet = "se_ui_mailGet";
        public static readonly string se_char_walk = "se_char_walk";

        public static readonly string se_ui_firework = "se_ui_firework";
        public static readonly string se_ui_gaugeUp = "se_ui_gaugeUp";
        public static readonly string se_ui_gradeStar = "se_ui_gradeStar";
        public static readonly string se_ui_LVUp = "se_ui_LVUp";
        public static readonly string se_ui_resultClear = "se_ui_resultClear";
        public static readonly string se_ui_resultFail = "se_ui_resultFail";
        public static readonly string se_ui_useGoldkey = "se_ui_useGoldkey";
        public static readonly string se_ui_promotion_start = "se_ui_promotion_start";
        public static readonly string se_ui_promotion_complete = "se_ui_promotion_complete";

        public static readonly string se_dungeon_battleWin = "se_dungeon_battleWin";
        public static readonly string se_dungeon_canon = "se_dungeon_canon";
        public static readonly string se_dungeon_dkAlarm = "se_dungeon_dkAlarm";

        public static readonly string se_ui_pvp_enter_effect = "se_ui_pvp_enter_effect";
        public static readonly string se_ui_pvp_burstmode = "se_ui_pvp_burstmode";
    }

    public static class Bone
    {
        /// <summary>
        /// The bone name "attack" is a separate field from AniType.attack even though the text is
        /// the same, so changing one does not change the other.
        /// </summary>
        public static readonly string ProjectileBone = "attack";
        public static readonly string ProjectileTargetBone = "hit";
    }

    /// <summary>
    /// Static field initializers run in the order they are written, so a root such as Bundles,
    /// NoBundles, Raw, Effect, RawUI or UIPrefab must stay above every field built from it. If it
    /// moved below, it would still be null when read, and concatenation treats null as empty, so
    /// Character would become "/Characters" instead of "Bundles/Characters".
    /// </summary>
    public static class Path
    {
        public static readonly string Bundles = "Bundles";
        public readonly static string Raw = "Raw";
        public readonly static string NoBundles = "NoBundles";

        /// <summary>
        /// Built as root plus "/sub" with no trailing slash, e.g. Character is "Bundles/Characters"
        /// and AudioFile is "Bundles/Sound/MasterAudio".
        /// </summary>
        public readonly static string Character = Bundles + "/Characters";
        public readonly static string Music = Bundles + "/Music";
        public readonly static string WeaponAltas = Bundles + "/weapons";
        public readonly static string AudioFile = Bundles + "/Sound/MasterAudio";

        /// <summary>
        /// These paths start from NoBundles, e.g. UITextures is "NoBundles/textures/UI".
        /// </summary>
        public readonly static string UITextures = NoBundles + "/textures/UI";
        public readonly static string DungeonAtlas = NoBundles + "/textures/dungeon";
        public readonly static string WorldBGSprite = NoBundles + "/textures/world";
        public readonly static string Effect = NoBundles + "/Effect";
        public readonly static string BattleBG = NoBundles + "/BG_Battle";
        public readonly static string DungeonBG = NoBundles + "/BG_Dungeon";
        public readonly static string WorldBG = NoBundles + "/BG_World";
        /// <summary>
        /// The name dungeon differs from the DungeonAtlas and DungeonBG fields only in case and
        /// points at a different folder, "NoBundles/dungeon". GetResourcePath joins this folder
        /// with the Resource names.
        /// </summary>
        public readonly static string dungeon = NoBundles + "/dungeon";
        public readonly static string FontFile = NoBundles + "/Fonts/NotoSansCJKkr-Bold";

        public readonly static string dungeonDice = NoBundles + "/dungeon/Dice";

        /// <summary>
        /// Built from Effect, which is itself built from NoBundles, so Projectile is
        /// "NoBundles/Effect/Projectile". Effect must be set first, which its earlier position
        /// ensures.
        /// </summary>
        public readonly static string Projectile = Effect + "/Projectile";
        public readonly static string RawUI = Raw + "/UI";
        /// <summary>
        /// Two levels of derivation: Raw gives "Raw/UI", and that gives "Raw/UI/Dungeon".
        /// </summary>
        public readonly static string RawUIDungeon = RawUI + "/Dungeon";

        /// <summary>
        /// Battle and UIPrefab start from "Load" and are not built from any of the three roots
        /// above.
        /// </summary>
        public readonly static string Battle = "Load/Battle";
        public readonly static string UIPrefab = "Load/UI";
        public readonly static string UIInventory = UIPrefab + "/Inventory";
        public readonly static string UIReward = UIPrefab + "/Reward";
        public readonly static string UIBattle = UIPrefab + "/Battle";
        public readonly static string UIDungeon = UIPrefab + "/Dungeon";
        public readonly static string UIPvp = UIPrefab + "/Pvp";
        /// <summary>
        /// The Battle segment is written out here rather than built from UIBattle, so HPBarUser is
        /// "Load/UI/Battle/HPBarUserPrefab" whatever UIBattle holds.
        /// </summary>
        public readonly static string HPBarUser = UIPrefab + "/Battle/HPBarUserPrefab";
        public readonly static string HPBarEnemy = UIPrefab + "/Battle/HPBarEnemyPrefab";
        public readonly static string SkillPanel = UIPrefab + "/Battle/SkillSetPanelPrefab";
        public readonly static string AlertView = UIPrefab + "/AlertViewPrefab";
        public readonly static string ItemAlertView = UIPrefab + "/ItemAlertViewPrefab";
        public readonly static string CriticlaDamageText = UIPrefab + "/Battle/CriticalDamageTextPrefab";
        public readonly static string NormalDamageText = UIPrefab + "/Battle/NormalDamageTextPrefab";
        public readonly static string DebuffDamageText = UIPrefab + "/Battle/DebuffDamageTextPrefab";
        public readonly static string HealText = UIPrefab + "/Battle/HealTextPrefab";
        public readonly static string HUDGetText = UIPrefab + "/GetGoldText";

        public readonly static string RecipeCellPrefab = UIPrefab + "/Atlier/RecipeCellPrefab";
        public readonly static string StrengthenCellPrefab = UIPrefab + "/Atlier/StrengthenCellPrefab";
        public readonly static string EnchantGemCell = UIPrefab + "/Atlier/EnchantGemCell";
        public readonly static string FilterButtonCellPrefab = UIPrefab + "/Atlier/FilterButtonPopupPrefab";

        public readonly static string DormCharInfoCellPrefab = UIPrefab + "/Dorm/CharInfoCellPrefab";
        public readonly static string DormEquipInfoCellPrefab = UIPrefab + "/Dorm/EquipInfoCellPrefab";
        public readonly static string DormSkillInfoCellPrefab = UIPrefab + "/Dorm/SkillCellPrefab";
        public readonly static string DormJobInfoCellPrefab = UIPrefab + "/Dorm/JobCellPrefab";
        public readonly static string FirendCellPrefab = UIPrefab + "/WorldMap/FirendCellPrefab";
        public readonly static string WorldMapRewardIconSetterCellPrefab = UIPrefab + "/WorldMap/RewardIconSetterCellPrefab";
        public readonly static string WorldMapMonsterThumbSetterCellPrefab = UIPrefab + "/WorldMap/MonsterThumb";

        public readonly static string LibraryEquipBigCellPrefab = UIPrefab + "/Book/LibraryEquipBigCellPrefab";
        public readonly static string LibraryEquipSmallCellPrefab = UIPrefab + "/Book/LibraryEquipSmallCellPrefab";
        public readonly static string LibrarySkillCellPrefab = UIPrefab + "/Book/LibrarySkillCell";

        public readonly static string AchievementCellPrefab = UIPrefab + "/Achievement/AchievementCell";

        public readonly static string ShopSingleCellPrefab = UIPrefab + "/Shop/ShopSingleCellPrefab";
        public readonly static string ShopDoubleCellPrefab = UIPrefab + "/Shop/ShopDoubleCellPrefab";
        public readonly static string ShopObjectPrefab = UIPrefab + "/Shop/ShopObjectPrefab";
        public readonly static string PVPShopObjectPrefab = UIPrefab + "/Shop/PVPShopObjectPrefab";

        public readonly static string TutorialStoryPrefab = UIPrefab + "/Tutorial/TutorialStoryPrefab";

        public readonly static string OptionLanguageCellPrefab = UIPrefab + "/Common/OptionLanguageCellPrefab";

        public readonly static string CommunityCellPrefab = UIPrefab + "/Community/CommunityCellPrefab";

        /// <summary>
        /// Unlike the other paths, this prefix ends in "/", so callers can add a name straight onto
        /// it, e.g. "Load/UI/Tutorial/" + name, without GetResourcePath.
        /// </summary>
        public readonly static string TutorialCharObjectPrefixString = UIPrefab + "/Tutorial/";
        public readonly static string WorldMapFriendCellPrefab = UIPrefab + "/WorldMap/WorldMapFriendCellPrefab";
        public readonly static string InventoryMaterialCell = UIPrefab + "/Inventory/InventoryMaterialCell";

        public readonly static string TouchEffect = UIPrefab + "/Common/ui_common_touch01";

        public readonly static string TouchEffectManager = UIPrefab + "/Common/TouchEffectManager";

        public readonly static string PostalObjectPrefab = UIPrefab + "/Postal/PostalObject";
        public readonly static string PostalCellPrefab = UIPrefab + "/Postal/PostalCellPrefab";
        public readonly static string PostalRewardCellPrefab = UIPrefab + "/Postal/PostalRewardCellPrefab";

        public readonly static string battleCharacterDamageTextPrefab = UIPrefab + "/Battle/BattleCharacterDamageTextPrefab";
        public readonly static string battleStateTextPrefab = UIPrefab + "/Battle/BattleCharacterStateTextrefab";

        public readonly static string contentSizeFiltterText = UIPrefab + "/Common/ContentSizeFitterText";
        /// <summary>
        /// Holds the same text as AlertView, "Load/UI/AlertViewPrefab". The two are separate
        /// fields, so editing one leaves the other pointing at the old asset.
        /// </summary>
        public readonly static string AlertViewPrefabPath = UIPrefab + "/AlertViewPrefab";
        public readonly static string NoticeAlertViewPrefabPath = UIPrefab + "/NoticeAlertViewPrefab";
        public readonly static string PopupUICanvasPrefab = UIPrefab + "/PopupUICanvasPrefab";
        public readonly static string SoftLoadingPrefabPath = UIPrefab + "/SoftLoadingPrefab";
        public readonly static string HardLoadingPrefabPath = UIPrefab + "/HardLoadingPrefab";
        public readonly static string AlertUICanvasPrefab = UIPrefab + "/Canvas/AlertUICanvasPrefab";
        public readonly static string EventPopupManagerPrefab = UIPrefab + "/Common/EventPopupManagerPrefab";
        public readonly static string EventPopupPrefab = UIPrefab + "/Common/EventPopupPrefab";
        public readonly static string NoticePopupPrefab = UIPrefab + "/Common/NoticePopupPrefab";
        public readonly static string NoticeCellPrefab = UIPrefab + "/Common/NoticePopupCellPrefab";
        public readonly static string EquipComparePopup = UIPrefab + "/Common/EquipComparePopup";
        public readonly static string EquipComparePopupCharCellPrefab = UIPrefab + "/Common/EquipComparePopupCharCellPrefab";
        public readonly static string TimeSandCharCellPrefab = UIPrefab + "/WorldMap/TimeSandCharCellPrefab";
        public readonly static string TimeSandRewardCellPrefab = UIPrefab + "/WorldMap/TimeSandRewardCellPrefab";

        public readonly static string DiceCellPrefab = UIPrefab + "/Home/DiceCellPrefab";

        public readonly static string MaterialRecipeInfoPopupCellPrefab = UIPrefab + "/Shop/MaterialRecipeInfoPopupCellPrefab";
        public readonly static string LineNoticePrefab = UIPrefab + "/LineNoticePrefab";
        public readonly static string RankingCellPrefab = UIPrefab + "/RankingCellPrefab";
        public readonly static string PVPRewardListCellPrefab = UIPrefab + "/PVPRewardListCellPrefab";
        public readonly static string HelpTitleCellPrefab = UIPrefab + "/Home/HelpTitleCellPrefab";
        public readonly static string HelpSubTitleCellPrefab = UIPrefab + "/Home/HelpSubTitleCellPrefab";
        public readonly static string HelpPopupObject = UIPrefab + "/Home/HelpPopupObject";

        public readonly static string QuestActorPrefab = UIPrefab + "/Quest/QuestActorPrefab";
        public readonly static string QuestInfoPopup = UIPrefab + "/Quest/QuestInfoPopup";
        public readonly static string QuestListPopup = UIPrefab + "/Quest/QuestListPopup";
        public readonly static string QuestListCellPrefab = UIPrefab + "/Quest/QuestListCellPrefab";
        public readonly static string QuestDugeonInfoPrefab = UIPrefab + "/Quest/QuestDungeonInfoPrefab";
        public readonly static string QuestDontTouchPannel = UIPrefab + "/Quest/QuestDontTouchPannel";
        public readonly static string QuestIconMark = UIPrefab + "/Quest/QuestIconMark";
        public readonly static string QuestIconIng = UIPrefab + "/Quest/QuestIconIng";
        /// <summary>
        /// These entries sit among the Load/UI prefabs but are built from Effect, e.g.
        /// "NoBundles/Effect/quest_letter01".
        /// </summary>
        public readonly static string QuestLetter01 = Effect + "/quest_letter01";
        public readonly static string npcRelenaIdle01 = Effect + "/npc_relena_idle01";
        public readonly static string npcSleep01 = Effect + "/npc_sleep01";
        public readonly static string RewardPopup = UIPrefab + "/Reward/RewardPopup";
        public readonly static string RepeatDungeonPopup = UIPrefab + "/WorldMap/RepeatDungeonPopup";
        public readonly static string WelcomeGifts_Get01 = Effect + "/ui_welcomegift_get01";
        public readonly static string WelcomeGifts_Get02 = Effect + "/ui_welcomegift_get02";

        public static class File
        {
            /// <summary>
            /// A bare name with no folder root, unlike the Path entries above.
            /// </summary>
            public static readonly string BuiltInStringTable = "BuiltInStringTable";
        }
    }

    /// <summary>
    /// Names of resources under Path.dungeon; the name is the resource's file name.
    /// </summary>
    public enum Resource
    {
        /// <summary>
        /// Because a member's name is the file name, renaming a member changes which file it refers
        /// to.
        /// </summary>
        dice_excellentdust01,
        dice_jumpdust01,
        dice_excellentstar01,
    }

    /// <summary>
    /// Each value holds the same text as its field name.
    /// </summary>
    public static class AniType
    {
        public static readonly string stand = "stand";
        public static readonly string walk = "walk";
        public static readonly string idle = "idle";
        public static readonly string move = "move";
        public static readonly string moveback = "moveback";
        public static readonly string hit = "hit";

        public static readonly string attack = "attack";
        public static readonly string attack2 = "attack2";
        public static readonly string skill = "skill";
        public static readonly string skill2 = "skill2";
        public static readonly string death = "death";
        public static readonly string victory = "victory";
        public static readonly string appear = "appear";

        public static readonly string stun = "stun";
    }

    /// <summary>
    /// Each prefix is meant to be joined with an upper-case name to form a text-table key.
    /// GetStatName does this with enumStat, so Stat.hp gives "ENUM_STAT_HP".
    /// </summary>
    public static class Prefix
    {
        public static readonly string enumStat = "ENUM_STAT_";
        public static readonly string enumEquipType = "ENUM_EQUIPTYPE_";
        public static readonly string enumEquipSubType = "ENUM_EQUIPTYPESUB_";
        public static readonly string enumJobList = "ENUM_JOBLIST_";
        public static readonly string enumAttr = "ENUM_ATTR_";
        public static readonly string enumAttackType = "ENUM_ATTACKTYPE_";
        public static readonly string worldRankImage = "DUNGEON_RANKING_";
        public static readonly string materialType = "ENUM_MATERIALTYPE_";
        public static readonly string missionType = "MISSION_MENU_";
        public static readonly string achievementType = "ACHIEVEMENT_MENU_";
        public static readonly string enumMoneyType = "ENUM_MONEYTYPE_";
        public static readonly string damageTextType = "ENUM_DAMAGETEXTTYPE_";
    }

    /// <summary>
    /// Puts exactly one "/" between the two parts and trims nothing, so a path that already ends in
    /// "/" gives "//". A null argument is formatted as an empty string. For example, passing
    /// Path.dungeon and "dice_jumpdust01" gives "NoBundles/dungeon/dice_jumpdust01".
    /// </summary>
    public static string GetResourcePath(string _Path, string _DataName)
    {
        return string.Format("{0}/{1}", _Path, _DataName);
    }

    public static class Colors
    {
        /// <summary>
        /// Unity's three-argument Color constructor takes red, green and blue in the 0 to 1 range
        /// and sets alpha to 1.
        /// </summary>
        public static readonly UnityEngine.Color styleColor9 = new UnityEngine.Color(0.9019608f, 0.8823529f, 0.6470588f);
    }

    /// <summary>
    /// Returns null for Stat.none without touching the table. For any other stat it upper-cases the
    /// enum name and appends it to the prefix, then passes that key to GetML on the shared UI text
    /// table.
    /// </summary>
    public static string GetStatName(Stat stat)
    {
        if (stat == Stat.none) return null;
        return Datatable.Inst.dtUIText.GetML(string.Format("{0}{1}", Prefix.enumStat, stat.ToString().ToUpper()));
    }

    /// <summary>
    /// The int is cast without a range check. A number with no named Stat member turns into its
    /// digits under ToString, so the key becomes "ENUM_STAT_" followed by that number.
    /// </summary>
    public static string GetStatName(int stat)
    {
        return GetStatName((Stat)stat);
    }

    /// <summary>
    /// Returns null for Stat.none. Otherwise it reads the stat's row from dtStatDataType, using the
    /// stat's integer value as the index, and formats value times that row's times multiplier with
    /// the row's type string as the format.
    /// </summary>
    static public string GetStatValueString(Stat stat, double value)
    {
        if (stat == Stat.none) return null;
        // For these five stats the fraction is dropped toward zero before multiplying, so 12.7
        // becomes 12 and -3.5 becomes -3. Other stats keep their fraction.
        if (stat == Stat.hp || stat == Stat.atk || stat == Stat.def || stat == Stat.attackSpeed || stat == Stat.endurance)
        {
            value = System.Math.Truncate(value);
        }
        // The row is picked by (int)stat, so the table needs an entry for every Stat value passed
        // in. The multiplication happens after any truncation, so a value of 12.7 with times 100
        // gives 1200 for hp but 1270 for a stat not in the list above.
        return string.Format(Datatable.Inst.dtStatDataType[(int)stat].type, value * Datatable.Inst.dtStatDataType[(int)stat].times);
    }

    /// <summary>
    /// Casts the int to Stat without checking it, then uses the same null, truncation and table
    /// rules as the Stat overload.
    /// </summary>
    static public string GetStatValueString(int stat, double value)
    {
        return GetStatValueString((Stat)stat, value);
    }
}
