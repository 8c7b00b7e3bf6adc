/// <summary>
/// Holds one placed monster's data: ID, level, reward IDs and place index, all copied from the
/// constructor's arguments.
/// </summary>
public class MonsterInfo
{
    public int m_MonsterID;
    public string[] m_Rewards;                           // 보상 ID
    public int m_Level = 1;
    public int m_PlaceIndex = -1;
    public MonsterInfo(int _monID, int _placeIndex, string[] _reward, int _level)
    {
        m_MonsterID = _monID;
        m_PlaceIndex = _placeIndex;
        m_Rewards = _reward;
        m_Level = _level;
    }
}
