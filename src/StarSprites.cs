using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of star images that shows as many stars as the grade it is given.
/// </summary>
public class StarSprites : MonoBehaviour
{
    [SerializeField]
    private Image[] stars;

    /// <summary>
    /// Star i shows when i is below count, so 3 shows the first three.
    /// </summary>
    public void SetCount(int count)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(i < count);
        }
    }
}
