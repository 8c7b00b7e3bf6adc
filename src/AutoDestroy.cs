/*
 * Destroys this GameObject via ObjectFactory.SafeDestroy once DelayTime seconds pass after Start.
 */
using UnityEngine;
using System.Collections;

public class AutoDestroy : MonoBehaviour
{
    public float DelayTime;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(DelayTime);
        ObjectFactory.SafeDestroy(this.gameObject);
    }
}
