/*
 * Fills one row of a community list from a friend or friend-request record and binds slots 0 to 4
 * of buttons and icons to caller-supplied callbacks, chosen by the row's state. SetData stores the
 * state, scene and callbacks, then InitButtons shows, labels and binds each slot, and InitUI fills
 * the level, name, last-login text and thumbnail. Every click passes the cell's stored _id and the
 * cell itself to the bound callback, so InitUI has to set _id before the row is used.
 * SetGiftButtonEnable lets the owner grey out the gift slot later and keeps isSendOK in step with
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CommunityCellPrefab : MonoBehaviour
{
    [SerializeField]
    Image thumbImage;
    [SerializeField]
    Text levelText;
    [SerializeField]
    Text nameText;
    [SerializeField]
    Text lastTimeText;


    [SerializeField]
    Button[] buttons;
    [SerializeField]
    Image[] icons;


    /// <summary>
    /// Holds the uidUser of the shown friend or request sender and is the first argument of every
    /// button callback. The reward state never sets it, so a reused cell keeps the previous id.
    /// </summary>
    object _id;
    CommunityCellState _state;


	ISceneLogic _scene;

    bool _isSearch;

    /// <summary>
    /// What each callback does depends on the state. In list, cb1 to cb4 are gift, visit, pvp and
    /// remove. In recive, cb1 to cb3 are visit, accept and deny. In request, cb1 and cb2 are visit
    /// and cancel. In recommend, they are visit and invite. In reward, cb1 is get.
    /// </summary>
    Action<object, CommunityCellPrefab> _cb1;
    Action<object, CommunityCellPrefab> _cb2;
    Action<object, CommunityCellPrefab> _cb3;
    Action<object, CommunityCellPrefab> _cb4;

    string _tempString = string.Empty;


	public void SetData(CommunityCellState state, LDHandler.Friend friendInfo, LDHandler.FriendRquest friendRequestInfo, ISceneLogic scene,
                        Action<object, CommunityCellPrefab> cb1 = null, Action<object, CommunityCellPrefab> cb2 = null,
                        Action<object, CommunityCellPrefab> cb3 = null, Action<object, CommunityCellPrefab> cb4 = null, 
                        bool isSearch = false)
    {
        _state = state;
        _scene = scene;
        _cb1 = cb1;
        _cb2 = cb2;
        _cb3 = cb3;
        _cb4 = cb4;
        _isSearch = isSearch;

        // InitButtons runs first, so the enable colours that InitUI sets later on slot 0 (list)
        // and slot 3 (search) override the defaults that SetButtonState applied.
        InitButtons(_state);
        InitUI(_state, friendInfo, friendRequestInfo);

    }

    /// <summary>
    /// True when the gift slot may be used. It is set from the last send date in list state, or by
    /// SetGiftButtonEnable.
    /// </summary>
    public bool isSendOK;
    public void SetGiftButtonEnable(bool isEnable)
    {
        GameExtendsMethod.SetButtonEnableColor(buttons[0], isEnable);
        isSendOK = isEnable;
    }

    public enum CommunityCellState
    {
        list,
        recive,
        request,
        recommend,
        reward,
    }

    public enum SearchFriendType
    {
        none, //초기
        clear, //요청 가능
        friend, //이미 친구
        request, //이미 친구 요청한 상태
        recive, //이미 받은 상태 
    }


    ///////////////////////////////////////////////////////
    //init

    //UI에 들어갈 데이터 정보
    public SearchFriendType searchFriendType;
    void InitUI(CommunityCellState state, LDHandler.Friend friendInfo, LDHandler.FriendRquest friendRequestInfo)
    {
        switch (state)
        {
            case CommunityCellState.recommend:
                // In search mode the player's friends, sent requests and received requests are
                // checked in that order, so a uid found in more than one of them gets the first
                // match. The invite slot is greyed unless the result is clear.
                if (_isSearch)
                {
                    LDHandler.User user = LDHandler.Inst.m_PlayUser;
                    if (user.Friends.ContainsKey(friendInfo.uidUser))
                        searchFriendType = SearchFriendType.friend;
                    else if (user.FriendRequests.ContainsKey(friendInfo.uidUser))
                        searchFriendType = SearchFriendType.request;
                    else if (user.FriendRecives.ContainsKey(friendInfo.uidUser))
                        searchFriendType = SearchFriendType.recive;
                    else
                        searchFriendType = SearchFriendType.clear;
                    Debug.LogWarning(searchFriendType);

                    GameExtendsMethod.SetButtonEnableColor(buttons[3], searchFriendType == SearchFriendType.clear);


                }
                InitFriendInfoCellUI(friendInfo);
                break;
            case CommunityCellState.list:
                // sendFriendPointDate is read as milliseconds since the Unix epoch. Sending is
                // allowed only when that UTC calendar date is earlier than the synced UTC date.
                // For example, a send at 23:59 yesterday allows a new one, and a send at any time
                // today blocks it. Only the blocked case recolours slot 0.
                System.DateTime gmt = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                System.DateTime temp = gmt.AddMilliseconds((double)friendInfo.sendFriendPointDate);
                isSendOK = temp.Date < LDHandler.Inst.SyncUtcNow.Date;
                if (!isSendOK)
                {
                    GameExtendsMethod.SetButtonEnableColor(buttons[0], isSendOK);
                }

                InitFriendInfoCellUI(friendInfo);
                break;
            case CommunityCellState.recive:
            case CommunityCellState.request:
                //UI에 들어갈 데이터 정보
                _id = friendRequestInfo.uidUser;
                levelText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL) + " " + friendRequestInfo.level.ToString();
                nameText.text = friendRequestInfo.nickname + "(" + friendRequestInfo.uniqueName + ")";
                lastTimeText.text = LDHandler.GetTimeLastLoginText(friendRequestInfo.lastLogin);
                // If the skin id is unknown, only a warning is logged and the thumbnail keeps
                // whatever sprite it already had.
                if(Datatable.Inst.dtSkin.ContainsKey(friendRequestInfo.SkinId))
                {
                        _tempString = Datatable.Inst.dtSkin[friendRequestInfo.SkinId].thumbnail;
                        thumbImage.sprite = _scene.GetSprite(_tempString.GetAtlasName(), _tempString.GetSpriteName());
                }
                else
                {
                    Debug.LogWarning("invalid skin Id");
                }
                break;
            // Reward rows set no text, thumbnail or _id here; only InitButtons configures them.
            case CommunityCellState.reward:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shared filler for the list and recommend states. It sets _id and the same four visuals that
    /// the request branch fills from a FriendRquest.
    /// </summary>
    void InitFriendInfoCellUI(LDHandler.Friend friendInfo)
    {
        _id = friendInfo.uidUser;
        levelText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL) + " " + friendInfo.level.ToString();
        nameText.text = friendInfo.nickname + "(" + friendInfo.uniqueName + ")";
        lastTimeText.text = LDHandler.GetTimeLastLoginText(friendInfo.lastLogin);

        if (Datatable.Inst.dtSkin.ContainsKey(friendInfo.SkinId))
        {
                _tempString = Datatable.Inst.dtSkin[friendInfo.SkinId].thumbnail;
                thumbImage.sprite = _scene.GetSprite(_tempString.GetAtlasName(), _tempString.GetSpriteName());
        }
        else
        {
            Debug.LogWarning("invalid skin Id");
        }
    }

    //버튼별 특성에 맞는 콜백 등록
    void InitButtons(CommunityCellState state)
    {
        // Visible slots get a label key and a callback, and the remaining slots get no key, which
        // hides them. Callbacks are used in order cb1, cb2 and so on, so the same parameter means
        // a different action in each state. Visit slots are shown but start disabled.
        switch (state)
        {
            case CommunityCellState.list:
                SetButtonState(0, TextConst.COMMUNITY_BUTTON_GIFT.ToString(), _cb1);
                SetButtonState(1, TextConst.COMMUNITY_BUTTON_VISIT.ToString(), _cb2, false);
                SetButtonState(2, TextConst.COMMUNITY_BUTTON_PVP.ToString(), _cb3, false);
                SetButtonState(3);
                SetButtonState(4, TextConst.COMMUNITY_BUTTON_REMOVE.ToString(), _cb4);
                break;
            case CommunityCellState.recive:
                SetButtonState(0);
                SetButtonState(1, TextConst.COMMUNITY_BUTTON_VISIT.ToString(), _cb1, false);
                SetButtonState(2, TextConst.COMMUNITY_BUTTON_ACCEPT.ToString(), _cb2);
                SetButtonState(3);
                SetButtonState(4, TextConst.COMMUNITY_BUTTON_DENY.ToString(), _cb3);
                break;
            case CommunityCellState.request:
                SetButtonState(0);
                SetButtonState(1);
                SetButtonState(2, TextConst.COMMUNITY_BUTTON_VISIT.ToString(), _cb1, false);
                SetButtonState(3);
                SetButtonState(4, TextConst.COMMUNITY_BUTTON_CANCEL.ToString(), _cb2);
                break;
            case CommunityCellState.recommend:
                SetButtonState(0);
                SetButtonState(1);
                SetButtonState(2, TextConst.COMMUNITY_BUTTON_VISIT.ToString(), _cb1, false);
                SetButtonState(3, TextConst.COMMUNITY_BUTTON_INVITE.ToString(), _cb2, true);
                SetButtonState(4);
                break;
            case CommunityCellState.reward:
                SetButtonState(0);
                SetButtonState(1);
                SetButtonState(2);
                SetButtonState(3, TextConst.COMMUNITY_REWARD_BUTTON_GET.ToString(), _cb1);
                SetButtonState(4);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A null str hides the button and its icon. Otherwise str is a dtUIImage key whose localised
    /// value names the sprite, and the icon is resized to that sprite's native rect. Hidden slots
    /// still get a listener and an enable colour.
    /// </summary>
    void SetButtonState(int id, string str = null, Action<object, CommunityCellPrefab> cb = null, bool isEnable = true)
    {
        if (str == null)
        {
            buttons[id].gameObject.SetActive(false);
            icons[id].gameObject.SetActive(false);
        }
        else
        {
			buttons[id].gameObject.SetActive(true);
			icons[id].gameObject.SetActive(true);
            Sprite sp =  _scene.GetSprite(Datatable.Inst.dtUIImage.GetML(str));
            icons[id].sprite = sp;
            icons[id].rectTransform.sizeDelta = new Vector2(sp.rect.width, sp.rect.height);
        }
        // Listeners are cleared first so a reused cell does not fire handlers left from an earlier
        // SetData.
        buttons[id].onClick.RemoveAllListeners();
        buttons[id].onClick.AddListener(() =>
        {
            if (cb != null)
            {
                // _id is read when the click happens, so the callback gets the id from the latest
                // InitUI. The click sound plays even when no callback is bound.
                cb(_id, this);
            }
            Sounds.click();

		});
        GameExtendsMethod.SetButtonEnableColor(buttons[id], isEnable);
    }
}
