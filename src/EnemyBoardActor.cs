using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A monster or the dungeon keeper on the board. It holds the tile it stands on (BoardManager's
/// reserve), moves on the enemy turn unless stunned, and the player walking onto a monster
/// starts its battle.
/// </summary>
public class EnemyBoardActor : PropActor
{
    public int m_MonsterCharacterID;

    static List<EnemyBoardActor> m_Enemies = new List<EnemyBoardActor>();

    bool m_Stunned;

    protected override void Awake()
    {
        base.Awake();
        m_Enemies.Add(this);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        m_Enemies.Remove(this);
    }

    /// <summary>
    /// Half hides the monsters, e.g. while the player picks a tile.
    /// </summary>
    public static void EnemyActorsHideMode(float _time)
    {
        SetActorsAlpha(m_Enemies, 0.5f, _time);
    }

    public static void EnemyActorsReleaseHideMode(float _time)
    {
        SetActorsAlpha(m_Enemies, 1f, _time);
    }

    public override void SetPropData(PropProperty _data)
    {
        base.SetPropData(_data);
        BoardManager.inst.SetReservePoint(_data.x, _data.y, this);
    }

    public override bool IsMoveable()
    {
        PropProperty prop = GetPorpProperty();
        return !m_Stunned && gameObject.activeSelf && prop.state == PropState.IDLE && prop.moveCount > 0;
    }

    /// <summary>
    /// A stun costs the monster its next enemy turn.
    /// </summary>
    public override void Stun()
    {
        GetPorpProperty().Condition.SetFlag(PropCondition.stun, 1, false);
    }

    /// <summary>
    /// Runs at the start of each enemy turn: a stunned monster spends one stun and stays put.
    /// </summary>
    public override Coroutine UpdateTurn()
    {
        PropProperty prop = GetPorpProperty();
        int stun = prop.Condition.GetFlagCount(PropCondition.stun);
        m_Stunned = stun > 0;
        if (m_Stunned)
        {
            prop.Condition.SetFlag(PropCondition.stun, stun - 1);
        }
        return null;
    }

    public override Coroutine Collide(PropProperty _target, Action _endCollBack)
    {
        DgEvent type = GetPorpProperty().eventType;
        if (_target.eventType == DgEvent.player && (type == DgEvent.battle || type == DgEvent.boss))
        {
            return StartCoroutine(EnterBattleRoutine(GetPorpProperty()));
        }
        return null;
    }

    /// <summary>
    /// The thrown friend bumps the monster: the friend stops and the monster is stunned.
    /// </summary>
    public override Coroutine CollideActionFriend(PropActor friend, Action _endCollBack)
    {
        friend.SetStop();
        Stun();
        return null;
    }
}
