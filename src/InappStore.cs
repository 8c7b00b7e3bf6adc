/*
 * Connects the goods table to the in-app billing plugin. init collects the inapp goods that have
 * an id for the running platform into two lookups, by goods id and by store SKU, registers those
 * ids with AndroidInAppPurchaseManager, hooks its events and loads the store; setup, product
 * retrieval and isInited then follow in chained callbacks. A purchase goes through purchase,
 * OnProductPurchased, which saves buy info and consumes, and OnProductConsumed, which stores the
 * result in m_BilingResult. BuyGoodsRoutine polls that field every frame and then calls the
 * success or failure callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static _Datatable;
using System.Linq;

public class InappStore : MonoSingle<InappStore>
{
    /// <summary>
    /// Goods id of the purchase in flight, set by BuyGoods and read by OnProductPurchased; a second
    /// BuyGoods before the first finishes overwrites it.
    /// </summary>
    public int m_SaveGoodsID = 0;
    /// <summary>
    /// Null while BuyGoodsRoutine waits; OnProductConsumed sets it on a successful consume, which
    /// ends that wait.
    /// </summary>
    BillingResult m_BilingResult = null;
    

    private static bool _isInited = false;
    /// <summary>
    /// Empty until products are retrieved; the retrieve loop overwrites it per product, so it ends
    /// as the last product's currency code.
    /// </summary>
    public static string Currency = string.Empty;
    /// <summary>
    /// Filled together with m_InappProductSKU in init, keyed by goodsId and by store id;
    /// Dictionary.Add throws on a repeated key, so two goods sharing either id stop init there.
    /// </summary>
    private static Dictionary<int, Goods> m_InappProduct = new Dictionary<int, Goods>();
    private static Dictionary<string, Goods> m_InappProductSKU = new Dictionary<string, Goods>();
    

    /// <summary>
    /// 
    /// MonoBehaviour.OnEnable
    ///
    /// </summary>
    void OnEnable()
    {
        // Each enable on a mobile platform reruns init in full; on other platforms OnEnable does
        // nothing.
        if (Application.isMobilePlatform)
        {
            init();
        }
    }


    /// <summary>
    /// 
    /// MonoBehaviour.OnDisable
    ///
    /// </summary>
    void OnDisable()
    {
    }

    public static Goods GetGoods(string SKU)
    {
        Goods Product = null;
        m_InappProductSKU.TryGetValue(SKU, out Product);
        return Product;
    }

    public string GetLocalizedPrice(Goods _goods)
    {
        string str = string.Empty;
		GoogleProductTemplate p = AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails(_goods.androidAppId);
        str = p.LocalizedPrice;

        return str;
    }

    public static void init()
    {
        LoadingManager.inst.ShowSoftLoading(0f);
        _isInited = false;

        // Cleared first because init runs again on each enable and Add would throw on ids already
        // present.
        m_InappProduct.Clear();
        m_InappProductSKU.Clear();

        List<Goods> inAppList = Datatable.Inst.dtGoods.Values.ToList().FindAll((Goods goods) =>
        {

            // Kept only when inAppType maps to InAppType.inapp and the id for the running platform
            // is non-empty; on any platform besides Android and iPhone the list is empty.
            InAppType type = TypeHelper.GetEnum<InAppType>(goods.inAppType);
            if(type == InAppType.inapp)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    if (string.IsNullOrEmpty(goods.androidAppId) == false)
                    {
                        return true;
                    }
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    if (string.IsNullOrEmpty(goods.iosAppId) == false)
                    {
                        return true;
                    }
                }
            }
            return false; 
        });

        List<string> retList = new List<string>();

        foreach (Goods goods in inAppList)
        {
            string id = string.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                id = goods.androidAppId;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                id = goods.iosAppId;
            }
            if (string.IsNullOrEmpty(id) == false)
            {
                m_InappProductSKU.Add(id, goods);
                m_InappProduct.Add(goods.goodsId, goods);
                AndroidInAppPurchaseManager.Instance.AddProduct(id);
            }
        }

        // Each handler is removed before it is added, so repeated init leaves one subscription
        // each; removing a handler that is not attached does nothing.
        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        // Setup continues in OnBillingConnected, which subscribes the product retrieval step;
        // isInited becomes true only at the end of that chain.
        AndroidInAppPurchaseManager.Instance.LoadStore();
    }

    public static void purchase(string SKU)
    {
        LoadingManager.inst.ShowSoftLoading(0f);
        Debug.Info("purchase try : " + SKU);
		// If the inventory already holds a purchase for this SKU it is consumed instead of bought
		// again, so OnProductConsumed still follows.
		GooglePurchaseTemplate purchase = AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(SKU);
        if (purchase != null)
        {
            consume(SKU);
        }
        else
        {
            AndroidInAppPurchaseManager.Instance.Purchase(SKU);
        }
    }
    public static void consume(string SKU)
    {
        AndroidInAppPurchaseManager.Instance.Consume(SKU);
    }
    public static bool isInited
    {
        get { return _isInited; }
    }

    private static void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
        {
            // m_SaveGoodsID is the goods id from the last BuyGoods; order id, signature and
            // original JSON go to the shop together, before the consume.
            ShopObject.SaveGoogleInappBuyInfo(mThis.m_SaveGoodsID, result.purchase.orderId, result.purchase.signature, result.purchase.originalJson);
            OnProductPurchasedAction(result.purchase);
        }
        else
        {
            Debug.Info("Product Purchase Failed\n" + result.response.ToString() + " " + result.message + "---SKU" + result.purchase.SKU);
            LoadingManager.inst.HideSoftLoading();
        }

        Debug.Info("Purchased Responce: " + result.response.ToString() + " " + result.message);
    }

    private static void OnProductPurchasedAction(GooglePurchaseTemplate purchase)
    {
        LoadingManager.inst.ShowSoftLoading(0f);

        Debug.Info("OnProductPurchasedAction.............");

        Debug.Info(purchase.SKU + "\n Full order id: " + purchase.orderId);
        consume(purchase.SKU);
    }

    private static void OnProductConsumed(BillingResult result)
    {
        if (result.isSuccess)
        {
            Debug.Info("Product Consumed : " + result.purchase.SKU);

			GoogleProductTemplate product = AndroidInAppPurchaseManager.Instance.Inventory.Products.Find((GoogleProductTemplate item) =>
            {
                return item.SKU == result.purchase.SKU;
            });

            // The product matching the consumed SKU supplies currency code and price for the IAP
            // event sent with the user's uidUser.
            Singleton<GameManager>.Instance.evt_Iap(LDHandler.Inst.m_PlayUser.uidUser.ToString(), result.purchase.SKU, product.PriceCurrencyCode, product.Price.ToString());

            mThis.m_BilingResult = result;
        }
        else
        {
            AndroidMessage.Create("Product Cousume Failed", result.response.ToString() + " " + result.message);
            LoadingManager.inst.HideSoftLoading();
        }
        Debug.Info("Cousume Responce: " + result.response.ToString() + " " + result.message);
    }

    private static void OnBillingConnected(BillingResult result)
    {
        // Removes itself so the setup handler fires once per init.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        LoadingManager.inst.HideSoftLoading();
        if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
            AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
            LoadingManager.inst.ShowSoftLoading(0f);
        }
        Debug.Info("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    private static void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

        Debug.Info(" OnRetrieveProductsFinised () " + result.isSuccess);
        LoadingManager.inst.HideSoftLoading();
        if (result.isSuccess)
        {
            _isInited = true;
            
            Debug.Info("Loaded products names");

            foreach (GoogleProductTemplate template in AndroidInAppPurchaseManager.Instance.Inventory.Products)
            {
                Debug.Info(template.Title);
                Debug.Info(template.PriceCurrencyCode);
                Debug.Info(template.LocalizedPrice);
                Debug.Info(template.OriginalJson);

				Currency = template.PriceCurrencyCode;
            }

            Debug.Info("Inventory.Purchases.Count  : " + AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Count);
            // Leftover purchases at start-up: only the first is handled, by looking its SKU up in
            // the goods map and running BuyGoodsRoutine, which consumes it since a purchase
            // exists, then passing the result to ServerRequestBuyItem on this object's ShopObject.
            // A SKU with no goods entry is left alone.
            if (AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Count > 0)
            {
                LoadingManager.inst.ShowSoftLoading(0f);
                List<GooglePurchaseTemplate> PurchasesList = new List<GooglePurchaseTemplate>(AndroidInAppPurchaseManager.Instance.Inventory.Purchases);
                ShopObject shop = MonoSingle<InappStore>.mThis.GetComponent<ShopObject>();
                Goods goods = null;
                m_InappProductSKU.TryGetValue(PurchasesList[0].SKU, out goods);
                if (goods != null)
                {
                    MonoSingle<InappStore>.mThis.StartCoroutine(MonoSingle<InappStore>.mThis.BuyGoodsRoutine(PurchasesList[0].SKU,
                        (GooglePurchaseTemplate template) =>
                        {
                            shop.ServerRequestBuyItem(goods.goodsId, template);
                        }, null));
                }
            }
        }
        else
        {
            AndroidMessage.Create("Connection Responce", result.response.ToString() + " " + result.message);
        }
        Debug.Info("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    //===========================================================	
    // Pricess Finish
    //===========================================================
    void OnProducsUpdated()
    {
    }



    public bool IsInitialized()
    {
        return _isInited;
    }



    /// <summary>
    /// Returns null when goodsID is not among the loaded inapp goods; otherwise records it for
    /// OnProductPurchased and passes androidAppId as the SKU.
    /// </summary>
    public Coroutine BuyGoods(int goodsID, System.Action<GooglePurchaseTemplate> _Suc, System.Action _Faild)
    {
        Goods goods = null;
        if (m_InappProduct.TryGetValue(goodsID, out goods))
        {
            m_SaveGoodsID = goodsID;
            return StartCoroutine(BuyGoodsRoutine(goods.androidAppId, _Suc, _Faild));
        }
        return null;
    }

    IEnumerator BuyGoodsRoutine(string sku, System.Action<GooglePurchaseTemplate> _Suc, System.Action _Faild)
    {
        Debug.Info("BuyGoodsRoutine() call");
        // Cleared before the request so a result from an earlier purchase cannot end this wait.
        m_BilingResult = null;
        purchase(sku);

        while(m_BilingResult == null)
        {
            yield return null;
        }

        if(m_BilingResult.isSuccess)
        {
            if(_Suc != null)
            {
                _Suc(m_BilingResult.purchase);
                _Suc = null;
            }
        }
        else
        {
            if(_Faild != null)
            {
				_Faild();
				_Faild = null;
            }
        }
    }
}
