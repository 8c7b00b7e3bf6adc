using UnityEngine;
using Xunit;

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
			Assert.False(loading.IsShowingLoading()); // the failed purchase released the loading cover
		}
		finally
		{
			Application.platform = platform;
			Datatable.Inst.dtGoods.Remove(goods.goodsId);
		}
	}
}
