/*
 * Recentres the dungeon scroll view after a drag. A press re-enables the scroll view and cancels a
 * pending snap. Starting a drag clears the selected tower and unlocks. Ending a drag waits until
 * the vertical velocity drops to the limit, then centres on the current tower element.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragSnapper : UIBehaviour, IEndDragHandler, IBeginDragHandler, IPointerDownHandler
{
    public ScrollRect scrollRect;
    public SnapDirection direction;
    public int itemCount;
    public float speed;
    public AnimationCurve curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public float velocityLimmit = 0.1f;

    public void OnPointerDown(PointerEventData eventData)
    {
        MonoSingle<InifiniteDungeonLogic>.mThis.ScrollView.enabled = true;
        // Stopping by name works only because SnapRect is always started by string.
        StopCoroutine("SnapRect");
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        MonoSingle<TowerLineSet>.mThis.SetTower(null);
        MonoSingle<InifiniteDungeonLogic>.mThis.UnLock();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        StopCoroutine("SnapRect");
        StartCoroutine("SnapRect");
    }

    IEnumerator SnapRect()
    {
        yield return new WaitForSeconds(0.1f);
        // Only the vertical velocity is checked; the snap waits while its absolute value stays
        // above velocityLimmit.
        while (Mathf.Abs(scrollRect.velocity.y) > velocityLimmit)
        {
            yield return null;
        }
        MonoSingle<InifiniteDungeonLogic>.mThis.SetCenter(MonoSingle<InifiniteDungeonLogic>.mThis.CurrentTowerElement, 0.10f);
    }
}
