/*
 * Lists an NPC's quests in a scroll view. The static GetIsShowPopup decides from the quest count
 * whether the list is needed. It stores the NPC name and quest ids in static fields that InitUI
 * and the cell factory read later. Tapping a cell hides the list and opens that quest's detail
 * popup, and Hide clears the manager's link and the stored name.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestListPopup : PopupUI {

    [SerializeField]
	ScrollView scrollView;

	[SerializeField]
	Text questCountText;

    [SerializeField]
    Text titleText;

    [SerializeField]
    Text npcNameText;

    [SerializeField]
    Text npcSpeechText;


    [SerializeField]
    RectTransform charRect;

    [SerializeField]
    RectTransform bgRect;

    TutorialCharObject _npcObject;

    public static string npcName = null;
    static List<int> _keys = new List<int>();
    static string _ayanesNameStr = "Ayanes";

    protected override void OnDisable()
    {
        base.OnDisable();

        // Shifts charRect left and bgRect right by their own widths each time the popup is
        // disabled.
        charRect.transform.AddLocalPosX(-charRect.rect.width);
        bgRect.transform.AddLocalPosX(bgRect.rect.width);
    }

    public static bool GetIsShowPopup(string npcName_)
    {
        npcName = npcName_;
        
        if (QuestManager.inst.npcQuestListDic.ContainsKey(npcName))
        {
            _keys = QuestManager.inst.npcQuestListDic[npcName];
        }

        else
        {
            _keys = new List<int>();
        }

		// With no quests the list is not shown, except for Ayanes, whose list opens empty with her
		// empty text; with exactly one quest its detail popup opens directly instead.
		if(( _keys == null || _keys.Count < 1 ) )
        {
			if (npcName != _ayanesNameStr) {				
				return false;
			}

        }
        else if(_keys.Count == 1)
        {
            QuestManager.inst.ShowQuestInfoPopup(_keys[0], false, null, QuestManager.inst.ReciveQuestReward);
            return false;
        }

        return true;
    }

    public void UpdateUI()
    {
        if (!GetIsShowPopup(npcName))
        {
            Hide(true, false);
            return;
        }
        
        InitUI();
    }

    public void InitUI()
    {
        // _keys refers to the manager's list for this NPC, so this sort reorders that list too,
        // and the lowest quest id comes first and supplies the speech text.
        _keys.Sort();
        var data = Datatable.Inst.dtNPCData[npcName];
        
        if(_npcObject == null)
        {
            _npcObject = TutorialCharObject.SetCharObject(true, data.prefab, 0.85f, charRect, SceneLogicInfo.current);
        }

        npcNameText.text = data.name;
        if(_keys.Count == 0)
        {
            npcSpeechText.text = data.emptyText;
        }
        else
        {
            npcSpeechText.text = LDHandler.Inst.m_PlayUser.Quests[_keys[0]].questData.npcDesc;
        }
        questCountText.text = _keys.Count.ToString();
        ScrollViewInit();
        scrollView.reload();
    }

    private void ScrollViewInit() {
		// Horizontal scrolling turns on only with more than three quests.
		scrollView.SetHorizontalScroll(_keys.Count > 3);
		scrollView.countOfCellDelegate = () => {
			return _keys.Count;
		};

		// Cells are built on demand, and each index maps through _keys to the player's quest
		// record.
		scrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) => {
			var o = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.QuestListCellPrefab);
			o.GetComponent<QuestListCell>().SetData(LDHandler.Inst.m_PlayUser.Quests[_keys[index]], TouchCellButtonCB);
            contentsRectTransform.AddChild(o);
			return o;
		};
	}

    public void TouchCellButtonCB(QuestListCell cell)
    {
        // The list is hidden while a detail is shown and comes back through the detail's end
        // callback, unless UpdateUI has closed it meanwhile (Hide clears listPopup).
        gameObject.SetActive(false);
        QuestManager.inst.ShowQuestInfoPopup(cell.info.questId, false,(time,b) => 
        {
            if (QuestManager.inst.listPopup == this)
                gameObject.SetActive(true);
        },QuestManager.inst.ReciveQuestReward);
    }

    public void TouchCloseButton()
    {
        Hide(true, false);
    }

    /// <summary>
    /// Clears the manager's listPopup reference, which the detail popup's end callback checks
    /// before showing the list again.
    /// </summary>
    public override void Hide(bool isFinishDisable = true, bool isDestroy = true)
    {
        QuestManager.inst.listPopup = null;
        npcName = null;
        base.Hide(isFinishDisable, isDestroy);
    }
}
