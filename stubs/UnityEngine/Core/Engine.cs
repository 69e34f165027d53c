// Stand-in for the Unity engine, written for this build: the player loop (lifecycle, frames, coroutines, invokes, destroy, scene switch).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Holds all the imitated player state in static lists and runs one frame for each Step call.
    /// The frame runs pending Starts, FixedUpdate catch-up, Update, coroutines, invokes, scheduled
    /// actions, LateUpdate, a single OnGUI pass, end-of-frame coroutines, queued destroys and then
    /// any requested scene load. Unlike Unity, frames advance only when Step is called with a
    /// delta, and Reset clears every list and clock back to the first frame.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

        sealed class InvokeEntry { public MonoBehaviour Owner; public string Name; public float Time; public float Rate; public bool Cancelled; }
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        sealed class Scheduled { public float Time; public Object Owner; public Action Action; }
        static readonly List<Scheduled> s_Scheduled = new List<Scheduled>();
        sealed class PendingDestroy { public Object Target; public float Time; }
        static readonly List<PendingDestroy> s_PendingDestroy = new List<PendingDestroy>();

        static string s_PendingScene;
        static readonly List<AsyncOperation> s_PendingSceneOps = new List<AsyncOperation>();
        internal static string s_LoadedLevelName = "";
        internal static int s_LoadedLevelIndex = -1;
        internal static bool s_QuitRequested, s_IsQuit;

        // time
        internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_FixedTime;
        internal static float s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
        internal static int s_FrameCount;
        internal static bool s_InFixedUpdate;
        internal static Stopwatch s_Clock = Stopwatch.StartNew();

        // ---------------------------------------------------------------- tree and lifecycle

        internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }

        internal static void OnParentChanged(GameObject go, Transform oldParent)
        {
            if (go.m_IsAsset) return;
            if (go.transform.m_Parent == null) AddRoot(go);
            else s_Roots.Remove(go);
            RefreshTree(go);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Register(mb);
                RefreshBehaviour(mb);
            }
        }

        static void Register(MonoBehaviour mb)
        {
            if (mb.m_Registered) return;
            mb.m_Registered = true;
            s_Behaviours.Add(mb);
        }

        /// <summary>Turns a built template (asset mode) into scene objects; the caller then calls RefreshTree.</summary>
        internal static void MakeLive(GameObject root)
        {
            foreach (Transform t in root.transform.AllInTree())
            {
                t.m_GameObject.m_IsAsset = false;
                foreach (Component c in t.m_GameObject.m_Components)
                    if (c is MonoBehaviour mb) Register(mb);
            }
            if (root.transform.m_Parent == null) AddRoot(root);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.m_IsAsset || go.m_Destroyed) return;
            foreach (Transform t in go.transform.AllInTree())
                foreach (Component c in t.m_GameObject.m_Components.ToArray())
                    if (c is MonoBehaviour mb) RefreshBehaviour(mb);
        }

        /// <summary>Brings one script to the state its object and enabled flag ask for: Awake, OnEnable, OnDisable.</summary>
        internal static void RefreshBehaviour(MonoBehaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject == null || b.m_GameObject.m_IsAsset) return;
            bool active = b.m_GameObject.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Messages.Call(b, "Awake", false, null);
                if (b.m_Destroyed) return;
                active = b.m_GameObject.activeInHierarchy;
            }
            bool want = active && b.m_Enabled;
            if (want && !b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = true;
                if (!b.m_Started && !s_PendingStart.Contains(b)) s_PendingStart.Add(b);
                Messages.Call(b, "OnEnable", false, null);
            }
            else if (!want && b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = false;
                Messages.Call(b, "OnDisable", false, null);
            }
            if (!b.m_GameObject.activeInHierarchy) StopCoroutines(b, c => true);
        }

        // ---------------------------------------------------------------- destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new PendingDestroy { Target = obj, Time = s_Time + Math.Max(0f, delay) });
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c) DestroyComponent(c);
            else o.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            List<Transform> tree = new List<Transform>(go.transform.AllInTree());
            if (!go.m_IsAsset)
            {
                foreach (Transform t in tree)
                    foreach (Component c in t.m_GameObject.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_OnEnableCalled && !mb.m_Destroyed)
                        {
                            mb.m_OnEnableCalled = false;
                            Messages.Call(mb, "OnDisable", false, null);
                        }
                foreach (Transform t in tree)
                    foreach (Component c in t.m_GameObject.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                            Messages.Call(mb, "OnDestroy", false, null);
            }
            Transform tr = go.transform;
            if (tr.m_Parent != null) tr.m_Parent.m_Children.Remove(tr);
            else s_Roots.Remove(go);
            foreach (Transform t in tree)
            {
                t.m_GameObject.m_Destroyed = true;
                foreach (Component c in t.m_GameObject.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb) Unregister(mb);
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && c.m_GameObject != null && !c.m_GameObject.m_IsAsset)
            {
                if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Messages.Call(mb, "OnDisable", false, null); }
                if (mb.m_Awoken) Messages.Call(mb, "OnDestroy", false, null);
            }
            // Unity refuses to remove a component that another component's RequireComponent
            // attribute depends on, and logs an error; this stub removes it anyway.
            c.m_GameObject?.m_Components.Remove(c);
            c.m_Destroyed = true;
            if (c is MonoBehaviour b) Unregister(b);
        }

        static void Unregister(MonoBehaviour mb)
        {
            if (mb.m_Registered) { s_Behaviours.Remove(mb); mb.m_Registered = false; }
            s_PendingStart.Remove(mb);
            StopCoroutines(mb, c => true);
            foreach (InvokeEntry e in s_Invokes) if (e.Owner == (object)mb) e.Cancelled = true;
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<PendingDestroy> due = s_PendingDestroy.FindAll(p => p.Time <= s_Time + 1e-6f);
                if (due.Count == 0) return;
                s_PendingDestroy.RemoveAll(p => due.Contains(p));
                foreach (PendingDestroy p in due) DestroyNow(p.Target);
            }
        }

        // ---------------------------------------------------------------- finding

        internal static IEnumerable<GameObject> AllLiveObjects(bool activeOnly)
        {
            foreach (GameObject root in s_Roots.ToArray())
                foreach (GameObject go in Walk(root, activeOnly)) yield return go;
        }

        static IEnumerable<GameObject> Walk(GameObject go, bool activeOnly)
        {
            if (go.m_Destroyed || (activeOnly && !go.m_ActiveSelf)) yield break;
            yield return go;
            foreach (Transform c in go.transform.m_Children.ToArray())
                foreach (GameObject d in Walk(c.m_GameObject, activeOnly)) yield return d;
        }

        internal static IEnumerable<Object> FindLiveObjects(Type type, bool activeOnly)
        {
            foreach (GameObject go in AllLiveObjects(activeOnly))
            {
                if (type.IsInstanceOfType(go)) yield return go;
                else foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>GameObject.Find: an active object by name, or by path "a/b/c" (a leading '/' means a root).</summary>
        internal static GameObject FindActive(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in AllLiveObjects(true)) if (go.name == name) return go;
                return null;
            }
            bool rooted = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? "" : path.Substring(slash + 1);
            foreach (GameObject go in AllLiveObjects(true))
            {
                if (go.name != first || (rooted && go.transform.m_Parent != null)) continue;
                if (rest.Length == 0) return go;
                Transform t = go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            for (int guard = 0; guard < 100000; guard++)
            {
                if (co.m_Done) return;
                System.Collections.IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is System.Collections.IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_WaitFrame = s_FrameCount;
                co.m_ResumeTime = y is WaitForSeconds w ? s_Time + w.m_Seconds : 0f;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return false;
            if (co.m_WaitFrame >= s_FrameCount) return false;
            if (w is WaitForSeconds) return s_Time >= co.m_ResumeTime;
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine other) return other.m_Done;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
                bool ready = endOfFrame ? co.m_Wait is WaitForEndOfFrame : Ready(co);
                if (ready) Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in s_Coroutines)
                if (co.m_Owner == (object)owner && which(co)) co.m_Done = true;
        }

        // ---------------------------------------------------------------- invoke and scheduled actions

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            if (!Messages.HasMethod(owner, name))
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { Owner = owner, Name = name, Time = s_Time + Math.Max(0f, time), Rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (e.Owner == (object)owner && (name == null || e.Name == name)) e.Cancelled = true;
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return s_Invokes.Exists(e => !e.Cancelled && e.Owner == (object)owner && (name == null || e.Name == name));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Cancelled || e.Owner.m_Destroyed) { e.Cancelled = true; continue; }
                if (s_Time + 1e-6f < e.Time) continue;
                if (e.Rate < 0f) e.Cancelled = true;
                else e.Time = e.Rate > 0f ? e.Time + e.Rate : s_Time + 1e-4f;
                Messages.Call(e.Owner, e.Name, false, null);
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        /// <summary>Runs an action after a delay in game time, unless the owner is destroyed by then (used by iTween).</summary>
        internal static void Schedule(float delay, Object owner, Action action)
        {
            s_Scheduled.Add(new Scheduled { Time = s_Time + Math.Max(0f, delay), Owner = owner, Action = action });
        }

        internal static void CancelScheduled(Object owner) { s_Scheduled.RemoveAll(s => s.Owner == (object)owner); }

        static void RunScheduled()
        {
            foreach (Scheduled s in s_Scheduled.ToArray())
            {
                if (s.Time > s_Time + 1e-6f) continue;
                s_Scheduled.Remove(s);
                if (!ReferenceEquals(s.Owner, null) && s.Owner.m_Destroyed) continue;
                try { s.Action(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---------------------------------------------------------------- frame

        static void CallAll(string method)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_Started && b.m_OnEnableCalled)
                    Messages.Call(b, method, false, null);
        }

        static void RunPendingStarts()
        {
            for (int pass = 0; pass < 100 && s_PendingStart.Count > 0; pass++)
            {
                MonoBehaviour[] list = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour b in list)
                {
                    if (b.m_Destroyed || b.m_Started || !b.m_OnEnableCalled) continue;
                    b.m_Started = true;
                    Messages.Call(b, "Start", false, null);
                }
            }
        }

        internal static void Step(float dt)
        {
            if (s_IsQuit) return;
            s_FrameCount++;
            s_UnscaledDeltaTime = dt;
            s_UnscaledTime += dt;
            // Unity caps Time.deltaTime at Time.maximumDeltaTime, but this stub scales the given
            // dt by timeScale with no cap, so a 2 s step gives a deltaTime of 2 s.
            s_DeltaTime = dt * s_TimeScale;
            s_Time += s_DeltaTime;

            Input.NextFrame();
            RunPendingStarts();
            // Unity also limits FixedUpdate catch-up through maximumDeltaTime; here only the
            // 1000-iteration bound stops it, so a 2 s step with fixedDeltaTime 0.02 runs
            // FixedUpdate 100 times in this frame.
            for (int i = 0; i < 1000 && s_FixedTime + s_FixedDeltaTime <= s_Time + 1e-5f; i++)
            {
                s_FixedTime += s_FixedDeltaTime;
                s_InFixedUpdate = true;
                try { CallAll("FixedUpdate"); } finally { s_InFixedUpdate = false; }
            }
            CallAll("Update");
            RunCoroutines(false);
            RunInvokes();
            RunScheduled();
            CallAll("LateUpdate");
            // Unity calls OnGUI once per GUI event, several times a frame; this stub calls it once
            // per frame with no event being processed.
            CallAll("OnGUI");
            RunCoroutines(true);
            ProcessDestroys();
            ProcessSceneLoad();
            if (s_QuitRequested) Quit();
        }

        // ---------------------------------------------------------------- scenes

        internal static AsyncOperation RequestSceneLoad(string name)
        {
            AsyncOperation op = new AsyncOperation();
            s_PendingScene = name;
            s_PendingSceneOps.Add(op);
            return op;
        }

        static void ProcessSceneLoad()
        {
            if (s_PendingScene == null) return;
            string name = s_PendingScene;
            s_PendingScene = null;
            AsyncOperation[] ops = s_PendingSceneOps.ToArray();
            s_PendingSceneOps.Clear();
            LoadSceneNow(name, true);
            foreach (AsyncOperation op in ops) op.m_IsDone = true;
        }

        internal static bool LoadSceneNow(string name, bool sendLevelWasLoaded)
        {
            // Unity loads scenes from the built player, while this stub parses a text file named
            // after the scene in Host.ScenesRoot; a missing file only logs an error and leaves the
            // current scene in place.
            string path = Path.Combine(Host.ScenesRoot ?? "", name + ".scene");
            if (!File.Exists(path))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no file " + path);
                return false;
            }
            foreach (GameObject root in s_Roots.ToArray())
                if (!root.m_DontDestroyOnLoad && !root.m_Destroyed) DestroyGameObject(root);
            s_PendingDestroy.RemoveAll(p => Object.IsNull(p.Target));

            List<GameObject> roots = ViewFormat.Build(File.ReadAllText(path), path);
            s_LoadedLevelName = name;
            s_LoadedLevelIndex = Host.SceneIndex(name);
            foreach (GameObject r in roots) MakeLive(r);
            foreach (GameObject r in roots) RefreshTree(r);
            if (sendLevelWasLoaded)
                foreach (MonoBehaviour b in s_Behaviours.ToArray())
                    if (!b.m_Destroyed && b.m_OnEnableCalled && Messages.HasMethod(b, "OnLevelWasLoaded"))
                        Messages.Call(b, "OnLevelWasLoaded", true, s_LoadedLevelIndex);
            Host.RaiseSceneLoaded(name);
            return true;
        }

        // ---------------------------------------------------------------- application events

        internal static void SendToAll(string method, object arg)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_OnEnableCalled && Messages.HasMethod(b, method))
                    Messages.Call(b, method, true, arg);
        }

        internal static void Quit()
        {
            if (s_IsQuit) return;
            s_QuitRequested = false;
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_Awoken && Messages.HasMethod(b, "OnApplicationQuit"))
                    Messages.Call(b, "OnApplicationQuit", false, null);
            foreach (GameObject root in s_Roots.ToArray())
                if (!root.m_Destroyed) DestroyGameObject(root);
            s_IsQuit = true;
        }

        internal static void Reset()
        {
            // the old run quits: what has awoken gets its OnDestroy, as Unity's quitting player gives it
            foreach (GameObject root in s_Roots.ToArray())
                foreach (Transform t in root.transform.AllInTree())
                    foreach (Component c in t.m_GameObject.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                            Messages.Call(mb, "OnDestroy", false, null);
            foreach (GameObject root in s_Roots.ToArray())
                foreach (Transform t in root.transform.AllInTree())
                {
                    t.m_GameObject.m_Destroyed = true;
                    foreach (Component c in t.m_GameObject.m_Components) c.m_Destroyed = true;
                }
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            foreach (Coroutine c in s_Coroutines) c.m_Done = true;
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Scheduled.Clear();
            s_PendingDestroy.Clear();
            s_PendingScene = null;
            s_PendingSceneOps.Clear();
            s_LoadedLevelName = "";
            s_LoadedLevelIndex = -1;
            s_QuitRequested = s_IsQuit = false;
            s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_FixedTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameCount = 0;
            s_Clock = Stopwatch.StartNew();
        }
    }
}
