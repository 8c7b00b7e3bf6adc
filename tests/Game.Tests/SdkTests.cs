using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// A popup's LeanTween open and close run over the engine stand-in's frames.
    [Collection("engine")]
    public class SdkTweenTests
    {
        [Fact]
        public void RewardInfoTextPopupOpensAndClosesByItsTweens()
        {
            Engine.Reset();
            var popup = new GameObject("RewardInfoTextPopup").AddComponent<RewardInfoTextPopup>();
            Image image = popup.GetComponentInChildren<Image>(true);

            popup.SetData("Sword", Vector3.zero);
            Engine.Run(6); // 0.2 s: the 0.1 s open tween has reached its scale
            Assert.Equal(new Vector3(1f, -1f, 1f), image.transform.localScale);
            Assert.True(popup.gameObject.activeSelf);

            Engine.Run(54); // Hide runs at 1.5 s; its close tween's onComplete deactivates the popup
            Assert.False(popup.gameObject.activeSelf);
        }
    }

    /// A purchase through InappStore on a phone: the billing stand-in answers unpaid.
    [Collection("engine")]
    public class SdkBillingTests
    {
        [Fact]
        public void PurchaseThroughInappStoreIsAnsweredUnpaid()
        {
            Engine.Reset();
            PlayerPrefs.DeleteKey("BuyInfo");
            var goods = new _Datatable.Goods { goodsId = 990001, inAppType = (int)InAppType.inapp, androidAppId = "test.gems.100" };
            Datatable.Inst.dtGoods[goods.goodsId] = goods;
            var platform = Application.platform;
            Application.platform = RuntimePlatform.Android;
            try
            {
                var loading = new GameObject("LoadingManager").AddComponent<LoadingManager>();
                var store = new GameObject("InappStore").AddComponent<InappStore>(); // on a phone OnEnable registers the goods
                bool paid = false;
                Assert.NotNull(store.BuyGoods(goods.goodsId, purchase => paid = true, null));
                Engine.Run(10);

                Assert.False(paid);
                Assert.False(PlayerPrefs.HasKey("BuyInfo")); // no receipt is kept for the server to deliver
                Assert.Empty(AndroidInAppPurchaseManager.Instance.Inventory.Purchases);
                Assert.False(loading.IsShowingLoading()); // the failed purchase released the loading cover
            }
            finally
            {
                Application.platform = platform;
                Datatable.Inst.dtGoods.Remove(goods.goodsId);
            }
        }
    }
}
