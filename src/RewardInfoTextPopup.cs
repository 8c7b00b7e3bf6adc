/*
 * Shows a short name bubble sized to its text near a tapped icon; it scales in, hides itself after
 * 1.5 s or on a tap, and scales back to zero before disabling.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardInfoTextPopup : MonoBehaviour
{
    [SerializeField]
    private Text nameText = null;
    [SerializeField]
    private Image popupImage = null;

    private float _widthOffset = 50f;
    private float _sliceImagePositionX = 38f;

    private void OnDisable()
    {
        // Cancelling the pending auto-hide and zeroing the scale on disable make the next SetData
        // grow the bubble from nothing.
        if (IsInvoking("Hide"))
        {
            CancelInvoke("Hide");
        }
        popupImage.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
    }

    public void SetData(string str, Vector3 position)
    {
        nameText.text = str;
        // The bubble is 50 units wider than the text, and its x is shifted 38 units left of the
        // given position.
        popupImage.rectTransform.SetSizeDeltaX(nameText.preferredWidth + _widthOffset);
        popupImage.transform.position = new Vector3(position.x - _sliceImagePositionX, position.y, position.z);
        gameObject.SetActive(true);

        // The negative y scale shows the bubble flipped vertically.
        LeanTween.scale(popupImage.gameObject, new Vector3(1f, -1f, 1f), 0.1f);
        Invoke("Hide", 1.5f);
    }

    public void TouchClose()
    {
        Hide();
    }
    
    private void Hide()
    {
        LeanTween.scale(popupImage.gameObject, new Vector3(0f, 0f, 0f), 0.1f)
            .setOnComplete(()=> 
            {
                gameObject.SetActive(false);
            });
    }
}
