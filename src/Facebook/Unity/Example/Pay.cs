/*
 * Draws a product text field and a button that starts a canvas payment for that product, passing
 * the outcome to the result handler.
 */
namespace Facebook.Unity.Example
{
	using Facebook.Unity;
	using UnityEngine;

	class Pay : MenuBase
	{
		private string payProduct = string.Empty;

		public Pay()
		{
		}

		protected override void GetGui()
		{
			this.LabelAndTextField("Product: ", ref this.payProduct);

			if (this.Button("Call Pay"))
			{
				this.CallFBPay();
			}

			GUILayout.Space(10);
		}

		private void CallFBPay()
		{
			FacebookDelegate<IPayResult> callback = this.HandleResult;
			// Buys one unit with action "purchaseitem"; every other optional argument is left
			// null.
			FB.Canvas.Pay(this.payProduct, "purchaseitem", 1, null, null, null, null, null, callback);
		}
	}
}
