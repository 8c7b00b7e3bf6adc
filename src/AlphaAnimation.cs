/*
 * Fades the image endlessly, setting it to white with alpha Mathf.Sin of a LeanTween value that
 * runs from 0 to 180 over alphaTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaAnimation : MonoBehaviour
{
    [SerializeField]
    private Image targetImage;
    [SerializeField]
    private float alphaTime = 60f;

    private void Start()
    {
        LeanTween.value(targetImage.gameObject, 0f, 180f, alphaTime).setOnUpdate((obj) =>
        {
            targetImage.color = new Color(1, 1, 1, Mathf.Sin(obj));
        }).setRepeat(-1);
    }
}
