/*
 * Binds the options screen widgets to SettingManager. The sliders write BGM and sound-effect
 * volume straight into it, and each toggle button group shows only the image at the touched index.
 * Start copies the stored volumes and push flag into the widgets. Settings are saved when the
 * object is disabled, and also right after a push change. Graphic quality and vibration choices
 * are kept only in local fields here.
 */
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;


public class GameSettingObject : MonoBehaviour
{
    [SerializeField] private Image[] graphicQualityImages;
    [SerializeField] private Image[] pushImages;
    [SerializeField] private Image[] vibrationImages;
    [SerializeField] private Text   languageText;
    [SerializeField] private Text   versionText;
    [SerializeField] private Slider bgmVolumeSlider;
    [SerializeField] private Slider seVolumeSlider;
    [SerializeField] private GameObject optionPopup;

    private float _bgmVolume;
    private float _seVolume;
    private GraphicQuality _graphicQuality;
    private bool _onPush = true;
    private bool _onVibRation = true;
    
    private void Start()
    {
        bgmVolumeSlider.value = SettingManager.Inst.bgmVolume;
        seVolumeSlider.value  = SettingManager.Inst.seVolume;
        // Image 0 stands for push on and image 1 for off, matching TouchPushButton, where index 0
        // means on.
        pushImages[0].gameObject.SetActive(SettingManager.Inst.isUsePush);
        pushImages[1].gameObject.SetActive(!SettingManager.Inst.isUsePush);
    }

    private void OnDisable()
    {
        SettingManager.Inst.SaveSettingData();
    }


    #region button & Slider
    public void SetBGMVolume(float value)
    {
        SettingManager.Inst.bgmVolume = value;
    }

    public void SetEffectSoundVolume(float value)
    {
        SettingManager.Inst.seVolume = value;
    }
    
    /// <summary>
    /// The index maps onto GraphicQuality by value (0 High, 1 Normal, 2 Low), and the same index
    /// picks which image is shown.
    /// </summary>
    public void TouchGraphicQualityButton(int index)
    {
        _graphicQuality = (GraphicQuality)index;
        for (int i = 0; i < graphicQualityImages.Length; i++)
        {
            graphicQualityImages[i].gameObject.SetActive(i == index);
        }
    }

    public void TouchPushButton(int index)
    {
        for (int i = 0; i < pushImages.Length; i++)
        {
            pushImages[i].gameObject.SetActive(i == index);
        }
        SettingManager.Inst.isUsePush = _onPush = index == 0;
        // Saved at once rather than waiting for OnDisable.
        SettingManager.Inst.SaveSettingData();
    }
    
    public void TouchVibrationButton(int index)
    {
        // Index 0 means on, as with the push buttons.
        _onVibRation = index == 0;
        for (int i = 0; i < vibrationImages.Length; i++)
        {
            vibrationImages[i].gameObject.SetActive(i == index);
        }
    }

    public void TouchLanguageChangeButton()
    {
        optionPopup.SetActive(true);
    }
    #endregion
    
    public enum GraphicQuality
    {
        High = 0,
        Normal,
        Low
    }
}
