/*
 * Runs the Google Play corner menu. While disconnected, the Google Play button starts account
 * linking through the game manager, which ends in a popup for choosing between two accounts' data.
 * While connected, the same button slides the achievement button out to the left or back,
 * stretching the back image to match. A lock flag ignores clicks until the slide ends.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 谷歌菜单的行为逻辑都卸载这里
/// </summary>
public class GooglePlayMenu : MonoBehaviour {
    [SerializeField]
    Image m_BackImage;
    [SerializeField]
    Button m_GooglePlayButton;
    [SerializeField]
    Button m_AchivementButton;
    [SerializeField]
    AccountSettingPopup accountSettingPopup;
    [SerializeField]
    GooglePlaySelectDataPopup googlePlaySelectDataPopup;

    /// <summary>
    /// Cached in Start from the back image; its width is driven by the slide tweens.
    /// </summary>
    RectTransform m_BackImageTransform;
    /// <summary>
    /// Spacing in UI units kept between the two buttons when the achievement button is slid out.
    /// </summary>
    float m_ButtonGap = 5f;
    /// <summary>
    /// True once the slide-out has finished; decides whether the next click opens or closes the
    /// panel.
    /// </summary>
    bool isShowBackButton = false;
    /// <summary>
    /// Set while a slide tween runs; both click handlers return early while it is true.
    /// </summary>
    bool isLockButton = false;

    private void Start()
    {
        m_BackImageTransform = m_BackImage.rectTransform;

        m_GooglePlayButton.onClick.AddListener(GooglePlayBtnClick);
        m_AchivementButton.onClick.AddListener(AchivementBtnClick);
    }

    #region Google Account Logic
    /// <summary>
    /// Callback for the account check: clears the loading indicator and gives both account
    /// dictionaries, wrapped as account info, to the data selection popup along with the aid.
    /// </summary>
    public void ShowUidSelectPopup(System.Collections.IDictionary accountDic1, System.Collections.IDictionary accountDic2, string aid)
    {
        LoadingManager.inst.HideSoftLoading();
        googlePlaySelectDataPopup.SetGoogleData(aid, new GoogleAccountDataObject.AccountInfo(accountDic1), new GoogleAccountDataObject.AccountInfo(accountDic2));
    }

    /// <summary>
    /// Turns the game manager on, makes a disconnect hide the loading indicator so it cannot stay
    /// up, shows it, then starts the account check that reports back through ShowUidSelectPopup.
    /// </summary>
    void GoogleAccountLinkCB()
    {
        Singleton<GameManager>.Instance.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.ActionPlayerDisconnectedCB = () =>
        {
            LoadingManager.inst.HideSoftLoading();
        };
        LoadingManager.inst.ShowSoftLoading(0.3f);
        Singleton<GameManager>.Instance.GPGSCheckAccount(ShowUidSelectPopup);
    }
    #endregion

    #region LDF Logic
    void ShowBackButton()
    {
        isLockButton = true;
        // Stops any slide still running on this object so two tweens never drive the same
        // positions.
        LeanTween.cancel(gameObject);
        var googlePlayBtnRect = m_GooglePlayButton.transform as RectTransform;
        var achivementBtnRect = m_AchivementButton.transform as RectTransform;
        // The target puts the achievement button left of the Google Play button: widths 100 and
        // 120 with gap 5 give -(110 + 5) = -115, and the back image ends 115 wide because its
        // width tracks the absolute x.
        LeanTween.value(gameObject, achivementBtnRect.anchoredPosition.x, -((achivementBtnRect.sizeDelta.x + googlePlayBtnRect.sizeDelta.x) * 0.5f + m_ButtonGap), 0.2f)
                 .setOnUpdate((float x) =>
                 {
                     Vector2 anchoredPosition = achivementBtnRect.anchoredPosition;
                     anchoredPosition.x = x;
                     achivementBtnRect.anchoredPosition = anchoredPosition;

                     Vector2 backImageSizeDelta = m_BackImageTransform.sizeDelta;
                     backImageSizeDelta.x = Mathf.Abs(x);
                     m_BackImageTransform.sizeDelta = backImageSizeDelta;
                 }).setEase(LeanTweenType.easeOutExpo).setOnComplete(() =>
                 {
                     isShowBackButton = true;
                     isLockButton = false;
                 });
    }

    void HideBackButton()
    {
        isLockButton = true;
        LeanTween.cancel(gameObject);
        var achivementBtnRect = m_AchivementButton.transform as RectTransform;
        // Slides the achievement button back to x 0, shrinking the back image to zero width with
        // it.
        LeanTween.value(gameObject, achivementBtnRect.anchoredPosition.x, 0, 0.2f)
                 .setOnUpdate((float x) =>
                 {
                     Vector2 anchoredPosition = achivementBtnRect.anchoredPosition;
                     anchoredPosition.x = x;
                     achivementBtnRect.anchoredPosition = anchoredPosition;

                     Vector2 backImageSizeDelta = m_BackImageTransform.sizeDelta;
                     backImageSizeDelta.x = Mathf.Abs(x);
                     m_BackImageTransform.sizeDelta = backImageSizeDelta;
                 }).setEase(LeanTweenType.easeOutExpo).setOnComplete(() =>
                 {
                     isShowBackButton = false;
                     isLockButton = false;
                 }); ;
    }

    #region Button Click

    void GooglePlayBtnClick()
    {
        if (isLockButton)
            return;

        // Only a connected player gets the slide panel; otherwise the click starts linking.
        if (SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
            if (!isShowBackButton)
            {
                ShowBackButton();
            }
            else
            {
                HideBackButton();
            }
        }
        else
        {
            GoogleAccountLinkCB();
        }
    }

    void AchivementBtnClick()
    {
        if (isLockButton)
            return;
        // Closes the panel, which also locks the buttons during the slide, before showing
        // achievements.
        HideBackButton();
        Singleton<GameManager>.Instance.ShowAchivement();
    }

    #endregion

    #endregion
}
