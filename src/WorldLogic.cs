/*
 * Runs the world map scene. On start it attaches the world map, puts the leader character on the
 * player marker, and loads the area and difficulty of the last dungeon, opening friend choice if
 * the player came back from a dungeon. Entering a dungeon first fetches an optional friend's full
 * user data, then requests entry and hands the response to BoardManager. The chapter buttons cycle
 * the area id between areaMin and areaMax with wraparound. A time-sand sweep runs a looping
 * animation and a server request in parallel; the response totals gold and exp, updates the user,
 * detects account and job level-ups and fills TimeSandRewardPopup, whose activation, or the
 * failure flag, lets the animation end and fade out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;




using static LDHandler;
using AL;

public class WorldLogic : SceneLogic<WorldLogic>
{
    [SerializeField]
    private GameObject worldMapContainerObj = null;
	[SerializeField]
	private GameObject worldMapObj = null;
	[SerializeField]
	private SceneTitle sceneTitle = null;

	WorldMap worldMap = null;
	/// <summary>
	/// Set to this instance in Awake.
	/// </summary>
	public static WorldLogic Inst;

	[SerializeField]
	private GameObject chapterPrevObj;
	[SerializeField]
	private GameObject chapterNextObj;
	/// <summary>
	/// Looked up from the serialized button objects in Awake.
	/// </summary>
	Button chapterPrev;
	Button chapterNext;

    [SerializeField]
    private GameObject actorCamera;

    public CharacterInfo mainCharacter;
	public SpineActor m_PlayerActor;

    public GameObject dungeon1_1TutorialPanel;
    public GameObject dungeon1_2TutorialPanel;
    public GameObject dungeonInfoTutorialPanel;
    public GameObject friendChoiceTutorialPanel;
    public GameObject homeTutorialPanel;

    public RewardInfoTextPopup rewardInfoTextPopup = null;
    public TimeSandRewardPopup timeSandRewardPopup = null;

    /// <summary>
    /// Looping sweep animation, driven by its "end" bool parameter.
    /// </summary>
    public Animator timeSandAnimationLoof = null;
    public Image fadeOutWhiteImage = null;

    /// <summary>
    /// Turned off by TimeSandRewardPopup after its two-second delay.
    /// </summary>
    public Image nonClickPanel = null;

    bool bButtonClick = false;

    /// <summary>
    /// Set by a failed sweep request and reset at the start of each sweep; it lets the animation
    /// wait end without the popup.
    /// </summary>
    bool _timeSandFailed = false;

    /// <summary>
    /// Totals filled by CheckGoldExp, reset for each sweep response.
    /// </summary>
    private int _rewardGold;
    private int _rewardExp;

    protected override void Start()
	{
		base.Start();

		sceneTitle.SetTitleImage(SceneName.worldmap, this);

		User user = LDHandler.Inst.m_PlayUser;

        // The back callback recalls cached characters and destroys the player actor.
        sceneTitle.backCB = new Action(BackCB);

        StartPlay();

        TutorialManager.inst.NextSetpTutorial();
    }

    private void BackCB()
    {
        Singleton<CharacterCache>.Instance.ReCallCacheCharacters();

        UnityEngine.Object.Destroy(m_PlayerActor);
    }

    void onGlobalInitialized()
	{
		Debug.Log(Logger.Write("onGlobalInitialized"));
		// Unsubscribes itself, so the handler runs once per subscription.
		Global.Inst.evtGlobalInitialized -= onGlobalInitialized;
		Debug.Log("onGlobalInitialized() state " + Global.Inst.loadState);
	}

	protected override void Awake()
	{
		base.Awake();

		// Assigned in Awake, so it is already set when other components run Start.
		Inst = this;


		chapterPrev = chapterPrevObj.GetComponent<Button>();
		chapterNext = chapterNextObj.GetComponent<Button>();
    }

	private void StartPlay()
	{
		User user = LDHandler.Inst.m_PlayUser;
        worldMapObj.transform.SetParent(worldMapContainerObj.transform, false);
        worldMap = worldMapObj.GetComponent<WorldMap>();
		worldMap.OnDungeonButtonClick = OnDungeonButtonClick;
		
		// An id missing from the dungeon table is replaced first, because the lookups below index
		// the table with it.
		if (false == Datatable.Inst.dtDungeon.ContainsKey(GameDataManager.inst.m_LastDungeonId))
		{
			GameDataManager.inst.SetLastDungeon();
		}

		// The marker is active while the actor is created and attached, and is turned off again
		// after the HP check.
		worldMap.playerMarker.SetActive(true);

        // With no leader, no actor is created and the HP lookup is skipped.
        mainCharacter = user.Units.FindLeaderCharacter();

        if (mainCharacter != null)
        {
            m_PlayerActor = Singleton<CharacterCache>.Instance.CreateSpineActor<SpineActor>(user, mainCharacter);
            m_PlayerActor.zPositionUpdate = false;
            worldMap.playerMarker.AddChild(m_PlayerActor.gameObject);
            m_PlayerActor.PlayAni(mainCharacter.FindAniClipName(Strings.AniType.idle));
        }

        // 월드맵 메인 캐릭터에 HP 바가 보일 시
        Transform HpTr = m_PlayerActor != null ? FindChildByName(m_PlayerActor.transform, "HP") : null;
        if (HpTr != null)
        {
            HpTr.gameObject.layer = 0;
            HpTr.gameObject.SetActive(false);
        }

        worldMap.playerMarker.SetActive(false);		

		// Area and difficulty come from the last dungeon's record and drive LoadArea and the
		// chapter buttons.
		GameDataManager.inst.m_AreaID = Datatable.Inst.dtDungeon[GameDataManager.inst.m_LastDungeonId].area;
        GameDataManager.inst.m_DifficultyLevel = Datatable.Inst.dtDungeon[GameDataManager.inst.m_LastDungeonId].level;

        worldMap.LoadArea(GameDataManager.inst.m_AreaID, GameDataManager.inst.m_DifficultyLevel);

        // A non-zero id of the dungeon the player left opens friend choice once; it is reset to 0
        // right after.
        if (0 != GameDataManager.inst.m_MoveFromDungoenId)
        {
            worldMap.ShowFriendChoicePopup(GameDataManager.inst.m_MoveFromDungoenId);
            GameDataManager.inst.m_MoveFromDungoenId = 0;
        }
    }

    public void OnDungeonButtonClick(long friendId, int dungeonId)
    {
        Debug.LogWarning("friendId : " + friendId);
        Debug.LogWarning("dungeonId : " + dungeonId);
        StartCoroutine(OnDungeonButtonClickRoutine(friendId, dungeonId));
    }

    /// <summary>
    /// friendId 0 skips the partner request and goes straight to dungeon entry.
    /// </summary>
    IEnumerator OnDungeonButtonClickRoutine(long friendId, int dungeonId)
    {
        // Cleared first so a skipped or failed partner request leaves no earlier friend in place.
        LDHandler.Inst.m_FriendPlayer = null;

        if (0 != friendId)
        {

            var obj = ReqObject.Create(REQ_CMDS.getDungeonPartner)
                .AddParam("uidFriend", friendId);

            using (PacketHandler handler = PacketHandler.Request(obj,
                (recv) =>
                {
                    IDictionary dic = recv.GetData(RES_CMDS.User);
                    // A fresh User gets its fields from the response, then each collection is
                    // filled from its own response section.
                    LDHandler.Inst.m_FriendPlayer = new User();

                    Util.GetFields(LDHandler.Inst.m_FriendPlayer, dic);
                    User playUser = LDHandler.Inst.m_FriendPlayer;

                    dic = recv.GetData(RES_CMDS.Units);
                    playUser.Units.UpdateValues(dic, playUser.UpdateCB_Unit);
                    dic = recv.GetData(RES_CMDS.ActiveSkills);
                    playUser.ActiveSkills.UpdateValues(dic);
                    dic = recv.GetData(RES_CMDS.PassiveSkills);
                    playUser.PassiveSkills.UpdateValues(dic);
                    dic = recv.GetData(RES_CMDS.Characters);
                    playUser.Characters.UpdateValues(dic, playUser.UpdateCB_Character);
                    dic = recv.GetData(RES_CMDS.Jobs);
                    playUser.JobBag.UpdateValues(dic);
                    dic = recv.GetData(RES_CMDS.Skins);
                    playUser.Skins.UpdateValues(dic);
                    dic = recv.GetData(RES_CMDS.EquipmentsSet);
                    playUser.EquipmentsSet.UpdateValues(dic);

                    // 친구ID 갱신
                    dic = recv.GetData(RES_CMDS.FriendInfo);
                    foreach (var key in dic.Keys)
                    { LDHandler.Inst.m_PlayUser.Friends.UpdateValue(key, dic[key]); }
                },
                (error) => {
                    Debug.LogError(error);
                })
                )
            {
                // The coroutine waits for the request inside the using block, so the handler is
                // disposed only after it finishes.
                while (!handler.isDone)
                {
                    yield return null;
                }
            }
		}

		// Entry is requested even when the partner request failed, since the error callback only
		// logs.
		OnDungeonButtonClick(dungeonId);
	}

	public void OnDungeonButtonClick(int dungeonId)
    {
        StartCoroutine(OnDugeonButtonClickRoutine(dungeonId));
	}

    IEnumerator OnDugeonButtonClickRoutine(int dungeonId)
    {
        Debug.Log("dungeon " + dungeonId);

        User EditUser = LDHandler.Inst.m_PlayUser;

        var obj = ReqObject.Create(REQ_CMDS.entryDungeon)
            .AddParam("uidUser", EditUser.uidUser)
            .AddParam("dungeonId", dungeonId);

        using (PacketHandler handler = PacketHandler.Request(obj,
             (recv) =>
             {
                // The entry response updates the user and any use items, and then the whole
                // response goes to BoardManager.
                IDictionary dic = recv.GetData(RES_CMDS.User);
                LDHandler.Inst.UpdateUser(dic);

                dic = recv.GetData(RES_CMDS.UseItems);
                if (dic != null)
                    LDHandler.Inst.m_PlayUser.UseItems.UpdateValues(dic);
                 
                BoardManager.inst.SetEnterDungeon(dungeonId, recv, BoardManager.DungeonEntryType.Normal);
            },
             (error) => {
                 Debug.LogError(error);
             }
             )
         )
        {
            while (!handler.isDone)
            {
                yield return null;
            }
        }
    }

    public void OnPreChapterButtonClick()
    {
        // Wraps around: with areaMin 1 and areaMax 5, previous from 1 goes to 5. Difficulty is
        // kept.
        if (GameDataManager.inst.m_AreaID > GameDataManager.inst.areaMin)
        {
            GameDataManager.inst.m_AreaID--;
        }
        else
        {
            GameDataManager.inst.m_AreaID = GameDataManager.inst.areaMax;
        }

        worldMap.LoadArea(GameDataManager.inst.m_AreaID, GameDataManager.inst.m_DifficultyLevel);
    }

    public void OnNextChpaterButtonClick()
    {
        // With areaMax 5, next from 5 goes back to areaMin.
        if (GameDataManager.inst.m_AreaID < GameDataManager.inst.areaMax)
        {
            GameDataManager.inst.m_AreaID++;
        }
        else
        {
            GameDataManager.inst.m_AreaID = GameDataManager.inst.areaMin;
        }

        worldMap.LoadArea(GameDataManager.inst.m_AreaID, GameDataManager.inst.m_DifficultyLevel);
    }

    /// <summary>
    /// Pre-order depth-first search that can match the target itself; returns the first match, or
    /// null.
    /// </summary>
    public Transform FindChildByName(Transform target, String name)
    {
        if (target.name == name)
            return target;

        for (int i = 0; i < target.childCount; i++)
        {
            Transform result = FindChildByName(target.GetChild(i), name);
            if (result != null)
                return result;
        }

        return null;
    }


    #region PlayTimeSand
    /// <summary>
    /// The animation and the request start together; the animation later waits for the popup or a
    /// failure.
    /// </summary>
    public void PlayTimeSand(int dungeonId, bool isOneTime)
    {
        ShowTimeSandAnimation();

        PlayTimeSandCoroutine(dungeonId ,isOneTime);
    }

    Coroutine PlayTimeSandCoroutine(int dungeonId, bool isOneTime)
    {
        return StartCoroutine(PlayTimeSandRoutine(dungeonId, isOneTime));
    }

    IEnumerator PlayTimeSandRoutine(int dungeonId, bool isOneTime)
    {
        Debug.LogWarning("PlayTimeSandRoutine start");
        // The same isOneTime choice also selects what UseTimeSandCount deducts.
        string useType = isOneTime ? "single" : "bundle";
        var obj = ReqObject.Create(REQ_CMDS.useSweepingItem)
            .AddParam("dungeonId", dungeonId)
            .AddParam("useType", useType);
        using (PacketHandler handler = PacketHandler.Request(obj, 
            (recv) =>
            {
                Debug.LogWarning("PlayTimeSandRoutine end");

		        IDictionary dic = recv.GetData(RES_CMDS.SweepingDungeon);
                // "basicReward" becomes the normal list and "bonusRewards" the bonus list; the
                // variable is reused for the second.
                IDictionary basicReward = (IDictionary)dic["basicReward"];
                List<RewardObject> rewardDicNormal = AchievementObjects.CheckRewardDic(basicReward);
                basicReward = (IDictionary)dic["bonusRewards"];
                List<RewardObject> rewardDicAdd = AchievementObjects.CheckRewardDic(basicReward);

                // Totals reset so each response counts only its own rewards.
                _rewardGold = 0;
                _rewardExp = 0;
                // Besides summing, CheckGoldExp removes gold and exp entries from both lists. The
                // popup shows them as numbers, and the scroll views get only the other rewards.
                CheckGoldExp(rewardDicNormal);
                CheckGoldExp(rewardDicAdd);

                //유저 정보 업데이트
                IDictionary userDic = recv.GetData(RES_CMDS.User);

                // Compared before UpdateUser overwrites the local level; after it, the comparison
                // would find no change.
                bool isLevelUp = Convert.ToInt32(userDic["level"]) != LDHandler.Inst.m_PlayUser.Level;
                LDHandler.Inst.UpdateUser(userDic);

                //jobInfo 레벨업 확인
                dic = (IDictionary)dic["jobInfo"];

                // Job levels from before and after the sweep, keyed by job id.
                IDictionary oldDic = (IDictionary)dic["old"];
                IDictionary newDic = (IDictionary)dic["new"];
                LDHandler.Inst.UseTimeSandCount(isOneTime);
                worldMap.UpdateAtelierQuickLink();
                //뷰 업데이트
                timeSandRewardPopup.SetData(dungeonId, rewardDicNormal, rewardDicAdd, isLevelUp, CheckUnitLevelUp(oldDic, newDic), _rewardExp, _rewardGold);

            },
            (error) => {
                // Without this flag the animation wait would never end, because the popup is not
                // shown on failure.
                Debug.LogError(error);
                _timeSandFailed = true;
            },
            true, false
            )
        )
        {
            while (!handler.isDone)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Collects first and removes afterwards, so the indexed loop never skips an entry. [gold 100,
    /// item, exp 50, gold 20] yields gold 120, exp 50 and the list [item].
    /// </summary>
    void CheckGoldExp(List<RewardObject> rewards)
    {
        List<RewardObject> tempRewards = new List<RewardObject>();

        for (int i = 0; i < rewards.Count; i++)
        {
            RewardObject reward = rewards[i];

            if (reward.type == RewardType.exp)
            {
                _rewardExp += reward.count;
                tempRewards.Add(reward);
            }
            else if (reward.type == RewardType.gold)
            {
                _rewardGold += reward.count;
                tempRewards.Add(reward);
            }
        }

        foreach (RewardObject reward in tempRewards)
        {
            rewards.Remove(reward);
        }
    }

    /// <summary>
    /// Returns the current party's units whose job level differs between old and new. The break
    /// adds at most one unit per job, and ids of 0 or below are skipped.
    /// </summary>
    int[] CheckUnitLevelUp(IDictionary oldDic, IDictionary newDic)
    {
        User playUser = LDHandler.Inst.m_PlayUser;

        List<int> unitUds = new List<int>();

        List<int> tempUnits = playUser.partyList[playUser.usingPartyIndex];

        // The new job data is stored first, whatever the level comparison finds.
        foreach (object key in newDic.Keys)
        {
            int jobID = Convert.ToInt32(key);
            playUser.JobBag.UpdateValue(jobID, newDic[key]);
        }

        foreach (object key in oldDic.Keys)
        {
            int jobId = Convert.ToInt32(key);
            int oldLevel = Convert.ToInt32(((IDictionary)oldDic[key])["level"]);
            // Each job key in the old data is looked up in the new data.
            int newLevel = Convert.ToInt32(((IDictionary)newDic[key])["level"]);

            foreach (int unitUd in tempUnits)
            {
                if (unitUd <= 0)
                    continue;
                else
                {
                    // Job 7 going from level 3 to 4 with party [12, 0, 15], where unit 12 has job
                    // 7, gives [12].
                    if (playUser.Units[unitUd].CharacterInformation.MyJob.id == jobId && oldLevel != newLevel)
                    {
                        unitUds.Add(unitUd);
                        break;
                    }
                }
            }
        }
        return unitUds.ToArray();
    }

    Coroutine ShowTimeSandAnimation()
    {
        // The back button stays off until the fade ends, and the failure flag is cleared for this
        // run.
        isUseBackButton = false;
        _timeSandFailed = false;
        return StartCoroutine(ShowTimeSandAnimationRoutine());
    }

    IEnumerator ShowTimeSandAnimationRoutine()
    {
        // "end" false keeps the loop playing for at least the following 1.3 seconds.
        timeSandAnimationLoof.SetBool("end", false);
        timeSandAnimationLoof.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.3f);

        // The loop animation holds at least 1.3 seconds and then until the server response has
        // activated the reward popup. If the request fails, the popup never appears and this wait
        // ends on the failure instead.
        yield return StartCoroutine(TimeSandAnimationWaitEnd());
        // Plays the end state for one second, then hides the loop and shows the white overlay.
        timeSandAnimationLoof.SetBool("end", true);
        yield return new WaitForSeconds(1f);
        timeSandAnimationLoof.gameObject.SetActive(false);
        fadeOutWhiteImage.gameObject.SetActive(true);

        // Fades the overlay to 0 over 0.5 seconds; on completion it hides it, restores alpha 0.8
        // for the next run and turns the back button on again.
        LeanTween.alpha(fadeOutWhiteImage.rectTransform, 0f, 0.5f).setOnComplete(()=> {
            fadeOutWhiteImage.gameObject.SetActive(false);
            fadeOutWhiteImage.color = new Color(1f, 1f, 1f, 0.8f);
            isUseBackButton = true;
        });
    }

    IEnumerator TimeSandAnimationWaitEnd()
    {
        // SetData activates the popup, so isActiveAndEnabled turns true once the response has been
        // handled.
        while (!WorldLogic.mThis.timeSandRewardPopup.isActiveAndEnabled && !_timeSandFailed)
        {
            yield return null;
        }
    }

    #endregion
}
