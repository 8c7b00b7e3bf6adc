/*
 * Shows the rewards of a time-sand sweep of a dungeon. SetData fills the header texts, stores the
 * normal and bonus reward lists, and points two horizontal scroll views at them through delegates
 * that build one cell per reward. After each scroll view reloads, its side arrows are set by
 * comparing content width with viewport width, and from then on they follow the scroll position. A
 * coroutine then waits, frees the world map's input, and plays the account level-up effect and the
 * character level-up popup one after the other. Only after both does the popup's own blocking
 * panel turn off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class TimeSandRewardPopup : PopupUI
{
    [SerializeField]
    private TimeSandCharLevelUpPopup charLevelUpPopup;
    [SerializeField]
    private ScrollView normalRewardScrollView;
    [SerializeField]
    private ScrollView addRewardScrollView;
    [SerializeField]
    private GameObject normalLeftArrowObject;
    [SerializeField]
    private GameObject normalRightArrowObject;
    [SerializeField]
    private GameObject addLeftArrowObject;
    [SerializeField]
    private GameObject addRightArrowObject;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text dungeonNameText;
    [SerializeField]
    private Text goldText;
    [SerializeField]
    private Text expText;
    [SerializeField]
    private AtelierQuickLink atelierQuickLink;
    [SerializeField]
    private TimeSandObject timeSandObject;
    [SerializeField]
    private Image dontTouchPannel;

    /// <summary>
    /// Read lazily by the scroll view delegates, so these must be assigned before reload is called.
    /// </summary>
    private List<RewardObject> _normalRewardList;
    private List<RewardObject> _addRewardList;
    /// <summary>
    /// Units whose job level changed; a null or empty array skips the character level-up popup.
    /// </summary>
    private int[] _unitUds;
    private bool _isLevelUp;

    void Start()
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Input on the popup is blocked whenever it is shown, and only PlayRewardRoutine turns it
        // off again.
        dontTouchPannel.gameObject.SetActive(true);
    }

    public void SetData(int dungeonId
        , List<RewardObject> normalRewardDic
        , List<RewardObject> addRewardDic
        , bool isLevelUp
        , int[] unitIds
        , int expCount
        , int goldCount)
    {
        dontTouchPannel.gameObject.SetActive(true);

        _Datatable.Dungeon dungeonTable = Datatable.Inst.dtDungeon[dungeonId];

        // The time-sand object gets a callback that closes this popup.
        timeSandObject.SetData(dungeonId, () =>
        {
            Hide();
        });
        // Only dungeon levels 1, 2 and 3 get a label; any other level leaves it empty, so the name
        // starts with "[]". Level 2, area 3, no 5 gives "[<normal text>][3-5] <name>".
        string difficulty = string.Empty;
        if(dungeonTable.level == 1)
            difficulty = Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_EASY);
        else if (dungeonTable.level == 2)
            difficulty = Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_NORMAL);
        else if (dungeonTable.level == 3)
            difficulty = Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_HARD);
        dungeonNameText.text = string.Format("[{0}][{1}-{2}] {3}", difficulty, dungeonTable.area, dungeonTable.no, dungeonTable.name);
        expText.text = expCount.ToString();
        goldText.text = goldCount.ToString();

        // Stored before the delegates are set and the views reloaded, because the count delegates
        // read these fields.
        _normalRewardList = normalRewardDic;
        _addRewardList = addRewardDic;

        NormalRewardScrollViewInit();
        AddReardScrollViewInit();

        normalRewardScrollView.SetHorizontalScroll(true);

        // Arrows are set in the reload callback, after the cells exist, so the content width they
        // measure is final.
        normalRewardScrollView.reload(() =>
        {
            SetSideArrow(normalRewardScrollView, normalLeftArrowObject, normalRightArrowObject);
        }, false);
        addRewardScrollView.SetHorizontalScroll(true);
        addRewardScrollView.reload(() =>
        {
            SetSideArrow(addRewardScrollView, addLeftArrowObject, addRightArrowObject);
        }, false);

        _isLevelUp = isLevelUp;
        _unitUds = unitIds;

        // The object is activated before PlayReward, because a Unity coroutine cannot start on an
        // inactive GameObject.
        gameObject.SetActive(true);
        atelierQuickLink.SetData(WorldLogic.mThis, dungeonId); // FOR WORLD MAP

        PlayReward();
    }

    Coroutine PlayReward()
    {
        return StartCoroutine(PlayRewardRoutine());
    }

    IEnumerator PlayRewardRoutine()
    {
        yield return new WaitForSeconds(2f);
        // The world map's click blocker is released here, while this popup's own blocking panel
        // stays on until the level-up steps finish.
        WorldLogic.mThis.nonClickPanel.gameObject.SetActive(false);
        if (_isLevelUp)
        {
            // Yielding the enumerator runs it as a nested coroutine, so the character level-up
            // waits for this step.
            yield return ShowLevelUp();
        }
        if (_unitUds != null && _unitUds.Length > 0)
        {
            yield return ShowCharLevelUp(_unitUds);
        }
        dontTouchPannel.gameObject.SetActive(false);
    }

    IEnumerator ShowLevelUp()
    {
        Debug.LogWarning("ShowLevelUp");
        // The effect is created from the battle resource path and parented under the WorldLogic
        // transform, not this popup, and the postal flag is raised.
        GameObject levelUp = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.Battle, "LevelUp"));

        GameDataManager.inst.isNewPostal = true;
        WorldLogic.mThis.transform.AddChild(levelUp);
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Polls every frame until the popup's callback sets the flag; if that callback never runs, the
    /// routine never ends and the blocking panel stays on.
    /// </summary>
    public IEnumerator ShowCharLevelUp(int[] ids)
    {
        bool isCharLevelUpEnd = false;
        if (ids != null && ids.Length > 0)
        {
            charLevelUpPopup.ShowPopup(ids, () =>
            {
                isCharLevelUpEnd = true;
            });
            while (!isCharLevelUpEnd)
            {
                yield return null;
            }
        }
    }

    public void TouchCloseButton()
    {
        Hide();
    }

    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        base.Hide(isFinishDisable, isDestroy);
    }



    void NormalRewardScrollViewInit()
    {
        // Cell count follows the list's current Count on every reload.
        normalRewardScrollView.countOfCellDelegate = () => { return _normalRewardList.Count; };
        normalRewardScrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            // Each cell is a new instance of the reward cell prefab, filled with the reward at the
            // same index.
            GameObject obj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.TimeSandRewardCellPrefab);
            obj.GetComponent<TimeSandRewardCellPrefab>().SetData(_normalRewardList[index], WorldLogic.mThis);
            contentsRectTransform.AddChild(obj);
            return obj;
        };
    }

    void AddReardScrollViewInit()
    {
        addRewardScrollView.countOfCellDelegate = () => { return _addRewardList.Count; };
        addRewardScrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            GameObject obj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.TimeSandRewardCellPrefab);
            obj.GetComponent<TimeSandRewardCellPrefab>().SetData(_addRewardList[index], WorldLogic.mThis);
            contentsRectTransform.AddChild(obj);
            return obj;
        };
    }

    /// <summary>
    /// Horizontal scrolling is turned on only when the content is wider than the viewport. With
    /// content 600 wide and a viewport 400 wide, scrolling turns on, the left arrow hides and the
    /// right arrow shows, because the view starts at the left end.
    /// </summary>
    void SetSideArrow(ScrollView scrollView, GameObject leftArrow, GameObject rightArrow)
    {
        //ScrollView의 contents 영억(RectTransform)을 가져옴
        Rect contentsRect = scrollView.GetComponent<ScrollRect>().content.rect;
        //ScrollView의 보여지는 부분 영억(rectTransform)을 가져옴
        Rect scrollViewRect = scrollView.GetComponent<RectTransform>().rect;

        //contents 영역의 가로 크기가 ScrollView의 영역 크기보다 클 경우 scrollView 움직일 수 있도록 설정
        if (contentsRect.width > scrollViewRect.width)
        {
            scrollView.GetComponent<ScrollRect>().horizontal = true;
            leftArrow.gameObject.SetActive(false);
            rightArrow.gameObject.SetActive(true);

            // Each call adds a listener, so the arrows keep following the position as the user
            // scrolls.
            scrollView.ThisScrollRect.onValueChanged.AddListener((Vector2 position) => {
                SideArrowCB(position, scrollView, leftArrow, rightArrow);
            });
        }
        else
        {
            scrollView.GetComponent<ScrollRect>().horizontal = false;
            leftArrow.gameObject.SetActive(false);
            rightArrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Normalized x runs from 0 at the left end to 1 at the right end. At 0.5 both arrows show; at
    /// 1 only the left one does.
    /// </summary>
    void SideArrowCB(Vector2 position, ScrollView scrollView, GameObject leftArrow, GameObject rightArrow)
    {
        leftArrow.gameObject.SetActive(position.x > 0);
        rightArrow.gameObject.SetActive(position.x < 1);
    }
}
