/*
 * Deactivates this GameObject once DelayTime seconds have passed after Start runs.
 */
using UnityEngine;
using System.Collections;

public class AutoDisable : MonoBehaviour
{
    public float DelayTime;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(DelayTime);
        this.gameObject.SetActive(false);
    }
}
