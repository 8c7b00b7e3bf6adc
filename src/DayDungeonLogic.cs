/*
 * Drives the weekly dungeon scene. Start sums the clear counts in the static per-dungeon info to
 * show remaining entries against the weekly limit. It then builds three difficulty cards from the
 * row for DayOfWeek, locking every card when no entries remain. A card click brings its dungeon id
 * to OnGoDungeonButton, which either shows an energy alert or sends an entry request. The response
 * updates the user and hands the entry to the board manager. A coroutine refreshes the reset
 * countdown from the static reset date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AL;
using static _Datatable;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DayDungeonLogic : SceneLogic<DayDungeonLogic>
{
    /// <summary>
    /// Static, so it is shared across scene instances; Start reads only the clear counts of its
    /// values.
    /// </summary>
    public static NetDictionary<int, SimulationDungeon> m_DungeonInfo = new NetDictionary<int, SimulationDungeon>();
    public static DateTime m_ResetDate;
    /// <summary>
    /// Key into the weekly dungeon table; if no row matches, no cards are built.
    /// </summary>
    public static int DayOfWeek = 0;
#pragma warning disable 0649
    [SerializeField]
    SceneTitle sceneTitle;
    [SerializeField]
    private Text m_DayDungeonName;
    [SerializeField]
    private GridLayoutGroup m_DungeonLayoutRoot;
    [SerializeField] private Button m_EditPartyButton;
    [SerializeField]
    private DayDungeonListPopup m_DungeonListPopup;
    [SerializeField]
    private Text m_EnterContText;
    [SerializeField]
    private Image m_ImageBG;
#pragma warning restore

    #region MONOBEHAVIOUR
    protected override void Start()
    {
        base.Start();
        LDHandler.Inst.m_FriendPlayer = null;

        sceneTitle.SetTitleImage(SceneName.weeklydungeon, this);

        m_EditPartyButton.onClick.AddListener(OnClickEditPartyButton);

        var clearDungeonInfoList = m_DungeonInfo.Values.ToList();
        int clearCount = 0;
        // Only positive counts are added, so a negative entry cannot raise the remaining count;
        // for example, counts 2, 0, 1 use 3 entries.
        foreach (var data in clearDungeonInfoList)
        {
            if (data.clearCount > 0)
            {
                clearCount += data.clearCount;
            }
        }

        // This can go negative: with a limit of 5 and 6 clears, the label reads -1/5 in red.
        var remainCount = GameSetting.Inst.WeeklyDungeonLimit - clearCount;

        m_EnterContText.text = string.Format("{0}/{1}", remainCount, GameSetting.Inst.WeeklyDungeonLimit);

        if (remainCount <= 0)
        {
            m_EnterContText.color = Color.red;
        }

        if (Datatable.Inst.dtWeeklyDungeon.TryGetValue(DayOfWeek, out var weeklyDungeonData))
        {
            m_DayDungeonName.text = weeklyDungeonData.title;

            var bgSprites = Singleton<ObjectFactory>.Instance.LoadAtlas(Strings.GetResourcePath(Strings.Path.WorldBGSprite, weeklyDungeonData.sceneBG));
            m_ImageBG.sprite = bgSprites.FindSprite(weeklyDungeonData.sceneBG);
            // Each index from 1 to 3 is cast straight to the difficulty enum; Init only fills a
            // card for values that match its easy, normal or hard cases.
            for (int dungeonDifiiIdx = 1; dungeonDifiiIdx <= 3; dungeonDifiiIdx++)
            {
                var dungeonObj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIDungeon, "DayDungeonElement"));
                var dungeonScript = dungeonObj.GetOrAddComponent<DayDungeonElement>();

                var bLock = false;

                // When no entries remain, all three cards are locked, whatever their clear state.
                if (remainCount <= 0)
                {
                    bLock = true;
                }

                dungeonScript.Init(weeklyDungeonData, (DungeonDiffticult)dungeonDifiiIdx, bLock, OnGoDungeonButton);
                m_DungeonLayoutRoot.transform.AddChild(dungeonObj);
            }
        }

        StartCoroutine(UpdateTimeTextRoutine());
    }
    #endregion

    #region UPDATE_RESET_TIME
    /// <summary>
    /// Runs once a second until the object is destroyed. Whole days are counted into the hours,
    /// so a span of 1 day 3 h 5 min reads "27:05". After the reset time passes, the last
    /// text stays.
    /// </summary>
    private IEnumerator UpdateTimeTextRoutine()
    {
        while (true)
        {
            if(m_ResetDate > LDHandler.Inst.SyncUtcNow)
            {
                var spanTime = m_ResetDate - LDHandler.Inst.SyncUtcNow;
                m_DungeonListPopup.SetTimeText(string.Format("{0:00}:{1:00}", (int)spanTime.TotalHours, spanTime.Minutes));
            }

            yield return new WaitForSeconds(1.0f);
        }
    }
    #endregion
    
    #region BUTTON_EVENT
    public void OnClickEditPartyButton()
    {
        // Turning the button off blocks further taps; no code here turns it back on.
        m_EditPartyButton.interactable = false;
        m_DungeonListPopup.TouchEditPartyButton();
    }

    public void OnGoDungeonButton(int _dungeonID)
    {
        Datatable.Inst.dtDungeon.TryGetValue(_dungeonID, out var worldDungeonInfo);

        // Entry is refused when energy is below the dungeon's cost; the alert's callback opens the
        // energy shop.
        if(LDHandler.Inst.m_PlayUser.Energy < worldDungeonInfo.enterCost)
        {
            AlertManager.inst.ShowAlertView(
                Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_POPUP_ENERGY_TITLE),
                Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_POPUP_ENERGY_TEXT),
                new string[] { Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_POPUP_ENERGY_BUTTON_BUY), Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM) }, false,
                (_, __) => { ShopObject.ShowInventory(mThis, ShopType.energy); });
        }
        else
        {
            // The request runs as a coroutine, so the scene keeps updating while it waits.
            StartCoroutine(GoDungeonButtonRoutine(_dungeonID));
        }
    }

    IEnumerator GoDungeonButtonRoutine(int _dungeonID)
    {
        var EditUser = LDHandler.Inst.m_PlayUser;

        var obj = ReqObject.Create(REQ_CMDS.entryWeeklyDungeon)
            .AddParam("uidUser", EditUser.uidUser)
            .AddParam("dungeonId", _dungeonID);

        using (var handler = PacketHandler.Request(obj,
            (recv) =>
            {
                // User data is applied before the entry hand-off; item usage data is optional in
                // the response and is applied only when present.
                var data = recv.GetData(RES_CMDS.User);
                LDHandler.Inst.UpdateUser(data);

                data = recv.GetData(RES_CMDS.UseItems);
                if (data != null)
                {
                    LDHandler.Inst.m_PlayUser.UseItems.UpdateValues(data);
                }

                BoardManager.inst.SetEnterDungeon(_dungeonID, recv, BoardManager.DungeonEntryType.Weekly);
            },
            (error) =>
            {
                // The failure path only logs, so SetEnterDungeon is not called.
                Debug.LogError(error);
            }))
        {
            // Polls once per frame until the request completes; the using block then disposes the
            // handler.
            while (!handler.isDone)
            {
                yield return null;
            }
        }
    }
    #endregion
}
