// Stand-in for the Unity engine (UnityEngine.Events: UnityAction, UnityEvent): listener lists invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase<TDelegate> where TDelegate : Delegate
    {
        protected readonly List<TDelegate> listeners = new List<TDelegate>();
        public void AddListener(TDelegate call) { if (call != null) listeners.Add(call); }
        public void RemoveListener(TDelegate call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        // a copy, so that a listener may add or remove listeners while the event runs
        protected TDelegate[] Calls() => listeners.ToArray();
    }

    // As the engine does, a listener that throws is logged and the others still run.
    [Serializable] public class UnityEvent : UnityEventBase<UnityAction>
    { public void Invoke() { foreach (var c in Calls()) try { c(); } catch (Exception e) { Engine.ReportException(e); } } }
    [Serializable] public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    { public void Invoke(T0 a) { foreach (var c in Calls()) try { c(a); } catch (Exception e) { Engine.ReportException(e); } } }
}
