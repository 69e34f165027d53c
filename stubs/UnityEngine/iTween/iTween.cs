// Stand-in for iTween, written for this build: every tween is accepted, its end state applied at once, and its
// callbacks ("onupdate" with the end value, then "oncomplete") sent by SendMessage after the tween's delay + time.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch }
    public enum LoopType { none, loop, pingPong }
    public enum NamedValueColor { _Color, _SpecColor, _Emission, _ReflectColor }

    public string id, type, method;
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
        float total = F(args, "delay", 0f) + F(args, "time", F(args, "speed", 0f) > 0f ? 0f : 1f);
        iTween marker = target.AddComponent<iTween>();
        marker.type = kind;
        marker.id = args != null && args.Contains("name") ? args["name"] as string : null;
        marker.time = F(args, "time", 1f);
        marker.delay = F(args, "delay", 0f);
        marker.isRunning = true;
        Callback(target, args, "onstart", null);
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
    public static void MoveFrom(GameObject target, Hashtable args) { Finish(target, args, "move", null); }
    public static void MoveFrom(GameObject target, Vector3 position, float time) { Finish(target, Hash("time", time), "move", null); }
    public static void MoveBy(GameObject target, Vector3 amount, float time) { MoveBy(target, Hash("amount", amount, "time", time)); }
    public static void MoveBy(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        Vector3 amount = args.Contains("amount") && args["amount"] is Vector3 a ? a : Vector3.zero;
        amount.x = F(args, "x", amount.x); amount.y = F(args, "y", amount.y); amount.z = F(args, "z", amount.z);
        Transform t = target.transform;
        if (B(args, "islocal", false) || !args.Contains("space")) t.localPosition += t.localRotation * amount;
        else t.position += amount;
        Finish(target, args, "move", null);
    }
    public static void MoveAdd(GameObject target, Hashtable args) { MoveBy(target, args); }
    public static void MoveUpdate(GameObject target, Hashtable args) { MoveTo(target, args); }
    public static void MoveUpdate(GameObject target, Vector3 position, float time) { MoveTo(target, position, time); }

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
    public static void ScaleFrom(GameObject target, Hashtable args) { Finish(target, args, "scale", null); }
    public static void ScaleBy(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        Vector3 amount = args.Contains("amount") && args["amount"] is Vector3 a ? a : Vector3.one;
        target.transform.localScale = Vector3.Scale(target.transform.localScale, amount);
        Finish(target, args, "scale", null);
    }
    public static void ScaleUpdate(GameObject target, Hashtable args) { ScaleTo(target, args); }

    // ---- rotation ----
    public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
    public static void RotateTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        Transform t = target.transform;
        bool local = B(args, "islocal", false);
        Vector3 e = local ? t.localEulerAngles : t.eulerAngles;
        if (args.Contains("rotation"))
        {
            if (args["rotation"] is Transform rt) e = local ? rt.localEulerAngles : rt.eulerAngles;
            else if (args["rotation"] is Vector3 v) e = v;
        }
        e.x = F(args, "x", e.x); e.y = F(args, "y", e.y); e.z = F(args, "z", e.z);
        if (local) t.localEulerAngles = e; else t.eulerAngles = e;
        Finish(target, args, "rotate", null);
    }
    public static void RotateBy(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        Vector3 amount = args.Contains("amount") && args["amount"] is Vector3 a ? a : Vector3.zero;
        target.transform.localEulerAngles += amount * 360f;
        Finish(target, args, "rotate", null);
    }
    public static void RotateAdd(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        Vector3 amount = args.Contains("amount") && args["amount"] is Vector3 a ? a : Vector3.zero;
        target.transform.localEulerAngles += amount;
        Finish(target, args, "rotate", null);
    }
    public static void RotateFrom(GameObject target, Hashtable args) { Finish(target, args, "rotate", null); }

    // ---- values, colors, shakes ----
    public static void ValueTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        object to = args.Contains("to") ? args["to"] : null;
        Finish(target, args, "value", to);
    }
    public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
    public static void FadeTo(GameObject target, Hashtable args) { Finish(target, args, "fade", null); }
    public static void FadeFrom(GameObject target, Hashtable args) { Finish(target, args, "fade", null); }
    public static void ColorTo(GameObject target, Hashtable args) { Finish(target, args, "color", null); }
    public static void ColorFrom(GameObject target, Hashtable args) { Finish(target, args, "color", null); }
    public static void PunchScale(GameObject target, Vector3 amount, float time) { Finish(target, Hash("time", time), "punch", null); }
    public static void PunchScale(GameObject target, Hashtable args) { Finish(target, args, "punch", null); }
    public static void PunchPosition(GameObject target, Hashtable args) { Finish(target, args, "punch", null); }
    public static void PunchPosition(GameObject target, Vector3 amount, float time) { Finish(target, Hash("time", time), "punch", null); }
    public static void PunchRotation(GameObject target, Hashtable args) { Finish(target, args, "punch", null); }
    public static void ShakePosition(GameObject target, Vector3 amount, float time) { Finish(target, Hash("time", time), "shake", null); }
    public static void ShakePosition(GameObject target, Hashtable args) { Finish(target, args, "shake", null); }
    public static void ShakeScale(GameObject target, Hashtable args) { Finish(target, args, "shake", null); }
    public static void ShakeRotation(GameObject target, Hashtable args) { Finish(target, args, "shake", null); }
    public static void AudioTo(GameObject target, Hashtable args) { Finish(target, args, "audio", null); }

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
    public static void StopByName(string name)
    {
        foreach (iTween t in FindObjectsOfType<iTween>()) if (t.id == name) StopTween(t);
    }
    static void StopTween(iTween t)
    {
        HostSchedule.Cancel(t);
        t.isRunning = false;
        Destroy(t);
    }
    public static int Count() { return FindObjectsOfType<iTween>().Length; }
    public static int Count(GameObject target) { return target == null ? 0 : target.GetComponents<iTween>().Length; }
}
