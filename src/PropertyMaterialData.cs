// 속성 보드에 재료 넣을 때 사용
public class PropertyMaterialData : PropertySubData
{
    public int m_ItemID;

    /// <summary>
    /// m_ItemID is left at 0 here and is set after construction.
    /// </summary>
    public PropertyMaterialData(int _EventUID, int _x, int _y, DgEvent _event, _Datatable.DungeonEvent _data) : base(_EventUID, _x, _y, _event, _data)
    {
    }
}
