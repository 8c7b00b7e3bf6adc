/*
 * Runs a dungeon board scene: it builds tile and prop objects from the data held on
 * BoardManager.inst, turns mouse and touch input into tile taps, long-press path previews, prop
 * tooltips and camera drags, and drives the turn loop as chained coroutines. ChangeState is the
 * hub. The before-dice state waits for the dice button, SetDiceNum moves to the after-dice state,
 * which lights the reachable tiles, a tap walks the player step by step with a collision check at
 * each step, and the enemy turn ticks props, the keeper and moving monsters before handing back to
 * the player. Most shared state (board state, dice counts, prop list, player prop) lives on
 * BoardManager.inst behind wrapper properties, so this class mainly holds scene objects and input
 * state. End states send a clear request, apply the reply's rewards and either show a reward panel
 * or load a map scene, while a separate friend-throw mode lays a cross of tiles around the player
 * and walks a friend actor in the chosen direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class BoardLogic : SceneLogic<BoardLogic>
{
    /// <summary>
    /// Proxies BoardManager.inst.memberList, so reads and writes go to the shared manager;
    /// HealRoutine and DoDungeonDamageRoutine walk this list to change each member's HP.
    /// </summary>
    public List<LDMember> memberList
    {
        get { return BoardManager.inst.memberList; }
        set { BoardManager.inst.memberList = value; }
    }

    //  테스트용. 2015-09-07
     public bool isShowDebug = false;

    /// <summary>
    /// Parent of every runtime tile; MakeTileObject attaches new tiles here, and ShowRewardPanel
    /// deactivates it together with propLayout to clear the board view.
    /// </summary>
    public GameObject tileLayout = null;
    /// <summary>
    /// Parent of the player, monster, keeper and friend actors created by MakePropObject and
    /// MakeFriendActor.
    /// </summary>
    public GameObject propLayout = null;
    
    /// <summary>
    /// Shows the steps left in the current roll, computed as currentDiceNum minus diceStepNum; it
    /// is hidden once the last step is taken.
    /// </summary>
    public StepRemainCount stepRemainCount;
    /// <summary>
    /// Active only while UpdateTurnRoutine runs the props' turns and the keeper check, then
    /// switched off just before the monsters move.
    /// </summary>
    public GameObject enemyTurnEffect = null;

    /// <summary>
    /// 맵 마다 런타임에 생성된 블럭들. 
    /// </summary>
    TileObject[,] m_TileObjects;
    public BoardUI boardUI = null;
    
    SpriteContainer m_RawUIDungeonSprites;                      // 던전 Raw UI 컨테이너
    /// <summary>
    /// Builds the container on first read and reuses the same instance for every later read.
    /// </summary>
    public SpriteContainer RawUIDungeonSprites {     
        get
        {
            if (m_RawUIDungeonSprites == null) {
                m_RawUIDungeonSprites = new SpriteContainer(Strings.Path.RawUIDungeon);
            }
            return m_RawUIDungeonSprites;
        }       
    }
    public Camera foregroundCamera;
    public Camera mainCamera;
    public GameObject diceTutorialPanel;
    public GameObject move1TutorialPanel;
    public GameObject move2TutorialPanel;
    public GameObject homeTutorialPanel;
    public GameObject worldMapTutorialPanel;
    public GameObject rareBoxOpenTutorialPanel;
    public GameObject dontTouchPanel;
    public DungeonHUDControl dungeonHUDControl;
    /// <summary>
    /// Set by ShowAutoMovableTiles during the tutorial steps it checks, holding the world position
    /// of the tile the tutorial points at.
    /// </summary>
    [HideInInspector]
    public Vector3 tutorialmovePosition;

    /// <summary>
    /// Loaded in Start and instantiated by MakeTileObject for every board cell that has a tile.
    /// </summary>
    private GameObject tileObjPrefab;

    [SerializeField]
    Transform m_DungoenGameUIRoot;                              // 게임시스템 UI 루트

    /// <summary>
    /// Created by MakeFriendActor; StartFriendThrowMode, EndFriendMode, OnTouchMoveFriendRoutine
    /// and the friend step callback all use it, so MakeFriendActor has to run before any friend
    /// throw.
    /// </summary>
    private PlayerBoardActor m_FriendActor;
    /// <summary>
    /// Once set, later enemy turns show the keeper without replaying the camera focus and jamming
    /// direction.
    /// </summary>
    private bool m_AppearDungeonKeeperDirection = false;        //  Dungeon Keeper 등장 연출 했는지 여부
    public bool AppearDungeonKeeperDirection
    {        
        get 
        {
            return m_AppearDungeonKeeperDirection;
        }
        set 
        {
            m_AppearDungeonKeeperDirection = value;
        }
    }

    
    /// <summary>
    /// Read-only pass-throughs to BoardManager.inst, so the player prop, its actor and the path
    /// finder stay shared with the rest of the board code.
    /// </summary>
    public PropProperty playerProp { get { return BoardManager.inst.playerProp; } }
    public PlayerBoardActor playerObject { get { return BoardManager.inst.playerObject; } }
    PathFinder pathFinder { get { return BoardManager.inst.pathFinder; } }

    /// <summary>
    /// currentDiceNum is the number of steps the current move may use and diceStepNum counts the
    /// steps taken; PlayerMoveRoutine and SlideStepActionRoutine shrink currentDiceNum to the
    /// remainder when a move stops early.
    /// </summary>
    int currentDiceNum { get { return BoardManager.inst.currentDiceNum; } set { BoardManager.inst.currentDiceNum = value; } }
    int diceStepNum { get { return BoardManager.inst.diceStepNum; } set { BoardManager.inst.diceStepNum = value; } }
    /// <summary>
    /// Writing this only stores the value on BoardManager; ChangeState is what also runs the
    /// routine for the new state.
    /// </summary>
    BoardState BoardState { get { return BoardManager.inst.BoardState; } set { BoardManager.inst.BoardState = value; } }

    /// <summary>
    /// Filled asynchronously in Awake with the path-arrow prefabs; SetPathNavigate shows nothing
    /// until isBuildOK is true.
    /// </summary>
    ObjectCache m_PathCache = new ObjectCache();

    /// <summary>
    /// Fly-to targets returned by GetRewardIconPos for each reward type.
    /// </summary>
    public Transform m_BagPos;

    public Transform m_BoxPos;

    public Transform m_RareBoxPos;

    public Transform m_GoldPos;

    /// <summary>
    /// Prefabs for the friend-throw cross: the centre piece on the player's tile, plain pieces
    /// along each arm and one directional end cap per arm.
    /// </summary>
    public GameObject tile_on_friend_center;                    // 타일 on이미지(중앙)
    public GameObject tile_on_friend;                           // 타일 on이미지(일반)
    public GameObject tile_on_friend_down;                      // 타일 on이미지(아래)
    public GameObject tile_on_friend_up;                        // 타일 on이미지(위)
    public GameObject tile_on_friend_left;                      // 타일 on이미지(좌)
    public GameObject tile_on_friend_right;                     // 타일 on이미지(우)

    /// <summary>
    /// Shown while the player picks a throw direction and hidden again in OnTouchMoveFriend and
    /// EndFriendMode.
    /// </summary>
    public FriendThrowTextDirection m_FriendThrowTextDirection; // 친구 소환 문구 연출
    /// <summary>
    /// How many tiles the friend travels, derived from the friend's job in StartFriendThrowMode and
    /// reset to 0 by EndFriendMode.
    /// </summary>
    private int m_FriendMoveLength;                             // 이동할 수 있는 길이
    /// <summary>
    /// Every friend-throw tile currently on the board; OnTouchFriend treats a non-empty list as
    /// friend mode already being active.
    /// </summary>
    private List<FriendThrowTile> m_FriendThrowTileList = new List<FriendThrowTile>();          // Tile 오브젝트 리스트
    /// <summary>
    /// In manual move mode, the points the player has stood on during this move;
    /// ShowManualMovableTile never offers these again, so the player cannot step back over its own
    /// trail.
    /// </summary>
    List<Point> m_ManualModePlayMovedPointList = new List<Point>();     // 수동으로 이동하는 경우 이동했던 포인트
    
    /// <summary>
    /// Arrow objects of the path preview currently on screen.
    /// </summary>
    private List<GameObject> m_PathNavigate = new List<GameObject>();             // Tile Object 이미지
    /// <summary>
    /// The previous preview's arrows while they fade out; they are destroyed when the fade
    /// completes, or at once when a new preview forces an absolute release.
    /// </summary>
    private List<GameObject> m_DeletingPathNavigate = null;                        // 보드판에서 지워질때 까지 남아있는것

    /// <summary>
    /// The fade-out tween of m_DeletingPathNavigate, kept so an absolute release can cancel it by
    /// id.
    /// </summary>
    private LTDescr m_SavePathnavigateDescr = null;
    
    /// <summary>
    /// Tile extent padded by 100 units on every side, filled by MakeTileObjects and tested by
    /// IsContainsMap.
    /// </summary>
    Rect m_MinMaxRect = new Rect();         // 초기 보드판 min max 유효범위 테스트. 터치 화면 자유스크롤시. 2015.09.21 

    /// <summary>
    /// True from the frame a press is recorded until the release branch of Update handles it; while
    /// true no new press is recorded.
    /// </summary>
    private bool m_MouseDown = false;
    /// <summary>
    /// Position from the previous frame, so the drag delta in Update is a per-frame movement.
    /// </summary>
    private Vector3 m_MouseOldPositon = Vector3.zero;       //  이전 마우스 포지션. 마우스 누름 해제시 초기화
    /// <summary>
    /// Set once a press moves past the drag threshold; a release then ends the drag instead of
    /// clicking the tile.
    /// </summary>
    private bool m_Draging = false;

    /// <summary>
    /// Tile under the pointer when the press started; it is cleared when a long press opens the
    /// path preview, so the later release does not also click it.
    /// </summary>
    TileObject PickTileObject;
    /// <summary>
    /// First enabled prop on the pressed tile, used for the long-press tooltip.
    /// </summary>
    IPropObject PickPropObject;

    /// <summary>
    /// Tile whose path preview is showing; while non-null the long-press timer for tiles stops
    /// counting.
    /// </summary>
    TileObject ShowPathTileObject;
    /// <summary>
    /// Tooltip created by a long press on a prop; it is hidden and dropped on release.
    /// </summary>
    PropToolTip ShowPropObject;

    /// <summary>
    /// Seconds the current press has been held over a tile and over a prop; each is compared
    /// against GameSetting.Inst.DungeonHelpPopupShowTime.
    /// </summary>
    float ElapseDownTime = 0;
    float ElapsePickPropDownTime = 0;
    /// <summary>
    /// Makes ShowRewardPanel act only once per scene.
    /// </summary>
    bool bShow = false;
    /// <summary>
    /// Makes GoReBattle act only once, so repeated taps cannot start several scene loads.
    /// </summary>
    bool RetringDungeon = false;

    /// <summary>
    /// Extent of the tiles' local positions, computed by MakeTileObjects.
    /// </summary>
    float minX;
    float maxX;
    float minY;
    float maxY;

    /// <summary>
    /// Prepares the board layers and starts loading the path-arrow prefabs in the background, so
    /// they are usually ready before the first path preview is needed.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        
        var CPManager = Singleton<CameraDirectionManager>.Instance;
        tileLayout.SetActive(true);
        propLayout.SetActive(true);
        enemyTurnEffect.SetActive(false);

        // Twenty resources: the ten arrow shapes CreateNaviObject can name, each in a plain form
        // and the "_g" form used for safe paths.
        StartCoroutine(m_PathCache.BuildResourcesAsync(new string[] {
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_down"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_down_g"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_left"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_left_g"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_leftdown"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_leftdown_g"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_leftright"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_leftright_g"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_right"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_right_g"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_rightdown"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_rightdown_g"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_up"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_up_g"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_updown"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_updown_g"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_upleft"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_upleft_g"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_upright"),
            Strings.GetResourcePath(Strings.Path.dungeon, "tile_on_move_upright_g"),
        }));
    }

    #region //  친구 소환 박스 터치
    /// <summary>
    /// Enters friend-throw mode: the dice button is disabled, the throw length comes from the first
    /// entry of the friend's Characters, and a cross of tiles centred on the player is laid out
    /// with the rest of the board dimmed. The state change to PLAYER_TURN_FRIEND_THROW is made by
    /// the caller, OnTouchFriend.
    /// </summary>
    public void StartFriendThrowMode(LDHandler.User _friend)
    {
        MonoSingle<DiceButton>.mThis.SetEnable(false);

        m_FriendThrowTextDirection.gameObject.SetActive(true);

        _Datatable.Job dtJob = _friend.Characters.First().Value.MyJob.dtJob;
        int level = _friend.Characters.First().Value.MyJob.level;

        // Throw length grows linearly with job level and is truncated to an int; for example
        // friendChargeInit 2, friendChargeLevelUp 0.5 and level 5 give 2 + 4 * 0.5 = 4 tiles.
        m_FriendMoveLength = (int)(dtJob.friendChargeInit + (level - 1) * dtJob.friendChargeLevelUp);

        // Centre piece at step 0 with no direction, sitting on the player's own tile.
        FriendThrowTile objTile = Instantiate(tile_on_friend_center).GetComponent<FriendThrowTile>();
        objTile.SetData(MoveDirection.None, playerProp.x, playerProp.y, 0);

        // The friend actor is moved onto the player's tile but stays hidden until
        // OnTouchMoveFriendRoutine turns its rendering on.
        m_FriendActor.transform.position = TileObject.GetTile3DPos(playerProp.x, playerProp.y);

        m_FriendThrowTileList.Add(objTile);

        // Four arms of equal length, so the friend can go m_FriendMoveLength tiles in any straight
        // direction.
        SetFriendDirection(MoveDirection.Left, m_FriendMoveLength);
        SetFriendDirection(MoveDirection.Right, m_FriendMoveLength);
        SetFriendDirection(MoveDirection.Up, m_FriendMoveLength);
        SetFriendDirection(MoveDirection.Down, m_FriendMoveLength);

        // Dims every board tile that no friend tile covers, which leaves the cross standing out.
        SetBrightFriendThrowAllTiles(false, m_FriendThrowTileList);
    }

    /// <summary>
    /// Leaves friend-throw mode: the dice button is re-enabled, tile brightness restored, all throw
    /// tiles destroyed, and the friend actor hidden again.
    /// </summary>
    public void EndFriendMode()
    {
        MonoSingle<DiceButton>.mThis.SetEnable(true);

        // Runs while the list still holds the tiles, because it skips board tiles covered by a
        // throw tile, the same tiles that were left undimmed on entry.
        SetBrightFriendThrowAllTiles(true, m_FriendThrowTileList);
        foreach (var tile in m_FriendThrowTileList)
        {
            Destroy(tile.gameObject);
        }
        // Clearing the list lets OnTouchFriend start friend mode again while uses remain.
        m_FriendThrowTileList.Clear();

        m_FriendMoveLength = 0;
        m_FriendThrowTextDirection.gameObject.SetActive(false);

        m_FriendActor.RenderEnable(false);

        // Assigned directly rather than through ChangeState, so the before-dice routine (tutorial
        // event, turn banner, camera move) does not run a second time.
        BoardState = BoardState.PLAYER_TURN_BEFORE_DICE;
    }

    /// <summary>
    /// Lays one arm of the cross: moveCount - 1 plain tiles and then the direction's end cap at
    /// distance moveCount. Up moves y by -1 and Down by +1. For example, with the player at (3,3),
    /// Right and moveCount 3, plain tiles go to (4,3) step 1 and (5,3) step 2 and the cap to (6,3)
    /// step 3.
    /// </summary>
    private void SetFriendDirection(MoveDirection _dir, int moveCount)
    {
        int x = 0;
        int y = 0;

        FriendThrowTile objTile = null;

        // The direction picks both the unit step and the end-cap prefab.
        switch (_dir)
        {
            case MoveDirection.Up:
                y = -1;
                objTile = Instantiate(tile_on_friend_up).GetComponent<FriendThrowTile>();
                break;
            case MoveDirection.Right:
                x = 1;
                objTile = Instantiate(tile_on_friend_right).GetComponent<FriendThrowTile>();
                break;
            case MoveDirection.Left:
                x = -1;
                objTile = Instantiate(tile_on_friend_left).GetComponent<FriendThrowTile>();
                break;
            case MoveDirection.Down:
                y = 1;
                objTile = Instantiate(tile_on_friend_down).GetComponent<FriendThrowTile>();
                break;
        }

        int tilePartX = playerProp.x;
        int tilePartY = playerProp.y;
        int step = 0;
        // Runs moveCount - 1 times so that the last position is left for the end cap.
        for (int i = 0; i < moveCount-1; i++)
        {
            step++;
            tilePartX += x;
            tilePartY += y;
            
            FriendThrowTile throwTile = Instantiate(tile_on_friend).GetComponent<FriendThrowTile>();
            throwTile.SetData(_dir, tilePartX, tilePartY, step);

            m_FriendThrowTileList.Add(throwTile);
        }
        // One more step past the plain tiles places the cap at the arm's full length.
        step++;
        tilePartX += x;
        tilePartY += y;
        objTile.SetData(_dir, tilePartX, tilePartY, step);
        m_FriendThrowTileList.Add(objTile);
    }
    #endregion

    #region //  플레이어 경로 찾기

    /// <summary>
    /// Shows arrows along a path: each point's arrow shape comes from its previous and next
    /// neighbours, every arrow sits on its tile, and all of them fade in together over 0.2 s. The
    /// previous preview is released first, so only one preview is fully visible at a time.
    /// </summary>
    private void SetPathNavigate(List<Point> _movePath, bool safe)
    {
        // Returns before touching the existing arrows when the prefab cache has not finished
        // loading.
        if (!m_PathCache.isBuildOK)
        {
            return;
        }

        // Absolute release: an older fading set is destroyed at once and the current arrows start
        // fading out, so the new preview replaces them.
        ReleasePathNavigate(true);

        for (int i = 0; i < _movePath.Count; i++)
		{
            TileObject me = null;
            TileObject prev = null;
            TileObject next = null;

            me = FindTileObject(_movePath[i].x, _movePath[i].y);
            if (i > 0)
            {
                prev = FindTileObject(_movePath[i - 1].x, _movePath[i - 1].y);
            }
            if (i < _movePath.Count - 1)
            {
                next = FindTileObject(_movePath[i + 1].x, _movePath[i + 1].y);
            }
            GameObject objPathObject = CreateNaviObject(me, prev, next, safe);

            // Keeps the tile's x and y and offsets z by 0.2 so the arrow and the tile do not share
            // a depth.
            objPathObject.transform.position = new Vector3(me.transform.position.x, me.transform.position.y, me.transform.position.z - 0.2f);
            m_PathNavigate.Add(objPathObject);
        }

        // Alpha is forced to 0 before the tween starts, so no frame shows the arrows at full
        // opacity.
        if (m_PathNavigate.Count > 0)
        {
            var listAlphaTarget = GameUtil.GetComponentsAll<SpriteRenderer>(m_PathNavigate);
            GameUtil.SetAlpha(listAlphaTarget, 0f);
            LeanTween.value(gameObject, 0f, 1f, 0.2f).setOnUpdate((float alpha) =>
            {
                GameUtil.SetAlpha(listAlphaTarget, alpha);
            });
        }
    }

    /// <summary>
    /// Hands the current arrows over to a 3-second fade-out that destroys them when it ends. With
    /// absolute set, a set still fading from an earlier release is cancelled and destroyed first.
    /// </summary>
    private void ReleasePathNavigate(bool absolte = false)
    {
        if (absolte && m_DeletingPathNavigate != null)
        {
            LeanTween.cancel(gameObject, m_SavePathnavigateDescr.uniqueId);
            m_DeletingPathNavigate.ForEach((go) => { Destroy(go); });
            m_DeletingPathNavigate = null;
            m_SavePathnavigateDescr = null;
        }

        // With no arrows showing, nothing starts fading.
        if (m_PathNavigate.Count > 0)
        {
            m_DeletingPathNavigate = m_PathNavigate;
            
            var listAlphaTarget = GameUtil.GetComponentsAll<SpriteRenderer>(m_DeletingPathNavigate);
            GameUtil.SetAlpha(listAlphaTarget, 1f);        
            m_SavePathnavigateDescr = LeanTween.value(gameObject, 1f, 0f, 3f).setOnUpdate((float alpha) =>
           {
               GameUtil.SetAlpha(listAlphaTarget, alpha);
           }).setOnComplete(() =>
           {
               m_DeletingPathNavigate.ForEach((go) => { Destroy(go); });
               m_DeletingPathNavigate = null;
           });
        }
        
        // A fresh list is needed because the old instance now belongs to m_DeletingPathNavigate
        // and is destroyed when its fade ends.
        m_PathNavigate = new List<GameObject>();
    }

    /// <summary>
    /// Picks the arrow prefab for one path tile. End tiles use the side their only neighbour lies
    /// on, and middle tiles use a straight piece when both neighbours share the tile's row or
    /// column and a corner piece otherwise. For example, prev (1,2), me (2,2), next (2,1) meets
    /// prev.x &lt; me.x and next.y &lt; me.y, giving "tile_on_move_upleft".
    /// </summary>
    private GameObject CreateNaviObject(TileObject _me, TileObject _prev, TileObject _next, bool safe)
    {
        string _objectName = string.Empty;

        GameObject naviObject = null;
        // First tile of the path, oriented by the next tile; for example, me (2,2) and next (3,2)
        // give "tile_on_move_left".
        if (_prev == null)
        {
            if (_next.y == _me.y)
            {
                if (_next.x > _me.x)
                {
                    _objectName = "tile_on_move_left";
                }
                else if(_next.x < _me.x)
                {
                    _objectName = "tile_on_move_right";
                }
            }
            else if(_next.y > _me.y)
            {
                _objectName = "tile_on_move_up";
            }
            else if (_next.y < _me.y)
            {
                _objectName = "tile_on_move_down";
            }
        }
        else if(_next == null)
        {
            if (_prev.y == _me.y)
            {
                if (_prev.x > _me.x)
                {
                    _objectName = "tile_on_move_left";
                }
                else if (_prev.x < _me.x)
                {
                    _objectName = "tile_on_move_right";
                }
            }
            else if (_prev.y > _me.y)
            {
                _objectName = "tile_on_move_up";
            }
            else if (_prev.y < _me.y)
            {
                _objectName = "tile_on_move_down";
            }
        }
        else
        {
            // Both neighbours in the same row or column means a straight piece.
            if( (_prev.y == _me.y && _next.y == _me.y) )
            {
                _objectName = "tile_on_move_leftright";
            }
            else if( (_prev.x == _me.x && _next.x == _me.x) )
            {
                _objectName = "tile_on_move_updown";
            }
            else if ( (_prev.x < _me.x && _next.y < _me.y) ||
                      (_prev.y < _me.y && _next.x < _me.x) )
            {
                _objectName = "tile_on_move_upleft";
            }
            else if ((_prev.x > _me.x && _next.y < _me.y) ||
                      (_prev.y < _me.y && _next.x > _me.x))
            {
                _objectName = "tile_on_move_upright";
            }
            else if ((_prev.x < _me.x && _next.y > _me.y) ||
                      (_prev.y > _me.y && _next.x < _me.x))
            {
                _objectName = "tile_on_move_leftdown";
            }
            else if ((_prev.x > _me.x && _next.y > _me.y) ||
                      (_prev.y > _me.y && _next.x > _me.x))
            {
                _objectName = "tile_on_move_rightdown";
            }
        }

        // Safe paths use the "_g" variant of the same shape, which Awake preloaded alongside the
        // plain one.
        if (safe)
        {
            _objectName += "_g";
        }

        naviObject = m_PathCache.Instantiate(Strings.GetResourcePath(Strings.Path.dungeon, _objectName));

        return naviObject;
    }
    
    #endregion

    /// <summary>
    /// Loads the tile prefab, starts the play routine, and binds the back button to toggle the stop
    /// popup.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        Debug.Log("Awake() state " + Global.Inst.loadState);

        // MakeTileObject instantiates this prefab, so it is loaded before StartPlay begins setting
        // up the board.
        tileObjPrefab = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(Strings.GetResourcePath(Strings.Path.dungeon, "TileObject"), false);

        StartPlay();

        // A back press opens the stop popup when it is not showing and closes it when it is.
        SetBackButtonCB(() =>
        {
            if (dungeonHUDControl.stopPopup.isActiveAndEnabled == false )
            {
                dungeonHUDControl.stopPopup.ShowPopup();
            }
            else
            {
                dungeonHUDControl.stopPopup.Hide();
                dungeonHUDControl.stopPopup.ClosePopup();
            }
        });
    }

    /// <summary>
    /// Polls the pointer each frame in a fixed order: a tap during DICE_ROLL tries to stop the
    /// dice, a new press picks the tile and prop under it, a release either ends a drag or clicks
    /// the pressed tile, and while a press is held the long-press timers and the drag threshold are
    /// checked.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Without an EventSystem, none of the UI-over checks below can run, so input is ignored.
        if ( EventSystem.current == null)
        {
            return;
        }

         // Two or more touches on mobile count as multi-touch: no new press starts, and an active
         // press is released as if the finger had lifted.
         bool isMultiTouch = false;
            if( Application.isMobilePlatform && Input.touchCount > 1)
            {
                isMultiTouch = true;
            }

       // Works apart from the press logic below; during DICE_ROLL, a click that has not selected a
       // UI object tries to stop the dice.
       if( Input.GetMouseButtonDown(0) && MonoSingle<BoardLogic>.mThis.BoardState == BoardState.DICE_ROLL
            && EventSystem.current.currentSelectedGameObject == null )
        {
            MonoSingle<BoardUI>.mThis.TryStopDice();
        }
                    
        // Also accepts a held button, so a hold that continues after a multi-touch release starts
        // a new press on the next frame.
        if ((Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)) && m_MouseDown == false && isMultiTouch == false)
        {
            m_MouseDown = true;
            m_MouseOldPositon = Input.mousePosition;

            // A zero direction makes RaycastAll a point test at the pointer; the first hit tagged
            // TileObject is taken and the loop stops there.
            Vector3 raypos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(raypos, Vector2.zero);
            foreach (RaycastHit2D ray in hits)
            {
                if (ray.collider != null)
                {
                    if (ray.collider.gameObject.tag == "TileObject")
                    {
                        PickTileObject = ray.collider.gameObject.GetComponent<TileObject>();
                        
                        // A tile with a movable object restarts the long-press path timer and
                        // clears any path already shown.
                        if( PickTileObject.IsMoveableOjbectOn())
                        {
                            ShowPathTileObject = null;
                            ElapseDownTime = 0;
                        }
                        
                        // Only the first enabled prop on the tile is taken, and only if no prop
                        // was picked yet.
                        if( PickPropObject == null )
                        {
                            var buffer = BoardManager.inst.GetEnablePropList(PickTileObject.x, PickTileObject.y);
                            if ( buffer != null && buffer.Count > 0 )
                            {
                                PropProperty prop = buffer[0];
                                PickPropObject = prop.propObject;
                                ShowPropObject = null;
                                ElapsePickPropDownTime = 0;
                            }
                        }
                        break;
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0) || Input.GetMouseButton(0) == false || isMultiTouch )
        {
            if (m_MouseDown)
            {
                if( ShowPropObject != null)
                {
                    ShowPropObject.Hide();
                }
                ShowPathTileObject = null;

                // A drag is never treated as a tap on release.
                if (m_Draging)
                {
                    OnEndDrag();
                }
                else if( EventSystem.current.IsPointerOverGameObject() == false || EventSystem.current.currentSelectedGameObject == null)
                {
                    if (PickTileObject != null)
                    {
                        Vector3 raypos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        RaycastHit2D[] hits = Physics2D.RaycastAll(raypos, Vector2.zero);
                        foreach (RaycastHit2D ray in hits)
                        {
                            if (ray.collider != null)
                            {
                                if (ray.collider.gameObject.tag == "TileObject")
                                {
                                    TileObject tileObject = ray.collider.gameObject.GetComponent<TileObject>();
                                    if (tileObject == PickTileObject)
                                    {
                                        // Enemy actors are brought back out of hide mode before
                                        // the tile's tap handler runs.
                                        EnemyBoardActor.EnemyActorsReleaseHideMode(0.2f);
                                        PickTileObject.OnTileClick();
                                    }
                                }
                            }
                        }
                    }
                }

                // Every press-related field is reset here so the next press starts clean, whatever
                // happened during this one.
                m_Draging = false;

                PickTileObject = null;
                PickPropObject = null;
                m_MouseDown = false;

                if (ShowPropObject != null)
                {
                    ShowPropObject.Hide();
                }
                ShowPropObject = null;

                // Starts the fade-out of any path preview that the long press opened.
                ReleasePathNavigate();
            }
        }

        // Reference screen area used to scale the drag threshold; at 1920x1080 the rate is 2073600
        // / 921600 = 2.25, so a drag starts once the squared movement passes 22.5, about 4.7
        // pixels in one frame.
        float ScreenRateW = 960* 960;
        if ( m_MouseDown )
        {
            if ( PickTileObject != null)
            {
                // After the configured hold time on a tile with a movable object, the path preview
                // opens once, and the tile is dropped from PickTileObject so the release does not
                // also click it.
                if ( PickTileObject.IsMoveableOjbectOn() && ShowPathTileObject == null)
                {
                    ElapseDownTime += Time.deltaTime;
                    if (ElapseDownTime > GameSetting.Inst.DungeonHelpPopupShowTime)
                    {
                        ShowPathTileObject = PickTileObject;
                        PickTileObject = null;

                        if( ShowPathTileObject.onShowPath != null)
                        {
                            ShowPathTileObject.onShowPath();
                        }
                    }
                }

                // The prop tooltip works the same way: it opens once after the hold time and the
                // picked prop is dropped.
                if (PickPropObject != null && ShowPropObject == null)
                {
                    ElapsePickPropDownTime += Time.deltaTime;
                    if (ElapsePickPropDownTime > GameSetting.Inst.DungeonHelpPopupShowTime)
                    {
                        GameObject go = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIDungeon, "PropToolTip"));
                        ShowPropObject = go.GetComponent<PropToolTip>();
                        ShowPropObject.Show(PickPropObject, Camera.main, MonoSingle<BoardUI>.mThis.fgCamera, MonoSingle<BoardUI>.mThis.transform);
                        PickPropObject = null;
                    }
                }
            }

            Vector2 delta = Input.mousePosition - m_MouseOldPositon;

            float rate =  (Screen.width * Screen.height) / ScreenRateW;
            // Dragging only starts off UI, after the tutorial is cleared and past the scaled
            // threshold; the delta is zeroed so the camera does not jump by the movement that
            // crossed the threshold.
            if (EventSystem.current.IsPointerOverGameObject() == false && m_Draging == false && Singleton<TutorialManager>.Instance.isClearTutorial == true && delta.sqrMagnitude > 10.0f * rate)
            {
                OnBeginDrag();
                delta = Vector2.zero;
                m_Draging = true;
            }

            // While dragging, the camera moves only on frames where the pointer actually moved.
            if (m_Draging && m_MouseOldPositon != Input.mousePosition )
            {
                OnDrag(delta);
            }
            m_MouseOldPositon = Input.mousePosition;
        }
    }

    /// <summary>
    /// Unsubscribes onGlobalInitialized so a destroyed board does not keep receiving the global
    /// event.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        Global.Inst.evtGlobalInitialized -= onGlobalInitialized;
    }

    /// <summary>
    /// Unsubscribes itself on its first call, so it runs at most once per subscription and only
    /// logs the load state.
    /// </summary>
    private void onGlobalInitialized()
    {
        Debug.Log(Logger.Write(new object[]{ "onGlobalInitialized" }));

        //  game initialized.
        Global.Inst.evtGlobalInitialized -= onGlobalInitialized;

        Debug.Log("onGlobalInitialized() state " + Global.Inst.loadState);
    }

    /// <summary>
    /// Hands the event position to the camera manager as the look target for its "Battle"
    /// transition, along with fixed tuning arguments.
    /// </summary>
    public void ToBattle( Vector3 _EnvetPos)
    {
        CameraDirectionManager pCPScript = Singleton<CameraDirectionManager>.Instance;

        Vector3 _LookTarget;

        _LookTarget = _EnvetPos;

        pCPScript.ToBattle(_LookTarget, "Battle", 1, 0, 0f, 10f, 1000f);
    }
    
    //---------------------------------------------------------------------
    //  Play
    //---------------------------------------------------------------------
    void StartPlay()
    {
        StartCoroutine(StartPlayRoutine());
    }
    
    /// <summary>
    /// Sets up the board each time the scene opens, including when it comes back from a battle. The
    /// battle result is consumed first: a win with no boss prop left clears the board, and a loss
    /// or give-up ends it. Otherwise the background is created, the manager and UI are initialised
    /// with a six-sided dice, the jamming intro plays on first entry only, and
    /// FirstPlayerPostionCheck picks whose turn comes next.
    /// </summary>
    IEnumerator StartPlayRoutine()
    {
        // A recorded battle result means the scene was reopened after a battle; wins add to the
        // board's win count and background music is not restarted.
        if (BattleManager.inst.m_BattleResult != BattleLogic.BATTLE_RESULT.None)
        {
            if (BattleManager.inst.m_BattleResult == BattleLogic.BATTLE_RESULT.BattleWin)
            {
                BoardManager.inst.m_WinBattleCount++;
            }
        }
        else   //  전투가 끝나고 보만판에 돌아온 것이 아니면, 배경 음악 재생.
        {
            Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.Music, BoardManager.inst.m_Dungeon.dungeonSound));
        }
        
        // A win only ends the board when no boss prop remains in the prop list; otherwise play
        // continues on the board.
        if (BattleManager.inst.IsWin())
        {
            var list = BoardManager.inst.m_PropList.FindAll((obj) => { return obj.eventType == DgEvent.boss; });
            if (list.Count <= 0)
            {
                MusicController.AllStop();
                boardUI.SetRewardMode(true);
                yield return ChangeState(BoardState.BOARD_CLEAR);
            }
        }
        else if (BattleManager.inst.IsLose())
        {
            MusicController.AllStop();
            boardUI.SetRewardMode(true);
            yield return ChangeState(BoardState.BOARD_FAIL);
        }
        else if (BattleManager.inst.IsGiveup())
        {
            MusicController.AllStop();
            boardUI.SetRewardMode(true);
            yield return ChangeState(BoardState.BOARD_GIVEUP);
        }
        // Resets the result so it is consumed once and a later scene load does not count it again.
        BattleManager.inst.m_BattleResult = BattleLogic.BATTLE_RESULT.None;

        // If the board is already in an end state, the routine stops here without ever finishing,
        // so the board is not rebuilt.
        if (BoardState == BoardState.BOARD_CLEAR || BoardState == BoardState.BOARD_SUCCESS || BoardState == BoardState.BOARD_FAIL || BoardState == BoardState.BOARD_GIVEUP)
        {
            while (true)
            {
                yield return null;
            }
        }  

        
        _Datatable.Dungeon data;
        if (Datatable.Inst.dtDungeon.TryGetValue(BoardManager.inst.dungeonID, out data))
        {
            GameObject bg = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.DungeonBG, data.dungeonBG));
        }

        tileLayout.SetActive(true);
        propLayout.SetActive(true);
        enemyTurnEffect.SetActive(false);
        boardUI.SetRewardMode(false);
        
        BoardManager.inst.Init();
        boardUI.Init();
        // The board always starts in six-sided dice mode with the user's chosen dice, even when
        // cards changed the mode before a battle.
        BoardManager.inst.ChangeDiceMode(LDHandler.Inst.m_PlayUser.useDice, DiceMode.DICE_6);
        // Restores the facing the player actor had when the board was left.
        if( BoardManager.inst.SaveDirection != GObject.Direction.none)
        {
            playerObject.LookDirection = BoardManager.inst.SaveDirection;
        }


		// First entry shows the rate without jamming and then animates the drop caused by jamming;
		// later entries set the jammed rate at once, including the keeper's effect if the keeper
		// is present.
		if( BoardManager.inst.m_Initialized == false)
        {
            float rate = LDHandler.Inst.m_PlayUser.CurrentDice.DiceControlRate(BoardManager.inst.diceMode, false, false);
            MonoSingle<DiceRateGauge>.mThis.SetCurrentRate(rate);
            MonoSingle<DiceRateGauge>.mThis.SetCurrentRateText(rate);
            yield return StartCoroutine(DungeonEnterJammingDirection());
            BoardManager.inst.m_Initialized = true;
        }
        else
        {
            float rate = LDHandler.Inst.m_PlayUser.CurrentDice.DiceControlRate(BoardManager.inst.diceMode, true, BoardManager.inst.isKeeperExisting);
            MonoSingle<DiceRateGauge>.mThis.SetCurrentRate(rate);
            MonoSingle<DiceRateGauge>.mThis.SetCurrentRateText(rate);
        }
        // Runs the start-tile collision check and then chooses the opening state, so no turn state
        // is entered before it.
        FirstPlayerPostionCheck();

        Singleton<SubTutorialManager>.Instance.CheckDungeonEvent(this, null);
    }

    /// <summary>
    /// Spawns the dice debuff effect under the parent, pushed 10000 units along z, and picks the
    /// distortion and camera shake from the rate: at 1 or more, distortion 64 and no shake; from
    /// 0.7, 64 with one camera-effect row; from 0.3, 128 with another; below 0.3, 256 with a third.
    /// For example, a rate of 0.5 falls in the third band.
    /// </summary>
    void JammingEffect(Transform _parent, float _rate)
    {
        GameObject objEffect = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeon, "dungeon_dicedebuff01"));
        _parent.AddChild(objEffect);
        objEffect.transform.localPosition += Vector3.forward * 10000;
        // Reading .material gives this renderer its own material instance, so the distortion set
        // below affects only this effect.
        Material pMaterial = objEffect.GetComponentInChildren<Renderer>().material;

        if (_rate >= 1f)
        {
            Debug.Info("JammingEffect Level 1");
            pMaterial.SetFloat("Distortion", 64);
        }
        else if (_rate >= 0.7f)
        {
            Debug.Info("JammingEffect Level 2");
            _Datatable.CameraVFX dtcameraVFX = null;
            Datatable.Inst.dtCameraVFX.TryGetValue(62, out dtcameraVFX);
            Singleton<CameraDirectionManager>.Instance.Shake(dtcameraVFX.numberOfShakes, dtcameraVFX.shakeAmount.GetVector(), Vector3.zero, (float)dtcameraVFX.shakeDistance, (float)dtcameraVFX.shakeSpeed, (float)dtcameraVFX.decayRate);
            pMaterial.SetFloat("Distortion", 64);
        }
        else if (_rate >= 0.3f)
        {
            Debug.Info("JammingEffect Level 3");
            _Datatable.CameraVFX dtcameraVFX = null;
            Datatable.Inst.dtCameraVFX.TryGetValue(61, out dtcameraVFX);
            Singleton<CameraDirectionManager>.Instance.Shake(dtcameraVFX.numberOfShakes, dtcameraVFX.shakeAmount.GetVector(), Vector3.zero, (float)dtcameraVFX.shakeDistance, (float)dtcameraVFX.shakeSpeed, (float)dtcameraVFX.decayRate);
            pMaterial.SetFloat("Distortion", 128);
        }
        else
        {
            Debug.Info("JammingEffect Level 4");
            _Datatable.CameraVFX dtcameraVFX = null;
            Datatable.Inst.dtCameraVFX.TryGetValue(60, out dtcameraVFX);
            Singleton<CameraDirectionManager>.Instance.Shake(dtcameraVFX.numberOfShakes, dtcameraVFX.shakeAmount.GetVector(), Vector3.zero, (float)dtcameraVFX.shakeDistance, (float)dtcameraVFX.shakeSpeed, (float)dtcameraVFX.decayRate);
            pMaterial.SetFloat("Distortion", 256);
        }

        
    }

	/// <summary>
	/// Plays only when the dungeon has entry jamming: the effect goes on the board camera with the
	/// jammed rate, the gauge animates down to that rate over 1.5 s, and a 1-second pause follows
	/// before play starts.
	/// </summary>
	IEnumerator DungeonEnterJammingDirection()
	{
        if (BoardManager.inst.jammingDungeonEnter > 0)
        {
            float oldVal = LDHandler.Inst.m_PlayUser.CurrentDice.DiceControlRate(BoardManager.inst.diceMode, false, false);
            float newVal = LDHandler.Inst.m_PlayUser.CurrentDice.DiceControlRate(BoardManager.inst.diceMode, true, false);

            JammingEffect(MonoSingle<BoardCamera>.mThis.transform, newVal);

            yield return MonoSingle<DiceRateGauge>.mThis.DirectionDcreaseRate(global::DiceRateGauge.RateDecreaseReason.DungeonEnter, newVal, 1.5f);

            yield return new WaitForSeconds(1f);
        }
	}

    /// <summary>
    /// Played once, on the keeper's first appearance: a debuff effect attaches to the keeper, and
    /// the gauge animates down to the rate that counts both the dungeon's jamming and the keeper.
    /// </summary>
    IEnumerator DungeonKeeperJammingDirection(GameObject keeper)
    {
        float oldVal = LDHandler.Inst.m_PlayUser.CurrentDice.DiceControlRate(BoardManager.inst.diceMode, true, false);
        float newVal = LDHandler.Inst.m_PlayUser.CurrentDice.DiceControlRate(BoardManager.inst.diceMode, true, true );

        GameObject objEffect = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeon, "mon_dicedebuff01"));
        keeper.AddChild(objEffect);

        JammingEffect(keeper.transform, newVal);

        yield return MonoSingle<DiceRateGauge>.mThis.DirectionDcreaseRate(global::DiceRateGauge.RateDecreaseReason.DungeonKeeper, newVal, 1.5f);
    }


    /// <summary>
    /// Hides the board layers, switches the UI to reward mode and opens the reward panel with the
    /// server reply; bShow keeps a second call from opening another panel.
    /// </summary>
    public void ShowRewardPanel(RecvData recv, BoardManager.DungeonEntryType dungeonType)
    {
        if (bShow == false)
        {
            tileLayout.SetActive(false);
            propLayout.SetActive(false);
            enemyTurnEffect.SetActive(false);

            boardUI.SetRewardMode(true);

            BoardRewardPanel rewardPanel = Singleton<ObjectFactory>.Instance.CreateUI("BoardRewardPanel").GetComponent<BoardRewardPanel>();
            rewardPanel.Show(recv, dungeonType);

            // Clears the battle result so StartPlayRoutine does not act on it again.
            BattleManager.inst.m_BattleResult = BattleLogic.BATTLE_RESULT.None;
            
            bShow = true;
        }
    }
    #region receive packet 보상서버 적용
    /// <summary>
    /// Applies a clear reply to the local user. The payload key follows the entry type; exp, level
    /// and energy come from its userInfo, and box, bag and rare-box rewards are applied. When a box
    /// or bag held a fellow, the jobs, skins, characters, units and skill lists are all refreshed
    /// from the reply; otherwise only the new job entries are applied.
    /// </summary>
    void ApplyRewards(RecvData recv, BoardManager.DungeonEntryType _entryType)
    {
        IDictionary dataDungeonClear = null;
        if (_entryType == BoardManager.DungeonEntryType.Weekly)
        {
            dataDungeonClear = recv.GetData(RES_CMDS.ClearWeeklyDungeon);
        }
        else if (_entryType == BoardManager.DungeonEntryType.Tower)
        {
            dataDungeonClear = recv.GetData(RES_CMDS.ClearTowerDungeon);
        }
        else if (_entryType == BoardManager.DungeonEntryType.Normal)
        {
            dataDungeonClear = recv.GetData(RES_CMDS.ClearDungeon);
        }

        // Dice data comes from a separate key of the reply and is applied whatever the entry type.
        IDictionary recvDices = recv.GetData(RES_CMDS.Dices);
        if (recvDices != null)
        {
            LDHandler.Inst.m_PlayUser.Dices.UpdateValues(recvDices);
        }


        IDictionary recvUserInfo = (IDictionary)dataDungeonClear["userInfo"];
        int newExp = Convert.ToInt32(recvUserInfo["newExp"]);
        int newLevel = Convert.ToInt32(recvUserInfo["newLevel"]);
        int newEnergy = Convert.ToInt32(recvUserInfo["newEnergy"]);

        LDHandler.User User = LDHandler.Inst.m_PlayUser;

        // The level-up event fires before User.level is overwritten, so the user still holds the
        // old level during the handler.
        if (User.level < newLevel)
        {
            Singleton<GameManager>.Instance.evt_LevelUp(newLevel);
        }

        User.totalExp = newExp;
        User.level = newLevel;
        User.Energy = newEnergy;

	 
        IDictionary jobInfo = (IDictionary)dataDungeonClear["jobInfo"];
        IDictionary newItemList = (IDictionary)jobInfo["new"];

        IDictionary rewards = (IDictionary)dataDungeonClear["rewards"];

        // Set when either the box or the bag rewards contain a fellow; rare boxes do not affect
        // it.
        bool isExistFellow = false;

        if (rewards != null)
        {
            if (rewards.Contains("box") == true)
            {
                IDictionary boxRewards = (IDictionary)rewards["box"];
                boxRewards.ApplyRewardItems();

                if (boxRewards.IsExistFellowInRewardItems() == true)
                {
                    isExistFellow = true;
                }
            }

            if (rewards.Contains("bag") == true)
            {
                IDictionary bagRewards = (IDictionary)rewards["bag"];
                bagRewards.ApplyRewardItems();

                if (bagRewards.IsExistFellowInRewardItems())
                {
                    isExistFellow = true;
                }
            }

            if (rewards.Contains("rarebox") == true)
            {
                IList rareBoxRewardList = (IList)rewards["rarebox"];
                rareBoxRewardList.ApplyRewardRareBoxes();
            }
        }

        // A fellow reward can touch several collections, so every one present in the reply is
        // refreshed.
        if (isExistFellow)
        {
            IDictionary recvJobBag = recv.GetData(RES_CMDS.Jobs);
            if (recvJobBag != null)
            {
                User.JobBag.UpdateValues(recvJobBag);
            }

            IDictionary recvSkin = recv.GetData(RES_CMDS.Skins);
            if (recvSkin != null)
            {
                User.Skins.UpdateValues(recvSkin);
            }

            IDictionary recvCharacters = recv.GetData(RES_CMDS.Characters);
            if (recvCharacters != null)
            {
                User.Characters.UpdateValues(recvCharacters, User.UpdateCB_Character);
            }

            IDictionary recvUnits = recv.GetData(RES_CMDS.Units);
            if (recvUnits != null)
            {
                User.Units.UpdateValues(recvUnits, User.UpdateCB_Unit);

            }

            IDictionary recvActiveSkills = recv.GetData(RES_CMDS.ActiveSkills);
            if (recvActiveSkills != null)
            {
                User.ActiveSkills.UpdateValues(recvActiveSkills);
            }

            IDictionary recvPassiveSkills = recv.GetData(RES_CMDS.PassiveSkills);
            if (recvPassiveSkills != null)
            {
                User.PassiveSkills.UpdateValues(recvPassiveSkills);
            }
        }
        else
        {
            // Without a fellow, each key of jobInfo's "new" table is turned into an int job id and
            // its value written into the job bag.
            if (newItemList != null)
            {
                foreach (object key in newItemList.Keys)
                {
                    int id = Convert.ToInt32(key);
                    User.JobBag.UpdateValue(id, newItemList[key]);
                }
            }
        }

    }
    #endregion

    #region //  Drag
    /// <summary>
    /// Only logs the scroll value.
    /// </summary>
    public void OnScrollChange(Vector2 v)
    {
        Debug.Log(v.x + " " + v.y);
    }

    /// <summary>
    /// Forwards the per-frame pointer delta to the board camera.
    /// </summary>
    public void OnDrag( Vector2 delta)
    {
        MonoSingle<BoardCamera>.mThis.Drag(delta);
    }

    /// <summary>
    /// Starts the camera drag and puts prop actors into hide mode over 0.2 s.
    /// </summary>
    public void OnBeginDrag()
    {
        MonoSingle<BoardCamera>.mThis.BeginDrag();
        PropActor.PropActorsHideMode(0.2f);
    }

    /// <summary>
    /// Ends the camera drag and takes prop actors out of half-hide mode over 0.2 s.
    /// </summary>
    public void OnEndDrag()
    {
        MonoSingle<BoardCamera>.mThis.EndDrag();
        PropActor.PropActorsReleaseHalfHideMode(0.2f);
    }
    #endregion

    //---------------------------------------------------------------------
    //  던전 UI 버튼 콜백들
    //---------------------------------------------------------------------
    public void ReturnToMap()
    {
        BoardManager.inst.Cleanup();

        if (BoardManager.inst.isWeeklyDungeon)  //  요일던전
        {
            Singleton<GameSceneManager>.Instance.LoadSceneLevel("DayDungeon");
        }
        else if (BoardManager.inst.isTowerDungeon)  //  무한던전
        {
            Singleton<GameSceneManager>.Instance.LoadSceneLevel("InfiniteDungeon");
        }
        else if (BoardManager.inst.isNormalDungeon)  //  월드 던전
        {
            Singleton<GameSceneManager>.Instance.LoadSceneLevel("World");
        }
    }

    /// <summary>
    /// Guarded by RetringDungeon so only the first tap starts the retry.
    /// </summary>
    public void GoReBattle()
    {
        if (RetringDungeon == false)
        {
            RetringDungeon = true;
            RetryDungeonRoutine();
        }
    }

    /// <summary>
    /// Cleans up the board manager before loading the home scene.
    /// </summary>
    public void GoToHome()
    {
        BoardManager.inst.Cleanup();

        Singleton<GameSceneManager>.Instance.LoadSceneLevel("Home");
    }

    #region //  맵에 배치된 타일, 프랍 오브젝트 생성/반환, 월드포인트 획득...
    /// <summary>
    /// Instantiates the tile prefab under tileLayout and stores it in m_TileObjects at (x, y); the
    /// grid must already be allocated by MakeTileObjects.
    /// </summary>
    TileObject MakeTileObject(int x, int y, Sprite _sprite)
    {
        GameObject obj = (GameObject)Instantiate(tileObjPrefab);
        obj.transform.parent = tileLayout.transform;
       
        TileObject tileObject = obj.GetComponent<TileObject>().SetData(x, y, _sprite);

        m_TileObjects[x, y] = tileObject;

        return tileObject;
    }

    /// <summary>
    /// Bounds come from BoardManager's width and height and not from the array, so this matches
    /// FindTileObject only while the grid was sized from those values.
    /// </summary>
    public TileObject GetTileObject(int x, int y)      //  타일 오브젝트 획득
    {
        if (x >= 0 && y >= 0 && x < BoardManager.inst.width && y < BoardManager.inst.height)
        {
            return m_TileObjects[x, y];
        }
        return null;
    }

    /// <summary>
    /// Allocates the tile grid and creates a tile for each board cell with a non-negative value,
    /// choosing the main sprite or a random sub-tile. It records the tiles' local extent for the
    /// camera bounds and the padded touch rectangle. Cells with negative values stay null, which is
    /// why every grid walk checks for null.
    /// </summary>
    public void MakeTileObjects(_Datatable.DungeonTileSet _tileSetInfo)
    {
        m_TileObjects = new TileObject[BoardManager.inst.width, BoardManager.inst.height];
        // Starting from the extreme values lets the first tile set every bound.
        minX = float.MaxValue;
        minY = float.MaxValue;
        maxX = float.MinValue;
        maxY = float.MinValue;

        Sprite[] spr = Singleton<ObjectFactory>.Instance.LoadAtlas( Strings.GetResourcePath(Strings.Path.DungeonAtlas, _tileSetInfo.atlasName));
        

        // Sub-tile names come as one comma-separated string.
        string[] subTiles = _tileSetInfo.subTiles.Split(new char[] { ',' });

        for (int y = 0; y < BoardManager.inst.height; ++y)
        {
            for (int x = 0; x < BoardManager.inst.width; ++x)
            {
                if (BoardManager.inst.boardAt(x, y) >= 0)
                {
                    string spriteName;
                    // With mainTileRate 0.8, a draw from 0 to 1 picks the main tile about 80% of
                    // the time; otherwise the int Range picks a sub-tile index from 0 up to Length
                    // - 1, for example 0 to 2 for "a,b,c".
                    if (UnityEngine.Random.Range(0f, 1f) <= _tileSetInfo.mainTileRate)
                    {
                        spriteName = _tileSetInfo.mainTile;
                    }
                    else
                    {
                        spriteName = subTiles[UnityEngine.Random.Range(0, subTiles.Length)];
                    }
                    var tile = MakeTileObject(x, y,spr.FindSprite(spriteName));

                    if (minX > tile.transform.localPosition.x)
                    {
                        minX = tile.transform.localPosition.x;
                    }
                    if (maxX < tile.transform.localPosition.x)
                    {
                        maxX = tile.transform.localPosition.x;
                    }
                    if (minY > tile.transform.localPosition.y)
                    {
                        minY = tile.transform.localPosition.y;
                    }
                    if (maxY < tile.transform.localPosition.y)
                    {
                        maxY = tile.transform.localPosition.y;
                    }
                }
            }
        }

        // The camera gets the exact tile extent; only the touch rectangle below is padded.
        MonoSingle<BoardCamera>.mThis.SetBounds(minX, minY, maxX, maxY);

        // Pads by 100 units on every side; for example, tiles spanning x -300..500 give a
        // rectangle from -400 to 600.
        m_MinMaxRect.xMin = minX -100.0f;
        m_MinMaxRect.xMax = maxX + 100.0f;
        m_MinMaxRect.yMin = minY - 100.0f;
        m_MinMaxRect.yMax = maxY + 100.0f;
    }

    /// <summary>
    /// Tests a position against the padded tile rectangle set by MakeTileObjects.
    /// </summary>
    public bool IsContainsMap(Vector2 ptWorldPosition)
    {
        return m_MinMaxRect.Contains(ptWorldPosition);
    }

    /// <summary>
    /// Creates objects for every prop that has not disappeared and whose event type is neither none
    /// nor random.
    /// </summary>
    public void MakePropObjects()
    {
        foreach (PropProperty prop in BoardManager.inst.m_PropList)
        {
            if (prop.state != PropState.DISAPPEAR && prop.eventType != DgEvent.none && prop.eventType != DgEvent.random)
            {
                MakePropObject(prop);
            }
        }
    }

    /// <summary>
    /// Builds a hidden actor for the friend's first character under propLayout, with a fresh
    /// player-type prop at (0,0) as its prop data.
    /// </summary>
    public PlayerBoardActor MakeFriendActor(LDHandler.User _user)
    {
        var character = _user.Characters.First().Value;
        m_FriendActor = Singleton<CharacterCache>.Instance.CreateSpineActor<PlayerBoardActor>(_user, character);       
        m_FriendActor.CharactorInfo = character;

        GameObject objAddChild = m_FriendActor.gameObject;
        propLayout.transform.AddChild(objAddChild);

        var prop = new PropProperty(0, null);
        prop.eventType = DgEvent.player;
        prop.x = 0;
        prop.y = 0;
        m_FriendActor.SetPropData(prop);
        m_FriendActor.RenderEnable(false);
        return m_FriendActor;
    }

	/// <summary>
	/// Creates the scene object for one prop. The player uses the user's leader character, battle
	/// and boss props use the character from their dungeon-battle row, the keeper uses a fixed
	/// character and starts hidden, and every other event loads a prop resource. The object is then
	/// shown or hidden by the prop's state, and BoardManager.inst.OnPropChange is told now and on
	/// every later state change.
	/// </summary>
	IPropObject MakePropObject( PropProperty prop)
    {
        IPropObject propObject = null;

        GameObject gameObject = null;

        var user = LDHandler.Inst.m_PlayUser;

        // The player actor is created only when a leader character is found, and it is registered
        // with BoardManager as the player object.
        if ( prop.eventType == DgEvent.player )
        {
            var character = GameExtendsMethod.FindLeaderCharacter(user.Units);

            if (character != null)
            {
                var actor = Singleton<CharacterCache>.Instance.CreateSpineActor<PlayerBoardActor>(user, character);
                actor.CharactorInfo = character;
                gameObject = actor.gameObject;
                propObject = gameObject.GetComponent<PropActor>();


                GameObject objAddChild = gameObject;
                propLayout.transform.AddChild(objAddChild);

                // Any child object named HP is deactivated on board actors.
                Transform pTransHP = gameObject.transform.FindInAllChilds("HP");
                if (pTransHP != null)
                {
                    pTransHP.gameObject.SetActive(false);
                }

                actor.PlayAction(Strings.AniType.stand, true);
                // The prop's DefaultLook is cast to the actor's direction enum.
                actor.LookDirection = (GObject.Direction)prop.DefaultLook;
            }

            BoardManager.inst.playerObject = propObject as PlayerBoardActor;
        }
        else if (prop.eventType == DgEvent.battle || prop.eventType == DgEvent.boss)
        {
            // The board character comes from the dungeon-battle row this prop points to; every
            // enemy is built at level 1.
            int characterId = Datatable.Inst.dtDungeonBattle[prop.dungeonBattleUid].boardCharacterId;

            _Datatable.Character dtCharacter;
            Datatable.Inst.dtCharacter.TryGetValue(characterId, out dtCharacter);

            _Datatable.Skin dtDefaultSkin = dtCharacter.FindDefaultSkinData();

            LDHandler.CharacterInfo character = Singleton<ObjectFactory>.Instance.CreateDefaultCharacterInfo(characterId, 1);

            EnemyBoardActor enemy = Singleton<ObjectFactory>.Instance.CreateSpineActor<EnemyBoardActor>(character);

            // Boss props differ from battle props only by an extra aura effect attached to the
            // actor.
            if (prop.eventType == DgEvent.boss)
            {
                GameObject objBossAura = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeon, "prop_boss_aura01"));
                enemy.AddChild(objBossAura);
            }

            enemy.CharactorInfo = character;
            gameObject = enemy.gameObject;
            propObject = gameObject.GetComponent<PropActor>();

            GameObject objAddChild = gameObject;
            propLayout.transform.AddChild(objAddChild);

            Transform pTransHPEnemy = gameObject.transform.FindInAllChilds("HP");
            if( pTransHPEnemy != null)
            {
                pTransHPEnemy.gameObject.SetActive(false);
            }

            enemy.m_MonsterCharacterID = characterId;
            enemy.PlayAction(Strings.AniType.stand, true);
            enemy.LookDirection = (GObject.Direction)prop.DefaultLook;
        }
        else if (prop.eventType == DgEvent.dk)
        {
            int characterId = 999991;

            _Datatable.Character dtCharacter;
            Datatable.Inst.dtCharacter.TryGetValue(characterId, out dtCharacter);

            _Datatable.Skin dtDefaultSkin = dtCharacter.FindDefaultSkinData();

            LDHandler.CharacterInfo character = Singleton<ObjectFactory>.Instance.CreateDefaultCharacterInfo(characterId, 1);

            EnemyBoardActor enemy = Singleton<ObjectFactory>.Instance.CreateSpineActor<EnemyBoardActor>(character);

            enemy.CharactorInfo = character;
            gameObject = enemy.gameObject;
            propObject = gameObject.GetComponent<PropActor>();

            GameObject objAddChild = gameObject;
            propLayout.transform.AddChild(objAddChild);

            Transform pTransHPEnemy = gameObject.transform.FindInAllChilds("HP");
            if (pTransHPEnemy != null)
            {
                pTransHPEnemy.gameObject.SetActive(false);
            }

            enemy.m_MonsterCharacterID = characterId;
            enemy.PlayAction(Strings.AniType.stand, true);
            enemy.LookDirection = (GObject.Direction)prop.DefaultLook;

            gameObject.SetActive(false);            //  던전 키퍼의 경우, 숨겨놨다가 튜토리얼이 끝난 다음 보여준다.
        }
        else
        {
            #region // 프랍 오브젝트 생성
            string resourceName = prop.ResourceName;
            // Slide and bow resources come in one variant per facing, named by appending "_" and
            // the lower-case name of the DefaultLook direction.
            if (prop.eventType == DgEvent.slide || prop.eventType == DgEvent.bow)
            {
                GObject.Direction d = (GObject.Direction)prop.DefaultLook;
                resourceName = string.Format("{0}_{1}", resourceName, d.ToString().ToLower());

            }
            GameObject resourceObject = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(Strings.GetResourcePath(Strings.Path.dungeon, resourceName));
            gameObject = (GameObject)Instantiate(resourceObject);

            // Barricades and bows get their own components and every other prop uses
            // DefaultPropObject; GetOrAddComponent reuses one already on the prefab.
            if (prop.eventType == DgEvent.barricade)
            {
                propObject = gameObject.GetOrAddComponent<BarricadeObject>();
            }
            else if (prop.eventType == DgEvent.bow)
            {
                propObject = gameObject.GetOrAddComponent<BowPropObject>();
            }
            else
            {
                propObject = gameObject.GetOrAddComponent<DefaultPropObject>();
            }
            #endregion
        }

        propObject.SetPropData(prop);

        // Props are visible in the IDLE, DONE and ACTIVE states.
        bool isActive = prop.state == PropState.IDLE || prop.state == PropState.DONE || prop.state == PropState.ACTIVE;

        // Bows, barricades and buttons stay visible while INACTIVE as well.
        if (prop.eventType == DgEvent.bow || prop.eventType == DgEvent.barricade || prop.eventType == DgEvent.button)
        {
            if (prop.state == PropState.INACTIVE)
            {
                isActive = true;
            }
        }

        if (isActive == false)
        {
            Debug.Info(gameObject.name + " is Inactivate!!   state : " + prop.state);
        }
        gameObject.SetActive(isActive);

        // Reports the starting state once, so listeners see the prop before any change happens.
        if (BoardManager.inst.OnPropChange != null)
        {
            BoardManager.inst.OnPropChange(propObject, prop.state);
        }

        // Every later state change of this prop is forwarded to OnPropChange with the new state.
        propObject.SetStateChageCallBack((x) =>
        {
            if (BoardManager.inst.OnPropChange != null)
            {
                BoardManager.inst.OnPropChange(propObject, x);
            }
        });

        return propObject;
    }
#endregion

    #region //  타일 오브젝트들 하이라이트(스프라이트) 변경//  하이라이트는 Don't touch 등에서 사용.
    /// <summary>
    /// Clears the movable highlight on every tile except the ones passed in. With no arguments the
    /// params array is empty and every tile is cleared; HideMovableTiles(tileObj) keeps only the
    /// tapped tile lit.
    /// </summary>
    public void HideMovableTiles(params TileObject[] execptTiles)
    {
        List<TileObject> execptTilesList = null;

        if (execptTiles != null && execptTiles.Length > 0)
        {
            execptTilesList = new List<TileObject>(execptTiles);
        }

        foreach (TileObject tileObj in m_TileObjects)
        {
            if (execptTilesList != null)
            {
                if (execptTilesList.Contains(tileObj))
                {
                    continue;
                }
            }

            if (tileObj != null)
            {
                tileObj.HideMovableTileObject();
            }
        }
    }

    /// <summary>
    /// Removes every tile's tap handler, so taps do nothing until ShowAutoMovableTiles or
    /// ShowManualMovableTile assign new ones.
    /// </summary>
    public void DontTouchableTiles()
    {
        int sizeX = m_TileObjects.GetLength(0);
        int sizeY = m_TileObjects.GetLength(1);
        for (int x = 0; x < sizeX; ++x)
        {
            for (int y = 0; y < sizeY; ++y)
            {
                if (m_TileObjects[x, y] != null)
                {
                    m_TileObjects[x, y].onTouch = null;
                }
            }
        }
    }

    /// <summary>
    /// Bounds are taken from the grid itself; out-of-range points and cells without tiles both
    /// return null.
    /// </summary>
    public TileObject FindTileObject(int x, int y)
    {
        if (x < 0 || y < 0)
        {
            return null;
        }

        if (x >= m_TileObjects.GetLength(0) || y >= m_TileObjects.GetLength(1))
        {
            return null;
        }

        return m_TileObjects[x, y];
    }

    /// <summary>
    /// Stuns only props of the battle type that have an object; boss props are left as they are.
    /// </summary>
    public void StunMonsters()
    {
        BoardManager.inst.m_PropList.ForEach(prop =>
        {
            if (prop.eventType == DgEvent.battle && prop.propObject != null)
            {
                prop.propObject.Stun();
            }
        });
    }
    /// <summary>
    /// Starts the enemy-turn routine and returns its handle so the caller can wait on the whole
    /// turn.
    /// </summary>
    public Coroutine UpdateTurn()
    {
        return StartCoroutine(UpdateTurnRoutine());
    }

    /// <summary>
    /// The enemy turn: every prop counts its turn (bows shoot, and the camera follows their arrows
    /// until they land), the keeper's wait runs down and it appears when it reaches 0, then the
    /// monsters move and hand the turn back to the player.
    /// </summary>
    IEnumerator UpdateTurnRoutine()
    {
        enemyTurnEffect.SetActive(true);

        // Iterates a copy, so the loop is not broken if m_PropList changes while a prop's turn
        // runs.
        foreach (PropProperty prop in BoardManager.inst.m_PropList.ToArray())
        {
            // Each prop's turn is awaited before the next starts, so props act one after another.
            if (prop.propObject != null)
                yield return prop.propObject.UpdateTurn();
        }

        // While any projectile exists, the camera follows the first one each frame, and the turn
        // does not go on until all of them are gone.
        while (DungeonProjectTile.IsExist)
        {
            MonoSingle<BoardCamera>.mThis.FollowObject(DungeonProjectTile.GetFristProjectile());
            yield return null;
        }

        PropProperty keeper = BoardManager.inst.keeperProp;
        if (keeper != null && keeper.propObject != null)
        {
            // The keeper's countdown stops at 0 and never goes below it.
            if (BoardManager.inst.KeeperTurn > 0)
                BoardManager.inst.KeeperTurn--;

            GameObject keeperObject = keeper.propObject.GetGameObject();
            // The keeper is revealed once BoardManager reports it present while its object is
            // still inactive; its state is set to IDLE, so collision checks that require IDLE
            // include it from then on.
            if (BoardManager.inst.isKeeperExisting && !keeperObject.activeSelf)
            {
                keeper.state = PropState.IDLE;
                keeperObject.SetActive(true);
                // The camera focus and jamming direction play only on the first reveal.
                if (!AppearDungeonKeeperDirection)
                {
                    AppearDungeonKeeperDirection = true;
                    MonoSingle<BoardCamera>.mThis.FocusObject(keeperObject);
                    yield return StartCoroutine(DungeonKeeperJammingDirection(keeperObject));
                }
            }
        }

        enemyTurnEffect.SetActive(false);
        // MoveEnemies ends by changing to PLAYER_TURN_BEFORE_DICE, so waiting here covers the
        // whole rest of the enemy turn.
        yield return MoveEnemies();
    }

    /// <summary>
    /// Collects, in prop-list order, the prop objects that report they can move.
    /// </summary>
    public List<IPropObject> GetMoveableMonsters()
    {
        List<IPropObject> objList = new List<IPropObject>();
        foreach (PropProperty obj in BoardManager.inst.m_PropList)
        {
            if (obj.propObject != null)
            {
                if (obj.propObject.IsMoveable())
                {
                    objList.Add(obj.propObject);
                }
            }
        }
        return objList;

    }

    /// <summary>
    /// Removes the prop from the shared list and destroys its scene object, if it has one.
    /// </summary>
    public void DestroyProp(PropProperty _prop)
    {
        BoardManager.inst.m_PropList.Remove(_prop);
        if (_prop.propObject != null)
        {
            ObjectFactory.SafeDestroy(_prop.propObject.GetGameObject());
        }
    }

    /// <summary>
    /// Reward types without their own position fall back to the bag position.
    /// </summary>
    public Transform GetRewardIconPos(RewardType _rewardType)
    {
        switch (_rewardType)
        {
            case RewardType.box: return m_BoxPos;
            case RewardType.gold: return m_GoldPos;
            case RewardType.material: return m_BagPos;
            case RewardType.rarebox: return m_RareBoxPos;
            default: return m_BagPos;
        }
    }

    #endregion

    #region //  카드 오픈
    /// <summary>
    /// Plays the card reveal and then calls the end callback; the callback runs even when the card
    /// id has no row in the table.
    /// </summary>
    public Coroutine CardOpenDirection(PropProperty _prop, System.Action _endCallBack)
    {
        return StartCoroutine(CardOpenDirectionRoutine(_prop, _endCallBack));
    }

    IEnumerator CardOpenDirectionRoutine(PropProperty _prop, System.Action _endCallBack)
    {
        PropertyCardData cardSubData = _prop.SubData as PropertyCardData;

        _Datatable.DungeonEventCard cardData;
        if (Datatable.Inst.dtDungeonEventCard.TryGetValue(cardSubData.m_CardUID, out cardData))
        {
            GameObject objEffect = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeon, "prop_card_active_ui"));
            MonoSingle<BoardCamera>.mThis.transform.AddChild(objEffect);

            // The effect is a child of the board camera, 10 units along z, so it follows the view.
            objEffect.transform.localPosition += Vector3.forward * 10;

            var sprite = GetSprite(cardData.cardImage.GetAtlasName(), cardData.cardImage.GetSpriteName());
            CardOpenDirectObject openDirection = objEffect.GetComponent<CardOpenDirectObject>();
            openDirection.m_ItemSpriteRenderer.sprite = sprite;

            Sounds.se_dungeon_cardSpin();

            // The name and description UI appears 1.5 s into the 4-second reveal, at the effect's
            // name and description nodes.
            LeanTween.delayedCall(1.5f,() =>
            {
                CardNameDirection nameDir = Singleton<ObjectFactory>.Instance.CreateUI("CardNameDirection").GetComponent<CardNameDirection>();
                nameDir.SetWorldCamera(MonoSingle<UIEffectCamera>.mThis.GetComponent<Camera>());
                nameDir.SetName(openDirection.m_NameNode.position, cardData.cardName)
                    .SetDesc(openDirection.m_DescNode.position, cardData.cardDesc);
            });

            yield return new WaitForSeconds(4f);

            if (objEffect != null)
            {
                ObjectFactory.SafeDestroy(objEffect.gameObject);
            }
        }

        if (_endCallBack != null)
        {
            _endCallBack();
        }
    }

    //  다시 도전하기.
    private void RetryDungeonRoutine()
    {
        int dungeonId = BoardManager.inst.m_Dungeon.uid;

        BoardManager.inst.Cleanup();

        if (BoardManager.inst.isWeeklyDungeon)  //  요일던전
        {
            Singleton<GameSceneManager>.Instance.LoadSceneLevel("DayDungeon");
        }
        else if (BoardManager.inst.isTowerDungeon)  //  무한던전
        {
            Singleton<GameSceneManager>.Instance.LoadSceneLevel("InfiniteDungeon");
        }
        else if (BoardManager.inst.isNormalDungeon)  //  월드 던전
        {
            GameDataManager.inst.m_WorldMapPopupDungeonId = dungeonId;
            GameDataManager.inst.m_LastDungeonId = dungeonId;
            Singleton<GameSceneManager>.Instance.LoadSceneLevel("World");
        }
    }
    #endregion

    #region //  몬스터 이동
    /// <summary>
    /// Returns null for props with no moves. The keeper, and monsters that have the player in
    /// sight, get the shortest path toward the player capped at moveCount; other monsters get a
    /// random path of up to moveCount steps.
    /// </summary>
    public List<Point> GenerateEnemyPathList(PropProperty prop)
    {
        PropActor actor = prop.propObject as PropActor;
        
        List<Point> movePath = null;
        if (prop.moveCount > 0)
        {
            if( prop.eventType == DgEvent.dk || IsInSight(prop, playerProp))
            {
                movePath = pathFinder.GetShortestPathList(prop.x, prop.y, playerProp.x, playerProp.y, prop.moveCount);
            }
            else
            {
                movePath = pathFinder.GetRandomPathList(prop.x, prop.y, prop.moveCount);
            }
        }
        return movePath;
    }

    /// <summary>
    /// Uses Manhattan distance; from (2,3) to (5,1) the distance is 3 + 2 = 5, so a Sight of 5 or
    /// more sees the player.
    /// </summary>
    bool IsInSight( PropProperty from, PropProperty to)
    {
        int i = Mathf.Abs(from.x - to.x) + Mathf.Abs(from.y  - to.y);
        return from.Sight >= i;
    }

    /// <summary>
    /// Prepares the battle in a fixed order: BoardManager readies it and records the collision,
    /// BattleManager gets the prop that started it, and the camera transition targets that prop's
    /// position.
    /// </summary>
    public void EnterBattle( PropProperty _Prop)
    {
        BoardManager.inst.ReadyToBattle();
        BoardManager.inst.OnPlayerCollisionProp(_Prop);
        BattleManager.inst.BattlePropProperty = _Prop;
        Sounds.se_dungeon_battleEnter();
        ToBattle(_Prop.propObject.GetTransform().position);
    }
    #endregion

    #region //  제일 마지막 인자값은, 친구 몬스터 터치의 경우, true..

    /// <summary>
    /// Starts the collision check for a prop that has just arrived on a tile; isLast marks the
    /// final step of its move.
    /// </summary>
    public Coroutine CollCheckPropList(PropProperty actionProp, bool isLast, bool isFriend = false)
    {
        return StartCoroutine(CollCheckPropListRoutine(actionProp,isLast, isFriend));
    }

    /// <summary>
    /// Only IDLE props trigger collisions. Each colliding prop is handled in turn and awaited; with
    /// no collision on the final step the moving actor is stopped here, while with collisions
    /// stopping is left to the collision handlers.
    /// </summary>
    IEnumerator CollCheckPropListRoutine(PropProperty actionProp, bool isLast, bool isFriend)
    {
        if (actionProp.state != PropState.IDLE )
        {
            yield break;
        }

        var targetPropList = BoardManager.inst.GetCollisionPropList(actionProp);
        targetPropList = BoardManager.inst.GetCollisionPropList(actionProp);
        if (targetPropList.Count > 0)
        {
            foreach (PropProperty targetProp in targetPropList)
            {
                yield return HandlePropCollision(actionProp, targetProp, isLast, isFriend);
            }
        }
        else
        {
            if( isLast ) 
            {
                PropActor actor = actionProp.propObject as PropActor;
                if( actor != null)
                {
                    actor.SetStop();
                }
            }
        }
    }

    /// <summary>
    /// For each board tile that no friend-throw tile covers (matched by coordinates), restores its
    /// brightness when bBright is true and dims it otherwise; covered tiles are left alone.
    /// </summary>
    void SetBrightFriendThrowAllTiles(bool bBright, List<FriendThrowTile> _execptList)
    {
        int sizeX = m_TileObjects.GetLength(0);
        int sizeY = m_TileObjects.GetLength(1);
        for (int x = 0; x < sizeX; ++x)
        {
            for (int y = 0; y < sizeY; ++y)
            {
                TileObject tileObj = m_TileObjects[x, y];
                if (tileObj != null)
                {
                    FriendThrowTile buffer = _execptList.Find((target) =>
                    {
                        return tileObj.x == target.x && tileObj.y == target.y;
                    });
                    if (buffer == null)
                    {
                        if (bBright)
                        {
                            tileObj.ResetBright();
                        }
                        else
                        {
                            tileObj.SetBright(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tiles in the list get bBright and every other tile gets the opposite; with true, a path is
    /// lit and the rest of the board dimmed. A null list changes nothing.
    /// </summary>
    void SetBrightTiles(List<TileObject> tiles, bool bBright)
    {
        if (tiles != null)
        {
            int sizeX = m_TileObjects.GetLength(0);
            int sizeY = m_TileObjects.GetLength(1);
            for (int x = 0; x < sizeX; ++x)
            {
                for (int y = 0; y < sizeY; ++y)
                {
                    TileObject tileObj = m_TileObjects[x, y];
                    if (tileObj != null)
                    {

                        if (tiles.Contains(tileObj))
                        {
                            tileObj.SetBright(bBright);
                        }
                        else
                        {
                            tileObj.SetBright(!bBright);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Points off the board or on empty cells are skipped, so the result can be shorter than the
    /// input.
    /// </summary>
    public List<TileObject> FindTileObjects(List<Point> pts)
    {
        List<TileObject> list = new List<TileObject>();

        foreach (var pt in pts)
        {
            var tileObj = FindTileObject(pt.x, pt.y);
            if (tileObj != null)
            {
                list.Add(tileObj);
            }
        }
        return list;
    }
    #endregion

    #region //  플레이어 이동

    /// <summary>
    /// A path is unsafe if any point holds a trap, battle or boss prop; an empty path counts as
    /// safe. Callers drop the start point, so props on the player's own tile are not counted.
    /// </summary>
    bool IsSafePath(List<Point> movePath)
    {
        foreach (var step in movePath)
        {
            var listBuffer = BoardManager.inst.GetPropList(step.x, step.y);

            foreach (var prop in listBuffer)
            {
                if (prop.eventType == DgEvent.trap || prop.eventType == DgEvent.battle || prop.eventType == DgEvent.boss)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Offers every tile the path finder can reach within diceNum steps. Each tile gets a
    /// long-press preview and a tap handler for its own path, and the highlight shows whether that
    /// path is safe. The tiles of all these paths are then lit and the rest of the board dimmed.
    /// </summary>
    public void ShowAutoMovableTiles(int diceNum)
    {
        List<Node> listManhattanNode = new List<Node>();
        pathFinder.SearchTile(new Node(null, playerProp.x, playerProp.y), diceNum, listManhattanNode);
        
        List<TileObject> buffer = new List<TileObject>();

        foreach (Node node in listManhattanNode)
        {
            TileObject tileObj = FindTileObject(node.x, node.y);
            if (tileObj)
            {
                // During the two tutorial steps checked here, tutorialmovePosition records a
                // target tile; in the second step every node except the fixed coordinates is
                // skipped, so only that tile is offered.
                if (TutorialManager.inst.isClearTutorial == false && TutorialManager.inst.CurrentTutorialId == 304)
                {
                    tutorialmovePosition = tileObj.transform.position;
                }
                if (TutorialManager.inst.isClearTutorial == false && TutorialManager.inst.CurrentTutorialId == 310)
                {
                    if (node.x != 9 || node.y != 1)
                    { continue; }
                    tutorialmovePosition = tileObj.transform.position;
                }
                Node curNode = node;
                var movePath = pathFinder.GetPathFromNode(curNode);
                List<Point> movePath2 = new List<Point>();
                // Drops the start point before the safety test; for example, [(2,2),(3,2),(4,2)]
                // becomes [(3,2),(4,2)].
                movePath2.AddRange(movePath.GetRange(1, movePath.Count - 1));
                bool safe = IsSafePath(movePath2);

                // movePath, safe and tileObj are declared inside the loop, so each tile's closures
                // capture that tile's own values.
                tileObj.onShowPath = () => { SetPathNavigate(movePath, safe); };
                tileObj.onTouch = () =>
                {
                    // A tap disables every tile and keeps only the chosen one lit before the move
                    // starts, so a second tap cannot start another move.
                    DontTouchableTiles();
                    HideMovableTiles(tileObj);
                    MovePlayerTo(movePath);                  
                    if (TutorialManager.inst.CurrentTutorialId < 400)
                    {
                        TutorialManager.inst.NextSetpTutorial();
                    }
                };

                tileObj.ShowMovable(safe);

                // A fresh path from the same node is used for the highlight; it still includes the
                // start point, so the player's tile is lit too.
                var movePath3 = pathFinder.GetPathFromNode(curNode);
                var tiles = FindTileObjects(movePath3);

                buffer.AddRange(tiles);
            }
        }

        SetBrightTiles(buffer, true);
    }

    /// <summary>
    /// Manual mode offers one step at a time. Every precomputed path whose point at index
    /// diceStepNum is the player's tile offers its next point, and points already visited this move
    /// get no tap handler. For example, with diceStepNum 1 and a path [(2,2),(3,2),(3,3)], a player
    /// on (3,2) is offered (3,3).
    /// </summary>
    public void ShowManualMovableTile()
    {
        List<Point> listNextPoints = new List<Point>();

        Debug.Log("diceStepNum : " + diceStepNum);

        // The current tile is recorded first, so it is never offered as a next step.
        Point currentPoint = new Point(playerProp.x, playerProp.y);
        if (m_ManualModePlayMovedPointList.IsExist(currentPoint) == false)
        {
            m_ManualModePlayMovedPointList.Add(currentPoint);
        }

        foreach (var path in pathFinder.m_ManualMovePathList)
        {
            Point p = path[diceStepNum];
            if (playerProp.x == p.x && playerProp.y == p.y)
            {
                if (diceStepNum + 1 < path.Count)
                {
                    Point nextPoint = path[diceStepNum + 1];
                    listNextPoints.Add(nextPoint);
                }
            }
        }

        foreach (var pt in listNextPoints)
        {
            TileObject tileObj = FindTileObject(pt.x, pt.y);
            if (tileObj)
            {
                if (m_ManualModePlayMovedPointList.IsExist(pt) == false)
                {
                    List<Point> execptPoints = new List<Point>();
                    execptPoints.Add(pt);
                    // Safety is judged on the single target point only.
                    tileObj.ShowMovable(IsSafePath(execptPoints));

                    var nextPoint = pt;
                    // A tap moves along a two-point path from the player's current tile to the
                    // chosen neighbour.
                    tileObj.onTouch = () =>
                    {
                        DontTouchableTiles();

                        List<Point> movePath = new List<Point>();
                        movePath.Add(new Point(playerProp.x, playerProp.y));
                        movePath.Add(nextPoint);

                        MovePlayerTo(movePath);
                    };
                }
                else
                {
                    tileObj.onTouch = null;
                }
            }
        }
    }

    /// <summary>
    /// Also re-entered after a partial move with currentDiceNum already reduced to the remainder;
    /// the routine resets diceStepNum to 0, so the counter and offered tiles start from the
    /// remaining steps.
    /// </summary>
    public Coroutine ChangeToPLAYER_TURN_AFTER_DICE()
    {
        return StartCoroutine(ChangeToPLAYER_TURN_AFTER_DICE_Routine());
    }

    IEnumerator ChangeToPLAYER_TURN_AFTER_DICE_Routine()
    {
        boardUI.diceButton.SetEnable(false);

        // Enemies go into hide mode while the player picks a tile, and MovePlayerTo brings them
        // back.
        EnemyBoardActor.EnemyActorsHideMode(0.2f);

        HideMovableTiles();

        MonoSingle<BoardCamera>.mThis.FollowObject(playerObject.gameObject);

        diceStepNum = 0;
        if (BoardManager.inst.isAutoMove)
        {
            ShowAutoMovableTiles(currentDiceNum);
        }
        else
        {
            // Manual mode resets the visited trail and rebuilds the candidate paths from the
            // player's tile for the current step count.
            m_ManualModePlayMovedPointList.Clear();
            pathFinder.InitManual(playerProp.x, playerProp.y, currentDiceNum);
            ShowManualMovableTile();
        }

        stepRemainCount.gameObject.SetActive(true);
        // Right after the reset this shows the full currentDiceNum.
        stepRemainCount.m_CountText.text = string.Format("{0}", currentDiceNum - diceStepNum);

        yield return Singleton<TutorialManager>.Instance.evt_BoardMovePoint();
    }
    #endregion

    #region state 변경


    /// <summary>
    /// Disables the dice button, clears tile highlights and runs the enemy turn; the returned
    /// handle ends only after the enemies have moved and play has gone back to the player.
    /// </summary>
    public Coroutine ChangeToENEMY_TURN()
    {
        boardUI.diceButton.SetEnable(false);

        HideMovableTiles();
        return UpdateTurn();
    }

    /// <summary>
    /// Changing to the current state only logs a warning; the state's routine still runs again.
    /// </summary>
    public Coroutine ChangeState(BoardState newState)
    {
        if( BoardState == newState )
        {
            Debug.LogWarning("Warrnig.... ChangeState() Same state : " + newState);
        }
        return StartCoroutine(ChangeStateRoutine(newState));
    }

    /// <summary>
    /// Stores the new state first, then runs its entry work. Turn states set PlayerTurn and run
    /// their routines. End states send the clear request with entry number, dungeon id, clear type
    /// and result events, plus the day of week or tower id, and wait for the reply. A reply shows
    /// the reward panel except for give-up, and no reply returns to the map.
    /// </summary>
    IEnumerator ChangeStateRoutine(BoardState newState)
    {
        Debug.Log("ChangeState " + BoardState + " -> " + newState);

        BoardState = newState;

        RecvData result = null;
        
        switch (BoardState)
        {
            case BoardState.PLAYER_TURN_BEFORE_DICE:
                BoardManager.inst.PlayerTurn = true;
                // Clearing the moved set at the start of each player turn lets every monster move
                // again in the next enemy phase.
                BoardManager.inst.m_MovedEnemies.Clear();
                yield return ChangeToPLAYER_TURN_BEFORE_DICE();
                break;
            case BoardState.PLAYER_TURN_AFTER_DICE:
                BoardManager.inst.PlayerTurn = true;
                BoardManager.inst.m_MovedEnemies.Clear();
                yield return ChangeToPLAYER_TURN_AFTER_DICE();
                break;
            case BoardState.ENEMY_TURN:
                BoardManager.inst.PlayerTurn = false;
                EnemyBoardActor.EnemyActorsReleaseHideMode(0.2f);
                yield return ChangeToENEMY_TURN();
                break;
            case BoardState.BOARD_CLEAR:
            case BoardState.BOARD_SUCCESS:
            case BoardState.BOARD_FAIL:
            case BoardState.BOARD_GIVEUP:
                {
                    var events = BoardManager.inst.GetResultEvents();

                    IDictionary dungeonData = new Dictionary<string, object>();
                    long entryNumber = BoardManager.inst.entryNumber;
                    dungeonData.Add("entryNumber", entryNumber);
                    dungeonData.Add("dungeonId", BoardManager.inst.dungeonID);
                    string clearTypeString = string.Empty;

                    // BoardManager.inst.BoardState already holds newState here; clear and success
                    // send an empty clear type.
                    switch (BoardManager.inst.BoardState)
                    {
                        case BoardState.BOARD_FAIL:
                            clearTypeString = "fail";
                            break;
                        case BoardState.BOARD_GIVEUP:
                            clearTypeString = "giveup";
                            break;
                    }
                    dungeonData.Add("clearType", clearTypeString);
                    dungeonData.Add("events", events);

                    LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

                    ReqObject reqObject = null;

                    if (BoardManager.inst.isWeeklyDungeon)
                    {
                        dungeonData.Add("dayOfWeek", DayDungeonLogic.DayOfWeek);
                        reqObject = ReqObject.Create(REQ_CMDS.clearWeeklyDungeon)
                            .AddParam("uidUser", EditUser.uidUser)
                            .AddParam("dungeonData", dungeonData);
                    }
                    else if (BoardManager.inst.isTowerDungeon)
                    {
                        dungeonData.Add("towerId", BoardManager.inst.TowerID);

                        reqObject = ReqObject.Create(REQ_CMDS.clearTowerDungeon)
                            .AddParam("uidUser", EditUser.uidUser)
                            .AddParam("dungeonData", dungeonData);
                    }
                    else if (BoardManager.inst.isNormalDungeon)
                    {
                        reqObject = ReqObject.Create(REQ_CMDS.clearDungeon)
                            .AddParam("uidUser", EditUser.uidUser)
                            .AddParam("dungeonData", dungeonData);
                    }
                    Singleton<SubTutorialManager>.Instance.isFirstBoard = true;
                    // Disposing the handler waits until the request loop below has seen it finish.
                    using (PacketHandler handler = PacketHandler.Request(reqObject,
                        (recv) =>
                        {
                            

                            // Weekly and tower replies also carry history data, applied before the
                            // rewards.
                            if (BoardManager.inst.isWeeklyDungeon)
                            {
                                //dayWeeklyHists
                                IDictionary recvWeeklyHist = recv.GetData(RES_CMDS.DungeonWeeklyHists);
                                DayDungeonLogic.m_DungeonInfo.UpdateValues(recvWeeklyHist);
                            }
                            else if (BoardManager.inst.isTowerDungeon)
                            {
                                IDictionary recvTowerDungeonData = recv.GetData(RES_CMDS.DungeonTowerHists);
                                if (recvTowerDungeonData != null && recvTowerDungeonData.Count > 0)
                                {
                                    InifiniteDungeonLogic.m_LastDungeonTowerInfo = new TowerDungeon();
                                    AL.Util.GetFields(InifiniteDungeonLogic.m_LastDungeonTowerInfo, recvTowerDungeonData);
                                }
                            }

                            ApplyRewards(recv, BoardManager.inst.EntryDungeonType);

                            // result is set only in the success callback. On error it stays null,
                            // and the board returns to the map instead of showing rewards.
                            result = recv;
                        }, (error) =>
                            {
                                Debug.LogError(error);
                            }))
                    {
                        while (handler.isDone == false)
                        {
                            yield return null;
                        }
                    }
                }
                break;
        }

        switch (newState)
        {
            case BoardState.BOARD_CLEAR:
            case BoardState.BOARD_SUCCESS:
            case BoardState.BOARD_FAIL:
                // Clear, success and fail show rewards when the request succeeded.
                BattleManager.inst.m_BattleResult = BattleLogic.BATTLE_RESULT.None;
                if (result != null)
                {
                    ShowRewardPanel(result, BoardManager.inst.EntryDungeonType);
                }
                else
                {
                    ReturnToMap();
                }
                // End states never finish this routine, so any caller that yields on ChangeState
                // for an end state never resumes.
                while (true)
                {
                    yield return null;
                }
            // Give-up always returns to the map, even when a reply arrived and its rewards were
            // applied.
            case BoardState.BOARD_GIVEUP:
                BattleManager.inst.m_BattleResult = BattleLogic.BATTLE_RESULT.None;
                ReturnToMap();
                while (true)
                {
                    yield return null;
                }
        }
    }

    /// <summary>
    /// Spawns one heal effect at each live character box in the board UI.
    /// </summary>
    void CharBoxHealEffect()
    {
        var liveCharBoxList = MonoSingle<BoardUI>.mThis.GetLiveCharBoxes();

        if (liveCharBoxList.Count > 0)
        {
            foreach (var box in liveCharBoxList)
            {
                GameObject go = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeon, "ui_playericon_heal01"));
                go.transform.position = box.transform.position;
            }
        }
    }

    public Coroutine Heal(PropProperty prop, int amount)
    {
        return StartCoroutine(HealRoutine(prop, amount));
    }

    /// <summary>
    /// Adds the amount to every living member's HP, so dead members are not revived, then plays the
    /// heal text and animation and waits 1 s; with an amount of 0 the effects still play.
    /// </summary>
    IEnumerator HealRoutine(PropProperty prop, int amount)
    {
        CharBoxHealEffect();

        foreach (var member in memberList)
        {
            if (member != null && member.isLive )
            {
                member.CurrentHp += amount;
            }
        }
       
        playerObject.DoHealText(amount);
        playerObject.PlayAni("stand_heal");
        playerObject.AddAni(Strings.AniType.stand, true);
        yield return new WaitForSeconds(1f);
    }

    public Coroutine DoDungeonDamage(int amount)
    {
        return StartCoroutine(DoDungeonDamageRoutine(amount));
    }

    /// <summary>
    /// A shield absorbs the whole hit and is used up. Otherwise an evade passive can cancel the
    /// damage entirely, and a resist passive can rewrite the amount through its out argument. The
    /// amount is then added to the HP of every non-null member, so its sign decides the direction;
    /// for example, -30 takes 30 from each. If no member is left alive the board fails; otherwise
    /// the paused move resumes after 0.5 s.
    /// </summary>
    IEnumerator DoDungeonDamageRoutine(float amount)
    {
        if (playerObject.IsShield())
        {
            playerObject.SetShield(false);
            yield break;
        }

        if (! Singleton<PassiveSkillManager>.Instance.CheckApplyAtivateDungeonPassive(DungeonPassive.trapevade, amount, true, true, out amount))
        {
            Singleton<PassiveSkillManager>.Instance.CheckApplyAtivateDungeonPassive(DungeonPassive.trapresist, amount, true, true, out amount);

            bool AllDie = true;
            foreach (var member in memberList)
            {
                if (member != null)
                {
                    member.CurrentHp += (int)amount;

                    if (member.isLive)
                    {
                        AllDie = false;
                    }
                }
            }

            // Movement pauses for the damage animation and resumes only if someone survived.
            playerObject.DoDamageText((int)amount);
            playerObject.MovePause();

            playerObject.PlayAni("stand_damage");

            // The stand animation is queued only when someone survived, so a wiped party stays on
            // the damage pose.
            if( AllDie == false)
            {
                playerObject.AddAni(Strings.AniType.stand, true);
            }

            yield return new WaitForSeconds(0.5f);

            if (AllDie)
            {
                yield return ChangeState(BoardState.BOARD_FAIL);
            }
            else
            {
                playerObject.MoveResume();
            }
        }
    }

    Coroutine ChangeToPLAYER_TURN_BEFORE_DICE()
    {
        return StartCoroutine(ChangeToPLAYER_TURN_BEFORE_DICE_Routine());
    }

    /// <summary>
    /// Runs the tutorial start event, shows the player-turn banner, which destroys itself after 1
    /// s, and waits at least 0.5 s and until the banner is gone before enabling the dice. A pending
    /// stun card event skips the player's turn and goes straight to the enemy turn.
    /// </summary>
    IEnumerator ChangeToPLAYER_TURN_BEFORE_DICE_Routine()
    {
        yield return Singleton<TutorialManager>.Instance.evt_BoardStart();


        GameObject turn = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.Battle, "dungeon_playerturn"));
        turn.GetOrAddComponent<AutoDestroy>().DelayTime = 1f;

        MonoSingle<BoardUI>.mThis.transform.AddChild(turn);

        // moveToPlayer 
        MonoSingle<BoardCamera>.mThis.FollowObject(playerObject.gameObject);

        yield return new WaitForSeconds(0.5f);

        while (turn != null)
        {
            yield return null;
        }

        boardUI.diceButton.SetEnable(true);
        // Both dice-button touch flags are reset so input from an earlier turn does not carry
        // over.
        BoardManager.inst.isTouchStartDiceButton = false;
        BoardManager.inst.isTouchEndDiceButton = false;
        if (BoardManager.inst.cardEvent == CardEvent.stun)
        {
            BoardManager.inst.cardEvent = CardEvent.none;
            yield return ChangeState(BoardState.ENEMY_TURN);
        }
    }

    /// <summary>
    /// Records the roll and moves to the after-dice state only from before-dice or dice-roll; in
    /// any other state, such as friend throw, the number is only stored.
    /// </summary>
    public void SetDiceNum(int num)
    {
        currentDiceNum = num;
        if (BoardState == BoardState.PLAYER_TURN_BEFORE_DICE || BoardState == BoardState.DICE_ROLL)
        {
            ChangeState(BoardState.PLAYER_TURN_AFTER_DICE);
        }
    }

    public Coroutine OpenCard(PropProperty prop, bool isPlayer)
    {
        List<_Datatable.DungeonEventCard> dataList = new List<_Datatable.DungeonEventCard>();
        PropertyCardData data = prop.SubData as PropertyCardData;

        _Datatable.DungeonEventCard card = null;
        Datatable.Inst.dtDungeonEventCard.TryGetValue(data.m_CardUID, out card);

        return StartCoroutine(HandleCardRoutine(prop, card, isPlayer));
    }

    /// <summary>
    /// Reward cards pay their value only when the player opened them and pay 0 otherwise;
    /// dice-mode, keeper, shield and stun cards act only for the player. Keeper speed-up and slow
    /// cards play the bad sound and every other card plays the fanfare. Only the heal card is
    /// awaited.
    /// </summary>
    IEnumerator HandleCardRoutine(PropProperty prop, _Datatable.DungeonEventCard card, bool isPlayer)
    {
        // The card's type string is parsed into the CardEvent enum.
        CardEvent eventType = TypeHelper.GetEnum<CardEvent>(card.type);
        PropertyCardData data = prop.SubData as PropertyCardData;


        Debug.Log("HandleCard " + eventType);

        if( eventType == CardEvent.dkfast || eventType == CardEvent.slow)
        {
            Sounds.se_dungeon_cardBad();
        }
        else
        {
            Sounds.se_ui_fanfare1();
        }

        switch (eventType)
        {
            case CardEvent.box:
                {
                    BoardManager.inst.AddBox(prop, isPlayer ? data.m_Value : 0);
                }
                break;

            case CardEvent.dkfast:
                {
                    if (isPlayer)
                    {
                        BoardManager.inst.SpeedUpDk();
                    }
                }
                break;

            case CardEvent.dkstun:
                {
                    if (isPlayer)
                    {
                        BoardManager.inst.StunDk();
                    }
                }
                break;

            case CardEvent.goldincrease:
                {
                    BoardManager.inst.AddGoldPercent(prop, isPlayer ? data.m_Value : 0);
                }
                break;

            case CardEvent.gold:
                {
                    BoardManager.inst.AddGold(prop, isPlayer ? data.m_Value : 0);
                }
                break;

            case CardEvent.haste:
                {
                    if (isPlayer)
                    {
                        // Haste switches to the 4x2 dice mode and slow to the 4 mode, through
                        // BoardManager's ChangeDiceMode.
                        BoardManager.inst.ChangeDiceMode(LDHandler.Inst.m_PlayUser.useDice, DiceMode.DICE_4x2);
                    }
                }
                break;

            case CardEvent.heal:
                {
                    yield return Heal(prop, isPlayer ? data.m_Value : 0);
                }
                break;

            case CardEvent.rarebox:
                {
                    BoardManager.inst.AddRareBox(prop, isPlayer ? data.m_Value : 0);
                }
                break;

            case CardEvent.shield:
                {
                    if (isPlayer)
                    {
                        playerObject.SetShield(true);
                    }
                }
                break;

            case CardEvent.slow:
                {
                    if (isPlayer)
                    {
                        BoardManager.inst.ChangeDiceMode(LDHandler.Inst.m_PlayUser.useDice
                            , DiceMode.DICE_4);
                    }
                }
                break;

            case CardEvent.stun:
                {
                    if (isPlayer)
                    {
                        StunMonsters();
                    }
                }
                break;
        }
        
    }
    #endregion


    /// <summary>
    /// Updates the dice button image, the board UI and the gauge for a dice mode. The 4x2 mode
    /// shows the d8 thumbnail, and the rate counts jamming plus the keeper when present; an unknown
    /// dice id logs an error and changes nothing.
    /// </summary>
    public void ChangeDiceMode(int id, DiceMode mode)
    {
        _Datatable.Dice data;
        if (Datatable.Inst.dtDice.TryGetValue(id, out data) == false)
        {
            Debug.LogError("ChangeDiceMode () Wrong Dice ID : " + id);
            return;
        }
        Sprite diceSprite = null;

        switch (mode)
        {
            case DiceMode.DICE_4:
                diceSprite = GetSprite(new SpriteName(data.d4Thumb));
                break;
            case DiceMode.DICE_4x2:
                diceSprite = GetSprite(new SpriteName(data.d8Thumb));
                break;
            case DiceMode.DICE_6:
                diceSprite = GetSprite(new SpriteName(data.d6Thumb));

                break;
        }

        MonoSingle<DiceButton>.mThis.SetDiceImage(diceSprite);
        boardUI.InitDice(data, mode);

        float rate = LDHandler.Inst.m_PlayUser.CurrentDice.DiceControlRate(mode, true, BoardManager.inst.isKeeperExisting);
        MonoSingle<DiceRateGauge>.mThis.SetCurrentRate(rate);
        MonoSingle<DiceRateGauge>.mThis.SetCurrentRateText(rate);
    }

    /// <summary>
    /// Destroys the polygon collider of each friend-throw tile, so raycasts stop hitting them.
    /// </summary>
    void DontTouchFriendMoveTiles( )
    {
        foreach( var tile in m_FriendThrowTileList)
        {
            Destroy(tile.gameObject.GetComponent<PolygonCollider2D>());
        }
    }

    /// <summary>
    /// Fires when a direction is chosen: the prompt is hidden, board and throw tiles stop taking
    /// taps, the path is built for the chosen arm, the summon effect plays on the player and the
    /// friend's move starts.
    /// </summary>
    public void OnTouchMoveFriend(MoveDirection _dir)
    {
        Debug.LogWarning("BoardLogic OnTouchMoveFriend()..." + _dir);
        
        m_FriendThrowTextDirection.gameObject.SetActive(false);

        DontTouchableTiles();

        foreach (var tile in m_FriendThrowTileList)
        {
            tile.TouchBlock();
        }

        List<Point> movePath = BuildFriendPath(_dir, m_FriendMoveLength);
        
        GameObject objEffect = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.dungeon, "friend_summon01"));
        objEffect.transform.position = playerObject.transform.position;

        StartCoroutine(OnTouchMoveFriendRoutine(movePath));
    }

    /// <summary>
    /// Returns the player's tile followed by moveCount points in the chosen direction, matching the
    /// arm SetFriendDirection laid out; for example, (3,3), Left and 3 give (3,3), (2,3), (1,3),
    /// (0,3).
    /// </summary>
    private List<Point> BuildFriendPath(MoveDirection _dir, int moveCount)
    {
        List<Point> Result = new List<Point>();

        int tileX = 0;
        int tileY = 0;
        switch (_dir)
        {
            case MoveDirection.Up:
                tileY = -1;
                break;
            case MoveDirection.Right:
                tileX = 1;
                break;
            case MoveDirection.Left:
                tileX = -1;
                break;
            case MoveDirection.Down:
                tileY = 1;
                break;
        }

        int tilePartX = playerProp.x;
        int tilePartY = playerProp.y;
        Result.Add(new Point(tilePartX, tilePartY));
        
        int step = 0;
        for (int i = 0; i < moveCount; i++)
        {
            step++;
            tilePartX += tileX;
            tilePartY += tileY;
            Result.Add(new Point(tilePartX, tilePartY));
        }

        return Result;
    }

    /// <summary>
    /// Uses up one throw, waits 0.6 s before showing the friend, walks it along the path with
    /// friend collisions at each step, and then leaves friend mode.
    /// </summary>
    private IEnumerator OnTouchMoveFriendRoutine(List<Point> movePath)
    {
        MonoSingle<BoardUI>.mThis.FriendCharBoxCancelMode(false);
        BoardManager.inst.FriendUseableThrowCount--;

        yield return new WaitForSeconds(0.6f);

        m_FriendActor.RenderEnable(true);
        yield return MoveFriendTo(movePath);

        EndFriendMode();
    }

    /// <summary>
    /// Friend mode starts only when it is not already active, a throw is left and the player has
    /// not rolled yet; the state is set directly, which also makes SetDiceNum ignore rolls until
    /// EndFriendMode.
    /// </summary>
    public void OnTouchFriend()
    {
        if (m_FriendThrowTileList.Count <= 0 && 0 < BoardManager.inst.FriendUseableThrowCount && BoardState == BoardState.PLAYER_TURN_BEFORE_DICE)
        {
            BoardState = BoardState.PLAYER_TURN_FRIEND_THROW;
            StartFriendThrowMode(LDHandler.Inst.m_FriendPlayer);
        }
    }

    public void TryDiceRollStop()
    {
    }

    #region //  플레이어-몬스터, 플레이어-프랍 충돌 처리.
    /// <summary>
    /// Friend moves use the friend collision handler, and everything else uses the regular one.
    /// </summary>
    Coroutine HandlePropCollision(PropProperty actionProp, PropProperty targetProp, bool isLast, bool _isFriend = false)
    {
        if (_isFriend)
        {
            return StartCoroutine(HandleFriendCollisionRoutine(actionProp, targetProp, isLast));
        }

        return StartCoroutine(HandlePopCollisionRoutine(actionProp, targetProp, isLast));
    }

    /// <summary>
    /// Lets the target react to the friend actor and stops the friend on its final step.
    /// </summary>
    IEnumerator HandleFriendCollisionRoutine(PropProperty actionProp,  PropProperty targetProp, bool isLast)
    {
        PropActor actionActor = actionProp.propObject as PropActor;
        yield return targetProp.propObject.CollideActionFriend(actionActor);

        if (isLast)
        {
            actionActor.SetStop();
        }

        yield return null;
    }

    /// <summary>
    /// Decides whether the moving prop triggers the target. The player triggers move, moveend and
    /// turn targets on any step and stop targets only on its last step; a moveend target also halts
    /// the player at once. Monsters trigger only activated IDLE targets of type move or moveend, or
    /// stop on the last step. The keeper only ends the board when it reaches the player. Other
    /// movers always reach the target's Collide.
    /// </summary>
    IEnumerator HandlePopCollisionRoutine(PropProperty actionProp, PropProperty targetProp, bool isLast)
    {
        Debug.Log("HandlePropCollision " + isLast + " " + targetProp.eventType);
        bool isPlayerAction = actionProp.eventType == DgEvent.player;
        bool isDk = actionProp.eventType == DgEvent.dk;
        bool isBattleMonster = actionProp.eventType == DgEvent.battle || actionProp.eventType == DgEvent.boss;
        bool isTargetBattlMonster = targetProp.eventType == DgEvent.battle || targetProp.eventType == DgEvent.boss;

        bool isTrigger = true;

        PropActor actionActor = actionProp.propObject as PropActor;
        // 플레이어가 몬스터를 훑고 가면.
        // 몬스터가 플레이어를 쳤으면 최우선.
        if (isPlayerAction)
        {
            // A moveend target halts the player on this tile and the step is treated as the last
            // one, so stop-type rules apply too.
            if (targetProp.triggerType == DgEventTrigger.moveend)
            {
                actionActor.SetStop();
                isLast = true;
            }
            isTrigger = targetProp.triggerType == DgEventTrigger.moveend ||
                        targetProp.triggerType == DgEventTrigger.move ||
                        targetProp.triggerType == DgEventTrigger.turn ||
                        (targetProp.triggerType == DgEventTrigger.stop && isLast);

            // For example, passing over a stop-type prop mid-path does nothing, while on the final
            // step it stops the player and triggers.
            if ( isTrigger == false)
            {
                if (isLast)
                {
                    actionActor.SetStop();
                }
                yield break;
            }

            if (targetProp.triggerType == DgEventTrigger.stop)
            {
                actionActor.SetStop();
            }

            // 데스 버튼.
            if (targetProp.eventType == DgEvent.dk)
            {
                actionActor.SetStop();
                // Touching the keeper fails the board; that ChangeState never finishes, so this
                // routine does not go on to Collide.
                yield return ChangeState(BoardState.BOARD_FAIL);
            }

        }
        else if (isBattleMonster )
        {
            if (targetProp.isMonsterActivate == false)
            {
                yield break;
            }

            isTrigger = targetProp.triggerType == DgEventTrigger.moveend ||
                        targetProp.triggerType == DgEventTrigger.move ||
                        (targetProp.triggerType == DgEventTrigger.stop && isLast);
            if (isTrigger == false )
            {
                yield break;
            }
            if (targetProp.state != PropState.IDLE)
            {
                yield break;
            }
        }
        else if (isDk)
        {
            if (targetProp.eventType == DgEvent.player)
            {
                actionActor.SetStop();
                // The keeper reaching the player fails the board; the keeper ignores every other
                // prop.
                yield return ChangeState(BoardState.BOARD_FAIL);
            }
            yield break;
        }

        var targetPropObject = targetProp.propObject;
        yield return targetPropObject.Collide(actionProp);

    }

    #endregion

    #region //  몬스터 액션
    Coroutine MoveEnemies()
    {
        return StartCoroutine(MoveEnemiesRoutine());
    }

    /// <summary>
    /// Moves each movable monster that has not moved in this round, one at a time: it is marked as
    /// moved, the camera focuses on it for 0.5 s, and it gets a path. It stays put when the path's
    /// end is reserved or the path has one point or fewer. Otherwise its reservation moves from its
    /// current tile to the destination, and it walks with a collision check at each step. Play then
    /// returns to the player.
    /// </summary>
    IEnumerator MoveEnemiesRoutine()
    {
        // 이동 시킬 유닛들 임시 저장.
        List<IPropObject> enemyList = GetMoveableMonsters();
        // 유닛들을 돌면.
        // 이동 
        // 충돌처리.

        foreach (IPropObject propEnemy in enemyList)
        {
            // m_MovedEnemies is cleared only when a player turn starts, so an enemy phase entered
            // again skips monsters that already moved; FirstPlayerPosionCheckRoutine compares this
            // set with the movable monsters.
            if (BoardManager.inst.m_MovedEnemies.Contains(propEnemy.GetPorpProperty()) == false)
            {
                BoardManager.inst.m_MovedEnemies.Add(propEnemy.GetPorpProperty());

                MonoSingle<BoardCamera>.mThis.FocusObject(propEnemy.GetGameObject());

                yield return new WaitForSeconds(0.5f);

                PropActor actor = propEnemy as PropActor;

                if (actor == null)
                {
                    continue;
                }
                PropProperty prop = propEnemy.GetPorpProperty();

                var movePath = GenerateEnemyPathList(prop);

                if (movePath != null)
                {
                    Point LastPoint = movePath[movePath.Count - 1];
                    // A reservation on the destination by any actor cancels the move, so two
                    // monsters never head for the same tile in a round.
                    PropActor reserveActor = BoardManager.inst.GetReservedActor(LastPoint.x, LastPoint.y);
                    if (reserveActor != null)
                    {
                        movePath = null;
                    }
                }

                // A path of one point would only be the monster's own tile.
                if (movePath == null || movePath.Count <= 1)
                {
                    continue;
                }

                // Releasing the old tile before reserving the new one keeps at most one
                // reservation per monster.
                BoardManager.inst.ReleaseReservePoint(prop.x, prop.y, actor);

                var lastPt = movePath[movePath.Count - 1];
               
                BoardManager.inst.SetReservePoint(lastPt.x, lastPt.y, actor);

                IPropObject movePropObj = propEnemy;
                yield return actor.MoveObject(movePath, MoveEnemyStepAction);
            }
        }
        yield return ChangeState(BoardState.PLAYER_TURN_BEFORE_DICE);
    }

    Coroutine MoveEnemyStepAction(int step, IPropObject movePropObj, List<Point> movePath)
    {
        return StartCoroutine(MoveEnemyStepActionRoutine(step, movePropObj, movePath));
    }

    /// <summary>
    /// A step is the last when it is the path's final index; for a four-point path that is step 3.
    /// </summary>
    IEnumerator MoveEnemyStepActionRoutine(int step, IPropObject movePropObj, List<Point> movePath)
    {
        bool isLast = step == movePath.Count - 1;
        yield return CollCheckPropList(movePropObj.GetPorpProperty(), isLast);
    }
    #endregion

    #region //  플레이어 이동

    /// <summary>
    /// Works only in the after-dice state. It shows the path preview with its safety, brings
    /// enemies out of hide mode, lights the path tiles and starts the walk, which runs on as a
    /// coroutine.
    /// </summary>
    public void MovePlayerTo(List<Point> movePath)
    {
        if (BoardManager.inst.BoardState != BoardState.PLAYER_TURN_AFTER_DICE)
        {
            return;
        }
        
       // The start point is dropped before the safety test, the same way ShowAutoMovableTiles does
       // it.
       List<Point> movePath2 = new List<Point>(); 
       movePath2.AddRange(movePath.GetRange(1, movePath.Count - 1));
        
        bool safe = IsSafePath(movePath2);
        SetPathNavigate(movePath, safe);

        EnemyBoardActor.EnemyActorsReleaseHideMode(0.2f);

        var tiles = FindTileObjects(movePath);
        SetBrightTiles(tiles, true);

        StartCoroutine(PlayerMoveRoutine(movePath));
    }

    public Coroutine MoveFriendTo(List<Point> movePath)
    {
        return StartCoroutine(FriendMoveRoutine(movePath));
    }
    
    IEnumerator FriendMoveRoutine(List<Point> movePath)
    {
        yield return m_FriendActor.MoveFriend(movePath, MoveFriendStepAction);
    }

    /// <summary>
    /// After the walk, if every step of the roll was used the enemy turn starts; otherwise the rest
    /// becomes the new roll and tiles are offered again. For example, a roll of 5 stopped after 3
    /// steps leaves 2, while a roll of 3 with 3 steps taken ends the turn. The board state stays
    /// PLAYER_TURN_AFTER_DICE, so MovePlayerTo accepts the next tap.
    /// </summary>
    IEnumerator PlayerMoveRoutine(List<Point> movePath)
    {
        yield return BoardManager.inst.playerObject.MoveObject(movePath, MovePlayerStepAction);

        if (currentDiceNum > 0 && diceStepNum > 0 && currentDiceNum == diceStepNum)
        {
            stepRemainCount.gameObject.SetActive(false);
            yield return ChangeState(BoardState.ENEMY_TURN);
        }
        else
        {
            int remainMove = currentDiceNum - diceStepNum;
            currentDiceNum = remainMove;
            ChangeToPLAYER_TURN_AFTER_DICE();
        }
    }


    Coroutine MoveFriendStepAction(int step, IPropObject movePropObj, List<Point> movePath)
    {
        return StartCoroutine(MoveFriendStepActionRoutine(step, movePropObj, movePath));
    }

    /// <summary>
    /// Always checks the friend actor's own prop, with friend collision handling.
    /// </summary>
    IEnumerator MoveFriendStepActionRoutine(int step, IPropObject movePropObj, List<Point> movePath)
    {
        bool isLast = step == movePath.Count - 1;
        yield return CollCheckPropList(m_FriendActor.GetPorpProperty(), isLast, true);
    }

    Coroutine MovePlayerStepAction(int step, IPropObject movePropObj, List<Point> movePath)
    {
        return StartCoroutine(MovePlayerStepActionRoutine(step, movePropObj, movePath));
    }

    /// <summary>
    /// Counts one dice step per callback. In auto mode the last step is the path's final index; in
    /// manual mode each tap walks a two-point path, so the last step is the one that uses the final
    /// pip. For example, a roll of 3 with diceStepNum 2 before the increment gives 3 == 3. Before a
    /// non-last manual step is checked for collisions, the next tile is already offered.
    /// </summary>
    IEnumerator MovePlayerStepActionRoutine(int step, IPropObject movePropObj, List<Point> movePath)
    {
        Debug.Log("playerProp.propObject.MoveObject " + step);

        bool isLast ;

        if( BoardManager.inst.isAutoMove )
        {
            isLast = step == movePath.Count - 1;
        }
        else
        {
            isLast = (currentDiceNum == diceStepNum + 1 );
        }
        diceStepNum++;

        if( isLast )
        {
            stepRemainCount.gameObject.SetActive(false);
        }
        else
        {
            if( BoardManager.inst.isAutoMove == false)
            {
                HideMovableTiles();
                ShowManualMovableTile();
            }
            
            stepRemainCount.gameObject.SetActive(true);
            stepRemainCount.m_CountText.text = string.Format("{0}", BoardManager.inst.currentDiceNum - BoardManager.inst.diceStepNum);
        }

        yield return CollCheckPropList(BoardManager.inst.playerProp, isLast);
    }
    #endregion

    #region //  슬라이드, 슬립

    /// <summary>
    /// Moves the prop along the path the path finder computes from the current prop list and the
    /// prop's position.
    /// </summary>
    public Coroutine Slide (PropProperty prop)
    {
        return StartCoroutine(SlideRoutine(prop));
    }

    /// <summary>
    /// Like Slide, but the path also depends on the actor's facing.
    /// </summary>
    public Coroutine Slip( PropProperty prop)
    {
        return StartCoroutine(SlipRoutine(prop));
    }

    IEnumerator SlideRoutine(PropProperty prop)
    {
        Debug.Log("Slide");

        PropActor actor = prop.propObject as PropActor;
        var _movePath = pathFinder.GetSlidePathList(ref BoardManager.inst.m_PropList, prop.x, prop.y);
        yield return actor.MoveObject(_movePath, SlideStepAction);
    }

    IEnumerator SlipRoutine(PropProperty prop)
    {
        Debug.Log("Slip");

        PropActor actor = prop.propObject as PropActor;
        var _movePath = pathFinder.GetSlipList(ref BoardManager.inst.m_PropList, prop.x, prop.y, actor.LookDirection);
        yield return actor.MoveObject(_movePath, SlideStepAction);
    }

    Coroutine SlideStepAction(int step, IPropObject movePropObj, List<Point> movePath)
    {
        return StartCoroutine(SlideStepActionRoutine(step, movePropObj, movePath));
    }

    /// <summary>
    /// Checks collisions at each step. When the player finishes a slide, any steps left in the roll
    /// become a new after-dice turn; for example, a roll of 4 that slides after 2 steps continues
    /// with 2. A slide before any step was taken, or with no steps left, ends in the enemy turn.
    /// </summary>
    IEnumerator SlideStepActionRoutine(int step, IPropObject movePropObj, List<Point> movePath)
    {
        bool isLast = step == movePath.Count - 1;
        Debug.Log("Slide.SlideStepActionRoutine " + step);
        yield return CollCheckPropList(movePropObj.GetPorpProperty(), isLast);

        if ( isLast && movePropObj.GetPorpProperty().eventType == DgEvent.player )
        {
            int remainMove = currentDiceNum - diceStepNum;
            if (remainMove > 0 && diceStepNum > 0)
            {
                currentDiceNum = remainMove;
                ChangeToPLAYER_TURN_AFTER_DICE();
            }
            else
            {
                yield return ChangeState(BoardState.ENEMY_TURN);
            }
        }
        
    }
    #endregion

    #region //  첫 도착지에서 이벤트 발생 (슬라이드,슬립 )
    /// <summary>
    /// Runs once when the board starts, to trigger what lies on the player's starting tile and pick
    /// the opening turn.
    /// </summary>
    public void FirstPlayerPostionCheck()
    {
        StartCoroutine(FirstPlayerPosionCheckRoutine());
    }

    /// <summary>
    /// Triggers collisions on the starting tile as a final step, then picks the turn. A board left
    /// during the player's turn goes on with the enemy turn, as does one where some monsters had
    /// moved and others had not; otherwise the player starts. FirstCollChecked is set only after
    /// the chosen state change, and everything it waits on, has completed.
    /// </summary>
    IEnumerator FirstPlayerPosionCheckRoutine()
    {
        var targetPropList = BoardManager.inst.GetCollisionPropList(playerProp);
        if (targetPropList != null && targetPropList.Count > 0)
        {
            yield return MonoSingle<BoardLogic>.mThis.CollCheckPropList(playerProp, true);
        }

        #region //  부드러운 턴 넘기기를 위한 수정 


        List<IPropObject> moveableList = GetMoveableMonsters();

        bool ForceEnemyTurn = false;

        // A non-empty moved set with a movable monster missing from it means an enemy phase was
        // left unfinished.
        if (BoardManager.inst.m_MovedEnemies.Count > 0)
        {
            foreach (var moveable in moveableList)
            {
                if (BoardManager.inst.m_MovedEnemies.Contains(moveable.GetPorpProperty()) == false)
                {
                    ForceEnemyTurn = true;
                    break;
                }
            }
        }

        if (BoardManager.inst.PlayerTurn || ForceEnemyTurn)
        {
            yield return ChangeState(BoardState.ENEMY_TURN);
        }
        else
        {
            yield return ChangeState(BoardState.PLAYER_TURN_BEFORE_DICE);
        }
        #endregion

        playerObject.FirstCollChecked = true;
    }
    #endregion
}
