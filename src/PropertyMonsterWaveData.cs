/*
 * Property sub-data for an event that also holds an initially empty list of MonsterGroupRewards in
 * m_Wave.
 */
using System.Collections.Generic;

public class PropertyMonsterWaveData : PropertySubData
{
    public List<MonsterGroupRewards> m_Wave = new List<MonsterGroupRewards>();
    public PropertyMonsterWaveData(int _EventUID, int _x, int _y, DgEvent _eventType, _Datatable.DungeonEvent _data) : base(_EventUID, _x, _y, _eventType, _data) { }
}
