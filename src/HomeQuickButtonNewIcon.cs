/*
 * Shows the new-icon only when count is positive; the count text is updated in every case.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeQuickButtonNewIcon : MonoBehaviour
{
    [SerializeField]
    private Image newIconImage;
    [SerializeField]
    private Text countText;

    public void SetData(int count)
    {
        bool isActive = count > 0;
        newIconImage.gameObject.SetActive(isActive);
        countText.text = count.ToString();
    }
}
