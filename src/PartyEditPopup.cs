/*
 * Runs the party panel that opens before a dungeon run: it shows the chosen party's members, their
 * summed dungeon passives and which party tab is active, and slides in and out along x only.
 * SetData reads the play user's parties, and each tab switch or auto-build goes through
 * StartSaveData, whose server reply refreshes the user and re-enters SetData to redraw. Start then
 * waits on IsStartOK, which checks the stored party and the inventory space before the start
 * callback gets the picked friend id and m_SelectDungeonID. Friend cells report taps through
 * TouchFriendCellCB, which keeps one selection at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;


public class PartyEditPopup : MonoBehaviour
{
    [SerializeField]
    private List<PartyEditCharThumb> partyCellList = null;
    [SerializeField]
    private Button[] partIndexButtons = null;
    [SerializeField]
    private Image[] partIndexImages = null;
    [SerializeField]
    private PartyPassiveInfoObject passiveInfoObject = null;
    [SerializeField]
    private Button m_HideButton = null;
    [SerializeField]
    private Text[] m_PartyButtonTexts = null;


    /// <summary>
    /// Index into the party lists that the panel shows and saves; SetData resets it from the user's
    /// usingPartyIndex.
    /// </summary>
    private int _partyIndex = 0;
    /// <summary>
    /// Id of the selected friend cell, or 0 when none is selected; it is passed to the start
    /// callback as is.
    /// </summary>
    private long _friendId = 0;

    [HideInInspector]
    public int m_SelectDungeonID = 0;

    /// <summary>
    /// Start callback taking (friend id, dungeon id); it is null when the panel was built from
    /// Start, so starting then only hides the panel.
    /// </summary>
    private Action<long, int> _cb = null;
    /// <summary>
    /// This starts as the same list object as the user's partyList; AutoPartyMake edits a copy, so
    /// the user's data changes only when the server answers.
    /// </summary>
    private List<List<int>> _tempPartyLists = null;
    /// <summary>
    /// Set by a tab press so the save reply redraws the tab highlight; nothing here sets it back to
    /// false.
    /// </summary>
    private bool isChangeIndex = false;
    private Dictionary<long, LDHandler.Friend> _friendDic = null;
    private List<long> _keys = null;
    private WorldMapFriendCellPrefab _selectCell = null;

    private RectTransform m_RectTrans;
    private Vector2 m_SavePos;
    private Color m_SelectTextColor;


    /// <summary>
    /// Stores the inspector position as the hidden spot that HideSlide returns to, so the object
    /// must be placed off screen in the scene.
    /// </summary>
    private void Awake()
    {
        m_RectTrans = transform as RectTransform;
        m_SavePos = m_RectTrans.anchoredPosition;

        // The hide button disables itself on press so repeat taps can't call HidePartyWindow again
        // while the panel slides; ShowSlide turns it back on.
        m_HideButton.onClick.AddListener(delegate ()
        {
            m_HideButton.interactable = false;
            InifiniteDungeonLogic.mThis.HidePartyWindow();
        });

        // The first party label's inspector color becomes the color of the selected tab, and
        // unselected tabs use white.
        m_SelectTextColor = m_PartyButtonTexts[0].color;

    }

    /// <summary>
    /// Slides only x to 0 over 0.3 s, keeping y; cancelling first stops a running hide tween from
    /// pulling against this one.
    /// </summary>
    public void ShowSlide()
    {
        m_HideButton.interactable = true;
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, m_RectTrans.anchoredPosition, Vector2.zero, 0.3f)
            .setEase(LeanTweenType.easeOutExpo)
            .setOnUpdate(delegate (Vector2 x)
            {
                var pos = m_RectTrans.anchoredPosition;
                pos.x = x.x;
                m_RectTrans.anchoredPosition = pos;
            }
        );
    }

    /// <summary>
    /// A time of 0 or less snaps x straight back to the saved spot with no tween; any running tween
    /// is still cancelled first.
    /// </summary>
    public void HideSlide(float time = 0.3f)
    {
        LeanTween.cancel(gameObject);
        if (time > 0f)
        {
            LeanTween.value(gameObject, m_RectTrans.anchoredPosition, m_SavePos, time)
            .setEase(LeanTweenType.easeOutExpo)
            .setOnUpdate(delegate (Vector2 x)
            {
                var pos = m_RectTrans.anchoredPosition;
                pos.x = x.x;
                m_RectTrans.anchoredPosition = pos;
            });
        }
        else
        {
            var pos = m_RectTrans.anchoredPosition;
            pos.x = m_SavePos.x;
            m_RectTrans.anchoredPosition = pos;
        }
    }

    //パーティー編集後は常に開かれる

    private void Start()
    {
        //パーティー編集から戻ってきたとき
        if (DormLogic.mThis == null)
        {
            // With no dorm scene present, the panel fills itself with a null callback.
            SetData(null);    
        }
    }

    /// <summary>
    /// Highlights the tab at the field _partyIndex; callers pass that same value. Each tab owns two
    /// labels at i*2 and i*2+1, so m_PartyButtonTexts needs twice as many entries as
    /// partIndexButtons, e.g. tab 1 uses labels 2 and 3.
    /// </summary>
    private void SettingCurrentPartyIndex(int index)
    {
        for (int i = 0; i < partIndexButtons.Length; i++)
        {
            // The selected tab hides its button and shows its image instead, so it can't be
            // pressed again.
            partIndexButtons[i].gameObject.SetActive(!(i == _partyIndex));
            partIndexImages[i].gameObject.SetActive((i == _partyIndex));

            int buttonIndex = i * 2;
            if(i == _partyIndex)
            {
                m_PartyButtonTexts[buttonIndex].color = m_SelectTextColor;
                m_PartyButtonTexts[buttonIndex + 1].color = m_SelectTextColor;
            }
            else
            {
                m_PartyButtonTexts[buttonIndex].color = Color.white;
                m_PartyButtonTexts[buttonIndex + 1].color = Color.white;
            }
        }
    }

    public void SetData(Action <long, int> cb)
    {
        var User = LDHandler.Inst.m_PlayUser;

        _tempPartyLists = User.partyList;
        _partyIndex = User.usingPartyIndex;
        _cb = cb;

        SetPartyPanel();
        SettingCurrentPartyIndex(_partyIndex);


        _friendDic = LDHandler.Inst.m_PlayUser.Friends;
        // Friend ids are listed in the dictionary's own key order.
        _keys = _friendDic.Keys.ToList();
    }

    public void TouchFriendCellCB(WorldMapFriendCellPrefab cell, bool isInit)
    {
        // Tapping the already selected friend again clears the selection, unless isInit is set,
        // which keeps it selected.
        if (_selectCell != null && _selectCell.friendId == cell.friendId && isInit == false)
        {
            //もし既にセットされているものとおなじであったらSelect消す
            _selectCell.SetSelect(false);
            _selectCell = null;
            _friendId = 0;
            return;
        }

        if (_selectCell != null)
        {
            _selectCell.SetSelect(false);
        }

        _selectCell = cell;

        _friendId = _selectCell.friendId;
        _selectCell.SetSelect(true);
        isInit = false;
    }

    public void TouchStartButton()
    {
        if (IsStartOK())
        {
            if (_cb != null) _cb(_friendId, m_SelectDungeonID);
            Hide();
        }
    }

    public void TouchEditPartyButton()
    {
        // Pushing DayDungeon onto the back-scene list lets the dorm scene return here after
        // editing.
        GameDataManager.inst.m_BackSceneList.Add("DayDungeon");
        GameSceneManager.Instance.LoadSceneLevel("Dorm");
    }

    public void TouchCloseButton()
    {
        Hide();
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    public void TouchPartyIndexButton(int index)
    {
        _partyIndex = index;
        isChangeIndex = true;
        // The tab change reaches the screen only after the server answers; on failure the panel
        // keeps its old index.
        StartSaveData(_tempPartyLists, _partyIndex);
    }

    public void TouchAutoPartyButton()
    {
        AutoPartyMake();
    }


    /// <summary>
    /// Orders units best first: higher level, then higher total equipment level, then more enabled
    /// skills, then higher unit id. For example, two level-30 units with equipment totals 12 and 10
    /// put the 12 first, and a negative result places key1 before key2.
    /// </summary>
    private int SortComparer(int key1,int key2)
    {
        var User = LDHandler.Inst.m_PlayUser;

        var tmp1 = User.Units[key1].CharacterInformation;
        var tmp2 = User.Units[key2].CharacterInformation;

        //Lv
        if(tmp1.level > tmp2.level)
        {
            return -1;
        }
        else if(tmp1.level == tmp2.level)
        {
            //装備Lv
            var tmpEquipLevel1 = tmp1.GetAllEquipLevels;
            var tmpEquipLevel2 = tmp2.GetAllEquipLevels;

            if (tmpEquipLevel1 > tmpEquipLevel2)
            {
                return -1;
            }
            else if(tmpEquipLevel1 == tmpEquipLevel2)
            {
                //スキルのレベルがでかいほう
                var skill1 = tmp1.MyJob.GetEnableSkillCount();
                var skill2 = tmp2.MyJob.GetEnableSkillCount();

                if (skill1 > skill2)
                {
                    return -1;
                }
                else if(skill1 == skill2)
                {
                    //IDがでかいほう
                    if(key1 > key2)
                    {
                        return -1;
                    }else if(key1 == key2)
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
                
            }
            else
            {
                return 1;
            }
        }
        else
        {
            return 1;
        }
    }

    private void AutoPartyMake()
    {
        var User = LDHandler.Inst.m_PlayUser;
        var tmpList = User.Units.Keys.ToList();

        // The comparer looks up each key in User.Units, so every key here comes from that same
        // dictionary.
        tmpList.Sort((x1,x2)=> 
        {
            return SortComparer(x1,x2);
        });

        // Only the top six units are kept; with fewer than six owned units the party is shorter.
        if (tmpList.Count > 6)
        {
            tmpList.RemoveRange(6, tmpList.Count - 6);
        }

        // A new outer list keeps the edit off the user's partyList until the server reply
        // refreshes it.
        _tempPartyLists = new List<List<int>>(_tempPartyLists);
        _tempPartyLists[_partyIndex] = tmpList;

        StartSaveData(_tempPartyLists, _partyIndex);
    }

    /// <summary>
    /// Checks the stored party rather than the edited copy, and shows one alert at most: empty
    /// party first, then a full box inventory, then full equipment. A member is any slot not 0 and
    /// not -1, so a party holding only a friend slot counts as empty.
    /// </summary>
    private bool IsStartOK()
    {
        var playUser = LDHandler.Inst.m_PlayUser;

        var party = playUser.partyList[playUser.usingPartyIndex];

        int count = 0;

        for (int i = 0; i < party.Count; i++)
        {
            if (party[i] != 0 && party[i] != -1)
            {
                count++;
            }
        }

        if(count <= 0)
        {
            AlertManager.inst.ShowAlertView(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.WORLDMAP_POPUP_PARTY_TITLE),
                    TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.WORLDMAP_POPUP_PARTY_TEXT),
                    new[] { TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.WORLDMAP_POPUP_PARTY_BUTTON), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM) },
                    false,
                    (view, btn) =>
                    {
                        // The callback ignores which button was pressed, so either button sends
                        // the player to the dorm with a way back here.
                        SetComeBackDayDungeon();
                        GameSceneManager.Instance.LoadSceneLevel("Dorm");
                    });

            return false;
        }

        // The box inventory counts as full once the slot count is at or below the box count, e.g.
        // 50 slots and 50 boxes.
        if (playUser.inventoryBoxSlot <= playUser.Boxes.Count)
        {
            AlertManager.inst.ShowAlertView(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.WORLDMAP_POPUP_BOX_TITLE),
                    TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.WORLDMAP_POPUP_BOX_TEXT),
                    new[] { TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.WORLDMAP_POPUP_BOX_BUTTON), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM) },
                    false,
                    (view, btn) =>
                    {
                        InventoryUI.ShowInventory(InventoryUI.SelectCategory.TresureBox);
                    });
            return false;
        }

        else if (playUser.inventoryEquipmentSlot <= playUser.Equipments.Count)
        {
            AlertManager.inst.ShowAlertView(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.WORLDMAP_POPUP_INVENTORY_TITLE),
                    TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.WORLDMAP_POPUP_INVENTORY_TEXT),
                    new[] { TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.WORLDMAP_POPUP_INVENTORY_BUTTON), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM) },
                    false,
                    (view, btn) =>
                    {
                        InventoryUI.ShowInventory(InventoryUI.SelectCategory.Equipment);
                    });
            return false;
        }

        return true;
    }

    private void SetComeBackDayDungeon()
    {
        GameDataManager.inst.m_BackSceneList.Add("DayDungeon");
    }

    #region PartySettin
    /// <summary>
    /// Slot values: above 0 is a unit id, shown with its info if the user owns it and as an empty
    /// cell if not; -1 is the friend slot; anything else is an empty cell. partyCellList needs at
    /// least as many cells as the party has slots.
    /// </summary>
    private void SetPartyPanel()
    {
        var User = LDHandler.Inst.m_PlayUser;

        int i;
        for (i = 0; i < _tempPartyLists[_partyIndex].Count; i++)
        {
            if (_tempPartyLists[_partyIndex][i] > 0)
            {
                partyCellList[i].gameObject.SetActive(true);

                if (User.Units.ContainsKey(_tempPartyLists[_partyIndex][i]))
                {
                    partyCellList[i].SetData(User.Units[_tempPartyLists[_partyIndex][i]].CharacterInformation, null, SceneLogicInfo.current);
                }
                else
                {
                    partyCellList[i].SetData(null, null, SceneLogicInfo.current);
                }
            }
            else if (_tempPartyLists[_partyIndex][i] == -1)
            {
                partyCellList[i].SetFriendCell();
            }
            else
            {
                partyCellList[i].SetData(null, null, SceneLogicInfo.current);
            }
        }

        // Six sums in the order gold bonus, gold rate, box rate, rare box rate, trap resist and
        // trap evade, which is the order passiveInfoObject reads.
        var passiveArray = new double[6];

        // Passives come from the user's stored party, not from _tempPartyLists, so they match the
        // server state.
        foreach (var unitId in User.partyList[_partyIndex])
        {
            if (unitId == -1 || unitId == 0 || !User.Units.ContainsKey(unitId))
            {
                continue;
            }

            var job = User.Units[unitId].CharacterInformation.MyJob;
            passiveArray[0] += job.GetDungeonPassiveValue(DungeonPassive.bonusgold);
            passiveArray[1] += job.GetDungeonPassiveValue(DungeonPassive.creategoldrate);
            passiveArray[2] += job.GetDungeonPassiveValue(DungeonPassive.createboxrate);
            passiveArray[3] += job.GetDungeonPassiveValue(DungeonPassive.createrareboxrate);
            passiveArray[4] += job.GetDungeonPassiveValue(DungeonPassive.trapresist);
            passiveArray[5] += job.GetDungeonPassiveValue(DungeonPassive.trapevade);
        }

        passiveInfoObject.SetData(passiveArray);
    }

    #endregion

    #region Coroutine

    private void StartSaveData(List<List<int>> partyList, int usePartyIndex)
    {
        StartCoroutine(SaveData(partyList, usePartyIndex));
    }

    /// <summary>
    /// Sends only the list at usePartyIndex, taken from _tempPartyLists, plus the index. The soft
    /// loading overlay is hidden in both the success and the fail path.
    /// </summary>
    private IEnumerator SaveData(List<List<int>> partyList, int usePartyIndex)
    {
        var EditUser = LDHandler.Inst.m_PlayUser;

        var reqObject = ReqObject.Create(REQ_CMDS.updateParty)
            .AddParam("uidUser", EditUser.uidUser)
            .AddParam("partyList", _tempPartyLists[usePartyIndex])
            .AddParam("usingPartyIndex", usePartyIndex);

        LoadingManager.inst.ShowSoftLoading();

        using (var hd = PacketHandler.Request(reqObject, recv =>
        {
            var d = recv.GetData(RES_CMDS.User);
            // Passes the returned User data and the play user to AL.Util.GetFields; the SetData
            // call below then re-reads partyList and usingPartyIndex from the user, replacing the
            // edited copy.
            AL.Util.GetFields(EditUser, d);
            if (isChangeIndex)
            {
                SetPartyPanel();
                SettingCurrentPartyIndex(_partyIndex);
            }
            SetPartyPanel();
            SetData(_cb);
            LoadingManager.inst.HideSoftLoading();
        }, failObj =>
        {
            // On failure the panel goes back to the user's stored parties and index.
            _tempPartyLists = EditUser.partyList;
            _partyIndex = EditUser.usingPartyIndex;
            Debug.LogError(failObj);
            LoadingManager.inst.HideSoftLoading();
        }))
            while (!hd.isDone)
            {
                yield return null;
            }
    }
    #endregion
}
