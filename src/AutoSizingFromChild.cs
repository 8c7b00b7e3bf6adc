/*
 * Sets this RectTransform's height from the child count, the first child's TowerElement min and
 * max y, and the VerticalLayoutGroup spacing, if there is one; with no children nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoSizingFromChild : MonoSingle<AutoSizingFromChild>
{
    public void UpdateSize()
    {
        float LayoutDelta = 0f;
        VerticalLayoutGroup buttons= gameObject.GetComponent<VerticalLayoutGroup>();
        if (buttons != null)
        {
            LayoutDelta = buttons.spacing;
        }

        if (transform.childCount > 0)
        {
            // Only the first child is measured, so it must carry a TowerElement.
            float childMin = transform.GetChild(0).GetComponent<TowerElement>().min.y;
            float childMax = transform.GetChild(0).GetComponent<TowerElement>().max.y;

            float spaceSize = (transform.childCount + 2) * LayoutDelta;
            // With 3 children, min.y 10, max.y 20 and spacing 5, the spacing part is (3+2)*5 = 25
            // and the height is 7*10 + 20 + 25 = 115.
            float parentDelta = (transform.childCount + 4) * childMin + childMax + spaceSize;

            RectTransform targetTransform = m_Trans as RectTransform;
            Vector2 sizeDelta = targetTransform.sizeDelta;
            sizeDelta.y = parentDelta;
            targetTransform.sizeDelta = sizeDelta;
        }
    }
}
