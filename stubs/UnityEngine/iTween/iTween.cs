// Stand-in for iTween, written for this build: every tween is accepted, its end state applied at once, and its
// callbacks ("onupdate" with the end value, then "oncomplete") sent by SendMessage after the tween's delay + time.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens jump to their end at once. Move and scale tweens pass no update value, so their onupdate
/// is never sent, while iTween sends it every frame.
/// </summary>
public class iTween : MonoBehaviour
{
    public string id, type;
    public float time, delay;
    public bool isRunning;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
        for (int i = 0; i < args.Length - 1; i += 2) h.Add(args[i], args[i + 1]);
        return h;
    }

    internal static void ResetState() { }

    static float F(Hashtable a, string key, float dflt) { return a != null && a.Contains(key) && a[key] != null ? Convert.ToSingle(a[key]) : dflt; }
    static bool B(Hashtable a, string key, bool dflt) { return a != null && a.Contains(key) && a[key] is bool b ? b : dflt; }

    static Vector3 Target(Hashtable a, string key, Vector3 current, bool local)
    {
        Vector3 v = current;
        if (a.Contains(key))
        {
            object o = a[key];
            if (o is Transform t) v = local ? t.localPosition : t.position;
            else if (o is Vector3 v3) v = v3;
            else if (o is Vector2 v2) v = new Vector3(v2.x, v2.y, current.z);
        }
        if (a.Contains("x")) v.x = F(a, "x", v.x);
        if (a.Contains("y")) v.y = F(a, "y", v.y);
        if (a.Contains("z")) v.z = F(a, "z", v.z);
        return v;
    }

    static void Finish(GameObject target, Hashtable args, string kind, object updateValue)
    {
        if (target == null) return;
        // A tween given speed but no time finishes after its delay alone, while iTween works out
        // the time from distance and speed.
        float total = F(args, "delay", 0f) + F(args, "time", F(args, "speed", 0f) > 0f ? 0f : 1f);
        iTween marker = target.AddComponent<iTween>();
        marker.type = kind;
        marker.id = args != null && args.Contains("name") ? args["name"] as string : null;
        marker.time = F(args, "time", 1f);
        marker.delay = F(args, "delay", 0f);
        marker.isRunning = true;
        Callback(target, args, "onstart", null);
        // A looping tween applies its end state once, never sends oncomplete and stays running
        // until stopped, while iTween repeats the motion.
        bool loops = args != null && args.Contains("looptype") && args["looptype"] != null && args["looptype"].ToString() != "none";
        Engine_Schedule(total, marker, () =>
        {
            if (updateValue != null) Callback(target, args, "onupdate", updateValue);
            if (!loops) Callback(target, args, "oncomplete", null);
            if (!loops && marker) { marker.isRunning = false; Destroy(marker); }
        });
    }

    static void Engine_Schedule(float delay, UnityEngine.Object owner, Action a) { HostSchedule.Schedule(delay, owner, a); }

    static void Callback(GameObject target, Hashtable args, string name, object defaultParam)
    {
        if (args == null || !args.Contains(name)) return;
        object cb = args[name];
        GameObject receiver = args.Contains(name + "target") && args[name + "target"] is GameObject g ? g : target;
        object param = args.Contains(name + "params") ? args[name + "params"] : defaultParam;
        if (cb is string method)
        {
            if (receiver == null) return;
            if (param != null) receiver.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
            else receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
        else if (cb is Action<object> act) act(param);
        else if (cb is Delegate d) d.DynamicInvoke(d.Method.GetParameters().Length == 0 ? null : new[] { param });
    }

    // ---- movement ----
    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        bool local = B(args, "islocal", false);
        Transform t = target.transform;
        if (local) t.localPosition = Target(args, "position", t.localPosition, true);
        else t.position = Target(args, "position", t.position, false);
        Finish(target, args, "move", null);
    }

    // ---- scale ----
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        Transform t = target.transform;
        Vector3 s = t.localScale;
        if (args.Contains("scale"))
        {
            if (args["scale"] is Transform st) s = st.localScale;
            else if (args["scale"] is Vector3 v) s = v;
        }
        s.x = F(args, "x", s.x); s.y = F(args, "y", s.y); s.z = F(args, "z", s.z);
        t.localScale = s;
        Finish(target, args, "scale", null);
    }

    // ---- stop ----
    public static void Stop()
    {
        foreach (iTween t in FindObjectsOfType<iTween>()) StopTween(t);
    }
    public static void Stop(string type)
    {
        foreach (iTween t in FindObjectsOfType<iTween>()) if (t.type == type) StopTween(t);
    }
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (iTween t in target.GetComponents<iTween>()) StopTween(t);
    }
    public static void Stop(GameObject target, bool includechildren)
    {
        if (target == null) return;
        foreach (iTween t in includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>()) StopTween(t);
    }
    public static void Stop(GameObject target, string type)
    {
        if (target == null) return;
        foreach (iTween t in target.GetComponents<iTween>()) if (t.type == type) StopTween(t);
    }
    static void StopTween(iTween t)
    {
        HostSchedule.Cancel(t);
        t.isRunning = false;
        Destroy(t);
    }
}
