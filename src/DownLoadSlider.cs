/*
 * Shows loading progress as a slider with a percentage label, and a separate state label during
 * file checking. SetState picks which of the two is visible and resets progress to zero when
 * downloading or loading begins. UpdateLoadingValue then rewrites the label from a built-in string
 * table and moves the slider.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DownLoadSlider : MonoBehaviour
{
    public enum State
    {
        None,
        InitingTable,
        FileChecking,
        DownLoading,
        Loading,
        Done,
    }

    [SerializeField] private Text m_StateText;
    [SerializeField] private Text m_LoadingText;

    State m_State;

    private void Awake()
    {
        // The state label and the slider both start hidden until SetState shows one of them.
        m_StateText.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void SetState(State _state)
	{
		m_State = _state;

        // None and InitingTable have no case, so they only record the state and leave visibility
        // as it was.
        switch (_state)
		{
            case State.DownLoading:
                {
                    m_StateText.gameObject.SetActive(false);
                    gameObject.SetActive(true);

                    UpdateLoadingValue(0.0f);
                    break;
                }
            case State.FileChecking:
                {
                    m_StateText.gameObject.SetActive(true);
                    gameObject.SetActive(false);
                    break;
                }
            case State.Loading:
                {
                    m_StateText.gameObject.SetActive(false);
                    gameObject.SetActive(true);

                    UpdateLoadingValue(0.0f);
                    break;
                }
            case State.Done:
                {
                    m_StateText.gameObject.SetActive(false);
                    gameObject.SetActive(false);
                    break;
                }
        }
	}

    public void UpdateLoadingValue(float _rate, string subString = null)
    {
        if (m_State == State.DownLoading)
        {
            string text = NormalSingleton<BuiltInStringTable>.Instance.GetString(TextConst.TITLE_DOWNLOAD.ToString());
            // The label is rewritten only when the lookup returns something other than the key
            // name; otherwise the previous text stays.
            if (!text.Equals(TextConst.TITLE_DOWNLOAD.ToString()))
            {
                // The rate is truncated to a whole percent: 0.456 becomes 45.
                m_LoadingText.text = string.Format(text, (int)(_rate * 100));
            }
        }
        else if (m_State == State.Loading)
        {
            string text = NormalSingleton<BuiltInStringTable>.Instance.GetString(TextConst.TITLE_DATALOAD.ToString());
            if (!text.Equals(TextConst.TITLE_DATALOAD.ToString()))
            {
                m_LoadingText.text = string.Format(text, (int)(_rate * 100));
            }
        }
        
        if (!string.IsNullOrEmpty(subString) && PublishOption.IsTestVersion)
            m_LoadingText.text += string.Format(" ({0})", subString);

        // The slider takes the raw 0–1 rate in every state, even when the label is left unchanged.
        this.GetComponent<Slider>().value = _rate;
    }
}
