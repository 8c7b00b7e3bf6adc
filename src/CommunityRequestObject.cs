/*
 * Shows the request tab's sub-panels for received, sent and recommended requests, switching
 * between them through a shared TapButtons bar. The bar is shown and wired each time this panel is
 * enabled and hidden when it is disabled.
 */
using UnityEngine;

public class CommunityRequestObject : MonoBehaviour
{
    /// <summary>
    /// Values 0, 1 and 2 match the tab index given to TouchTapButtonCB.
    /// </summary>
    public enum CommunityRequestState
    {
        agree,
        request,
        recommend
    }

    #region serialzables
    [SerializeField]
    private TapButtons tapButtons = null;

    [SerializeField]
    private GameObject tapButtonObject = null;

    [SerializeField]
    private CommunityRequestReciveObject agreeObject = null;

    [SerializeField]
    private CommunityRequestRequestObject requestObject = null;

    [SerializeField]
    private CommunityRequestRecommendObject recommendObject = null;
    #endregion

    /// <summary>
    /// <para>현재 탭</para>
    /// </summary>
    private CommunityRequestState _state = CommunityRequestState.agree;

    /// <summary>
    /// <para>인에이블 설정</para>
    /// </summary>
    private void OnEnable()
    {
        tapButtons.gameObject.SetActive(true);
        tapButtonObject.gameObject.SetActive(true);

        // The callback is assigned before tab 0 is selected, so each enable starts on the
        // received-requests sub-panel.
        tapButtons.touchTabCB = TouchTapButtonCB;
        tapButtons.TouchTapButton(0);
    }

    private void OnDisable()
    {
        // Hides the shared bar so it does not show while another community tab is active.
        tapButtons.gameObject.SetActive(false);
        tapButtonObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// <para>탭 버튼 콜백</para>
    /// </summary>
    public void TouchTapButtonCB(int index, bool isInit = false)
    {
        // Cast without a range check; an index outside 0 to 2 hides all three sub-panels.
        _state = (CommunityRequestState)index;

        //object on/off
        agreeObject.gameObject.SetActive(_state == CommunityRequestState.agree);
        requestObject.gameObject.SetActive(_state == CommunityRequestState.request);
        recommendObject.gameObject.SetActive(_state == CommunityRequestState.recommend);
    }
}
