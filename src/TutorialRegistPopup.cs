/*
 * A tutorial step in which the player picks a male or female character and enters a nickname to
 * create the account. OnEnable hides the home character, effects and foreground canvas, and spawns
 * two idle Spine actors. OnDisable restores those objects and destroys the actors.
 * TouchSubmitButton checks the name and then starts a coroutine that sends createUser. On success
 * it reloads user data, saves the tutorial, hides the popup and advances the tutorial. The isRun
 * flag blocks repeated submits while a check or request is under way.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Globalization;
using System.Collections.Generic;


public class TutorialRegistPopup : MonoBehaviour
{
    [SerializeField]
    Image maleBottomImage;
    [SerializeField]
    Image femaleBottomImage;

    [SerializeField]
    GameObject maleActorPosition;
    [SerializeField]
    GameObject femaleActorPosition;

    [SerializeField]
    GameObject homeMainChar;
    [SerializeField]
    GameObject homeEffects;
    [SerializeField]
    GameObject foregroundCanvas;

    /// <summary>
    /// 0 selects male and 1 female; the field defaults to 0, so male starts selected.
    /// </summary>
    int _selectId;

    LDHandler.CharacterInfo maleCharInfo;
    LDHandler.CharacterInfo femaleCharInfo;
    SpineActor maleActor;
    SpineActor femaleActor;

    bool isRun = false;

    /// <summary>
    /// Set only by InputNameStr; it stays empty until the input reports text.
    /// </summary>
    string _nameStr = string.Empty;

    private void OnEnable()
    {
        homeMainChar.SetActive(false);
        homeEffects.SetActive(false);
        foregroundCanvas.gameObject.SetActive(false);

        //male
        maleCharInfo = Singleton<ObjectFactory>.Instance.CreateDefaultCharacterInfo(51, 1);
        // Each actor is parented under its position object and loops its idle clip.
        maleActor = Singleton<ObjectFactory>.Instance.CreateSpineActor<SpineActor>(maleCharInfo);
        maleActorPosition.AddChild(maleActor.gameObject);
        maleActor.PlayAni(maleCharInfo.FindAniClipName(Strings.AniType.idle), true, true);

        //female
        femaleCharInfo = Singleton<ObjectFactory>.Instance.CreateDefaultCharacterInfo(1, 1);
        femaleActor = Singleton<ObjectFactory>.Instance.CreateSpineActor<SpineActor>(femaleCharInfo);
        femaleActorPosition.AddChild(femaleActor.gameObject);
        femaleActor.PlayAni(femaleCharInfo.FindAniClipName(Strings.AniType.idle), true, true);

        // This must run after both actors exist, because it colours their skeletons.
        SetButtonState();
    }

    void OnDisable()
    {
        homeMainChar.SetActive(true);
        homeEffects.SetActive(true);
        foregroundCanvas.gameObject.SetActive(true);

        if (maleActor != null) UnityEngine.GameObject.Destroy(maleActor.gameObject);
        if (femaleActor != null) UnityEngine.GameObject.Destroy(femaleActor.gameObject);
    }

    public void TouchSubmitButton()
    {
        Debug.LogWarning(_nameStr);
        Debug.LogWarning(_selectId);

        // The flag is set before the checks, and every failed check clears it again so the player
        // can retry.
        if(isRun)
        {
            return;
        }
        else
        {
            isRun = true;
        }

        string invlidChar = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.TUTORIAL_NICKNAME_INVALIDCHAR);


        // A space is added to the forbidden set, so any name containing a space is rejected.
        invlidChar += " ";

        foreach (char c in invlidChar)
        {
            if (_nameStr.IndexOf(c) != -1)
            {
                AlertManager.inst.ShowAlertView(
                              TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.TUTORIAL_POPUP_NICKNAME_INVALIDCHAR_TITLE),
                              TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.TUTORIAL_POPUP_NICKNAME_INVALIDCHAR_TEXT),
                              new string[] { TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM) }, false, null);
                isRun = false;
                return;
            }
        } 

        // Length counts UTF-16 chars: "ab" passes, while 1 char or 11 chars fail.
        if (_nameStr.Length < 2 || _nameStr.Length > 10)
        {
            AlertManager.inst.ShowAlertView(
                              TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.TUTORIAL_POPUP_NICKNAME_LENGTH_TITLE),
                              TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.TUTORIAL_POPUP_NICKNAME_LENGTH_DESC),
                              new string[] { TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM) }, false, null);
            isRun = false;
            return;
        }

        foreach (_Datatable.TextFiltering tf in Datatable.Inst.dtTextFiltering.Values)
        {
            // The match is a case-insensitive substring, so a filter entry "abc" blocks "xAbCx".
            if (_nameStr.ToLower().Contains(tf.text.ToLower()))
            {
                AlertManager.inst.ShowAlertView(
                              TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.TUTORIAL_POPUP_NICKNAME_BLOCKED_TITLE),
                              TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.TUTORIAL_POPUP_NICKNAME_BLOCKED_DESC),
                              new string[] { TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM) }, false, null);
                isRun = false;
                return;
            }
        }

        // isRun stays true after this point unless the account request fails.
        RegistLogin();
    }


    /// <summary>
    /// Parses the four hex codes, sorts them and reads them as consecutive pairs of inclusive
    /// ranges. It returns false as soon as any character falls in a range, and true otherwise.
    /// Sorted, the codes are 0x41, 0x71, 0xAC00, 0xD7A3, which gives the ranges [0x41, 0x71] and
    /// [0xAC00, 0xD7A3]. For example, 'A' (0x41) returns false, while '1' (0x31) passes.
    /// </summary>
    public static bool CheckDiableUnicode(string nickName)
    {
        string nickcheck = "AC00,D7A3,0041,0071";
        string[] split = nickcheck.Split(',');


        List<int> unicodeKeys = new List<int>();

        foreach (string item in split)
        { 
            unicodeKeys.Add(int.Parse(item, NumberStyles.AllowHexSpecifier));
        }

        unicodeKeys.Sort();

        foreach (char item in nickName)
        {
            // The body advances i once more, so each pass consumes a from/to pair. An odd count
            // would hit the error branch and return false.
            for (int i = 0; i < unicodeKeys.Count; i++)
            {
                int fromNum = unicodeKeys[i];
                if (unicodeKeys.Count > i + 1)
                {
                    i++;
                }
                else
                {
                    Debug.LogError("unicode index error!!");
                    return false;
                }
                int toNum = unicodeKeys[i];

                int checkChar = System.Convert.ToInt32(item);
                if (fromNum <= checkChar && toNum >= checkChar)
                {
                    return false;
                }
            }
        }

        return true;
    }


    public void TouchSelectButton(int id)
    {
        // Reselecting the current character does nothing.
        if (_selectId == id)
            return;

        _selectId = id;
        SetButtonState();
    }

    public void InputNameStr(string str)
    {
        _nameStr = str;
    }

    private void SetButtonState()
    {
        // The selected side is drawn white and the other grey, on both its bottom image and its
        // skeleton.
        Color c = _selectId == 0 ? Color.white : Color.gray;
        maleBottomImage.color = c;
        maleActor.CurrnetSnapShot.SkelAni.Skeleton.SetColor(c);
        c = _selectId == 1 ? Color.white : Color.gray;
        femaleBottomImage.color = c;
        femaleActor.CurrnetSnapShot.SkelAni.Skeleton.SetColor(c);
    }

    Coroutine RegistLogin()
    {
        return StartCoroutine(RegistLoginRoutine());
    }

    IEnumerator RegistLoginRoutine()
    {
        // Auto-skill and battle speed are turned off and saved before the account request is sent.
        SettingManager.Inst.isBattleAutoSkill = false;
        SettingManager.Inst.isBattleSpeed = false;

        SettingManager.Inst.SaveSettingData();

        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
        Debug.LogWarning("RegistLogin Send...Start");
        // Any id other than 0 is sent as female.
        string gender = _selectId == 0 ? "male" : "female";
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.createUser)
                                        .AddParam("nickname", _nameStr)
                                        .AddParam("gender", gender);


        // The handler is polled each frame until done and disposed when the using block ends.
        // Success starts a user-data reload, and only after that finishes is the tutorial saved.
        using (PacketHandler hander = PacketHandler.Request(ReqAccout, (RecvData recv) =>
        {
            StartCoroutine(LDHandler.Inst.Req_UserDataRoutine(
                () =>
                {
                    TutorialManager.inst.SaveTutorial(() =>
                    {
                        // Deactivating runs OnDisable, which restores the home visuals and
                        // destroys both actors before the next tutorial step.
                        this.gameObject.SetActive(false);
                        TutorialManager.inst.NextSetpTutorial();
                    });
                }, false));
        },
        (object obj) =>
        {
            // On failure an error is logged and submit is re-enabled; the popup stays open.
            Debug.LogError(obj);
            isRun = false;
        }))
        {
            while (!hander.isDone)
            {
                yield return null;
            }

            if (hander.isSucess)
            {
                Debug.LogWarning("sucess");
            }
            else
            {
                Debug.LogWarning("fail");
            }
        }
    }
}
