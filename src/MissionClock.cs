/*
 * Shows a countdown in hours and minutes to the next midnight of LDHandler.Inst.SyncUtcNow, with a
 * colon that blinks each second. OnEnable fixes the target once and starts the update loop;
 * OnDisable stops it.
 */
using System;
using System.Collections;
using UnityEngine;

public class MissionClock : MonoBehaviour
{
    DateTime resetTime;

    [SerializeField] UnityEngine.UI.Text hourText;
    [SerializeField] UnityEngine.UI.Text coloneText;
    [SerializeField] UnityEngine.UI.Text minText;
    bool isShow = true;
    Coroutine updateTimeRoutine;

    void OnEnable()
    {
        // Building from year, month and day drops the time of day; adding one day gives the next
        // midnight, so 14:30 shows 09:30.
        resetTime = new DateTime (LDHandler.Inst.SyncUtcNow.Year, LDHandler.Inst.SyncUtcNow.Month, LDHandler.Inst.SyncUtcNow.Day);
        resetTime = resetTime.AddDays (1);
        updateTimeRoutine = StartCoroutine (UpdateTimeTextRoutine ());
    }

    void OnDisable()
    {
        if (updateTimeRoutine != null)
            this.StopCoroutine (updateTimeRoutine);
        updateTimeRoutine = null;
    }

    IEnumerator UpdateTimeTextRoutine()
    {
        while (true) 
        {
            // After the target passes, the texts stop changing until the object is re-enabled and
            // a new target is computed.
            if (resetTime > LDHandler.Inst.SyncUtcNow) 
            {
                var spanTime = resetTime - LDHandler.Inst.SyncUtcNow;
                hourText.text = string.Format ("{0:00}", spanTime.Hours);
                minText.text = string.Format ("{0:00}", spanTime.Minutes);


                coloneText.gameObject.SetActive (isShow);
                isShow = !isShow;
            }
            yield return new WaitForSeconds (1f);
        }
    }
}
