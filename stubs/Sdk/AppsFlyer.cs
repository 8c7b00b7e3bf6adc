// Stand-in for the AppsFlyer attribution SDK (the AppsFlyer static class): the calls the game makes.
// Nothing is sent anywhere and no conversion data ever comes back.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void init(string devKey) { }
    public static void setAppID(string appId) { }
    public static void setIsSandbox(bool isSandbox) { }
    public static void setIsDebug(bool isDebug) { }
    public static void setCustomerUserID(string id) { }
    public static void loadConversionData(string callbackObject, string onData, string onError) { }
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
}
