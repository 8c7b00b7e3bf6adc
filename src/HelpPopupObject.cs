/*
 * A help popup pairs a paged list of help groups and topics with an image viewer for the selected
 * topic. ShowHelpPopup creates one instance at a time, guarded by a static flag that OnDisable
 * clears, and builds the title list, which then selects the first topic of the first group.
 * Selecting a topic updates the title and loads its image from a local PNG cache, or downloads it
 * when no current cached version exists, recording the read version in the settings. The up and
 * down buttons scroll the title list in fixed 540-unit pages.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class HelpPopupObject : _Manager
{
    /// <summary>
    /// Zero-based page of the title list, kept within 0 to _maxIndex by SetUpDownButton.
    /// </summary>
    private int _currentindex;
    /// <summary>
    /// Last zero-based page index, derived in InitUI from the total list height.
    /// </summary>
    private int _maxIndex;
    
    /// <summary>
    /// Running y offset while stacking title cells; it grows more negative downward and is later
    /// rounded up to whole pages.
    /// </summary>
    private float _sizeY;

    private void OnEnable()
    {
        GameDataManager.inst.m_PopupList.Add(this);
    }

    private void OnDisable()
    {
        GameDataManager.inst.m_PopupList.Remove(this);
        isHelpPopuped = false;
        // Releases every soft loading indicator still held by unfinished downloads, so closing the
        // popup mid-download does not leave one showing.
        while (_softLoadingCount > 0)
        {
            _softLoadingCount--;
            LoadingManager.inst.HideSoftLoading();
        }
    }

    private HelpTitleCellPrefab _firstCell;
    private HelpSubTitleCellPrefab _selectCell;
    /// <summary>
    /// Counter of image loads; each SetImage run keeps its own number to notice when a newer
    /// selection has replaced it.
    /// </summary>
    private int _imageRequest;
    private int _softLoadingCount;

    [SerializeField]
    private ScrollView titleScrollView;
    [SerializeField]
    private ScrollView imageScrollView;
    [SerializeField]
    private RectTransform titleAddObject;
    [SerializeField]
    private RectTransform imageScrollViewContentRect;

    [SerializeField]
    private Image helpImage;
    [SerializeField]
    private Button upButton;
    [SerializeField]
    private Button downButton;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text currentPageIndexText;
    [SerializeField]
    private Text maxPageIndexText;

    [HideInInspector]
    public static bool isHelpPopuped = false;
    private static ISceneLogic _scene;
    public static void ShowHelpPopup(ISceneLogic scene)
    {
        
        // A second call while a popup exists is ignored.
        if(isHelpPopuped)
        {
            return;
        }

        isHelpPopuped = true;
        _scene = scene;

        var objec = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.HelpPopupObject);
        var helpPopupObject = objec.GetComponent<HelpPopupObject>();

        helpPopupObject.SetData();
        helpPopupObject.FindForegoundCanvas(CanvasType.PopupUI);
        helpPopupObject.canvas_.AddChild(helpPopupObject);
        helpPopupObject.transform.SetAsLastSibling();
    }

    public void SetData()
    {
        InitUI();
    }

    private void InitUI()
    {
        List<int> keyList = Datatable.Inst.dtHelpMenuGroup.Keys.ToList();
        // Groups are shown in ascending order of their table order value.
        keyList.Sort((x, y) =>
                     {
            int xOrder = Datatable.Inst.dtHelpMenuGroup[x].order;
            int yOrder = Datatable.Inst.dtHelpMenuGroup[y].order;

            if (xOrder > yOrder)
            {
                return 1;
            }
            else if (xOrder < yOrder)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        });

        for (int i = 0; i < keyList.Count; i++)
        {
            var groupCell = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.HelpTitleCellPrefab);
            int cellHeight = groupCell.GetComponent<HelpTitleCellPrefab>().SetData(keyList[i], TouchSubTitleCB);

            if (i == 0) 
            { 
                _firstCell = groupCell.GetComponent<HelpTitleCellPrefab>();
            }

            titleAddObject.AddChild(groupCell);
            // Each group cell sits 5 units below the previous one and takes 60 per row plus 55.
            // Two groups of 3 and 4 rows end at −5 −180 −55 −5 −240 −55 = −540.
            _sizeY += -5;
            groupCell.GetComponent<RectTransform>().SetAnchoredPosY(_sizeY);
            _sizeY += -(cellHeight*60) - 55;
        }

        // The height is rounded up to whole 540-unit pages. −540 gives exactly one page; −600
        // gives 2 pages and sets _sizeY to a positive 1080, which is why the size uses the
        // absolute value.
        if(_sizeY % 540 == 0)
        {
            _maxIndex =  Mathf.Abs((int)(_sizeY / 540));
        }
        else
        {
            _maxIndex = Mathf.Abs((int)(_sizeY / 540)) + 1;
            _sizeY = 540 * _maxIndex;
        }
        

        titleAddObject.SetSizeDeltaY(Mathf.Abs(_sizeY));

        // Turns the page count into the last zero-based index: −540 gives 0, a single page, so the
        // down button stays hidden.
        _maxIndex--;
        currentPageIndexText.text = (_currentindex+1).ToString();
        maxPageIndexText.text = "/"+(_maxIndex+1);

        upButton.gameObject.SetActive(false);
        downButton.gameObject.SetActive(_maxIndex > _currentindex);

        // The popup opens on the first topic of the first group, which also starts loading its
        // image.
        TouchSubTitleCB(_firstCell.firstCell);
    }

    public void TouchSubTitleCB(HelpSubTitleCellPrefab cell)
    {
        if (_selectCell != null)
        {
            _selectCell.SetSelect(false);
        }

        _selectCell = cell;
        _selectCell.SetSelect(true);
        // Selecting a topic clears its new mark right away.
        _selectCell.SetNewMark(false);

        var helpData = Datatable.Inst.dtHelpList[cell.id];
        var groupName = Datatable.Inst.dtHelpMenuGroup[helpData.helpGroupId].helpGroupName;
        var helpName = helpData.helpName;
        titleText.text = string.Format("[{0}] {1}", groupName, helpName);

        StartCoroutine(SetImage(helpData));
    }

    IEnumerator SetImage(_Datatable.HelpList help)
    {
        
        // Each later selection increments _imageRequest, so a download that finishes after another
        // topic was picked stops before showing its image.
        int request = ++_imageRequest;
        bool isNeedDownload = false;
        // A topic's version is recorded as read once its image is ready, which also removes its
        // new mark the next time the list is built. A newer version forces a fresh download.
        if (!SettingManager.Inst.helpReadDic.Keys.Contains(help.helpID))
        {
            isNeedDownload = true;
        }
        else
        {
            //기존버전과 새로운 버전 비교
            //새로운 버전이 더 높으면 다운로드
            int versionId = SettingManager.Inst.helpReadDic[help.helpID];
            int newVersion = help.helpVersion;
            if (versionId < newVersion)
            {
                isNeedDownload = true;
            }
            else //다운로드 안함.
            {
                isNeedDownload = false;
            }
        }

        
        if (!string.IsNullOrEmpty(help.helpImageURL))
        {
            helpImage.gameObject.SetActive(true);
            // Placeholder texture; LoadImage and LoadImageIntoTexture resize it to the image's
            // real size.
            Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            byte[] texByte = null;

            // One cache file per language and topic name in the persistent data folder.
            var dataPath = string.Format("{0}/{1}_{2}.png", Application.persistentDataPath, Datatable.Inst.currentLanguage, help.helpName);
            if (File.Exists(dataPath) && isNeedDownload == false)
            {
                texByte = File.ReadAllBytes(dataPath);
                texture.LoadImage(texByte);
            }
            else
            {
                // The image is made transparent during the download and faded in once it is ready.
                helpImage.color = new Color(1f, 1f, 1f, 0);
                LoadingManager.inst.ShowSoftLoading();
                _softLoadingCount++;


                // An outdated cached file is removed before the new download.
                if (File.Exists(dataPath) == true)
                {
                    File.Delete(dataPath);
                }

                WWW loadSender = new WWW(help.helpImageURL);
                yield return loadSender;

                // On a download error the version is not recorded, so the next selection tries
                // again.
                if (!string.IsNullOrEmpty(loadSender.error))
                {
                    _softLoadingCount--;
                    LoadingManager.inst.HideSoftLoading();
                    yield break;
                }

                Debug.LogWarning(loadSender.texture.format);

                loadSender.LoadImageIntoTexture(texture);
                texByte = texture.EncodeToPNG();
                File.WriteAllBytes(dataPath, texByte);
                // Recording the version here stops later downloads of this topic and drops its new
                // mark when the list is next built.
                SettingManager.Inst.helpReadDic[help.helpID] = help.helpVersion;
                SettingManager.Inst.SaveSettingData();

                _softLoadingCount--;
                LoadingManager.inst.HideSoftLoading();

                if (request != _imageRequest)
                {
                    yield break;
                }
            }


            // The texture height sizes both the image and the scroll content, so the whole picture
            // can be scrolled.
            var sizeY = texture.height;
            Sprite targetSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            helpImage.sprite = targetSprite;
            helpImage.gameObject.SetActive(true);
            helpImage.rectTransform.SetSizeDeltaY(sizeY);

            imageScrollViewContentRect.SetSizeDeltaY(sizeY);
            imageScrollView.InitScrollBar();


            LeanTween.alpha(helpImage.rectTransform, 1, 0.1f);
        }
        else
        {
            // Topics without an image URL are marked read at once and hide the image view.
            SettingManager.Inst.helpReadDic[help.helpID] = help.helpVersion;
            SettingManager.Inst.SaveSettingData();
            helpImage.gameObject.SetActive(false);
        }
    }

    public void TouchUpButton()
    {
        _currentindex--;
        SetUpDownButton();
    }

    public void TouchDownButton()
    {
        _currentindex++;
        SetUpDownButton();
    }

    private void SetUpDownButton()
    {
        if(_currentindex <= 0)
        {
            _currentindex = 0;
            upButton.gameObject.SetActive(false);
        }
        else
        {
            upButton.gameObject.SetActive(true);  
        }

        if(_currentindex >= _maxIndex)
        {
            _currentindex = _maxIndex;
            downButton.gameObject.SetActive(false);
        }
        else
        {
            downButton.gameObject.SetActive(true);
        }

       currentPageIndexText.text = (_currentindex+1).ToString();
        var currentPosY = titleAddObject.anchoredPosition.y;
        // Page n places the list at y = n × 540, which moves cells from their negative positions
        // into view; the move is tweened over 0.1 seconds.
        var target = (_currentindex * 540);
        LeanTween.value(gameObject, x =>{
            titleAddObject.SetAnchoredPosY(x);
        }, currentPosY, target, 0.1f);
    }

    public void TouchCloseButton()
    {
        Hide();
    }

    public override void Hide (bool isFinishDisable = true, bool isDestroy = false)
    {
        base.Hide(isFinishDisable, isDestroy);
    }
}
