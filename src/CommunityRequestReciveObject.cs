/*
 * Lists incoming friend requests and lets the player accept or reject each one. On enable it shows
 * soft loading, wires the scroll view's count and cell delegates, and requests the receive list.
 * The success handler copies the server data into the shared LDHandler user data, rebuilds _keys
 * and reloads the scroll view. Accept and reject first store the tapped key in _selectKey and send
 * that request's uuid. Their handlers refresh the shared friend and receive lists and reload the
 * rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using static LDHandler;
using System;

/// <summary>
/// <para>커뮤니티 요청 - 수락 오브젝트</para>
/// </summary>
public class CommunityRequestReciveObject : MonoBehaviour
{
    [Header("ScrollView")]
    [SerializeField]
    private ScrollView scrollView = null;

    /// <summary>
    /// Shows the number of pending received requests, taken from _keys.Length.
    /// </summary>
    [Header("Receive Count Text")]
    [SerializeField]
    private Text reciveCountText = null;

    /// <summary>
    /// Updated after an accept as "friends/max", e.g. "13/30".
    /// </summary>
    [Header("Friend Count Text")]
    [SerializeField]
    private Text friendCountText = null;

    /// <summary>
    /// <para>친구 수신 딕셔너리</para>
    /// </summary>
    private Dictionary<long, FriendRquest> _reciveDic = null;

    /// <summary>
    /// <para>친구 수신 리스트</para>
    /// </summary>
    private long[] _keys = null;

    /// <summary>
    /// <para>선택된 친구 id</para>
    /// </summary>
    long _selectKey = 0;

    private void OnEnable()
    {
        // Soft loading is hidden by the success handlers of the list and accept requests.
        LoadingManager.inst.ShowSoftLoading();
        // The delegates are assigned before the fetch and read _reciveDic and _keys only when
        // invoked, so they see the dictionary assigned later.
        ScrollViewInit();
        GetFriendReciveList();
    }

    /// <summary>
    /// <para>스크롤 뷰 초기화</para>
    /// </summary>
    private void ScrollViewInit()
    {
        // Counts the dictionary, and _keys is rebuilt from it after every change, so indexes stay
        // within _keys.
        scrollView.countOfCellDelegate = () => _reciveDic.Count;

        scrollView.makeCellDelegate =
            (RectTransform contentsRectTransform, GameObject cellPreb, int index) =>
            {
                GameObject go = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.CommunityCellPrefab);
                // Configures the cell in receive state with no Friend and this row's request. The
                // visit, agree and disagree callbacks fill the first three slots and the fourth is
                // null.
                go.GetComponent<CommunityCellPrefab>().SetData(CommunityCellPrefab.CommunityCellState.recive, null, _reciveDic[_keys[index]], MonoSingle<CommunityLogic>.mThis, VisitButtonCB, AgreeButtonCB, DisagreeButtonCB, null, false);
                contentsRectTransform.AddChild(go);

                return go;
            };
    }

    #region CallBacks

    /// <summary>
    /// <para>친구 방문</para>
    /// </summary>
    public void VisitButtonCB(object id, CommunityCellPrefab cell)
    {

    }

    /// <summary>
    /// <para>수락 버튼 콜백</para>
    /// </summary>
    public void AgreeButtonCB(object id, CommunityCellPrefab cell)
    {
        // The parsed id is the dictionary key; the request's uuid, not this key, is what the
        // server receives.
        _selectKey = long.Parse(id.ToString());

        // Throws KeyNotFoundException if the key is no longer in _reciveDic.
        DoAgree(_reciveDic[_selectKey].uuid);
    }

    /// <summary>
    /// <para>거절 버튼 콜백</para>
    /// </summary>
    public void DisagreeButtonCB(object id, CommunityCellPrefab cell)
    {
        _selectKey = long.Parse(id.ToString());

        DoDisagree(_reciveDic[_selectKey].uuid);
    }

    #endregion

    #region Request

    /// <summary>
    /// <para>친구 req 요청</para>
    /// </summary>
    private Coroutine GetFriendReciveList()
    {
        return StartCoroutine(GetFriendReciveListRoutine());
    }

    /// <summary>
    /// <para>친구 req 목록 요청 루틴</para>
    /// </summary>
    private IEnumerator GetFriendReciveListRoutine()
    {
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

        Debug.LogWarning("GetFriendRequestListRoutine Send...Start");
        // Only the player's uidUser is sent, and no timeout is set.
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.getFriendReceiveList)
                                       .AddParam("uidUser", EditUser.uidUser);

        using (var hander = PacketHandler.Request(ReqAccout,
                                                  (RecvData recv) =>
                                                  {
                                                      Debug.LogWarning("GetFriendRequestListRoutine complete...");

                                                      //받아온 친구 목록 파싱
                                                      var recvFriendList = recv.GetData(RES_CMDS.ReceiveFriendList);
                                                      // Merges the response into the shared FriendRecives
                                                      // collection held by the play user.
                                                      LDHandler.Inst.m_PlayUser.FriendRecives.UpdateValues(recvFriendList);

                                                      _reciveDic = LDHandler.Inst.m_PlayUser.FriendRecives;
                                                      // ToArray takes a snapshot, so it must be rebuilt
                                                      // whenever the dictionary changes.
                                                      _keys = _reciveDic.Keys.ToArray();

                                                      // Reload after _keys is set, so each row index
                                                      // resolves to a current key.
                                                      scrollView.reload();

                                                      reciveCountText.text = _keys.Length.ToString();

                                                      LoadingManager.inst.HideSoftLoading();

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

    /// <summary>
    /// <para>친구 수락 요청</para>
    /// </summary>
    Coroutine DoAgree(string uuid)
    {
        return StartCoroutine(AgreeRoutine(uuid));
    }

    /// <summary>
    /// <para>친구 수락 요청 루틴</para>
    /// </summary>
    IEnumerator AgreeRoutine(string uuid)
    {
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

        Debug.LogWarning("agree friend Send...Start");
        // Identifies the accepted request by its uuid.
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.acceptFriend)
                                       .AddParam("uidUser", EditUser.uidUser)
                                       .AddParam("uuid", uuid);

        using (var hander = PacketHandler.Request(ReqAccout,
                                                  (RecvData recv) =>
                                                  {
                                                      Debug.LogWarning("agree friend complete...");

                                                      //받아온 친구 목록 파싱
                                                      var recvFriendList = recv.GetData(RES_CMDS.FriendList);
                                                      // The response's friend list is merged first so the
                                                      // friend count below includes the new friend.
                                                      LDHandler.Inst.m_PlayUser.Friends.UpdateValues(recvFriendList);
                                                      // _reciveDic refers to the shared FriendRecives
                                                      // dictionary, so this removal changes the user data
                                                      // as well.
                                                      _reciveDic.Remove(_selectKey);
                                                      reciveCountText.text = _keys.Length.ToString();
                                                      // E.g. 13 friends after accepting with a maximum of
                                                      // 30 gives "13/30".
                                                      friendCountText.text = string.Format("{0}/{1}", LDHandler.Inst.m_PlayUser.Friends.Count, GameSetting.Inst.FriendCountMax);

												      var recvReciveFriendList = recv.GetData(RES_CMDS.ReceiveFriendList);                                                      
                                                      // The receive list from the response is merged next,
                                                      // then _keys and the rows are rebuilt from it.
                                                      LDHandler.Inst.m_PlayUser.FriendRecives.UpdateValues(recvReciveFriendList);

                                                      _reciveDic = LDHandler.Inst.m_PlayUser.FriendRecives;
                                                      _keys = _reciveDic.Keys.ToArray();
                                                      scrollView.reload();
                                                      reciveCountText.text = _keys.Length.ToString();

                                                      // Hides the loading shown when this panel was
                                                      // enabled.
                                                      LoadingManager.inst.HideSoftLoading();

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

    /// <summary>
    /// <para>친구 거절 요청</para>
    /// </summary>
    Coroutine DoDisagree(string uuid)
    {
        return StartCoroutine(DisagreeRoutine(uuid));
    }

    /// <summary>
    /// <para>친구 거절 요청 루틴</para>
    /// </summary>
    IEnumerator DisagreeRoutine(string uuid)
    {
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

        Debug.LogWarning("denyFriendReceive Send...Start");
        // Identifies the rejected request by its uuid.
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.denyFriendReceive)
                                       .AddParam("uidUser", EditUser.uidUser)
                                       .AddParam("uuid", uuid);

        using (var hander = PacketHandler.Request(ReqAccout,
                                          (RecvData recv) =>
                                          {
                                              Debug.LogWarning("denyFriendReceive complete...");

                                              //받아온 친구 목록 파싱
                                              var recvFriendList = recv.GetData(RES_CMDS.ReceiveFriendList);
                                              // Only the receive list is refreshed, since
                                              // rejecting does not change the friend list.
                                              LDHandler.Inst.m_PlayUser.FriendRecives.UpdateValues(recvFriendList);

                                              _reciveDic = LDHandler.Inst.m_PlayUser.FriendRecives;
                                              // Rebuilt so that the rejected request no longer
                                              // maps to a row.
                                              _keys = _reciveDic.Keys.ToArray();

                                              scrollView.reload();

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
}
