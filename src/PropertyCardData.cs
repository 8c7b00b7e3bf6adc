// 속성 보드에 카드 넣을 때 사용
public class PropertyCardData : PropertySubData
{
    public int m_CardUID;
    public int m_Value0;
    public int m_Value1;
    public int m_Value2;

    /// <summary>
    /// Passes every argument to the base; the card ID and the three values stay 0 until assigned.
    /// </summary>
    public PropertyCardData(int _EventUID, int _x, int _y, DgEvent _event, _Datatable.DungeonEvent _data) : base(_EventUID, _x, _y, _event, _data)
    {
    }
}
