using UnityEngine;

/// <summary>
/// Added at run time to a reward icon that came out of a box, to mark whether it is a bonus
/// reward (one of the boxes beyond those found on the board). The mark is the icon's child named
/// "Bonus", where the icon has one.
/// </summary>
public class RewardIconChoiceController : MonoBehaviour
{
    public void Setup(bool isBonus)
    {
        Transform mark = transform.FindInAllChilds("Bonus");
        if (mark != null)
            mark.gameObject.SetActive(isBonus);
    }
}
