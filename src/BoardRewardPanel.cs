/*
 * Plays the result screen shown after a dungeon and handles its exit menu. Show activates the
 * panel, initialises the detail view and starts a coroutine. The coroutine reads the clear
 * response for the dungeon type, records the grade for normal dungeons and finds the next dungeon.
 * It then plays the result head, the battle summary and the rewards in turn. The menu handlers
 * share one flag, so only the first button press takes effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class BoardRewardPanel : MonoSingle<BoardRewardPanel>
{
    Sprite[] m_RewardSprites = null;

    [SerializeField]
    private ResultHead m_ResultHead = null;
    [SerializeField]
    private SummaryGroup m_SummaryGroup = null;
    [SerializeField]
    private OpenRewardGroup m_RewardGroup = null;

    [SerializeField]
    public MenuSelect m_MenuSelect = null;

    [SerializeField]
    RewardDetailInfo detailInfoUI = null;

    Text detailInfoScoreText;
    Text detailInfoRewardText;
    Text detailInfoBonusRewardText;

    [HideInInspector]
	public int m_NextDungeonId = 0;

    /// <summary>
    /// The first menu button sets this flag and nothing in this class clears it, so later presses
    /// of exit, next, retry or home do nothing.
    /// </summary>
    bool bExist = false;


    public float startTime = 1f;

    protected override void Awake()
    {
        base.Awake();

        if (detailInfoUI != null)
        {
            detailInfoUI.gameObject.SetActive(false);
        }

        // The panel must sit under the RewardCanvas. If it does not, it is moved there and its
        // sizeDelta is set to zero so it matches its anchor rectangle in the new parent.
        if (transform.parent == null || transform.parent.GetComponent<RewardCanvas>() == null)
        {
            // RewardCanvas 아래로 강제로 옮김.
            RewardCanvas.mThis.transform.AddChild(transform);
            RectTransform p = this.transform as RectTransform;
            p.sizeDelta = Vector2.zero;
        }
        
    }

    public Coroutine Show(RecvData recv, BoardManager.DungeonEntryType dungeonType)
    {
		gameObject.SetActive(true);
        ApplyRewardToUserData();
        detailInfoUI.Init(recv);

        // Returning the Coroutine lets the caller yield until the head, summary and reward
        // sequence has finished.
        return StartCoroutine(RewardUIUpdate(recv, dungeonType));
        
    }

    IEnumerator RewardUIUpdate(RecvData recv, BoardManager.DungeonEntryType dungeonType)
    {
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
        System.Collections.IDictionary resultDic = null;

        // Each entry type reads its own response command. The keys dungeonId, clearType,
        // currentGrade and rewards are then read from whichever dictionary was chosen.
        if(dungeonType == BoardManager.DungeonEntryType.Weekly)
        {
            resultDic = recv.GetData(RES_CMDS.ClearWeeklyDungeon);
        }
        else if(dungeonType == BoardManager.DungeonEntryType.Tower)
        {
            resultDic = recv.GetData(RES_CMDS.ClearTowerDungeon);
        }
        else if(dungeonType == BoardManager.DungeonEntryType.Normal)
        {
            resultDic = recv.GetData(RES_CMDS.ClearDungeon);
        }

        int dungeonId = Convert.ToInt32(resultDic["dungeonId"]);

        // Only normal dungeons read dungeonGrade, and it is stored in the user's dungeon data
        // before anything is shown.
        if(dungeonType == BoardManager.DungeonEntryType.Normal)
        {
            IDictionary dungeonInfo = (IDictionary)resultDic["dungeonGrade"];
            //던젼스코어 계산
            EditUser.CurrentDungeons.UpdateValue(dungeonId, dungeonInfo);
        }

        string clearType = resultDic["clearType"].ToString();
        

        if(clearType.Equals("clear"))
        {
        }

        // OnClickNextDungeon treats a result of 0 as meaning there is no next dungeon.
        m_NextDungeonId = LDHandler.Inst.TryNextDugeon(dungeonId);

        //결과 헤드 등장
        yield return m_ResultHead.StartShow(clearType);


        //전투요약 등장
        yield return m_SummaryGroup.Show(resultDic);

        //보상 등장
        SimulationDungeon.RANK_TYPE rank = GameExtendsMethod.ToDungeonRank(resultDic["currentGrade"].ToString());
        // Each step waits for the one before it, and the rank given to the reward group comes from
        // the currentGrade string.
        yield return m_RewardGroup.Show((IDictionary)resultDic["rewards"], rank, dungeonId);
    }

    private void ApplyRewardToUserData()
    {
    }

    public void OnButtonDetialInfo()
    {
        if (detailInfoUI != null)
        {
            detailInfoUI.gameObject.SetActive(true);

        }
    }
    public void OnCloseDeatailInfo()
    {
        if (detailInfoUI != null)
        {
            detailInfoUI.gameObject.SetActive(false);

        }
    }

    public void DetailInfoScoreAdd(string text)
    {
        detailInfoScoreText.text = detailInfoScoreText.text + "\n" + text;
    }

    public void OnClickExit()
    {
        //메뉴 선택 대기상태가 아니면
        if (!bExist)
        {
            bExist = true;
            BoardLogic.mThis.ReturnToMap();
        }
    }

    public void OnClickNextDungeon()
    {
        //메뉴 선택 대기상태가 아니면
        if (!bExist)
        {
            bExist = true;
            
            // With a next dungeon, the world map popup, the last dungeon and the area all point at
            // it, with the area taken from the dungeon table. With 0, the player just returns to
            // the map.
            if (m_NextDungeonId != 0)
            {
                //월드맵 팝업을 미리 띄워준에 옮겨지게 처리.
                GameDataManager.inst.m_WorldMapPopupDungeonId = m_NextDungeonId;
                GameDataManager.inst.m_LastDungeonId = m_NextDungeonId;

                //대륙이 넘어가는 구조라면 Area도 최신으로.
                GameDataManager.inst.m_AreaID = Datatable.Inst.dtDungeon[m_NextDungeonId].area;
            }
            BoardLogic.mThis.ReturnToMap();
        }
    }

    public void OnClickRetry()
    {
        //메뉴 선택 대기상태가 아니면
        if (!bExist)
        {
            bExist = true;
            
            BoardLogic.mThis.GoReBattle();
        }
    }

    public void OnClickHome()
    {
        //메뉴 선택 대기상태가 아니면
        if (!bExist)
        {
            bExist = true;
            BoardLogic.mThis.GoToHome();
        }
    }
}
