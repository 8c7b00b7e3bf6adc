using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "remaining / max" purchase counts of a limited shop cell; ShopSingleCell writes both texts.
/// </summary>
public class SellLimmitTextGroup : MonoBehaviour
{
    public Text m_RemainCountText;
    public Text m_MaxCountText;
}
