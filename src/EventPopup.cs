/*
 * Notice popup for one NoticeList row. It loads the row's image from a cache file for the current
 * language, or downloads and caches it, then fades it in; tapping the image opens the row's link.
 * If the player ticks the checkbox, disabling the popup records the current time for this notice
 * id in the saved settings. Hide runs the stored callback before the base hide.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class EventPopup : PopupUI
{
    [SerializeField] private Image targetImage;
    [SerializeField] private Image checkImage;

    private string _linkUrl;
    private bool _isCheck;
    private int _id;

    private Action _cb;

    public void SetData(int id, Action cb)
    {
        _id = id;
        _cb = cb;
        _Datatable.NoticeList data = Datatable.Inst.dtNoticeList[id];
        _linkUrl = data.webLink;

        // The image stays transparent until SetImage loads it and fades it to alpha 1 over 0.1
        // seconds.
        targetImage.color = new Color(1, 1, 1, 0);
        StartCoroutine(SetImage(data.popupImageURL));
        checkImage.gameObject.SetActive(_isCheck);
    }

    protected override void OnDisable()
    {
        // The disable time is recorded and saved before the base OnDisable runs.
        SetPopupDisable();
        base.OnDisable();
    }

    private IEnumerator SetImage(string imageURL)
    {
        // A 2x2 placeholder; LoadImage and LoadImageIntoTexture replace its size with the image's
        // own.
        var texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
        byte[] data = null;

        // One cache file per language and notice id, so each language keeps its own copy.
        string path = string.Format("{0}/Notice_{1}_{2}_L.png", Application.persistentDataPath,
            Datatable.Inst.currentLanguage, _id);
        
        if (File.Exists(path))
        {
            data = File.ReadAllBytes(path);
            texture.LoadImage(data);
        }
        else
        {
            // The soft loading indicator is shown only while downloading.
            LoadingManager.inst.ShowSoftLoading(0f);
            var www = new WWW(imageURL);
            yield return www;
            // The download result is checked before it is encoded and written to the cache.
            www.LoadImageIntoTexture(texture);
            if (string.IsNullOrEmpty(www.error))
            {
                data = texture.EncodeToPNG();
                File.WriteAllBytes(path, data);
            }
            LoadingManager.inst.HideSoftLoading();
        }

        // The sprite covers the whole texture with a centered pivot.
        Sprite targetSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
            new Vector2(0.5f, 0.5f));
        targetImage.sprite = targetSprite;

        LeanTween.alpha(targetImage.rectTransform, 1, 0.1f);
    }


    public void TouchConfirmButton()
    {
        Hide();
    }

    public void TouchCheckButton()
    {
        // The check state starts false for each new popup and flips on each tap.
        _isCheck = !_isCheck;
        checkImage.gameObject.SetActive(_isCheck);
    }

    public void TouchTargetImage()
    {
        Application.OpenURL(_linkUrl);
    }

    private void SetPopupDisable()
    {
        if (!_isCheck)
        {
            return;
        }

        if (SettingManager.Inst.popupDisableDic.ContainsKey(_id))
        {
            // The current local time as DateTime.ToBinary replaces any earlier entry for this id.
            SettingManager.Inst.popupDisableDic[_id] = DateTime.Now.ToBinary();
        }
        else
        {
            SettingManager.Inst.popupDisableDic.Add(_id, DateTime.Now.ToBinary());
        }

        SettingManager.Inst.SaveSettingData();
    }

    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        if (_cb != null)
        {
            _cb();
        }
        base.Hide(isFinishDisable, isDestroy);
    }
}
