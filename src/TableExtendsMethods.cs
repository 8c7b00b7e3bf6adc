/*
 * Extension methods over the game's data tables, mostly reading Datatable.Inst. They cover lookups
 * that return null when a key is absent, the last dungeon IDs per difficulty, level and experience
 * arithmetic, localized text and sprite keys, skill effect and buff class parsing, quest objective
 * slots read by reflection, and use-item counts. Calls share two pieces of static state: the three
 * last-dungeon-ID caches, filled lazily by FindLastDungeonID and cleared by Reset, and the decoded
 * experience arrays in m_ExpList, filled lazily by GetTotalExps and not cleared by Reset. The
 * JobEXP level helpers all read through GetTotalExps.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using static LDHandler;
using static _Datatable;

public static class TableExtendsMethods
{
    //// Cache
    static int m_EasyLastDungeonID = 0;
    /// <summary>
    /// Highest dungeon uid per difficulty; a value of 0 is treated as not yet computed.
    /// </summary>
    static int m_NormalLastDungeonID = 0;
    static int m_HardLastDungeonID = 0;

    /// <summary>
    /// Zeroing the three caches makes the next FindLastDungeonID rescan whatever table it is given.
    /// </summary>
    public static void Reset()
    {
        m_EasyLastDungeonID = 0;
        m_NormalLastDungeonID = 0;
        m_HardLastDungeonID = 0;
    }

    /// <summary>
    /// Takes the largest uid for levels 1, 2 and 3 and ignores every other level. Example: uids
    /// 101, 105 and 103 at level 1 give 105. Because each step takes Max against the current cache,
    /// a rescan never lowers a cached value.
    /// </summary>
    static void MakeLastDungeonID(Dictionary<int , Dungeon> _me)
    {
        foreach (Dungeon dng in _me.Values)
        {
            if (dng.level == 1)     // 쉬움
                m_EasyLastDungeonID = UnityEngine.Mathf.Max(m_EasyLastDungeonID, dng.uid);
            else if (dng.level == 2)    // 보통
                m_NormalLastDungeonID = UnityEngine.Mathf.Max(m_NormalLastDungeonID, dng.uid);
            else if (dng.level == 3)    // 어려움
                m_HardLastDungeonID = UnityEngine.Mathf.Max(m_HardLastDungeonID, dng.uid);
        }

    }
    static public int FindLastDungeonID(this Dictionary<int, Dungeon> _me, DungeonDiffticult _diff)
    {
        // The scan repeats whenever any of the three is still 0, so a table with no dungeons at
        // one difficulty is rescanned on every call.
        if(m_EasyLastDungeonID == 0 || m_NormalLastDungeonID == 0 || m_HardLastDungeonID == 0)
        { 
            MakeLastDungeonID(_me);
        }

        int r=0;

        // Any other difficulty value returns 0.
        if (_diff == DungeonDiffticult.easy)
            r = m_EasyLastDungeonID;
        else if (_diff == DungeonDiffticult.normal)
            r = m_NormalLastDungeonID;
        else if (_diff == DungeonDiffticult.hard)
            r = m_HardLastDungeonID;

        return r;
    }

    static public AnimData FindData(this Dictionary<string, AnimData> _me, string _KeyName)
    {
        if (_me.ContainsKey(_KeyName))
        {
            return _me[_KeyName];
        }

        return null;
    }

    static public AnimData FindData(this Dictionary<string, AnimData> _me, EquipTypeSub _equip, string _type)
    {
        // The key is the equip type's enum name and _type joined by a bar, in the form "{enum
        // name}|{_type}".
        string key = string.Format("{0}|{1}", ((EquipTypeSub)_equip).ToString(), _type);

        if (_me.ContainsKey(key))
        {
            return _me[key];
        }

        return null;
    }

    static public Skin FindSkinData(this CharacterInfo _me)
    {
        SimulationSkin si;
        // A skin the user owns wins. With no user, or no owned skin for skinId, the character's
        // default skin is used, and that may itself be null.
        if (_me.User != null && _me.User.Skins.TryGetValue(_me.skinId, out si))
            return si.dtSkin;

        return _me.dtCharacter.FindDefaultSkinData();
    }

    static public Skin FindDefaultSkinData(this Character _me)
    {
        Skin rValue;
        if (Datatable.Inst.dtSkin.TryGetValue(_me.defaultSkinId, out rValue))
            return rValue;

        return null;
    }

    static public ItemEquip FindDefaultWeaponData(this Character _me)
    {
        ItemEquip rValue;
        _Datatable.Job job = _me.FindJobData();
        // Requires the character's job to exist in dtJob, because the weapon comes from that job's
        // defaultWeaponId and not from the character.
        if (Datatable.Inst.dtItemEquip.TryGetValue(job.defaultWeaponId, out rValue))
            return rValue;

        return null;
    }

    static public _Datatable.Job FindJobData(this Character _me)
    {
        _Datatable.Job rValue;
        if (Datatable.Inst.dtJob.TryGetValue(_me.jobId, out rValue))
        {
            return rValue;
        }

        return null;
    }

    static public _Datatable.Unit FindUnitData(this Character _me)
    {
        _Datatable.Unit rValue;
        if (Datatable.Inst.dtUnit.TryGetValue(_me.unitId, out rValue))
            return rValue;

        return null;
    }

    /// <summary>
    /// SEUser 에게서 소유한 Unit 정보를 리턴한다.
    /// </summary>
    static public LDHandler.Unit FindHandlerUnit(this CharacterInfo _me)
    {
        // Indexes the user's Units directly by the character's unitId, with no fallback for a
        // missing user or unit.
        return _me.User.Units[_me.unitId];
    }

    static public SkillType GetSkillType(this Skill _me)
    {
        return (SkillType)_me.skillType;
    }

    static public Dungeon GetFirstDungeon(this Dictionary<int, Dungeon> _me)
    {
        // A first dungeon is one with no previous uid and mode 1. If several rows match, which one
        // is returned depends on the dictionary's enumeration order.
        foreach (Dungeon data in _me.Values)
        {
            if ( data.prevUid == 0 && data.mode == 1 )
                return data;
        }

        return null;
    }

    static public string GetWorldBgName(this Dictionary<int, Area> me, int _areaID)
    {
        // Matches on each Area's area field, not on the dictionary key, and returns the first
        // match's worldBG.
        foreach(Area data in me.Values)
        {
            if(data.area == _areaID)
            {
                return data.worldBG;
            }
        }

        return null;
    }

    static public string GetWorldBgSpriteName(this Dictionary<int, Area> me, int _areaID)
    {
        // Same search as GetWorldBgName, but it returns worldBGSprite.
        foreach(Area data in me.Values)
        {
            if(data.area == _areaID)
            {
                return data.worldBGSprite;
            }
        }

        return null;
    }

    public static int GetLastArea(this Dictionary<int, Area> _me)
    {
        // Largest key in the dictionary; an empty dictionary, or one with only negative keys,
        // gives 0.
        int max = 0;
        foreach(int area in _me.Keys)
        {
            if(max < area)
                max = area;
        }

        return max;
    }

    ////////////////////////////////////////////////
    // Key : Exp ID, Value : Total Exp array
    static Dictionary<int, int[]> m_ExpList;
    /// <summary>
    /// Decodes the JobEXP row's totalExp JSON array into ints once per ID and caches the result. An
    /// ID missing from the table returns null and is not cached, so it is looked up again on the
    /// next call.
    /// </summary>
    public static int[] GetTotalExps(this Dictionary<int, JobEXP> _me, int _ExpID)
    {
        if (m_ExpList == null)
            m_ExpList = new Dictionary<int, int[]>();

        if(!m_ExpList.ContainsKey(_ExpID))
        {
            JobEXP obj;
            if (_me.TryGetValue(_ExpID, out obj))
            {
                IList ll = (IList)AL.Util.JsonDecode(obj.totalExp);
                int[] vs = new int[ll.Count];

                int i = 0;
                foreach (var o in ll)
                {
                    // Whatever numeric type the decoder produced for each element is converted
                    // with Convert.ToInt32.
                    vs[i] = Convert.ToInt32(o);
                    i += 1;
                }

                m_ExpList.Add(_ExpID, vs);
            }
            else
                return null;
        }

        return m_ExpList[_ExpID];
    }

    public static int GetMaxLevel(this Dictionary<int, JobEXP> _me, int _ExpID)
    {
        // The array length is taken as the maximum level, one cumulative total per level.
        int[] values = _me.GetTotalExps(_ExpID);

        return values.Length;
    }

    /// <summary>
    /// 총 경험치 값을 이용해서 레벨을 찾아낸다.
    /// </summary>
    public static int GetLevel(this Dictionary<int, JobEXP> _me, int _ExpID, int _totalExp)
    {
        int[] v = _me.GetTotalExps(_ExpID);

        int i = 0;
        // Counts the leading totals that are not above _totalExp, then adds one. With totals [100,
        // 300, 600], 250 exp stops at index 1 and gives level 2, and 50 exp gives level 1.
        for (; i < v.Length; ++i)
        {
            if (v[i] > _totalExp)
                break;
        }

        return i + 1;
    }

    public static int GetMaxExpByLevel(this Dictionary<int, JobEXP> _me, int _ExpID, int _Level)
    {
        // Experience needed within one level, as the difference of cumulative totals. With [100,
        // 300, 600], level 2 needs 300 - 100 = 200, and level 1 needs 100 - 0 = 100 because level
        // 0 yields 0.
        return GetTotalExp(_me, _ExpID, _Level) - GetTotalExp(_me, _ExpID, _Level - 1);
    }

    /// <summary>
    /// 레벨을 이용해서 총 경험치를 찾아낸다.
    /// </summary>
    public static int GetTotalExp(this Dictionary<int, JobEXP> _me, int _ExpID, int _Level)
    {
        int[] v = _me.GetTotalExps(_ExpID);

        // Levels below 1 or above the array length, or an unknown ID, give 0.
        if (v != null && v.Length >= _Level && _Level > 0)
            return v[_Level - 1];

        return 0;
    }
    ////////////////////////////////////////////////

    public static int GetLevel(this List<PlayerEXP> _me, int _totalExp)
    {
        // Returns the level of the last row whose cumulative totalExp is at most _totalExp, so the
        // list must be ordered by totalExp ascending.
        return _me.FindLast(obj => obj.totalExp <= _totalExp).level;
    }

    public static int GetMaxExpByLevel(this List<PlayerEXP> _me, int _Level)
    {
        // Levels past the end clamp to the last row; with 50 rows, level 60 reads the 50th row's
        // exp.
        if(_me.Count <= _Level)
            _Level = _me.Count;

        return _me[_Level - 1].exp;
    }

    public static int GetTotalExp(this List<PlayerEXP> _me, int _Level)
    {
        if(_me.Count <= _Level)
            _Level = _me.Count;

        // After clamping, a level of 0 or below returns 0 instead of indexing.
        if (_Level <= 0)
            return 0;

        return _me[_Level - 1].totalExp;
    }

    public static string GetML(this Dictionary<string, _Datatable.UIText> _me, TextConst _textConst)
    {
        // Builds the localization key "UIText.text." plus the constant's enum name and resolves it
        // through Datatable.Inst.GetML.
        string str = string.Format("UIText.text.{0}", _textConst.ToString());
        return Datatable.Inst.GetML(str);
    }

    public static string GetML(this Dictionary<string, _Datatable.UIText> _me, string _string)
    {
        string str = string.Format("UIText.text.{0}", _string);
        return Datatable.Inst.GetML(str);
    }

    public static string GetML(this Dictionary<string, UIImage> _me, string _string)
    {
        // Image keys use the "UIImage.resourceName." prefix, so the localized value is a resource
        // name rather than display text.
        string str = string.Format("UIImage.resourceName.{0}", _string);
        return Datatable.Inst.GetML(str);
    }

    public static UnityEngine.Sprite GetLocaliszeSprite(this Dictionary<string, UIImage> _me, string _string, ISceneLogic _logic)
    {
        string str = _me.GetML(_string);
        // GetAtlasName and GetSpriteName split the localized resource name into the atlas and
        // sprite names passed to the scene's GetSprite.
        return _logic.GetSprite(str.GetAtlasName(), str.GetSpriteName());
    }

    public static BuffType GetBuffType(this BuffList data)
    {
        return (BuffType)data.buffType;
    }
    public static bool IsExistEffectType(this Skill _me, SkillEffectType _effectType)
    {
        // actionEventIds is a comma-separated list of action event IDs. Each ID is followed to its
        // SkillEffect, and the first effect with the requested effectType returns true.
        List<int> actionEvents = _me.actionEventIds.GetInts(',');
        if (actionEvents != null && actionEvents.Count > 0)
        {
            foreach (int actionEvent in actionEvents)
            {
                SkillActionEvent actionEventData = Datatable.Inst.dtSkillActionEvent[actionEvent];
                SkillEffect effectData = Datatable.Inst.dtSkillEffect[actionEventData.skillEffectId];
                if (effectData.effectType == (int)_effectType)
                    return true;
            }
        }

        return false;
    }
    public static bool IsReleaseBuffClass(this Skill _me)
    {
        // Same walk as IsExistEffectType, but it returns true as soon as any linked effect names a
        // buff class to release.
        List<int> actionEvents = _me.actionEventIds.GetInts(',');
        if (actionEvents != null && actionEvents.Count > 0)
        {
            foreach (int actionEvent in actionEvents)
            {
                SkillActionEvent actionEventData = Datatable.Inst.dtSkillActionEvent[actionEvent];
                SkillEffect effectData = Datatable.Inst.dtSkillEffect[actionEventData.skillEffectId];
                if (!string.IsNullOrEmpty(effectData.releaseBuffClass))
                    return true;
            }
        }

        return false;
    }
    public static bool IsReleaseBuffClass(this SkillEffect effectData)
    {
        if (!string.IsNullOrEmpty(effectData.releaseBuffClass))
            return true;

        return false;
    }
    public static List<BuffClass> GetReleaseBuffClasses(this Skill _me)
    {
        List<BuffClass> _releaseBuffClasses = new List<BuffClass>();
        List<int> actionEvents = _me.actionEventIds.GetInts(',');
        if (actionEvents != null && actionEvents.Count>0)
        {
            foreach (int actionEvent in actionEvents)
            {
                SkillActionEvent actionEventData = Datatable.Inst.dtSkillActionEvent[actionEvent];
                SkillEffect effectData = Datatable.Inst.dtSkillEffect[actionEventData.skillEffectId];                
                if (!string.IsNullOrEmpty(effectData.releaseBuffClass))
                {
                    // The field is a comma-separated list of BuffClass names, each parsed by
                    // TypeHelper.GetEnum. A class named twice, in one effect or across effects, is
                    // added only once, and the list keeps first-seen order.
                    string[] releaseBuffClass = effectData.releaseBuffClass.Split(',');
                    foreach (string _buffClass in releaseBuffClass)
                    {
                        BuffClass enumberalBuffClass = TypeHelper.GetEnum<BuffClass>(_buffClass);
                        if (!_releaseBuffClasses.Contains(enumberalBuffClass))
                            _releaseBuffClasses.Add(enumberalBuffClass);
                    }
                }
                    
            }
        }

        return _releaseBuffClasses;
    }
    public static List<BuffClass> GetReleaseBuffClasses(this SkillEffect effectData)
    {
        List<BuffClass> _releaseBuffClasses = new List<BuffClass>();

        if (!string.IsNullOrEmpty(effectData.releaseBuffClass))
        {
            // Same parsing and de-duplication as the Skill overload, applied to a single effect.
            string[] releaseBuffClass = effectData.releaseBuffClass.Split(',');
            foreach (string _buffClass in releaseBuffClass)
            {
                BuffClass enumberalBuffClass = TypeHelper.GetEnum<BuffClass>(_buffClass);
                if (!_releaseBuffClasses.Contains(enumberalBuffClass))
                    _releaseBuffClasses.Add(enumberalBuffClass);
            }
        }

        return _releaseBuffClasses;
    }

    /// <summary>
    /// Reads a quest's numbered column for one slot by name, e.g. ObjType_0 or objParam_2.
    /// </summary>
    static object QuestSlot(Quest _me, string _column, int _index)
    {
        // Reads the field named by the column, an underscore and the index, so ("ObjType", 2)
        // reads ObjType_2. Each caller's cast must match that field's stored type.
        return typeof(Quest).GetField(_column + "_" + _index).GetValue(_me);
    }
    /// <summary>
    /// ObjType_n must hold a boxed int for this unboxing cast to succeed.
    /// </summary>
    public static QuestObjectiveType GetObjectTypeByIndex(this Quest _me, int _index) { return (QuestObjectiveType)(int)QuestSlot(_me, "ObjType", _index); }
    public static string GetParamStrByIndex(this Quest _me, int _index) { return (string)QuestSlot(_me, "objParam", _index); }
    public static int GetLinkDungeonIdByIndex(this Quest _me, int _index) { return (int)QuestSlot(_me, "objLinkDungeon", _index); }
    public static int GetObjectDialogIdByIndex(this Quest _me, int _index) { return (int)QuestSlot(_me, "objDialog", _index); }
    /// <summary>
    /// Unlike the other slots, the description is not read from a field. It is localized text
    /// fetched with the quest's type, the key "objDesc." plus the index, and the quest ID as text.
    /// </summary>
    public static string GetDescStrByIndex(this Quest _me, int _index) { return Datatable.Inst.GetML(_me.GetType(), "objDesc." + _index, _me.questId.ToString()); }

    /// <summary>
    /// How many use items of this type (keys...) the user holds, over all the items of the type.
    /// </summary>
    static public int GetCount(this AL.NetDictionary<int, UseItem> _me, ItemUseType _type)
    {
        int count = 0;
        // Sums the count of every held item whose table type equals the enum's integer value, so
        // several stacks of one type add together.
        foreach (UseItem item in _me.Values)
            if (item.dtData.type == (int)_type)
                count += item.count;
        return count;
    }
}
