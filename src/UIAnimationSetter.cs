using UnityEngine;

/// <summary>
/// Slides its object in from an offset when the scene plays its UI animations
/// (SceneLogic.RunUIAnimationSetter) or when _UI.Show runs, and out again on Hide.
/// </summary>
public class UIAnimationSetter : MonoBehaviour
{
    [SerializeField]
    private Vector3 hideOffset = new Vector3(0f, -200f, 0f);
    [SerializeField]
    private float time = 0.3f;
    [SerializeField]
    private float delay = 0f;

    /// <summary>
    /// While set (the default), the object waits at its hidden place from Start until its show is
    /// called. A scene that skips its intro animations clears it in Awake, and the object then
    /// stays where it was laid out.
    /// </summary>
    [HideInInspector]
    public bool isCallShowUIMethod = true;

    private Vector3 _shownPosition;

    void Awake()
    {
        _shownPosition = transform.localPosition;
    }

    void Start()
    {
        // A show that began before Start is left to run.
        if (isCallShowUIMethod && !LeanTween.isTweening(gameObject))
            transform.localPosition = _shownPosition + hideOffset;
    }

    public void ShowAnimation()
    {
        LeanTween.cancel(gameObject);
        LeanTween.moveLocal(gameObject, _shownPosition, time).setDelay(delay).setEase(LeanTweenType.easeOutExpo);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        transform.localPosition = _shownPosition + hideOffset;
        ShowAnimation();
    }

    /// <summary>
    /// Same rule as _UI.Hide once the slide ends: isDestroy wins over isFinishDisable.
    /// </summary>
    public void Hide(bool isFinishDisable, bool isDestroy)
    {
        LeanTween.cancel(gameObject);
        LeanTween.moveLocal(gameObject, _shownPosition + hideOffset, time).setEase(LeanTweenType.easeInExpo).setOnComplete(() =>
        {
            if (isDestroy)
                Destroy(gameObject);
            else if (isFinishDisable)
                gameObject.SetActive(false);
        });
    }
}
