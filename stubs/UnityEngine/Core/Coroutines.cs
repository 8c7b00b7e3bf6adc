// Stand-in for the Unity engine (Coroutine and the yield instructions): what a coroutine may wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done, endOfFrame;
        internal int waitFrame;
        internal float waitTime;
        internal object waitObj;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        /// <summary>
        /// The end is fixed when the object is made, and the wait ends once real time is within
        /// 0.0001 s of it; Unity's own check has no such margin.
        /// </summary>
        public override bool keepWaiting => Time.realtimeSinceStartup + 1e-4f < until;
    }

    /// A scene load, or any operation the engine finishes later; `new AsyncOperation()` is done the next frame.
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal SceneManagement.LoadSceneMode mode;
        internal bool done;
        readonly int frame = Time.frameCount;
        float prog;
        public AsyncOperation() { }
        public virtual bool isDone => sceneName != null ? done : done || Time.frameCount > frame;
        public virtual float progress { get => isDone ? 1f : prog; internal set => prog = value; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
