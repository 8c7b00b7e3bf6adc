using UnityEngine;

/// <summary>
/// The row of slots, centred on this object, where the reward icons end up.
/// </summary>
public class RewardIconCenterGroup : MonoBehaviour
{
    [SerializeField]
    private float spacing = 110f;

    /// <summary>
    /// Makes count slots side by side around the centre; with 3 slots and spacing 110 they sit at
    /// -110, 0 and 110.
    /// </summary>
    public void InitItemCout(int count)
    {
        for (int i = transform.childCount; i < count; i++)
        {
            GameObject slot = new GameObject("Slot" + i, typeof(RectTransform));
            transform.AddChild(slot);
        }
        for (int i = 0; i < count; i++)
        {
            transform.GetChild(i).localPosition = new Vector3((i - (count - 1) / 2f) * spacing, 0f, 0f);
        }
    }

    /// <summary>
    /// A slot not made yet (a skip before the icons were counted) falls back to the centre.
    /// </summary>
    public Transform GetTransform(int index)
    {
        return index < transform.childCount ? transform.GetChild(index) : transform;
    }
}
