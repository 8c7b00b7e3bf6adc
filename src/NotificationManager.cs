/*
 * Schedules and cancels Android local notifications through AndroidNotificationManager, using
 * PushAlarm datatable rows keyed by NotiType name. Each row expands into showCount notifications
 * with ids equal to the NotiType value times 1000 plus a running index, and Cancel walks the same
 * ids. When the app pauses, it schedules a box reminder and an energy-full reminder from the play
 * user's state. When the app resumes, every local notification is cancelled.
 */
using UnityEngine;
using System.Linq;
/// <summary>
/// Android 로컬 노티 관리
/// 이게 클라인 이유는 삭제나 스케쥴 조정이머 즉시 한다. 체크 Sever/LevelDesigne/CSharp/MyProject/Assets/ClassDefinition/_Datatable/Push.cs 
/// </summary>
public class NotificationManager : Singleton<NotificationManager>
{
    public enum NotiType
    {
        none = 0,
        
        // 에너지 회복 풀 찰때
        ENERGY_REGEN_FULL = 1,
        // 인벤의 레어상자 아직 안열려 있을때
        INVENTORY_RAREBOX_IDLE = 2,

        // 인벤에 레어상자가 열려을 때
        INVENTORY_RAREBOX_OPENED = 3,

    };

    void Start()
    {
        // Subscribing first means a launch id delivered during the next call still reaches
        // OnNotificationIdLoaded.
        SA_Singleton<AndroidNotificationManager>.Instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
        //check if app was launched from notification
        SA_Singleton<AndroidNotificationManager>.Instance.LocadAppLaunchNotificationId();
    }

    public void CancelAll()
    {
        SA_Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
    }

    public void Cancel(NotificationManager.NotiType _notiType)
    {
        // This overload checks the key first, so a type with no table row is ignored.
        if (Datatable.Inst.dtPushAlarm.ContainsKey(_notiType.ToString()))
        {
            var noti = Datatable.Inst.dtPushAlarm[_notiType.ToString()];
            Cancel(noti);
        }
    }

    public void Cancel(_Datatable.PushAlarm noti)
    {


        var showCount = noti.showCount;
        // For example, ENERGY_REGEN_FULL (1) with showCount 3 cancels ids 1000, 1001 and 1002.
        var pushID = (int)TypeHelper.GetEnum<NotificationManager.NotiType>(noti.pushId) * 1000;

        //모두 삭제
        if (showCount > 0)
        {
            Cancel(pushID);
            showCount--;
            for(int i = 0; i < showCount; ++i )
            {
                pushID++;
                Cancel(pushID);
            }
        }
    }

    void Cancel( int _notiID )
    {
        SA_Singleton<AndroidNotificationManager>.Instance.CancelLocalNotification(_notiID,true);
    }


    void OnNotificationIdLoaded(int _notiID)
    {
        Debug.Info("App was laucnhed with notification id: " + _notiID);
    }



    void AddNoti(int _notiID, string _title, string _message, int delaysecond)
    {

        AndroidNotificationBuilder notificationBuilder = new AndroidNotificationBuilder((_notiID), _title, _message, delaysecond);
        SA_Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(notificationBuilder);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {


            // The box reminders are considered only while the user holds at least one box.
            if (LDHandler.Inst.m_PlayUser.Boxes.Count > 0)
            {

                var boxes = LDHandler.Inst.m_PlayUser.Boxes.Values.ToList();
                var opendBoxes = boxes.FindAll(el => el.IsOpenStarted());
                if (opendBoxes != null && opendBoxes.Count > 0)
                {
                    // Sorted by ascending remaining seconds, so index 0 is the box that finishes
                    // first, and its time becomes the extra delay.
                    opendBoxes.Sort((lt, rt) => { return lt.GetRemainSec() < rt.GetRemainSec() ? -1 : lt.GetRemainSec() > rt.GetRemainSec() ? 1 : 0; });

                    var noti = Datatable.Inst.dtPushAlarm[NotificationManager.NotiType.INVENTORY_RAREBOX_OPENED.ToString()];
                    if (noti != null)
                    {
                        var remain = (int)opendBoxes[0].GetRemainSec();
                        AddNoti(noti, remain);
                    }
                }
                else
                {
                    //인벤에 오픈된 레어박스가 없을떄
                    var noti = Datatable.Inst.dtPushAlarm[NotificationManager.NotiType.INVENTORY_RAREBOX_IDLE.ToString()];
                    // When boxes are held but none is opening, the idle reminder uses only its
                    // table delays.
                    if (noti != null)
                    {
                        AddNoti(noti);
                    }

                }
            }

            // Example: a max of 30 and energy of 27 leave 3 missing. With 100 s to the next point
            // and 300 s per point, the interval is 100 + 300 × 2 = 700 s.
            var restEnergy = GameSetting.Inst.EnergyRegenMax - LDHandler.Inst.m_PlayUser.Energy;
            if (restEnergy > 0)
            {
                var interval = (int)LDHandler.Inst.m_PlayUser.regenNextEnergyTime.TotalSeconds;

                // The first missing point arrives at regenNextEnergyTime, so only the remaining
                // points each cost a full EnergyRegenSec.
                restEnergy--;
                if (restEnergy > 0)
                {
                    interval += (GameSetting.Inst.EnergyRegenSec * restEnergy);
                }


                var noti = Datatable.Inst.dtPushAlarm[NotificationManager.NotiType.ENERGY_REGEN_FULL.ToString()];

                AddNoti(noti, interval);
            }

        }
        else
        {
            // Resuming clears every scheduled local notification, not only the ones added here.
            CancelAll();
        }
    }


    void AddNoti( _Datatable.PushAlarm noti , int addShowDelay = 0 )
    {
        var showCount = noti.showCount;
        var index = (int)TypeHelper.GetEnum<NotificationManager.NotiType>(noti.pushId) * 1000;
        // The delay is the row's delay plus the caller's offset, and each later notification waits
        // repeatDelay more. For example, a showDelay of 60, an offset of 700 and a repeatDelay of
        // 3600 give 760, 4360 and 7960 s.
        var shoDelay = noti.showDelay + addShowDelay;;
        //개수만큼 증가! 
        if (showCount > 0)
        {
            for (int i = 0; i < showCount; ++i)
            {
                AddNoti(index, noti.title, noti.desc, shoDelay);
                index++;
                shoDelay += noti.repeatDelay;
            }
        }
    }
}
