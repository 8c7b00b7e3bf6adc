/*
 * One account card in the account choice popup. SetData fills the labels from an AccountInfo and
 * stores a callback that TouchChoice runs, while SetSelect toggles the highlight. An AccountInfo
 * is built either from a dictionary with uidUser, nickname, level and lastLogin keys, or from four
 * strings.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GoogleAccountDataObject : MonoBehaviour
{
    [SerializeField] private Text  uidText;
    [SerializeField] private Text  nickNameText;
    [SerializeField] private Text  levelText;
    [SerializeField] private Text  lastLoginText;
    [SerializeField] private Image choiceImage;

    private bool _isSelect;
    private Action _cb;

    public string id = string.Empty;

    public void SetData(AccountInfo accountInfo, Action cb)
    {
        // The uid is parsed as a long and converted by LDHandler.ConvertUIDUser. The result is
        // both shown and kept in id for the popup's login button to read.
        uidText.text      = id = LDHandler.ConvertUIDUser(long.Parse(accountInfo.uid)).ToString();
        nickNameText.text = accountInfo.nickname;
        levelText.text    = accountInfo.level;
        lastLoginText.text      = accountInfo.lastLogin;
        _cb = cb;
    }
    public void TouchChoice()
    {
        _cb?.Invoke();
    }

    public void SetSelect(bool isSelect)
    {
        choiceImage.gameObject.SetActive(isSelect);
    }

    public class AccountInfo
    {
        public string uid;
        public string nickname;
        public string level;
        public string lastLogin;

        public AccountInfo(IDictionary dic)
        {
            uid       = dic["uidUser"].ToString();
            nickname    = dic["nickname"].ToString();
            level     = dic["level"].ToString();
            var unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // lastLogin is milliseconds since the Unix epoch in UTC. For example, 86400000 gives
            // "1970/1/2 0:0", because hours and minutes are not zero-padded.
            var o = unixEpoch.AddMilliseconds(Convert.ToInt64(dic["lastLogin"]));

            lastLogin = $"{o.Year}/{o.Month}/{o.Day} {o.Hour}:{o.Minute}";
        }

        public AccountInfo(string _uid, string _nickname, string _level, string _lastLogin)
        {
            uid       = _uid;
            nickname  = _nickname;
            level     = _level;
            lastLogin = _lastLogin;
        }
    }
}
