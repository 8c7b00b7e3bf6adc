/*
 * Runs the Google Play Games sign-in, links the player's Play id to a server account, signs up and
 * logs in, then loads user data and returns to the home scene; it also sends analytics events
 * through AppsFlyer. Awake subscribes handlers to static plugin events and OnDestroy removes them.
 * Connecting is a three-step handshake: ConnectRoutine requests device accounts,
 * OnActionAvailableDeviceAccountsLoaded calls Connect, and OnActionConnectionResultReceived stores
 * the result in m_ConnectionResult, which ConnectRoutine polls every frame. After that, the signup
 * response feeds a login request, and the login response starts LoadingUserData.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// True while GPGSLoginRoutine is running, so GPGSLogin will not start a second login
    /// coroutine; it is cleared when the routine ends or the player disconnects.
    /// </summary>
    bool m_StartPlatformLogin;
    /// <summary>
    /// Holds the connection result for the current attempt. ConnectRoutine resets it to null and
    /// OnActionConnectionResultReceived sets it, so a non-null value means the plugin has answered
    /// this attempt.
    /// </summary>
    GooglePlayConnectionResult m_ConnectionResult;

    /// <summary>
    /// Optional hook called from OnActionPlayerDisconnected before the login flag is cleared.
    /// </summary>
    public System.Action ActionPlayerDisconnectedCB;

    #region PlayGames API
    /// <summary>
    /// The plugin events are static, so every handler added here must be removed again in
    /// OnDestroy, or the plugin would keep calling into this instance after it is destroyed.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GooglePlayConnection.ActionConnectionResultReceived += OnActionConnectionResultReceived;
        GooglePlayManager.ActionOAuthTokenLoaded += OnActionOAuthTokenLoaded;
        GooglePlayConnection.ActionConnectionStateChanged += OnActionConnectionStateChanged;
        GooglePlayManager.ActionAvailableDeviceAccountsLoaded += OnActionAvailableDeviceAccountsLoaded;
        GooglePlayConnection.ActionPlayerDisconnected += OnActionPlayerDisconnected;
        GooglePlayManager.ActionAchievementsLoaded += OnAchivmentsLoaded;
    }
    /// <summary>
    /// Unlocks the Play achievement mapped to the given type. It does nothing when not on a mobile
    /// platform, when the table has no entry for the type, when the loaded list already shows it
    /// unlocked, or when there is no connection.
    /// </summary>
    public void ClearPlatformAchivements(StoreAchievementType type)
    {

        _Datatable.StoreAchievement findData;
        if (Application.isMobilePlatform)
        {
            if (Datatable.Inst.dtStoreAchievement.TryGetValue((int)type, out findData))
            {
                string key = string.Empty;
                key = findData.googlePlayGameId;
                if (!IsCompleteAchivements(key))
                {
                    if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
                        SA_Singleton<GooglePlayManager>.Instance.UnlockAchievement(key);
                }
            }
        }
    }
    /// <summary>
    /// Gets the Android advertising id by making JNI calls on the current Unity activity. Any
    /// exception is swallowed and yields the empty string, so callers such as the login request
    /// always get a string.
    /// </summary>
    public static string AdvertisingIdentifier()
    {
        try
        {
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass client = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
            AndroidJavaObject adInfo = client.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);

            bool isLimitAdTrackingEnabled = adInfo.Call<bool>("isLimitAdTrackingEnabled");
            string advertisingId = adInfo.Call<string>("getId").ToString();

            return advertisingId;
        }
        catch
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Reads the network country ISO from the Android telephony service and upper-cases it, e.g.
    /// "kr" becomes "KR". Exceptions are logged and leave the result at the empty string.
    /// </summary>
    public static string CountryCode()
    {
        string deviceCountry = string.Empty;
        try
        {
            using (AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
            {
                try
                {
                    // getSystemService is given the service name read from the static
                    // TELEPHONY_SERVICE constant on the activity.
                    using (AndroidJavaObject phoneManager = currentActivity.Call<AndroidJavaObject>("getSystemService", currentActivity.GetStatic<string>("TELEPHONY_SERVICE")))
                    {
                        deviceCountry = phoneManager.Call<string>("getNetworkCountryIso");
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
        return deviceCountry.ToUpper();
    }
    /// <summary>
    /// Keeps the screen from dimming for the whole session and sets up AppsFlyer once, when this
    /// manager starts.
    /// </summary>
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        InitAppsFlyer();
    }
    /// <summary>
    /// Coroutine that first waits one frame, then, if asked, fetches user data from the server and
    /// waits for that request. After that it rebuilds the datatable lists, goes to the home scene
    /// and marks loading as OK. endCB is only passed on to the user-data request, so it is not
    /// called here when isUserData is false.
    /// </summary>
    public IEnumerator LoadingUserData(bool isUserData, System.Action endCB = null, bool isInitUserData = false)
    {
        yield return null;

        if (isUserData)
        {
            yield return StartCoroutine(LDHandler.Inst.Req_UserDataRoutine(endCB, isInitUserData));
        }
        // These lists are rebuilt only after the optional user-data request has finished.
        Datatable.Inst.dungeonInfoRewardDictionary.Clear();
        Datatable.Inst.MakeDungeonInfoRewardList();
        Datatable.Inst.MakeItemRecipeWithMaterialList();

        // The scene change and the OK load state come last, after the tables have been rebuilt.
        GameSceneManager.Instance.GoHome();
        Global.Inst.loadState = Global.LoadState.OK;
    }
    #endregion
    #region PlatformLogin API
    /// <summary>
    /// Returns the started coroutine so a caller can yield on it. It returns null when a login is
    /// already running.
    /// </summary>
    public Coroutine GPGSLogin()
    {
        Debug.LogWarning("GPGSLogin()");
        if (!m_StartPlatformLogin)
            return StartCoroutine(GPGSLoginRoutine());
        return null;
    }

    /// <summary>
    /// Only clears the plugin's default account; it does not change m_StartPlatformLogin or the
    /// locally saved login data.
    /// </summary>
    public void GPGSLogout()
    {
        Debug.LogInfo("Try GPGSLogout()");
        GooglePlusAPI.Instance.ClearDefaultAccount();
    }
    #endregion

    #region PlatformLogin API
    /// <summary>
    /// Opens the platform's achievement screen.
    /// </summary>
    public void ShowAchivement()
    {
        SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
    }

    /// <summary>
    /// True only if the loaded achievement list has an entry with this id that is in the unlocked
    /// state. An incremental achievement that still has steps left counts as not complete.
    /// </summary>
    public bool IsCompleteAchivements(string key)
    {
        return SA_Singleton<GooglePlayManager>.Instance.Achievements.Find(achivement =>
        {
            return (achivement.Id == key) &&
                   (achivement.State == GPAchievementState.STATE_UNLOCKED);
        }) != null;
    }
    /// <summary>
    /// Runs after LoadAchievements, which is started on a successful connection. It only logs each
    /// achievement's fields, and does nothing when the load fails.
    /// </summary>
    void OnAchivmentsLoaded(GooglePlayResult result)
    {
        if (result.IsSucceeded)
        {
            foreach(var achivement in SA_Singleton<GooglePlayManager>.Instance.Achievements)
            {
                Debug.Info(achivement.Id);
                Debug.Info(achivement.Name);
                Debug.Info(achivement.Description);
                Debug.Info(achivement.Type);
                Debug.Info(achivement.State);
                Debug.Info(achivement.CurrentSteps);
                Debug.Info(achivement.TotalSteps);

            }
            Debug.Log("Total Achievements:" + SA_Singleton<GooglePlayManager>.Instance.Achievements.Count);
        }
    }
    /// <summary>
    /// Tells the optional subscriber first, then clears the flag so a new GPGSLogin can start.
    /// </summary>
    void OnActionPlayerDisconnected()
    {
        Debug.LogWarning("PlayerDisconnected...()");
        if (ActionPlayerDisconnectedCB != null)
            ActionPlayerDisconnectedCB();
        m_StartPlatformLogin = false;
    }

    /// <summary>
    /// linkCB receives the current and target account info plus the Play player id, but only when
    /// the server reports that this Play id belongs to a different account.
    /// </summary>
    public void GPGSCheckAccount(System.Action<IDictionary, IDictionary, string> linkCB)
    {
        Debug.LogWarning("GPGSCheckAccount()");
        StartCoroutine(GPGSCheckAccountRountine(linkCB));
    }
    /// <summary>
    /// Connects first if needed, then asks the server whether the Play player id is already linked
    /// to an account other than the current uid.
    /// </summary>
    IEnumerator GPGSCheckAccountRountine(System.Action<IDictionary, IDictionary, string> linkCB)
    {
        if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
            yield return StartCoroutine(ConnectRoutine());
            string msg = "Curren Token is : " + (string.IsNullOrEmpty(SA_Singleton<GooglePlayManager>.Instance.loadedAuthToken) ? "empty" : "loaded");
            Debug.Info(msg);
            msg = "currentAccount is : " + SA_Singleton<GooglePlayManager>.Instance.currentAccount;
            Debug.Info(msg);
        }

        string aid = SA_Singleton<GooglePlayManager>.Instance.player.playerId;
        string email = SA_Singleton<GooglePlayManager>.Instance.currentAccount;
        var ReqAccout = ReqObject.Create(REQ_CMDS.checkAccountLink)
              .AddParam("uidUser", LDHandler.Inst.privateData.uid)
              .AddParam("aid", aid)
              .AddParam("store", "google");
        using (var hander = PacketHandler.Request(ReqAccout
         , (recv) =>
         {
             Debug.LogWarning("checkAccountLink Sucess...");
             IDictionary result = recv.GetData(RES_CMDS.AccountLinkCheckInfo);
             IDictionary targetInfo = (IDictionary)result["targetInfo"];
             // A target that is a different, non-empty account goes to the caller to decide.
             // Otherwise the id is bound to the current uid. Example: isSameAccount false with a
             // filled targetInfo calls linkCB; isSameAccount true calls AssignAccount.
             if (!Convert.ToBoolean(result["isSameAccount"]) && targetInfo != null && targetInfo.Keys.Count > 0)
             {
                 if (linkCB != null)
                     linkCB((IDictionary)result["currentInfo"], (IDictionary)result["targetInfo"], aid);
             }
             else
             {
                 AssignAccount(LDHandler.Inst.privateData.uid);
             }
         }
         , (obj) =>
         {
             Debug.LogError(obj);
         },true,true))
        {
            // Waiting inside the using block keeps the handler alive until its response has
            // arrived, and it is disposed only after that.
            while (!hander.isDone)
                yield return null;
        }
    }
    /// <summary>
    /// Binds the Play player id to the given uid on the server. On success it runs the signup and
    /// login flow for that id.
    /// </summary>
    public void AssignAccount(long uid)
    {
        Debug.LogWarning("AssignAccount");
        StartCoroutine(AssignAccountRoutine(uid));
    }
    IEnumerator AssignAccountRoutine(long uid)
    {
        string aid = SA_Singleton<GooglePlayManager>.Instance.player.playerId;
        var ReqAccout = ReqObject.Create(REQ_CMDS.assignAccount)
               .AddParam("uidUser", uid)
               .AddParam("aid", aid)
               .AddParam("store", "google")
               .AddParam("placeAt", "main");
        using (var hander = PacketHandler.Request(ReqAccout
         , (recv) =>
         {
             Debug.LogWarning("assignAccount Sucess...");
             // Signup runs as a separate coroutine, so AssignAccountRoutine finishes without
             // waiting for the login to complete.
             StartCoroutine(GoogleSignUpRoutine(aid));
         }
         , (obj) =>
         {
             Debug.LogError(obj);
         }, true, true))
        {
            while (!hander.isDone)
                yield return null;
        }
    }

    /// <summary>
    /// Starts the handshake by asking for device accounts. It then polls once per frame for
    /// m_ConnectionResult and has no timeout, so it keeps waiting until the plugin reports a
    /// result.
    /// </summary>
    IEnumerator ConnectRoutine()
    {
        Debug.Info("ConnectRoutine() start...");
        // Reset so that a result left over from an earlier attempt is not taken as the answer to
        // this one.
        m_ConnectionResult = null;
        SA_Singleton<GooglePlayManager>.Instance.RetrieveDeviceGoogleAccounts();
        while (true)
        {
            if (m_ConnectionResult != null)
            {
                if (m_ConnectionResult.code != GP_ConnectionResultCode.SUCCESS)
                {
                    Debug.LogError("ConnectRoutine fail StopRoutine code.." + m_ConnectionResult.code);
                    // On a failure code the routine ends early and skips the account-count log. A
                    // coroutine yielding on it resumes just as it would after success.
                    yield break;
                }
                else
                {
                    Debug.LogWarning("m_ConnectionResult.IsSuccess is " + m_ConnectionResult.IsSuccess);
                    break;
                }
            }
            yield return null;
        }
        string msg = "account Count is " + SA_Singleton<GooglePlayManager>.Instance.deviceGoogleAccountList.Count;
        Debug.Info(msg);
        Debug.Info("ConnectRoutine() end...");
    }
    /// <summary>
    /// Sets the login flag, connects if needed, runs signup and login with the Play player id, then
    /// clears the flag.
    /// </summary>
    IEnumerator GPGSLoginRoutine()
    {

        Debug.Info("GPGSLoginRoutine()");
        m_StartPlatformLogin = true;
        Debug.LogWarning("GPGSLoginRoutine first state " + GooglePlayConnection.State);
        if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
            yield return StartCoroutine(ConnectRoutine());
            string msg = "Curren Token is : " + (string.IsNullOrEmpty(SA_Singleton<GooglePlayManager>.Instance.loadedAuthToken) ? "empty" : "loaded");
            Debug.Info(msg);
            msg = "currentAccount is : " + SA_Singleton<GooglePlayManager>.Instance.currentAccount;
            Debug.Info(msg);
        }
        string email = SA_Singleton<GooglePlayManager>.Instance.currentAccount;
        string aid = SA_Singleton<GooglePlayManager>.Instance.player.playerId;

        Debug.Info("GPGSLogin() Send signup");
        // Yielding the IEnumerator directly makes Unity run it nested, so the flag is cleared only
        // after both the signup and login requests are done.
        yield return GoogleSignUpRoutine(aid);
        m_StartPlatformLogin = false;
    }

    public void GoogleSignUp(string aid)
    {
        StartCoroutine(GoogleSignUpRoutine(aid));
    }
    /// <summary>
    /// The signup request returns a uid and passcode, which are stored in privateData. They are
    /// then used in a login request that also sends platform, advertising id, version, language and
    /// region. The login response supplies the token and the isUserData flag that LoadingUserData
    /// uses.
    /// </summary>
    IEnumerator GoogleSignUpRoutine(string aid)
    {
        var ReqAccout = ReqObject.Create(REQ_CMDS.signup)
                .AddParam("accountType", "google")
                .AddParam("aid", aid);
        // The Play id is saved locally before the request is sent, so it is stored whatever the
        // signup outcome is.
        LDHandler.Inst.SaveUserGoogleLoginData(aid);
        using (var hander = PacketHandler.Request(ReqAccout
         , (recv) =>
         {
             Debug.LogWarning("GPGSLogin Login Sucess...");
         }
         , (obj) =>
         {
             Debug.LogError(obj);
         }, true, true))
        {
            while (!hander.isDone)
                yield return null;

            Debug.LogWarning("hander.isSucess is " + hander.isSucess);
            // Login is sent only after a successful signup. On failure an alert shows the
            // handler's network error code instead.
            if (hander.isSucess)
            {
                IDictionary result = hander.RecveData.GetData(RES_CMDS.signup);
                long uid = System.Convert.ToInt64(result["uidUser"]);
                string passCode = System.Convert.ToString(result["passcode"]);
                LDHandler.Inst.privateData.SetData(uid, passCode);
                string Language = Global.Inst.LoadLanguageConfig();
                // The version is sent as Version + "." + BuildNumber, e.g. Version "1.2" and build
                // 34 give "1.2.34".
                var ReqLogin = ReqObject.Create(REQ_CMDS.login)
                   .AddParam("uidUser", LDHandler.Inst.privateData.uid)
                   .AddParam("passcode", LDHandler.Inst.privateData.passcode)
                   .AddParam("platform",PublishOption.Platform)
                   .AddParam("idfa", AdvertisingIdentifier())
                   .AddParam("version",PublishOption.Version+"."+ PublishOption.BuildNumber)
                   .AddParam("lang", Language)
                   .AddParam("region", CountryCode());
                using (var loginHandler = PacketHandler.Request(ReqLogin
                 , (recv) =>
                 {
                     IDictionary login = recv.GetData(RES_CMDS.login);
                     LDHandler.Inst.Token = System.Convert.ToString(login["token"]);

                     // bool.Parse accepts "True" or "false" in any case, but throws on other forms
                     // such as "1".
                     bool isUserData = bool.Parse(login["isUserData"].ToString());

                     // serverType is optional in the login response. The connect server is only
                     // switched when the server sends it.
                     if (login.Contains("serverType"))
                     {
                         PublishOption.SetConnectServer(Convert.ToString(login["serverType"]));
                     }
                     // The analytics login event is sent before user data starts loading.
                     GameManager.Instance.evt_Login(uid.ToString());

                     // Loads with isInitUserData set, and passes GameDataManager's init as the
                     // callback for the user-data request.
                     StartCoroutine(LoadingUserData(isUserData, ()=> {
                         GameDataManager.inst.InitManagerInit();
                     }, isInitUserData : true));
                 }, null,true, true))
                {
                    while (!loginHandler.isDone)
                        yield return null;
                }
            }
            else
            {
                AlertManager.inst.ShowAlertView("Login Fail", "Login Fail\nNet ErrorCode : " + hander.errorCode, new string[]{"Retry"},false,(view, btn) =>
                {
                });

            }
        }
    }
    /// <summary>
    /// Asks the server whether the email belongs to an allowed tester. Only the INVALID_TESTER_USER
    /// error is handled: it shows a localized popup whose confirm button logs out of the Play
    /// account. Any other error is ignored.
    /// </summary>
    IEnumerator CheckTestGoogleId(string email)
    {
        var ReqAccout = ReqObject.Create(REQ_CMDS.checkTesterUser)
               .AddParam("email", email);
        Debug.LogWarning(email);
        using (var hander = PacketHandler.Request(ReqAccout
             , (recv) =>
             {
                 Debug.LogWarning("CheckTestGoogleId Sucess...");
             }
             , (obj) =>
             {
                 if (obj.ToString() == "INVALID_TESTER_USER")
                 {
                     Debug.LogWarning("error INVALID TESTER USER");
                     AlertManager.inst.ShowAlertView(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.TITLE_POPUP_NOTCBTUSER_TITLE),
                         TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.TITLE_POPUP_NOTCBTUSER_DESC),
                         new string[] { TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM) },
                         false, (view, btn) =>
                         {
                             GPGSLogout();
                         });
                 }
             },true,true))
        {
            while (!hander.isDone)
                yield return null;

            Debug.LogWarning("hander.isSucess is " + hander.isSucess);
        }
    }

    /// <summary>
    /// Second step of the handshake: once the device accounts are known, it asks the plugin to
    /// connect.
    /// </summary>
    void OnActionAvailableDeviceAccountsLoaded(List<string> accountList)
    {
        string msg = "Device account Count is " + SA_Singleton<GooglePlayManager>.Instance.deviceGoogleAccountList.Count;
        Debug.LogInfo(msg);
        Debug.LogInfo("Try GooglePlayConnection.Instance.Connect()...");
        SA_Singleton<GooglePlayConnection>.Instance.Connect();
    }
    /// <summary>
    /// Third step: stores the result for ConnectRoutine to pick up. On success it also starts
    /// loading achievements, which ends in OnAchivmentsLoaded.
    /// </summary>
    void OnActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        Debug.LogInfo("OnActionConnectionResultReceived() : " + result.code);
        m_ConnectionResult = result;
        if (result.IsSuccess)
        {
            SA_Singleton<GooglePlayManager>.Instance.LoadAchievements();
        }
    }
    void OnActionConnectionStateChanged(GPConnectionState state)
    {
        Debug.LogInfo("OnActionConnectionStateChanged() : " + state);
    }

    /// <summary>
    /// Removes exactly the six handlers that Awake added.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        GooglePlayConnection.ActionPlayerDisconnected -= OnActionPlayerDisconnected;
        GooglePlayConnection.ActionConnectionResultReceived -= OnActionConnectionResultReceived;
        GooglePlayConnection.ActionConnectionStateChanged -= OnActionConnectionStateChanged;
        GooglePlayManager.ActionAvailableDeviceAccountsLoaded -= OnActionAvailableDeviceAccountsLoaded;
        GooglePlayManager.ActionOAuthTokenLoaded -= OnActionOAuthTokenLoaded;
        GooglePlayManager.ActionAchievementsLoaded -= OnAchivmentsLoaded;
    }
    void OnActionOAuthTokenLoaded(string token)
    {
        Debug.Info("OnActionOAuthTokenLoaded()... token : " + (string.IsNullOrEmpty(token) ? "empty" : "loaded"));
    }
    #endregion

    #region conversionValue API

    /// <summary>
    /// Sandbox mode is turned on for test builds before init. The callback method names given to
    /// loadConversionData match the public handlers below, which only log what they receive.
    /// </summary>
    void InitAppsFlyer()
    {
        if (PublishOption.IsOption(PublishOption.OptionType.TestVersion))
        {
            AppsFlyer.setIsSandbox(true);
        }
        AppsFlyer.init(PublishOption.AppsFlyerKey);
        AppsFlyer.setAppID(PublishOption.BundleName);
        AppsFlyer.setIsDebug(true);
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
        Debug.Info("GameManager.InitAppsFlyer  called..");
    }

    public void didReceiveConversionData(string conversionData)
    {
        Debug.Info("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);
    }

    public void didReceiveConversionDataWithError(string error)
    {
        Debug.Info("AppsFlyerTrackerCallbacks:: got conversion data error = " + error);

    }

    public void didFinishValidateReceipt(string validateResult)
    {
        Debug.Info("AppsFlyerTrackerCallbacks:: got didFinishValidateReceipt  = " + validateResult);

    }

    public void didFinishValidateReceiptWithError(string error)
    {
        Debug.Info("AppsFlyerTrackerCallbacks:: got idFinishValidateReceiptWithError error = " + error);

    }

    public void onAppOpenAttribution(string validateResult)
    {
        Debug.Info("AppsFlyerTrackerCallbacks:: got onAppOpenAttribution  = " + validateResult);

    }

    public void onAppOpenAttributionFailure(string error)
    {
        Debug.Info("AppsFlyerTrackerCallbacks:: got onAppOpenAttributionFailure error = " + error);

    }

    public void onInAppBillingSuccess()
    {
        Debug.Info("AppsFlyerTrackerCallbacks:: got onInAppBillingSuccess succcess");

    }

    public void onInAppBillingFailure(string error)
    {
        Debug.Info("AppsFlyerTrackerCallbacks:: got onInAppBillingFailure error = " + error);

    }

    /// <summary>
    /// Sends a purchase event using AppsFlyer's af_currency and af_revenue keys, with the price
    /// passed through as the given string. Nothing is sent when isEnableSend is false.
    /// </summary>
    public void evt_Iap(string uid, string sku, string currency, string price)
    {
        if (!isEnableSend) return;

        Debug.Info("GameManger.evt_Iap  called..");
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("uid", uid);
        eventValue.Add("item_sku", sku);
        eventValue.Add("af_currency", currency);
        eventValue.Add("af_revenue", price);

        AppsFlyer.trackRichEvent("evt_Iap", eventValue);
    }

    /// <summary>
    /// Sets the customer user id to the uid before sending the login event, so the event is tied to
    /// that user.
    /// </summary>
    public void evt_Login(string uid)
    {
        if (!isEnableSend) return;

        Debug.Info("GameManger.evt_Login  called..");
        AppsFlyer.setCustomerUserID(uid);
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("uid", uid);

        AppsFlyer.trackRichEvent("evt_Login", eventValue);
    }

    public void evt_LevelUp(int level)
    {
        if (!isEnableSend) return;

        Debug.Info("GameManger.evt_LevelUp : " + level);
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("level", level.ToString());
        // The level is part of the event name, e.g. level 5 sends "evt_LevelUp_5", so each level
        // becomes its own event that also carries a "level" value.
        AppsFlyer.trackRichEvent("evt_LevelUp_" + level, eventValue);
    }

    public void evt_EndTutorial(string uid)
    {
        if (!isEnableSend) return;

        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("uid", uid);
        AppsFlyer.trackRichEvent("evt_EndTutorial", eventValue);
    }

    /// <summary>
    /// True only for non-test builds connected to the prod server. Every evt_ method returns early
    /// otherwise.
    /// </summary>
    public bool isEnableSend { get { return !PublishOption.IsTestVersion && PublishOption.ConnectedServerType == ConnectServerType.prod; } }
    #endregion
}
