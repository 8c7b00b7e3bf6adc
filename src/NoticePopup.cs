/*
 * On each enable, collects the notices whose start-to-end window contains the synced time,
 * deleting the cached small image of each one outside it. The kept notices are sorted by showOrder
 * and fed to the scroll view. Each created cell reports back through CellEndCB once its image has
 * faded in, and when the count reaches the number of ids, the loading indicator shown before the
 * reload is hidden. Newly seen cell indices are recorded in SettingManager and saved once the
 * reload finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;


public class NoticePopup : PopupUI
{
    [SerializeField] private ScrollView scrollView;
    [SerializeField] private GameObject noListObject;
    
    private Dictionary<int, _Datatable.NoticeList> _noticeList;
    private List<int> _ids;

    private bool isNewId;

    /// <summary>
    /// Reset in OnEnable so counts from an earlier opening do not carry over.
    /// </summary>
    private int _completeCellCount;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        _completeCellCount = 0;
        
        _noticeList = Datatable.Inst.dtNoticeList;
        var keys    = Datatable.Inst.dtNoticeList.Keys.ToList();
        
        var now = LDHandler.Inst.SyncUtcNow;
        _ids = new List<int>();
        
        foreach (var key in keys)
        {
            var noticeData = Datatable.Inst.dtNoticeList[key];
            var startDate  = DateTime.Parse(noticeData.noticeStartDate);
            var endDate    = DateTime.Parse(noticeData.noticeEndDate);
            if(now< startDate || now> endDate)
            {
                var path = string.Format("{0}/Notice_{1}_{2}_S.png", Application.persistentDataPath, Datatable.Inst.currentLanguage, key);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                continue;
            }
            _ids.Add(key);
        }
        
        // Sorts by ascending showOrder, for example 1, 2, 5. Equal values compare as 0, and
        // List.Sort is not stable, so their relative order is not fixed.
        _ids.Sort((x, y) =>
        {
            var blockX = Datatable.Inst.dtNoticeList[x];
            var blockY = Datatable.Inst.dtNoticeList[y];

            var comp = blockX.showOrder;
            var comp2 = blockY.showOrder;

            if (comp < comp2) return -1;
            if (comp > comp2) return 1;
            return 0;
        });
        
        scrollView.countOfCellDelegate = () => _ids.Count;
        scrollView.makeCellDelegate = (RectTransform contentsRectTransform, GameObject cellPreb, int index) =>
        {
            var goCell = ObjectFactory.Instance.CreateGameObject(Strings.Path.NoticeCellPrefab);
            goCell.GetComponent<NoticeCell>().SetData(_ids[index], OpenURL, CellEndCB);
            // What gets recorded is the cell index. The flag lets the reload callback save only
            // when something new was added.
            if (!SettingManager.Inst.noticeReadIds.Contains(index))
            {
                SettingManager.Inst.noticeReadIds.Add(index);
                isNewId = true;
            }
                
            contentsRectTransform.AddChild(goCell);
            return goCell;
        };

        // The loading indicator is shown only when there are cells to wait for. With no notices,
        // the empty-list object is shown instead and no indicator appears.
        if (_ids.Count > 0)
        {
            LoadingManager.inst.ShowSoftLoading();
            scrollView.reload(()=>
            {
                if(isNewId)
                    SettingManager.Inst.SaveSettingData();
                
            }, false);
            noListObject.gameObject.SetActive(false);
        }
        else
        {
            noListObject.gameObject.SetActive(true);
        }
    }

    private void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    private void CellEndCB()
    {
        Debug.LogWarning("CellEndCB");
        _completeCellCount++;
        if (_completeCellCount >= _ids.Count)
        {
            LoadingManager.inst.HideSoftLoading();
        }
    }

    public void TouchConfirm()
    {
        Hide();
    }

    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        base.Hide(isFinishDisable, isDestroy);
    }
}
