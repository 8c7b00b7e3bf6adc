/*
 * Base component that lets other code subscribe to its destruction: OnDestroy passes the
 * component, cast to T, to each added handler, and Add/Remove return that same cast for chaining.
 */
using UnityEngine;

public class EventCheckGameObject<T> : MonoBehaviour where T : MonoBehaviour
{
    public delegate void DelegateEvent(T go);
    protected DelegateEvent EventOnDestroy;

    protected virtual void OnDestroy()
    {
        if (EventOnDestroy != null) EventOnDestroy(this as T);    
    }

    public T AddEventOnDestroy(DelegateEvent _event)
    {
        EventOnDestroy += _event;
        return this as T;
    }

    public T RemoveEventOnDestroy(DelegateEvent _event)
    {
        EventOnDestroy -= _event;
        return this as T;
    }
}
