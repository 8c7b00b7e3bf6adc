/*
 * Slides this panel 630 units left over 0.5 seconds and turns the extend button 180 degrees; the
 * reduce action slides it back and turns it to 0. When a tween finishes, the click listener is
 * swapped to the opposite action. The button stays non-interactable while a slide runs, so a
 * second tap cannot start overlapping tweens.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeRightBottomButtons : MonoBehaviour
{
    [SerializeField]
    Button extendButton;

    float buttonOrinalX;
    float bgImageOrinalX;

    private void Awake()
    {
        // Both directions tween between this captured x and x - 630, so the panel always ends at
        // one of two fixed positions.
        bgImageOrinalX = this.GetComponent<RectTransform>().anchoredPosition.x;

        extendButton.onClick.AddListener(TouchExtendButton);
    }

    public void TouchExtendButton()
    {
        extendButton.interactable = false;
            
        LeanTween.value(gameObject, bgImageOrinalX, bgImageOrinalX - 630, 0.5f).setOnUpdate((x) =>
        {
            this.GetComponent<RectTransform>().SetAnchoredPosX(x);
        }).setOnComplete(() =>
        {
            // Swapping the listener makes the next tap collapse the panel.
            extendButton.onClick.RemoveListener(TouchExtendButton);
            extendButton.onClick.AddListener(TouchReduceButton);
            extendButton.interactable = true;
        });
        
        LeanTween.rotateZ(extendButton.gameObject, 180, 0.5f);
    }

    public void TouchReduceButton()
    {
        extendButton.interactable = false;

        LeanTween.value(gameObject, bgImageOrinalX - 630, bgImageOrinalX, 0.5f).setOnUpdate((x) =>
        {
            this.GetComponent<RectTransform>().SetAnchoredPosX(x);
        }).setOnComplete(() =>
        {
            // Swapping the listener makes the next tap expand the panel again.
            extendButton.onClick.RemoveListener(TouchReduceButton);
            extendButton.onClick.AddListener(TouchExtendButton);
            extendButton.interactable = true;
        });

        LeanTween.rotateZ(extendButton.gameObject, 0, 0.5f);
    }
}
