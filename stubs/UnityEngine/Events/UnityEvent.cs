// Stand-in for UnityEngine.Events (Unity engine): UnityEvent with the listeners the code adds at run time and the
// persistent ones that a scene or prefab holds (the start wires those, as the editor does); Instantiate copies the
// persistent ones, pointing their targets to the copies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> persistent = new List<Delegate>();
        internal List<Delegate> runtime = new List<Delegate>();

        public void RemoveAllListeners() { runtime.Clear(); }
        public int GetPersistentEventCount() { return persistent.Count; }

        protected void Add(Delegate d) { runtime.Add(d); }
        protected void Remove(Delegate d) { runtime.RemoveAll(x => x.Equals(d)); persistent.RemoveAll(x => x.Equals(d)); }
        protected void Fire(object[] args)
        {
            foreach (Delegate d in persistent.ToArray()) Call(d, args);
            foreach (Delegate d in runtime.ToArray()) Call(d, args);
        }

        static void Call(Delegate d, object[] args)
        {
            Object target = d.Target as Object;
            if ((object)target != null && target.destroyed) return;
            try { d.DynamicInvoke(args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>Adds a listener as the editor's persistent calls hold it (used by the start's scene builders).</summary>
        public void AddPersistentListener(Delegate d) { persistent.Add(d); }

        internal UnityEventBase CopyPersistent(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in persistent)
            {
                Object target = d.Target as Object;
                Object mapped = (object)target == null ? null : remap(target);
                copy.persistent.Add((object)mapped != null && !ReferenceEquals(mapped, target)
                    ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Fire(new object[0]); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Fire(new object[] { arg0 }); }
    }
}
