/*
 * Runs the shop popup: a static entry point builds the prefab, and `Start` turns the shop table
 * into tabs and scroll rows that are filled by per-row cell factories. Tabs are ordered by
 * `sortTap`, and `_shopDict` links shop ids to tab indices in both directions. The material shop
 * comes from a server payload that is cached in statics, rebuilt into lookup lists, and refreshed
 * when its countdown ends or the player pays crystals. A purchase runs from funds check to
 * confirmation to `buyShopItem`, which may hand off to the platform store and then `chargeCash`.
 * Pending store receipts are kept in `PlayerPrefs` so an interrupted charge can be resent the next
 * time the shop opens.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ShopObject : _Manager{

	[SerializeField] private ScrollView scrollView;
    [SerializeField] private TapButtons tapButtons;
    [SerializeField] private Image sceneName;
    [SerializeField] private Image npcImage;
    [SerializeField] private WorldMapHUD hud;
    [SerializeField] private MaterialListInfoWindow m_MatListInfoWindow;
    [SerializeField] private MaterialRecipeInfoPopup materialRecipeInfoPopup;
    [SerializeField] private UIAnimationSetter[] uiAnimationSetters;
    /// <summary>
    /// Last material-shop payload from the server. It is static so it outlives each popup instance,
    /// and `ReqGetMaterialList` reuses it until `m_MaterialListResetEndTime` has passed.
    /// </summary>
    public static IDictionary m_ShopMatDic;

    /// <summary>
    /// One entry per scroll row. A length-1 array becomes a single cell and a length-2 array a
    /// double cell, where a second id of 0 marks an empty right slot.
    /// </summary>
    private List<int[]> shopList = new List<int[]>();
    /// <summary>
    /// Server-synced UTC time, captured once in `Start`. Sale windows and cells are judged against
    /// this fixed moment, not the live clock.
    /// </summary>
    private DateTime _dateTime;
    private Action m_HideAction;

	/// <summary>
	/// Goods and price chosen by `TouchShopItemCB`, read later by `BuyItem`; `TouchTapButton`
	/// clears both.
	/// </summary>
	private Datatable.Goods _targetGoods;
	private int _salePrice;
	/// <summary>
	/// Blocks new item taps while a purchase is in flight. It is set when the confirm alert
	/// answers, and cleared when a bill alert is dismissed or when `BuyItemRoutine`'s request ends.
	/// </summary>
	private bool _isBuying = false;
	/// <summary>
	/// Maps a shop-table key to its tab index after sorting by `sortTap`. Example: keys 3, 1, 5
	/// with `sortTap` 2, 0, 1 sort to 1, 5, 3, giving {1:0, 5:1, 3:2}.
	/// </summary>
	private Dictionary<int, int> _shopDict;
    private ShopType m_CurrentShopType;
    /// <summary>
    /// Set once the intro UI animations have played, so later tab switches don't replay them.
    /// </summary>
    private bool _isInit = false;
    public static DateTime m_MaterialListResetStartTime = new DateTime();
    public static DateTime m_MaterialListResetEndTime = new DateTime();
    /// <summary>
    /// Sheet number reported by the server, sent back unchanged in every reset request.
    /// </summary>
    private static int m_CurrentSheet = 2;
    /// <summary>
    /// Rebuilt together by `GetShopMaterialList`: raw units, units keyed by goods id for
    /// remain/total lookups, and the matching table rows sorted for display.
    /// </summary>
    private static List<ShopMaterialMenuUnit> m_MatList = new List<ShopMaterialMenuUnit>();
    private static List<Datatable.Goods> m_MatGoodsList = new List<Datatable.Goods>();
    private static Dictionary<int, ShopMaterialMenuUnit> m_MatDic = new Dictionary<int, ShopMaterialMenuUnit>();

	/// <summary>
	/// Written by `ShowInventory` before the prefab exists, so `Start`, which runs later, can read
	/// which tab to open and which scene supplies sprites.
	/// </summary>
	private static ShopType _type = global::ShopType.key;
	private static ISceneLogic _scene = null;

    /// <summary>
    /// Re-entrancy guard for `ShowInventory`. Only `Hide` clears it, so until `Hide` runs, further
    /// open calls return early.
    /// </summary>
    public static bool isShopPopup = false;

    void OnDisable()
    {
        // No-op when no home scene instance exists; otherwise asks it to refresh its button images
        // whenever this popup is disabled or destroyed.
        if (HomeLogic.mThis != null)
        {
            HomeLogic.mThis.SetButtonNewImages();
        }
    }

	/// <summary>
	/// Closes the shop if one is open.
	/// </summary>
	static public void HideShopObject()
	{
		// Finds an active shop in the scene, if any; with none found, nothing happens.
		ShopObject shop = FindObjectOfType<ShopObject>();
		if (shop != null)
			shop.Hide();
	}

	/// <summary>
	/// Static entry point: stores the tab type and scene in statics, then instantiates the popup;
	/// initialisation continues in `Start` on a later frame.
	/// </summary>
	static public void ShowInventory(ISceneLogic scene, ShopType type, Action _hideAction = null )
	{
        if (isShopPopup) return;
        isShopPopup = true;

    	_type = type;
    	_scene = scene;

        // The new popup is parented under the foreground popup canvas and moved to last sibling so
        // it draws above its siblings.
        var obj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.ShopObjectPrefab).GetComponent<ShopObject>();
        obj.FindForegoundCanvas(_Manager.CanvasType.PopupUI);
        obj.canvas_.AddChild(obj);
        obj.transform.SetAsLastSibling();

        // Other canvases are turned off while the shop is open; `Hide` turns them back on before
        // running `_hideAction`.
        obj.DisableOtherCanvases(scene);
        obj.m_HideAction = _hideAction;
	}

    /// <summary>
    /// Each frame pushes the time left until the material reset to the info window. Once it reaches
    /// zero, it shows zero once, exits, and asks the server for a time-based reset.
    /// </summary>
    IEnumerator UpdateTime()
    {
        bool needResetTime = false;
        while (!needResetTime)
        {
            TimeSpan timespan = m_MaterialListResetEndTime - LDHandler.Inst.SyncUtcNow;
            if (timespan.TotalMilliseconds <= 0)
            {
                timespan = TimeSpan.Zero;
                needResetTime = true;
            }
            m_MatListInfoWindow.UpdateTime(timespan);
            yield return null;
        }
        StartCoroutine(ReqResetShopMaterialList(false));
    }

    /// <summary>
    /// Replaces all static material state from a server payload and restarts the countdown against
    /// the new end time.
    /// </summary>
    void GetShopMaterialList(IDictionary ShopMatDic)
    {
        // Stops any running countdown first; the string form works because `UpdateTime` is always
        // started by name. Without it, an old countdown with an earlier end time could fire a
        // second reset.
        StopCoroutine("UpdateTime");
        m_MatList.Clear();
        m_MatDic.Clear();
        m_MatGoodsList.Clear();
        long startTime = Convert.ToInt64(ShopMatDic["startTime"]);
        long finishTime = Convert.ToInt64(ShopMatDic["finishTime"]);
        m_CurrentSheet = Convert.ToInt32(ShopMatDic["currentSheet"]);
        // Both second-level timestamps are converted to UTC `DateTime`s via `GameUtil.GetTimeUTC`;
        // only the end time drives the countdown.
        m_MaterialListResetStartTime = GameUtil.GetTimeUTC(startTime);
        m_MaterialListResetEndTime = GameUtil.GetTimeUTC(finishTime);
        StartCoroutine("UpdateTime");
        IDictionary IDic = (IDictionary)ShopMatDic["goods"];
        foreach (object key in IDic.Keys)
        {
            string keystr = key.ToString();
            // Each goods entry is copied field by field into a new unit via `AL.Util.GetFields`.
            IDictionary InDic = (IDictionary)IDic[keystr];
            ShopMaterialMenuUnit unit = new ShopMaterialMenuUnit();
            AL.Util.GetFields(unit, InDic);
            m_MatList.Add(unit);
            // `Dictionary.Add` throws on a repeated goods id, so each payload entry must carry a
            // distinct `goodsId`.
            m_MatDic.Add(unit.goodsId, unit);
            Datatable.Goods goods = Datatable.Inst.dtGoods[unit.goodsId];
            m_MatGoodsList.Add(goods);
        }
        // Orders by `sortOrder`, then `goodsId`, both ascending, returning 0 only when both match.
        // Example: (1, id 30), (2, id 5), (1, id 20) sorts to id 20, id 30, id 5.
        m_MatGoodsList.Sort((left, right) => (left.sortOrder < right.sortOrder) ? -1 : (left.sortOrder > right.sortOrder) ? 1
                                            : (left.goodsId < right.goodsId) ? -1 : (left.goodsId <= right.goodsId) ? 0 : 1);
    }

    /// <summary>
    /// `useCrystal` picks `resetType` "crystal" (paid button) or "time" (countdown expiry). On
    /// success the user is updated if present, the cache is replaced, rows are rebuilt for shop id
    /// 2, and the list reloads; failures are only logged.
    /// </summary>
    IEnumerator ReqResetShopMaterialList(bool useCrystal)
    {
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.resetShopMaterialList)
                                       .AddParam("currentSheet", m_CurrentSheet)
                                       .AddParam("resetType", useCrystal ? "crystal" : "time");
        using (PacketHandler hander = PacketHandler.Request(ReqAccout,
               new Action<RecvData>((RecvData recv) =>
               {
                   IDictionary lduser = recv.GetData(RES_CMDS.User);
                   if (lduser != null)
                   {
                       LDHandler.Inst.UpdateUser(lduser);
                   }
                   m_ShopMatDic = recv.GetData(RES_CMDS.ShopMaterialList);
                   GetShopMaterialList(m_ShopMatDic);
                   FilterShopList(2);
                   scrollView.reload(null, false);
               }),
               new Action<object>((object obj) =>
               {
                   Debug.LogError(obj);
               }), true, true))
        {
            // Keeps the coroutine alive until the request finishes so the `using` block disposes
            // the handler only afterwards.
            while (!hander.isDone)
            {
                yield return null;
            }
        }
    }
    /// <summary>
    /// Uses the cached payload when it exists and its end time is still ahead; otherwise fetches a
    /// fresh list. `endCB` runs only after a successful parse, so on a failed fetch `Start`'s tab
    /// setup does not run.
    /// </summary>
    IEnumerator ReqGetMaterialList(Action endCB)
    {
        if(m_MaterialListResetEndTime <= LDHandler.Inst.SyncUtcNow || m_ShopMatDic == null)
        {
            ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.getShopMaterialList);
        
            using (PacketHandler hander = PacketHandler.Request(ReqAccout,
                   new Action<RecvData>((RecvData recv) =>
                   {
                       m_ShopMatDic = recv.GetData(RES_CMDS.ShopMaterialList);
                       GetShopMaterialList(m_ShopMatDic);
                       if(endCB != null) endCB();
                   }),
                   new Action<object>((object obj) =>
                   {
                       Debug.LogError(obj);
                   }), true, true))
            {
                while (!hander.isDone)
                {
                    yield return null;
                }
            }
        }
        else
        {
            GetShopMaterialList(m_ShopMatDic);
            if(endCB != null) endCB();
        }
    }
    
    void Start ()
    {
        Debug.LogWarning("Start");
        // The reset button charges crystals through `OnClickResetMaterialList`.
        m_MatListInfoWindow.m_ResetMatListBtn.onClick.AddListener(OnClickResetMaterialList);
		var shopNames = new List<string>();
		var keys = Datatable.Inst.dtShop.Keys.ToList();
		// Sorts shop keys by `sortTap`. `List.Sort` is not stable, so keys with equal `sortTap`
		// may land in either order.
		keys.Sort((x,y)=>
		          {
					var xx = Datatable.Inst.dtShop[x].sortTap;
					var yy = Datatable.Inst.dtShop[y].sortTap;
					if ( xx < yy ) return -1;
					if ( xx > yy ) return 1 ;
					return 0;
				});

		_shopDict = new Dictionary<int, int>();
		for( int i = 0; i < keys.Count; i++ )
			_shopDict.Add(keys[i], i);

		// Tab names are collected in the same sorted order, so tab index i shows the shop that
		// `_shopDict` maps to i.
		for( int i = 0; i < keys.Count; i++ )
			shopNames.Add(Datatable.Inst.dtShop[keys[i]].shopName);

		_dateTime = LDHandler.Inst.SyncUtcNow;

        // Row count always follows `shopList`, so `FilterShopList` must fill it before each
        // reload.
        scrollView.countOfCellDelegate = delegate()
        {
            return shopList.Count;
        };
        scrollView.makeCellDelegate = NormalCellCreate;

        // Builds the localisation key from the enum name in upper case, then loads the sprite from
        // the scene passed to `ShowInventory`.
        var placeName = Datatable.Inst.dtUIImage.GetML("ENUM_SCENENAME_" + global::SceneName.shop.ToString().ToUpper());
        sceneName.sprite = _scene.GetSprite(placeName.GetAtlasName(), placeName.GetSpriteName());
        sceneName.SetNativeSize();
        var npcName = Datatable.Inst.dtUIImage.GetML("NPC_SHOP");
        npcImage.sprite = _scene.GetSprite( npcName.GetAtlasName(), npcName.GetSpriteName() );
        npcImage.SetNativeSize();

        // Registered as an open popup; `TouchCloseObject` removes it again.
        GameDataManager.inst.m_PopupList.Add(this);
        // Resends any purchase receipt left in `PlayerPrefs` by an interrupted charge.
        CheckInappBuyInfo();
        // Tabs are built only after the material list is ready, and the opening tab is found by
        // looking up `_type`'s value as a shop key.
        StartCoroutine(ReqGetMaterialList(() => tapButtons.SetData(shopNames.ToArray(), _shopDict[(int)_type],TouchTapButton)));
    }

    /// <summary>
    /// Builds a material row. `FilterShopList` always gives these rows two ids with a non-zero
    /// first one; each present id gets a remain/total pair, and an empty right slot gets null.
    /// </summary>
    GameObject MaterialCellCreate(RectTransform contentsRectTransform, GameObject cellPreb, int index)
    {
        GameObject SingleObj = null;
        MinMaxInt[] minmax = new MinMaxInt[2];
        int goodsID = shopList[index][0];
        // The lookup cannot miss, since `m_MatGoodsList`, which rows come from, and `m_MatDic` are
        // filled from the same payload entries.
        minmax[0] = new MinMaxInt() { min = m_MatDic[goodsID].remain, max = m_MatDic[goodsID].total };
        goodsID = shopList[index][1];
        if (goodsID != 0)
            minmax[1] = new MinMaxInt() { min = m_MatDic[goodsID].remain, max = m_MatDic[goodsID].total };
        else
            minmax[1] = null;
        SingleObj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.ShopDoubleCellPrefab);
        SingleObj.GetComponent<ShopDoubleCell>().SetData(shopList[index], _scene, _dateTime, TouchShopItemCB, minmax, TouchMaterialInfoCB);
        contentsRectTransform.AddChild(SingleObj);
        return SingleObj;
    }

    GameObject NormalCellCreate(RectTransform contentsRectTransform, GameObject cellPreb, int index)
    {
        GameObject SingleObj = null;
        // Row length decides the prefab; normal cells get no stock figures and no info callback.
        if (shopList[index].Length == 1)   //단일 컬럼
        {
            SingleObj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.ShopSingleCellPrefab);
            SingleObj.GetComponent<ShopSingleCell>().SetData(shopList[index][0], _scene, _dateTime, TouchShopItemCB, null, null);
        }
        else
        {
            SingleObj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.ShopDoubleCellPrefab);
            SingleObj.GetComponent<ShopDoubleCell>().SetData(shopList[index], _scene, _dateTime, TouchShopItemCB, null, null);
        }
        contentsRectTransform.AddChild(SingleObj);
        return SingleObj;
    }
	/// <summary>
	/// Ignored while a purchase runs. `CheckIsEnableBuy` shows its own shortage alert, so only
	/// affordable goods reach the confirm dialog.
	/// </summary>
	public void TouchShopItemCB(int id, int salePrice)
	{
		if (_isBuying) return ;

		_targetGoods = Datatable.Inst.dtGoods[id];
		_salePrice = salePrice;
		if (CheckIsEnableBuy((MoneyType)_targetGoods.moneyType, _salePrice))
        {
			AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.SHOP_POPUP_CONFIRM_TITLE),
			                                string.Format(Datatable.Inst.dtUIText.GetML(TextConst.SHOP_POPUP_CONFIRM_TEXT), _targetGoods.goodsName),
			                                new string[]{Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM), Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL)},
			                                false, (view, btn) =>
			                                {
                                                // Set before starting the request so further taps
                                                // are rejected until the purchase settles.
                                                _isBuying = true;
				                                BuyItem();
			                                }
			);
		}
	}
    public void TouchMaterialInfoCB(int id)
    {
        materialRecipeInfoPopup.SetData(id, _scene);
    }

	/// <summary>
	/// Reads `_targetGoods` and `_salePrice` at call time, so they must be set by `TouchShopItemCB`
	/// first.
	/// </summary>
	public Coroutine BuyItem()
	{
		return StartCoroutine(BuyItemRoutine(_targetGoods, _salePrice));
	}

	string GetStore()//구매시에 체크할 스토어
	{
		// Any platform other than Android reports "apple".
		if (Application.platform == RuntimePlatform.Android)
			return "google";
		return "apple";
	}
	/// <summary>
	/// Google store callback: forwards the order id, signature and original JSON to the charge
	/// request.
	/// </summary>
	public void ServerRequestBuyItem(int goodsId,GooglePurchaseTemplate purchase)
	{
		StartCoroutine( BuyGoogleIappGoodsRoutine(goodsId,purchase.orderId,purchase.signature,purchase.originalJson));
	}
	public void ServerRequestBuyItem(int goodsId,string transctionId,string receipt,Action _Recevied)
	{
		StartCoroutine( BuyAppleIappGoodsRoutine(goodsId,transctionId,receipt,_Recevied));
	}

	/// <summary>
	/// Asks the server to buy with the user id, goods, price and store. The response either demands
	/// an in-app store purchase or already contains the rewards.
	/// </summary>
	IEnumerator BuyItemRoutine(Datatable.Goods goods, int salePrice)
	{
		LDHandler.User editUser = LDHandler.Inst.m_PlayUser;

		Debug.LogWarning("BuyItem Send...Start");
		ReqObject ReqAccout =  ReqObject.Create(REQ_CMDS.buyShopItem)
																		.AddParam("uidUser", editUser.uidUser)
																		.AddParam("goodsId", goods.goodsId)
						                                                .AddParam("price", salePrice)
																		.AddParam("store", GetStore());
		using (PacketHandler hander = PacketHandler.Request(ReqAccout,
		                                                    new Action<RecvData>((recv) => {

			IDictionary data = recv.GetData(RES_CMDS.ShopItem);
			// When true, nothing is granted here; the store purchase result is later sent to the
			// server by `ServerRequestBuyItem`, while store failure does nothing.
			bool requireIAB = (bool)data["requireIAB"];
			if(requireIAB)
			{
				MonoSingle<InappStore>.mThis.BuyGoods(_targetGoods.goodsId,(purchase)=>
				{
					ServerRequestBuyItem(goods.goodsId,purchase);
				},()=>
				 {
					return;
				});
			}
			else
			{
				Debug.LogWarning("BuyItem complete...");
				ApplyAllRewrad(data);
				data = recv.GetData(RES_CMDS.User);
				LDHandler.Inst.UpdateUser(data);
                // Buying material goods may return a new material list. The rows are rebuilt, and
                // the grid's x position is captured before reload and restored after, so the view
                // doesn't jump back.
                m_ShopMatDic = recv.GetData(RES_CMDS.ShopMaterialList);
                if(m_ShopMatDic != null)
                {
                    GetShopMaterialList(m_ShopMatDic);
                    FilterShopList(2);
                    var tempX = scrollView.gridLayoutGroup.transform.localPosition.x;
                    scrollView.reload(()=> 
                    {
                        Debug.LogWarning(tempX);
                        scrollView.gridLayoutGroup.transform.SetLocalPosX(tempX); 
                    },false);
                }
				AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.SHOP_POPUP_BILL_TITLE),
				                                string.Format(Datatable.Inst.dtUIText.GetML(TextConst.SHOP_POPUP_BILL_TEXT), goods.goodsName),
				                                new string[]{Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM)}, false, (view, btn) =>
                                                {
                                                    _isBuying = false;
                                                });
			}
		}),
		                                                    new Action<object>((obj) =>{ Debug.LogError(obj);
				                                                                        }),true,true)) {

			while( !hander.isDone ){
				yield return null;
			}
			// Runs once the request ends on any outcome, so on the store path the flag clears
			// before the store purchase finishes.
			_isBuying = false;
		}

	}

	/// <summary>
	/// A saved record is resent through `BuyGoogleIappGoodsRoutine`, which saves it again and posts
	/// `chargeCash`.
	/// </summary>
	void CheckInappBuyInfo()
	{
		IDictionary orderInfo = LoadInappBuyInfo();
		if( orderInfo != null )
		{
			int goodsId = int.Parse(orderInfo["goodsId"].ToString());
			string orderId = orderInfo["orderId"].ToString();
			string signature = orderInfo["signature"].ToString();
			string receipt = orderInfo["receipt"].ToString();

			StartCoroutine( BuyGoogleIappGoodsRoutine(goodsId,orderId,signature,receipt));
		}else if(SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Purchases.Count>0)
		{
		}
	}

	/// <summary>
	/// Builds the pending-receipt record, persists it, and returns it so the caller can send the
	/// same table as `orderInfo`.
	/// </summary>
	public static Hashtable SaveGoogleInappBuyInfo(int goodsId,string orderId,string signature,string orignalJason)
	{
		Hashtable saveDic = new Hashtable();
		saveDic.Add("goodsId",goodsId);
		saveDic.Add("orderId",orderId);
		saveDic.Add("signature",signature);
		saveDic.Add("receipt",orignalJason);
		SaveInappBuyInfo(saveDic);
		
		return saveDic;
	}

	/// <summary>
	/// Serialises to JSON. Test builds store it as-is and log it; other builds pass the bytes
	/// through `ALEEncode` first, which `LoadInappBuyInfo` reverses. The single "BuyInfo" key means
	/// a newer save overwrites an older one.
	/// </summary>
	public static void SaveInappBuyInfo( object Info )
	{
		Hashtable SaveDic = (Hashtable)Info;
		string Jason = AL.Util.JsonEncode( SaveDic );
		if( PublishOption.IsOption( PublishOption.OptionType.TestVersion) )
		{
			Debug.LogInfo("BuyInfo Saved  :  " + Jason );
		}else
		{
			byte[] text = AL.Util.Utf8Encode(Jason);
			text = AL.Util.ALEEncode( text );
			Jason = AL.Util.Utf8Decode( text );
		}
		PlayerPrefs.SetString("BuyInfo", Jason );
		PlayerPrefs.Save ();
	}

	void ClearInappBuyInfo()
	{
		PlayerPrefs.DeleteKey("BuyInfo");
	}

	/// <summary>
	/// Returns null when the key is missing or empty; otherwise decodes the same way
	/// `SaveInappBuyInfo` encoded, based on the build option.
	/// </summary>
	IDictionary LoadInappBuyInfo()
	{
		if( PlayerPrefs.HasKey("BuyInfo") )
		{
			string data = PlayerPrefs.GetString("BuyInfo", string.Empty);
			if( !string.IsNullOrEmpty(data) )
			{
				if( PublishOption.IsOption( PublishOption.OptionType.TestVersion) )
				{
					Debug.LogInfo("BuyInfo Load  :  " + data );
				}else
				{
					byte[] text = AL.Util.Utf8Encode(data);
					text = AL.Util.ALEDecode( text );
					data = AL.Util.Utf8Decode( text );
				}
				IDictionary Infos = (IDictionary)AL.Util.JsonDecode( data );
				return Infos;
			}
		}
		return null;
	}

	/// <summary>
	/// The receipt is saved before the request, so if the app stops mid-request the next `Start`
	/// can resend it.
	/// </summary>
	IEnumerator BuyGoogleIappGoodsRoutine(int goodsId,string orderId,string signature,string orignalJason)
	{
		Debug.LogInfo("BuyGoogleIappGoodsRoutine() call trying  REQ_CMDS.chargeCash");

		Hashtable dic= SaveGoogleInappBuyInfo(goodsId,orderId,signature,orignalJason);

		ReqObject ReqInappBuy =  ReqObject.Create(REQ_CMDS.chargeCash)
														.AddParam("goodsId", goodsId)
														.AddParam("store", GetStore())
														.AddParam("orderInfo", dic );
		
		using (PacketHandler handerIap = PacketHandler.Request(ReqInappBuy,
		                                                    new Action<RecvData>((recv) => {
							Debug.LogWarning("BuyGoogleIappGoodsRoutine complete...");
							IDictionary Data = recv.GetData(RES_CMDS.ShopItem);
							ApplyAllRewrad(Data);
							Data = recv.GetData(RES_CMDS.User);
							LDHandler.Inst.UpdateUser(Data);
		
							// Success applies rewards, updates the user, drops the saved receipt,
							// and shows the bill alert.
							ClearInappBuyInfo();
		
							Datatable.Goods goods = Datatable.Inst.dtGoods[goodsId];
								AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.SHOP_POPUP_BILL_TITLE),
								                                string.Format(Datatable.Inst.dtUIText.GetML(TextConst.SHOP_POPUP_BILL_TEXT), goods.goodsName),
								                                new string[]{Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM)}, false, (view, btn) =>
                                                                {
                                                                    _isBuying = false;
                                                                });
		                }),
		                                                    new Action<object>((obj) =>{ Debug.LogError(obj);
				                                                                                }),true,true)) {
			while( !handerIap.isDone ){
				yield return null;
			}
			// Runs after the request ends whether it succeeded or failed, so the record survives
			// only if the app stops before this point.
			ClearInappBuyInfo();
		}		
	}
	
	/// <summary>
	/// Apple counterpart: stores transaction id and receipt, and sends them as `orderInfo`. The
	/// saved record is cleared only on success, and `_Received` runs after the request ends on any
	/// outcome.
	/// </summary>
	IEnumerator BuyAppleIappGoodsRoutine(int goodsId,string transactionId,string receipt,Action _Received)
	{
		Hashtable dic = new Hashtable();
		dic.Add("goodsId",goodsId);
		dic.Add("transactionId",transactionId);
		dic.Add("receipt",receipt);

		Debug.LogInfo("BuyAppleIappGoodsRoutine() call trying  REQ_CMDS.chargeCash");

		SaveInappBuyInfo(dic);

		ReqObject ReqInappBuy =  ReqObject.Create(REQ_CMDS.chargeCash)
																.AddParam("goodsId", goodsId)
																.AddParam("store", GetStore())
																.AddParam("orderInfo", dic );
		
		using (PacketHandler handerIap = PacketHandler.Request(ReqInappBuy,
		                                                       new Action<RecvData>((recv) => {
			Debug.LogWarning("BuyAppleIappGoodsRoutine complete...");
			IDictionary Data = recv.GetData(RES_CMDS.ShopItem);
			ApplyAllRewrad(Data);
			Data = recv.GetData(RES_CMDS.User);
			LDHandler.Inst.UpdateUser(Data);
			
			ClearInappBuyInfo();
			
			Datatable.Goods goods = Datatable.Inst.dtGoods[goodsId];
			AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.SHOP_POPUP_BILL_TITLE), 
			                                string.Format(Datatable.Inst.dtUIText.GetML(TextConst.SHOP_POPUP_BILL_TEXT), goods.goodsName),
			                                new string[]{Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM)}, false, (view, btn) =>
                                            {
                                                _isBuying = false;
                                            });
		}),
		                                                       new Action<object>((obj) =>{ Debug.LogError(obj);
				                                                                }),true,true)) {
			while( !handerIap.isDone ){
				yield return null;
			}
			if(_Received!= null)
				_Received();
		}		
	}

	/// <summary>
	/// Returns false, with an alert, when the user's balance in that currency is below the price;
	/// for example, 50 crystals against a price of 100 fails. Gold and crystal alerts also jump to
	/// the tab mapped from shop id 5 or 6. `cash` and currencies not listed fall through to true,
	/// while `none` returns false.
	/// </summary>
	bool CheckIsEnableBuy(MoneyType moneyType, int salePrice)
	{
		LDHandler.User editUser = LDHandler.Inst.m_PlayUser;
		switch (moneyType)
		{
			case MoneyType.cash:
				Debug.LogWarning("not yet made cash");
				break;
			case MoneyType.crystal:
				if (editUser.Crystal < salePrice)
				{
					AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CRYSTAL_TITLE),
					                                Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CRYSTAL_TEXT),
					                                new string[]{Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CRYSTAL_BUTTON), Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL)}, false, (view, btn) =>
					                                {
						                                tapButtons.TouchTapButton(_shopDict[6], false);
					                                }
					);
					return false;
				}
				break;
			case MoneyType.fp:
				if (editUser.FriendPoint < salePrice)
				{
					AlertManager.inst.ShowAlertView( Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_FP_TITLE),
					                               Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_FP_TEXT), 
					                               new string[] { Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM) },
					                               false);
					return false;
				}
				break;
			case MoneyType.gold:
				if (editUser.Gold < salePrice)
				{
					AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_GOLD_TITLE),
					                                Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_GOLD_TEXT),
					                                new string[]{Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_GOLD_BUTTON), Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL)}, false, (view, btn) =>
					                                {
						                                tapButtons.TouchTapButton(_shopDict[5], false);
					                                }
					);
					return false;
				}
				break;
			case MoneyType.none:
				Debug.LogWarning("money type error!!");
				return false;

		}
		return true;
	}
	
	/// <summary>
	/// Checks a fixed set of reward categories in the response: material entries go to
	/// `ApplyMaterial`, recipes to `ApplyRecipe`, and the six item kinds to `ApplyUseItem`.
	/// Categories whose value is null are skipped.
	/// </summary>
	void ApplyAllRewrad(IDictionary dic)
	{
		LDHandler.User editUser = LDHandler.Inst.m_PlayUser;
        var item = dic["material"];
		if(item != null)ApplyMaterial(item);

		item = dic["key"];
		if(item != null)ApplyUseItem(item);
		item = dic["chronoglass"];
		if(item != null)ApplyUseItem(item);
		item = dic["ticket"];
		if(item != null)ApplyUseItem(item);
		item = dic["book"];
		if(item != null)ApplyUseItem(item);
		item = dic["enchant"];
		if(item != null)ApplyUseItem(item);
		item = dic["dice"];
		if(item != null)ApplyUseItem(item);

		item = dic["recipe"];
		if(item != null)ApplyRecipe(item);

	}

	/// <summary>
	/// Each value is one item record. It replaces any stored entry with the same id instead of
	/// adding counts, and marks the id as new in `GameDataManager`.
	/// </summary>
	void ApplyUseItem(object obj)
	{
		LDHandler.User editUser = LDHandler.Inst.m_PlayUser;
		IDictionary iDic = (IDictionary)obj;
		foreach( object key in iDic.Values )
		{
			LDHandler.UseItem useItem = new LDHandler.UseItem();
			AL.Util.GetFields(useItem, key);
			if (editUser.UseItems.ContainsKey(useItem.id))
			{
				editUser.UseItems[useItem.id] = useItem;
			}
			else
			{
				editUser.UseItems.Add(useItem.id, useItem);
			}
			GameDataManager.inst.AddUseItemNewList(useItem.id);
		}
	}

	/// <summary>
	/// Same pattern as `ApplyUseItem` for materials: a whole-entry replace or insert, then a new
	/// mark.
	/// </summary>
	void ApplyMaterial(object obj)
	{
		LDHandler.User editUser = LDHandler.Inst.m_PlayUser;
		IDictionary iDic = (IDictionary)obj;
		foreach( object key in iDic.Values )
		{
			LDHandler.Material material = new LDHandler.Material();
			AL.Util.GetFields(material, key);
			if( editUser.Materials.ContainsKey(material.id) )
			{
				editUser.Materials[material.id] = material;
			}else
			{
				editUser.Materials.Add(material.id, material);
			}
			GameDataManager.inst.AddMaterialNewList(material.id);
		}
	}

	/// <summary>
	/// Unlike items and materials, a recipe already owned keeps its object and only takes the
	/// received `Count`; unseen recipes are added whole.
	/// </summary>
	void ApplyRecipe(object obj)
	{
		LDHandler.User editUser = LDHandler.Inst.m_PlayUser;
		IDictionary iDic = (IDictionary)obj;
		foreach( object key in iDic.Values )
		{
			LDHandler.SimulationRecipe recipe = new LDHandler.SimulationRecipe();
			AL.Util.GetFields(recipe, key);
			if( editUser.Recipes.ContainsKey(recipe.id) )
			{
				editUser.Recipes[recipe.id].Count = recipe.Count;
			}else
			{
				editUser.Recipes.Add(recipe.id, recipe);
			}
			GameDataManager.inst.AddRecipeNewList(recipe.id);
		}
	}

	/// <summary>
	/// Drops this popup from `GameDataManager`'s popup list before closing.
	/// </summary>
	public void TouchCloseObject(){
		if(GameDataManager.inst.m_PopupList.Contains(this))
		{
			GameDataManager.inst.m_PopupList.Remove(this);
		}
		Hide();
	}

	/// <summary>
	/// Both parameters are ignored; the popup is always destroyed. Canvases come back first, then
	/// the hide action runs once and is cleared, then the open guard is released.
	/// </summary>
	public override void Hide (bool isFinishDisable = true, bool isFinishDestroy = false)
	{
		EnableOtherCanvases();
        if(m_HideAction != null)
        {
            m_HideAction();
            m_HideAction = null;
        }
        isShopPopup = false;
        Destroy(gameObject);
	}

	/// <summary>
	/// Clears any pending selection, maps the tab index back to its shop id by scanning `_shopDict`
	/// (0 if no tab matches), rebuilds rows, and reloads. The intro animation runs after the first
	/// reload only.
	/// </summary>
	public void TouchTapButton(int index, bool isInit = false){

        _targetGoods = null;
        _salePrice = 0;
        int shopid = 0;
        foreach(int key in _shopDict.Keys)
        {
            if(_shopDict[key] == index)
            {
                shopid = key;
            }
        }
        FilterShopList( shopid );

		scrollView.reload(() => { RunUIAnimationSetter();}, false);
	}

    /// <summary>
    /// Chooses the cell factory and info-window visibility from the shop type, then rebuilds
    /// `shopList` from scratch.
    /// </summary>
    void FilterShopList(int shopid )
    {
        m_CurrentShopType = (ShopType)shopid;
        if (m_CurrentShopType == ShopType.material)
        {
            scrollView.makeCellDelegate = MaterialCellCreate;
            m_MatListInfoWindow.gameObject.SetActive(true);
        }
        else
        {
            scrollView.makeCellDelegate = NormalCellCreate;
            m_MatListInfoWindow.gameObject.SetActive(false);
        }		

		shopList.Clear();
        if (m_CurrentShopType == ShopType.material)
        {
            // Pairs sorted material goods two per row; the inner `++i` consumes the partner.
            // Example: five goods a to e give [a,b], [c,d], [e,0].
            for (int i = 0; i < m_MatGoodsList.Count; ++i)
            {
                if (i + 1 < m_MatGoodsList.Count)
                {
                    shopList.Add(new int[] { m_MatGoodsList[i].goodsId, m_MatGoodsList[++i].goodsId });
                }
                else
                {
                    shopList.Add(new int[] { m_MatGoodsList[i].goodsId, 0 });
                }
            }
        }
        else
        {
            // Comma-separated ids are parsed with `int.Parse`, so a malformed entry throws. Goods
            // outside their sale window are dropped; size-1 goods get one row each and come before
            // all paired rows.
            if (!string.IsNullOrEmpty(Datatable.Inst.dtShop[shopid].size1GoodsIds))
            {
                var goodsArr = Datatable.Inst.dtShop[shopid].size1GoodsIds.Split(',');
                foreach (var goodsIdStr in goodsArr)
                {
                    var id = int.Parse(goodsIdStr);
                    if (isCheckSellLimit(Datatable.Inst.dtGoods[id]))
                        shopList.Add(new int[] { id });
                }
            }
            if (!string.IsNullOrEmpty(Datatable.Inst.dtShop[shopid].size2GoodsIds))
            {
                // Size-2 goods are filtered before pairing, so a hidden item leaves no hole.
                // Example: ids 1,2,3 with 2 off sale give [1,3].
                var goodsArr = Datatable.Inst.dtShop[shopid].size2GoodsIds.Split(',');
                var goodslist = new List<int>();
                for (int i = 0; i < goodsArr.Length; ++i)
                {
                    var id = int.Parse(goodsArr[i]);
                    if (isCheckSellLimit(Datatable.Inst.dtGoods[id]))
                        goodslist.Add(id);
                }

                for (int i = 0; i < goodslist.Count; ++i)
                {
                    if (i + 1 < goodslist.Count)
                    {
                        shopList.Add(new int[] { goodslist[i], goodslist[++i] });
                    }
                    else
                    {
                        shopList.Add(new int[] { goodslist[i], 0 });
                    }
                }
            }
        }
    }

	/// <summary>
	/// Unlimited goods always pass. Limited goods need both dates, and the window is inclusive at
	/// both ends against the `_dateTime` snapshot. A date that fails to parse is logged, and that
	/// bound is not enforced.
	/// </summary>
	bool isCheckSellLimit(Datatable.Goods goods)
	{
		if( goods.limitedSale == false )
			return true;

		if( string.IsNullOrEmpty( goods.sellStartDate ) || string.IsNullOrEmpty(goods.sellEndDate))
		{
			Debug.LogWarning("sell date is null");
			return false;
		}

		DateTime startDate;
		if( DateTime.TryParse(goods.sellStartDate, out startDate) )
		{
			if( _dateTime < startDate )
				return false;
		}else
		{
			Debug.LogWarning(goods.goodsName+" : start date invalide");
		}

		DateTime endDate;
		if( DateTime.TryParse( goods.sellEndDate, out endDate ) )
		{
			if( _dateTime > endDate )
				return false;
		}else
		{
			Debug.LogWarning(goods.goodsName+" : end date invalide");
		}

		return true;
	}

    /// <summary>
    /// The crystal check shows its own shortage alert; the paid reset starts only when it passes.
    /// </summary>
    void OnClickResetMaterialList()
    {
        if (CheckIsEnableBuy(MoneyType.crystal, GameSetting.Inst.ShopMaterialResetCost))
        {
            StartCoroutine(ReqResetShopMaterialList(true));
        }
    }

	/// <summary>
	/// Returns null once the animations have run, so callers must handle a null Coroutine.
	/// </summary>
	public Coroutine RunUIAnimationSetter()
	{
		if( _isInit ) return null;
		
		return StartCoroutine(UIAnimationSetterRoutine());
	}
	/// <summary>
	/// Plays every configured show animation after one yield, then marks initialisation done.
	/// </summary>
	IEnumerator UIAnimationSetterRoutine()
	{
		yield return new AsyncOperation();
		
		foreach( var setter in uiAnimationSetters )
		{
			setter.ShowAnimation();
		}
		
		_isInit = true;
		
		yield break;
	}
}
