// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent with persistent and runtime calls).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A call stored in a prefab: target, method name, optional argument (as text and its type name).</summary>
    [Serializable]
    public class PersistentCall { public Object target; public string method; public string arg; public string argType; }

    /// <summary>Event base: persistent calls (serialized, cloned) run before runtime listeners (not cloned).</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> m_Calls;
        internal List<Delegate> Calls => m_Calls ??= new List<Delegate>();

        /// <summary>
        /// Arguments are stored as invariant-culture text plus the argument type's full name and
        /// parsed back when invoked, unlike Unity, which keeps typed argument fields; an Object
        /// argument here is reduced to its ToString text.
        /// </summary>
        public void AddPersistentCall(Object target, string method, object arg = null) => m_PersistentCalls.Add(new PersistentCall
        { target = target, method = method, arg = arg == null ? null : Convert.ToString(arg, CultureInfo.InvariantCulture), argType = arg?.GetType().FullName });

        public int GetPersistentEventCount() => m_PersistentCalls.Count;

        /// <summary>Removes the runtime listeners only, as Unity does.</summary>
        public void RemoveAllListeners() => Calls.Clear();

        internal void InvokePersistent()
        {
            foreach (var c in m_PersistentCalls.ToArray())
            {
                if (c.target == null || string.IsNullOrEmpty(c.method)) continue;
                var m = Find(c);
                if (m == null) { Debug.LogWarning("UnityEvent: no method " + c.method + " on " + c.target.GetType().Name); continue; }
                var ps = m.GetParameters();
                try { m.Invoke(c.target, ps.Length == 0 ? null : new[] { Arg(c.arg, ps[0].ParameterType) }); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        static MethodInfo Find(PersistentCall c)
        {
            int n = c.arg == null ? 0 : 1; MethodInfo found = null;
            for (var t = c.target.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != c.method || m.GetParameters().Length != n) continue;
                    if (n == 0 || m.GetParameters()[0].ParameterType.FullName == c.argType) return m;
                    found ??= m;
                }
            return found;
        }

        static object Arg(string s, Type t) => t.IsEnum ? Enum.Parse(t, s) : t == typeof(string) || t == typeof(object) ? s
            : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    /// <summary>Zero-argument event (Button.onClick).</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Calls.Add(call);
        public void RemoveListener(UnityAction call) => Calls.RemoveAll(d => d.Equals(call));
        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction a in Calls.ToArray()) a();
        }
    }
}
