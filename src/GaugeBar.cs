using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar that shows a value of a maximum as the fill of its gauge image. The numbers, where a
/// screen shows them, are separate texts of that screen.
/// </summary>
public class GaugeBar : MonoBehaviour
{
    [SerializeField]
    private Image gaugeImage;

    /// <summary>
    /// The fill is current over max, held between empty and full; a max of zero or less shows an
    /// empty bar. For example 3 of 4 fills three quarters.
    /// </summary>
    public void SetGauge(int current, int max)
    {
        gaugeImage.fillAmount = max > 0 ? Mathf.Clamp01((float)current / max) : 0f;
    }

    /// <summary>
    /// 0 is empty and 100 full.
    /// </summary>
    public void SetPercent(int percent)
    {
        gaugeImage.fillAmount = Mathf.Clamp01(percent / 100f);
    }
}
