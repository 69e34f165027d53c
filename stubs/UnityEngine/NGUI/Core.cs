// Stand-in for NGUI 3.x, written for this build: EventDelegate, NGUITools, UICamera (state only, no drawing).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// EventDelegate, NGUITools and UICamera keep NGUI's call shapes but not all of its work: UICamera
/// raycasts and sends no input events itself.
/// </summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [NonSerialized] Callback mCachedCallback;
    public bool oneShot;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public bool isValid { get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

    void Set(Callback call)
    {
        mCachedCallback = call;
        mTarget = call != null ? call.Target as MonoBehaviour : null;
        mMethodName = call != null ? call.Method.Name : null;
    }
    public void Set(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; mCachedCallback = null; }

    public bool Execute()
    {
        if (mCachedCallback != null) { mCachedCallback(); return true; }
        if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            // Only a parameterless method is found by name here, while NGUI's EventDelegate also
            // calls methods with parameters, filled from its Parameter list.
            MethodInfo m = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) { Debug.LogError("EventDelegate: no method " + mMethodName + " on " + mTarget.GetType().Name); return false; }
            try { m.Invoke(mTarget, null); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            return true;
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return !isValid;
        if (obj is Callback cb) return mCachedCallback != null ? mCachedCallback.Equals(cb) : (cb.Target as MonoBehaviour) == mTarget && cb.Method.Name == mMethodName;
        if (obj is EventDelegate d) return ReferenceEquals(this, d) || (mCachedCallback != null ? Equals(mCachedCallback, d.mCachedCallback) : mTarget == d.mTarget && mMethodName == d.mMethodName && d.mCachedCallback == null);
        return false;
    }
    public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }
    public override string ToString() { return (mTarget != null ? mTarget.GetType().Name + "/" : "") + mMethodName; }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot) { list.RemoveAt(i); continue; }
            }
            i++;
        }
    }
    public static bool IsValid(List<EventDelegate> list)
    {
        if (list != null) foreach (EventDelegate d in list) if (d != null && d.isValid) return true;
        return false;
    }
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }
    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) { Debug.LogWarning("Attempting to add a callback to a list that's null"); return null; }
        foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
        EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }
    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }
    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
        ev.oneShot = oneShot;
        list.Add(ev);
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent) { return AddChild(parent, true); }
    /// <summary>
    /// The undo flag is ignored here, while in the editor NGUI registers the new object with Undo
    /// when it is set.
    /// </summary>
    public static GameObject AddChild(GameObject parent, bool undo)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)prefab, parent != null ? parent.transform : null, false);
        go.name = prefab.name + "(Clone)";
        if (parent != null)
        {
            Transform t = go.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
    public static GameObject AddChild(GameObject parent, GameObject prefab, int layer)
    {
        GameObject go = AddChild(parent, prefab);
        go.layer = layer;
        return go;
    }
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }
    public static T AddChild<T>(GameObject parent, bool undo) where T : Component { return AddChild<T>(parent); }

    /// <summary>As NGUI: a GameObject (or a Transform's object) is taken out of its parent at once, then destroyed at the end of the frame.</summary>
    public static void Destroy(UnityEngine.Object obj)
    {
        // Object.Destroy is used here even outside play mode, while NGUI calls DestroyImmediate
        // when not playing.
        if (!obj) return;
        if (obj is Transform tr) obj = tr.gameObject;
        if (obj is GameObject go)
        {
            go.transform.parent = null;
            UnityEngine.Object.Destroy(go);
        }
        else UnityEngine.Object.Destroy(obj);
    }

    /// <summary>
    /// Empty in this stub, while NGUI tells every UIRect under the object that its parent changed.
    /// </summary>
    public static void MarkParentAsChanged(GameObject go) { }
}

/// <summary>NGUI's event camera: here it only keeps the statics the scripts read during an event.</summary>
public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;
    public static GameObject hoveredObject;

    /// <summary>Called by the host before a click/press/type so scripts see UICamera.hoveredObject and currentCamera.</summary>
    internal static void BeginEvent(GameObject go)
    {
        hoveredObject = go;
        if (currentCamera == null) currentCamera = Camera.main;
    }

    internal static void ResetState()
    {
        currentCamera = null; hoveredObject = null;
    }
}

/// <summary>Resets NGUI statics for Host.Reset.</summary>
internal static class NGUIState
{
    internal static void Reset()
    {
        UICamera.ResetState();
        UIToggle.list.Clear();
        UIToggle.current = null;
        UIInput.current = null;
        UIInput.selection = null;
        UIProgressBar.current = null;
        UIButton.current = null;
    }
}
