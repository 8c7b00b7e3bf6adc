/*
 * Holds the state of one dungeon board run in a single shared instance: the tile grid, a per-cell
 * reservation grid for moving actors, the props parsed from the server's entry response, the
 * player and keeper props, and the rewards collected so far. SetEnterDungeon wipes the previous
 * run through Cleanup, stores the dungeon table row and the received data, and loads the Board
 * scene. Init must come after it, because it reads m_Dungeon. Init builds the grid and props only
 * while the prop list is empty, but recreates scene objects and path data every time. During play,
 * reward setters notify listeners, collision queries filter props by cell and state, and
 * GetResultEvents packs the props the player touched into a dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using AL;




public class BoardManager {

	/// <summary>
	/// Tile half extents, so a full tile is 128 by 50 and wider than it is tall.
	/// </summary>
	public const int tileHalfWidth = 64;
	public const int tileHalfHeight = 25;

	// player info
	public PropProperty playerProp;

	//Dungeon Keeper Info
	public PropProperty keeperProp;
	/// <summary>
	/// This field is never assigned in this class; ReadyToBattle reads its LookDirection, so it
	/// must be set before that call.
	/// </summary>
	public PlayerBoardActor playerObject;

	/// <summary>
	/// Listeners receive the value before and after a change, so they can derive a delta: a change
	/// from 10 to 25 means 15 was gained.
	/// </summary>
	public delegate void DelegateChangeValueInt(int _old, int _new);

	#region 던전 결과 보상.
	/// <summary>
	/// Each reward setter below calls its listener before it stores the new value, and only when
	/// the value actually changes.
	/// </summary>
	public DelegateChangeValueInt OnChangeBoardGold = null;
	public DelegateChangeValueInt OnChangeBoardMaterial = null;
	public DelegateChangeValueInt OnChangeBoardBox = null;
	public DelegateChangeValueInt OnChangeBoardRareBox = null;

	public int TempCheck = 0;

	int m_BoardGetBox = 0;
	public int BoardGetBox
	{
		get{ return m_BoardGetBox; }
		set 
		{
			// The callback runs before m_BoardGetBox is written, so a listener that reads
			// BoardGetBox inside it still sees the old total; assigning the same value fires
			// nothing.
			if( value != m_BoardGetBox && null != OnChangeBoardBox )
			{
				OnChangeBoardBox( m_BoardGetBox, value );
			}
			m_BoardGetBox = value; 
		}
	}
	int m_BoardGetRareBox = 0;
	public int BoardGetRareBox
	{
		get{ return m_BoardGetRareBox; }
		set 
		{ 
			if( value != m_BoardGetRareBox && null != OnChangeBoardRareBox )
			{
				OnChangeBoardRareBox( m_BoardGetRareBox, value );
			}
			m_BoardGetRareBox = value; 
		}
	}

	int m_BoardGetExp = 0;
	public int BoardGetExp
	{
		get{ return m_BoardGetExp; }
		// BoardGetExp has no change callback, unlike the other reward totals.
		set { m_BoardGetExp = value; }
	}

	int m_BoardGetGold = 0;
	public int BoardGetGold
	{
		get{ return m_BoardGetGold; }
		set 
		{ 
			if( value != m_BoardGetGold && null != OnChangeBoardGold )
			{
				OnChangeBoardGold( m_BoardGetGold, value );
			}
			m_BoardGetGold = value; 
		}
	}
	int m_BoardGetMaterials = 0;
	public int BoardGetMaterials
	{
		get{ return m_BoardGetMaterials; }
		set 
		{ 
			if( value != m_BoardGetMaterials && null != OnChangeBoardMaterial )
			{
				OnChangeBoardMaterial( m_BoardGetMaterials, value );
			}

			m_BoardGetMaterials = value; 
		}
	}

	int m_FriendUseableThrowCount = 0;
	public int FriendUseableThrowCount
	{
		get { return m_FriendUseableThrowCount; }
		set 
		{ 
			// Only a real change refreshes the friend throw counter in BoardUI, and only when its
			// instance exists; both branches store the value.
			if ( m_FriendUseableThrowCount != value ) 
			{
				m_FriendUseableThrowCount = value;

				if ( BoardUI.mThis != null ) 
				{
					BoardUI.mThis.UpdateFriendThrowCount();
				}
			} 
			else 
			{
				m_FriendUseableThrowCount = value;
			}

		}
	}

	/// <summary>
	/// All three dungeon type flags compare m_EntryDungeonType, which only SetEnterDungeon sets;
	/// while it is none, all three are false.
	/// </summary>
	public bool isWeeklyDungeon { get { return (m_EntryDungeonType == DungeonEntryType.Weekly); } }

	// 타워 던전인지
	public bool isTowerDungeon { get { return (m_EntryDungeonType == DungeonEntryType.Tower); } }

	// 일반 던전인지
	public bool isNormalDungeon { get { return (m_EntryDungeonType == DungeonEntryType.Normal); } }

	bool m_PlayerTurn = false;
	public bool PlayerTurn
	{
		get{ return m_PlayerTurn; }
		set{ m_PlayerTurn = value; }
	}

	/// <summary>
	/// Counts the turns the keeper stays inactive. The getter reads 0 when there is no keeper. The
	/// setter clamps negatives to 0, so decrementing from 0 stays at 0, and it writes through
	/// keeperProp, so a keeper must exist.
	/// </summary>
	public int KeeperTurn
	{
		get 
		{ 
			if (keeperProp != null)
				return keeperProp.inactiveTurn;
			else
				return 0;
		}
		set
		{
			keeperProp.inactiveTurn = Mathf.Max(value, 0);
		}
	}

	/// <summary>
	/// A keeper counts as present once its inactive count has reached 0; a null keeper is never
	/// present.
	/// </summary>
	public bool isKeeperExisting
	{
		get 
		{
			if (keeperProp != null && keeperProp.inactiveTurn <= 0)
				return true;

			return false;
		}
	}
	#endregion

	CardEvent m_cardEvent = CardEvent.none;
	public CardEvent cardEvent { get { return m_cardEvent; } set { m_cardEvent = value; } }

	int m_TowerID = 0;
	public int TowerID { 
		get{ return m_TowerID; }
		set { m_TowerID = value; }
	}

	public enum DungeonEntryType
	{
		none = 0,		// 없음, 인게임 초기값.
		Normal = 1,		// 일반 몬스터 컬스
		Weekly = 2,		// 주간 숙제 컬스
		Tower = 3		// 타워 컬스
	}
		
	DungeonEntryType m_EntryDungeonType;
	public DungeonEntryType EntryDungeonType {
		get { return m_EntryDungeonType; }
	}

	//던전키퍼 이동 속도.
	public float m_DungeonKeeperMoveSpeed = 0.0f;

	#region base info
	/// <summary>
	/// One eagerly created instance lives for the whole process, so each new run relies on Cleanup
	/// to reset it rather than on a fresh object.
	/// </summary>
	private static BoardManager _inst = new BoardManager ();
	public static BoardManager inst {
		get {
			return _inst;
		}
	}

	DiceMode _diceMode = DiceMode.DICE_6;
	public DiceMode diceMode { get { return this._diceMode; } }

	int m_Height;
	public int height { get { return this.m_Height; } }
	int m_Width;
	public int width { get { return this.m_Width; } }

	/// <summary>
	/// Both grids are indexed [y, x], row first, while every public accessor takes (x, y).
	/// </summary>
	int[,] m_Board;
	/// <summary>
	/// Records which actor has claimed each cell, so moving actors can check for a claim before
	/// stepping onto it.
	/// </summary>
	PropActor[,] m_ReservePath;

	bool _isTouchStartDiceButton = false;
	public bool isTouchStartDiceButton {
		get { return _isTouchStartDiceButton;  }
		set { _isTouchStartDiceButton = value; }
	}

	bool _isTouchEndDiceButton = false;
	public bool isTouchEndDiceButton {
		get { return _isTouchEndDiceButton;  }
		set { _isTouchEndDiceButton = value; }
	}

	public _Datatable.Dungeon m_Dungeon;
	public int m_WinBattleCount = 0;
	int m_BattleCount = 0;

	BoardState m_BoardState = BoardState.NONE;
	public BoardState BoardState {
		get { return m_BoardState; }
		set {
			m_BoardState = value;
		}
	}

	public List<PropProperty> m_PropList = new List<PropProperty> ();
	public List<PropProperty> m_MovedEnemies = new List<PropProperty>();

	public Action<IPropObject, PropState> OnPropChange;

	#region dice
	public int currentDiceNum = 0;
	public int diceStepNum = 0;
	public BoardQuest boardQuest = null;
	public bool bReceiveQuestReward = false;
	#endregion

	List<PropProperty> m_PlayerCollisionProps = new List<PropProperty> ();

	public int markerCountLeft = 0;
	public int markerCountRight = 0;

	bool _isAutoMove = true;
	GObject.Direction m_SaveDirection = GObject.Direction.none;
	public PathFinder pathFinder = new PathFinder();
	public List<LDMember> memberList;

	RecvData m_RecvDungeonData = null;

	public bool m_Initialized = false;

	public bool isAutoMove 
	{
		get
		{
			return _isAutoMove;
		}
		set
		{ 
			_isAutoMove = value;
		}
	}
	public GObject.Direction SaveDirection {
		get { return m_SaveDirection; }
		set { m_SaveDirection = value; }
	}

	/// <summary>
	/// Reads the entry response that matches the dungeon type. The type must be one of the three
	/// known ones and the response must hold the key; jammingDungeonEnter and jammingDungeonKeeper
	/// below use the same lookup.
	/// </summary>
	public long entryNumber {
		get{
			IDictionary dic = null;
			if(isWeeklyDungeon){
				dic = m_RecvDungeonData.GetData (RES_CMDS.EntryWeeklyDungeon);
			}
			else if(isNormalDungeon){
				dic = m_RecvDungeonData.GetData (RES_CMDS.EntryDungeon);
			}
			else if(isTowerDungeon){
				dic = m_RecvDungeonData.GetData (RES_CMDS.EntryTowerDungeon);
			}
			var result = dic["entryNumber"];
			return Convert.ToInt64 (result);
		}
	}
	public float jammingDungeonEnter {
		get{
			IDictionary dic = null;
			if(isWeeklyDungeon){
				dic = m_RecvDungeonData.GetData (RES_CMDS.EntryWeeklyDungeon);
			}
			else if(isNormalDungeon){
				dic = m_RecvDungeonData.GetData (RES_CMDS.EntryDungeon);
			}
			else if(isTowerDungeon){
				dic = m_RecvDungeonData.GetData (RES_CMDS.EntryTowerDungeon);
			}
			var result = dic["jammingDungeonEnter"];
			return Convert.ToSingle (result);
		}
	}
	public float jammingDungeonKeeper {
		get{
			IDictionary dic = null;
			if(isWeeklyDungeon){
				dic = m_RecvDungeonData.GetData (RES_CMDS.EntryWeeklyDungeon);
			}
			else if(isNormalDungeon){
				dic = m_RecvDungeonData.GetData (RES_CMDS.EntryDungeon);
			}
			else if(isTowerDungeon){
				dic = m_RecvDungeonData.GetData (RES_CMDS.EntryTowerDungeon);
			}
			var result = dic["jammingDungeonKeeper"];
			return Convert.ToSingle (result);
		}
	}


	/// <summary>
	/// Returns -1 while no dungeon is loaded, for example right after Cleanup.
	/// </summary>
	public int dungeonID
	{
		get{
			if (m_Dungeon != null) {
				return m_Dungeon.uid;
			} else {
				return -1;
			}
		}
	}

	/// <summary>
	/// Out-of-range coordinates return -1 instead of throwing, so callers can probe cells past the
	/// edge: boardAt(-1, 0) is -1.
	/// </summary>
	public int boardAt(int x, int y)
	{
		if (x < 0 || y < 0 || x >= width || y >= height)
			return -1;

		return m_Board [y, x];
	}
	/// <summary>
	/// Uses the same bounds check as boardAt and returns null outside the grid.
	/// </summary>
	public PropActor GetReservedActor(int x, int y)
	{
		if (x < 0 || y < 0 || x >= width || y >= height)
			return null;
		
		return m_ReservePath[y,x];
	}
	/// <summary>
	/// Unlike the readers, this has no bounds check, so x and y must lie inside the grid.
	/// </summary>
	public void SetReservePoint(int x, int y, PropActor _actor)
	{
		m_ReservePath[y, x] = _actor;
	}
	public void ReleaseReservePoint(int x, int y, PropActor _actor)
	{
		// Clears the cell only when the same actor holds it, so a late release by one actor leaves
		// another actor's newer claim intact.
		if (m_ReservePath[y,x] == _actor)
		{
			m_ReservePath[y, x] = null;
		}
	}
	public void SetBoardAt(int x, int y, int val)
	{
		m_Board [y, x] = val;
	}

	#endregion

	/// <summary>
	/// Cleanup runs first, which empties the prop list so that Init rebuilds the board. An unknown
	/// dungeonID only logs an error: m_Dungeon stays null and the scene still loads. TowerID is
	/// overwritten only when tower data is passed, so a later non-tower entry keeps the previous
	/// value.
	/// </summary>
	public void SetEnterDungeon( int dungeonID
		                       , RecvData _DungeonData
		                       , DungeonEntryType _dungeonType
		                       , _Datatable.TowerDungeon _towerData = null )
	{
		Cleanup ();

		// 던전 데이터 받아오기.
		if ( !Datatable.Inst.dtDungeon.TryGetValue ( dungeonID, out m_Dungeon ) ) 
		{
			Debug.LogError ( "Invalid dungeonID " + dungeonID );
		}
		// Cleanup does not touch m_MovedEnemies, so it is cleared here instead.
		m_MovedEnemies.Clear ();
		m_EntryDungeonType = _dungeonType;

		//던전 미리 받아와야 할 API 입력
		m_RecvDungeonData = _DungeonData;

		m_BoardState = BoardState.NONE;

		// 타워 던전 테스트, tower Id 셋팅
		if( null != _towerData )
			TowerID = _towerData.towerId;
		
		// Board 씬 입장.
		Singleton<GameSceneManager>.Instance.LoadSceneLevel ( "Board" );
	}



	/// <summary>
	/// Returns the dungeonEvent map from the entry response of the current type. Any other type,
	/// including none, falls back to the normal entry. With no stored data it warns and returns
	/// null, and MakeProp iterates over the result.
	/// </summary>
	public IDictionary GetEventsIDictionary()
	{
		if ( m_RecvDungeonData == null ) 
		{
			Debug.LogWarning ( "m_RecvDungeonData is null!!" );
			return null;
		}
		if (isWeeklyDungeon){
			return (IDictionary)m_RecvDungeonData.GetData (RES_CMDS.EntryWeeklyDungeon)["dungeonEvent"];
		} 
		else if (isTowerDungeon){
			return (IDictionary)m_RecvDungeonData.GetData (RES_CMDS.EntryTowerDungeon)["dungeonEvent"];
		} 
		else {
			return (IDictionary)m_RecvDungeonData.GetData (RES_CMDS.EntryDungeon)["dungeonEvent"];
		}
	}

	#region board manager
	/// <summary>
	/// Reads the tile row first, so m_Dungeon must already be set. The board, props, quest and
	/// keeper are built, and skill use counts are reset, only while m_PropList is empty, so a retry
	/// without Cleanup keeps them. InitPlay and InitPath run every time to recreate scene objects
	/// and path data.
	/// </summary>
	public void Init()
	{
		_Datatable.DungeonTile tileInfo = Datatable.Inst.dtDungeonTile[m_Dungeon.tileId];

		InitParty ();


		//던전 재도전 시 보드 정보를 초기화 시후 다시 만들어 지는 것을 막는다.
		if (m_PropList.Count == 0)
		{
			InitBoardDataOnce(tileInfo);

			// 던전 진입 시한번만 초기화 해준다.
			foreach (var member in memberList) {
				if (member != null) {
					
					// 던전 시작시 패시브 스킬 사용 카운트 초기화.
					List<SimulationPassiveSkill> passiveList = member.CharacterInformation.MyJob.GetPassiveSkills();
					passiveList.ResetUseCount(SkillActivateCountCheck.dungeon);
					List<SimulationActiveSkill> equipSkillList = member.CharacterInformation.MyJob.GetEquipSkills();
					equipSkillList.ResetUseCount(SkillActivateCountCheck.dungeon);
				}
			}
		}

		InitPlay(tileInfo);


		InitPath();
		
	}
	void InitPath()
	{
		// Cells under bow props are set to 0 on the grid before pathFinder.Init receives this
		// manager, so the path finder sees those cells with that value.
		foreach (var prop in m_PropList)
		{
			if (prop.eventType == DgEvent.bow)
			{
				SetBoardAt(prop.x, prop.y, 0);
			}
		}

		pathFinder.Init(this);
	}

	/// <summary>
	/// The order matters: MakeProp must fill m_PropList first, because MakePlayerProp,
	/// InitDungeonQuest and SetupKeeperProp search it for the start, box and spawndk props. The
	/// friend throw count comes from the first character of the friend player, or stays 0 when
	/// there is none.
	/// </summary>
	void InitBoardDataOnce(_Datatable.DungeonTile _tileInfo)
	{
		if ( m_Dungeon == null ) 
		{
			Debug.LogError ( "dungeon is null" );
			return;
		}

		MakeBoard( _tileInfo );
		MakeProp();
		MakePlayerProp();
		InitDungeonQuest();
		
		SetupKeeperProp();

		FriendUseableThrowCount = 0;
		if(LDHandler.Inst.m_FriendPlayer != null) {
			FriendUseableThrowCount = LDHandler.Inst.m_FriendPlayer.Characters.First().Value.MyJob.dtJob.friendChargeUseCount;
		}
		
	}

	/// <summary>
	/// Reward totals are reset through their properties, so listeners fire for any total that was
	/// not already 0. The keeper speed goes back to the GameSetting initial value. m_MovedEnemies,
	/// TowerID, cardEvent and the entry type are left as they are.
	/// </summary>
	public void Cleanup()
	{
		
		m_Dungeon = null;
		playerProp = null;
		keeperProp = null;
		m_Board = null;
		m_ReservePath = null;
		m_PropList.Clear ();
		memberList = null;
		m_PlayerTurn = false;
		m_Initialized = false;
		boardQuest = null;
		m_PlayerCollisionProps.Clear ();
		BattleManager.inst.MemberList = null;
		BattleManager.inst.m_EnemyList = null;
		_isTouchEndDiceButton = false;
		_isTouchStartDiceButton = false;
		m_WinBattleCount = 0;
		m_BattleCount = 0;
		BoardState = BoardState.NONE;
		BoardGetBox = 0;
		BoardGetRareBox = 0;
		BoardGetExp = 0;
		BoardGetGold = 0;
		BoardGetMaterials = 0;
		m_SaveDirection = GObject.Direction.none;
		m_DungeonKeeperMoveSpeed = GameSetting.Inst.DungeonKeeperMoveInit;
    }

	void InitPlay(_Datatable.DungeonTile _tileInfo)
	{
		// Dice mode is set before the null check, so it changes even when there is no dungeon;
		// BoardLogic.mThis must exist at this point.
		ChangeDiceMode(LDHandler.Inst.m_PlayUser.useDice, DiceMode.DICE_6);

		if ( m_Dungeon == null ) 
		{
			Debug.LogError ( "dungeon is null" );
			return;
		}

		_Datatable.DungeonTileSet tileSetInfo = Datatable.Inst.dtDungeonTileSet[_tileInfo.tileSetId];

		BoardLogic.mThis.MakeTileObjects(tileSetInfo);
		BoardLogic.mThis.MakePropObjects();

		if( (FriendUseableThrowCount) > 0 && null != LDHandler.Inst.m_FriendPlayer ) {
			BoardLogic.mThis.MakeFriendActor (LDHandler.Inst.m_FriendPlayer);
		}

		// Every button prop that is not INACTIVE gets its linked prop and tile display switched
		// off, using its Value1 and Value2.
		List< PropProperty > lstDisableBtn = m_PropList.FindAll( ( obj ) =>
			( ( PropState.INACTIVE != obj.state ) && ( DgEvent.button == obj.eventType ) ) );
		foreach( var obj in lstDisableBtn )
		{
			if( null != obj.propObject )
				obj.propObject.GetGameObject().GetComponent<DefaultPropObject>().ShowButtonLinkPropAndTile( false, obj.Value1, obj.Value2 );
		}

		// Requires the player prop's scene object to be a PropActor, since its transform parent is
		// used to place the damage text object.
		PropActor player = playerProp.propObject as PropActor;

		GameObject setterObj = new GameObject ("DamageTextSetter", typeof(DamageTextManager));
		setterObj.AddComponent<UnityEngine.RectTransform>();
		setterObj.GetComponent<DamageTextManager>().InitBoard(player);

		player.transform.parent.AddChild(setterObj);
		if (BoardLogic.mThis != null) {
			BoardLogic.mThis.boardUI.AddChild (setterObj);
		}

		// The battle count is taken only once per run, because only Cleanup sets it back to 0; a
		// retry keeps the first count even after ReadyToBattle has removed defeated props.
		if ( 0 == m_BattleCount ) 
		{
			m_BattleCount = m_PropList.FindAll( ( obj ) => ( ( DgEvent.battle == obj.eventType ) || ( DgEvent.boss == obj.eventType ) ) ).Count;
		}
	}

	/// <summary>
	/// Builds the party from the play user only when memberList is null. Cleanup nulls it, so a new
	/// entry rebuilds the party while a retry reuses it.
	/// </summary>
	void InitParty()
	{
		if ( memberList == null )
		{
			//member
			memberList = LDHandler.Inst.MakeMemberList( LDHandler.Inst.m_PlayUser, true, false );
		}
	}

	public void ReadyToBattle()
	{
		// Props in the DISAPPEAR state are dropped for good, and the player's facing is saved so
		// it can be restored after the battle.
		m_PropList.RemoveAll( ( obj ) => ( PropState.DISAPPEAR == obj.state ) );
		_isTouchStartDiceButton = false;
		_isTouchEndDiceButton = false;
		SaveDirection = playerObject.LookDirection;
	}

	void InitDungeonQuest()
	{
		// The goal equals the number of box props, and the third value is half of it rounded down,
		// but at least 1: 5 boxes give 5 and 2, and 1 box gives 1 and 1. With no boxes there is no
		// quest.
		int goalVal = m_PropList.FindAll( ( p ) => ( DgEvent.box == p.eventType ) ).Count;
		if( 0 < goalVal )
		{
			boardQuest = new BoardQuest( 1, goalVal, Mathf.Max( goalVal / 2, 1 ) );
		}
		else
		{
			boardQuest = null;
		}
		bReceiveQuestReward = false;
	}

	void UpdateDungeonQuest( int amount )
	{
		// Progress stops once the goal is reached and is clamped to it: with a goal of 5, a
		// current value of 4 and an amount of 3, the current value becomes 5.
		if( null != boardQuest && boardQuest.currentVal < boardQuest.goalVal )
		{
			boardQuest.currentVal = Mathf.Clamp( boardQuest.currentVal + amount, 0, boardQuest.goalVal );
		}
	}

	public void MakeBoard( _Datatable.DungeonTile _tileInfo )
	{
		// The tile JSON is a list of rows. The height is the number of rows, but the width is
		// taken from the first row only, so no later row may be longer, or the write throws
		// IndexOutOfRangeException.
		IList array = ( IList )Util.JsonDecode( _tileInfo.tiles );
		m_Height = array.Count;
		foreach( IList xArray in array )
		{
			m_Width = xArray.Count;
			break;
		}
		m_Board = new int[m_Height, m_Width];
		m_ReservePath = new PropActor[m_Height, m_Width];

		for( int y = 0; y < m_Height; y++ )
		{
			IList xArray = array[y] as IList;
			int x = 0;
			foreach( object xObj in xArray )
			{
				m_Board[y, x] = Convert.ToInt32( xObj );
				x++;
			}
		}
	}

	int[] ToIntArray( string str )
	{
		// Splits on commas and parses each piece, so "3,7" becomes [3, 7]; an empty or non-numeric
		// piece throws FormatException.
		string[] strArray = str.Split(',');
		int[] intArray = new int[strArray.Length];
		for(int idx = 0;idx<strArray.Length;idx++)
		{
			intArray[idx] = Int32.Parse(strArray[idx]);
		}

		return intArray;
	}

	PropertySubData GetPrpertySubData( string _key, IDictionary dic )
	{
		// The key is the event id as text. A non-numeric key is logged and parsing carries on with
		// eventID 0. A missing event table row passes null to the sub data constructors.
		int eventID = 0;
		try
		{
			eventID = Int32.Parse( _key );
		}
		catch( Exception e )
		{
			Debug.LogError( "key is : " + _key );
			Debug.LogException( e );
		}
		IDictionary pair = (IDictionary)dic[_key];

		_Datatable.DungeonEvent eventTable = null;
		Datatable.Inst.dtDungeonEvent.TryGetValue( eventID, out eventTable );

		string eventName = (string)pair["type"];
		DgEvent eventType = TypeHelper.GetEnum<DgEvent>( eventName );

		int x = Convert.ToInt32( pair["x"] );
		int y = Convert.ToInt32( pair["y"] );

		PropertySubData subData = null;

		switch( eventType )
		{
			// For battle and boss, the monsters, rewards and levels maps share battle id keys, and
			// their lists run in parallel by monster position. So each reward and level list must
			// be at least as long as its monster list. Each key becomes one wave, in map order.
			case DgEvent.battle:
			case DgEvent.boss:
			{
				PropertyMonsterWaveData waveData = new PropertyMonsterWaveData( eventID, x, y, eventType, eventTable );
				IDictionary pairMonsters = (IDictionary)pair["monsters"];
				IDictionary pairRewards = (IDictionary)pair["rewards"];
				IDictionary pairLevels = (IDictionary)pair["levels"];

				foreach( var key in pairMonsters.Keys )
				{
					var monsterIDs = (IList)pairMonsters[key];
					var rewardIDs = (IList)pairRewards[key];
					var levels = (IList)pairLevels[key];
					int[] monsters = new int[monsterIDs.Count];
					List< List<string> > rewards = new List< List<string> >();
					int[] levelArray = new int[levels.Count];
					for( int i = 0; i < monsters.Length; i++ )
					{
						monsters[i] = Convert.ToInt32( monsterIDs[i] );
						IList rewList = rewardIDs[i] as IList;
						rewards.Add( new List<string>() );
						if( null != rewList && 0 < rewList.Count )
						{
							for( int r = 0; r < rewList.Count; r++ )
							{
								var reward = rewList[r].ToString();
								rewards[i].Add( reward );
							}
						}
						levelArray[i] = Convert.ToInt32( levels[i] );
					}

					int battleID = Int32.Parse( (string)key );
					MonsterGroupRewards mgr = new MonsterGroupRewards( battleID, monsters, rewards, levelArray );
					waveData.m_Wave.Add( mgr );
				}

				subData = waveData;

				break;
			}

			case DgEvent.card:
			{
				PropertyCardData cardData = new PropertyCardData( eventID, x, y, eventType, eventTable );
				cardData.m_CardUID = Convert.ToInt32( pair["cardUid"] );
				cardData.m_Value0 = Convert.ToInt32( pair["value0"] );
				// For cards, m_Value mirrors value1.
				cardData.m_Value = cardData.m_Value1 = Convert.ToInt32( pair["value1"] );
				cardData.m_Value2 = Convert.ToInt32( pair["value2"] );


				subData = cardData;
				break;
			}

			case DgEvent.material:
			{
				PropertyMaterialData data = new PropertyMaterialData( eventID, x, y, eventType, eventTable );
				data.m_Value = Convert.ToInt32( pair["value"] );
				data.m_ItemID = Convert.ToInt32( pair["itemId"] );

				subData = data;
				break;
			}

			// Random events produce no sub data, so MakeProp builds that prop from the key's id
			// alone.
			case DgEvent.random:
				Debug.LogError( "DgEvent.random not exist." );
				break;

			// Other types read optional value and subValue entries; a missing entry leaves the
			// field at its default.
			default:
			{
				subData = new PropertySubData( eventID, x, y, eventType, eventTable );
				if( pair.Contains( "value" ) )
				{
					subData.m_Value = Convert.ToInt32( pair["value"] );
				}
				if( pair.Contains( "subValue" ) )
				{
					subData.m_SubValue = Convert.ToInt32( pair["subValue"] );
				}
				break;
			}
		}

		return subData;
	}

	public void MakeProp()
	{
		IDictionary eventsObj = GetEventsIDictionary();
		// Battle, boss, player and keeper props go to the front and all others to the back, so the
		// front group ends up in reverse arrival order. After MakePlayerProp and SetupKeeperProp
		// also insert at index 0, the list runs keeper, player, battles and bosses, then the rest.
		foreach( string key in eventsObj.Keys )
		{
			// 던전 이벤트 루트
			int eventID = Int32.Parse( key.ToString() );
			PropertySubData subData = GetPrpertySubData( key, eventsObj );
			if( null != subData )
			{
				// When sub data exists, its m_EventUID is used in place of the id parsed from the
				// key.
				eventID = subData.m_EventUID;
			}
			PropProperty propParam = new PropProperty( eventID, subData );
			Debug.LogWarning("MakeProp() add Prop : " + propParam.eventType);
			if (propParam.eventType == DgEvent.battle || propParam.eventType == DgEvent.boss || propParam.eventType == DgEvent.player || propParam.eventType == DgEvent.dk)
				m_PropList.Insert(0, propParam);
			else
				m_PropList.Add(propParam);
		}
	}

	public void MakePlayerProp()
	{
		// The player prop is a new object that copies the start prop's uid and cell, so the start
		// prop stays in the list and the two share an EventUID.
		PropProperty prop = m_PropList.Find( ( obj ) => ( DgEvent.start == obj.eventType ) );
		if( null == prop )
		{
			Debug.LogError( "No player" );
		}
		else
		{
			playerProp = new PropProperty( prop.EventUID, null );
			playerProp.eventType = DgEvent.player;
			playerProp.triggerType = DgEventTrigger.moveend;
			playerProp.state = PropState.IDLE;
			playerProp.x = prop.x;
			playerProp.y = prop.y;
			playerProp.isMonsterActivate = true;
		}

        m_PropList.Insert(0, playerProp);
	}

	public void SetupKeeperProp()
	{
		// The spawndk prop is set to IDLE with no inactive turns, and a separate keeper prop is
		// placed on its cell. Without a spawndk prop, keeperProp stays null: KeeperTurn then reads
		// 0 and isKeeperExisting is false.
		PropProperty prop = m_PropList.Find( ( obj ) => ( DgEvent.spawndk == obj.eventType ) );
		if( null == prop )
		{
			Debug.LogWarning( "No keeper" );
		}
		else
		{
			prop.state = PropState.IDLE;
			prop.inactiveTurn = 0;
			keeperProp = new PropProperty( prop.EventUID, null );
			keeperProp.eventType = DgEvent.dk;
			keeperProp.x = prop.x;
			keeperProp.y = prop.y;
			KeeperTurn = keeperProp.inactiveTurn;

			Debug.LogWarning("던전 키퍼 턴!: " + keeperProp.inactiveTurn);
			m_PropList.Insert(0, keeperProp);
		}
	}

	public void SpeedUpDk()
	{
		// While the keeper is still inactive, each call removes one turn of delay. Once it is
		// active and not stunned, each call raises the speed by 1 and sets the move count to the
		// truncated speed: 2.0 becomes 3.0, giving a move count of 3.
		if( keeperProp.inactiveTurn > 0)
		{
			inst.KeeperTurn--;
		}
		else
		{
			if( !keeperProp.Condition.IsFlag( PropCondition.stun ) )
			{
				m_DungeonKeeperMoveSpeed++;
				keeperProp.moveCount = (int)m_DungeonKeeperMoveSpeed;
				keeperProp.propObject.SpeedUp();
			}
		}
	}

	public void StunDk()
	{ 
		// An inactive keeper gets one more turn of delay instead of a stun; an active keeper is
		// stunned through its scene object.
		if( inst.KeeperTurn > 0)
		{
				inst.KeeperTurn++;
		}
		else
		{
				keeperProp.propObject.Stun();
		}
	}

	#endregion

	public void ChangeDiceMode( int id, DiceMode mode )
	{
		_diceMode = mode;
		// Stores the mode and forwards both values to BoardLogic, so BoardLogic.mThis must exist.
		BoardLogic.mThis.ChangeDiceMode( id, mode );
	}

	public void AddGold( PropProperty prop, int amount )
	{
		// Non-positive amounts are ignored; each addition fires OnChangeBoardGold.
		if( amount > 0 )
		{
			BoardGetGold += amount;
		}
	}

	public void AddMaterial( PropProperty Prop, int amount )
	{
		if( amount > 0 )
		{
			BoardGetMaterials += 1;
		}
	}

	public void AddGoldPercent( PropProperty prop, int amount )
	{
		if( amount > 0 )
		{
			// Raises gold by a percentage of itself, using integer division: 250 gold at 10 gives
			// 275, while 15 gold at 5 adds 0.
			BoardGetGold += ( BoardGetGold * amount ) / 100;
		}
	}

	public void AddBox( PropProperty prop, int amount )
	{
		if( amount > 0 )
		{
			// Boxes also advance the dungeon quest by the same amount.
			BoardGetBox += amount;
			UpdateDungeonQuest( amount );
		}
	}

	public void AddRareBox( PropProperty prop, int amount )
	{
		if( amount > 0 )
		{
			BoardGetRareBox += amount;
		}
	}

	public bool IsDiceAvailable()
	{
		// Dice can be rolled only in DICE_ROLL or PLAYER_TURN_BEFORE_DICE, and never while the
		// card event is stun.
		return ( BoardState.DICE_ROLL == this.BoardState || BoardState.PLAYER_TURN_BEFORE_DICE == this.BoardState ) &&
			CardEvent.stun != cardEvent;
	}

	public void OnPlayerCollisionProp( PropProperty _prop )
	{
		// Each prop is recorded once; GetResultEvents reads this list, and Cleanup empties it.
		if( !m_PlayerCollisionProps.Contains( _prop ) )
		{
			m_PlayerCollisionProps.Add( _prop );
		}
	}

	public object GetResultEvents()
	{
		// Entries are keyed by event uid, so props that share a uid, such as the player and start
		// props, collapse to the first one seen. Battle and boss props must carry
		// PropertyMonsterWaveData, whose cleared monsters are listed per battle id.
		IDictionary dic = new Dictionary< string, object >();
		foreach( PropProperty prop in m_PlayerCollisionProps )
		{
			int eventUID = prop.EventUID;
			String key = eventUID.ToString();
			if( !dic.Contains( key ) )
			{
				IDictionary eventDic = new Dictionary< string, object >();
				String eventType = prop.eventType.ToString();
				eventDic.Add( "type", eventType );

				if( prop.eventType == DgEvent.battle || prop.eventType == DgEvent.boss )
				{
					IDictionary monstersDic = new Dictionary< string, object >();
					PropertyMonsterWaveData waveData = prop.SubData as PropertyMonsterWaveData;
					foreach( var data in waveData.m_Wave )
					{
						monstersDic.Add( data.m_DungeonBattleID.ToString(), data.m_ClearMonsters.ToList() );
					}
					eventDic.Add( "monsters", monstersDic );
				}

				dic.Add( key, eventDic );
			}
		}
		return dic;
	}

	public List<PropProperty> GetCollisionPropList(PropProperty _actionProp)
	{
		List<PropProperty> propList;

		// Finds other props on the action prop's cell that are IDLE or ACTIVE and whose game
		// object is active. Any prop that passes the cell and state checks must have a scene
		// object, because propObject is dereferenced after them.
		propList = m_PropList.FindAll(
		( obj ) =>
			( obj != _actionProp &&
			obj.x == _actionProp.x &&
			obj.y == _actionProp.y &&
			( obj.state == PropState.IDLE || obj.state == PropState.ACTIVE ) &&
			obj.propObject.GetGameObject().activeSelf ) );

		return propList;
	}

	public List<PropProperty> GetCollisionPropList( int x, int y )
	{
		List<PropProperty> propList;

		// Same filter as the overload above, except that no prop is excluded, so a prop standing
		// on the cell is included in the result.
		propList = m_PropList.FindAll(
			( obj ) =>
			 ( obj.x == x &&
			obj.y == y &&
			( obj.state == PropState.IDLE || obj.state == PropState.ACTIVE ) &&
			obj.propObject.GetGameObject().activeSelf));

		return propList;
	}

	public List<PropProperty> GetPropList(int x, int y)
	{
		List<PropProperty> propList;

		// Applies the same filter as GetCollisionPropList(x, y).
		propList = m_PropList.FindAll(
			(obj) =>
			(obj.x == x &&
			obj.y == y &&
			(obj.state == PropState.IDLE || obj.state == PropState.ACTIVE) &&
			obj.propObject.GetGameObject().activeSelf));

		return propList;
	}

	public List<PropProperty> GetEnablePropList(int x, int y)
	{
		List<PropProperty> propList;

		// Unlike the queries above, this also returns INACTIVE props whose game object is still
		// active.
		propList = m_PropList.FindAll(
			(obj) =>
			(obj.x == x &&
			obj.y == y &&
			(obj.state == PropState.ACTIVE || obj.state == PropState.IDLE || obj.state == PropState.INACTIVE) &&
			obj.propObject.GetGameObject().activeSelf));

		return propList;
	}
}
