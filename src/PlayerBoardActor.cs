using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's leader on the board, and the friend thrown onto it. A monster that walks onto
/// the player starts that monster's battle.
/// </summary>
public class PlayerBoardActor : PropActor
{
    public bool isSliding;

    public override Coroutine InvokeSlide()
    {
        return StartCoroutine(SlideRoutine());
    }

    IEnumerator SlideRoutine()
    {
        isSliding = true;
        yield return base.InvokeSlide();
        isSliding = false;
    }

    public Coroutine InvokeSlip()
    {
        return MonoSingle<BoardLogic>.mThis.Slip(GetPorpProperty());
    }

    /// <summary>
    /// The thrown friend flies along the path, checking each tile as it lands.
    /// </summary>
    public Coroutine MoveFriend(List<Point> _path, Func<int, IPropObject, List<Point>, Coroutine> _stepAction)
    {
        return MoveObject(_path, _stepAction);
    }

    public void RenderEnable(bool _enable)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            r.enabled = _enable;
        }
    }

    /// <summary>
    /// A shield (from a card) takes the next dungeon damage whole.
    /// </summary>
    public bool IsShield()
    {
        return GetPorpProperty().Condition.IsFlag(PropCondition.shield);
    }

    public void SetShield(bool _on)
    {
        GetPorpProperty().Condition.SetFlag(PropCondition.shield, _on ? 1 : 0);
    }

    public override Coroutine Collide(PropProperty _target, Action _endCollBack)
    {
        if (_target.eventType == DgEvent.battle || _target.eventType == DgEvent.boss)
        {
            return StartCoroutine(EnterBattleRoutine(_target));
        }
        return null;
    }
}
