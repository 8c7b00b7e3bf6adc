using UnityEngine;

/// <summary>
/// A MonoBehaviour that one scene holds once: Awake makes it the mThis that other objects reach it
/// by, until the next one awakes.
/// </summary>
public class MonoSingle<T> : MonoBehaviour
    where T : MonoBehaviour
{
    public static T mThis;

    protected virtual void Awake()
    {
        mThis = this as T;
    }
}
