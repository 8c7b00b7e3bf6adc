using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The infinite dungeon (tower). Its screen, the tower list and its parts (TowerLineSet,
/// TowerElement, TowerIconFrame), is not in this version; this keeps what the Home screen reads from
/// getTowerDungeonInfo and a tower clear writes: the player's last tower and the friends standing on
/// each tower.
/// </summary>
public class InifiniteDungeonLogic : MonoSingle<InifiniteDungeonLogic>
{
    public static TowerDungeon m_LastDungeonTowerInfo;
    public static AL.NetDictionary<long, LDHandler.TowerFriend> m_Friends = new AL.NetDictionary<long, LDHandler.TowerFriend>();
    /// <summary>towerId to the friends on it.</summary>
    public static Dictionary<int, List<LDHandler.TowerFriend>> m_DungeonFriendsList = new Dictionary<int, List<LDHandler.TowerFriend>>();

    [SerializeField] PartyEditPopup partyEditPopup;

    public void HidePartyWindow()
    {
        partyEditPopup.HideSlide();
    }
}
