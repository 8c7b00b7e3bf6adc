using UnityEngine;

/// <summary>
/// Bars that cover what lies outside the 16:9 play area when the screen has another shape. Home
/// makes it once; it lives on across scenes (GameDataManager keeps it, Title destroys it).
/// </summary>
public class LetterBox : MonoBehaviour
{
    const float TargetAspect = 16f / 9f;

    [SerializeField]
    private RectTransform leftBar;
    [SerializeField]
    private RectTransform rightBar;
    [SerializeField]
    private RectTransform topBar;
    [SerializeField]
    private RectTransform bottomBar;

    /// <summary>
    /// The bars are sized in the units of the given canvas and drawn just above it. A wider screen
    /// gets side bars, a taller one top and bottom bars; e.g. a 2400x1080 canvas gets side bars of
    /// (2400 - 1080 * 16 / 9) / 2 = 240.
    /// </summary>
    public void SetData(Canvas canvas, ISceneLogic scene)
    {
        DontDestroyOnLoad(gameObject);

        Canvas own = GetComponent<Canvas>();
        if (own != null)
        {
            own.sortingLayerName = canvas.sortingLayerName;
            own.sortingOrder = canvas.sortingOrder + 1;
        }

        Rect area = ((RectTransform)canvas.transform).rect;
        bool isWide = area.width > area.height * TargetAspect;
        float side = isWide ? (area.width - area.height * TargetAspect) / 2f : 0f;
        float cap = isWide ? 0f : (area.height - area.width / TargetAspect) / 2f;

        leftBar.gameObject.SetActive(side > 0f);
        rightBar.gameObject.SetActive(side > 0f);
        topBar.gameObject.SetActive(cap > 0f);
        bottomBar.gameObject.SetActive(cap > 0f);
        leftBar.SetSizeDeltaX(side);
        rightBar.SetSizeDeltaX(side);
        topBar.SetSizeDeltaY(cap);
        bottomBar.SetSizeDeltaY(cap);
    }
}
