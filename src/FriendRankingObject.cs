using UnityEngine;

/// <summary>
/// The arena's panel of the friends' ranking, the second tab of PVPLogic. Like RankingObject it
/// has no behaviour of its own in this version.
/// </summary>
public class FriendRankingObject : MonoBehaviour
{
}
