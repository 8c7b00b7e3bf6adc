/*
 * Shows the signed-in account's details and runs the account actions chosen from the options
 * screen. Each time the object is enabled, its text fields are refilled from LDHandler's stored
 * data. The logout path opens AccountSettingPopup in Google mode. Its guest branch collects an id
 * and passcode in DeviceLoginPopup, and LoginCheckRoutine then sends a login request. Its Google
 * branch asks GameManager to check the Play Games account, and the two returned account
 * dictionaries come back through ShowUidSelectPopup.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AccountSettingObject : MonoBehaviour
{
    [SerializeField]
    private Text serviceTitleText;
    [SerializeField]
    private Text nicknameText;
    [SerializeField]
    private Text uidText;
    [SerializeField]
    private Text passcodeText;
    [SerializeField]
    private Text aidText;
    [SerializeField]
    private Button logoutButton;
    [SerializeField]
    private Button changePasscodeButton;
    [SerializeField]
    private Button termButton;
    [SerializeField]
    private Button serviceButton;
    [SerializeField]
    private Button communityButton;
    [SerializeField]
    private Button dropButton;

    [SerializeField]
    private DeviceLoginPopup deviceLoginPopup;
    [SerializeField]
    private AccountSettingPopup accountSettingPopup;
    [SerializeField]
    private GooglePlaySelectDataPopup googlePlaySelectDataPopup;
    [SerializeField]
    private TermPopup termPopup;
    [SerializeField]
    private ChangePasscodePopup changePasscodePopup;

    private void OnEnable()
    {
        //service
        serviceTitleText.text = Datatable.Inst.dtUIText.GetML(TextConst.OPTION_ACCOUNT_GOOGLE);

        //aid
        aidText.text = LDHandler.Inst.privateData.aid;
        // While Google Play is connected, the connected account replaces the stored aid in the
        // text.
        if(GooglePlayConnection.Instance.IsConnected)
            aidText.text = GooglePlayManager.Instance.currentAccount;

        //Logout
        logoutButton.gameObject.SetActive(!LDHandler.Inst.IsLoginedGoogle());

        //nickname
        nicknameText.text = string.Format("{0}{1}", LDHandler.Inst.m_PlayUser.nickname, LDHandler.Inst.m_PlayUser.uniqueName);

        //uid
        uidText.text = LDHandler.ConvertUIDUser(LDHandler.Inst.privateData.uid).ToString();

        //passcode
        passcodeText.text = LDHandler.Inst.privateData.passcode;
        // The callback is assigned rather than added, so each enable replaces it and a successful
        // passcode change refreshes this field.
        changePasscodePopup.updatePasscodeCB = () =>
        {
            passcodeText.text = LDHandler.Inst.privateData.passcode;
        };
    }

    #region Button CB

    public void LogOutCB()
    {
        // A null close callback means the close button only hides the popup.
        accountSettingPopup.SetGoogleData(AccountSettingGuestLoginCB, GoogleAccountLinkCB, null);
    }

    void AccountSettingGuestLoginCB(string platform)
    {
        // The platform string chosen by AccountSettingPopup is captured here and carried into the
        // login routine.
        deviceLoginPopup.SetData((id, pw) =>
        {
            LoginCheckIDPW(id, pw, platform);
        });
    }

    #endregion
    #region Google

    void GoogleAccountLinkCB()
    {
        GameManager.Instance.gameObject.SetActive(true);
        // If the player disconnects during the account check, this hides the loading indicator
        // shown just below.
        GameManager.Instance.ActionPlayerDisconnectedCB = () => LoadingManager.inst.HideSoftLoading();
        LoadingManager.inst.ShowSoftLoading();
        // ShowUidSelectPopup receives two account dictionaries and the aid, and it hides the
        // loading indicator before opening the selection popup.
        GameManager.Instance.GPGSCheckAccount(ShowUidSelectPopup);
    }

    #endregion
    #region Apple

    void AppleAccountLinkCB()
    {
        Debug.LogWarning("AppleAccountLinkCB");
    }

    #endregion

    public void ShowUidSelectPopup(IDictionary accountDic1, IDictionary accountDic2, string aid)
    {
        LoadingManager.inst.HideSoftLoading();
        googlePlaySelectDataPopup.SetGoogleData(aid, new GoogleAccountDataObject.AccountInfo(accountDic1), new GoogleAccountDataObject.AccountInfo(accountDic2));
    }

    #region Login

    /// <summary>
    /// Returns the started coroutine. When loginCB is null, a successful login starts loading user
    /// data instead of calling back.
    /// </summary>
    Coroutine LoginCheckIDPW(string id, string pw, string platform, System.Action loginCB = null)
    {
        return StartCoroutine(LoginCheckRoutine(id, pw, platform, loginCB));
    }

    IEnumerator LoginCheckRoutine(string id, string pw, string platform, System.Action loginCB = null)
    {
        Debug.LogWarning("Login Send...Start");

        // A non-numeric id throws here and ends the routine before any request is sent. The typed
        // id passes through the same ConvertUIDUser call used for display.
        long uid = LDHandler.ConvertUIDUser(long.Parse(id));
        string Language = Global.Inst.LoadLanguageConfig();

        // The request's platform comes from PublishOption.Platform. The routine's platform
        // argument is used only for the retry after a failed login.
        ReqObject ReqLogin = ReqObject.Create(REQ_CMDS.login)
        .AddParam("uidUser", uid)
        .AddParam("passcode", pw)
        .AddParam("platform", PublishOption.Platform)
        .AddParam("idfa", GameManager.AdvertisingIdentifier())
        .AddParam("version", PublishOption.Version + "." + PublishOption.BuildNumber)
        .AddParam("lang", Language)
        .AddParam("region", GameManager.CountryCode());

        using (PacketHandler hander = PacketHandler.Request(ReqLogin, (RecvData recv) =>
        {
            Debug.LogWarning("User Login Sucess...");

            LDHandler.Inst.SaveUserGuestLoginData(id, pw);

            IDictionary userInfo = recv.GetData(RES_CMDS.login);
            {
                // bool.Parse throws if the response lacks isUserData or holds anything other than
                // a boolean text.
                bool isUserData = bool.Parse(userInfo["isUserData"].ToString());
                {
                    LDHandler.Inst.privateData.uid = uid;
                    LDHandler.Inst.privateData.passcode = pw;

                    LDHandler.Inst.SaveUserGuestLoginData(id, pw);

                    LDHandler.Inst.Token = System.Convert.ToString(userInfo["token"]);
                    // serverType is optional; when present, it switches the server that later
                    // requests connect to.
                    if (userInfo.Contains("serverType"))
                    {
                        PublishOption.SetConnectServer(System.Convert.ToString(userInfo["serverType"]));
                    }
                    GameManager.Instance.evt_Login(uid.ToString());

                    // This coroutine runs on this component, so deactivating this object stops the
                    // user-data load.
                    if (loginCB == null)
                    {
                        GameManager.Instance.gameObject.SetActive(true);
                        StartCoroutine(GameManager.Instance.LoadingUserData(isUserData, () =>
                        {
                            GameDataManager.inst.InitManagerInit();
                        }));
                    }
                    else
                    {
                        loginCB();
                    }
                }
            }
        }, (object obj) =>
        {
            Debug.LogWarning(obj);
        }))
        {
            // Polls once per frame until the request finishes, and the using block disposes the
            // handler afterwards.
            while (!hander.isDone)
                yield return null;

            // All success work already happened in the response callback, so only the failure case
            // acts here.
            if (hander.isSucess)
            {

            }
            else
            {
                AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.OPTION_POPUP_LOGINFAIL_TITLE),
                            Datatable.Inst.dtUIText.GetML(TextConst.OPTION_POPUP_LOGINFAIL_TEXT),
                            new string[] { Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM) }, false, (view, btn) =>
                            {
                                // Confirming the failure alert reopens the device login popup with
                                // the same platform, so retries can repeat without limit.
                                deviceLoginPopup.SetData((id2, pw2) =>
                                {
                                    LoginCheckIDPW(id2, pw2, platform);
                                });
                            });
            }
        }
    }

    #endregion

    #region Privacy

    public void ChangePassCodeCB()
    {
        changePasscodePopup.gameObject.SetActive(true);
    }

    public void TermCB()
    {
        termPopup.SetData(null, true);
    }

    public void ServiceCB()
    {
        string recipient = "cr-support@studio.example";
        string subject = GameUtil.EscapeURL("Crossroad Feedback");
        // The body carries the build version, the converted uid, the device model and the OS,
        // followed by an empty Contents section, and it is URL-escaped so it can sit in the mailto
        // query.
        string body = GameUtil.EscapeURL(
            "Build Version : " + PublishOption.Version +
            "\nUID : " + LDHandler.ConvertUIDUser(LDHandler.Inst.m_PlayUser.uidUser) +
            "\nModel: " + SystemInfo.deviceModel +
            "\nOS: " + SystemInfo.operatingSystem +
            "\n\n\nContents : ");

        Application.OpenURL("mailto:" + recipient + "?subject=" + subject + "&body=" + body);
    }

    public void CommunityCB()
    {
        // The community link is read from the localized text table, so each language can open a
        // different page.
        Application.OpenURL(Datatable.Inst.dtUIText.GetML(TextConst.OPTION_ADDRESS_OFFICIALCOMMUNITY));
    }

    public void DropCB()
    {
        // do nothing
    }
    #endregion
}
