// Stand-in for the Unity engine, written for this build: calling script methods by name (messages, lifecycle), as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Methods of that name on the script type and its bases (private ones too), most derived first.</summary>
        internal static MethodInfo[] Methods(Type type, string name)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(Flags))
                        if (m.Name == name && !m.IsGenericMethodDefinition && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                            list.Add(m);
                found = list.ToArray();
                s_Cache[(type, name)] = found;
                return found;
            }
        }

        static bool Accepts(Type p, object arg)
        {
            if (arg == null) return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
            return p.IsInstanceOfType(arg);
        }

        internal static MethodInfo Pick(MethodInfo[] methods, bool hasArg, object arg)
        {
            if (hasArg)
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && Accepts(ps[0].ParameterType, arg)) return m;
                }
            foreach (MethodInfo m in methods) if (m.GetParameters().Length == 0) return m;
            return null;
        }

        /// <summary>Calls target.name([arg]); exceptions are logged. Returns false when there is no such method.</summary>
        internal static bool Call(MonoBehaviour target, string name, bool hasArg, object arg)
        {
            MethodInfo[] methods = Methods(target.GetType(), name);
            if (methods.Length == 0) return false;
            MethodInfo m = Pick(methods, hasArg, arg);
            if (m == null)
            {
                Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the parameter does not match (" + (arg == null ? "null" : arg.GetType().Name) + ")");
                return true;
            }
            object result = Invoke(target, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            if (result is IEnumerator routine && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                Engine.StartCoroutine(target, routine, name);
            return true;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Pick(Methods(target.GetType(), name), value != null, value);
            if (m == null) return null;
            return Invoke(target, m, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
        }

        internal static bool HasMethod(MonoBehaviour target, string name) { return Methods(target.GetType(), name).Length > 0; }

        internal static bool SendToObject(GameObject go, string name, bool hasArg, object arg)
        {
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && Call(mb, name, hasArg, arg)) any = true;
            return any;
        }

        internal static void Send(GameObject go, string name, bool hasArg, object arg, SendMessageOptions options)
        {
            if (!SendToObject(go, name, hasArg, arg) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Broadcast(GameObject go, string name, bool hasArg, object arg, SendMessageOptions options)
        {
            bool any = false;
            foreach (Transform t in go.transform.AllInTree())
                if (t.gameObject == go || t.gameObject.activeInHierarchy)
                    any |= SendToObject(t.gameObject, name, hasArg, arg);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + name + " has no receiver!");
        }
    }
}
