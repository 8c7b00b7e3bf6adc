/*
 * Shows a rate as a fill gauge with a percent label and animates drops in it. DirectionDcreaseRate
 * fades in a tooltip showing the reason and the signed percent change, and stores the new rate. It
 * then tweens the gauge from its shown fill to the new value, blinking a warning while the value
 * falls. The tooltip fades out after 1.2 times the tween time. SetCurrentRate only stores the
 * baseline used for the next change and leaves the display alone.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DiceRateGauge : MonoSingle<DiceRateGauge>
{
    #region Serialized Variables

#pragma warning disable 0649
    [SerializeField] GameObject m_RateDownToolTipGroup;
    [SerializeField]
    Image m_Gauge;
    [SerializeField]
    Image m_WarringBlink;
    [SerializeField]
    Text m_CurrentRateText;
    [SerializeField]
    Text m_RateDownToolTipText;
    [SerializeField]
    Text m_RateDownToolTipRateText;
#pragma warning restore

    #endregion

    public enum RateDecreaseReason
    {
        DungeonEnter,
        DungeonKeeper
    }

    #region Member Variables
    private float m_RateValue;

    #endregion

    #region Public Methods

    public void SetCurrentRate(float _value)
    {
        m_RateValue = _value;
    }

    public void SetCurrentRateText(float _value)
    {
        // The fill is clamped to 0..1 but the label uses the raw value, so 1.25 fills fully and
        // reads 125%; the int cast truncates, so 0.499 reads 49%.
        var fixValue = Mathf.Clamp(_value, 0.0f, 1.0f);
        m_Gauge.fillAmount = fixValue;
        var viewValue = (int)(_value * 100);
        m_CurrentRateText.text = string.Format("{0}%", viewValue);
    }

    Coroutine SetValueDirection(float _current, float _value, float _time = 0.0f)
    {
        return StartCoroutine(SetValueDirectionRoutine(_current, _value, _time));
    }

    IEnumerator SetValueDirectionRoutine(float _current, float _value, float _time = 0.0f)
    {
        // Cancelling first keeps an earlier gauge tween from overwriting the new one.
        LeanTween.cancel(m_Gauge.gameObject);
        if(_time > 0.0f)
        {
            // The warning blinks only on a decrease.
            if(_current > _value)
            {
                WarrnigStart(_time);
            }

            // The tween starts from the displayed fill, not from _current, so an interrupted
            // animation carries on from where it stopped.
            LeanTween.value(m_Gauge.gameObject, m_Gauge.fillAmount, _value, _time).setOnUpdate(
                (x) =>
            {
                SetCurrentRateText(x);
            });
            // The coroutine ends once the tween time has passed, so a caller can yield on it.
            yield return new WaitForSeconds(_time);
        }
        else
        {
            SetCurrentRateText(_value);
        }
    }

    void WarrnigStart(float _time)
    {
        // Restarting by name stops a blink already running; stopping by name works only because
        // the blink is started by string.
        StopCoroutine("WarrnigStartRoutine");
        StartCoroutine("WarrnigStartRoutine", _time);
    }

    IEnumerator WarrnigStartRoutine(float _time)
    {
        m_WarringBlink.gameObject.SetActive(true);
        float blinkTime = 0.15f;
        // Each pass uses up two 0.15 s steps, so a time of 0.5 s runs two passes (0.6 s) before
        // the blink hides.
        while(_time > 0.0f)
        {
            m_WarringBlink.CrossFadeAlpha(1.0f, blinkTime, true);
            yield return new WaitForSeconds(blinkTime);
            _time -= blinkTime;
            m_WarringBlink.CrossFadeAlpha(0.0f, blinkTime, true);
            yield return new WaitForSeconds(blinkTime);
            _time -= blinkTime;
        }
        m_WarringBlink.gameObject.SetActive(false);
    }

    public Coroutine DirectionDcreaseRate(RateDecreaseReason reason, float newRate, float _time)
    {
        m_RateDownToolTipGroup.gameObject.SetActive(true);
        var group = m_RateDownToolTipGroup.GetOrAddComponent<CanvasGroup>();
        group.alpha = 0.0f;
        LeanTween.value(m_RateDownToolTipGroup.gameObject, 0.0f, 1.0f, 0.2f)
            .setOnUpdate((float x)=>
            {
                group.alpha = x;
            });
        if (reason == RateDecreaseReason.DungeonEnter)
        {
            m_RateDownToolTipText.text = Datatable.Inst.dtUIText.GetML(TextConst.DUNGEON_JAMMING_ENTER);
        }
        else if(reason == RateDecreaseReason.DungeonKeeper)
        {
            m_RateDownToolTipText.text = Datatable.Inst.dtUIText.GetML(TextConst.DUNGEON_JAMMING_KEEPER);
        }
        // The change is computed before m_RateValue is replaced; for example, going from 0.8 to
        // 0.5 shows -30%.
        m_RateDownToolTipRateText.text = string.Format("{0}%", (int)((newRate - m_RateValue) * 100));

        // The old rate is captured before SetCurrentRate overwrites it, so the tween and the
        // decrease check use the value from before the change.
        var current = m_RateValue;

        LeanTween.delayedCall(_time * 1.2f, () =>
            {
                // Unity reports destroyed objects as null, so these checks skip the fade-out if
                // the tooltip is gone by the time the delay ends.
                if(m_RateDownToolTipGroup != null)
                {
                    LeanTween.value(m_RateDownToolTipGroup.gameObject, 1.0f, 0.0f, 0.2f)
                    .setOnUpdate((float x) =>
                    {
                        if (group != null)
                        {
                            group.alpha = x;
                        }
                    })
                    .setOnComplete(() =>
                    {
                        if (m_RateDownToolTipGroup != null)
                        {
                            m_RateDownToolTipGroup.gameObject.SetActive(false);
                        }
                    });
                }
            });

        SetCurrentRate(newRate);

        return SetValueDirection(current, newRate, _time);
    }
    #endregion
}
