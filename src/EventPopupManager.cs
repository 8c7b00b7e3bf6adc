/*
 * Builds a queue of notice ids whose popup flag is set, whose date window covers the synced
 * current time and which the player has not muted for today, then shows one popup prefab per id in
 * turn. Each popup gets HideEventPopupCB as its close callback, which advances _index and spawns
 * the next popup, so the popups chain one after another. After the last one, the caller's end
 * callback runs. Expired notices also have their cached large image file deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;


public class EventPopupManager : MonoBehaviour
{
    private Action _endCB;

    /// <summary>
    /// Ids queued by ShowEventData. _index points at the one on screen and starts at -1, so the
    /// first advance lands on 0.
    /// </summary>
    private List<int> _ids = new List<int>();
    private int _index = -1;
    
    
    public void ShowEventData(Action endCB = null)
    {
        var keys = Datatable.Inst.dtNoticeList.Keys.ToList();
        var now = LDHandler.Inst.SyncUtcNow;
        
        _ids.Clear();
        
        foreach (var key in keys)
        {
            var noticeData = Datatable.Inst.dtNoticeList[key];
            
            if(!noticeData.popupImageFlag)
                continue;

            var startDate = DateTime.Parse(noticeData.noticeStartDate);
            var endDate   = DateTime.Parse(noticeData.noticeEndDate);

            // The notice is out of its window when now is before the start or after the end. Times
            // exactly equal to either bound count as inside.
            if (now< startDate || now> endDate)
            {
                var path = string.Format("{0}/Notice_{1}_{2}_L.png", Application.persistentDataPath, Datatable.Inst.currentLanguage, key);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                continue;
            }

            // A muted entry stores a DateTime in binary form. The popup is skipped only when that
            // date equals today's local date, so a mute set yesterday no longer hides it.
            if (SettingManager.Inst.popupDisableDic.Keys.Contains(key))
            {
                var today = DateTime.Now;
                var stopDay = DateTime.FromBinary(SettingManager.Inst.popupDisableDic[key]);

                if (today.Date == stopDay.Date)
                {
                    continue;
                }
            }
            
            _ids.Add(key);
        }
        
        gameObject.SetActive(true);

        _index = -1;
        _endCB = endCB;
        // Called directly to start the chain, which moves _index from -1 to 0. With an empty queue
        // this invokes endCB at once.
        HideEventPopupCB();
    }

    private void HideEventPopupCB()
    {
        _index++;
        Debug.LogWarning(_index);
        if (_index < _ids.Count)
        {
            var eventId = _ids[_index];
            ShowEventPopup(eventId, HideEventPopupCB);
        }
        else
        {
            _endCB?.Invoke();
        }
    }
    
    private void ShowEventPopup(int id, Action cb)
    {
        var eventPopup = ObjectFactory.Instance.CreateGameObject(Strings.Path.EventPopupPrefab);
        eventPopup.GetComponent<EventPopup>().SetData(id, cb);
            
        gameObject.AddChild(eventPopup);
        eventPopup.transform.SetLocalPosXY(0, 0);
    }
}
