/*
 * Keeps the player's quest list in step with the server and drives the quest presentation flow:
 * fetching lists, detecting newly cleared objectives, playing story dialogues and effects, opening
 * quest popups and claiming rewards. Server quest data enters through UpdateQuestListByDic, which
 * replaces the user's Quests dictionary and rebuilds the guide lists and per-dungeon objective
 * entries from ongoing quests. ShowQuestListRoutine waits for that data, picks the next quest to
 * present through CheckNewQuestId and FindNextQuestList, and chains ShowTutorialStory,
 * ShowQuestInfoPopup and ReciveQuestReward, which re-enter ShowQuestList until nothing is left to
 * show. A counted touch-blocking panel is held while asynchronous steps run.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AL;
using UnityEngine;
using UnityEngine.UI;
using static _Datatable;

/// <summary>
/// Single scene-persistent instance reached through inst; Awake stores it, so the last instance
/// awakened wins.
/// </summary>
public class QuestManager : _Manager {


    //----------------------  인스턴스 선언
    private static QuestManager inst_;
    /// <summary>
    /// Quest id examined alone when a Show call asks for a single quest's state change instead of
    /// scanning every quest.
    /// </summary>
    private int _changeStateCheckById;
    /// <summary>
    /// Non-zero only right after a reward was claimed; lets FindNextQuestList accept a follow-up
    /// quest in start state outside the home scene. Each public Show call resets it to 0.
    /// </summary>
    private int _rewardQuestId;
    public int currentMainQuestId;
    public QuestListPopup listPopup;
    public QuestInfoPopup infoPopup;
    public RewardPopupScroll rewardPopup;
	/// <summary>
	/// True from the reward request until the reward popup is closed; ReciveQuestRewardRoutine
	/// waits on it.
	/// </summary>
	private bool _isRecivingReward;
    /// <summary>
    /// Chooses between checking only _changeStateCheckById and scanning all quest ids in
    /// CheckNewQuestId.
    /// </summary>
    private bool _isCheckChangeStateQuestByID;
    /// <summary>
    /// Optional callback run once by ShowQuestListRoutine before presentation; it is expected to
    /// set isUIIniting back to true when its UI work ends.
    /// </summary>
    private System.Action _endUIInitCB;
    private GameObject _dontTouchBackPannel;
    /// <summary>
    /// Quest chosen by the last ShowQuestListRoutine pass; FindNextQuestList reads its nextQuest
    /// entry to find follow-ups after a reward.
    /// </summary>
    private int _targetId;
    /// <summary>
    /// Handshake flag between ShowQuestListRoutine and _endUIInitCB: the routine waits until it is
    /// true again.
    /// </summary>
    public bool isUIIniting;
    /// <summary>
    /// Dialogue id of the first newly cleared objective, set by FindNextQuestList and played by
    /// ShowTutorialStory for an ongoing quest.
    /// </summary>
    private int _questObjectStoryId;

    // 홈화면 캐릭터 리스트
    public Dictionary<string, List<int>> npcQuestListDic = new Dictionary<string, List<int>>();
    /// <summary>
    /// Cache of home-screen NPC actors by NPC name; entries are reused and only hidden, never
    /// removed.
    /// </summary>
    public Dictionary<string, QuestCharActorPrefab> questNpcActorPrefabDic = new Dictionary<string, QuestCharActorPrefab>();

    //이펙트관련..
    private List<int> _tempKeys = new List<int>();
    //퀘스트 가이드
    private bool _isInitList = true;
    /// <summary>
    /// Guide lists below are cleared and refilled by UpdateNotiLists from ongoing quests only, so
    /// they describe what the player still has to do.
    /// </summary>
    public List<QuestObjectiveType> objectTypeList = new List<QuestObjectiveType>();
    public List<int> dungeonIdList = new List<int>();
    public List<int> recipeIdList = new List<int>();
    public List<int> strengthenEquipIdList = new List<int>();
    public List<int> promotionCharIds = new List<int>();
    public List<int> promotionJobIds = new List<int>();
    public List<int> mosterCharId = new List<int>();
    public List<int> skillLevelupCharIds = new List<int>();
    public List<int> skillLevelupJobIds = new List<int>();
    public List<int> skillLevelUpSkillSetIds = new List<int>();
    /// <summary>
    /// Objective entries grouped by linked dungeon id; CheckGetMaterial and CheckGetRecipe update
    /// their counts locally during play.
    /// </summary>
    public Dictionary<int, List<QuestDescDungeon>> dungeonDescDic = new Dictionary<int, List<QuestDescDungeon>>();

    /// <summary>
    /// Makes the letter effect play only for the first quest presented after a public Show call;
    /// later chained presentations skip it.
    /// </summary>
    private bool _isFirstQuest = true;
    /// <summary>
    /// Number of outstanding holds on the touch-blocking panel; the panel hides when it drops to
    /// zero.
    /// </summary>
    private int _dontTouchPannelCount;

    //----------------------  인스턴스 함수
    public static QuestManager inst {
        get {
            return inst_;
        }
    }

    public void Awake() {
        // Clears the inherited canvas reference; each use of canvas_ below is preceded by
        // FindForegoundCanvas.
        canvas_ = null;
        inst_ = this;

		// Server quest notifications arrive in CheckChageQuest, which refetches the whole list.
		PacketHandler.RegistRecvCmdObserver(RES_CMDS.QuestNotify, CheckChageQuest);
        // The manager, its observer registration and its actor and popup caches outlive scene
        // loads.
        DontDestroyOnLoad(gameObject);
    }
    //dungeonId, materialId, recipeId에 사용됨
    public bool IsContainDungeonId() {
        if (dungeonIdList == null || dungeonIdList.Count < 1) {
            return false;
        }
        return true;
    }
    public bool IsContainDungeonId(int dungeonId) {
        if (dungeonIdList == null || dungeonIdList.Count < 1) {
            return false;
        }
        return dungeonIdList.Contains(dungeonId);
    }

    public bool IsContainRecipeId() {
        if (recipeIdList == null || recipeIdList.Count < 1) {
            return false;
        }
        return true;
    }
    public bool IsContainRecipeId(int recipeId) {
        if (recipeIdList == null || recipeIdList.Count < 1) {
            return false;
        }
        return recipeIdList.Contains(recipeId);
    }

    /// <summary>
    /// promotionCharIds is filled in step with promotionJobIds from "charId,jobId" parameters, so
    /// positions in the two lists correspond.
    /// </summary>
    public bool IsContainPromotionChar() {
        if (promotionCharIds == null || promotionCharIds.Count < 1) {
            return false;
        }
        return true;
    }
    public bool IsContainPromotionChar(int charId) {
        if (promotionCharIds == null || promotionCharIds.Count < 1) {
            return false;
        }
        return promotionCharIds.Contains(charId);
    }

    public bool IsContainStrengthenEquipId() {
        if (strengthenEquipIdList == null || strengthenEquipIdList.Count < 1) {
            return false;
         }
        return true;
    }

    public bool IsContainStrengthenEquipId(int equipId) {
        if (strengthenEquipIdList == null || strengthenEquipIdList.Count < 1) {
            return false;
        }
        return strengthenEquipIdList.Contains(equipId);
    }

    /// <summary>
    /// The three skill-level lists are filled together from one "char,job,skillSet" parameter, so
    /// equal positions describe the same objective.
    /// </summary>
    public bool IsSkillLevelUpSkillSetId() {
        if(skillLevelUpSkillSetIds == null || skillLevelUpSkillSetIds.Count < 1) {
            return false;
        }
        return true;
    }

    public bool IsSkillLevelUpSkillSetId(int id) {
        if (skillLevelUpSkillSetIds == null || skillLevelUpSkillSetIds.Count < 1) {
            return false;
        }
        return skillLevelUpSkillSetIds.Contains(id);
    }

    public bool IsSkillLevelUpJobId() {
        if (skillLevelupJobIds == null || skillLevelupJobIds.Count < 1) {
            return false;
        }
        return true;
    }

    public bool IsSkillLevelUpJobId(int id) {
        if (skillLevelupJobIds == null || skillLevelupJobIds.Count < 1) {
            return false;
        }
        return skillLevelupJobIds.Contains(id);
    }

    public bool IsSkillLevelUpCharId() {
        if (skillLevelupCharIds == null || skillLevelupCharIds.Count < 1) {
            return false;
        }
        return true;
    }

    public bool IsSkillLevelUpCharId(int id) {
        if (skillLevelupCharIds == null || skillLevelupCharIds.Count < 1) {
            return false;
        }
        return skillLevelupCharIds.Contains(id);
    }


    //퀘스트 변경확인
    public void CheckChageQuest(object dic) {   //Notify
        // Takes one hold on the touch-blocking panel. It is released by
        // SetActiveDontTouchPannel(false) in the success or failure callback of UpdateQuestListRoutin.
        SetActiveDontTouchPannel(true);
        // Marks the list as stale so ShowQuestListRoutine waits until the refetch below applies
        // new data.
        _isInitList = false;
        StartCoroutine(UpdateQuestListRoutin(false));
    }

    /// <summary>
    /// Lets a caller yield until the home-path fetch finishes and the list is applied; it returns
    /// only after _isInitList turns true.
    /// </summary>
    public IEnumerator UpdateQuestInfosFromServer() {
        _isInitList = false;
        yield return StartCoroutine(UpdateQuestListRoutin(true));
        while (!_isInitList) {
            yield return null;
        }
    }
    /// <summary>
    /// Fetches the quest list from the server. isSendHome only picks the "caller" value, "home" or
    /// "other". The success callback sets _isInitList and releases the one panel hold taken by the
    /// notify path. On the notify path the failure callback also sets _isInitList and releases that
    /// hold; on the home path it does nothing, so _isInitList stays false.
    /// </summary>
    private IEnumerator UpdateQuestListRoutin(bool isSendHome) {
        // The server only sees which path asked; both paths parse the same QuestList reply.
        string caller = isSendHome ? "home" : "other";
        ReqObject reqObject = ReqObject.Create(REQ_CMDS.getQuestList).AddParam("caller", caller);
        using (PacketHandler hd = PacketHandler.Request(reqObject, (recv) => {
            var answer2_ = recv.GetData(RES_CMDS.QuestList);//퀘스트리스트 받음
            UpdateQuestListByDic(answer2_);
            _isInitList = true;
            SetActiveDontTouchPannel(false);
        }, (recv) => {
            if (!isSendHome) {
                _isInitList = true;
                SetActiveDontTouchPannel(false);
            }
        }, true, true)) {
            // Keeps the coroutine alive until the request completes so callers yielding on it
            // resume after the callbacks ran.
            while (!hd.isDone) { yield return null; }
        }
    }

    /// <summary>
    /// Replaces the whole quest dictionary with the server's list. Before replacing, each quest
    /// that already existed is compared with its new copy so newly cleared objectives are recorded
    /// on the new object; quests absent before get no cleared indices. After the swap the guide
    /// lists and home NPC actors are rebuilt.
    /// </summary>
    public void UpdateQuestListByDic(IDictionary dic) {
        Debug.LogWarning(dic.Values.Count);
        //알림과 관련된 퀘스트 클리어 정보 체크....
        NetDictionary<int, LDHandler.QuestInfo> newList = new NetDictionary<int, LDHandler.QuestInfo>();
        newList.UpdateValues(dic);
        foreach (var info in newList.Values) {
            if (LDHandler.Inst.m_PlayUser.Quests.ContainsKey(info.questId)) {
                CheckCompleteNewObjective(LDHandler.Inst.m_PlayUser.Quests[info.questId], info);
            }
        }
        // Quests not in the reply are dropped here; the comparison above must run before this
        // clear, while old values are still present.
        LDHandler.Inst.m_PlayUser.Quests.Clear();
        foreach (var info in newList.Values) {
            LDHandler.Inst.m_PlayUser.Quests.Add(info.questId, info);
        }
        UpdateNotiLists();
        // Home UI is refreshed only while the home scene logic exists.
        if (HomeLogic.mThis != null) {
            HomeLogic.mThis.InitQuestActor();
            HomeLogic.mThis.SetQuestIconHomeButtons();
        }
    }

    /// <summary>
    /// Records in clearObjectIndexs the objective slots that crossed their target in this update.
    /// Example: old 3/5 and new 5/5 adds the slot; old 5/5 is skipped as already done; old 3/5 and
    /// new 3/5 is skipped as unchanged.
    /// </summary>
    private void CheckCompleteNewObjective(LDHandler.QuestInfo oldInfo_, LDHandler.QuestInfo newInfo_) {
        for (int i = 0; i < oldInfo_.objectInfos.Count; i++) {
            if (newInfo_.objectInfos.Count != oldInfo_.objectInfos.Count) {
                Debug.LogWarning("object count error!");
            }
            var oldInfo = oldInfo_.objectInfos[i];
            var newInfo = newInfo_.objectInfos[i];
            if (oldInfo.currentValue >= oldInfo.targetValue) { continue; }
            if (oldInfo.currentValue == newInfo.currentValue) { continue; }
            if (newInfo.currentValue >= newInfo.targetValue) {
                if (newInfo_.clearObjectIndexs == null) { newInfo_.clearObjectIndexs = new List<int>(); }
                newInfo_.clearObjectIndexs.Add(i);
            }
        }
        // Ascending order makes ShowTutorialStory play the lowest cleared slot first.
        if (newInfo_.clearObjectIndexs != null) { newInfo_.clearObjectIndexs.Sort(); }

    }

    //던전 , 재료 , 레시피
    public void UpdateNotiLists() {
        // All guide lists and the NPC map are cleared first so repeated calls do not accumulate
        // duplicates.
        InitQuestGuideLists();
        foreach (var info in LDHandler.Inst.m_PlayUser.Quests.Values) {
            if (info.status == (long)QuestState.ongoing) {
                CheckQuestObjectType(info);
            }

            // Every quest, whatever its status, is listed under its NPC name; only ongoing quests
            // feed the guide lists above.
            Quest data = info.questData;
            string npcStr = data.npc;
            if (!npcQuestListDic.ContainsKey(npcStr)) {
                npcQuestListDic.Add(npcStr, new List<int>());
            }
            npcQuestListDic[npcStr].Add(info.questId);
        }
    }

    private void InitQuestGuideLists() {
        dungeonIdList.Clear();
        recipeIdList.Clear();
        promotionCharIds.Clear();
        promotionJobIds.Clear();
        mosterCharId.Clear();
        strengthenEquipIdList.Clear();
        skillLevelupCharIds.Clear();
        skillLevelupJobIds.Clear();
        skillLevelUpSkillSetIds.Clear();
        npcQuestListDic.Clear();
        dungeonDescDic.Clear();
    }

    private void CheckQuestObjectType(LDHandler.QuestInfo info) {
        // Quest data holds three objective slots; each is examined separately.
        for (int i = 0; i < 3; i++) {
            CheckQuestObejctByIndex(info, info.questData, i);
        }
    }

    private void CheckQuestObejctByIndex(LDHandler.QuestInfo info, Quest questData, int index) {
        string[] paramStrArray = null;
        var type = questData.GetObjectTypeByIndex(index);
        // Empty slots and slots already cleared contribute nothing, not even their linked dungeon.
        if (type == QuestObjectiveType.none) { return; }    //안함
        if (info.objectInfos[index].isClearQuest) { return; }   //끝
        string paramStr = questData.GetParamStrByIndex(index);
        int dungeonId = questData.GetLinkDungeonIdByIndex(index);
        switch (type) {
            case QuestObjectiveType.jobpromote:
                // Job promotion expects exactly two comma-separated ids; a missing or malformed
                // parameter logs a warning and returns before the dungeon registration at the end.
                if (string.IsNullOrEmpty(paramStr)) { Debug.LogWarning(questData.questName + " : qustData param is null!"); return; }
                paramStrArray = paramStr.Split(',');
                if (paramStrArray.Length != 2) { Debug.LogWarning(questData.questName + " : qustData param count error!"); return; }
                promotionCharIds.Add(int.Parse(paramStrArray[0]));
                promotionJobIds.Add(int.Parse(paramStrArray[1]));
                break;
            // Dungeon-linked objectives become QuestDescDungeon entries keyed by the linked
            // dungeon id; killcharacter, materialget and recipeget also store the parsed parameter
            // id, with an empty parameter giving 0.
            case QuestObjectiveType.dungeonclear:
                QuestDescDungeon dungeon = new QuestDescDungeon(info, index);
                if (!dungeonDescDic.ContainsKey(dungeonId)) { dungeonDescDic.Add(dungeonId, new List<QuestDescDungeon>()); }
                dungeonDescDic[dungeonId].Add(dungeon);
                break;
            case QuestObjectiveType.killcharacter:
                QuestDescDungeon dungeon2 = new QuestDescDungeon(info, index);
                dungeon2.charId = string.IsNullOrEmpty(paramStr) ? 0 : int.Parse(paramStr);
                if (!dungeonDescDic.ContainsKey(dungeonId)) { dungeonDescDic.Add(dungeonId, new List<QuestDescDungeon>()); }
                dungeonDescDic[dungeonId].Add(dungeon2);
                break;
            case QuestObjectiveType.makerecipe:
                // An empty parameter gives 0, and 0 is not added, so only real recipe ids are
                // listed; a non-numeric parameter makes int.Parse throw.
                var recipeId = string.IsNullOrEmpty(paramStr) ? 0 : int.Parse(paramStr);
                if (recipeId != 0) { recipeIdList.Add(recipeId); }
                break;
            case QuestObjectiveType.strengthenequip:
                var equipId = string.IsNullOrEmpty(paramStr) ? 0 : int.Parse(paramStr);
                if (equipId != 0) { strengthenEquipIdList.Add(equipId); }
                break;
            case QuestObjectiveType.materialget:
                QuestDescDungeon dungeon4 = new QuestDescDungeon(info, index);
                int materialid = string.IsNullOrEmpty(paramStr) ? 0 : int.Parse(paramStr);
                dungeon4.materialId = materialid;
                if (!dungeonDescDic.ContainsKey(dungeonId)) { dungeonDescDic.Add(dungeonId, new List<QuestDescDungeon>()); }
                dungeonDescDic[dungeonId].Add(dungeon4);
                break;
            case QuestObjectiveType.recipeget:
                QuestDescDungeon dungeon3 = new QuestDescDungeon(info, index);
                int recipeid = string.IsNullOrEmpty(paramStr) ? 0 : int.Parse(paramStr);
                dungeon3.recipeId = recipeid;
                if (!dungeonDescDic.ContainsKey(dungeonId)) { dungeonDescDic.Add(dungeonId, new List<QuestDescDungeon>()); }
                dungeonDescDic[dungeonId].Add(dungeon3);
                break;
            case QuestObjectiveType.skilllevel:
                if (string.IsNullOrEmpty(paramStr)) { Debug.LogWarning(questData.questName + " : qustData param is null!"); return; }
                paramStrArray = paramStr.Split(',');
                if (paramStrArray.Length != 3) { Debug.LogWarning(questData.questName + " : qustData param count error!"); return; }
                skillLevelupCharIds.Add(int.Parse(paramStrArray[0]));
                skillLevelupJobIds.Add(int.Parse(paramStrArray[1]));
                skillLevelUpSkillSetIds.Add(int.Parse(paramStrArray[2]));
                break;
        }

        // Any objective type with a linked dungeon registers it once, so IsContainDungeonId covers
        // all kinds, not only dungeon clears.
        if (dungeonId != 0) {
            if (!dungeonIdList.Contains(dungeonId)) { dungeonIdList.Add(dungeonId); }
        }
    }

    //퀘스트 아이콘캐릭터 배치
    public void InitHomeNpcActor(GameObject parentObject) {
        // Every cached actor is hidden first; only NPCs that still have quests are shown again
        // below.
        foreach (var prefab in questNpcActorPrefabDic.Values) {
            prefab.gameObject.SetActive(false);
        }

        foreach (var npcName in npcQuestListDic.Keys) {
            if (!questNpcActorPrefabDic.ContainsKey(npcName)) {
                // 생성
                var obj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.QuestActorPrefab);
                QuestCharActorPrefab prefab = obj.GetComponent<QuestCharActorPrefab>();
                parentObject.AddChild(prefab.gameObject);
                prefab.SetData(npcName);
                questNpcActorPrefabDic.Add(npcName, prefab);
            } else {
                // 캐시 사용
                QuestCharActorPrefab prefab = questNpcActorPrefabDic[npcName];
                prefab.UpdateIcon();
                prefab.gameObject.SetActive(true);
            }
        }
    }


    //이펙트들...
    public void ShowChangeStateQuestById(int id, float delayTime = 0) {
        _isFirstQuest = true;
        _rewardQuestId = 0;
        _changeStateCheckById = id;
        ShowQuestList(delayTime, true);
    }
    public void ShowQuestAllList(float delayTime = 0) {
        _isFirstQuest = true;
        _rewardQuestId = 0;
        _endUIInitCB = null;
        ShowQuestList(delayTime);
    }
    /// <summary>
    /// endUIInitCB runs inside ShowQuestListRoutine after the list is ready; presentation waits
    /// until it sets isUIIniting to true.
    /// </summary>
    public void ShowQuestChangedList(float delayTime = 0, System.Action endUIInitCB = null) {
        _isFirstQuest = true;
        _rewardQuestId = 0;
        _endUIInitCB = endUIInitCB;
        ShowQuestList(delayTime);
    }

    private void ShowQuestList(float delayTime = 0, bool isCheckChangeStateQuestById = false) {
        
        _isCheckChangeStateQuestByID = isCheckChangeStateQuestById;
        StartCoroutine(ShowQuestListRoutine(delayTime));
    }
    /// <summary>
    /// Holds the touch panel while waiting for the delay, fresh quest data and any UI init
    /// callback, then releases it before choosing a quest. Example with a callback: isUIIniting is
    /// set true, reset to false, the callback runs, and the wait continues until outside code sets
    /// it true.
    /// </summary>
    private IEnumerator ShowQuestListRoutine(float delayTime = 0) {
        SetActiveDontTouchPannel(true);
        if (delayTime != 0) { yield return new WaitForSeconds(delayTime); }
        while (!_isInitList) { yield return null; }
        isUIIniting = true;
        if (_endUIInitCB != null) {
            isUIIniting = false;
            _endUIInitCB();
            _endUIInitCB = null;
        }
        while (!isUIIniting) { yield return null; }
        SetActiveDontTouchPannel(false);

        //여기에서 스토리퀘스트인지 아닌지 판단함
        _targetId = CheckNewQuestId();
        // A zero id means nothing to present and the chain ends here.
        if (_targetId != 0) {   //이펙트
            if (_isFirstQuest) {
                // Adds a second hold so touches stay blocked during the one-second letter effect;
                // the delayed call releases it after starting the story.
                SetActiveDontTouchPannel(true);
                var effect = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.QuestLetter01);
                FindForegoundCanvas(CanvasType.PopupUI);
                canvas_.AddChild(effect);
                effect.transform.SetAsLastSibling();
                _isFirstQuest = false;
                Sounds.Play(Strings.Sound.se_ui_fanfare1);
				LeanTween.delayedCall(1f, () => {
					Destroy(effect);
					ShowTutorialStory(_targetId, true);
					SetActiveDontTouchPannel(false);
				});
            } else {
                ShowTutorialStory(_targetId, true);
            }
        }
    }

	//퀘스트완료 - 스토리
	private void ShowTutorialStory(int targetId, bool isMoveSceneCallCB) {
        var questInfo = LDHandler.Inst.m_PlayUser.Quests[targetId];
        var questData = questInfo.questData;
        bool isEndClearObjectIndexs = true;
        int finishStoryId = 0;
        switch ((QuestState)questInfo.status) {
            case QuestState.start:
                finishStoryId = questData.startDialogue;
                break;
            case QuestState.ongoing:
                if (questInfo.clearObjectIndexs != null && questInfo.clearObjectIndexs.Count > 0) {
                    finishStoryId = _questObjectStoryId;
                    // Removing the slot here is what moves FindNextQuestList on to the next
                    // cleared objective on the following pass.
                    questInfo.clearObjectIndexs.RemoveAt(0);
                    if (questInfo.clearObjectIndexs.Count > 0) { isEndClearObjectIndexs = false; }
                }
                break;
            case QuestState.complete:
                finishStoryId = questData.clearDialogue;
                break;
        }
        TutorialStory.ShowTutorialStory(SceneLogicInfo.current, finishStoryId, false, null, () => {
            if (isEndClearObjectIndexs) {
                // ShowQuestList matches the popup's close callback type, so closing the popup
                // restarts presentation; claiming a reward goes through ReciveQuestReward.
                ShowQuestInfoPopup(targetId, isMoveSceneCallCB, ShowQuestList, ReciveQuestReward);
            } else {
                ShowQuestList();
            }
        });
	}

    /// <summary>
    /// Builds the candidate list: the single requested id, or all quest ids sorted ascending so
    /// lower ids are presented first.
    /// </summary>
    private int CheckNewQuestId() {
        if (_isCheckChangeStateQuestByID) {
            _tempKeys = new List<int>() { _changeStateCheckById };
        } else {
            _tempKeys = LDHandler.Inst.m_PlayUser.Quests.Keys.ToList();
            _tempKeys.Sort();//소트필요 시작할때 완료할때 이펙트 나오게
        }

        int newQuestId = FindNextQuestList();
        return newQuestId;
    }

    #region 퀘스트 이펙트연결
    /// <summary>
    /// Returns the first candidate worth presenting, or 0. Outside the home scene a start-state
    /// quest counts only as a follow-up of the just-rewarded _targetId. Not-received and received
    /// quests are skipped; ongoing or complete quests with newly cleared slots are returned, noting
    /// the dialogue of the first slot; remaining ongoing quests are skipped. Anything else, such as
    /// a complete quest or a start quest at home, is returned.
    /// </summary>
    public int FindNextQuestList() {
        for (int i = 0; i < _tempKeys.Count; i++){
            var info = LDHandler.Inst.m_PlayUser.Quests[_tempKeys[i]];
            QuestState state = (QuestState)info.status;

            #region 수락  /  일반일때 수락할때만 나옴 , 다음퀘스트가 있어도 나옴 , 홈에서 스토리파일 플레이 하는중에 추가되는건 제외됨
            //수락
            if (SceneLogicInfo.current != HomeLogic.mThis && state == QuestState.start) {
                // nextQuest is a comma-separated id list. Example: "205,206" with candidate 206
                // returns 206; a candidate not listed is skipped.
                if (_rewardQuestId != 0 && Datatable.Inst.dtQuest.ContainsKey(_targetId) && !string.IsNullOrEmpty(Datatable.Inst.dtQuest[_targetId].nextQuest)) {
                    
                    string[] idstrs = Datatable.Inst.dtQuest[_targetId].nextQuest.Split(',');
                    List<int> idList = new List<int>();
                    foreach (var item in idstrs) {
                        idList.Add(int.Parse(item));
                    }
                    if (idList.Contains(info.questId)) {
                        return info.questId;
                    }
                }
                continue;
            }
            #endregion

            #region 홈에서만 필터링
            //홈에서만..
            if (state == QuestState.notreceive || state == QuestState.receive) {
                continue;
            } else if (state == QuestState.ongoing || state == QuestState.complete) {
                if (info.clearObjectIndexs != null && info.clearObjectIndexs.Count > 0) {
                    Debug.LogWarning(info.questData.questName);
                    int index = info.clearObjectIndexs[0];
                    int id = info.questData.GetObjectDialogIdByIndex(index);
                    _questObjectStoryId = id;
                    return info.questId;
                }
            }

            if (state == QuestState.ongoing) {
                continue;
            }
            #endregion

            // Reached by complete quests without pending slots, start quests in the home scene,
            // and any state not handled above.
            return _tempKeys[i];
        }
        return 0;
    }
    #endregion

    //팝업이펙트연결
    public void ReciveQuestReward(int id, System.Action<float, bool> endCB) {
        int finishStoryId = Datatable.Inst.dtQuest[id].rewardDialogue;
        if (infoPopup != null) {
            infoPopup.gameObject.SetActive(false);
            infoPopup = null;
        }
        TutorialStory.ShowTutorialStory(SceneLogicInfo.current, finishStoryId, false, null, () => {
            StartCoroutine(ReciveQuestRewardRoutine(id, endCB));
        });
    }

    private IEnumerator ReciveQuestRewardRoutine(int id, System.Action<float, bool> endCB) {
        _isRecivingReward = true;
        ReqObject reqObject = ReqObject.Create(REQ_CMDS.receiveQuestReward).AddParam("questId", id);
        using (PacketHandler hd = PacketHandler.Request(reqObject, (recv) => {
			var answer2_ = recv.GetData(RES_CMDS.QuestReward);
            // The rewarded quest's entry is read before UpdateQuestListByDic below rebuilds
            // Quests. Closing the reward popup clears _isRecivingReward, which the routine waits
            // on.
            ShowRewarPopup(LDHandler.Inst.m_PlayUser.Quests[id], answer2_, () => { _isRecivingReward = false; });

			answer2_ = recv.GetData(RES_CMDS.User);
			LDHandler.Inst.UpdateUser(answer2_);

			answer2_ = recv.GetData(RES_CMDS.QuestList);
            if (answer2_ != null) { UpdateQuestListByDic(answer2_); }
		}, (recv) => {
		}, true, true)) {
            while (!hd.isDone) { yield return null; }
        }
        // Waits for the player to close the reward popup before refreshing and looking for further
        // quests.
        while (_isRecivingReward) { yield return null; }
        if (listPopup != null) {
            listPopup.UpdateUI();
        }
        _isCheckChangeStateQuestByID = false;
        // Switches to scanning all quests and marks this id as just rewarded so follow-up quests
        // in start state are accepted.
        _rewardQuestId = id;
        if (CheckNewQuestId() != 0) {
            ShowQuestList();
        } else if (endCB != null) {
            // When nothing follows, the caller's callback ends the flow with 0 and false.
            endCB(0f, false);
        }
    }

    #region 퀘스트 팝업관련
    //퀘스트 리워드 팝업
    public RewardPopupScroll ShowRewarPopup(LDHandler.QuestInfo info, IDictionary rewardDic, System.Action closeCB) {
        // Returns null without showing anything when no popup canvas is found. The popup is
        // created and parented once, then reused with new data.
        FindForegoundCanvas(CanvasType.PopupUI);
        if (canvas_ == null) { return null; }
        if (rewardPopup == null) {
            rewardPopup = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.RewardPopup).GetComponent<RewardPopupScroll>();
            canvas_.AddChild(rewardPopup);
        }
        rewardPopup.SetData(AchievementObjects.CheckRewardDic(rewardDic), Datatable.Inst.dtUIText.GetML(TextConst.DUNGEON_RESULT_DETAIL_QUEST), SceneLogicInfo.current, info.questData.questName, closeCB);
        rewardPopup.transform.SetAsLastSibling();
        return rewardPopup;
    }

    //퀘스트 정보 팝업
    public QuestInfoPopup ShowQuestInfoPopup(int id, bool isSceneMoveCallCB, System.Action<float, bool> closeCB = null, System.Action<int, System.Action<float, bool>> reciveCB = null) {
        FindForegoundCanvas(CanvasType.PopupUI);
        if (canvas_ == null) { return null; }
        // Created once and reparented on every call without keeping world position, so it stays
        // under the current popup canvas.
        if (infoPopup == null) {
            infoPopup = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.QuestInfoPopup).GetComponent<QuestInfoPopup>();
        }
        infoPopup.SetData(LDHandler.Inst.m_PlayUser.Quests[id], isSceneMoveCallCB, closeCB, reciveCB);
        infoPopup.transform.SetParent(canvas_.transform, false);
        infoPopup.transform.SetAsLastSibling();
        return infoPopup;
    }

    //퀘스트 리스트 팝업
    public QuestListPopup ShowQuestListPopup(string npcName) {
        FindForegoundCanvas(CanvasType.PopupUI);
        if (canvas_ == null) { return null; }

        // When the NPC's list should not show, the cached reference is dropped and null returned;
        // the existing popup object is left as it is.
        bool isShow = QuestListPopup.GetIsShowPopup(npcName);
        if (isShow) {
            if (listPopup == null) {
                listPopup = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.QuestListPopup).GetComponent<QuestListPopup>();
            }
            listPopup.InitUI();
            listPopup.transform.SetParent(canvas_.transform, false);
            listPopup.transform.SetAsLastSibling();
            listPopup.gameObject.SetActive(true);
            return listPopup;
        } else {
            listPopup = null;
            return null;
        }
    }
    #endregion

    /// <summary>
    /// 퀘스트 아이셕(느낌표물음표 스타스)의 이미지상태관리
    /// </summary>
    /// <param name="isActive"> 활성화 여부</param>
    /// <param name="iconParentObject"> 부모 오브젝트</param>
    /// <param name="iconObejct"> 오브젝트 (현재)</param>
    /// <param name="isMark"> 탭(?) ture/ 퀘스트 수락하기(!)</param>
    public static GameObject SetQuestIconActive(bool isActive, GameObject iconParentObject, GameObject iconObejct, bool isMark = true) {
        // Returns the icon object the caller should keep: created on first activation, reused
        // otherwise, and null only when deactivating with no icon. isMark matters only on
        // creation; an existing icon is reused whatever kind it is.
        if (isActive) {
            if (iconObejct == null) {
                if (isMark) {
                    iconObejct = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.QuestIconMark);
                } else {
                    iconObejct = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.QuestIconIng);
                }
                iconParentObject.AddChild(iconObejct);
            } else {
				iconObejct.SetActive(true);
			}
            return iconObejct;
        } else {
            if (iconObejct != null) {
                iconObejct.SetActive(false);
                return iconObejct;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Counts one pickup for every objective entry of this dungeon that tracks this material.
    /// Counts change only locally and are not capped at targetCount; the next UpdateNotiLists
    /// rebuilds them from server values.
    /// </summary>
    public void CheckGetMaterial(int dungeonId, int materialId) {
        if (!dungeonDescDic.ContainsKey(dungeonId) || dungeonDescDic[dungeonId] == null) { return; }
        foreach (var dungeon in dungeonDescDic[dungeonId]) {
            if (dungeon.materialId == materialId) {
                dungeon.currentCount++;
                dungeon.UpdateDungeonInfoPrefab();
            }
        }
    }

    /// <summary>
    /// Same local counting as CheckGetMaterial, matched on recipe id.
    /// </summary>
    public void CheckGetRecipe(int dungeonId, int recipeId) {
        if (!dungeonDescDic.ContainsKey(dungeonId) || dungeonDescDic[dungeonId] == null) { return; }
        foreach (var dungeon in dungeonDescDic[dungeonId]) {
            if (dungeon.recipeId == recipeId) {
                dungeon.currentCount++;
                dungeon.UpdateDungeonInfoPrefab();
            }
        }
    }
    //딜레이안된상황에 클릭차단
    private void SetActiveDontTouchPannel(bool isActive) {
        // Each true call adds a hold and each false call removes one. Example: two shows then one
        // hide keeps the panel up; the second hide lowers the count to 0 and hides it.
        if (isActive) {
            _dontTouchPannelCount++;
            if (_dontTouchBackPannel == null) {
                _dontTouchBackPannel = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.QuestDontTouchPannel);
                FindForegoundCanvas(CanvasType.PopupUI);
                canvas_.AddChild(_dontTouchBackPannel);
            }
            _dontTouchBackPannel.SetActive(true);
        } else {
            _dontTouchPannelCount--;
            // With a panel present the count is clamped back to 0, so extra releases do not make
            // later holds end early.
            if (_dontTouchPannelCount <= 0) { 
                if(_dontTouchBackPannel != null) {
                    _dontTouchBackPannel.SetActive(false);
                    _dontTouchPannelCount = 0;
                }
            }
        }
    }
}

/// <summary>
/// Snapshot of one dungeon-linked quest objective at the time the guide lists were built. The
/// constructor copies quest id, counts, linked dungeon and description for one slot; charId,
/// recipeId and materialId are filled by CheckQuestObejctByIndex depending on the objective type.
/// The parameterless constructor leaves every field at its default.
/// </summary>
public class QuestDescDungeon {
    public int dungeonId;
    public int questInfoId;
    public string descStr;
    public int currentCount;
    public int targetCount;
    public QuestDungeonInfoPrefab questDungeonInfoPrefab;


    public int charId;
    public int recipeId;
    public int materialId;
    public QuestDescDungeon(LDHandler.QuestInfo info, int index) {
        var obj = info.objectInfos[index];
        var data = info.questData;
        questInfoId = info.questId;
        currentCount = obj.currentValue;
        targetCount = obj.targetValue;
        dungeonId = data.GetLinkDungeonIdByIndex(index);
        descStr = data.GetDescStrByIndex(index);
    }
    public QuestDescDungeon() {
    }
    /// <summary>
    /// Pushes the current counts to the bound UI prefab, if one was assigned; without one the
    /// update stays in this object only.
    /// </summary>
    public void UpdateDungeonInfoPrefab() {
        if (questDungeonInfoPrefab != null) {
            questDungeonInfoPrefab.SetData(this);
        }
    }
}
