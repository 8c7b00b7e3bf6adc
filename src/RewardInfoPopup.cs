/*
 * Shows a dungeon's reward popup: a title built from the dungeon table and four horizontal lists
 * of box, rare box, monster and recipe rewards read from dungeonInfoRewardDictionary. Each list is
 * reloaded with its own cell builder, and when loading ends, left and right arrows are set by
 * whether the content is wider than the view. The ready and info buttons pass the stored dungeon
 * id and start callback on to the friend choice or dungeon info popup, then hide this one.
 */
using UnityEngine;
using UnityEngine.UI;


public class RewardInfoPopup : PopupUI
{
    [SerializeField]
    private ScrollView boxScrollView = null;
    [SerializeField]
    private ScrollView rareBoxScrollView = null;
    [SerializeField]
    private ScrollView monsterScrollView = null;
    [SerializeField]
    private ScrollView recipeScrollView = null;
    [SerializeField]
    private GameObject[] leftArrows = null;
    [SerializeField]
    private GameObject[] rightArrows = null;
    [SerializeField]
    private Button readyButton = null;
    [SerializeField]
    private Button normalButton = null;
    [SerializeField]
    private Button closeButton = null;

    [SerializeField]
    private DungeonInfoPopup dungeonInfoPopup = null;
    [SerializeField]
    private FriendChoicePopup friendChoicePopup = null;
    [SerializeField]
    private Text titleText = null;
    [SerializeField]
    private TimeSandObject timeSandObject = null;

    private int _dungeonId = 0;
    private System.Action<long, int> _cb = null;

    public void SetData(int dungeonId,System.Action<long, int> cb)
    {
        _dungeonId = dungeonId;

        // The time sand object gets a callback that closes this popup.
        timeSandObject.SetData(_dungeonId,()=> 
        {
            Hide();
        });

        var dungeonData = Datatable.Inst.dtDungeon[_dungeonId];
        _cb = cb;
        //タイトル
        var difficultyStr = string.Empty;
        if (dungeonData.level == 1)
        {
            difficultyStr = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.WORLDMAP_DIFFICULTY_EASY);
        }
        else if (dungeonData.level == 2)
        {
            difficultyStr = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.WORLDMAP_DIFFICULTY_NORMAL);
        }
        else if (dungeonData.level == 3)
        {
            difficultyStr = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.WORLDMAP_DIFFICULTY_HARD);
        }
        // Title format is "[difficulty][area-no] name", e.g. level 2, area 3, no 4 gives the
        // normal label then "[3-4]" and the name; a level outside 1–3 leaves "[]".
        titleText.text = string.Format("[{0}][{1}-{2}] {3}",difficultyStr, dungeonData.area, dungeonData.no, dungeonData.name);

        //以下ReardScrollView
        //宝箱
        boxScrollView.countOfCellDelegate = () => Datatable.Inst.dungeonInfoRewardDictionary[dungeonId].boxList.Count;
        boxScrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            var result = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.WorldMapRewardIconSetterCellPrefab);
            result.GetComponent<RewardIconSetter>().SetData(Datatable.Inst.dungeonInfoRewardDictionary[dungeonId].boxList[index].type, Datatable.Inst.dungeonInfoRewardDictionary[dungeonId].boxList[index].id);
            contentsRectTransform.AddChild(result);
            return result;
        };
        // The leftArrows and rightArrows arrays pair by index with the four lists: 0 boxes, 1 rare
        // boxes, 2 monsters, 3 recipes.
        boxScrollView.SetHorizontalScroll(true);
        boxScrollView.reload(
            ()=> 
            {
                SetSideArrow(boxScrollView, leftArrows[0],rightArrows[0]);
            });

        rareBoxScrollView.countOfCellDelegate = () => Datatable.Inst.dungeonInfoRewardDictionary[dungeonId].rareBoxList.Count;
        rareBoxScrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            var result = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.WorldMapRewardIconSetterCellPrefab);
            result.GetComponent<RewardIconSetter>().SetData(Datatable.Inst.dungeonInfoRewardDictionary[dungeonId].rareBoxList[index].type, Datatable.Inst.dungeonInfoRewardDictionary[dungeonId].rareBoxList[index].id);
            contentsRectTransform.AddChild(result);
            return result;
        };
        rareBoxScrollView.SetHorizontalScroll(true);
        rareBoxScrollView.reload(
            () =>
            {
                SetSideArrow(rareBoxScrollView, leftArrows[1], rightArrows[1]);
            });

        //モンスター
        monsterScrollView.countOfCellDelegate = () => Datatable.Inst.dungeonInfoRewardDictionary[dungeonId].monsterRewardList.Count;
        monsterScrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            var result = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.WorldMapRewardIconSetterCellPrefab);
            result.GetComponent<RewardIconSetter>().SetData(Datatable.Inst.dungeonInfoRewardDictionary[dungeonId].monsterRewardList[index].type, Datatable.Inst.dungeonInfoRewardDictionary[dungeonId].monsterRewardList[index].id);
            contentsRectTransform.AddChild(result);
            return result;
        };
        monsterScrollView.SetHorizontalScroll(true);
        monsterScrollView.reload(
            () =>
            {
                SetSideArrow(monsterScrollView, leftArrows[2], rightArrows[2]);
            });
        
        //レシピ
        recipeScrollView.countOfCellDelegate = () => Datatable.Inst.dungeonInfoRewardDictionary[dungeonId].recipeList.Count;
        recipeScrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            var result = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.WorldMapRewardIconSetterCellPrefab);
            result.GetComponent<RewardIconSetter>().SetData(Datatable.Inst.dungeonInfoRewardDictionary[dungeonId].recipeList[index].type, Datatable.Inst.dungeonInfoRewardDictionary[dungeonId].recipeList[index].id);
            contentsRectTransform.AddChild(result);
            return result;
        };
        recipeScrollView.SetHorizontalScroll(true);
        recipeScrollView.reload(
            () =>
            {
                SetSideArrow(recipeScrollView, leftArrows[3], rightArrows[3]);
            });


        // The world map dungeon flag is cleared and saved once, on the first popup shown while it
        // is set.
        if (SettingManager.Inst.isWorldMapDungeonFlag)
        {
            SettingManager.Inst.isWorldMapDungeonFlag = false;
            SettingManager.Inst.SaveSettingData();
        }
    }

    /// <summary>
    /// Scrolling is turned on only when the content is wider than the view; it then starts at the
    /// left edge, so only the right arrow shows until the scroll listener updates them.
    /// </summary>
    private void SetSideArrow(ScrollView scrollView,GameObject leftArrow,GameObject rightArrow)
    {
        var rect = scrollView.GetComponent<ScrollRect>().content.rect;
        
        if(rect.width > scrollView.GetComponent<RectTransform>().rect.width)
        {
            //横スクロール可能
            scrollView.GetComponent<ScrollRect>().horizontal = true;
            leftArrow.gameObject.SetActive(false);
            rightArrow.gameObject.SetActive(true);

            //左右の矢印表示非表示は
            scrollView.ThisScrollRect.onValueChanged.AddListener(delegate (Vector2 position) {
                SideArrowCB(position, scrollView, leftArrow, rightArrow);
            });
        }
        else
        {
            //横スクロール不可能
            scrollView.GetComponent<ScrollRect>().horizontal = false;
            leftArrow.gameObject.SetActive(false);
            rightArrow.gameObject.SetActive(false);
        }
    }

    //X 0が最左端,1が最右端
    private void SideArrowCB(Vector2 position , ScrollView scrollView , GameObject leftArrow, GameObject rightArrow)
    {
        // For example, x = 0.5 shows both arrows and x = 1 shows only the left one.
        leftArrow.gameObject.SetActive((position.x > 0f));
        rightArrow.gameObject.SetActive((position.x < 1f));
    }

    public void TouchReadyButton()
    {
        friendChoicePopup.gameObject.SetActive(true);
        friendChoicePopup.SetData(_dungeonId,_cb);
        // Advances the tutorial one step as the player moves on to friend choice.
        TutorialManager.inst.NextSetpTutorial();
        Hide();
    }

    public void TouchDungeonInfoButton()
    {
        dungeonInfoPopup.gameObject.SetActive(true);
        dungeonInfoPopup.SetData(_dungeonId, _cb);
        Hide();

    }

    public void TouchCloseButton()
    {
        Hide();
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
