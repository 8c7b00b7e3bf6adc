using UnityEngine;

/// <summary>
/// Runtime state of one board event, built from the event table and optional placement data.
/// </summary>
public class PropProperty
{
    public PropState state;

    PropertySubData m_SubData;

    public IPropObject propObject;
    public int x;
    public int y;
    public DgEvent eventType;
    public DgEventTrigger triggerType;
    public int moveCount;
    public bool isMonsterActivate;  // 몬스터 액티베이트 여부
    public int inactiveTurn;        // 비 활성화 시간
    int m_ProgressTurn;             // 던전 이벤트는 액티브 시점호출 이기 때문에 턴을 차감할수 없어 진행턴을 만든다

    _Datatable.DungeonEvent m_DungeonEventData;

    EnumFlagCount<PropCondition> m_Condition = new EnumFlagCount<PropCondition>();      // 발동조건
    int m_ActivateCount = -1;                                                           // 몇회 발동

    public PropProperty(int _EventUID, PropertySubData _subData)
    {
        // An unknown UID leaves the table data null, and then Sight, ResourceName, EventUID, Turn,
        // isDestroy and DefaultLook throw when read.
        Datatable.Inst.dtDungeonEvent.TryGetValue(_EventUID, out m_DungeonEventData);

        if (_subData != null)
        {
            // Placement data is 1-based and board indices are 0-based, so file position 1 becomes
            // index 0.
            x = _subData.m_XPos - 1; // 파일과 인덱스 다르게...
            y = _subData.m_YPos - 1;
        }

        m_SubData = _subData;
        if (m_DungeonEventData != null)
        {
            eventType = TypeHelper.GetEnum<DgEvent>(m_DungeonEventData.type);
            moveCount = m_DungeonEventData.move;
            triggerType = TypeHelper.GetEnum<DgEventTrigger>(m_DungeonEventData.trigger);
            isMonsterActivate = m_DungeonEventData.monster == 1;
            ActivateCount = m_DungeonEventData.activate;
        }

        // 던전 경영자는 초기 무브를 게임 설정값으로...
        if (eventType == DgEvent.dk)
            moveCount = (int)GameSetting.Inst.DungeonKeeperMoveInit;



        // A barricade starts with 0 inactive turns, so it begins IDLE whatever its table turn.
        if (eventType == DgEvent.barricade)
        {
            // 바리게이트는 첫 활성화 때, 바리게이트를 만들어야 하는 때라서 비활성화 턴이 0이다.
            inactiveTurn = 0;
        }
        else
        {
            if (m_DungeonEventData != null )
                inactiveTurn = m_DungeonEventData.turn;
        }

        // Any positive wait turn makes the event start INACTIVE.
        if (inactiveTurn > 0)
        {
            state = PropState.INACTIVE;
        }
        else
        {
            state = PropState.IDLE;
        }



    }

    // 발동 조건
    public EnumFlagCount<PropCondition> Condition { get { return m_Condition; } }
    // 캐릭터 상태
    public PropertySubData SubData { get { return m_SubData; } }

    public int Sight { get { return m_DungeonEventData.sight; } }
    // 리소스 이름
    public string ResourceName { get { return m_DungeonEventData.resourceName; } }

    /// <summary>
    /// Without placement data both values read 0.
    /// </summary>
    public int Value1 { get { if (m_SubData != null) { return m_SubData.m_Value; } return 0; } } // 원소수량
    public int Value2 { get { if (m_SubData != null) { return m_SubData.m_SubValue; } return 0; } }

    // 발동 횟수
    public int ActivateCount { get { return m_ActivateCount; } set { m_ActivateCount = value; } }
    // 진행 턴
    public int ProgressTurn { get { return m_ProgressTurn; } set { m_ProgressTurn = value; } }
    // 이벤트 유니크ID
    public int EventUID { get { return m_DungeonEventData.uid; } }
    // 경과 턴
    public int Turn { get { return m_DungeonEventData.turn; } }

    /// <summary>
    /// 속성 보드의 몬스터(몬스터 배치 웨이브) 속성일때만 사용.
    /// </summary>
    public int dungeonBattleUid
    {
        get
        {
            PropertyMonsterWaveData waveData = m_SubData as PropertyMonsterWaveData;
            if (waveData != null)
            {
                // Uses only the first wave; an empty wave array throws here.
                return waveData.m_Wave[0].m_DungeonBattleID;
            }
            return 0;
        }
    }

    // 파괴여부
    public bool isDestroy { get { return m_DungeonEventData.destroy; } }

    // 방향(Stage에서 테이블의 seq값을 DirType enum 형으로 캐스팅해서 사용하고 있으니, 테이블 값 수정 시 enum도 수정 필요);
    public int DefaultLook { get { return m_DungeonEventData.look; } }
}
