using UnityEngine;
using UnityEngine.UI;

public class ButtonClickSE : MonoBehaviour
{
    Button _button;

    [SerializeField]
    string soundName = Strings.Sound.se_ui_clickBtn;

    void OnEnable()
    {
        // A listener is added on every enable and removed again on disable.
        _button = this.GetComponent<Button>();
        if (_button != null)
            _button.onClick.AddListener(PlaySound);
    }

    void OnDisable()
    {
        if (_button != null)
            _button.onClick.RemoveListener(PlaySound);
    }

    void PlaySound()
    {
        Sounds.Play(soundName);
    }
}
