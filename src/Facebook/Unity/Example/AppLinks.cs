/*
 * Example menu that fetches the app link. On mobile only, it also offers to fetch deferred app
 * link data, and each result goes to HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class AppLinks : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Get App Link"))
            {
                FB.GetAppLink(this.HandleResult);
            }

            if (Constants.IsMobile)
            {
                if (this.Button("Fetch Deferred App Link"))
                {
                    FB.Mobile.FetchDeferredAppLinkData(this.HandleResult);
                }
            }
        }
    }
}
