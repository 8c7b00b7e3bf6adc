using UnityEngine;

/// <summary>
/// Base of the popups. While active a popup is in GameDataManager's popup list, so the back key
/// (SceneLogic's default back handling) closes the front one. It grows in when enabled and shrinks
/// out on Hide before the object is disabled or destroyed.
/// </summary>
public class PopupUI : _UI
{
    const float OpenTime = 0.2f;
    const float CloseTime = 0.15f;
    static readonly Vector3 ClosedScale = new Vector3(0.8f, 0.8f, 1f);

    protected virtual void OnEnable()
    {
        // A popup that a manager has already listed (AlertManager does so) is not listed twice.
        if (!GameDataManager.inst.m_PopupList.Contains(this))
            GameDataManager.inst.m_PopupList.Add(this);

        // Cancelling first keeps a close still under way from disabling the popup just reopened.
        LeanTween.cancel(gameObject);
        transform.localScale = ClosedScale;
        LeanTween.scale(gameObject, Vector3.one, OpenTime).setEase(LeanTweenType.easeOutQuart);
    }

    protected virtual void OnDisable()
    {
        GameDataManager.inst.m_PopupList.RemoveAll(popup => popup == this);
        LeanTween.cancel(gameObject);
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// The close animation plays first; the disable or destroy of _UI.Hide follows when it ends.
    /// An inactive popup is hidden at once.
    /// </summary>
    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        if (!gameObject.activeInHierarchy)
        {
            base.Hide(isFinishDisable, isDestroy);
            return;
        }

        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, ClosedScale, CloseTime).setEase(LeanTweenType.easeInQuart)
            .setOnComplete(() => base.Hide(isFinishDisable, isDestroy));
    }
}
