/*
 * Turns parallel arrays of monster IDs, reward lists and levels into one battle's slots, one slot
 * per index; a zero ID leaves that slot null, and every clear counter starts at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MonsterGroupRewards
{
    public int m_DungeonBattleID = 0;
    public MonsterInfo[] m_Monsters;
    public int[] m_ClearMonsters;
    Dictionary<int, string> m_Data = new Dictionary<int, string>();
    public MonsterGroupRewards(int _dungeonBattleID, int[] _monsters, List<List<string>> _rewards, int[] _levels)
    {
        // On a count mismatch only an error is logged and m_Monsters stays null; _levels is not
        // checked and must be at least as long as _monsters.
        if (_monsters.Length == _rewards.Count)
        {
            m_DungeonBattleID = _dungeonBattleID;
            m_Monsters = new MonsterInfo[_monsters.Length];
            m_ClearMonsters = new int[_monsters.Length];
            for (int i = 0; i < _monsters.Length; ++i)
            {
                m_ClearMonsters[i] = 0;
                if (_monsters[i] == 0)
                {
                    m_Monsters[i] = null;
                }
                else
                {
                    m_Monsters[i] = new MonsterInfo(_monsters[i], i, _rewards[i].ToArray(), _levels[i]);
                }
            }
        }
        else
        {
            Debug.LogError("MonsterReword Build Error..");
        }
    }
}
