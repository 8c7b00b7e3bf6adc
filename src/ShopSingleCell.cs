/*
 * Fills one shop slot from a goods table row: regular goods through SetData, PVP goods through
 * SetPVPData. It shows the name, price, sale and period labels, bonus text and images. Both
 * setters store the id and the final price, and the slot's button reports them to the touch
 * callback. The info button either sends a material id to a callback or opens a description bubble
 * that Hide closes after a delay. isCheckSaleLimit decides whether the sale branch applies.
 * SetPriceTextRoutine fills in-app prices once the store is ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using static _Datatable;
using System;

public class ShopMaterialMenuUnit
{
    public int goodsId;
    public int remain;
    public int total;
}

public class ShopSingleCell : MonoBehaviour
{
    #region Unity Serialized Fields

	[SerializeField]
	Text titleText;
	[SerializeField]
	Text termText;
	[SerializeField]
	Text salePercentText;
	[SerializeField]
	Text saleTermText;
	[SerializeField]
	Text bonusGoldText;
	[SerializeField]
	Text bonusRedText;
	[SerializeField]
	Text nameText;
	[SerializeField]
	Text priceText;
	[SerializeField]
	Text infoText;
	[SerializeField]
	GameObject saleObject;
	[SerializeField]
	GameObject textBgObject;
	[SerializeField]
	Image moneyImage;
	[SerializeField]
	Image thumbImage;
	[SerializeField]
	Image infoTextBGImage;
	[SerializeField]
	Image titleBgImage;
	[SerializeField]
	Button thisButton;
	[SerializeField]
	Button infoButton;

    [SerializeField]
    SellLimmitTextGroup m_LimmitTextGroup;

    #endregion

	/// <summary>
	/// Row set by SetData. TouchInfoButton uses it when it is non-null and falls back to _pvpGoods
	/// otherwise.
	/// </summary>
	private Goods _goods;
    private PVPGoods _pvpGoods;
    private int _goodsId;
	/// <summary>
	/// Price sent to the touch callback: the discounted price while a sale is running, otherwise
	/// the list price.
	/// </summary>
	private int _salePrice;
	private Action<int, int> _touchCB;
	private bool _isMaterial;
	private Action<int> _materialInfoCB;

    [SerializeField]
    Image m_LockImage;

    /// <summary>
    /// Drops a pending delayed Hide when the cell is disabled.
    /// </summary>
    void OnDisable()
    {
        if (IsInvoking("Hide"))
            CancelInvoke("Hide");
    }

    /// <summary>
    /// Writes the remaining and maximum counts into the limit texts. The lock image shows when the
    /// remaining count is zero or below: min 0 shows the lock, min 3 hides it.
    /// </summary>
    public void SellCountUpdate(int min, int max)
    {
        if(m_LockImage != null)
        {
            if (min > 0)
                m_LockImage.gameObject.SetActive(false);
            else
                m_LockImage.gameObject.SetActive(true);
        }

        m_LimmitTextGroup.m_RemainCountText.text = min.ToString();
        m_LimmitTextGroup.m_MaxCountText.text = max.ToString();
    }
	public void SetData(int goodsId, ISceneLogic scene, DateTime nowTime, Action<int, int> touchCB,
                        MinMaxInt _minMaxCount = null, Action<int> materialInfoCB = null)
    {
        // Id 0 marks an empty slot: the cell is deactivated and none of its fields change.
        if (goodsId == 0)
        {
            gameObject.SetActive(false);
            return;
        }
		_materialInfoCB   = materialInfoCB;


        if (m_LimmitTextGroup != null)
        {
            if (_minMaxCount == null)
            {
                //min - max count 변경 레이어가 꺼져있는 상점의 경우 정보 표시를 비활성화한다.
                m_LimmitTextGroup.gameObject.SetActive(false);
            }
            else
            {
                SellCountUpdate(_minMaxCount.min, _minMaxCount.max);
            }
        }
            
        
		_goodsId = goodsId;
		_touchCB = touchCB;

		_goods = Datatable.Inst.dtGoods [_goodsId];

		titleText.text = _goods.limitedSaleText;
		titleBgImage.gameObject.SetActive(!string.IsNullOrEmpty(_goods.limitedSaleText));
		nameText.text = _goods.goodsName;
		// A non-zero materialId sends the info button to the material callback and leaves the
		// button's visibility as it was. Otherwise the button shows only when a description
		// exists.
		_isMaterial = _goods.materialId != 0;
		if (_isMaterial) 
		{
			// Listeners are cleared before a new one is added, so a reused cell keeps one handler
			// per button.
			infoButton.onClick.RemoveAllListeners ();
			infoButton.onClick.AddListener (() => 
			{
				TouchMaterialInfo (Datatable.Inst.dtGoods [goodsId].materialId);
			});
		} 
		else 
		{
			infoButton.gameObject.SetActive (!string.IsNullOrEmpty (_goods.goodsDesc));
			infoButton.onClick.RemoveAllListeners ();
			infoButton.onClick.AddListener (() => 
			{
				TouchInfoButton ();
			});
		}

		if (_goods.bonusFlag) 
		{
			bonusGoldText.text = string.Format ("+{0}", _goods.bonusCount);
			bonusRedText.text = _goods.bonusText;
		} 
		else 
		{
			bonusGoldText.text = string.Empty;
			bonusRedText.text = string.Empty;
		}

        // Only the inapp type gets its price text from the store coroutine; every other type
        // prints the table price.
        InAppType inappType = _goods.inAppType.GetEnum<InAppType>();
		bool isInApp = inappType == InAppType.inapp;
		DateTime t;
		if (isCheckSaleLimit (_goods, null, nowTime)) 
		{
			saleObject.SetActive (true);
			// saleRate is a fraction, so 0.25 prints as "25%". The month and day of the sale end
			// date form the "~M/D" label.
			salePercentText.text = string.Format ("{0}%", _goods.saleRate * 100);
			t = DateTime.Parse (_goods.saleEndDate);
			saleTermText.text = string.Format ("~{0}/{1}", t.Month, t.Day);

			if (isInApp) 
			{
				StartCoroutine (SetPriceTextRoutine (priceText, _goods));
			} 
			else 
			{
				// For price 999 and saleRate 0.1, the text shows the full product, about 899.1,
				// while _salePrice below truncates it to 899.
				priceText.text = (_goods.price * (1 - _goods.saleRate)).ToString ();
			}

			_salePrice = (int)(_goods.price * (1 - _goods.saleRate));
		} 
		else 
		{
			saleObject.SetActive (false);
			if (isInApp) 
			{
				StartCoroutine (SetPriceTextRoutine (priceText, _goods));
			} 
			else 
			{
				priceText.text = _goods.price.ToString ();
			}
			_salePrice = _goods.price;
		}

		// limitedSale shows the selling window as "M/D ~ M/D" from the sell start and end dates.
		// These are separate from the sale dates checked above.
		if (_goods.limitedSale) 
		{
			textBgObject.SetActive (true);
			DateTime start = DateTime.Parse (_goods.sellStartDate);
			DateTime end = DateTime.Parse (_goods.sellEndDate);
			termText.text = string.Format ("{0}/{1} ~ {2}/{3}", start.Month, start.Day, end.Month, end.Day);
		} 
		else 
		{
			textBgObject.SetActive (false);
			termText.text = string.Empty;
		}

		string goodsThumb = _goods.goodsThumb;
		// The thumbnail size comes from the table. Each image string is split into an atlas name
		// and a sprite name for the scene to resolve.
		thumbImage.rectTransform.sizeDelta = new Vector2 ((float)_goods.thumbSizeX, (float)_goods.thumbSizeY);
		thumbImage.sprite = scene.GetSprite (goodsThumb.GetAtlasName (), goodsThumb.GetSpriteName ());
		// The currency icon key is a prefix plus the MoneyType name in upper case, looked up in
		// the UI image table.
		goodsThumb = Datatable.Inst.dtUIImage.GetML (Strings.Prefix.enumMoneyType + ((MoneyType)(_goods.moneyType)).ToString ().ToUpper ());
		moneyImage.sprite = scene.GetSprite (goodsThumb.GetAtlasName (), goodsThumb.GetSpriteName ());

		thisButton.onClick.RemoveAllListeners ();
		thisButton.onClick.AddListener (() => 
		{
			// The listener reads _goodsId and _salePrice at click time, so it reports whatever the
			// latest SetData or SetPVPData stored.
			if (_touchCB != null)
				_touchCB (_goodsId, _salePrice);
			Sounds.click ();
		});
	}

    public void SetPVPData(int goodsId, ISceneLogic scene, DateTime nowTime, Action<int, int> touchCB)
    {
        if (goodsId == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        _goodsId = goodsId;
        _touchCB = touchCB;
        _pvpGoods = Datatable.Inst.dtPVPGoods[_goodsId];

        // PVP cells always hide the limit counts.
        m_LimmitTextGroup.gameObject.SetActive(false);
        titleText.text = _pvpGoods.limitedSaleText;
        titleBgImage.gameObject.SetActive(!string.IsNullOrEmpty(_pvpGoods.limitedSaleText));
        nameText.text = _pvpGoods.goodsName;
        _isMaterial = _pvpGoods.materialId != 0;
        if (_isMaterial)
        {
            infoButton.onClick.RemoveAllListeners();
            infoButton.onClick.AddListener(() =>
            {
                TouchMaterialInfo(Datatable.Inst.dtPVPGoods[goodsId].materialId);
            });
        }
        else
        {
            infoButton.gameObject.SetActive(!string.IsNullOrEmpty(_pvpGoods.goodsDesc));
            infoButton.onClick.RemoveAllListeners();
            infoButton.onClick.AddListener(() =>
            {
                TouchInfoButton();
            });
        }

        if (_pvpGoods.bonusFlag)
        {
            bonusGoldText.text = string.Format("+{0}", _pvpGoods.bonusCount);
            bonusRedText.text = _pvpGoods.bonusText;
        }
        else
        {
            bonusGoldText.text = string.Empty;
            bonusRedText.text = string.Empty;
        }

        InAppType inappType = _pvpGoods.inAppType.GetEnum<InAppType>();
        bool isInApp = inappType == InAppType.inapp;
        DateTime t;
        if (isCheckSaleLimit(null, _pvpGoods, nowTime))
        {
            saleObject.SetActive(true);
            salePercentText.text = string.Format("{0}%", _pvpGoods.saleRate * 100);
            t = DateTime.Parse(_pvpGoods.saleEndDate);
            saleTermText.text = string.Format("~{0}/{1}", t.Month, t.Day);            

            // Here the text is built from the truncated price, so display and callback match: 999
            // at 0.1 gives 899 for both.
            _salePrice = (int)(_pvpGoods.price * (1 - _pvpGoods.saleRate));
            priceText.text = _salePrice.ToString();
        }
        else
        {
            saleObject.SetActive(false);
            priceText.text = _pvpGoods.price.ToString();
            _salePrice = _pvpGoods.price;
        }

        if (_pvpGoods.limitedSale)
        {
            textBgObject.SetActive(true);
            DateTime start = DateTime.Parse(_pvpGoods.sellStartDate);
            DateTime end = DateTime.Parse(_pvpGoods.sellEndDate);
            termText.text = string.Format("{0}/{1} ~ {2}/{3}", start.Month, start.Day, end.Month, end.Day);
        }
        else
        {
            textBgObject.SetActive(false);
            termText.text = string.Empty;
        }

        string goodsThumb = _pvpGoods.goodsThumb;
        thumbImage.rectTransform.sizeDelta = new Vector2((float)_pvpGoods.thumbSizeX, (float)_pvpGoods.thumbSizeY);
        thumbImage.sprite = scene.GetSprite(goodsThumb.GetAtlasName(), goodsThumb.GetSpriteName());
        goodsThumb = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.enumMoneyType + ((MoneyType)(_pvpGoods.moneyType)).ToString().ToUpper());
        moneyImage.sprite = scene.GetSprite(goodsThumb.GetAtlasName(), goodsThumb.GetSpriteName());

        thisButton.onClick.RemoveAllListeners();
        thisButton.onClick.AddListener(() =>
        {
            if (_touchCB != null)
                _touchCB(_goodsId, _salePrice);
            Sounds.click();
        });
    }

	/// <summary>
	/// Grows the bubble background by the change in the text's preferred height: going from 40 to
	/// 100 adds 60. The bubble hides after 1.5 seconds unless it is closed earlier.
	/// </summary>
	public void TouchInfoButton()
	{
		float prePreferredHeight = infoText.preferredHeight;
		infoText.text = (_goods == null) ? _pvpGoods.goodsDesc : _goods.goodsDesc;
		float postPreferredHeight = infoText.preferredHeight;
		infoTextBGImage.rectTransform.SetSizeDeltaY (infoTextBGImage.rectTransform.sizeDelta.y + postPreferredHeight - prePreferredHeight);
		infoTextBGImage.gameObject.SetActive (true);
		Invoke ("Hide", 1.5f);
	}

	public void TouchMaterialInfo(int id) 
	{
		if (_materialInfoCB != null)
			_materialInfoCB (id);
	}

	public void TouchInfoCloseButton()
	{
		// Cancels the timed Hide so it cannot fire later, then hides at once.
		if (IsInvoking ("Hide"))
			CancelInvoke ("Hide");
		Hide ();
	}

	/// <summary>
	/// Tells whether the given moment falls inside the sale window of the row that is passed,
	/// checking goods first. Both bounds are inclusive: with a window from 3/1 to 3/10, 3/10 is on
	/// sale and 3/11 is not.
	/// </summary>
	bool isCheckSaleLimit(Goods goods, PVPGoods pvpGoods, DateTime dateTime)
	{
		string startStr = string.Empty;
		string endStr = string.Empty;
		string goodsName = string.Empty;

		if (goods != null)
		{
			startStr = goods.saleStartDate;
			endStr = goods.saleEndDate;
			goodsName = goods.goodsName;
		}
		else if (pvpGoods != null)
		{
			startStr = pvpGoods.saleStartDate;
			endStr = pvpGoods.saleEndDate;
			goodsName = pvpGoods.goodsName;
		}

		// A missing start or end date, or two null rows, means no sale.
		if (string.IsNullOrEmpty (startStr) || string.IsNullOrEmpty (endStr)) 
		{
			return false;
		}

		DateTime startDateTime;
		if (DateTime.TryParse (startStr, out startDateTime)) {
			if (dateTime < startDateTime) {
				// 시간 바깥이면 진행 멈춤
				return false;
			}

		} else {
			// An unparseable bound is only logged and then ignored, so the other bound decides
			// alone.
			Debug.LogWarning (goodsName + " : start sale date invalide");
		}

		DateTime endDateTime;
		if (DateTime.TryParse (endStr, out endDateTime)) 
		{
			if (dateTime > endDateTime) {
				// 시간 바깥이면 진행 멈춤
				return false;
			}
		} 
		else 
		{
			Debug.LogWarning (goodsName + " : end sale date invalide");
		}

		return true;
	}

	void Hide()
	{
		infoTextBGImage.gameObject.SetActive (false);
	}

	/// <summary>
	/// Shows "???" and checks once per frame until the in-app store is initialized and the Android
	/// inventory has loaded, then writes the store's localized price.
	/// </summary>
	IEnumerator SetPriceTextRoutine (Text _priceText, _Datatable.Goods _goods)
	{
		_priceText.text = "???";

		while (!MonoSingle<InappStore>.mThis.IsInitialized ()) 
		{
			yield return null;
		}

		while (!SA_Singleton<AndroidInAppPurchaseManager>.Instance.IsInventoryLoaded) 
		{
			yield return null;
		}

		_priceText.text = MonoSingle<InappStore>.mThis.GetLocalizedPrice (_goods);
	}
}
