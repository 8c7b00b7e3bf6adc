// 속성 보드에 몬스터나 이벤트 넣을 때 사용.
public class PropertySubData
{
    public int m_XPos;
    public int m_YPos;
    /// <summary>
    /// An event UID of 8041 means a gold totem, and m_Value then holds its gold amount.
    /// </summary>
    public int m_EventUID;          // 골드 토템 = 8041
    public int m_Value;             // 골드 토템일 때 골드 값
    public int m_SubValue;
    public DgEvent m_EventType;

    _Datatable.DungeonEvent m_DgEventData;

    /// <summary>
    /// Positions are stored 1-based as in the file; PropProperty subtracts one.
    /// </summary>
    public PropertySubData(int _EventUID, int _x, int _y, DgEvent _event, _Datatable.DungeonEvent _data)
    {
        m_EventUID = _EventUID;
        m_XPos = _x;
        m_YPos = _y;
        m_EventType = _event;
        m_DgEventData = _data;
    }

    public _Datatable.DungeonEvent DgEventData { get { return m_DgEventData; } }


}
