/*
 * Drives the community scene. On start it loads the NPC image from the UI image table and sets the
 * scene title, then selects the list tab. Afterwards it works as a tab switcher that activates
 * only the list, request or reward panel matching the touched index, along with that tab's
 * selection marker.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// <para>커뮤니티 로직 클래스</para>
/// </summary>
public class CommunityLogic : SceneLogic<CommunityLogic>
{
    /// <summary>
    /// Values 0, 1 and 2 match the int index passed to TouchMenuButton.
    /// </summary>
    public enum CommunityState
    {
        list,
        request,
        reward
    }

    #region serialzables

    [Header("Tab Buttons")]
    [SerializeField]
    private Button listButton = null;

    [SerializeField]
    private Button requestButton = null;

    [SerializeField]
    private Button rewardButton = null;

    [SerializeField]
    private Image listSelectImage = null;

    [SerializeField]
    private Image requestSelectImage = null;

    [SerializeField]
    private Image rewardSelectImage = null;

    [SerializeField]
    private Image npcImage = null;

    [SerializeField]
    private TapButtons tapbuttons = null;

    [SerializeField]
    private GameObject tapbuttonObjects = null;

    [Header("Objects")]
    [SerializeField]
    private CommunityListObject listObject = null;

    [SerializeField]
    private CommunityRequestObject requestObject = null;

    [SerializeField]
    private CommunityRewardObject rewardObject = null;

    [SerializeField]
    private SceneTitle sceneTitle = null;
    #endregion

    /// <summary>
    /// <para>선택된 분류</para>
    /// </summary>
    private CommunityState _state = CommunityState.list;

    /// <summary>
    /// <para>스타트</para>
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // The table value gives both the atlas name and the sprite name through the GetAtlasName
        // and GetSpriteName extensions.
        string spriteName = Datatable.Inst.dtUIImage.GetML("NPC_COMMUNITY");
        npcImage.sprite = GetSprite(spriteName.GetAtlasName(), spriteName.GetSpriteName());
        npcImage.SetNativeSize();

        sceneTitle.SetTitleImage(SceneName.community, this);

        // Selecting the list tab activates listObject, whose OnEnable starts the friend list
        // request.
        TouchMenuButton((int)CommunityState.list);
    }

    /// <summary>
    /// <para>메뉴 버튼 터치</para>
    /// </summary>
    public void TouchMenuButton(int index)
    {
        // The int is cast without a range check; an index outside 0 to 2 matches no state, so all
        // three panels and markers are hidden.
        _state = (CommunityState)index;

        // Activating a panel runs its OnEnable and deactivating it stops its coroutines, so each
        // tab switch refetches that panel's data.
        listObject.gameObject.SetActive(_state == CommunityState.list);
        listSelectImage.gameObject.SetActive(_state == CommunityState.list);

        requestObject.gameObject.SetActive(_state == CommunityState.request);
        requestSelectImage.gameObject.SetActive(_state == CommunityState.request);

        rewardObject.gameObject.SetActive(_state == CommunityState.reward);
        rewardSelectImage.gameObject.SetActive(_state == CommunityState.reward);
    }
}
