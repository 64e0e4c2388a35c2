// Stand-in for the Unity engine: MonoBehaviour with coroutines and Invoke, run by the stand-in's frame loop (EngineLoop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Life-cycle state kept by the stand-in's frame loop.
        internal bool _awoken;
        internal bool _enableCalled;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Scene.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var args = method.GetParameters().Length == 0 ? null : new[] { value };
            return Coroutines.Start(this, (IEnumerator)method.Invoke(this, args), methodName);
        }

        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c._routine == routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c._methodName == methodName); }
        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

        public void Invoke(string methodName, float time) { Coroutines.Invoke(this, methodName, time); }
        public void CancelInvoke() { Coroutines.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Coroutines.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal string _methodName;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _waitingOn;
        internal float _resumeAt;
        internal int _yieldFrame;
        internal bool _done;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time) { _until = Time.unscaledTime + time; }

        public override bool keepWaiting { get { return Time.unscaledTime < _until; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// An operation made here counts as done from the start, and progress is 1 unless isDone is
        /// set false, when it is 0. In Unity, isDone stays false until the operation finishes, and
        /// progress passes through values between 0 and 1.
        /// </summary>
        private bool _isDone = true;

        public virtual bool isDone { get { return _isDone; } internal set { _isDone = value; } }
        public virtual float progress { get { return isDone ? 1f : 0f; } }
    }

    // The coroutine scheduler and Invoke timers, driven by EngineLoop.
    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();
        private static readonly List<InvokeTimer> _timers = new List<InvokeTimer>();

        private sealed class InvokeTimer
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
        }

        internal static void Clear()
        {
            _running.Clear();
            _timers.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.IsRunning)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = owner, _routine = routine, _methodName = methodName };
            c._stack.Push(routine);
            _running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in _running)
            {
                if (c._owner == (object)owner && match(c)) c._done = true;
            }
            _running.RemoveAll(c => c._done);
        }

        internal static void StopOwner(MonoBehaviour owner)
        {
            Stop(owner, c => true);
            _timers.RemoveAll(t => t.Owner == (object)owner);
        }

        // Runs the coroutine until its next yield, entering nested enumerators as the engine does.
        private static void Step(Coroutine c)
        {
            c._waitingOn = null;
            while (!c._done)
            {
                if (c._stack.Count == 0)
                {
                    Finish(c);
                    return;
                }
                var top = c._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (!moved)
                {
                    c._stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    c._stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                {
                    c._resumeAt = Time.time + w._seconds;
                }
                c._waitingOn = y ?? _nextFrame;
                c._yieldFrame = Time.frameCount;
                return;
            }
        }

        private static readonly object _nextFrame = new object();

        private static void Finish(Coroutine c)
        {
            c._done = true;
            _running.Remove(c);
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            var y = c._waitingOn;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || c._yieldFrame == Time.frameCount) return false;
            if (y is WaitForSeconds) return Time.time >= c._resumeAt;
            if (y is Coroutine other) return other._done;
            if (y is AsyncOperation op) return op.isDone;
            return true;
        }

        // One pass over the coroutines waiting for this point of the frame.
        internal static void Run(bool endOfFrame)
        {
            foreach (var c in _running.ToArray())
            {
                if (c._done || !Ready(c, endOfFrame)) continue;
                if (!Object.IsAlive(c._owner) || !c._owner.gameObject.IsRunning)
                {
                    Finish(c);
                    continue;
                }
                Step(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            _timers.Add(new InvokeTimer { Owner = owner, Method = method, At = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _timers.RemoveAll(t => t.Owner == (object)owner && (method == null || t.Method == method));
        }

        internal static void RunTimers()
        {
            foreach (var t in _timers.ToArray())
            {
                if (Time.time < t.At || !_timers.Contains(t)) continue;
                if (!Object.IsAlive(t.Owner))
                {
                    _timers.Remove(t);
                    continue;
                }
                _timers.Remove(t);
                Scene.CallMessage(t.Owner, t.Method, null);
            }
        }
    }
}
