using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tooltip with the description of a dice item in the dice choice panel.
/// </summary>
public class ItemUseDiceInfoToolTip : MonoBehaviour
{
    [SerializeField]
    private Text descText;

    /// <summary>
    /// Shows the tooltip at the given world position (the dice box's tooltip anchor) with desc.
    /// </summary>
    public void InitUI(Vector3 position, string desc)
    {
        gameObject.SetActive(true);
        transform.position = position;
        descText.text = desc;
    }
}
