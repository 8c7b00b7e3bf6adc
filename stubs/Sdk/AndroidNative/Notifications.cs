// Stand-in for the Android Native plug-in's local notifications and native alert: AndroidNotificationManager,
// AndroidNotificationBuilder and AndroidMessage. Nothing is shown by the system: the scheduled notifications are
// kept until cancelled, the app is never launched from one, and an alert goes to the log.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationBuilder
{
    public readonly int Id, Time;
    public readonly string Title, Message;
    public AndroidNotificationBuilder(int id, string title, string message, int time)
    {
        Id = id; Title = title; Message = message; Time = time;
    }
}

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
    readonly Dictionary<int, AndroidNotificationBuilder> scheduled = new Dictionary<int, AndroidNotificationBuilder>();

    public event Action<int> OnNotificationIdLoaded = delegate { };

    /// Reports the notification that launched the app: none did, so nothing is reported.
    public void LocadAppLaunchNotificationId() { }
    public int ScheduleLocalNotification(AndroidNotificationBuilder b) { scheduled[b.Id] = b; return b.Id; }
    public void CancelLocalNotification(int id, bool clearFromPrefs) => scheduled.Remove(id);
    public void CancelAllLocalNotifications() => scheduled.Clear();
}

public class AndroidMessage
{
    public readonly string title, message;
    AndroidMessage(string title, string message) { this.title = title; this.message = message; }

    public static AndroidMessage Create(string title, string message)
    {
        Debug.Log("[AndroidMessage] " + title + ": " + message);
        return new AndroidMessage(title, message);
    }
}
