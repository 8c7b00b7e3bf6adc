/*
 * Keeps the battle's shared state: the player side in MemberList, the enemy side in m_EnemyList,
 * and the state, result and auto flags, all behind one lazily created instance reached through
 * inst. InCreaseActionPower raises each unit's action power by its attack speed, and findFastest
 * returns the live, unstunned unit holding the most. FindSkillTarget picks a primary target for a
 * skill, and GetTargetList widens it into every unit the skill's area covers. Both sides are read
 * as six-slot formations by index, in two groups of three (slots 0–2 and 3–5).
 */
using System;
using System.Collections.Generic;
using static _Datatable;
using UnityEngine;

public class BattleManager
{
    /// <summary>
    /// Enemy side. A unit's index here is its formation slot, which the area offsets in
    /// GetTargetList and the columns in FindEnemyTarget depend on.
    /// </summary>
    public List<LDMember> m_EnemyList = new List<LDMember>();
    public bool battleSpeed;
    private bool m_AutoMode;
    /// <summary>
    /// Created on the first read of inst and never cleared in this class.
    /// </summary>
    private static BattleManager _inst;
    private BATTLE_STATE m_BattleState;

    private List<List<int>> m_EnemyTargetOrderList = new List<List<int>>
    {
        new List<int> { 0, 1, 3, 2, 4, 5 },
        new List<int> { 1, 0, 2, 4, 3, 5 },
        new List<int> { 2, 1, 5, 0, 4, 3 }
    };

    /// <summary>
    /// Public, so it is assigned from outside; IsWin, IsLose and IsGiveup only compare it.
    /// </summary>
    public BattleLogic.BATTLE_RESULT m_BattleResult;
    private PropProperty m_BattlePropProperty;
    /// <summary>
    /// Backing list for MemberList. findFastest, FindAllyTarget, FindEnemyTarget and
    /// InCreaseActionPower read this field directly, so MemberList must have been read or set
    /// before they run.
    /// </summary>
    private List<LDMember> m_MemberList;

    public bool AutoMode
    {
        get { return m_AutoMode; }
        set { m_AutoMode = value; }
    }

    public static BattleManager inst
    {
        get
        {
            // Built on first access; every later read returns the same object.
            if (_inst == null)
            {
                _inst = new BattleManager();
            }

            return _inst;
        }
    }

    public BATTLE_STATE BattleState
    {
        get { return m_BattleState; }
        set { m_BattleState = value; }
    }

    public PropProperty BattlePropProperty
    {
        get { return m_BattlePropProperty; }
        set { m_BattlePropProperty = value; }
    }

    public List<LDMember> MemberList
    {
        get
        {
            // Built only while the field is null, so setting MemberList to null makes the next
            // read rebuild it.
            if (m_MemberList == null)
            {
                if (BoardManager.inst.memberList != null)
                {
                    // The copy constructor makes a new list holding the same LDMember objects.
                    // Changes to this list's membership don't touch BoardManager's list, but
                    // changes to the units themselves are shared.
                    m_MemberList = new List<LDMember>(BoardManager.inst.memberList);
                }
                else if (null != BattleLogic.mThis)
                {
                    // With a running BattleLogic, its pvp flag is passed to MakeMemberList.
                    m_MemberList = LDHandler.Inst.MakeMemberList(LDHandler.Inst.m_PlayUser, true, BattleLogic.mThis.isPvpBattle());
                }
                else
                {
                    // With neither a board list nor a BattleLogic, the list is built as non-pvp.
                    m_MemberList = LDHandler.Inst.MakeMemberList(LDHandler.Inst.m_PlayUser, true, false);
                }
            }

            return m_MemberList;
        }

        set { m_MemberList = value; }
    }

    /// <summary>
    /// Returns every unit a skill hits. The target type picks the source side relative to the
    /// attacker, index finds the target's slot in that side, and the area decides which
    /// neighbouring slots join. Each candidate then passes a liveness filter before it is added.
    /// </summary>
    public List<LDMember> GetTargetList(SkillTarget _targetType, LDMember _attacker, LDMember _target, SkillArea _area)
    {
        var index = -1;
        var result = new List<LDMember>();
        var source = new List<LDMember>();
        // When set, the filters below let both dead and live units through, since a dead unit
        // passes the first test and a live one the second. Without it, only live units pass.
        var deadargetField = _targetType == SkillTarget.deadally;
        // Ally-side types draw from the attacker's own side: the enemy list for an enemy attacker,
        // MemberList otherwise.
        if (_targetType == SkillTarget.ally ||
            _targetType == SkillTarget.deadally ||
            _targetType == SkillTarget.self)
        {
            if (_attacker.IsEnemy)
            {
                source.AddRange(m_EnemyList);
            }
            else
            {
                source.AddRange(MemberList);
            }

            // -1 when _target is not in this side, which sends the line area to slots 0–2.
            index = source.FindIndex(member => member == _target);
        }
        else if (_targetType == SkillTarget.enemy)
        {
            if (_attacker.IsEnemy)
            {
                source.AddRange(MemberList);
            }
            else
            {
                source.AddRange(m_EnemyList);
            }

            index = source.FindIndex(member => member == _target);
        }
        else if (_targetType == SkillTarget.all)
        {
            _area = SkillArea.all;
            source.AddRange(MemberList);
            source.AddRange(m_EnemyList);
        }

        // Target types outside the three branches above leave source empty and index -1, so only
        // the cases that read _target itself can return a unit.
        switch (_area)
        {
            case SkillArea.all:
            {
                // Null slots are skipped; every other unit that passes the liveness filter is
                // returned in source order.
                foreach (var unit in source)
                {
                    if (unit == null)
                    {
                        continue;
                    }

                    if (deadargetField && !unit.isLive)
                    {
                        result.Add(unit);
                    }
                    else if (unit.isLive)
                    {
                        result.Add(unit);
                    }
                }
            }
                break;
            case SkillArea.alone:
            {
                // Alone covers only the primary target.
                if (deadargetField && !_target.isLive)
                {
                    result.Add(_target);
                }
                else if (_target.isLive)
                {
                    result.Add(_target);
                }
            }
                break;
            // Cross covers the target and slots ±1 and ±3, added in the order target, left, top,
            // right, bottom.
            case SkillArea.cross:
            {
                if (deadargetField && !_target.isLive)
                {
                    result.Add(_target);
                }
                else if (_target.isLive)
                {
                    result.Add(_target);
                }

                // Example: target at slot 4 gives left 3, right 5, top 1 and bottom 7. Any
                // neighbour GetAtSafe gives as null is skipped by the checks below.
                var leftTarget = source.GetAtSafe(index - 1);
                var rightTarget = source.GetAtSafe(index + 1);
                var topTarget = source.GetAtSafe(index - 3);
                var bottomTarget = source.GetAtSafe(index + 3);
                if (leftTarget != null)
                {
                    if (deadargetField && !leftTarget.isLive)
                    {
                        result.Add(leftTarget);
                    }
                    else if (leftTarget.isLive)
                    {
                        result.Add(leftTarget);
                    }
                }

                if (topTarget != null)
                {
                    if (deadargetField && !topTarget.isLive)
                    {
                        result.Add(topTarget);
                    }
                    else if (topTarget.isLive)
                    {
                        result.Add(topTarget);
                    }
                }

                if (rightTarget != null)
                {
                    if (deadargetField && !rightTarget.isLive)
                    {
                        result.Add(rightTarget);
                    }
                    else if (rightTarget.isLive)
                    {
                        result.Add(rightTarget);
                    }
                }

                if (bottomTarget != null)
                {
                    if (deadargetField && !bottomTarget.isLive)
                    {
                        result.Add(bottomTarget);
                    }
                    else if (bottomTarget.isLive)
                    {
                        result.Add(bottomTarget);
                    }
                }
            }
                break;
            // Line covers the whole group holding the target: slots 3–5 when index is above 2,
            // else slots 0–2. Example: index 4 gives slots 3, 4 and 5, and the target is reached
            // only through the loop.
            case SkillArea.line:
            {
                if (index > 2)
                {
                    for (var i = 3; i < 6; i++)
                    {
                        var unit = source[i];
                        if (unit == null)
                        {
                            continue;
                        }

                        if (deadargetField && !unit.isLive)
                        {
                            result.Add(unit);
                        }
                        else if (unit.isLive)
                        {
                            result.Add(unit);
                        }
                    }
                }
                else
                {
                    for (var i = 0; i < 3; i++)
                    {
                        var unit = source[i];
                        if (unit == null)
                        {
                            continue;
                        }

                        if (deadargetField && !unit.isLive)
                        {
                            result.Add(unit);
                        }
                        else if (unit.isLive)
                        {
                            result.Add(unit);
                        }
                    }
                }
            }
                break;
            // Row covers the target and the slots 3 away, meaning the same position in the other
            // group. Example: index 1 adds slot 4, and slot -2 is not added unless GetAtSafe
            // supplies a unit for it.
            case SkillArea.row:
            {
                if (deadargetField && !_target.isLive)
                {
                    result.Add(_target);
                }
                else if (_target.isLive)
                {
                    result.Add(_target);
                }

                var r1 = source.GetAtSafe(index + 3);
                var r2 = source.GetAtSafe(index - 3);
                if (r1 != null)
                {
                    if (deadargetField && !r1.isLive)
                    {
                        result.Add(r1);
                    }
                    else if (r1.isLive)
                    {
                        result.Add(r1);
                    }
                }

                if (r2 != null)
                {
                    if (deadargetField && !r2.isLive)
                    {
                        result.Add(r2);
                    }
                    else if (r2.isLive)
                    {
                        result.Add(r2);
                    }
                }
            }
                break;
            // Xcross covers the target and the slots ±2 and ±4. Example: index 2 reaches slots 0
            // and 4 through ±2, and also tries 6 and -2.
            case SkillArea.xcross:
            {
                if (deadargetField && !_target.isLive)
                {
                    result.Add(_target);
                }
                else if (_target.isLive)
                {
                    result.Add(_target);
                }

                var leftTarget = source.GetAtSafe(index - 4);
                var rightTarget = source.GetAtSafe(index + 4);
                var topTarget = source.GetAtSafe(index - 2);
                var bottomTarget = source.GetAtSafe(index + 2);
                if (leftTarget != null)
                {
                    if (deadargetField && !leftTarget.isLive)
                    {
                        result.Add(leftTarget);
                    }
                    else if (leftTarget.isLive)
                    {
                        result.Add(leftTarget);
                    }
                }

                if (topTarget != null)
                {
                    if (deadargetField && !topTarget.isLive)
                    {
                        result.Add(topTarget);
                    }
                    else if (topTarget.isLive)
                    {
                        result.Add(topTarget);
                    }
                }

                if (rightTarget != null)
                {
                    if (deadargetField && !rightTarget.isLive)
                    {
                        result.Add(rightTarget);
                    }
                    else if (rightTarget.isLive)
                    {
                        result.Add(rightTarget);
                    }
                }

                if (bottomTarget != null)
                {
                    if (deadargetField && !bottomTarget.isLive)
                    {
                        result.Add(bottomTarget);
                    }
                    else if (bottomTarget.isLive)
                    {
                        result.Add(bottomTarget);
                    }
                }
            }
                break;
            // Any other area covers only the primary target.
            default:
            {
                if (deadargetField && !_target.isLive)
                {
                    result.Add(_target);
                }
                else if (_target.isLive)
                {
                    result.Add(_target);
                }
            }
                break;
        }

        return result;
    }

    public bool IsWin()
    {
        return m_BattleResult == BattleLogic.BATTLE_RESULT.BattleWin;
    }

    public bool IsLose()
    {
        return m_BattleResult == BattleLogic.BATTLE_RESULT.BattleLose;
    }

    public bool IsGiveup()
    {
        return m_BattleResult == BattleLogic.BATTLE_RESULT.BattleGiveUp;
    }

    /// <summary>
    /// 행동력이 가장 큰 유닛을 찾는다.
    /// </summary>
    /// <returns>행동력이 가장 큰 유닛.</returns>
    public LDMember findFastest()
    {
        // The enemy scan starts from the best member found, so it only replaces that member with a
        // strictly faster enemy. Ties therefore go to members, and within a side to the earlier
        // slot. Returns null when every unit is null, dead or stunned.
        LDMember result = null;
        result = findFastest(result, ref m_MemberList);
        result = findFastest(result, ref m_EnemyList);

        return result;
    }

    /// <summary>
    /// 행동력이 가장 큰 유닛을 찾는다.
    /// </summary>
    /// <returns>행동력이 가장 큰 유닛.</returns>
    private LDMember findFastest(LDMember tempUnit, ref List<LDMember> _memberlist)
    {
        // Carries tempUnit forward and returns the best unit so far, which may still be the one
        // passed in.
        for (var i = 0; i < _memberlist.Count; i++)
        {
            if (_memberlist[i] == null)
            {
                continue;
            }

            if (_memberlist[i].isLive == false)
            {
                continue;
            }

            // The first live, unstunned unit seeds the comparison; a stunned unit can never seed
            // or win.
            if (tempUnit == null && !_memberlist[i].m_MemberActor.IsContainBuffClass(BuffClass.stun))
            {
                tempUnit = _memberlist[i];
            }

            if (tempUnit != null)
            {
                // The strict less-than keeps the earlier unit on equal power. Example: powers 120,
                // 150, 150 select the unit with the first 150.
                if (!_memberlist[i].m_MemberActor.IsContainBuffClass(BuffClass.stun) &&
                    tempUnit.currentActioningPower < _memberlist[i].currentActioningPower)
                {
                    tempUnit = _memberlist[i];
                }
            }
        }

        return tempUnit;
    }

    public LDMember FindSkillTarget(SimulationSkill _SimulSkill, LDMember _actionUnit)
    {
        LDMember resultUnit = null;
        var targetType = (SkillTarget)_SimulSkill.SkillData.target;
        switch (targetType)
        {
            // For all, GetTargetList ignores the target and takes every unit, so the actor only
            // fills the slot.
            case SkillTarget.all:
            case SkillTarget.self:
                resultUnit = _actionUnit;
                break;
            case SkillTarget.enemy:
                // The skill's move field is read as a SkillRange, which FindEnemyTarget uses to
                // choose between the front and back slot.
                resultUnit = FindEnemyTarget(_actionUnit, (SkillRange)_SimulSkill.SkillData.move);
                break;
            case SkillTarget.deadally:
            case SkillTarget.ally:
                // Only the first action event decides whether this is a heal or revive. An empty id
                // list leaves the result null.
                var nActionIndex = 1; // Me
                // Action event ids are stored as comma-separated text; only the first parsed id is
                // read below.
                var actionList = _SimulSkill.SkillData.actionEventIds.GetInts(',');
                if (actionList != null && actionList.Count > nActionIndex - 1)
                {
                    var actionEventId = actionList[nActionIndex - 1];
                    var skillAction = Datatable.Inst.dtSkillActionEvent[actionEventId];
                    var skillEffect = Datatable.Inst.dtSkillEffect[skillAction.skillEffectId];
                    // Deadally looks only among the dead. Heal mode is on when the first event's
                    // effect is heal or resurrection.
                    resultUnit = FindAllyTarget(_actionUnit, SkillTarget.deadally == targetType,
                        (int)SkillEffectType.heal == skillEffect.effectType || (int)SkillEffectType.ressurection == skillEffect.effectType);
                }
                break;
        }

        return resultUnit;
    }

    /// <summary>
    /// 아군  찾기.
    /// </summary>
    private LDMember FindAllyTarget(LDMember _actionUnit, bool _dead, bool _HealTarget)
    {
        // The actor's own side: enemies for an enemy actor, otherwise the members.
        var memberList = new List<LDMember>();
        if (_actionUnit.IsEnemy)
        {
            memberList = m_EnemyList;
        }
        else
        {
            memberList = m_MemberList;
        }

        // isLive == !_dead keeps only living units for ally and only dead ones for deadally. In
        // heal mode a living unit must also meet IsHealTargetHPRate, while dead ones pass. FindAll
        // returns a new list, so the Sort below does not reorder the side lists.
        memberList = memberList.FindAll((LDMember member) =>
        {
            return member != null && member.isLive == !_dead &&
                   (!_HealTarget || !member.isLive || member.IsHealTargetHPRate);
        });
        if (memberList.Count > 0)
        {
            if (_HealTarget)
            {
                // Ascending CurrentHp, so the lowest HP wins. Example: HP 120, 40 and 75 select
                // the unit at 40.
                memberList.Sort((lhs, rhs) => { return (lhs.CurrentHp.CompareTo(rhs.CurrentHp)); });
                return memberList[0];
            }

            // A non-heal pick is uniform over the filtered units; the integer Random.Range
            // excludes its upper bound, giving 0 to Count-1.
            var nTargetIndex = UnityEngine.Random.Range(0, memberList.Count);
            return memberList[nTargetIndex];
        }

        return null;
    }

    /// <summary>
    /// Here attackerList is the opposing side, the list the target is drawn from, and defenderList
    /// is the actor's own side.
    /// </summary>
    private LDMember FindEnemyTarget(LDMember _actionUnit, SkillRange _range)
    {
        LDMember result = null;
        List<LDMember> attackerList = null;
        List<LDMember> defenderList = null;

        if (_actionUnit.IsEnemy)
        {
            attackerList = m_MemberList;
            defenderList = m_EnemyList;
        }
        else
        {
            attackerList = m_EnemyList;
            defenderList = m_MemberList;
        }

        // The actor's slot in its own side. selfIndex % 3 picks its column, so the actor first
        // looks straight across.
        var selfIndex =
            defenderList.FindIndex(obj => obj != null && _actionUnit == obj);
        try
        {
            // Three columns, each listing its front slot then its back slot.
            var defenderTargetOrderList = new List<List<int>>()
            {
                // 타인 우선순위
                new List<int>() { 0, 3 },
                new List<int>() { 1, 4 },
                new List<int>() { 2, 5 }
            };

            // The actor's own column is tried first and removed from the fallbacks. Example:
            // selfIndex 4 gives column 1, so slots 1 and 4.
            var targetIndexList = defenderTargetOrderList[selfIndex % 3];
            defenderTargetOrderList.RemoveAt(selfIndex % 3);
            var targetIndex = 0; // 맨 앞에 놈 칠것인지, 뒷놈 칠 것인지 정한다.
            // Range skills start at the back slot half the time; all others always start at the
            // front.
            if (_range == SkillRange.range)
            {
                if (UnityEngine.Random.value > 0.5f)
                {
                    targetIndex = targetIndexList.Count - 1;
                }
                else
                {
                    targetIndex = 0;
                }
            }
            else
            {
                targetIndex = 0;
            }

            // Each empty or dead slot is removed, and the next try takes the last slot left.
            // Example: a range skill picks back slot 4, finds it dead, and falls back to front
            // slot 1.
            while (targetIndexList.Count > 0 && result == null)
            {
                // 해당되는 줄에 적이있는지.
                var member = attackerList[targetIndexList[targetIndex]];
                if (member != null && member.isLive)
                {
                    result = member;
                    break;
                }

                targetIndexList.RemoveAt(targetIndex);
                targetIndex = targetIndexList.Count - 1;
            }

            // If the own column is empty, the other columns are tried in random order with the
            // same front or back choice.
            if (result == null)
            {
                while (defenderTargetOrderList.Count > 0 && result == null)
                {
                    var randIndex = UnityEngine.Random.Range(0, defenderTargetOrderList.Count);
                    targetIndexList = defenderTargetOrderList[randIndex];
                    defenderTargetOrderList.RemoveAt(randIndex);
                    if (_range == SkillRange.range)
                    {
                        if (UnityEngine.Random.value > 0.5f)
                        {
                            targetIndex = targetIndexList.Count - 1;
                        }
                        else
                        {
                            targetIndex = 0;
                        }
                    }
                    else
                    {
                        targetIndex = 0;
                    }

                    while (targetIndexList.Count > 0 && result == null)
                    {
                        var member = attackerList[targetIndexList[targetIndex]];
                        if (member != null && member.isLive)
                        {
                            result = member;
                            break;
                        }

                        targetIndexList.RemoveAt(targetIndex);
                        targetIndex = targetIndexList.Count - 1;
                    }
                }
            }
        }
        catch (ArgumentOutOfRangeException ex)
        {
            Debug.LogException(ex);
        }

        return result;
    }


    /// <summary>
    /// 유닛들 액션파워 증가
    /// </summary>
    public void InCreaseActionPower()
    {
        for (var i = 0; i < m_MemberList.Count; i++)
        {
            if (null == m_MemberList[i])
            {
                continue;
            }

            var unit = m_MemberList[i];
            var col = unit.m_MemberActor;
            if (!col.IsContainBuffClass(BuffClass.stun))
            {
                unit.currentActioningPower += unit.CharacterInformation.attackSpeed;
            }
        }

        for (var i = 0; i < m_EnemyList.Count; i++)
        {
            if (null == m_EnemyList[i])
            {
                continue;
            }

            var unit = m_EnemyList[i];
            var col = unit.m_MemberActor;
            if (!col.IsContainBuffClass(BuffClass.stun))
            {
                unit.currentActioningPower += unit.CharacterInformation.attackSpeed;
            }
        }
    }

    public string getReward(int index)
    {
        return string.Empty;
    }
}
