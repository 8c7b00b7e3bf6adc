/*
 * Drives a board prop placed on a grid tile: it holds the prop's data record, keeps the record's
 * state and a Unity Animator in step, and reacts when an actor or a friend actor runs into it.
 * SetPropData binds the record, sets the first state and parents the object to its tile.
 * CollideRoutine and CollideActionFriendRoutine then pick a reaction by event type: they call the
 * board managers, play pickup flights and use up a use through PropExecute. State changes go
 * through ChangeState, which writes the record, tells one subscriber and moves the Animator either
 * by bool parameters or by an instant cross-fade. Animator callbacks arrive through
 * OnStateLoopUpdate and OnStateExit, which run queued once-only actions keyed by the state path
 * hashes computed in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class DefaultPropObject : GObject, IPropObject
{

    /// <summary>
    /// These names serve both as Animator state names for CrossFade and IsName and, with the layer
    /// prefix, as the source of the full-path hashes, so they must match the controller's state
    /// names exactly.
    /// </summary>
    private const string STATE_DONE     = "done";
    private const string STATE_ACTIVE   = "active";
    private const string STATE_IDLE     = "idle";
    private const string STATE_INACTIVE = "inactive";
    private const string STATE_PREACTIVE= "preactive";
    /// <summary>
    /// The data record this object presents; SetPropData links it back through propObject, and the
    /// collision, turn and state methods read and change its state, ActivateCount and event type,
    /// so it must be set before any of them run.
    /// </summary>
    private PropProperty m_PorpProperty;

    protected SpriteRenderer m_SpriteRenderer;

    protected Animation anim;
    protected Animator animator;
    /// <summary>
    /// Single subscriber for state changes: SetStateChageCallBack replaces it rather than adding to
    /// it, and ChangeState invokes it with the new state after the record is updated.
    /// </summary>
    private Action<PropState> onStateChange;

    /// <summary>
    /// Tile found from the record's grid position in SetPropData; the object is parented to it and,
    /// for some event types, the tile's sprite is hidden.
    /// </summary>
    TileObject m_CurrentTile;

    public DefaultPropObject():base()
    {
    }

    public TileObject GetCurrentTile()
    {
        return this.m_CurrentTile;
    }

    protected override void  Awake()
    {
        base.Awake();
        m_SpriteRenderer = this.gameObject.GetComponentInChildren<SpriteRenderer>();
        // GetOrAddComponent ensures an Animator exists, since the state transitions below go
        // through it.
        this.animator = gameObject.GetOrAddComponent<Animator>();

        //Animator의 해쉬 값은 : Root(baseLayer).StateName
        string root = "Base Layer.";

        // These four hashes are what OnStateOnceCompelete compares against the full path hash it
        // is given; if a state in the controller is renamed or moved to another layer, its
        // once-only actions never run.
        m_DoneStateHashID       = Animator.StringToHash(root + STATE_DONE);
        m_ActiveStateHashID     = Animator.StringToHash(root + STATE_ACTIVE);
        m_InActiveStateHashID   = Animator.StringToHash(root + STATE_INACTIVE);
        m_IdleStateHashID       = Animator.StringToHash(root + STATE_IDLE);

    }

    #region Event


    /// <summary>
    /// Maps the pickup event types to reward types for the flight icon and target position; any
    /// other type, such as dk or trap, gives RewardType.none.
    /// </summary>
    RewardType ConvertToRewardType(  DgEvent _eventType )
    {
        switch ( _eventType )
        {
            case DgEvent.box : return RewardType.box; 
            case DgEvent.gold: return RewardType.gold; 
            case DgEvent.material: return RewardType.material; 
            case DgEvent.rarebox: return RewardType.rarebox; 
            default : return RewardType.none; 
        }
    }
    public PropProperty GetPorpProperty()
    {
        return this.m_PorpProperty;
    }

    /// <summary>
    /// The record is stored and linked back first because InitWithData reads its state; then the
    /// tile at (x, y) is looked up and the object is parented under it.
    /// </summary>
    public virtual void SetPropData(PropProperty _data)
    {
        this.m_PorpProperty = _data;
        m_PorpProperty.propObject = this;

        InitWithData();

        m_CurrentTile = MonoSingle<BoardLogic>.mThis.FindTileObject(m_PorpProperty.x, m_PorpProperty.y);

        // A missing tile is logged with the record's EventUID to identify the prop.
        if ( m_CurrentTile == null)
        {
            Debug.LogError(m_PorpProperty.EventUID);
        }

        m_CurrentTile.transform.AddChild(gameObject);


        // Material props show the thumbnail of their item, which comes from the
        // PropertyMaterialData sub-record; the cast expects material records to carry that type.
        if (_data.eventType == DgEvent.material)
        {

            PropertyMaterialData materialData = m_PorpProperty.SubData as PropertyMaterialData;
            gameObject.GetComponentInChildren<SpriteRenderer>().sprite = RewardType.material.GetThumbnailSprite(materialData.m_ItemID, MonoSingle<BoardLogic>.mThis) ;
        }

        // For these event types the tile's own sprite is switched off so the prop's art takes its
        // place; the other types keep the tile sprite and have their local position reset to zero
        // under the tile instead.
        switch (_data.eventType)
        {
            case DgEvent.trap:
            case DgEvent.battle:
            case DgEvent.barricade:
            case DgEvent.slide:
            case DgEvent.material:
            case DgEvent.bow:
            case DgEvent.slip:
            case DgEvent.button:
            case DgEvent.start:
            case DgEvent.spawndk:
             
                m_CurrentTile.GetComponent<SpriteRenderer>().enabled = false;
                break;
            default:
                UpdateZPosition();
                break;
        }
    }

    /// <summary>
    /// Places the prop at the tile's origin by zeroing its local position.
    /// </summary>
    void UpdateZPosition()
    {
        float z = m_Trans.position.y;
        m_Trans.localPosition = Vector3.zero;
    }
    /// <summary>
    /// Maps grid coordinates to a position from their sum and difference; for example (2, 1) gives
    /// (64 × 3, 25 × 1, 0) = (192, 25, 0). Get3DPositon below computes the same values statically.
    /// </summary>
    public Vector3 GetPosition(int gridX, int gridY)
    {

        return new Vector3(64 * (gridX + gridY), 25 * (gridX - gridY), 0);
    }

    public static Vector3 Get3DPositon(int gridX, int gridY)
    {
        return new Vector3(64 * (gridX+gridY), 25 * (gridX-gridY), 0);
    }

    /// <summary>
    /// A record still in NONE starts as IDLE; any other saved state is restored. ForceSet is true
    /// so the Animator jumps straight to the matching state instead of waiting on a bool transition
    /// from whatever state it starts in.
    /// </summary>
    public virtual void InitWithData()
    {

        if ( GetPorpProperty().state == PropState.NONE)
        {
            ChangeState(PropState.IDLE, true);
        }
        else
        {
            ChangeState(GetPorpProperty().state, true);
        }
    }

    /// <summary>
    /// Plays the flight of a collected pickup towards its reward icon on the board and passes
    /// RemoveObject to DropItemDirection.Go as its completion callback.
    /// </summary>
    IEnumerator GetDirectionPropObject()
    {
        RewardType rewardType = ConvertToRewardType( m_PorpProperty.eventType );
        int ItemID = 0;

        bool flyProp = false;

        if (m_PorpProperty.eventType == DgEvent.material)
        {
            PropertyMaterialData matData = m_PorpProperty.SubData as PropertyMaterialData;
            ItemID = matData.m_ItemID;
        }

        DropItemDirection direction = null;

        // Every type except gold flies the prop object itself; gold instead spawns a separate
        // trail effect object and flies that.
        if(m_PorpProperty.eventType != DgEvent.gold)
        {
            flyProp = true;
        }

        if (flyProp)
            direction = gameObject.GetOrAddComponent<DropItemDirection>();
        else
            direction = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIBattle, "ui_reward_droptail01"))
                .GetOrAddComponent<DropItemDirection>();

        Sprite sp = null;
        // Only material and gold get an icon sprite, taken from the reward type's thumbnail;
        // material uses its item ID while gold keeps ItemID 0.
        if (m_PorpProperty.eventType == DgEvent.material || m_PorpProperty.eventType == DgEvent.gold)
        {
          sp =  rewardType.GetThumbnailSprite(ItemID, SceneLogicInfo.current);
        }

        // The flight starts at this object's world position and ends at the board's reward icon
        // for the type, with a target scale of 0.5.
        direction.Init(this.transform.position, MonoSingle<BoardLogic>.mThis.GetRewardIconPos(rewardType), sp).SetTargetScale(0.5f);

        yield return direction.Go(DropItemDirection.DirectionType.PatternDungeon, RemoveObject);
    }
    /// <summary>
    /// Reports whether a battle, boss or player record sits on the same grid cell as this prop by
    /// searching the board's prop list; other event types on that cell do not count.
    /// </summary>
    public bool IsOnActor()
    {
        int actorGridX = GetPorpProperty().x;
        int actorGridY = GetPorpProperty().y;
        PropProperty prop1 = BoardManager.inst.m_PropList.Find((prop) => {
            if (prop.eventType == DgEvent.battle || prop.eventType == DgEvent.boss || prop.eventType == DgEvent.player)
                return (prop.x == actorGridX && prop.y == actorGridY );
            else return false;
        });

        return prop1 != null;
    }



    /// <summary>
    /// Entry point for a friend actor bumping the prop; it returns the running coroutine so the
    /// caller can yield on it.
    /// </summary>
    public Coroutine CollideActionFriend(PropActor _friend , Action _endCollBack)
    {
       return StartCoroutine( CollideActionFriendRoutine(_friend,_endCollBack) );
    }

    /// <summary>
    /// Friend variant of CollideRoutine covering box, card, dk, gold, heal, rarebox, material and
    /// button: each handled case stops the friend (button only when it has uses left) and, except
    /// rarebox, spawns the bump effect.
    /// </summary>
    IEnumerator CollideActionFriendRoutine( PropActor _friend  , Action _endCallBack )
    {
        bool bFly = false;
        switch (m_PorpProperty.eventType)
        {
            case DgEvent.gold:
            case DgEvent.box:
            case DgEvent.rarebox:
            case DgEvent.material:
                bFly = true;
                break;
        };

        // ActivateCount -1 means unlimited uses and a positive value counts the uses left; at 0
        // the prop is spent and a collision does nothing.
        if (m_PorpProperty.ActivateCount == -1 || m_PorpProperty.ActivateCount > 0)
        { 
            bool isPlayerAction = true;
            switch (m_PorpProperty.eventType)
            {
                case DgEvent.box:
                    _friend.SetStop();
                    BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);

                    BoardManager.inst.AddBox(m_PorpProperty,m_PorpProperty.Value1);
                    MakeFriendHitEffect(_friend.transform);
                    // The box reward is granted before the flight, and the use is consumed only
                    // after the flight coroutine finishes.
                    yield return StartCoroutine(GetDirectionPropObject());

                    PropExecute(bFly);
                    break;

                case DgEvent.card:
                    if ( isPlayerAction)
                    {
                        _friend.SetStop();
                        MakeFriendHitEffect(_friend.transform);
                        BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);

                        yield return MonoSingle<BoardLogic>.mThis.CardOpenDirection(m_PorpProperty, null);
                        yield return MonoSingle<BoardLogic>.mThis.OpenCard(m_PorpProperty, true);
                        PropExecute(bFly);
                    }
                    break;

                case DgEvent.dk:
                    if ( isPlayerAction)
                    {
                        _friend.SetStop();
                        MakeFriendHitEffect(_friend.transform);
                        BoardManager.inst.StunDk();
                    }
                    break;

                case DgEvent.gold:
                    if ( isPlayerAction)
                    {
                        _friend.SetStop();
                        MakeFriendHitEffect(_friend.transform);

                        BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);
                        BoardManager.inst.AddGold(m_PorpProperty,m_PorpProperty.Value1);

                        yield return StartCoroutine(GetDirectionPropObject());

                    }
                    PropExecute(bFly);
                    break;

                case DgEvent.heal:
                    _friend.SetStop();
                    MakeFriendHitEffect(_friend.transform);
                    // Unlike box and gold, the use is consumed before the heal is awaited.
                    PropExecute(bFly);

                    BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);
                    yield return MonoSingle<BoardLogic>.mThis.Heal(m_PorpProperty,m_PorpProperty.Value1);
                    break;

                case DgEvent.rarebox:
                    if ( isPlayerAction)
                    {
                        _friend.SetStop();

                        BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);
                        BoardManager.inst.AddRareBox(m_PorpProperty, m_PorpProperty.Value1);

                        yield return StartCoroutine(GetDirectionPropObject());

                    }
                    PropExecute(bFly);
                    break;

                case DgEvent.material:
                    _friend.SetStop();
                    MakeFriendHitEffect(_friend.transform);

                    BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);
                    BoardManager.inst.AddMaterial(m_PorpProperty, m_PorpProperty.SubData.m_Value);
                    // The flight is started without being awaited; a fixed one-second wait follows
                    // before the use is consumed, so the flight and PropExecute can overlap.
                    StartCoroutine(GetDirectionPropObject());
                    yield return new WaitForSeconds(1f);
                    PropExecute(bFly);
                    break;


                // A button needs a positive count here, so a button with the unlimited value -1
                // passes the outer check but is not pressed.
                case DgEvent.button:
                    if ( GetPorpProperty().ActivateCount > 0 )
                    {
                        _friend.SetStop();
                        MakeFriendHitEffect(_friend.transform);
                        yield return ExecuteButton();
                    }
                    break;
            }
        }

    }

    /// <summary>
    /// Spawns the bump effect at the friend: it is first parented to the actor's transform and then
    /// detached with its world position kept, so it stays where it appeared instead of following
    /// the actor.
    /// </summary>
    void MakeFriendHitEffect(Transform trans)
    {
        GameObject go = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeon, "firend_bumped01"));
        trans.AddChild(go);
        go.transform.SetParent(null);
    }

    /// <summary>
    /// Entry point when the actor described by _actionTarget runs into this prop; the returned
    /// coroutine lets the caller wait for the whole reaction.
    /// </summary>
    public Coroutine Collide( PropProperty _actionTarget , Action _endCallBack )
    {
        return StartCoroutine( CollideRoutine(_actionTarget,_endCallBack) );
    }

    IEnumerator CollideRoutine( PropProperty _actionTarget , Action _endCallBack )
    {
        bool bFly = false;
        // Used by the start case to read FirstCollChecked; the as-cast gives null when the
        // target's object is not a PropActor.
        PropActor actionActor = _actionTarget.propObject as PropActor;

        switch (m_PorpProperty.eventType)
        {
            case DgEvent.gold :
            case DgEvent.box :
            case DgEvent.rarebox :
            case DgEvent.material :
            {
                // Only a player collecting a pickup sets bFly; a non-player collision with gold,
                // box, rarebox or material uses up a use with the normal done animation and grants
                // nothing.
                if (_actionTarget.eventType == DgEvent.player)
                    bFly = true;
                break;
            }


        };

        if (m_PorpProperty.ActivateCount == -1 || m_PorpProperty.ActivateCount > 0)
        { 

            // For other actors several cases still call PropExecute, so a non-player can use up a
            // slide, slip, card, heal, trap, gold, box, rarebox or material without the player
            // effect.
            bool isPlayerAction = _actionTarget.eventType == DgEvent.player;
            switch (m_PorpProperty.eventType)
            {
                // The slide is not started again while the player is already sliding; the use is
                // consumed either way, and the movable-tile highlights are hidden before the move.
                case DgEvent.slide:
                    PropExecute(bFly);
                    if (isPlayerAction && !BoardManager.inst.playerObject.isSliding )
                    {
                        BoardManager.inst.playerObject.SetStop();
                        MonoSingle<BoardLogic>.mThis.HideMovableTiles();
                        yield return BoardManager.inst.playerObject.InvokeSlide();
                    }
                    yield break;
                case DgEvent.slip:
                    PropExecute(bFly);
                    if (isPlayerAction)
                    {
                        BoardManager.inst.playerObject.SetStop();
                        MonoSingle<BoardLogic>.mThis.HideMovableTiles();
                        yield return BoardManager.inst.playerObject.InvokeSlip();
                    }
                    yield break;
                case DgEvent.box:
                    if ( isPlayerAction)
                    {
                        BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);
                        BoardManager.inst.AddBox(m_PorpProperty,m_PorpProperty.Value1);

                        yield return StartCoroutine(GetDirectionPropObject());

                    }
                    PropExecute(bFly);
                    yield break;

                // A player sees the reveal direction and opens the card with true, consuming the
                // use afterwards; any other actor consumes it first and opens the card with false.
                case DgEvent.card:
                    if (isPlayerAction)
                    {
                        BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);

                        yield return MonoSingle<BoardLogic>.mThis.CardOpenDirection(m_PorpProperty, null);
                        yield return MonoSingle<BoardLogic>.mThis.OpenCard(m_PorpProperty, true);
                        PropExecute(bFly);
                    }
                    else
                    {
                        PropExecute(bFly);
                        yield return MonoSingle<BoardLogic>.mThis.OpenCard(m_PorpProperty, false);
                    }
                
                    yield break;

                // A player touching dk is stopped and the board switches to BOARD_FAIL.
                case DgEvent.dk:
                    if ( isPlayerAction )
                    {
                        (_actionTarget.propObject as PropActor).SetStop();
                        yield return MonoSingle<BoardLogic>.mThis.ChangeState(BoardState.BOARD_FAIL);
                    }
                    yield break;

                case DgEvent.gold:
                    if ( isPlayerAction)
                    {
                        BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);
                        BoardManager.inst.AddGold(m_PorpProperty,m_PorpProperty.Value1);

                        yield return StartCoroutine(GetDirectionPropObject());
                    }
                    PropExecute(bFly);
                    yield break;

                case DgEvent.heal:
                    PropExecute(bFly);
                    if (isPlayerAction)
                    {
                        BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);
                        yield return MonoSingle<BoardLogic>.mThis.Heal(m_PorpProperty,m_PorpProperty.Value1);
                    }


                    yield break;

                case DgEvent.rarebox:
                    if ( isPlayerAction)
                    {
                        BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);

                        BoardManager.inst.AddRareBox(m_PorpProperty,m_PorpProperty.Value1);

                        yield return StartCoroutine(GetDirectionPropObject());

                    }
                    PropExecute(bFly);
                    yield break;

                // The start prop consumes its use on a player collision and asks for confirmation
                // only when the actor's FirstCollChecked flag is set.
                case DgEvent.start:
                    if ( isPlayerAction)
                    {
                        PropExecute(bFly);

  
                        // 가까이서 충돌시 한번만 물어본다.
                        if (actionActor.FirstCollChecked)
                        {
                            bool bGoSucess = false;
                            AlertView alert = AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.DUNGEON_POPUP_ENTRANCE_TITLE)
                                , Datatable.Inst.dtUIText.GetML(TextConst.DUNGEON_POPUP_ENTRANCE_TEXT)
                                , new string[] {Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM),Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL)}
                                ,false,(view,button)=>
                                    {
                                        // Only the confirm button sets success (the callback is its
                                        // alone); the wait below ends once the alert reference becomes null.
                                        bGoSucess = true;
                                    });
                            MonoSingle<BoardLogic>.mThis.HideMovableTiles();


                            while (alert != null)
                                yield return null;

                            // Confirm leads to BOARD_SUCCESS with the battle result reset to None.
                            if (bGoSucess)
                            {
							    BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);
                                BattleManager.inst.m_BattleResult = BattleLogic.BATTLE_RESULT.None;

                                yield return MonoSingle<BoardLogic>.mThis.ChangeState(BoardState.BOARD_SUCCESS);

                                // After the board reaches success the routine yields every frame
                                // and never ends, so a caller waiting on this Coroutine does not
                                // resume.
                                while (true)
                                    yield return null;
                            }
                        }
                    }
                    yield break;

                // A trap plays its use for any actor but deals the Value1 dungeon damage only on a
                // player collision.
                case DgEvent.trap:

                    PropExecute(bFly);
                    if ( isPlayerAction)
                    {
                        BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);

                        yield return MonoSingle<BoardLogic>.mThis.DoDungeonDamage(m_PorpProperty.Value1);
                    }
                    yield break;

                case DgEvent.material:

                    if ( isPlayerAction)
                    {
                        BoardManager.inst.OnPlayerCollisionProp(m_PorpProperty);
                        BoardManager.inst.AddMaterial(m_PorpProperty,m_PorpProperty.SubData.m_Value);
                        StartCoroutine(GetDirectionPropObject());
                        yield return new WaitForSeconds(1f);
                    }

                    PropExecute(bFly);
                    yield break;

                // spawndk is accepted without effect, so it neither consumes a use nor reaches the
                // warning below.
                case DgEvent.spawndk:
                    yield break;

                // Buttons react to any actor, not just the player, as long as uses remain.
                case DgEvent.button:
                    if ( GetPorpProperty().ActivateCount > 0 )
                    {
                        yield return ExecuteButton();
                    }
                    break;
            

                default :
                    Debug.LogWarning("Not Processing DgEvent Type : "+m_PorpProperty.eventType);
                    break;
            }
        }

    }

    Coroutine ExecuteButton()
    {
        return StartCoroutine( ExecuteButtonRoutine());
    }

    /// <summary>
    /// Shows or hides everything at grid cell (x, y): each prop record there with a live object,
    /// the tile object, and the board value, which is written as 11 when shown and 0 when hidden.
    /// </summary>
    public void ShowButtonLinkPropAndTile(bool _show, int x, int y)
    {
        List<PropProperty> buttonLinkTraps = BoardManager.inst.GetPropList(x, y);
        foreach (var trap in buttonLinkTraps)
        {
            if (trap != null && trap.propObject != null)
                trap.propObject.GetGameObject().SetActive(_show);
        }
        TileObject tile = MonoSingle<BoardLogic>.mThis.GetTileObject(x, y);
        if (tile != null)
            tile.gameObject.SetActive(_show);
        BoardManager.inst.SetBoardAt(x, y, _show == false ? 0 : 11);
    }


    /// <summary>
    /// Presses the button: it enters ACTIVE, uses one press and queues what happens when the active
    /// animation completes once. For example a count of 2 becomes 1 and the button returns to IDLE;
    /// a count of 1 becomes 0 and it goes INACTIVE. The cell (Value1, Value2) linked to the button
    /// is then revealed.
    /// </summary>
    IEnumerator ExecuteButtonRoutine()
    {
        ChangeState( PropState.ACTIVE , false);
        GetPorpProperty().ActivateCount--;
        if (GetPorpProperty().ActivateCount > 0)
        {
            // Each press adds one follow-up to m_ActiveOnceLoopCallBack, which
            // OnStateOnceCompelete runs once and then clears.
            m_ActiveOnceLoopCallBack += () =>
                {
                    ChangeState(PropState.IDLE,false);
                };
        }
        else {
            m_ActiveOnceLoopCallBack += () =>
                {
                    ChangeState(PropState.INACTIVE,false);
                };
        }

        int x, y;
        x = GetPorpProperty().Value1;
        y = GetPorpProperty().Value2;
        ShowButtonLinkPropAndTile(true, x, y);
        yield return null;
    }

    /// <summary>
    /// Consumes one use and drives the animation; with an unlimited count (-1 or below) it plays
    /// active and returns to idle without counting.
    /// </summary>
    void PropExecute(bool notThisTimeDone = false)
    {
        if (GetPorpProperty().ActivateCount <= -1)
        {
            TransitionAnimatorState(STATE_ACTIVE);
            animator.SetBool("ToIdle",true);
        }else if (m_PorpProperty.ActivateCount> 0) 
        {
            m_PorpProperty.ActivateCount--;
            TransitionAnimatorState(STATE_ACTIVE);
            // Worked case: a count of 3 becomes 2 and the prop goes back to idle; a count of 1
            // becomes 0 and the prop finishes.
            if ( m_PorpProperty.ActivateCount > 0 )
            {
                animator.SetBool("ToIdle",true);
            }
            else if ( m_PorpProperty.ActivateCount == 0 )
            {
                if(notThisTimeDone == false)
                    animator.SetBool("ToDone",true);
                else
                    ChangeState(PropState.DONE);

                // Destroyable props leave the board's prop list as soon as they are spent, before
                // their object disappears, so searches of m_PropList stop finding them at once.
                if (m_PorpProperty.isDestroy)
                {
                    BoardManager.inst.m_PropList.Remove(m_PorpProperty);
                }
            }

        }

    }
    #endregion
    /// <summary>
    /// Completion of a pickup flight: destroyable props go to DISAPPEAR, which asks BoardLogic to
    /// destroy them, and the rest settle in DONE.
    /// </summary>
    public void RemoveObject()
    {
        if (m_PorpProperty.isDestroy)
        {
            ChangeState(PropState.DISAPPEAR);
        }
        else
            this.ChangeState(PropState.DONE);

    }
    /// <summary>
    /// Turn tick for the prop, returning null because nothing needs awaiting; it is virtual so a
    /// derived prop can return its own coroutine.
    /// </summary>
    public virtual Coroutine UpdateTurn()
    {
        // 아직 렌더링 되지 않은놈은 렌더링 할 필요가 없다..
        if (!gameObject.activeSelf)
            return null;

        // An INACTIVE prop counts down inactiveTurn and returns to IDLE when it reaches 0, so a
        // value of 2 wakes it on the second turn; a value already at 0 keeps it inactive.
        if (GetPorpProperty().state == PropState.INACTIVE)
        {
            if (GetPorpProperty().inactiveTurn > 0)
            {
                GetPorpProperty().inactiveTurn--;
                if (GetPorpProperty().inactiveTurn == 0)
                {
                    ChangeState(PropState.IDLE,false);

                    gameObject.SetActive(true);
                }
            }
        }
        else if (GetPorpProperty().state == PropState.IDLE)
        {
            // In IDLE the stun flag count drops by one per turn, for example 2 becomes 1, and
            // stays at 0 once reached.
            int stun = GetPorpProperty().Condition.GetFlagCount(PropCondition.stun);
            if (stun > 0)
            {
                stun -= 1;
                GetPorpProperty().Condition.SetFlag(PropCondition.stun,stun);
            }
        }
        return null;
    }

    /// <summary>
    /// The base prop reports itself as not movable; the method is virtual so a derived prop can
    /// differ.
    /// </summary>
    public virtual bool IsMoveable()
    {
        return false;
    }

    /// <summary>
    /// Stun and SpeedUp do nothing in the base prop.
    /// </summary>
    public virtual void Stun()
    {

    }

    public virtual void SpeedUp()
    {

    }

    public void SetStateChageCallBack( Action<PropState> _callback )
    {
        onStateChange = _callback;
    }

    /// <summary>
    /// Moves the Animator towards a state name. When the current layer-0 state is a valid source
    /// for that target, the matching To... bool is set so the controller plays its own transition;
    /// otherwise, or when ForceSet is true, CrossFade jumps there. For example asking for idle
    /// while in active sets ToIdle, but asking for idle while in done jumps directly.
    /// </summary>
    void TransitionAnimatorState(string _stateString, bool ForceSet = false)
    {
        switch (_stateString)
        {
            case STATE_IDLE:
                if (ForceSet == false && IsCurrentAnimatorState(STATE_ACTIVE, STATE_INACTIVE))
                    animator.SetBool("ToIdle", true);
                else
                    SetAnimatiorState(_stateString);
                break;
            case STATE_ACTIVE:
                if (ForceSet == false && IsCurrentAnimatorState(STATE_IDLE))
                    animator.SetBool("ToActive", true);
                else
                    SetAnimatiorState(_stateString);
                break;
            case STATE_DONE:
                if (ForceSet == false && IsCurrentAnimatorState(STATE_ACTIVE))
                    animator.SetBool("ToDone", true);
                else
                    SetAnimatiorState(_stateString);
                break;
            case STATE_INACTIVE:
                if (ForceSet == false && IsCurrentAnimatorState(STATE_ACTIVE, STATE_IDLE))
                    animator.SetBool("ToInactive", true);
                else
                    SetAnimatiorState(_stateString);
                break;
        }
    }

    /// <summary>
    /// CrossFade with a zero duration switches to the named state without blending.
    /// </summary>
    void SetAnimatiorState(string _stateString)
    {
        animator.CrossFade(_stateString, 0);
    }

    /// <summary>
    /// True when layer 0's current state matches any given name; during a transition this is the
    /// state being left, not the target.
    /// </summary>
    bool IsCurrentAnimatorState(params string[] _parms)
    {
        foreach (var s in _parms)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(s))
                return true;
        }
        return false;
    }
    /// <summary>
    /// The record's state is written first so the subscriber and later reads see the new value; the
    /// animator then follows, except for DISAPPEAR, which hands the record to
    /// BoardLogic.DestroyProp. States without a case here, such as NONE, change only the record.
    /// </summary>
    public virtual void ChangeState(PropState state, bool ForceSet = false)
    {
        PropState preState = this.m_PorpProperty.state;
        m_PorpProperty.state = state;

        if (onStateChange != null)
            onStateChange(state);

        switch (state)
        {
            case PropState.IDLE:
                {
                    TransitionAnimatorState(STATE_IDLE, ForceSet);
                }
                break;
            case PropState.DONE:
                {
                    TransitionAnimatorState(STATE_DONE, ForceSet);
                }
                break;
            case PropState.INACTIVE:
                {
                    TransitionAnimatorState(STATE_INACTIVE, ForceSet);
                }
                
                break;
            case PropState.ACTIVE:
                {
                    TransitionAnimatorState(STATE_ACTIVE, ForceSet);
                }
                break;
            case PropState.DISAPPEAR:
                {
                    MonoSingle<BoardLogic>.mThis.DestroyProp(m_PorpProperty);
                }
                break;
        }
    }


    #region PropActorInterFace
    /// <summary>
    /// The base prop has no slide, so this returns null for any caller yielding on it.
    /// </summary>
    public Coroutine InvokeSlide()
    {
        return null;
    }
    public Transform GetTransform()
    {
        return m_Trans;
    }
    public GameObject GetGameObject()
    {
        return gameObject;
    }

    #endregion


    #region stateHash animation

    int m_DoneStateHashID;
    int m_ActiveStateHashID;
    int m_InActiveStateHashID;
    int m_IdleStateHashID;

    /// <summary>
    /// Once-only actions for each state, run and cleared by OnStateOnceCompelete; += stacks several
    /// actions until the next completion.
    /// </summary>
    Action m_DoneOnceLoopCallBack;
    Action m_ActiveOnceLoopCallBack;
    Action m_InActiveOnceLoopCallBack;
    Action m_IdleOnceLoopCallBack;

    /// <summary>
    /// Receives the state's full path hash and loop count; only the first completed loop, count 1,
    /// counts as completion.
    /// </summary>
    public void OnStateLoopUpdate(int _fullPathHash, int _loopCount)
    {
        if (_loopCount == 1)
        {
            OnStateOnceCompelete(_fullPathHash);
        }
    }
    
    /// <summary>
    /// Leaving a state also counts as completing it, so a queued action runs even if the state
    /// exits before finishing a loop; clearing after the first run keeps the two hooks from running
    /// it twice.
    /// </summary>
    public void OnStateExit(int _fullPathHash)
    {
        OnStateOnceCompelete(_fullPathHash);
    }

    /// <summary>
    /// Matches the hash against the four cached IDs and runs that state's queued action once.
    /// </summary>
    void OnStateOnceCompelete( int _fullPathHash )
    {
        if (_fullPathHash == m_DoneStateHashID)
        {
            if (m_DoneOnceLoopCallBack != null)
            {
                m_DoneOnceLoopCallBack();
                m_DoneOnceLoopCallBack = null;
            }
            // Finishing or leaving done removes a destroyable prop through DISAPPEAR.
            if (m_PorpProperty.isDestroy)
            {
                ChangeState(PropState.DISAPPEAR);
            }
        }
        else if (_fullPathHash == m_ActiveStateHashID)
        {
            if (m_ActiveOnceLoopCallBack != null)
            {
                m_ActiveOnceLoopCallBack();
                m_ActiveOnceLoopCallBack = null;
            }

        }
        else if (_fullPathHash == m_InActiveStateHashID)
        {
            if (m_InActiveOnceLoopCallBack != null)
            {
                m_InActiveOnceLoopCallBack();
                m_InActiveOnceLoopCallBack = null;
            }
        }
        else if (_fullPathHash == m_IdleStateHashID)
        {
            if (m_IdleOnceLoopCallBack != null)
            {
                m_IdleOnceLoopCallBack();
                m_IdleOnceLoopCallBack = null;
            }
        }

    }

    #endregion


}
