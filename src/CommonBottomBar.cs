using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// BottomBarCanvas 프리팹에 들어갈 bottom 버튼 기능.
/// 리팩토링 완료.
/// </summary>
public class CommonBottomBar : MonoBehaviour
{
    #region Variables
    [SerializeField]
    private Image exetendButtonsImage;

    /// <summary>
    /// Tracks whether the panel is out or heading out; it flips on every press, so a second press
    /// during a running tween starts the opposite tween at once.
    /// </summary>
    private bool isExtends;

    #endregion

    #region Unity callback methods

    public void Awake()
    {
        isExtends = false;
    }

    #region bottom 버튼 메서드들

    /// <summary>
    /// 선물 버튼을 눌렀을 때
    /// </summary>	
    public void TouchGiftButton(Button button)
    {
        Debug.LogWarning(button.name);
    }

    /// <summary>
    /// 알림 버튼을 눌렀을 때
    /// </summary>	
    public void TouchNoticeButton(Button button)
    {
        Debug.LogWarning(button.name);
    }

    /// <summary>
    /// 일일퀘스트 버튼을 눌렀을 때
    /// </summary>	
    public void TouchDailyQuestButton(Button button)
    {
        Debug.LogWarning(button.name);
    }

    /// <summary>
    /// 상점 버튼을 눌렀을 때
    /// </summary>	
    public void TouchShopButton(Button button)
    {
        Debug.LogWarning(button.name);
    }

    /// <summary>
    /// 확장버튼 및 확장버튼 보드 온/오프
    /// </summary>
    /// <param name="button">Button.</param>
    public void TouchExtendsButton(Button button)
    {
        // Showing activates the panel before the slide up to local Y 100; hiding slides down to Y
        // -300 and deactivates only when that tween completes.
        if (!isExtends)
        {
            exetendButtonsImage.gameObject.SetActive(true);
            LeanTween.moveLocalY(exetendButtonsImage.gameObject, 100f, 0.3f);
        }
        else
        {
            // Deactivation waits for the tween so the panel stays visible while sliding away.
            LeanTween.moveLocalY(exetendButtonsImage.gameObject, -300, 0.3f).setOnComplete(() =>
                {
                    exetendButtonsImage.gameObject.SetActive(false);
                });
        }

        // Toggles the flag whichever branch ran, so state follows presses, not tween completion.
        isExtends = isExtends == false ? true : false;
    }

    /// <summary>
    /// 기숙사 버튼을 눌렀을 때
    /// </summary>	
    public void TouchDormitoryButton(Button button)
    {
        Debug.LogWarning(button.name);
    }

    /// <summary>
    /// 제조실 버튼을 눌렀을 때
    /// </summary>	
    public void TouchAtelierButton(Button button)
    {
        Debug.LogWarning(button.name);
    }

    /// <summary>
    /// 월드맵 버튼을 눌렀을 때
    /// </summary>	
    public void TouchWorldMapButton(Button button)
    {
        Debug.LogWarning(button.name);
    }

    /// <summary>
    /// 인벤토리 버튼을 눌렀을 때
    /// </summary>	
    public void TouchInventoryButton(Button button)
    {
        Debug.LogWarning(button.name);
    }

    #endregion


    #endregion
}
