/*
 * One notice row. SetData reads the notice's list image and link from the table, hides the image
 * by setting its alpha to zero, and starts loading. The image comes from a per-language cached
 * file if one exists; otherwise it is downloaded and written to that file. It then fades in over
 * 0.1 seconds and the end callback fires. Touching the row hands the link to the callback.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class NoticeCell : MonoBehaviour
{
    [SerializeField] private Image thisImage;
    
    private int _id;
    
    private string _imageUrl, _targetUrl;
    private Action<string> _cb;
    private Action _endCB;

    public void SetData(int id, Action<string> cb, Action endCB)
    {
        _id = id;
        thisImage.color = new Color(1, 1, 1, 0);
        var noticeData = Datatable.Inst.dtNoticeList[_id];
        _imageUrl = noticeData.listImageURL;
        _targetUrl = noticeData.webLink;
        _cb = cb;
        _endCB = endCB;
        
        StartCoroutine(SetImage());
    }
    
    private IEnumerator SetImage()
    {
        // The 2x2 size is only a starting size; LoadImage resizes the texture to the file's image.
        var texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        byte[] data = null;
        var path =  string.Format("{0}/Notice_{1}_{2}_S.png", Application.persistentDataPath, Datatable.Inst.currentLanguage, _id);
        if (File.Exists(path)) 
        {
            data = File.ReadAllBytes(path);
            texture.LoadImage(data);
        }
        else
        {
            var www = new WWW(_imageUrl);
            yield return www;
            texture = www.texture;
            
            // On a download error nothing is cached, so the next SetData for this notice tries the
            // download again.
            if (string.IsNullOrEmpty(www.error))
            {
                data = texture.EncodeToJPG();
                File.WriteAllBytes(path, data);
            }
        }

        Sprite targetSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        thisImage.sprite = targetSprite;
        
        // endCB runs after the fade rather than after loading. NoticePopup counts these calls to
        // decide when to hide its loading indicator.
        LeanTween.alpha(thisImage.rectTransform, 1f, .1f).setOnComplete(_endCB);
        
   }
    
    public void TouchButton()
    {
        _cb?.Invoke(_targetUrl);
    }
}
