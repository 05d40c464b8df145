// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): plain replacement. Persistent
// calls come from a view file ("Type.Method": the method of the nearest component of that type in
// the owner's parents, as an inspector-bound listener does) and run before runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<(Component owner, string call)> persistent = new List<(Component, string)>();

        internal void AddPersistentCall(Component owner, string call) => persistent.Add((owner, call));
        internal void CopyPersistentTo(UnityEventBase to, Func<object, object> remap)
        {
            foreach (var (owner, call) in persistent) to.persistent.Add(((Component)remap(owner), call));
        }
        public int GetPersistentEventCount() => persistent.Count;

        protected void InvokePersistent()
        {
            foreach (var (owner, call) in persistent.ToArray())
            {
                int dot = call.LastIndexOf('.');
                string typeName = call.Substring(0, dot), method = call.Substring(dot + 1);
                Component target = null;
                for (Transform t = owner.transform; t != null && target == null; t = t.parent)
                    foreach (Component c in t.gameObject.components)
                        for (Type ct = c.GetType(); ct != null && target == null; ct = ct.BaseType)
                            if (ct.Name == typeName) target = c;
                // Only public or private methods with no parameters are found here, whereas
                // Unity's persistent calls can also pass one fixed int, float, string, bool or
                // Object argument set in the inspector.
                MethodInfo m = target?.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m == null) { Debug.LogError("UnityEvent: no " + call + " above " + owner.name); continue; }
                m.Invoke(target, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction a in calls.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0)
        {
            // Persistent calls here never receive arg0 (nor arg1 in the two-argument event), while
            // Unity can bind a persistent call dynamically so it gets the event's arguments.
            InvokePersistent();
            foreach (UnityAction<T0> a in calls.ToArray()) a(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent();
            foreach (UnityAction<T0, T1> a in calls.ToArray()) a(arg0, arg1);
        }
    }
}
