/*
 * Example menu with one button that refreshes the current access token and passes the result to
 * HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class AccessTokenMenu : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Refresh Access Token"))
            {
                FB.Mobile.RefreshCurrentAccessToken(this.HandleResult);
            }
        }
    }
}
