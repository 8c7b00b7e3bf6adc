using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character standing on the board as a prop: the player, a friend or a monster. It sits on the
/// tile of its PropProperty and walks a path of points tile by tile.
/// </summary>
public class PropActor : SpineActor, IPropObject
{
    /// <summary>
    /// Seconds for one tile.
    /// </summary>
    const float StepTime = 0.3f;

    public delegate void DelegateActorValue(SpineActor _actor, int _value);
    public DelegateActorValue OnDamageText;
    public DelegateActorValue OnHealText;

    static List<PropActor> m_Actors = new List<PropActor>();

    PropProperty m_PorpProperty;
    Action<PropState> onStateChange;
    bool m_IsStop;
    bool m_IsPause;

    public LDHandler.CharacterInfo CharactorInfo;

    /// <summary>
    /// Set once the actor's arrival tile has been checked after the board was built.
    /// </summary>
    public bool FirstCollChecked;

    protected override void Awake()
    {
        base.Awake();
        m_Actors.Add(this);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        m_Actors.Remove(this);
    }

    /// <summary>
    /// Half hides every actor, e.g. while the board is dragged.
    /// </summary>
    public static void PropActorsHideMode(float _time)
    {
        SetActorsAlpha(m_Actors, 0.5f, _time);
    }

    public static void PropActorsReleaseHalfHideMode(float _time)
    {
        SetActorsAlpha(m_Actors, 1f, _time);
    }

    protected static void SetActorsAlpha<T>(List<T> _actors, float _alpha, float _time) where T : PropActor
    {
        foreach (T actor in _actors)
        {
            Spine.Skeleton skeleton = actor.CurrnetSnapShot.SkelAni.skeleton;
            LeanTween.value(actor.gameObject, skeleton.A, _alpha, _time).setOnUpdate((float a) => { skeleton.A = a; });
        }
    }

    public void PlayAction(string _aniType, bool _loop)
    {
        PlayAni(CharactorInfo.FindAniClipName(_aniType), _loop);
    }

    public void DoDamageText(int _value)
    {
        if (OnDamageText != null) OnDamageText(this, _value);
    }

    public void DoHealText(int _value)
    {
        if (OnHealText != null) OnHealText(this, _value);
    }

    #region IPropObject
    public PropProperty GetPorpProperty()
    {
        return m_PorpProperty;
    }

    public virtual void SetPropData(PropProperty _data)
    {
        m_PorpProperty = _data;
        m_PorpProperty.propObject = this;
        InitWithData();
    }

    public Vector3 GetPosition(int gridX, int gridY)
    {
        return TileObject.GetTile3DPos(gridX, gridY);
    }

    /// <summary>
    /// Places the actor on its tile, in the layer that holds the tiles and props.
    /// </summary>
    public void InitWithData()
    {
        m_Trans.localPosition = GetPosition(m_PorpProperty.x, m_PorpProperty.y);
    }

    public virtual Coroutine Collide(PropProperty _target, Action _endCollBack)
    {
        return null;
    }

    public virtual Coroutine CollideActionFriend(PropActor friend, Action _endCollBack)
    {
        return null;
    }

    public void RemoveObject()
    {
        ChangeState(PropState.DISAPPEAR);
    }

    public virtual Coroutine UpdateTurn()
    {
        return null;
    }

    public virtual bool IsMoveable()
    {
        return false;
    }

    public virtual void Stun()
    {
    }

    public virtual void SpeedUp()
    {
    }

    public void SetStateChageCallBack(Action<PropState> _callback)
    {
        onStateChange = _callback;
    }

    public void ChangeState(PropState state, bool ForceSet = false)
    {
        m_PorpProperty.state = state;
        if (onStateChange != null)
            onStateChange(state);

        if (state == PropState.DISAPPEAR)
        {
            MonoSingle<BoardLogic>.mThis.DestroyProp(m_PorpProperty);
        }
    }

    public virtual Coroutine InvokeSlide()
    {
        return MonoSingle<BoardLogic>.mThis.Slide(m_PorpProperty);
    }

    public Transform GetTransform()
    {
        return m_Trans;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public TileObject GetCurrentTile()
    {
        return MonoSingle<BoardLogic>.mThis.FindTileObject(m_PorpProperty.x, m_PorpProperty.y);
    }
    #endregion

    #region Move
    /// <summary>
    /// Walks from _path[0] along the rest of the points. After each tile the prop's x, y are that
    /// tile's and _stepAction runs with the step index (1 for the first tile); SetStop ends the
    /// walk after the current step. A move always ends stopped, so a move started inside a step
    /// (a slide) also ends the walk it interrupted.
    /// </summary>
    public Coroutine MoveObject(List<Point> _path, Func<int, IPropObject, List<Point>, Coroutine> _stepAction)
    {
        return StartCoroutine(MoveObjectRoutine(_path, _stepAction));
    }

    IEnumerator MoveObjectRoutine(List<Point> _path, Func<int, IPropObject, List<Point>, Coroutine> _stepAction)
    {
        m_IsStop = false;
        PlayAction(Strings.AniType.walk, true);

        for (int i = 1; i < _path.Count && !m_IsStop; i++)
        {
            Point next = _path[i];
            LookTo(next);

            Vector3 from = m_Trans.localPosition;
            Vector3 to = GetPosition(next.x, next.y);
            for (float t = 0f; t < StepTime; )
            {
                if (!m_IsPause) t += Time.deltaTime;
                m_Trans.localPosition = Vector3.Lerp(from, to, t / StepTime);
                yield return null;
            }

            m_PorpProperty.x = next.x;
            m_PorpProperty.y = next.y;

            // The tile stepped on bounces, where the board's tiles are shown.
            TileObject tile = MonoSingle<BoardLogic>.mThis != null ? GetCurrentTile() : null;
            if (tile != null) tile.OnStepOn();

            if (_stepAction != null)
                yield return _stepAction(i, this, _path);
        }

        m_IsStop = true;
        PlayAction(Strings.AniType.stand, true);
    }

    void LookTo(Point _next)
    {
        int dx = _next.x - m_PorpProperty.x;
        int dy = _next.y - m_PorpProperty.y;
        if (dx > 0) LookDirection = Direction.Right;
        else if (dx < 0) LookDirection = Direction.Left;
        else if (dy > 0) LookDirection = Direction.Down;
        else if (dy < 0) LookDirection = Direction.Up;
    }

    public void SetStop()
    {
        m_IsStop = true;
    }

    public void MovePause()
    {
        m_IsPause = true;
    }

    public void MoveResume()
    {
        m_IsPause = false;
    }
    #endregion

    /// <summary>
    /// Hands the board over to the battle of _battleProp; the board scene is left, so this never
    /// ends.
    /// </summary>
    protected IEnumerator EnterBattleRoutine(PropProperty _battleProp)
    {
        MonoSingle<BoardLogic>.mThis.EnterBattle(_battleProp);
        while (true)
            yield return null;
    }
}
