/*
 * Runs the title scene. It checks the app version with the server, loads data tables and object
 * resources behind a progress slider, then logs the player in and starts loading user data.
 * StartRoutine does this in order: it waits for SingRouter, then for CheckVersion, then for the
 * Global initialized event that sets m_Initialized. On mobile, LoginUIInit sets up the login
 * buttons; on other platforms, saved credentials are used directly or the device login popup asks
 * for them. Guest sign-up and ID/password login both store the server token, fire GameManager's
 * login event and start GameManager.LoadingUserData, unless a caller passes its own continuation.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TitleLogic : SceneLogic<TitleLogic>
{
    [SerializeField]
    private DownLoadSlider  m_DownLoadSlider;
    [SerializeField]
    Button m_TouchScreenButton;
    [SerializeField]
    Button m_GoogleButton;
    [SerializeField]
    LoginPopup loginPopup;
    [SerializeField]
    DeviceLoginPopup deviceLoginPopup;
    [SerializeField]
    AccountSettingPopup accountSettingPopup;
    [SerializeField]
    GooglePlaySelectDataPopup googlePlaySelectDataPopup;
    [SerializeField]
    TermPopup termPopup;

    /// <summary>
    /// Set only by onGlobalInitialized; StartRoutine polls it every frame before creating objects.
    /// </summary>
    bool            m_Initialized;

    protected override void Awake()
    {
        base.Awake();
        var gm = GameManager.Instance;
        
        // BuiltInTable Loading
        if (!BuiltInStringTable.Instance.isLoaded)
        {
            // Loaded once here because the version-check alerts read their confirm label from this
            // table before the data tables are loaded.
            BuiltInStringTable.Instance.Load();
        }
        
        //씬이 시작되면 archive Panel이 활성화 되어 있으면 안되기 때문에 꺼주도록 한다.
        if(GameDataManager.inst.letterBox != null)
        {
            Destroy(GameDataManager.inst.letterBox.gameObject);
            
            //다음 타이틀 진입시 letterBox 초기화 가능토록
            GameDataManager.inst.letterBox = null;
        }

        // The slider and login controls start hidden; StartRoutine and LoginUIInit show them when
        // their step is reached.
        m_DownLoadSlider.gameObject.SetActive(false);
        m_TouchScreenButton.gameObject.SetActive(false);
        m_GoogleButton.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        // Caps the title scene at 30 frames per second.
        Application.targetFrameRate = 30;
        // Awake 시점에 초기화하기 위해서 Global을 Reference 한다.
        var gm = GameManager.Instance;

        base.Start();

        var noticeManager = NoticeManager.Instance;
        // Clears any pending local notifications each time the title scene starts.
        NotificationManager.Instance.CancelAll();
        StartCoroutine(StartRoutine());
    }
	private IEnumerator StartRoutine()
	{
		// Turns off the base class's back button handling for the whole title flow.
		isUseBackButton = false;

        while (!SingRouter.Instance.OK) yield return null;

        // If the version check does not pass, this never returns and nothing below runs.
        yield return StartCoroutine(CheckVersion());

        m_DownLoadSlider.gameObject.SetActive(true);

		m_DownLoadSlider.SetState(DownLoadSlider.State.Loading);
        m_DownLoadSlider.UpdateLoadingValue(0f);

        // Datatable reports progress as an index and a total. The float casts avoid integer
        // division: 3 of 12 tables gives 0.25 rather than 0.
        Datatable.Inst.evtDatableLoad = (index, max) => {
            m_DownLoadSlider.UpdateLoadingValue((float)index / (float)max);
        };
        //DataTable에 file을 읽고
        Global.Inst.evtGlobalInitialized += onGlobalInitialized;

        // The handler is attached before Global starts, so the event is caught even if
        // initialization finishes during this call.
        Global.Inst.Start();    // Global Script 내부에서 초기화

		while (!m_Initialized) yield return null;

        // Object creation uses the same slider for its own progress, so the slider stays visible
        // until this finishes.
        yield return Singleton<ObjectFactory>.Instance.Init(m_DownLoadSlider);

        DarkTonic.MasterAudio.MasterAudio.Instance._masterAudioVolume = SettingManager.Inst.seVolume;

        // The slider is hidden before any login UI or popup appears.
        m_DownLoadSlider.gameObject.SetActive(false);

        if (Application.isMobilePlatform)
        {
            // Without a saved login file, the platform sign-in runs first. LoginUIInit is set as
            // the disconnected callback so the login buttons still appear if that sign-in drops.
            if(!LDHandler.Inst.IsExistUserLoginFile())
            {
                GameManager.Instance.ActionPlayerDisconnectedCB = LoginUIInit;
                yield return GameManager.Instance.GPGSLogin();
            }
            else
            {
                LoginUIInit();
            }
            
        }
        else
        {
            //이전에 로그인 정보가 있으면
            if (LDHandler.Inst.LoadUserLoginData())
            {
                //로그인 처리를 한다.
                yield return LoginCheckIDPW(LDHandler.Inst.UserLoginData.ID, LDHandler.Inst.UserLoginData.PASSWORD, "pc");
            }
            else//최초 실행 유저
            {
                //기존 로그인 유저인지 확인 한 후 
                //1. 기존 로그인 유저 -> ID, PW 직접 입력
                //2. 신규 유저 -> 회원가입
                deviceLoginPopup.SetData((id, pw) =>
                {
                    // The first popup callback logs in with the entered ID and password; the
                    // second starts guest sign-up through the terms popup.
                    LoginCheckIDPW(id, pw, "pc");
                }
                , () =>
                {
                    SignupGuestCB();
                });
            }

        }
	}


    #region Sender
    /// <summary>
    /// Lets callbacks start sign-up without handling the coroutine themselves.
    /// </summary>
    Coroutine SignUpGuest(string platform)
    {
        return StartCoroutine(SignUpGuestRoutine(platform));
    }

    IEnumerator SignUpGuestRoutine(string platform)
    {


        Debug.LogWarning("SignUpGuest Send...Start");
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.signup)
        .AddParam("accountType", "guest");

        using (var hander = PacketHandler.Request(ReqAccout, (recv) => 
            {
                Debug.LogWarning("SignUpGuest Sucess...");
            }, (obj) => { 
                Debug.LogError(obj); 
            }, true, true))
        {
            while (!hander.isDone) yield return null;

            // On success the reply must contain uidUser and passcode. They become the stored
            // credentials and are sent straight back in a login request.
            if (hander.isSucess)
            {
                IDictionary dic = hander.RecveData.GetData(RES_CMDS.signup);
                Debug.LogWarning(dic.Keys.Count);

                long uid = Convert.ToInt64(dic["uidUser"]);
                string passCode = Convert.ToString(dic["passcode"]);
                LDHandler.Inst.privateData.SetData(uid, passCode);

                // The saved ID is the ConvertUIDUser form of uid; LoginCheckRoutine runs a saved
                // ID through ConvertUIDUser again before sending it.
                LDHandler.Inst.SaveUserGuestLoginData(LDHandler.ConvertUIDUser(uid).ToString(), passCode);

               
                string Language = Global.Inst.LoadLanguageConfig();

                ReqObject ReqLogin = ReqObject.Create(REQ_CMDS.login)
               .AddParam("uidUser", LDHandler.Inst.privateData.uid)//uid, 0000
               .AddParam("passcode", LDHandler.Inst.privateData.passcode)
               .AddParam("platform", PublishOption.Platform)
               .AddParam("idfa", GameManager.AdvertisingIdentifier())
               .AddParam("version", PublishOption.Version + "." + PublishOption.BuildNumber)
               .AddParam("lang", Language)
               .AddParam("region", GameManager.CountryCode());
                using (var loginHandler = PacketHandler.Request(ReqLogin,
                     (recv) =>
                     {
                         IDictionary dic1 = recv.GetData(RES_CMDS.login);
                         
                         LDHandler.Inst.Token = System.Convert.ToString(dic1["token"]);

                         // isUserData is parsed from its string form and passed on to
                         // LoadingUserData.
                         bool isRemainData = bool.Parse(dic1["isUserData"].ToString());

                         // serverType is optional; when present it is handed to
                         // PublishOption.SetConnectServer before loading begins.
                         if (dic1.Contains("serverType"))
                         {
                             PublishOption.SetConnectServer(Convert.ToString(dic1["serverType"]));
                         }
                         GameManager.Instance.evt_Login(uid.ToString());
                         // Loading runs as its own coroutine, so this routine ends after the login
                         // reply without waiting for the load.
                         StartCoroutine(GameManager.Instance.LoadingUserData(isRemainData, null, false));

                     }, null, true, true))
                {
                    while (!loginHandler.isDone) yield return null;
                }
            }
            else
            {

                // A failed sign-up shows an alert whose confirm button starts a new sign-up
                // attempt with the same platform; this routine then ends.
                AlertManager.inst.ShowAlertView(
                    TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.OPTION_POPUP_LOGINFAIL_TITLE),
                    TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.OPTION_POPUP_LOGINFAIL_TEXT),
                    new string[] { TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM) },
                    false,
                    (view, btn) =>
                    {
                        SignUpGuest(platform);
                    }
                );

            }
        }
        
    }



    /// <summary>
    /// Holds up the title flow until the server confirms that the app version is accepted.
    /// </summary>
    IEnumerator CheckVersion()
    {
        string store = string.Empty;
        store = "google";


        Debug.LogWarning("Version Check Send...Start");

        // Starts false, so a null response dictionary or any request failure leaves it false and
        // leads to the update alert below.
        bool isPassVersion = false;

        ReqObject ReqVersionCheck = ReqObject.Create(REQ_CMDS.version)
                                                 .AddParam("appVersion", PublishOption.Version)
                                                 .AddParam("store", store)
                                                 ;
        using (var hander = PacketHandler.Request(ReqVersionCheck, 
            (recv) => 
            {
                Debug.LogWarning("Version Check Sucess...");

                IDictionary dic = recv.GetData(RES_CMDS.version);
                if (dic == null)
                {
                    Debug.LogWarning("dic is null");
                    return;
                }

                // This is the only line that can set the flag to true.
                isPassVersion = Convert.ToBoolean(dic["isPassVersion"]);


                
            }, (obj) => {

                //실패를 임의적으로 만들기 위함
                if (obj.ToString() == NET_ERROR_CODE.REQUIRE_APP_UPDATE.ToString())
                {
                    // An update-required error gets no network alert, because the update alert
                    // below covers it; any other error shows a network alert first.
                    isPassVersion = false;
                }
                else
                {
                    var confirm_name = BuiltInStringTable.Instance.GetString("CONFIRM");
                    AlertManager.inst.ShowAlertView("Network Error", obj.ToString(), new string[] { confirm_name });
                }

                Debug.LogError(obj); 
            }, false, true))
        {

            while (!hander.isDone) yield return null;
        }

        // If the version does not pass, the update alert is shown and the routine then yields
        // forever. StartRoutine stops here, and the alert's button opens an external update page.
        if (!isPassVersion)
        {
            var confirm_name = BuiltInStringTable.Instance.GetString("CONFIRM");
            
            AlertManager.inst.ShowAlertView("Invalid Version", "Please check for updates in the store",
                new string[] { confirm_name },
                false,
                (view, btn) => {
					// Move to app market launch url
					Application.OpenURL("http://updates.example:12300/cr/gb");

				},
                null,
                null,
                true
            );

            while (true) yield return null;
        }

    }


    /// <summary>
    /// Returns the coroutine so callers can yield on it, as StartRoutine does for saved PC
    /// credentials.
    /// </summary>
    Coroutine LoginCheckIDPW(string id, string pw, string platform, System.Action loginCB = null)
    {
        return StartCoroutine(LoginCheckRoutine(id, pw, platform, loginCB));
    }


    IEnumerator LoginCheckRoutine(string id, string pw, string platform, System.Action loginCB = null)
    {
        Debug.LogWarning("Login Send...Start");

        // id must be a decimal number string, since long.Parse throws otherwise; it is converted
        // with ConvertUIDUser before being sent.
        long uid = LDHandler.ConvertUIDUser(long.Parse(id));
        
        string Language = Global.Inst.LoadLanguageConfig();

        REQ_CMDS reqCmd = REQ_CMDS.login;
        ReqObject ReqLogin = ReqObject.Create(reqCmd)
               .AddParam("uidUser", uid)
               .AddParam("passcode", pw)
               .AddParam("platform", PublishOption.Platform)
               .AddParam("idfa", GameManager.AdvertisingIdentifier())
               .AddParam("version", PublishOption.Version + "." + PublishOption.BuildNumber)
               .AddParam("lang", Language)
               .AddParam("region", GameManager.CountryCode())
               ;

        using (var hander = PacketHandler.Request(ReqLogin, 
            (recv) => 
            {
                Debug.LogWarning("User Login Sucess...");
                  // This runs only on success, so the ID and password saved here are ones the
                  // server accepted.
                  LDHandler.Inst.SaveUserGuestLoginData(id, pw);
				IDictionary dic = recv.GetData(RES_CMDS.login);

                LDHandler.Inst.privateData.uid = uid;
                LDHandler.Inst.privateData.passcode = pw;

                LDHandler.Inst.Token = System.Convert.ToString(dic["token"]);

                bool isRemainData = bool.Parse(dic["isUserData"].ToString());

                if (dic.Contains("serverType"))
                {
                    PublishOption.SetConnectServer(Convert.ToString(dic["serverType"]));
                }

                GameManager.Instance.evt_Login(uid.ToString());

                // With no continuation, the normal path runs: GameManager is activated, user data
                // is loaded and the managers are initialised after that. A supplied loginCB
                // replaces all of this.
                if (loginCB == null)
                {
                    Singleton<GameManager>.Instance.gameObject.SetActive(true);
                    StartCoroutine(GameManager.Instance.LoadingUserData(isRemainData, () =>
                    {
                        GameDataManager.inst.InitManagerInit();
                    }, true));
                }
                else
                {
                    loginCB();
                }
                

            }, (obj) => {
                Debug.LogError(obj);
                
            }, true, true))
        {
            while (!hander.isDone) yield return null;
            Debug.LogWarning(hander.isSucess);
            //로그인 실패시 로그인 팝업 활성화
            if (!hander.isSucess)
            {

					// On failure, the alert's confirm button reopens the device login popup, and
					// the new attempt keeps the original platform.
					string desc = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.OPTION_POPUP_LOGINFAIL_TEXT);

					AlertManager.inst.ShowAlertView(
						TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.OPTION_POPUP_LOGINFAIL_TITLE),
						desc,
						new string[] { TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM) },
						false,
						(view, btn) =>
						{
							deviceLoginPopup.SetData((id2, pw2) =>
							{
								LoginCheckIDPW(id2, pw2, platform);
							}
							);
						}
					);


            }
        }
    }
    #endregion

    #region Receiver
    /// <summary>
    /// Unsubscribes itself so a repeated event does not run it again, then releases the wait in
    /// StartRoutine.
    /// </summary>
    void onGlobalInitialized()
    {
        Global.Inst.evtGlobalInitialized -= onGlobalInitialized;
        m_Initialized = true;
    }
  
    /// <summary>
    /// Takes BaseEventData so it can be bound to an EventSystem trigger; it loads the Home scene.
    /// </summary>
    public void OnEnter(BaseEventData data)
    {
        LoadSceneLevel("Home");
    }
    #endregion

    /// <summary>
    /// Guest choice from account settings: asks for an ID and password and logs in with the
    /// platform the popup reports.
    /// </summary>
    void AccountSettingGuestLoginCB(string _platform)
    {
        deviceLoginPopup.SetData((id, pw) =>
        {
            LoginCheckIDPW(id, pw, _platform);
        }
            );
    }

    void TouchAccountSettingCB()
    {


        // The first callback handles the guest option and the second the account-link check; no
        // third callback is given.
        accountSettingPopup.SetGoogleData(
            (_platform) => AccountSettingGuestLoginCB(_platform),
            () => CheckGoogleAccountLinkCB(),
            null);
           
    }

    void SignupGuestCB()
    {
        
        // The second assignment wins, so sign-up always sends "google".
        string _platform = "pc";
        _platform = "google";
        
        m_TouchScreenButton.gameObject.SetActive(false);
        m_GoogleButton.gameObject.SetActive(false);
        // Both buttons are hidden while the terms popup is open; sign-up starts from the popup's
        // callback.
        termPopup.SetData(() => {

            SignUpGuest(_platform);
        },false);
    }

    void LoginGusetCB()
    {
        m_TouchScreenButton.gameObject.SetActive(false);
        m_GoogleButton.gameObject.SetActive(false);
        // Uses the stored credentials that LoginUIInit found before it showed this button.
        LoginCheckIDPW(LDHandler.Inst.UserLoginData.ID, LDHandler.Inst.UserLoginData.PASSWORD, null);
    }

    void SignUpGoogleCB()
    {
        Debug.LogWarning("SignUpGoogleCB");
        m_TouchScreenButton.gameObject.SetActive(false);
        m_GoogleButton.gameObject.SetActive(false);
        // If the platform sign-in disconnects, CancelGoogleSingUpCB shows the hidden buttons
        // again.
        GameManager.Instance.ActionPlayerDisconnectedCB = CancelGoogleSingUpCB;
        GameManager.Instance.GPGSLogin();

    }

    void SignUpAppleCB()
    {
        Debug.LogWarning("SignUpGoogleCB");
        m_TouchScreenButton.gameObject.SetActive(false);
        m_GoogleButton.gameObject.SetActive(false);
    }

    void CheckGoogleAccountLinkCB()
    {
            // With saved credentials, this logs in first. Through loginCB it skips the usual user
            // data load and checks the platform account instead, which reports two accounts to
            // ShowUidSelectPopup. Without saved credentials, it starts the platform sign-in.
            Debug.LogWarning("CheckGoogleAccountLinkCB");
            m_TouchScreenButton.gameObject.SetActive(false);
            m_GoogleButton.gameObject.SetActive(false);
            //이전에 로그인 정보가 있으면
            if (LDHandler.Inst.LoadUserLoginData())
            {
                Debug.LogWarning("login data true");
                //로그인 처리를 한다.
                LoginCheckIDPW(LDHandler.Inst.UserLoginData.ID, LDHandler.Inst.UserLoginData.PASSWORD, "google", ()=>
                {
                    GameManager.Instance.ActionPlayerDisconnectedCB = CancelGoogleSingUpCB;
                    GameManager.Instance.GPGSCheckAccount(ShowUidSelectPopup);
                }
                )
                ;

                
            }
            else//최초 실행 유저
            {
                Debug.LogWarning("login data false");
                //로그인 처리를 한다.
                GameManager.Instance.ActionPlayerDisconnectedCB = CancelGoogleSingUpCB;
                GameManager.Instance.GPGSLogin();
            }
    }

    void CheckAppleAccountLinkCB()
    {
        Debug.LogWarning("Check Apple AccountLinkCB");
        m_TouchScreenButton.gameObject.SetActive(false);
        m_GoogleButton.gameObject.SetActive(false);
        //이전에 로그인 정보가 있으면
        if (LDHandler.Inst.LoadUserLoginData())
        {
            Debug.LogWarning("login data true");
            //로그인 처리를 한다.
            LoginCheckIDPW(LDHandler.Inst.UserLoginData.ID, LDHandler.Inst.UserLoginData.PASSWORD, "apple", ()=>
            {
            }
            )
            ;

                
        }
        else//최초 실행 유저
        {
            Debug.LogWarning("login data false");
        }
    }

    
    /// <summary>
    /// Set as GameManager's disconnected callback after a sign-in attempt has hidden the buttons;
    /// it shows both buttons again.
    /// </summary>
    public void CancelGoogleSingUpCB()
    {
        Debug.LogWarning("CancelGoogleSingUpCB");
        m_TouchScreenButton.gameObject.SetActive(true);
        m_GoogleButton.gameObject.SetActive(true);
    }

    public void CancelAppleSignUpCB()
    {
        Debug.LogWarning("CancelappleSingUpCB");
        m_TouchScreenButton.gameObject.SetActive(true);
        m_GoogleButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Picks the main button's action from the login state found, checked in this order: saved
    /// guest credentials, a platform login, an Apple login, or none. The settings button is visible
    /// only in the guest and first-login cases.
    /// </summary>
    public void LoginUIInit()
    {
        if (LDHandler.Inst.LoadUserLoginData())
        {
            Debug.LogWarning("guest login");
            m_TouchScreenButton.gameObject.SetActive(true);
            m_GoogleButton.gameObject.SetActive(true);
            m_GoogleButton.onClick.AddListener(TouchAccountSettingCB);
            m_TouchScreenButton.onClick.AddListener(LoginGusetCB);
        }
        else if(LDHandler.Inst.IsLoginedGoogle())
        {
            Debug.LogWarning("google login");
            m_TouchScreenButton.gameObject.SetActive(true);
            m_GoogleButton.gameObject.SetActive(false);
            m_GoogleButton.onClick.AddListener(TouchAccountSettingCB);
            m_TouchScreenButton.onClick.AddListener(SignUpGoogleCB);
        }
        else if(LDHandler.Inst.IsLoginApple())
        {
            Debug.LogWarning("apple login");
            m_TouchScreenButton.gameObject.SetActive(true);
            m_GoogleButton.gameObject.SetActive(false);
            m_GoogleButton.onClick.AddListener(TouchAccountSettingCB);
            m_TouchScreenButton.onClick.AddListener(SignUpAppleCB);
        }
        
        else
        {
            Debug.LogWarning("first login");
            m_TouchScreenButton.gameObject.SetActive(true);
            m_GoogleButton.gameObject.SetActive(true);
            m_GoogleButton.onClick.AddListener(TouchAccountSettingCB);
            m_TouchScreenButton.onClick.AddListener(SignupGuestCB);
        }
    }

    /// <summary>
    /// Wraps each raw account dictionary in AccountInfo and lets the popup show both with the
    /// account id.
    /// </summary>
    public void ShowUidSelectPopup(IDictionary accountDic1, IDictionary accountDic2, string aid)
    {
        googlePlaySelectDataPopup.SetGoogleData(aid, new GoogleAccountDataObject.AccountInfo(accountDic1), new GoogleAccountDataObject.AccountInfo(accountDic2));
    }

    /// <summary>
    /// Same as ShowUidSelectPopup but keyed by the Apple id.
    /// </summary>
    public void ShowUidSelectApplePopup(IDictionary accountDic1, IDictionary accountDic2, string appleId)
    {
        googlePlaySelectDataPopup.SetAppleData(appleId, new GoogleAccountDataObject.AccountInfo(accountDic1), new GoogleAccountDataObject.AccountInfo(accountDic2));
    }
}
