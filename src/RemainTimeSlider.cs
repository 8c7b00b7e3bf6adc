/*
 * Shows a countdown: SetTime stores remaining and total seconds, UpdateMembers maps the elapsed
 * fraction onto the slider, a start-to-end colour blend on the image and an hh:mm:ss label, and
 * the optional TimeUpdate coroutine drains the remaining time each frame and invokes the callback
 * once it reaches zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class RemainTimeSlider : MonoBehaviour {

    [SerializeField]
    private Image m_TargetImage;
    [SerializeField]
    private Text m_TimeText;

    [SerializeField]
    private Color m_StartColor = Color.white;
    [SerializeField]
    private Color m_EndColor = Color.white;

    private float m_RemainTime;
    private float m_TotalTime;

    private Action m_TimeDoneCallback;

    private Slider m_Slider;

    // Use this for initialization
    void Awake () {
        // The Slider must sit on the same GameObject, because UpdateMembers writes to it.
        m_Slider = GetComponent<Slider>();
    }

    public RemainTimeSlider SetTime(float _remainTime, float _TotalTime, bool _autoUpdate, Action _timeDoneCallBack)
    {
        // Stops an earlier countdown by name so two coroutines do not drain the same field.
        StopCoroutine("TimeUpdate");

        m_TimeDoneCallback = _timeDoneCallBack;

        m_TotalTime = _TotalTime;
        m_RemainTime = _remainTime;

        UpdateMembers();

        if (_autoUpdate)
        {
            StartCoroutine("TimeUpdate");
        }
        return this;
    }

    void UpdateMembers()
    {
        // Elapsed fraction: with a total of 60 and 15 remaining, (60 - 15) / 60 = 0.75.
        var trueValue = (m_TotalTime - m_RemainTime) / m_TotalTime;
        m_TargetImage.color = Color.Lerp(m_StartColor, m_EndColor, trueValue);
        m_Slider.value = trueValue;

        // Rounds up, so 0.2 seconds left still shows 00:00:01.
        var timeSpan = new TimeSpan(0, 0, Mathf.CeilToInt(m_RemainTime));
        m_TimeText.text =  string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    void OnDiable()
    {
        StopCoroutine("TimeUpdate");
    }

    IEnumerator TimeUpdate()
    {
        while(m_RemainTime > 0.0f)
        {
            m_RemainTime -= Time.deltaTime;
            // Clamps so the last frame leaves exactly zero, which fills the slider and ends the
            // loop.
            m_RemainTime = Mathf.Max(m_RemainTime, 0.0f);

            UpdateMembers();

            yield return null;
        }

        if (m_TimeDoneCallback != null)
            m_TimeDoneCallback();
    }
}
