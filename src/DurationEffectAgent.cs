/*
 * Manages every DurationEffect on one combat actor. ProcessEffect rolls up to three buffs from a
 * SkillEffect and resolves each against any existing effect in the same group by priority. The
 * winners are added as new components. AddEffect and RemoveEffect keep m_Effects, the HP bar's
 * buff icons and the owner's active buff classes in step. Start subscribes UpdateTurn to
 * BattleLogic's turn event so each effect ticks once per turn. OnDestroy unsubscribes and removes
 * all effects. An effect that destroys itself calls OnDestroyEffect, so it is dropped from the
 * list.
 */
using static _Datatable;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(CombatActor))]  
public class DurationEffectAgent : ManageObject<DurationEffectAgent>
{
    #region Members
    CombatActor m_Owner;

    List<DurationEffect> m_Effects = new List<DurationEffect>();
    #endregion

    void Start()
    {
        // RequireComponent ensures a CombatActor is present on this object.
        m_Owner = GetComponent<CombatActor>();

        // If no BattleLogic exists at Start, the agent never subscribes and its effects never
        // tick.
        if (MonoSingle<BattleLogic>.mThis != null)
            MonoSingle<BattleLogic>.mThis.OnDelegateOnTurnAdd += UpdateTurn;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (MonoSingle<BattleLogic>.mThis != null)
            MonoSingle<BattleLogic>.mThis.OnDelegateOnTurnAdd -= UpdateTurn;

        RemoveAll();
    }

    #region Functions
    /// <summary>
    /// Priority rules, with an existing effect in group 5 at priority 2: an incoming priority 1 is
    /// skipped; priority 2 restarts the old effect's turns and parameters but keeps its row and
    /// HP-bar entry; priority 3 replaces it. The method always returns true.
    /// </summary>
    public bool ProcessEffect(LDMember _Creator, SkillEffect _SkillEffect)
    {
        List<BuffList> resists = new List<BuffList>();
        List<BuffList> buffList = GetBuffDataList(m_Owner, _SkillEffect, ref resists);

        {
            List<BuffList> newBuffList = new List<BuffList>();
            List<DurationEffect> removeList = new List<DurationEffect>();
            if (buffList.Count > 0)
            {
                foreach (var buff in buffList)
                {
                    DurationEffect fx = FindDurationEffect(buff.group);
                    if (fx != null)
                    {
                        if (fx.BuffData.priority > buff.priority)
                        {
                            continue;
                        }
                        else if (fx.BuffData.priority == buff.priority)
                        {
                            fx.InitDataValue(buff);
                            continue;
                        }
                        else if (fx.BuffData.priority < buff.priority)
                        {
                            newBuffList.Add(buff);
                            removeList.Add(fx);
                        }
                    }
                    else
                    {
                        newBuffList.Add(buff);
                    }
                }

                // Destroy is deferred, so each replaced effect stays in m_Effects until its own
                // OnDestroy calls RemoveEffect. Because it is still present when its replacement
                // is added, a replacement of the same class does not fire OnActiveBuffClass again.
                foreach (var buff in removeList)
                {
                    Destroy(buff);
                }

				removeList.Clear();

                foreach (var buff in newBuffList)
                {
                    // AddEffect does nothing if the owner is dead.
                    AddEffect(_Creator, buff);
                }

            }
        }
        return true;
    }
    #endregion

    #region Handler
    public void RemoveAll()
    {
        // Iterates over a copy, because RemoveEffect changes m_Effects.
        List<DurationEffect> removeList = new List<DurationEffect>(m_Effects);
        foreach (var data in removeList)
        {
            RemoveEffect(data);
        }
    }
    #endregion

    #region Add/Remove/MakeEffect
    /// <summary>
    /// The class check runs before the new effect joins the list. This way OnActiveBuffClass fires
    /// only for the first effect of a class.
    /// </summary>
    void AddEffect(LDMember _Creator, BuffList _buffData)
    {
        if (!m_Owner.IsLive) return;

        if (m_Owner.HpBar != null)
        {
            m_Owner.HpBar.AddBuffList(_buffData);
        }

        DurationEffect DurationEffect_ = gameObject.AddComponent<DurationEffect>();
        DurationEffect_.Agent = this;
        // The new component's row is still null, so this assignment triggers InitDataValue.
        DurationEffect_.BuffData = _buffData;
        DurationEffect_.Creator = _Creator;
        DurationEffect_.Owner = m_Owner;

        if (!IsContainBuffClass(DurationEffect_.buffClass))
        {
            m_Owner.OnActiveBuffClass(DurationEffect_.buffClass);
        }
        m_Effects.Add(DurationEffect_);
    }

    /// <summary>
    /// The effect is removed from the list before the class check. So OnDeActiveBuffClass fires
    /// only when the last effect of that class leaves. The following Destroy calls back here
    /// through OnDestroyEffect. By then Contains is false, so the second call does nothing.
    /// </summary>
    public void RemoveEffect(DurationEffect _effect)
    {
        if (m_Effects.Contains(_effect))
        {
            m_Effects.Remove(_effect);
            if (m_Owner.HpBar != null)
            {
                m_Owner.HpBar.RemoveBuffList(_effect.BuffData);
            }

            if (!IsContainBuffClass(_effect.buffClass))
            {
                m_Owner.OnDeActiveBuffClass(_effect.buffClass);
            }

            Destroy(_effect);
        }
    }

    public void OnDestroyEffect(DurationEffect _effect)
    {
        RemoveEffect(_effect);
    }
    #endregion

    #region Getter
    /// <summary>
    /// Returns true if any effect matches any of the given classes. With no arguments it returns
    /// false.
    /// </summary>
    public bool IsContainBuffClass(params BuffClass[] _class)
    {
        List<BuffClass> classes = new List<BuffClass>(_class);
        DurationEffect effect = m_Effects.Find(
            delegate(DurationEffect _effect)
       {
           return classes.Contains(_effect.buffClass);
       });
        return effect != null;
    }

    public List<DurationEffect> GetEffectsByBuffClass(params BuffClass[] _class)
    {
        List<BuffClass> classes = new List<BuffClass>(_class);
        List<DurationEffect> list = m_Effects.FindAll(
            delegate(DurationEffect _effect)
       {
           return classes.Contains(_effect.buffClass);
       });
        return list;
    }

    /// <summary>
    /// Id 0 means no buff. Slot 1 is only tried when slot 0 is set, and slot 2 only when slot 1 is
    /// set. Each resisted roll shows a resist text and clears the list, so an empty list passed in
    /// is empty again on return.
    /// </summary>
    public static List<BuffList> GetBuffDataList(CombatActor _Target, SkillEffect _SkillEffect, ref List<BuffList> _resistList)
    {
        List<BuffList> _list = new List<BuffList>();
        BuffList data = null;
        if (_SkillEffect.buffId_0 != 0)
        {
            data = Datatable.Inst.dtBuffList[_SkillEffect.buffId_0];
            if (IsSucess(_Target, data, (float)_SkillEffect.prob_0, ref _resistList))
            {
                _list.Add(data);
            }
            else if(_resistList.Count > 0)
            {
                _Target.OnDamageText(DamageTextType.resist);
                _resistList.Clear();
            }

            if (_SkillEffect.buffId_1 != 0)
            {
                data = Datatable.Inst.dtBuffList[_SkillEffect.buffId_1];
                if (IsSucess(_Target, data, (float)_SkillEffect.prob_1, ref _resistList))
                {
                    _list.Add(data);
                }
                else if(_resistList.Count > 0)
                {
                    _Target.OnDamageText(DamageTextType.resist);
                    _resistList.Clear();
                }

                if (_SkillEffect.buffId_2 != 0)
                {
                    data = Datatable.Inst.dtBuffList[_SkillEffect.buffId_2];
                    if (IsSucess(_Target, data, (float)_SkillEffect.prob_2, ref _resistList))
                    {
                        _list.Add(data);
                    }
                    else if(_resistList.Count > 0)
                    {
                        _Target.OnDamageText(DamageTextType.resist);
                        _resistList.Clear();
                    }
                }
            }
        }
        return _list;
    }

    /// <summary>
    /// The chance is skill probability × (1 − target resist). For example, 0.8 × (1 − 0.25) = 0.6.
    /// A roll of 0.5 succeeds. A roll of 0.7 fails but lies within 0.8, so it counts as resisted. A
    /// roll of 0.9 is a plain miss. An unlisted resist type leaves the resist at 0.
    /// </summary>
    public static bool IsSucess(CombatActor _target, BuffList _data, float _probOfSkillEffect, ref List<BuffList> _resistList)
    {
        float targetResistRate = 0.0f;
        switch ((ResistType)_data.resistType)
        {
            case ResistType.resistDmg:
                targetResistRate = (float)_target.m_MemberData.CharacterInformation.resistDmg;
                break;
            case ResistType.resistNormal:
                targetResistRate = (float)_target.m_MemberData.CharacterInformation.resistNormal;
                break;
            case ResistType.resistSpecial:
                targetResistRate = (float)_target.m_MemberData.CharacterInformation.resistSpecial;
                break;
        }

        float resultRate = _probOfSkillEffect * (1.0f - targetResistRate);
        float random = UnityEngine.Random.Range(0.0f, 1.0f);

        if (random <= resultRate)
        {
            return true;
        }
        else if( random <= _probOfSkillEffect )
        {
            _resistList.Add(_data);
        }
        return false;
    }

    /// <summary>
    /// Returns the first effect whose row has the given group, or null if none does.
    /// </summary>
    public DurationEffect FindDurationEffect(int _groupNumber)
    {
        DurationEffect data = m_Effects.Find(
            delegate(DurationEffect _effect)
            {
                return _effect.BuffData.group == _groupNumber;
            });
        return data;
    }
    #endregion

    #region Callback
    void UpdateTurn()
    {
        // Destruction of finished effects is deferred, so m_Effects does not change while this
        // loop runs.
        m_Effects.ForEach((_DurationEffect) =>{ _DurationEffect.UpdateTurnExecute(); } );
    }
    #endregion
}
