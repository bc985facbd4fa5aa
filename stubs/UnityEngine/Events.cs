// Stand-in for the Unity engine's events (UnityEngine.Events): UnityAction and UnityEvent. Listeners
// wired "in the inspector" are persistent (EngineHost.AddPersistentListener): Instantiate copies them
// and points them (and object arguments) at the copies; AddListener ones are runtime only, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal class PersistentCall { internal Delegate call; internal object[] args; }
        internal List<PersistentCall> persistent = new List<PersistentCall>();
        internal List<Delegate> runtime = new List<Delegate>();

        /// <summary>Removes the AddListener ones, not the persistent ones.</summary>
        public void RemoveAllListeners() => runtime.Clear();

        /// <summary>Persistent calls first (with their fixed arguments if they have some), then runtime ones.
        /// A listener's exception goes to the caller and stops the rest.</summary>
        protected void Call(params object[] args)
        {
            var calls = persistent.Select(p => (p.call, p.args ?? args)).Concat(runtime.Select(d => (d, args))).ToList();
            foreach (var (d, a) in calls)
                try { d.DynamicInvoke(d.GetType().GetMethod("Invoke").GetParameters().Length == 0 ? null : a); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            object Map(object o) => o is Object u && map.TryGetValue(u, out object n) ? n : o;
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => new PersistentCall
            {
                call = p.call.Target is Object t && Map(t) != t ? Delegate.CreateDelegate(p.call.GetType(), Map(t), p.call.Method) : p.call,
                args = p.args?.Select(Map).ToArray()
            }).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void Invoke() => Call();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void Invoke(T0 arg0) => Call(arg0);
    }
}
