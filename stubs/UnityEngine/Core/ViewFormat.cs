// Stand-in for the Unity engine, written for this build: builds views (.prefab) and scenes (.scene) from the plain text format.
//   Name: ComponentType, ComponentType {member=value, member2="text"} (inactive); also {tag=T}, {layer=N}, {localPosition=x y z}
// two spaces of indent per level; '#' starts a comment line. See DESIGN.md "Views and scenes".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unity keeps prefabs and scenes as YAML, where objects, scripts and assets are linked by file
    /// and asset ids. This reader takes an indented text form instead. A reference to another
    /// object is written as a name path, resolved first from the roots of the same file and then
    /// below the object itself. An asset-typed member is loaded with Resources.Load, using the text
    /// as its path.
    /// </summary>
    internal static class ViewFormat
    {
        sealed class Node
        {
            public int Indent, Line;
            public string Name;
            public readonly List<string> Components = new List<string>();
            public readonly List<KeyValuePair<string, string>> Props = new List<KeyValuePair<string, string>>();
            public bool Inactive;
            public GameObject Go;
        }

        /// <summary>Builds the objects of a file as templates (asset mode: no lifecycle, in no scene). Returns the roots in file order.</summary>
        internal static List<GameObject> Build(string text, string source)
        {
            List<Node> nodes = Parse(text, source);
            List<GameObject> roots = new List<GameObject>();
            List<Node> stack = new List<Node>();
            foreach (Node n in nodes)
            {
                while (stack.Count > 0 && stack[stack.Count - 1].Indent >= n.Indent) stack.RemoveAt(stack.Count - 1);
                Node parent = stack.Count > 0 ? stack[stack.Count - 1] : null;
                n.Go = new GameObject(n.Name, true);
                n.Go.m_ActiveSelf = !n.Inactive;
                if (parent != null)
                {
                    n.Go.transform.m_Parent = parent.Go.transform;
                    parent.Go.transform.m_Children.Add(n.Go.transform);
                }
                else roots.Add(n.Go);
                stack.Add(n);
                foreach (string typeName in n.Components)
                {
                    Type t = TypeResolver.Resolve(typeName);
                    if (t == null) { Debug.LogWarning(source + ":" + n.Line + ": unknown component type " + typeName); continue; }
                    n.Go.AddComponent(t);
                }
            }
            foreach (Node n in nodes)
                foreach (KeyValuePair<string, string> p in n.Props)
                    SetMember(n.Go, p.Key, p.Value, roots, source + ":" + n.Line);
            foreach (Node n in nodes) Bind(n.Go);
            return roots;
        }

        static List<Node> Parse(string text, string source)
        {
            List<Node> nodes = new List<Node>();
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i].Replace("\t", "  ");
                string s = raw.Trim();
                if (s.Length == 0 || s.StartsWith("#")) continue;
                Node n = new Node { Line = i + 1, Indent = (raw.Length - raw.TrimStart(' ').Length) / 2 };
                if (s.EndsWith("(inactive)")) { n.Inactive = true; s = s.Substring(0, s.Length - "(inactive)".Length).TrimEnd(); }
                int brace = s.IndexOf('{');
                if (brace >= 0)
                {
                    int close = s.LastIndexOf('}');
                    if (close < brace) close = s.Length;
                    foreach (string item in SplitTopLevel(s.Substring(brace + 1, close - brace - 1)))
                    {
                        int eq = item.IndexOf('=');
                        if (eq <= 0) { Debug.LogWarning(source + ":" + n.Line + ": bad member setting '" + item + "'"); continue; }
                        n.Props.Add(new KeyValuePair<string, string>(item.Substring(0, eq).Trim(), Unquote(item.Substring(eq + 1).Trim())));
                    }
                    s = s.Substring(0, brace).TrimEnd();
                }
                int colon = s.IndexOf(':');
                n.Name = (colon < 0 ? s : s.Substring(0, colon)).Trim();
                if (colon >= 0)
                    foreach (string c in s.Substring(colon + 1).Split(','))
                        if (c.Trim().Length > 0) n.Components.Add(c.Trim());
                nodes.Add(n);
            }
            return nodes;
        }

        static List<string> SplitTopLevel(string s)
        {
            List<string> parts = new List<string>();
            StringBuilder cur = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (ch == '\\' && quoted && i + 1 < s.Length) { cur.Append(ch).Append(s[++i]); continue; }
                if (ch == '"') quoted = !quoted;
                if (ch == ',' && !quoted) { if (cur.ToString().Trim().Length > 0) parts.Add(cur.ToString()); cur.Clear(); continue; }
                cur.Append(ch);
            }
            if (cur.ToString().Trim().Length > 0) parts.Add(cur.ToString());
            return parts;
        }

        static string Unquote(string v)
        {
            if (v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"') v = v.Substring(1, v.Length - 2);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < v.Length; i++)
            {
                if (v[i] == '\\' && i + 1 < v.Length)
                {
                    char e = v[++i];
                    sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e);
                }
                else sb.Append(v[i]);
            }
            return sb.ToString();
        }

        // ---- {member=value} ----

        static void SetMember(GameObject go, string member, string value, List<GameObject> roots, string where)
        {
            foreach (Component c in go.m_Components)
            {
                if (c is Transform) continue;
                MemberInfo m = FindMember(c.GetType(), member);
                if (m == null) continue;
                Type mt = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
                object v;
                try { v = Convert(value, mt, go, roots, where); }
                catch (Exception e) { Debug.LogWarning(where + ": cannot read '" + value + "' for " + member + ": " + e.Message); return; }
                try
                {
                    if (m is FieldInfo fi) fi.SetValue(c, v);
                    else ((PropertyInfo)m).SetValue(c, v);
                }
                catch (Exception e) { Debug.LogWarning(where + ": cannot set " + member + ": " + (e.InnerException ?? e).Message); }
                return;
            }
            if (member == "tag") go.tag = value;
            else if (member == "localPosition") go.transform.localPosition = (Vector3)Convert(value, typeof(Vector3), go, roots, where);
            else if (member == "layer") go.layer = int.Parse(value, CultureInfo.InvariantCulture);
            else Debug.LogWarning(where + ": no component of " + go.name + " has a member " + member);
        }

        static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
                FieldInfo f = t.GetField(name, flags);
                if (f != null && !f.IsInitOnly) return f;
            }
            return null;
        }

        static object Convert(string value, Type t, GameObject self, List<GameObject> roots, string where)
        {
            if (t == typeof(string) || t == typeof(object)) return value;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject target = FindPath(value, roots, self);
                if (target == null) { Debug.LogWarning(where + ": no object at path " + value); return null; }
                if (t == typeof(GameObject)) return target;
                Component c = target.GetComponent(t);
                if (c == null) Debug.LogWarning(where + ": " + value + " has no " + t.Name);
                return c;
            }
            if (t.IsArray)
            {
                // a list: space-separated values of the element type
                string[] parts = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Array array = Array.CreateInstance(t.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) array.SetValue(Convert(parts[i], t.GetElementType(), self, roots, where), i);
                return array;
            }
            if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(value, t);
            if (t == typeof(bool)) return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (t.IsEnum) return Enum.Parse(t, value, true);
            if (t == typeof(Color))
            {
                Color c;
                if (ColorUtility.TryParseHtmlString(value.StartsWith("#") ? value : "#" + value, out c)) return c;
                float[] f = Floats(value);
                return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
            }
            if (t == typeof(Vector3)) { float[] f = Floats(value); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f); }
            if (t == typeof(Vector2)) { float[] f = Floats(value); return new Vector2(f[0], f[1]); }
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            return System.Convert.ChangeType(value, u, CultureInfo.InvariantCulture);
        }

        static float[] Floats(string s)
        {
            string[] parts = s.Split(new[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
            float[] f = new float[Math.Max(parts.Length, 2)];
            for (int i = 0; i < parts.Length; i++) f[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
            return f;
        }

        static GameObject FindPath(string path, List<GameObject> roots, GameObject self)
        {
            string p = path.Trim().TrimStart('/');
            int slash = p.IndexOf('/');
            string first = slash < 0 ? p : p.Substring(0, slash);
            string rest = slash < 0 ? "" : p.Substring(slash + 1);
            foreach (GameObject r in roots)
            {
                if (r.name != first) continue;
                if (rest.Length == 0) return r;
                Transform t = r.transform.Find(rest);
                if (t != null) return t.gameObject;
            }
            Transform rel = self.transform.Find(p);
            return rel != null ? rel.gameObject : null;
        }

        // ---- binding serialized reference fields by name ----

        internal static void Bind(GameObject go)
        {
            // Unity leaves a reference field with no serialized value as null. Here, an empty
            // GameObject or Component field is filled with the descendant that has the same name
            // as the field. The search is breadth first, so the nearest level wins: a field named
            // closeButton on a root takes an object named closeButton at any depth below it. A
            // field that already holds a reference is left as it is.
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Transform) continue;
                foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
                {
                    Type ft = f.FieldType;
                    try
                    {
                        if (IsRefType(ft))
                        {
                            if (!Object.IsNull(f.GetValue(c) as Object)) continue;
                            GameObject d = FindDescendant(go, f.Name);
                            if (d == null) continue;
                            object v = ft == typeof(GameObject) ? d : (object)d.GetComponent(ft);
                            if (v != null) f.SetValue(c, v);
                        }
                        else
                        {
                            // An empty array or List<> of GameObject or Component is filled in a
                            // way Unity does not do. The descendant named like the field is found,
                            // and the list gets one entry for each of that descendant's direct
                            // children, in child order. A child without the wanted component gives
                            // a null entry. For example, a Transform[] field named slots becomes
                            // the transforms of the children under the object named slots.
                            Type et = ft.IsArray ? ft.GetElementType()
                                : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                            if (et == null || !IsRefType(et)) continue;
                            ICollection cur = f.GetValue(c) as ICollection;
                            if (cur != null && cur.Count > 0) continue;
                            GameObject d = FindDescendant(go, f.Name);
                            if (d == null) continue;
                            List<object> items = new List<object>();
                            foreach (Transform child in d.transform.m_Children)
                                items.Add(et == typeof(GameObject) ? child.gameObject : (object)child.gameObject.GetComponent(et));
                            if (ft.IsArray)
                            {
                                Array a = Array.CreateInstance(et, items.Count);
                                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                                f.SetValue(c, a);
                            }
                            else
                            {
                                IList l = (IList)Activator.CreateInstance(ft);
                                foreach (object o in items) l.Add(o);
                                f.SetValue(c, l);
                            }
                        }
                    }
                    catch (Exception e) { Debug.LogWarning("binding " + c.GetType().Name + "." + f.Name + ": " + e.Message); }
                }
            }
        }

        static bool IsRefType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

        static GameObject FindDescendant(GameObject go, string name)
        {
            Queue<Transform> queue = new Queue<Transform>(go.transform.m_Children);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                if (t.name == name) return t.gameObject;
                foreach (Transform c in t.m_Children) queue.Enqueue(c);
            }
            return null;
        }
    }

    /// <summary>Finds component types by name over the loaded assemblies: global namespace first, then UnityEngine, then any.</summary>
    internal static class TypeResolver
    {
        static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();
        static bool s_TriedProjectLoad;

        /// <summary>
        /// Unity ties a component in a serialized file to its script through the script asset's id,
        /// not its class name. Here a bare name is resolved in the order given above. For example,
        /// "Button" finds a Button in the global namespace before UnityEngine.UI.Button, and the
        /// latter is reached only by the last, plain-name match when no global Button exists.
        /// </summary>
        internal static Type Resolve(string name)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(name, out Type t)) return t;
                t = Search(name);
                if (t == null && !s_TriedProjectLoad)
                {
                    s_TriedProjectLoad = true;
                    try { Assembly.Load("Assembly-CSharp"); } catch { }
                    t = Search(name);
                }
                if (t != null) s_Cache[name] = t;
                return t;
            }
        }

        static Type Search(string name)
        {
            List<Type> all = new List<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                bool relevant = a == typeof(Object).Assembly;
                if (!relevant)
                    foreach (AssemblyName r in a.GetReferencedAssemblies()) if (r.Name == "UnityEngine") { relevant = true; break; }
                if (!relevant) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) all.Add(t);
            }
            Type found = all.Find(t => t.Namespace == null && t.Name == name && !t.IsNested);
            if (found == null) found = all.Find(t => t.FullName == "UnityEngine." + name);
            if (found == null) found = all.Find(t => t.FullName == name || t.FullName.Replace('+', '.') == name);
            if (found == null) found = all.Find(t => t.Name == name);
            return found;
        }
    }
}
