/*
 * Drives the achievement screen: a point-reward panel with gauge and receive button, tab buttons
 * per achievement type, and a scroll view of achievement cells. Init sets the order: InitSceneUI
 * fills _buttonNames on its first call, ListInit builds _sortedList with one id list per
 * AchievementType value, and ScrollViewInit binds delegates that read _sortedList[_index] whenever
 * the view reloads. Tabs leave out AchievementType.none, so _index is the selected tab plus one.
 * Tab touches change _index and reload the scroll view, while the panel button and cell receive
 * buttons start the server coroutines in the other part of this class.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class AchievementObjects : MonoBehaviour
{
    /// <summary>
    /// _sortedList[t] holds the ids shown for achievement type t, ordered by CompareAchievement;
    /// ListInit replaces it as a whole.
    /// </summary>
    List<List<int>> _sortedList;

    [SerializeField] UnityEngine.UI.Button reciveButton;

    [SerializeField] UnityEngine.UI.Text gaugeBarText;
    [SerializeField] UnityEngine.UI.Text rewardText;

    [SerializeField] GaugeBar currentGaugeBar;
    [SerializeField] UnityEngine.UI.Image completeGaugeBar;

    [SerializeField] UnityEngine.UI.Image rewardThumbImage;
    [SerializeField] UnityEngine.UI.Text rewardCountText;


    [SerializeField] ScrollView scrollView;
    [SerializeField] TapButtons tapButtons;
    [SerializeField] RewardPopupScroll rewardPopup;

    [SerializeField] UnityEngine.UI.Image[] newImages;
    [SerializeField] UnityEngine.GameObject clockObject;

    List<string> _buttonNames = new List<string> ();
    /// <summary>
    /// Index into _sortedList, not into the tabs; the starting 1 selects the first tab because Init
    /// passes _index - 1 to tapButtons.
    /// </summary>
    int _index = 1;

    public void Init() 
    {
        InitSceneUI ();
        ListInit ();
        ScrollViewInit ();
        // _buttonNames is filled by InitSceneUI, so InitSceneUI must run before this call or the
        // tab list would be empty.
        tapButtons.SetData (_buttonNames.ToArray (), _index - 1, TapButtonTouchCB);
        GameDataManager.inst.isNewAchievement = false;
    }
    /// <summary>
    /// Picks the point reward to show: the lowest history id not yet received. Example: ids 1, 2, 3
    /// with only 1 received gives 2. If all of 1..3 are received, the highest, 3, is taken and
    /// advanced to 4 when the datatable has an id 4.
    /// </summary>
    void InitSceneUI()
    {
        var editUser = LDHandler.Inst.m_PlayUser;
        this.rewardText.text = Datatable.Inst.dtUIText.GetML (TextConst.ACHIEVEMENT_POINT);

        var rewards = editUser.AchievementPointRewards.Keys.ToList ();
        rewards.Sort ();
        // isMax stays true until an unclaimed id has been picked; the starting 1 is always
        // replaced, here or by the isMax branch below.
        int targetId = 1;

        int targetCount = Datatable.Inst.dtAchievementPointReward.Count;
        bool isMax = true;
        for (int i = 0; i < rewards.Count; i++)
        {
            if (editUser.AchievementPointRewards.ContainsKey (rewards [i]) == false)
                continue;
            
            if (editUser.AchievementPointRewards [rewards [i]].receivedAt == 0) 
            {
                if (isMax || targetId > rewards [i])
                    targetId = rewards [i];
                isMax = false;
            } 
        }

        if (isMax) 
        {
            Debug.LogWarning (targetId);
            // With no histories at all targetId becomes 0, then 1 if the table has id 1; the
            // lookup below requires the final id to exist in dtAchievementPointReward.
            targetId = rewards.Count > 0 ? rewards [rewards.Count - 1] : 0;

            if (Datatable.Inst.dtAchievementPointReward.ContainsKey (targetId + 1))
                targetId += 1;
        }

        var reward = editUser.AchievementPointRewards.ContainsKey (targetId) ? editUser.AchievementPointRewards [targetId] : null;
        var rewardData = Datatable.Inst.dtAchievementPointReward [targetId];

        string thumbnail = rewardData.thumbnail;
        this.rewardThumbImage.gameObject.SetActive (true);
        rewardThumbImage.sprite = MonoSingle<AchievementLogic>.mThis.GetSprite (thumbnail.GetAtlasName (), thumbnail.GetSpriteName ());
        this.rewardCountText.text = rewardData.count.ToString ();

        // With a history entry, readiness comes from its completeAt; without one, achievementPoint
        // must be strictly greater than the threshold.
        bool canRecive = reward != null ? reward.completeAt != 0 : editUser.achievementPoint > rewardData.achievementPoint;
        bool reciveed = reward != null ? reward.receivedAt != 0 : false;
        reciveButton.SetButtonEnableColor (canRecive && !reciveed);
        reciveButton.interactable = canRecive && !reciveed;
        // InitSceneUI runs again after every claim, so old listeners are cleared before adding one
        // that captures this call's targetId.
        reciveButton.onClick.RemoveAllListeners ();
        reciveButton.onClick.AddListener (() =>
            {
                ArchivePointReciveReward (targetId);
                Sounds.click();
            });

        this.completeGaugeBar.gameObject.SetActive (canRecive);
        this.currentGaugeBar.gameObject.SetActive (!canRecive);

        if (canRecive)
            gaugeBarText.text = Datatable.Inst.dtUIText.GetML (TextConst.COMMON_POPUP_COMPLETE);
        else
            gaugeBarText.text = string.Format ("{0}/{1}", editUser.achievementPoint, rewardData.achievementPoint);

        if (!canRecive)
            this.currentGaugeBar.SetGauge (editUser.achievementPoint, rewardData.achievementPoint);


        // Tab names are built only once; later calls leave the existing list as is.
        if (_buttonNames.Count == 0)
        {
            var names = System.Enum.GetNames (typeof (AchievementType));
            for (int i = 0; i < names.Length; i++) 
            {
                if (names [i] == AchievementType.none.ToString ())
                    continue;
                _buttonNames.Add (Datatable.Inst.dtUIText.GetML (Strings.Prefix.achievementType + names [i].ToUpper ()));
            }

        }
    }

    public void TapButtonTouchCB(int index, bool isInit = false)
    {
        SubTutorialManager.Instance.RunTutorialRewardRecive (null);
        this._index = index + 1;
        this.clockObject.gameObject.SetActive (false);
        Debug.LogWarning ("TapButtonTouchCB");
        scrollView.reload (() => 
            { 
                MonoSingle<AchievementLogic>.mThis.RunUIAnimationSetter (); 
            }, false);
    }

    public void TouchReciveButtonCB(int id)
    {
        ArchiveReciveReward (id);
    }

    /// <summary>
    /// Rebuilds _sortedList from the play user's achievements, leaving out ids absent from
    /// dtAchievement, and adds each group's first comma-separated id when the user has no entry for
    /// it.
    /// </summary>
    void ListInit()
    {
        var editUser = LDHandler.Inst.m_PlayUser;

        _sortedList = new List<List<int>> ();

        if (_sortedList.Count == 0)
        {
            // One slot per enum name, so an achievementType value indexes its slot directly.
            for (int i = 0; i < System.Enum.GetNames (typeof (AchievementType)).Length; i++) 
            {
                _sortedList.Add (new List<int> ());
            }
        }

        var keys = editUser.Achievements.Keys.ToArray ();
        for (int i = 0; i < keys.Length; i++) 
        {
            if (Datatable.Inst.dtAchievement.ContainsKey (keys[i]) == false)
                continue;
           
            _sortedList [editUser.Achievements [keys [i]].achievementType].Add (keys [i]);
        }

        for (int i = 0, count = _buttonNames.Count; i < count; i++) 
        {
            // Badge i belongs to tab i and checks type i + 1, matching the tab offset; newImages
            // needs at least as many entries as _buttonNames.
            this.newImages [i].gameObject.SetActive (CheckEnableRecive (i + 1));
        }

        var groupKeys = Datatable.Inst.dtAchievementGroup.Keys.ToArray ();
        for (int i = 0; i < groupKeys.Length; i++) 
        {
            if (string.IsNullOrEmpty (Datatable.Inst.dtAchievementGroup [groupKeys[i]].achievementIds))
                continue;

            int fistId = int.Parse (Datatable.Inst.dtAchievementGroup [groupKeys[i]].achievementIds.Split (',')[0]);

            if (!editUser.Achievements.ContainsKey (fistId))
            {
                _sortedList [Datatable.Inst.dtAchievementGroup [groupKeys[i]].achievementType].Add (fistId);
            }
        }


        foreach (var sorted in _sortedList)
        {
            sorted.Sort ((x, y) => CompareAchievement (x, y));
        }
    }

    /// <summary>
    /// True as soon as an id of this type is complete but not yet received; ids the user has no
    /// entry for are skipped.
    /// </summary>
    bool CheckEnableRecive(int typeId)
    {
        foreach(var id in _sortedList[typeId])
        {
            if (LDHandler.Inst.m_PlayUser.Achievements.ContainsKey (id) == false)
                continue;
            
            var achievement = LDHandler.Inst.m_PlayUser.Achievements [id];
            if (achievement.completeAt != 0 && achievement.receivedAt == 0) 
                return true;
        }

        return false;
    }

    /// <summary>
    /// Unreceived ids sort before received ones, and ids sort ascending within each group. Example:
    /// 5 received and 7 unreceived puts 7 first; an id without a user entry counts as unreceived.
    /// </summary>
    int CompareAchievement(int id1, int id2)
    {
        bool id1Complate = false;
        bool id2Complate = false;

        var editUser = LDHandler.Inst.m_PlayUser;
        if (editUser.Achievements.ContainsKey (id1))
            id1Complate = editUser.Achievements [id1].receivedAt != 0;

        if (editUser.Achievements.ContainsKey (id2))
            id2Complate = editUser.Achievements [id2].receivedAt != 0;

        if(id1Complate && !id2Complate)
            return 1;

        if(!id1Complate)
        {
            if(id2Complate)
                return -1;
        }

        if (id1 > id2)
            return 1;

        if (id1 < id2)
            return -1;

        return 0;
    }

    void ScrollViewInit()
    {
        // Both delegates read _index when the view calls them, so changing _index and reloading
        // switches tabs without rebinding.
        this.scrollView.countOfCellDelegate = () => { return _sortedList[_index].Count; };
        this.scrollView.makeCellDelegate = (RectTransform contentsRectTransform, GameObject cellPreb, int index) =>
        {
            var prefab = Singleton<ObjectFactory>.Instance.CreateGameObject (Strings.Path.AchievementCellPrefab);
            prefab.GetComponent<AchievementCell> ().SetAchievemnetData (_sortedList [_index] [index], MonoSingle<AchievementLogic>.mThis, TouchReciveButtonCB);
            contentsRectTransform.AddChild (prefab);

            return prefab;
        };
    }
}
