/*
 * Shows the player's friend list in a scroll view, sorts it by last login or by level, and sends
 * gift, gift-to-all and remove-friend requests to the server. Each request runs as a coroutine
 * that polls its PacketHandler every frame. The success callback writes the server's friend list
 * into the shared LDHandler user data and refreshes this view. _friendDic holds the shared friend
 * dictionary and _keys the display order; each row index maps through _keys into _friendDic. Every
 * rebuild clears _isSendOkList, each new cell records whether it can still receive a gift, and the
 * all-gift button is set from those entries.
 */
using static LDHandler;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// <para>커뮤니티 리스트 오브젝트</para>
/// </summary>
public class CommunityListObject : MonoBehaviour
{
    /// <summary>
    /// Its count and cell-creation delegates are assigned in ScrollViewInit, and reload rebuilds
    /// the rows from them.
    /// </summary>
    [Header("ScrollView")]
    [SerializeField]
    private ScrollView scrollView = null;

    /// <summary>
    /// Shows the current friend count over GameSetting.Inst.FriendCountMax, e.g. 12 friends with a
    /// maximum of 30 gives "12/30".
    /// </summary>
    [Header("Friend Count Text")]
    [SerializeField]
    private Text friendCountText = null;

    /// <summary>
    /// Set only when the friend list loads, from the value of _isDescDateSort at that moment.
    /// </summary>
    [Header("Filter")]
    [SerializeField]
    private Text dateSortText = null;
    /// <summary>
    /// This and levelSortSelectImage are always toggled as a pair from _isDateSort, so only one of
    /// them is active.
    /// </summary>
    [SerializeField]
    private Image dateSortSelectImage = null;
    [SerializeField]
    private Image levelSortSelectImage = null;
    [SerializeField]
    private Image dateSortUpArrowImage = null;
    /// <summary>
    /// For each sort mode the up arrow is shown for ascending order and the down arrow for
    /// descending order.
    /// </summary>
    [SerializeField]
    private Image dateSortDownArrowImage = null;
    [SerializeField]
    private Image levelSortUpArrowImage = null;
    [SerializeField]
    private Image levelSortDownArrowImage = null;

    /// <summary>
    /// Its colour and click listener are replaced by SetAllGiftButton after every rebuild or single
    /// gift.
    /// </summary>
    [Header("AllGift Button")]
    [SerializeField]
    private Button allGiftButton = null;

    /// <summary>
    /// <para>타겟 cell</para>
    /// </summary>
    CommunityCellPrefab _targetCell = null;

    /// <summary>
    /// <para>친구 딕셔너리</para>
    /// </summary>
    Dictionary<long, Friend> _friendDic = null;

    /// <summary>
    /// <para>친구 리스트</para>
    /// </summary>
    List<long> _keys = null;

    /// <summary>
    /// <para>날짜 정렬인지</para>
    /// </summary>
    bool _isDateSort = true;

    /// <summary>
    /// <para>날짜 내림차순인지</para>
    /// </summary>
    bool _isDescDateSort = true;

    /// <summary>
    /// <para>레벨 내림차순인지</para>
    /// </summary>
    bool _isDescLevelSort = true;

    /// <summary>
    /// <para>보낼 수 있는 친구 리스트</para>
    /// <para>key : friend id</para>
    /// <para>state : is send ok</para>
    /// </summary>
    private Dictionary<long, bool> _isSendOkList = new Dictionary<long, bool>();

    /// <summary>
    /// <para>인에이블 설정</para>
    /// </summary>
    private void OnEnable()
    {
        // Runs on every activation, including each switch back to the list tab by
        // CommunityLogic.TouchMenuButton, so the friend list is fetched again each time.
        GetFriendList();
    }

    /// <summary>
    /// <para>스타트</para>
    /// </summary>
    void Start()
    {
        // Start runs once, after the first OnEnable has already started the fetch.
        LoadingManager.inst.ShowSoftLoading();
    }

    #region Touch Events

    /// <summary>
    /// <para>날짜 정렬 버튼</para>
    /// </summary>
    public void TouchDateSortButton()
    {
        //이미 날자버튼이냐
        if (!_isDateSort)
            _isDateSort = true;
        else
            _isDescDateSort = !_isDescDateSort;

        // The first press after a level sort only switches the mode and keeps the previous date
        // direction; a press while already in date mode flips it. E.g. date mode descending,
        // press: _isDescDateSort becomes false, the up arrow shows and the down arrow hides.
        dateSortUpArrowImage.gameObject.SetActive(!_isDescDateSort);
        dateSortDownArrowImage.gameObject.SetActive(_isDescDateSort);
        // Only one select image stays active, following the mode just chosen.
        dateSortSelectImage.gameObject.SetActive(_isDateSort);
        levelSortSelectImage.gameObject.SetActive(!_isDateSort);

        // Sorting also rebuilds the scroll view, so every press recreates the cells.
        SortList();
    }

    /// <summary>
    /// <para>레벨 정렬 버튼</para>
    /// </summary>
    public void TouchLevelSortButton()
    {
        //이미 날자버튼이냐
        if (_isDateSort)
            _isDateSort = false;
        else
            _isDescLevelSort = !_isDescLevelSort;

        // Mirrors TouchDateSortButton for level; the date arrows are left as they were.
        levelSortUpArrowImage.gameObject.SetActive(!_isDescLevelSort);
        levelSortDownArrowImage.gameObject.SetActive(_isDescLevelSort);
        dateSortSelectImage.gameObject.SetActive(_isDateSort);
        levelSortSelectImage.gameObject.SetActive(!_isDateSort);

        SortList();
    }

    /// <summary>
    /// <para>리스트 정렬</para>
    /// </summary>
    private void SortList()
    {
        // List.Sort reorders only _keys in place; _friendDic is untouched. The comparers read the
        // direction flags when they are called, so the current flag values decide the order.
        if (_isDateSort)
            _keys.Sort((long x, long y) => { return DateComparer(x, y); });
        else
            _keys.Sort((long x, long y) => { return LevelComparer(x, y); });

        // Rebuild after sorting so that row index i shows _friendDic[_keys[i]] in the new order.
        ReloadAndInitUI();
    }

    /// <summary>
    /// <para>날짜 정렬</para>
    /// </summary>
    private int DateComparer(long id1, long id2)
    {
        // Both keys come from _keys, which is built from _friendDic's own keys, so the lookups
        // find entries as long as the two are refreshed together.
        long x = _friendDic[id1].lastLogin;
        long y = _friendDic[id2].lastLogin;

        // With _isDescDateSort true a larger lastLogin compares as smaller (-1), so the latest
        // login comes first; with it false the result is inverted. Equal values return 0, and
        // List.Sort is not stable, so ties may change places between sorts.
        if (x > y)
        {
            if (_isDescDateSort)
                return -1;
            else
                return 1;
        }
        else if (x < y)
        {
            if (_isDescDateSort)
                return 1;
            else
                return -1;
        }
        else
            return 0;
    }

    /// <summary>
    /// <para>레벨 정렬</para>
    /// </summary>
    private int LevelComparer(long id1, long id2)
    {
        // Same scheme as DateComparer but on level and _isDescLevelSort. E.g. levels 10 and 7 with
        // descending order: x > y returns -1, so the level 10 friend comes first.
        int x = _friendDic[id1].level;
        int y = _friendDic[id2].level;

        if (x > y)
        {
            if (_isDescLevelSort)
                return -1;
            else
                return 1;
        }
        else if (x < y)
        {
            if (_isDescLevelSort)
                return 1;
            else
                return -1;
        }
        else
            return 0;
    }
    #endregion

    /// <summary>
    /// <para>스크롤 뷰 초기화</para>
    /// </summary>
    private void ScrollViewInit()
    {
        // Reads _friendDic.Count when the scroll view asks; _keys is built from the same
        // dictionary, so the count equals the number of valid indexes into _keys.
        scrollView.countOfCellDelegate = () => _friendDic.Count;

        scrollView.makeCellDelegate =
            (RectTransform contentsRectTransform, GameObject cellPreb, int index) =>
            {
                // Each cell is created from the CommunityCellPrefab path through ObjectFactory,
                // not from the cellPreb argument.
                GameObject go = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.CommunityCellPrefab);
                // Configures the cell in list state with this row's Friend, no request data and
                // the scene logic, and passes the gift, visit, PVP and delete callbacks.
                go.GetComponent<CommunityCellPrefab>().SetData(CommunityCellPrefab.CommunityCellState.list, _friendDic[_keys[index]], null, MonoSingle<CommunityLogic>.mThis, GiftButtonCB, VisitButtonCB, PVPButtonCB, DeleteButtonCB, false);
                contentsRectTransform.AddChild(go);
                // Dictionary.Add throws on a duplicate key, which is why _isSendOkList is cleared
                // before each reload.
                _isSendOkList.Add(_keys[index], go.GetComponent<CommunityCellPrefab>().isSendOK);

                return go;
            };
    }

    #region CallBacks

    /// <summary>
    /// <para>선물 버튼 콜백</para>
    /// </summary>
    public void GiftButtonCB(object id, CommunityCellPrefab cell)
    {
        // Kept so that GiftRoutine's success handler can disable the gift button on the cell that
        // was tapped.
        _targetCell = cell;

        // The id arrives as an object and goes through ToString before parsing, e.g. a boxed 1234L
        // becomes "1234" and then 1234.
        if (cell.isSendOK)
            DoGift(long.Parse(id.ToString()));
        else
            AlertManager.inst.ShowAlertView(TextConst.COMMUNITY_POPUP_ALL_ALREADYDONE_TITLE, TextConst.COMMUNITY_BALLOON_LIMIT_GIFT, new TextConst[] { TextConst.COMMON_POPUP_CONFIRM });
    }

    /// <summary>
    /// <para>친구 방문</para>
    /// </summary>
    public void VisitButtonCB(object id, CommunityCellPrefab cell)
    {
        // Only logs the id.
        Debug.LogWarning("id : " + id.ToString());
    }

    /// <summary>
    /// <para>친구 pvp</para>
    /// </summary>
    public void PVPButtonCB(object id, CommunityCellPrefab cell)
    {
        // Only logs the id.
        Debug.LogWarning("id : " + id.ToString());
    }

    /// <summary>
    /// <para>삭제 콜백</para>
    /// </summary>
    public void DeleteButtonCB(object id, CommunityCellPrefab cell)
    {
        // Asks for confirmation with the friend's nickname filled into the localized text. The
        // lookup uses Convert.ToInt64 on the id, and the callback given to the alert calls
        // DoDelete with the same id.
        AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.COMMUNITY_POPUP_REMOVE_TITLE),
                                        string.Format(Datatable.Inst.dtUIText.GetML(TextConst.COMMUNITY_POPUP_REMOVE_TEXT), _friendDic[System.Convert.ToInt64(id)].nickname),
                                        new string[] { Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM), Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL) },
                                        false,
                                        (view, btn) => { DoDelete(long.Parse(id.ToString())); }
                                       );

        // Logged when the dialog opens, before any choice is made.
        Debug.LogWarning("id : " + id.ToString());
    }
    #endregion

    #region Request

    /// <summary>
    /// <para>친구 목록 요청</para>
    /// </summary>
    private Coroutine GetFriendList()
    {
        // The coroutine belongs to this MonoBehaviour, and Unity stops it if the object is
        // deactivated, e.g. by switching tabs mid-request.
        return StartCoroutine(GetFriendListRoutine());
    }

    /// <summary>
    /// <para>친구 목록 요청 루틴</para>
    /// </summary>
    private IEnumerator GetFriendListRoutine()
    {
        // The user is captured once; its uidUser identifies whose friend list is requested.
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

        Debug.LogWarning("GetFriendList Send...Start");
        // This request sets a timeout of 30000 through SetTimeOut; the single gift and delete
        // requests set none.
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.getFriendList)
                                       .AddParam("uidUser", EditUser.uidUser)
                                       .SetTimeOut(30000);

        // The success lambda does all state and UI work and the failure lambda only logs. The
        // handler is disposed when the using block ends after polling.
        using (var hander = PacketHandler.Request(ReqAccout,
                                                  (RecvData recv) =>
                                                  {
                                                      Debug.LogWarning("GetFriendList complete...");

                                                      //받아온 친구 목록 파싱
                                                      var recvFriendList = recv.GetData(RES_CMDS.FriendList);
                                                      // Merges the server's list into the shared Friends
                                                      // collection held by the play user.
                                                      EditUser.Friends.UpdateValues(recvFriendList);

                                                      // _friendDic refers to the shared dictionary itself,
                                                      // while _keys is a snapshot of its keys taken now.
                                                      _friendDic = LDHandler.Inst.m_PlayUser.Friends;
                                                      _keys = _friendDic.Keys.ToList();

                                                      //라벨
                                                      dateSortSelectImage.gameObject.SetActive(_isDateSort);
                                                      // Shows the marker for whichever mode was active
                                                      // before this load.
                                                      levelSortSelectImage.gameObject.SetActive(!_isDateSort);

                                                      // Uses _isDescDateSort before the reset below, so
                                                      // the label reflects the direction in effect before
                                                      // this load.
                                                      dateSortText.text = _isDescDateSort == true ?
                                                                          Datatable.Inst.dtUIText.GetML(TextConst.COMMUNITY_FILTER_LOGIN_DESCEND) :
                                                                          Datatable.Inst.dtUIText.GetML(TextConst.COMMUNITY_FILTER_LOGIN_ASCEND);

                                                      // Same "count/max" format as after a delete, e.g.
                                                      // "12/30".
                                                      friendCountText.text = string.Format("{0}/{1}", _keys.Count, GameSetting.Inst.FriendCountMax);

                                                      //스크롤뷰 초기화
                                                      ScrollViewInit();

                                                      //정렬
                                                      _isDateSort = true;
                                                      // Both flags are forced true so the call below
                                                      // starts from a known state.
                                                      _isDescDateSort = true;

                                                      // Because _isDateSort is true, TouchDateSortButton
                                                      // flips _isDescDateSort to false. The first sort
                                                      // after loading therefore runs ascending (a larger
                                                      // lastLogin compares as 1), the up arrow shows, and
                                                      // the list is sorted and rebuilt.
                                                      TouchDateSortButton();

                                                      return;
                                                  },
                                                  (object obj) =>
                                                  {
                                                      Debug.LogError(obj);
                                                      return;
                                                  },
                                                  true,
                                                  true))
        {
            // Waits one frame per check until the request finishes; the success flag only chooses
            // which log line is written.
            while (!hander.isDone)
            {
                yield return null;
            }

            if (hander.isSucess)
            {
                Debug.LogWarning("sucess");
            }
            else
            {
                Debug.LogWarning("fail");
            }

        }
    }

    /// <summary>
    /// <para>선물 보내기</para>
    /// </summary>
    Coroutine DoGift(long friendID)
    {
        // Starts the gift request on this object; it is called only when the tapped cell's
        // isSendOK is true.
        return StartCoroutine(GiftRoutine(friendID));
    }

    /// <summary>
    /// <para>선물 보내기 루틴</para>
    /// </summary>
    /// <param name="friendId">상대편 user id</param>
    IEnumerator GiftRoutine(long friendId)
    {
        // Sends the sender's uidUser and the receiver's uidFriend.
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

        Debug.LogWarning("Friend Gift Send...Start");
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.sendFriendGift)
                                       .AddParam("uidUser", EditUser.uidUser)
                                       .AddParam("uidFriend", friendId);

        using (var hander = PacketHandler.Request(ReqAccout,
                                          (RecvData recv) =>
                                          {
                                              Debug.LogWarning("Friend Gift complete...");

                                              //받아온 친구 목록 파싱
                                              var recvFriendList = recv.GetData(RES_CMDS.FriendList);
                                              // Updates the shared Friends collection without
                                              // reassigning _keys or sorting, so the row order and
                                              // cells stay as they are.
                                              LDHandler.Inst.m_PlayUser.Friends.UpdateValues(recvFriendList);

                                              //user 업데이트
                                              var recvUser = recv.GetData(RES_CMDS.User);

                                              // The user record is updated only when the response
                                              // includes one.
                                              if (recvUser != null)
                                                  LDHandler.Inst.UpdateUser(recvUser);

                                              // Disables the button on the last cell passed to
                                              // GiftButtonCB.
                                              if (_targetCell != null)
                                                  _targetCell.SetGiftButtonEnable(false);

                                              // Marking the entry false lets SetAllGiftButton see
                                              // it. E.g. if this friend was the only true entry,
                                              // the all-gift button switches to the "already done"
                                              // handler.
                                              if (_isSendOkList.ContainsKey(friendId))
                                                  _isSendOkList[friendId] = false;

                                              SetAllGiftButton();

                                              return;
                                          },
                                          (object obj) =>
                                          {
                                              Debug.LogError(obj);
                                              return;
                                          },
                                          true,
                                          true))
        {
            while (!hander.isDone)
            {
                yield return null;
            }

            if (hander.isSucess)
            {
                Debug.LogWarning("sucess");
            }
            else
            {
                Debug.LogWarning("fail");
            }

        }
    }

    #region All

    /// <summary>
    /// <para>선물 전체 보내기 버튼 터치</para>
    /// </summary>
    public void TouchAllGiftButton()
    {
        // Bound only while at least one entry in _isSendOkList is true.
        DoAllGift();
    }

    /// <summary>
    /// <para>선물 전체 보내기</para>
    /// </summary>
    Coroutine DoAllGift()
    {
        return StartCoroutine(AllGiftRoutine());
    }

    /// <summary>
    /// <para>선물 전체 보내기</para>
    /// </summary>
    IEnumerator AllGiftRoutine()
    {
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

        Debug.LogWarning("All Friend Gift Send...Start");
        // Sends no uid parameters and uses the same 30000 timeout as the list request.
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.sendFriendGiftAll).SetTimeOut(30000);

        using (var hander = PacketHandler.Request(ReqAccout,
                                          (RecvData recv) =>
                                          {
                                              Debug.LogWarning("All Friend Gift complete...");

                                              //받아온 친구 목록 파싱
                                              var recvFriendList = recv.GetData(RES_CMDS.FriendList);
                                              // Unlike a single gift, this refreshes _friendDic
                                              // and _keys and then re-sorts, so every cell is
                                              // recreated with fresh gift state.
                                              LDHandler.Inst.m_PlayUser.Friends.UpdateValues(recvFriendList);
                                              _friendDic = LDHandler.Inst.m_PlayUser.Friends;
                                              _keys = _friendDic.Keys.ToList();

                                              //user 업데이트
                                              var recvUser = recv.GetData(RES_CMDS.User);

                                              if (recvUser != null)
                                                  LDHandler.Inst.UpdateUser(recvUser);

                                              // Cleared here, then cleared again in
                                              // ReloadAndInitUI; the rebuilt cells refill it as
                                              // they are created.
                                              _isSendOkList.Clear();

                                              // Keeps the current sort mode and direction.
                                              SortList();

                                              return;
                                          },
                                          (object obj) =>
                                          {
                                              Debug.LogError(obj);
                                              return;
                                          },
                                          true,
                                          true))
        {
            while (!hander.isDone)
            {
                yield return null;
            }

            if (hander.isSucess)
            {
                Debug.LogWarning("sucess");
            }
            else
            {
                Debug.LogWarning("fail");
            }

        }
    }
    #endregion

    #region 삭제
    /// <summary>
    /// <para>친구 삭제 요청</para>
    /// </summary>
    Coroutine DoDelete(long id)
    {
        // Called from the confirmation alert set up in DeleteButtonCB.
        return StartCoroutine(DeleteRoutine(id));
    }

    /// <summary>
    /// <para>친구 삭제 요청 루틴</para>
    /// </summary>
    IEnumerator DeleteRoutine(long id)
    {
        // Sends the player's uidUser and the friend's uidFriend.
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

        Debug.LogWarning("breakFriend Send...Start");
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.breakFriend)
                                       .AddParam("uidUser", EditUser.uidUser)
                                       .AddParam("uidFriend", id);

        using (var hander = PacketHandler.Request(ReqAccout,
                                          (RecvData recv) =>
                                          {
                                              Debug.LogWarning("breakFriend complete...");

                                              //받아온 친구 목록 파싱
                                              var recvFriendList = recv.GetData(RES_CMDS.FriendList);
                                              // _keys is rebuilt so that the removed friend is no
                                              // longer indexed by any row.
                                              LDHandler.Inst.m_PlayUser.Friends.UpdateValues(recvFriendList);
                                              _keys = LDHandler.Inst.m_PlayUser.Friends.Keys.ToList();
                                              _friendDic = LDHandler.Inst.m_PlayUser.Friends;

                                              // Refreshes the "count/max" text after the removal.
                                              friendCountText.text = string.Format("{0}/{1}", _keys.Count, GameSetting.Inst.FriendCountMax);

                                              // Re-sorting with the current mode also rebuilds the
                                              // scroll view.
                                              SortList();

                                              return;
                                          },
                                          (object obj) =>
                                          {
                                              Debug.LogError(obj);
                                              return;
                                          },
                                          true,
                                          true))
        {
            while (!hander.isDone)
            {
                yield return null;
            }

            if (hander.isSucess)
            {
                Debug.LogWarning("sucess");
            }
            else
            {
                Debug.LogWarning("fail");
            }

        }
    }
    #endregion

    #endregion

    /// <summary>
    /// Rebuilds every row; the gift state entries are repopulated by makeCellDelegate as cells are
    /// created.
    /// </summary>
    private void ReloadAndInitUI()
    {
        // Must run before reload, because makeCellDelegate uses Add and would throw on keys left
        // from the previous build.
        _isSendOkList.Clear();

        // The callback given to reload sets the all-gift button from the refilled entries and then
        // runs the scene's UI animation setter.
        scrollView.reload(() =>
        {
            //선물 모두 버튼 세팅
            SetAllGiftButton();

            //UIanimation
            MonoSingle<CommunityLogic>.mThis.RunUIAnimationSetter();
        });
    }

    #region All Gift

    /// <summary>
    /// <para>전체선물 버튼 세팅</para>
    /// </summary>
    private void SetAllGiftButton()
    {
        // True if any friend can still receive a gift; an empty dictionary leaves it false.
        bool isSend = false;
        //보낼 수 있는 친구가 하나라도 있는지
        foreach (var key in _isSendOkList.Values)
            if (key)
            {
                isSend = true;
                break;
            }

        // The button stays clickable in both states; only its colour and the handler below change.
        allGiftButton.SetButtonEnableColor(isSend);

        // RemoveAllListeners clears listeners added from script, so repeated calls never stack
        // handlers; listeners set in the Inspector are not removed.
        allGiftButton.onClick.RemoveAllListeners();

        if (isSend)
            allGiftButton.onClick.AddListener(TouchAllGiftButton);
        else
            allGiftButton.onClick.AddListener(TouchAllGiftButtonNotSend);
    }

    /// <summary>
    /// <para>전체선물 될 수 없는 경우</para>
    /// </summary>
    private void TouchAllGiftButtonNotSend()
    {
        // Tells the player either that every friend already got a gift or that there are no
        // friends at all.
        if (LDHandler.Inst.m_PlayUser.Friends.Count > 0)
            AlertManager.inst.ShowAlertView(TextConst.COMMUNITY_POPUP_ALL_ALREADYDONE_TITLE, TextConst.COMMUNITY_POPUP_ALL_ALREADYDONE_TEXT, new TextConst[] { TextConst.COMMON_POPUP_CONFIRM });
        else
            AlertManager.inst.ShowAlertView(TextConst.COMMUNITY_POPUP_ALL_NOFRIEND_TITLE, TextConst.COMMUNITY_POPUP_ALL_NOFRIEND_TEXT, new TextConst[] { TextConst.COMMON_POPUP_CONFIRM });
    }
    #endregion
}
