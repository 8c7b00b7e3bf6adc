// Stand-in for the Facebook SDK for Unity (Facebook.Unity): FB with the calls the example menus make, the result
// types and FacebookDelegate, Constants, and MenuBase, the base of the example menus (Facebook.Unity.Example).
// There is no Facebook on this device: each call answers its callback at once with an error result, so nothing is paid.
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }
    public interface IPayResult : IResult { }
    public interface IAppLinkResult : IResult { }
    public interface IAccessTokenRefreshResult : IResult { }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    class ErrorResult : IPayResult, IAppLinkResult, IAccessTokenRefreshResult
    {
        public string Error => "Facebook is not available";
        public bool Cancelled => false;
        public string RawResult => "{\"error\":\"" + Error + "\"}";
    }

    public static class Constants
    {
        public static bool IsMobile => Application.isMobilePlatform;
    }

    public static class FB
    {
        static void Answer<T>(FacebookDelegate<T> callback) where T : IResult => callback?.Invoke((T)(IResult)new ErrorResult());

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) => Answer(callback);

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null) => Answer(callback);
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null) => Answer(callback);
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null) => Answer(callback);
        }
    }
}

namespace Facebook.Unity.Example
{
    /// A menu of the SDK's example scene: OnGUI runs GetGui, whose buttons and fields are the engine's GUI.
    public abstract class MenuBase : MonoBehaviour
    {
        int row;
        public string LastResponse { get; private set; } = string.Empty;

        protected abstract void GetGui();

        void OnGUI()
        {
            row = 0;
            GetGui();
        }

        Rect NextRow() => new Rect(10, 10 + 60 * row++, 400, 50);

        protected bool Button(string label) => GUI.Button(NextRow(), label);

        protected void LabelAndTextField(string label, ref string text) => text = GUI.TextField(NextRow(), text);

        protected void HandleResult(IResult result)
        {
            if (result == null) LastResponse = "Null Response";
            else if (!string.IsNullOrEmpty(result.Error)) LastResponse = "Error Response: " + result.Error;
            else if (result.Cancelled) LastResponse = "Cancelled Response: " + result.RawResult;
            else LastResponse = "Success Response: " + result.RawResult;
        }
    }
}
