/*
 * Keeps the line notices the server last sent and shows one of them on request. The packet
 * observer fills a static list, so the notices outlive any one instance. GetLineNotice picks a
 * notice from that list by the synced clock and puts the notice prefab under this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The line notices (maintenance and news) that the server sends under RES_CMDS.LineNotice with
/// its answers; GetLineNotice shows the newest one that is running now on a notice line.
/// </summary>
public class LineNoticeManager : MonoBehaviour
{
    static LineNoticeManager inst_;
    static List<LineNoticeData> s_Notices = new List<LineNoticeData>();
    static bool s_Registered;

    public static LineNoticeManager inst
    {
        get { return inst_; }
    }

    void Awake()
    {
        inst_ = this;
        // The flag is static, so a second Awake (from a new instance) does not register a second
        // observer for the same command.
        if (!s_Registered)
        {
            s_Registered = true;
            PacketHandler.RegistRecvCmdObserver(RES_CMDS.LineNotice, OnLineNotice);
        }
    }

    static void OnLineNotice(object data)
    {
        IEnumerable rows = data is IDictionary ? ((IDictionary)data).Values : data as IEnumerable;
        if (rows == null)
            return;
        // Each packet replaces the whole list. A packet that is neither a dictionary nor a
        // sequence returns above and keeps the old list.
        s_Notices.Clear();
        foreach (object row in rows)
        {
            LineNoticeData notice = new LineNoticeData();
            AL.Util.GetFields(notice, row);
            s_Notices.Add(notice);
        }
    }

    public void GetLineNotice()
    {
        long now = new DateTimeOffset(LDHandler.Inst.SyncUtcNow).ToUnixTimeMilliseconds();
        LineNoticeData current = null;
        foreach (LineNoticeData notice in s_Notices)
        {
            // A notice counts as running when start <= now < finish. Among running notices the
            // latest start wins: with two running notices that start at 1000 and 2000, the one
            // starting at 2000 is shown.
            if (notice.start <= now && now < notice.finish && (current == null || current.start < notice.start))
                current = notice;
        }
        if (current == null)
            return;

        GameObject line = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.LineNoticePrefab);
        line.transform.SetParent(transform, false);
        line.GetComponent<Text>().text = current.notice;
    }
}
