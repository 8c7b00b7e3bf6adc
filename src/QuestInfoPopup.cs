/*
 * Shows one quest's details: the NPC portrait and speech, plus objectives and rewards read by
 * reflection from numbered fields of the quest row, one per slot object. The complete button is
 * enabled only when every shown objective is met. Tapping a reward shows a short-lived name
 * bubble. Tapping an objective's shortcut syncs the quest status with the server and then jumps to
 * the linked scene. Closing runs the same status sync before calling endCB and hiding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestInfoPopup : PopupUI {
    [SerializeField]
    RectTransform charRect;

    [SerializeField]
    Button completeButton;

    [SerializeField]
    Button giveUpButton;

    [SerializeField]
    QuestTargetObject[] targetObjects;

    [SerializeField]
    QuestRewardCell[] questRewardCells;

    [SerializeField]
    Text titleText;

    [SerializeField]
    Text npcNameText;

    [SerializeField]
    Text npcSpeechText;

    [SerializeField]
    Image speechImage;

    [SerializeField]
    Text speechText;

    /// <summary>
    /// Called with a delay in seconds and false when the popup closes without a reward shown; it is
    /// also passed on to the reward callback.
    /// </summary>
    public Action<float, bool> endCB;
    /// <summary>
    /// False while a status change request is pending; ChangeQuestState polls it.
    /// </summary>
    bool _isChangeEnd = true;

    LDHandler.QuestInfo _info;
    /// <summary>
    /// When this is false and close was not touched, PopupCloseRoutine drops endCB.
    /// </summary>
    bool _isMoveSceneCallCB = true;
    bool _isTouchCloseButton;
    /// <summary>
    /// Set once the reward button is pressed, and it keeps PopupCloseRoutine from calling endCB.
    /// </summary>
    bool _isShowReward = false;

    _Datatable.Quest _questData;
    /// <summary>
    /// Receives the quest id and endCB when the reward button is pressed.
    /// </summary>
    Action<int, Action<float, bool>> _reciveRewardCB;

    /// <summary>
    /// Bubble x for reward slot 0; each further slot adds speechDeltaX.
    /// </summary>
    float speechImageStartPosition = 560;
    float speechDeltaX = 100;
    float _widthOffset = 50;

    protected override void OnDisable()
    {
        base.OnDisable();
        // Stops the pending bubble hide so it does not fire on a disabled popup.
        LeanTween.cancel(speechImage.gameObject);
    }

    public void SetData(LDHandler.QuestInfo info_, bool isMoveSceneCallCB_, Action<float, bool> endCB_ = null, Action<int, Action<float, bool>> rewardCB_ = null)
    {
        _info = info_;
        _isMoveSceneCallCB = isMoveSceneCallCB_;
        endCB = endCB_;
        _reciveRewardCB = rewardCB_;

        _questData = _info.questData;
        var npcData = Datatable.Inst.dtNPCData[_questData.npc];
        TutorialCharObject.SetCharObject(true, npcData.prefab, 0.85f, charRect, SceneLogicInfo.current);
        npcNameText.text = npcData.name;
        npcSpeechText.text = _questData.npcDesc;
        titleText.text = _questData.questName;
        var type = typeof(_Datatable.Quest);
        
        int targetObjectCount = 0;
        int curObjectCompleteCount = 0;

        // Objective slot i reads the fields ObjType_i, objCount_i and objLinkScene_i, and a type
        // of none hides the slot.
        for (int i = 0; i < targetObjects.Length; i++)
        {
            var objTypeField = type.GetField("ObjType_" + i);
            var objType = (QuestObjectiveType)Convert.ToInt32(objTypeField.GetValue(_questData));

            if(objType == QuestObjectiveType.none)
            {
                targetObjects[i].gameObject.SetActive(false);
            }

            else
            {
                var objCountField = type.GetField("objCount_" + i);
                var objCount = Convert.ToInt32(objCountField.GetValue(_questData));
                var objDesc = _questData.GetDescStrByIndex(i);

                var objLinkSceneField = type.GetField("objLinkScene_" + i);
                var objLinkScene = Convert.ToInt32(objLinkSceneField.GetValue(_questData));

                // Only scenes listed in IsEnableMoveScene get a working shortcut.
                bool isEnableMoveScene = IsEnableMoveScene((SceneName)objLinkScene);
                
                targetObjects[i].gameObject.SetActive(true);
                // Progress comes from objectInfos at the same index, so objectInfos needs an entry
                // for every slot whose type is not none.
                targetObjects[i].SetData(i, _info.objectInfos[i].currentValue, objCount, objDesc, isEnableMoveScene, TouchGoQuickButton);

                ++targetObjectCount;

                // Counts the met objectives; with two shown objectives at 5/5 and 2/3, the count
                // is 1 of 2.
                if (_info.objectInfos[i].currentValue >= objCount)
                {
                    ++curObjectCompleteCount;         
                }
            }
        }

        // Reward slot i uses rewardType_i, rewardId_i and rewardCount_i the same way, and none
        // hides the cell.
        for (int i = 0; i < questRewardCells.Length; i++)
        {
            var rewardTypeField = type.GetField("rewardType_" + i);
            var rewardType = (RewardType)Convert.ToInt32(rewardTypeField.GetValue(_questData));

            if(rewardType == RewardType.none)
            {
                questRewardCells[i].gameObject.SetActive(false);
            }

            else
            {
                var rewardIdField = type.GetField("rewardId_" + i);
                var rewardCountField = type.GetField("rewardCount_" + i);
                var rewardId = Convert.ToInt32(rewardIdField.GetValue(_questData));
                var rewardCount = Convert.ToInt32(rewardCountField.GetValue(_questData));
                
                questRewardCells[i].gameObject.SetActive(true);
                questRewardCells[i].SetData(rewardType, rewardId, rewardCount, i, TouchRewardCell);
            }
        }

        giveUpButton.gameObject.SetActive(false);
        // With 1 of 2 met the button stays disabled; if no objective is shown, 0 >= 0 enables it.
        completeButton.interactable = curObjectCompleteCount >= targetObjectCount;
        completeButton.SetButtonEnableColor(completeButton.interactable);
    }

    public void TouchRewardCell(RewardType type, int id, int index)
    {
        // Cancels an earlier bubble's hide timer, so a quick second tap keeps the new bubble up
        // for the full 1.5 seconds.
        LeanTween.cancel(speechImage.gameObject);

        var typeName = type.GetRewardName(id);
        
        // Recipes prefix the name with a rank label and the crafted equipment's level, shown in
        // gold.
        if(type == RewardType.recipe)
        {           
            speechText.text = string.Format("<color=\"#FFD200\">{0}{1}</color> {2}", Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_RANK)
            , Datatable.Inst.dtItemEquip[Datatable.Inst.dtItemRecipe[id].craftItemId].level, typeName);
        }

        else
        {
            speechText.text = typeName;
        }

        // The width fits the text plus 50, and slot 2 places the bubble at x = 560 + 2 * 100 =
        // 760.
        speechImage.rectTransform.SetSizeDeltaX(speechText.preferredWidth + _widthOffset);
        speechImage.rectTransform.SetAnchoredPosX(speechImageStartPosition + index * speechDeltaX);
        gameObject.SetActive(true);
        
        // Tweens the bubble's y scale to -1 over 0.1 s, which mirrors it vertically.
        LeanTween.scale(speechImage.gameObject, new Vector3(1,-1,1), 0.1f);
        speechImage.gameObject.SetActive(true);
        LeanTween.delayedCall(speechImage.gameObject, 1.5f, () =>
        {
            speechImage.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Lists the scenes TouchGoQuickButton can open; any other linked scene leaves the shortcut
    /// disabled.
    /// </summary>
    bool IsEnableMoveScene(SceneName sceneName)
    {
        switch (sceneName)
        {
            case SceneName.home:
            case SceneName.worldmap:
            case SceneName.dormitory:
            case SceneName.atelier:
            case SceneName.inventory:
            case SceneName.achievement:
            case SceneName.mission:
            case SceneName.community:
            case SceneName.weeklydungeon:
            case SceneName.tower:
            case SceneName.pvp:
                return true;
            default:
                return false;
        }
    }

    public void TouchCloseButton()
    {
        // Marks the close as touched, so PopupCloseRoutine passes 0.5 s to endCB.
        _isTouchCloseButton = true;
        this.Hide(true, true);
    }

    public void TouchGiveUpButton()
    {

    }

    /// <summary>
    /// Hands endCB to the reward callback, then sets _isShowReward so PopupCloseRoutine does not
    /// call endCB a second time.
    /// </summary>
    public void TouchReciveRewarButton()
    {
        if (_reciveRewardCB != null)
        {
            _reciveRewardCB(_info.questId, endCB);
        }

        _isShowReward = true;
    }

    /// <summary>
    /// Navigation waits until the status sync finishes, and the index picks which objLinkScene
    /// field to follow.
    /// </summary>
    public void TouchGoQuickButton(int index)
    {
        
        StartCoroutine(this.ChangeQuestState(() =>
        {
            var type = typeof(_Datatable.Quest);
            var objLinkSceneField = type.GetField("objLinkScene_" + index);
            var objLinkScene = (SceneName)Convert.ToInt32(objLinkSceneField.GetValue(_questData));

            switch (objLinkScene)
            {
                case SceneName.worldmap:
                    int dungeonId = _questData.GetLinkDungeonIdByIndex(index);
                    // Ids below 1 and dungeons not yet open return early, which leaves the popup
                    // open and skips the state notice.
                    if(dungeonId < 1)
                    {
                        Debug.LogWarning("quest target dungeonId Error");
                        return;                        
                    }

                    GameDataManager.inst.SetLastDungeon();

                    if (LDHandler.Inst.IsEnableLevelDungeon(dungeonId) == true)
                    {
                        GameDataManager.inst.SetQuestToWorld(dungeonId);
                        Singleton<GameSceneManager>.Instance.LoadSceneLevel("World");
                    }

                    else
                    {
                        AlertManager.inst.ShowAlertView(TextConst.LIBRARY_RECIPE_POPUP_CANNOT_ENTER_TITLE,
                            TextConst.LIBRARY_RECIPE_POPUP_CANNOT_ENTER_TEXT, new TextConst[] { TextConst.COMMON_POPUP_CONFIRM },
                            false, null, null, null, false);

                        return;
                    }
                    break;

                case SceneName.achievement:
                    GameDataManager.inst.m_AchievementSceneType = AchievementSceneType.Achivement;
                    Singleton<GameSceneManager>.Instance.LoadSceneLevel("Achievement");
                    break;

                case SceneName.mission:
                    GameDataManager.inst.m_AchievementSceneType = AchievementSceneType.Mission;
                    Singleton<GameSceneManager>.Instance.LoadSceneLevel("Achievement");
                    break;

                case SceneName.atelier:
                    Singleton<GameSceneManager>.Instance.LoadSceneLevel("Atelier");
                    break;

                case SceneName.pvp:
                    Singleton<GameSceneManager>.Instance.LoadSceneLevel("PVP");
                    break;

                case SceneName.community:
                    Singleton<GameSceneManager>.Instance.LoadSceneLevel("Community");
                    break;

                case SceneName.home:
                    Singleton<GameSceneManager>.Instance.LoadSceneLevel("Home");
                    break;

                case SceneName.dormitory:
                    Singleton<GameSceneManager>.Instance.LoadSceneLevel("Dorm");
                    break;

                case SceneName.inventory:
                    // Inventory opens through ShowInventory instead of a scene load.
                    InventoryUI.ShowInventory(InventoryUI.SelectCategory.Equipment);
                    break;

                case SceneName.tower:
                    Singleton<GameSceneManager>.Instance.GoTowerDungeon();
                    break;

                case SceneName.weeklydungeon:
                    Singleton<GameSceneManager>.Instance.GoDayofWeekDungeon();
                    break;
            }

            // Clears the manager's reference before hiding, then asks the manager to show this
            // quest's state change after 0.5 s.
            QuestManager.inst.infoPopup = null;

            QuestManager.inst.ShowChangeStateQuestById(_info.questId, 0.5f);

            ShopObject.HideShopObject();
            PostalObject.HidePostalObject();
            // base.Hide skips this class's override, so the status sync does not run a second
            // time.
            base.Hide(true, true);
        }));
    }

    /// <summary>
    /// Whatever the arguments, every hide syncs the status first and then closes through
    /// PopupCloseRoutine.
    /// </summary>
    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        _isTouchCloseButton = true;
        StartCoroutine(this.ChangeQuestState(() =>
        {
            PopupCloseRoutine();
        }));
    }

    IEnumerator ChangeQuestState(Action endCB)
    {
        _isChangeEnd = true;
        var questInfo = LDHandler.Inst.m_PlayUser.Quests[_info.questId];
        string tempString = null;
        // start is sent as ongoing and complete as notreceive; any other status sends nothing, and
        // endCB then runs at once without a frame wait.
        switch ((QuestState)questInfo.status)
        {
            case QuestState.start:
                tempString = "ongoing";
                break;

            case QuestState.complete:
                tempString = "notreceive";
                break;
        }

        if (String.IsNullOrEmpty(tempString) == false)
        {
            _isChangeEnd = false;
            StartCoroutine(ChangeQuestStateRoutine(questInfo.questId, tempString));
        }

        // This waits on the flag set in the success or error handler, so the loop ends either way.
        while(_isChangeEnd == false)
        {
            yield return null;
        }

        if (endCB != null)
        {
            endCB();
        }
    }

    void PopupCloseRoutine()
    {        
        float time = 0;
        // endCB runs with 0.5 s when the close was touched or scene-move calls are enabled, and is
        // dropped otherwise.
        if (_isMoveSceneCallCB == false && _isTouchCloseButton == false)
        {
            endCB = null;
        }
        else
        {
            time = 0.5f;
        }

        QuestManager.inst.infoPopup = null;
        // No callback runs after a reward was requested, since the reward callback already
        // received endCB.
        if (_isShowReward == false && endCB != null)
        {
            endCB(time, false);
        }

        base.Hide(true, true);

    }
    
    IEnumerator ChangeQuestStateRoutine(int questId, string questState)
    {
        var reqObject = ReqObject.Create(REQ_CMDS.changeQuestStatus)
        .AddParam("questId", questId)
        .AddParam("status", questState);

        // The success and error handlers both clear the wait flag, and the using block disposes
        // the request handle once it is done.
        using (var hd = PacketHandler.Request(reqObject, (recv) =>
        {
            // On success the manager's quest lists are refreshed from the response.
            var questListDic = recv.GetData(RES_CMDS.QuestList);
            QuestManager.inst.UpdateQuestListByDic(questListDic);

            _isChangeEnd = true;
        } , (obj) => { _isChangeEnd = true; }, true, true))
        {
            while (hd.isDone == false)
                yield return null;
        }
    }
}
