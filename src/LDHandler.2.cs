/*
 * Wraps server records for dungeons, skills, skins and units in classes that look up their rows in
 * the Datatable singleton's tables. It also holds the containers used to build network requests
 * and read back responses. Dungeon and skill wrappers find their rows from ids in their base
 * classes. A skill keeps a use count that is reloaded from its table row. An active skill adds a
 * clamped skill-point gauge, and a passive skill caches its effect rows per level. LDMember wraps
 * a unit with current HP clamped to its maximum, and both gauges report changes through callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Reflection;

using UnityEngine;



//for Thread
using System.Net.Sockets;
using System.Threading;

public class SimulationDungeon : LDHandler._Dungeon
{
    private _Datatable.Dungeon m_Data;

    public enum RANK_TYPE : int
    {
        NONE = 0,
        F = 1,
        C = 2,
        B = 3,
        A = 4,
        S = 5
    };

    public _Datatable.Dungeon dtData
    {
        get
        {
            // The cached row is fetched again whenever id changes, so reusing this object for
            // another dungeon refreshes it. A failed lookup is logged but null is still returned.
            if (m_Data == null || m_Data.uid != id)
            {
                Datatable.Inst.dtDungeon.TryGetValue(id, out m_Data);
            }
            if (m_Data == null)
            {
                Debug.LogError("if(m_Data == null)");
            }
            return m_Data;
        }
    }

    public RANK_TYPE Rank
    {
        get
        {
            try
            {
                // Parses the stored grade string, so "S" gives S (5). A null or unknown grade
                // falls into the catch and gives NONE.
                return (RANK_TYPE)Enum.Parse(typeof(RANK_TYPE), grade);
            }
            catch
            {
                return RANK_TYPE.NONE;
            }
        }

        set
        {
            // Stores the enum name, so setting A writes "A", which Rank parses back to A.
            grade = value.ToString();
        }
    }
}

public class TowerDungeon : SimulationDungeon
{
    public int towerId;
}

public class SimulationSkill: LDHandler._Skill
{
    private _Datatable.JobSkillSet m_SkillSetData;
    /// <summary>
    /// -1 means no limit for CanUseSkill. Any other value is the number of uses left, and 0 blocks
    /// use.
    /// </summary>
    private int m_UseCount = -1;

    public override void OnUpdated()
    {
        base.OnUpdated();
        // Each update reloads the use count from the row's activateCount, which throws away any
        // uses already spent.
        ResetUseCount();
    }

    public virtual bool CanUseSkill()
    {
        if (Level > 0 && (m_UseCount == -1 || m_UseCount > 0))
        {
            return true;
        }
        return false;
    }

    public virtual void ResetUseCount(SkillActivateCountCheck _checkType = SkillActivateCountCheck.none)
    {
        // With none the count is reset unconditionally. Otherwise only a skill whose
        // activateCountCheck equals the given type is reset.
        if (_checkType == SkillActivateCountCheck.none ||
            SkillData.activateCountCheck == (int)_checkType)
        {

            m_UseCount = SkillData.activateCount;
        }
    }

    public int UseCount
    {
        get { return m_UseCount; }
        set
        {
            // Negative values are ignored, so this setter cannot bring back the -1 unlimited
            // state. Only ResetUseCount can, when the row's activateCount is -1.
            if (value >= 0)
            {
                m_UseCount = value;
            }
        }
    }

    public int UID
    {
        get
        {
            return id;
        }
    }

    public bool IsPassive
    {
        get
        {
            return SkillData.skillType == 3;
        }
    }

    public bool IsWeaponEnable(int weaponGroup)
    {
        bool bReturn = true;
        // The weapon column is a comma list of integers. "2,5" allows groups 2 and 5 only, and
        // "1,4" allows every group. An entry that is not a number makes int.Parse throw.
        string[] strWeapon = SkillData.weapon.Split(',');
        List<int> itemList = new List<int>();

        for (int i = 0; i < strWeapon.Length; i++)
        {
            itemList.Add(int.Parse(strWeapon[i]));
        }

        if (!itemList.Contains(1))      //모두 해당 무기인경우 필터링 안한다
        {
            bReturn = itemList.Contains(weaponGroup);
        }

        return bReturn;
    }

    public _Datatable.Skill SkillData
    {
        get
        {
            // Looked up again on every access, not cached.
            return GameExtendsMethod.FindSkillData(Datatable.Inst.dtSkill, this);
        }
    }

    public _Datatable.JobSkillSet SkillSetData
    {
        get
        {
            // Caches the first row it finds and does not refresh it if skillSetId changes later. A
            // failed lookup is tried again on the next access.
            if (m_SkillSetData == null)
            {
                Datatable.Inst.dtJobSkillSet.TryGetValue(skillSetId, out m_SkillSetData);
            }
            return m_SkillSetData;
        }
    }

    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }

    public bool IsEnableLevelUp(int jobLevel)
    {
        // The indexer throws when the table has no row for skillSetId.
        _Datatable.JobSkillSet _temp = Datatable.Inst.dtJobSkillSet[skillSetId];
        if (level >= _temp.maxLevel)
        {
            return false;
        }

        Type dtJobSkillSetType = typeof(_Datatable.JobSkillSet);

        // Reflection reads the pair of columns for the current level. At level 2 it reads level_2
        // (the job level needed) and cost_2 (the gold needed). The row type must declare such a
        // pair for each level below maxLevel.
        FieldInfo levelFieldInfo = dtJobSkillSetType.GetField("level_" + level);
        FieldInfo costFieldInfo = dtJobSkillSetType.GetField("cost_" + level);
        int learnLevel = (Int32)levelFieldInfo.GetValue(_temp);
        int currency = (Int32)costFieldInfo.GetValue(_temp);

        // True only if the job level reaches learnLevel and the play user's gold covers the cost.
        return Level < _temp.maxLevel && learnLevel <= jobLevel && currency <= LDHandler.Inst.m_PlayUser.Gold;
    }
}

public class SimulationActiveSkill : SimulationSkill
{
    private int m_SkillPoint;

    public int SkillPoint
    {
        get { return m_SkillPoint; }
        set
        {
            // Clamped to 0..maxSkillPoint. The callback fires only when the clamped value differs,
            // and it gets the old value before the store.
            value = Mathf.Clamp(value, 0, SkillData.maxSkillPoint);

            if (m_SkillPoint != value)
            {
                if (OnChangeSkillPoint != null)
                {
                    OnChangeSkillPoint(m_SkillPoint, value, SkillData.maxSkillPoint);
                }
            }

            m_SkillPoint = value;
        }
    }

    public delegate void DelegateOnChageIntPoint(Int32 _old, Int32 _new, Int32 _max);
    public DelegateOnChageIntPoint OnChangeSkillPoint;

    public void SetSkillPointWithRate(float _fRate)
    {
        // Truncates toward zero: max 150 at rate 0.5 gives 75. A rate above 1 is clamped by the
        // setter.
        SkillPoint = (Int32)((Single)SkillData.maxSkillPoint * _fRate);
    }

    public override bool CanUseSkill()
    {
        // An active skill is usable only with a full gauge and uses left.
        return base.CanUseSkill() && m_SkillPoint == SkillData.maxSkillPoint;
    }
}


public class SimulationPassiveSkill : SimulationSkill
{
    private List<_Datatable.SkillPassiveEffect> m_PassiveEffects;

    public List<_Datatable.SkillPassiveEffect> PassiveEffects
    {
        get
        {
            // The list is rebuilt whenever level differs from the level it was last built for.
            // Effect ids with no table row are silently skipped.
            if (m_PassiveEffects == null || effectsMakeLevel != level)
            {
                m_PassiveEffects = new List<_Datatable.SkillPassiveEffect>();
                List<Int32> ids = GameExtendsMethod.GetInts(SkillData.passiveSkillEffectIds);

                foreach (Int32 id in ids)
                {
                    _Datatable.SkillPassiveEffect eft = null;
                    if (Datatable.Inst.dtSkillPassiveEffect.TryGetValue(id, out eft))
                    {
                        m_PassiveEffects.Add(eft);
                    }
                }

                effectsMakeLevel = level;
            }

            return m_PassiveEffects;
        }
    }

    /// <summary>
    /// Filled by callers through UpdateStatValue, which inserts or overwrites. GetStatValue returns
    /// 0 for a stat never set.
    /// </summary>
    private Dictionary<Stat, double> m_StatValues = new Dictionary<Stat, double>();

    public Dictionary<Stat, double> StatValues
    {
        get { return m_StatValues; }
        set { m_StatValues = value; }
    }

    public double GetStatValue(Stat _type)
    {
        if (m_StatValues.ContainsKey(_type))
        {
            return m_StatValues[_type];
        }

        return 0;
    }

    public void UpdateStatValue(Stat _stat, double val)
    {
        if (m_StatValues.ContainsKey(_stat) == false)
        {
            m_StatValues.Add(_stat, val);
        }
        else
        {
            m_StatValues[_stat] = val;
        }
    }

    private int effectsMakeLevel = 0;

    public bool IsActivateType(SkillPassiveActivateType _type)
    {
        return ActivateType == _type;
    }

    public SkillPassiveActivateType ActivateType
    {
        get
        {
            return TypeHelper.GetEnum<SkillPassiveActivateType>(SkillData.activateType);
        }
    }

    public SkillPassiveActivateScene ActivateScene
    {
        get
        {
            return TypeHelper.GetEnum<SkillPassiveActivateScene>(SkillData.activateScene);
        }
    }
}


public class SimulationSkin : LDHandler._Skin
{
    public _Datatable.Skin dtSkin
    {
        get
        {
            // Indexed on every access, so a missing dtSkinId throws.
            return Datatable.Inst.dtSkin[dtSkinId];
        }
    }
}

public class LDMember
{
    private LDHandler.Unit m_Unit;
    public bool IsEnemy = false;

    public List<int> currentRages = new List<int>();
    public int currentActioningPower;
    public CombatActor m_MemberActor;

    public SimulationPassiveSkill m_SelectedPassiveSkill;
    /// <summary>
    /// m_Unit must be assigned before CurrentHp, because the setter clamps against
    /// CharacterInformation.hp. OnChangeHP is still null here, so the first set raises no event.
    /// </summary>
    public LDMember(LDHandler.Unit _unit)
    {
        m_Unit = _unit;
        CurrentHp = m_Unit.CharacterInformation.hp;
    }

    public LDMember(LDHandler.CharacterInfo _characer)
    {
        // Wraps bare character info in a new Unit, so Unit is never null for either constructor.
        m_Unit = new LDHandler.Unit();
        m_Unit.CharacterInformation = _characer;
        CurrentHp = _characer.hp;
    }


    public int MaxHp
    {
        get
        {
            return CharacterInformation.hp;
        }
    }

    public int Level
    {
        get
        {
            return CharacterInformation.level;
        }
    }

    public bool IsFullHP
    {
        get
        {
            return CurrentHp == MaxHp;
        }
    }

    public bool IsHealTargetHPRate
    {
        get
        {
            // 30 of 100 HP gives 0.3, which matches a threshold of 0.3. If MaxHp is 0, HP is
            // clamped to 0 and 0/0 is NaN, so the comparison is false.
            return ((Single)CurrentHp / (Single)MaxHp) <= GameSetting.Inst.HealTargetHPRate;
        }
    }

    public Single HpRate
    {
        get
        {
            return (Single)CurrentHp / (Single)MaxHp;
        }
    }

    private int m_CurrentHp;
    public int m_PositionIndex;
    public bool isFriend = false;

    public int CurrentHp
    {
        get { return m_CurrentHp; }
        set
        {
            // Clamped to 0..hp. The callback gets the old value because m_CurrentHp is stored
            // after it runs.
            value = Mathf.Clamp(value, 0, CharacterInformation.hp);
            if (value != m_CurrentHp)
            {
                if (OnChangeHP != null)
                {
                    OnChangeHP(m_CurrentHp, value, CharacterInformation.hp);
                }
            }

            m_CurrentHp = value;
        }
    }

    public delegate void DelegateHPChanged(Int32 _old, Int32 _new, Int32 _max);
    public DelegateHPChanged OnChangeHP;

    public LDHandler.Unit Unit
    {
        get { return m_Unit; }
    }

    public LDHandler.CharacterInfo CharacterInformation
    {
        get
        {
            return m_Unit.CharacterInformation;
        }
    }

    public bool isLive
    {
        get
        {
            return m_CurrentHp > 0;
        }
    }

    public string FindAniClipName(string _aniType)
    {
        return CharacterInformation.FindAniClipName(_aniType);
    }

    /// <summary>
    /// Adds the SkillPointType table's points for this moment to every skill of the member's
    /// actor; a type with no row adds nothing.
    /// </summary>
    public void AddSkillPointByType(SkillPointType _type)
    {
        _Datatable.SkillPointType data;
        // Without an actor nothing is added, even when the table has a row.
        if (m_MemberActor != null && Datatable.Inst.dtSkillPointType.TryGetValue((int)_type, out data))
        {
            m_MemberActor.AddSkillPoint(data.skillPoint);
        }
    }
}

/*
 * 리퀘스트 데이터
 */
public class ReqObject
{
    private REQ_CMDS m_Cmd;                 //리퀘스트 타입
    private List<NetParam> m_Param = new List<NetParam>();   //파라매터 모음
    /// <summary>
    /// Requests time out after 10 seconds unless SetTimeOut changes it.
    /// </summary>
    private int m_timeOutMiliSec = 10000;


    /// <summary>
    /// Private so that requests start from Create and chain AddParam and SetTimeOut, each of which
    /// returns the same object.
    /// </summary>
    private ReqObject(REQ_CMDS _cmd)
    {
        m_Cmd = _cmd;
    }

    public int timeOutMiliSec
    {
        get { return m_timeOutMiliSec; }
    } 

    public REQ_CMDS Cmd
    {
        get { return m_Cmd; }
    }

    public NetParam[] Param
    {
        // Returns a new array on each call, in the order of AddParam calls, and keeps duplicate
        // keys.
        get { return m_Param.ToArray();}
    }

    public ReqObject AddParam( string _key , object _value)
    {
        m_Param.Add(new NetParam(_key, _value));
        return this;
    }

    public ReqObject SetTimeOut(int _timeOutMiliSec)
    {
        m_timeOutMiliSec = _timeOutMiliSec;
        return this;
    }

    public static ReqObject Create(REQ_CMDS _cmd)
    {
        return new ReqObject(_cmd);
    }
}

public class NetParam
{
    public String m_Key;
    public object m_Value;

    public NetParam( String _key , object _value)
    {
        m_Key = _key;
        m_Value = _value;
    }
}

//받은 데이터의 처리용 클래스
public class RecvData
{
    //분할받는 데이터들의 모음
    public Dictionary<RES_CMDS, object>  m_Datas = new Dictionary<RES_CMDS, object>();

    public IDictionary GetData(RES_CMDS _Paramkey)
    {
        if(m_Datas.ContainsKey(_Paramkey))
        {
            // Returns null both for a missing command and for a payload that is not an
            // IDictionary. GetDataObject returns the raw payload.
            return m_Datas[_Paramkey] as IDictionary;
        }

        return null;
    }
    public object GetDataObject(RES_CMDS _Paramkey)
    {
        if(m_Datas.ContainsKey(_Paramkey))
        {
            return m_Datas[_Paramkey];
        }

        return null;
    }
}
