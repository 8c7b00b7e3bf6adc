using UnityEngine;

/// <summary>
/// The arena's panel of the overall ranking, the first tab of PVPLogic. This version's requests
/// hold no ranker list, so the panel has no behaviour of its own.
/// </summary>
public class RankingObject : MonoBehaviour
{
}
