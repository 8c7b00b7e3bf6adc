/*
 * Shows the mailbox popup, fetches the user's postal list from the server, sorts it into two tabs
 * and lets the player claim one item or all items on the current tab. ShowPostal creates and
 * registers the popup, and SetData starts the fetch. When the fetch succeeds, InitUI builds the
 * tab buckets, the scroll view delegates and the tab buttons. Claiming sends the uuids to the
 * server and rebuilds the buckets from the returned list. The static isMailPopup flag makes sure
 * only one popup is open at a time; it is set in ShowPostal and cleared in Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;

public class PostalObject : _Manager
{
	public static bool isMailPopup = false;

	[SerializeField]
	private ScrollView scrollView;

	[SerializeField]
	private RewardPopupScroll rewardPopup;

	[SerializeField]
	private TapButtons tapButtons;

	[SerializeField]
	private Image sceneTitle;

	[SerializeField]
	private GameObject[] newIcons;

	[SerializeField]
	private GameObject mainBG;

	public enum PostalState{
		Community = 1,
		Reward = 2,
	}

	private Action					_hideCB;
	private ISceneLogic				_scene;
	private PostalState				_type = PostalState.Community;
	private List<string>			_uuidList = new List<string>();
	/// <summary>
	/// Lists of postals for each tab, keyed by PostalState value (1 or 2). Each list runs in the
	/// same order as the uuid list under the same key in keyListDic.
	/// </summary>
	private Dictionary<int,List<LDHandler.Postal>>	postalDic = new Dictionary<int, List<LDHandler.Postal>>();
	private Dictionary<int, List<string>>	keyListDic = new Dictionary<int, List<string>>();

	private List<RewardObject> postalRewardList = new List<RewardObject>();

	/// <summary>
	/// Closes the mailbox if one is open.
	/// </summary>
	public static void HidePostalObject()
	{
		PostalObject popup = FindObjectOfType<PostalObject>();
		if (popup != null)
			popup.Hide();
	}

	/// <summary>
	/// Returns at once while a popup is already open. Otherwise it creates the prefab and parents
	/// it to the popup canvas. It then calls SetData and moves the popup to the last sibling so it
	/// draws above the other children.
	/// </summary>
	public static void ShowPostal(ISceneLogic scene, Action hideCB = null)
	{

		if (isMailPopup)
			return;

		isMailPopup = true;

		PostalObject	popup = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.PostalObjectPrefab).GetComponent<PostalObject>();
		
		popup.FindForegoundCanvas(CanvasType.PopupUI);
		popup.canvas_.AddChild(popup);
		popup.SetData(scene, hideCB);
		popup.transform.SetAsLastSibling();

		GameDataManager.inst.isNewPostal= false;
	}

	public void SetData(ISceneLogic scene, Action hideCB)
	{
		// The loading indicator stays up, and the background stays hidden, until
		// GetPostalListRoutine gets a response.
		LoadingManager.inst.ShowSoftLoading(0f);
		mainBG.SetActive(false);

		_scene		= scene;
		_hideCB		= hideCB;
		
		// The mail scene enum becomes "MAIL", so the image table is looked up with the key
		// "ENUM_SCENENAME_MAIL".
		string imgName = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, "ENUM_SCENENAME_" + SceneName.mail.ToString().ToUpper());
		sceneTitle.sprite = _scene.GetSprite(GameExtendsMethod.GetAtlasName(imgName), GameExtendsMethod.GetSpriteName(imgName));
		sceneTitle.SetNativeSize();

		GameDataManager.inst.m_PopupList.Add(this);

		GetPostalList();
	}

	public void TouchCloseButton()
	{
		if (GameDataManager.inst.m_PopupList.Contains(this))
			GameDataManager.inst.m_PopupList.Remove(this);
		
		Hide();
	}

	/// <summary>
	/// Tab index 0 maps to Community (1) and index 1 maps to Reward (2). The reload makes the
	/// scroll view delegates read the bucket for the new tab. isInit is not used.
	/// </summary>
	public void TouchTapButtonCB(int index, bool isInit = false)
	{
		_type = (PostalState)(index + 1);
		scrollView.reload();
	}

	public void TouchReciveButtonCB(string uuid)
	{
		_uuidList.Clear();
		_uuidList.Add(uuid);
		RecivePostal(_uuidList);
	}

	/// <summary>
	/// Claims every uuid in the current tab's bucket. It does nothing if the bucket is missing or
	/// empty.
	/// </summary>
	public void TouchAllReciveButtonCB()
	{
		if(!keyListDic.ContainsKey((int)_type))
			return;

		_uuidList.Clear();
		_uuidList = keyListDic[(int)_type];	

		if(_uuidList.Count == 0)
			return;

		RecivePostal (_uuidList);
	}

	private void InitUI()
	{
		// SetList has to run before the scroll view and the icons, because both read the buckets
		// it fills. The tab buttons start on index 0, which is Community.
		SetList ();
		ScrollViewInit();
		tapButtons.SetData(new string[]{
			TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.MAIL_MENU_PRESENT),
			TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.MAIL_MENU_REWARD),
		},
		0, TouchTapButtonCB);

		SetNewIcons ();
	}

	private void SetList()
	{
		// Returns early once the buckets have been built. RecivePostalRoutine clears postalDic to
		// force a rebuild from the refreshed Postals.
		if (postalDic.Count != 0)
			return;
		
		string[]	postalKeyList	= LDHandler.Inst.m_PlayUser.Postals.Keys.ToArray< string >();
		LDHandler.Postal	postalTmp;

		keyListDic.Clear();
		keyListDic.Add(1, new List<string>());
		keyListDic.Add(2, new List<string>());

		postalDic.Clear();
		postalDic.Add(1, new List<LDHandler.Postal>());
		postalDic.Add(2, new List<LDHandler.Postal>());

		for( int i = 0; i < postalKeyList.Length; ++i)
		{
			postalTmp	= LDHandler.Inst.m_PlayUser.Postals[postalKeyList[i]];

			// A postal whose postalType is 1 or 2 goes into bucket 1. Any other type goes into
			// bucket 2.
			if(postalTmp.postalType == (int)PostalState.Reward || postalTmp.postalType == (int)PostalState.Community)
			{
				keyListDic[(int)PostalState.Community].Add(postalKeyList[i]);
				postalDic[1].Add(postalTmp);
			}
			else
			{
				keyListDic[(int)PostalState.Reward].Add(postalKeyList[i]);
				postalDic[2].Add(postalTmp);
			}
		}
	}

	private void ScrollViewInit()
	{
		// Both delegates read _type each time they are called, so one setup serves both tabs.
		scrollView.countOfCellDelegate = delegate {
			return postalDic.ContainsKey((int)_type) ? postalDic[(int)_type].Count : 0;
		};
		
		scrollView.makeCellDelegate = delegate (RectTransform contentsRectTransform, GameObject cellPreb, int index) {
			GameObject obj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.PostalCellPrefab);
			PostalCellPrefab prefab = obj.GetComponent<PostalCellPrefab>();
			// The cell's claim button calls TouchReciveButtonCB with that postal's uuid.
			prefab.SetData(postalDic[(int)_type][index], _scene, TouchReciveButtonCB);

			contentsRectTransform.AddChild(obj);

			return obj;
		};

	}

	private void SetNewIcons()
	{
		// Icon 0 belongs to bucket 1 and icon 1 to bucket 2. An icon is shown while its bucket has
		// any entries.
		newIcons[0].gameObject.SetActive(keyListDic[(int)PostalState.Community].Count > 0);
		newIcons[1].gameObject.SetActive(keyListDic[(int)PostalState.Reward].Count > 0);
	}

	/// <summary>
	/// Refreshes the home screen's new-mail mark first. The hide callback runs at most once,
	/// because it is nulled after it is called. The GameObject is destroyed whatever arguments are
	/// passed.
	/// </summary>
	public override void Hide (bool isFinishDisable=true, bool isFinishDestroy=false)
	{
		if (HomeLogic.mThis != null)
		{
			HomeLogic.mThis.SetPostalNewMark ();
		}
		
		if (_hideCB != null)
		{
			_hideCB();
			_hideCB = null;
		}

		isMailPopup = false;
		Destroy(gameObject);
	}

	//apply enchant Items
	private void ApplyUseItemFromDic( object obj )
	{
		if( obj == null ) return;
		
		IDictionary	enchantDic	= ( IDictionary )obj;
		LDHandler.User user = LDHandler.Inst.m_PlayUser;
		
		foreach( object key in enchantDic.Keys )
		{
			int value	= int.Parse( enchantDic[key].ToString() );
			int enchantId = int.Parse(key.ToString());

			if(user.UseItems.ContainsKey(enchantId))
				user.UseItems[enchantId].count += value;
			else
			{
				LDHandler.UseItem useItem = new LDHandler.UseItem();
				useItem.count = value;
				useItem.id = enchantId;
				user.UseItems.Add(enchantId, useItem);
			}
			
			postalRewardList.Add(new RewardObject(RewardType.enchant, enchantId, value));
		}
	}
	
	
	//====================================================================
	//--------------------------------------------------------------------
	// communicate with server
	//--------------------------------------------------------------------
	
	// 서버에서 유저의 우편함 리스트를 받아온다
	private Coroutine GetPostalList()
	{
		return StartCoroutine(GetPostalListRoutine());
	}
	
	IEnumerator GetPostalListRoutine()
	{
		LDHandler.User	EditUser	= LDHandler.Inst.m_PlayUser;
		
		Debug.LogWarning("GetPostalList... Start");
		
		ReqObject ReqAccout		= ReqObject.Create( REQ_CMDS.getPostalList );
		
		using( PacketHandler hander = PacketHandler.Request( ReqAccout, (RecvData recv) => {
			
			Debug.LogWarning("GetPostalList complete...");
			
			IDictionary postalDic	= recv.GetData( RES_CMDS.PostalList );
			// The user's whole postal collection is replaced with the server's list, not merged
			// into it.
			EditUser.Postals = new AL.NetDictionary<string, LDHandler.Postal>();
			EditUser.Postals.UpdateValues( postalDic );
			
			// The UI is only built after a successful response. On failure the soft loading shown
			// in SetData is hidden too, and the background stays off.
			InitUI();
			mainBG.SetActive(true);
			LoadingManager.inst.HideSoftLoading();

		}, (object obj) => {

			
			Debug.LogError( obj );
			LoadingManager.inst.HideSoftLoading();
        }) )
		{
			// Polls once per frame until the request has finished. The callbacks above do the real
			// work; this branch only logs the result.
			while( !hander.isDone )
			{
				yield return null;
			}
			
			if( hander.isSucess )
			{
				Debug.LogWarning("sucess");
			}
			else
			{
				Debug.LogWarning("fail");
			}
		}
	}

	private Coroutine RecivePostal(List<string> ids)
	{
		return StartCoroutine(RecivePostalRoutine(ids));
	}

	IEnumerator RecivePostalRoutine(List<string> ids)
	{
		LDHandler.User	EditUser	= LDHandler.Inst.m_PlayUser;
		
		Debug.LogWarning("RecivePostal Send...Start");

		// The uuid list is sent under the parameter name "receiveUuids".
		ReqObject ReqAccout		= ReqObject.Create( REQ_CMDS.receivePostalItem ).AddParam("receiveUuids", ids);
		
		using( PacketHandler hander = PacketHandler.Request( ReqAccout, (RecvData recv) => {
			
			Debug.LogWarning("RecivePostal complete...");
			
			IDictionary postalDic	= recv.GetData( RES_CMDS.PostalList );
			EditUser.Postals = new AL.NetDictionary<string, LDHandler.Postal>();
			EditUser.Postals.UpdateValues( postalDic );
			
			IDictionary resData	= recv.GetData( RES_CMDS.ReceivePostal );

			// Each flag in the response opens its own alert, so both can appear for one claim.
			if((bool)resData["maxFriendPoint"])
			{
				AlertManager.inst.ShowAlertView(
					TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_FP_FULL_TITLE),
					TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_FP_FULL_DESC),
					new string[]{TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM)},
					false);
			}

			if((bool)resData["overDatePostal"])
			{
				AlertManager.inst.ShowAlertView(
					TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.MAIL_POPUP_OUTDATE_TITLE),
					TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.MAIL_POPUP_OUTDATE_TEXT),
					new string[]{TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM)},
					false);
			}
			
			IDictionary receiveRewards = (IDictionary)resData["receivePostal"];

			// The reward popup and its sound appear only when the server returns at least one
			// received reward.
			if(receiveRewards != null && receiveRewards.Keys.Count > 0)
			{
				rewardPopup.SetData(AchievementObjects.CheckRewardDic(receiveRewards), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_REWARDTITLE_MAIL), _scene);
				Sounds.se_ui_mailGet();
			}

			_uuidList.Clear();
			// Clearing postalDic lets SetList rebuild both buckets from the new Postals. The icons
			// and the scroll view are then refreshed from those buckets. On failure the buckets
			// are left as they were.
			this.postalDic.Clear();
			
			SetList();
			SetNewIcons();
			scrollView.reload();
			
		}, (object obj) => {
			
			Debug.LogError( obj );
			
		}) )
		{
			while( !hander.isDone )
			{
				yield return null;
			}
			
			if( hander.isSucess )
			{
				Debug.LogWarning("sucess");
			}
			else
			{
				Debug.LogWarning("fail");
			}
		}
	}
}
