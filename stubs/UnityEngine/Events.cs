// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent and UnityAction) with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    // A call the editor wires in a scene or prefab: a method of the first component of the target's object that has it
    // (a prefab names the object), with the event's own arguments or the one fixed argument given.
    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public string m_Argument;

        internal void Invoke(object[] args)
        {
            var go = m_Target as GameObject ?? (m_Target as Component)?.gameObject;
            var targets = go != null ? go.GetComponents<Component>() : new Object[] { m_Target };
            foreach (var target in targets)
            {
                if (!Object.IsAlive(target)) continue;
                foreach (var method in target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                {
                    var parameters = method.GetParameters();
                    var fixedArgument = !string.IsNullOrEmpty(m_Argument);
                    // A method without parameters is called without the event's arguments (the editor's void mode).
                    if (method.Name != m_MethodName || parameters.Length != (fixedArgument ? 1 : args.Length) && (fixedArgument || parameters.Length != 0)) continue;
                    method.Invoke(target, fixedArgument ? new[] { Convert.ChangeType(m_Argument, parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) } : parameters.Length == 0 ? new object[0] : args);
                    return;
                }
            }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> _listeners = new List<Delegate>();
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].m_MethodName; }
        public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].m_Target; }
        public void RemoveAllListeners() { _listeners.Clear(); }

        protected void InvokePersistent(params object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray()) call.Invoke(args);
        }

        protected void Add(Delegate d) { if (d != null) _listeners.Add(d); }

        /// <summary>
        /// Only the last matching listener is removed; Unity's RemoveListener removes every
        /// matching runtime call.
        /// </summary>
        protected void Remove(Delegate d)
        {
            var i = _listeners.LastIndexOf(d);
            if (i >= 0) _listeners.RemoveAt(i);
        }

        protected Delegate[] Snapshot() { return _listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        /// <summary>
        /// Runtime listeners run before persistent calls here; Unity runs persistent calls first.
        /// </summary>
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); InvokePersistent(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); InvokePersistent(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        /// <summary>
        /// Persistent calls are not invoked for two- and three-argument events, unlike Unity, which
        /// invokes them for every event.
        /// </summary>
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Snapshot()) a(arg0, arg1); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> a in Snapshot()) a(arg0, arg1, arg2); }
    }
}
