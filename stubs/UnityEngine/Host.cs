// Stand-in for the Unity engine, written for this build: the host side (what the Unity player does) for the Player program and the tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        static Host() { Encodings.Register(); }

        /// <summary>Folder holding the views: Resources.Load(p) reads &lt;ResourcesRoot&gt;/p.prefab.</summary>
        public static string ResourcesRoot { get; set; }
        /// <summary>Folder holding &lt;Name&gt;.scene files.</summary>
        public static string ScenesRoot { get; set; }
        /// <summary>Build order of the scenes (for Application.LoadLevel(int) and OnLevelWasLoaded(index)).</summary>
        public static List<string> SceneNames { get; } = new List<string> { "Login", "Loading", "Main", "Game", "BackGame" };

        public static bool IsQuit { get { return Engine.s_IsQuit; } }
        /// <summary>Raised after each scene load (the start included), with the scene name.</summary>
        public static event Action<string> SceneLoaded;
        public static int SceneLoadCount { get; private set; }
        public static string LoadedScene { get { return Engine.s_LoadedLevelName; } }
        /// <summary>Frame step in seconds: 1 / Application.targetFrameRate (30 fps when not set).</summary>
        public static float FrameStep { get { int f = Application.targetFrameRate; return 1f / (f > 0 ? f : 30); } }

        internal static int SceneIndex(string name) { return SceneNames.IndexOf(name); }
        internal static string SceneName(int index) { return index >= 0 && index < SceneNames.Count ? SceneNames[index] : "#" + index; }
        internal static void RaiseSceneLoaded(string name)
        {
            SceneLoadCount++;
            try { SceneLoaded?.Invoke(name); } catch (Exception e) { Debug.LogException(e); }
            try { SceneManagement.SceneManager.RaiseSceneLoaded(name); } catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Forgets every object (no lifecycle calls), scenes, time, coroutines, invokes, the Quit flag; reloads PlayerPrefs.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Resources.Clear();
            PlayerPrefs.Reload();
            Application.s_TargetFrameRate = -1;
            Input.s_Location.m_Status = LocationServiceStatus.Stopped;
            NGUIState.Reset();
            iTween.ResetState();
            s_Pressed = null;
            Input.ResetTouch();
            gotye.GotyeAPI.ResetState();
            s_LastFrameTicks = 0;
            SceneLoadCount = 0;
        }

        /// <summary>Builds the scene now (for the start): what is not DontDestroyOnLoad is destroyed first.</summary>
        public static bool LoadScene(string name) { return Engine.LoadSceneNow(name, false); }

        /// <summary>One frame with dt = 1 / targetFrameRate.</summary>
        public static void Step() { Engine.Step(FrameStep); }
        public static void Step(float dt) { Engine.Step(dt); }

        static long s_LastFrameTicks;

        /// <summary>Runs frames for that much game time; realTime paces them at targetFrameRate on the wall clock (dt = real time elapsed).</summary>
        public static void Run(float seconds, bool realTime)
        {
            if (!realTime)
            {
                float done = 0f;
                while (done < seconds - 1e-6f && !IsQuit) { float dt = FrameStep; Engine.Step(dt); done += dt; }
                return;
            }
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.Elapsed.TotalSeconds < seconds && !IsQuit) RealTimeFrame();
        }

        /// <summary>Real-time frames until the condition holds (checked before each frame) or the timeout passes.</summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (true)
            {
                if (condition()) return true;
                if (sw.Elapsed.TotalSeconds >= timeoutSeconds || IsQuit) return condition();
                RealTimeFrame();
            }
        }

        /// <summary>Waits for the next frame time on the wall clock, then runs one frame with dt = the real time since the last one.</summary>
        public static void RealTimeFrame()
        {
            float step = FrameStep;
            long now = Engine.s_Clock.ElapsedTicks;
            double since = s_LastFrameTicks == 0 ? step : (now - s_LastFrameTicks) / (double)Stopwatch.Frequency;
            if (since < 0 || since > 10) since = step;
            if (since < step)
            {
                Thread.Sleep(TimeSpan.FromSeconds(step - since));
                since = step;
            }
            s_LastFrameTicks = Engine.s_Clock.ElapsedTicks;
            Engine.Step((float)Math.Min(since, Time.maximumDeltaTime));
        }

        /// <summary>OnApplicationFocus(focus) to every active script.</summary>
        public static void SendFocus(bool focus) { Engine.SendToAll("OnApplicationFocus", focus); }
        /// <summary>OnApplicationPause(paused) to every active script.</summary>
        public static void SendPause(bool paused) { Engine.SendToAll("OnApplicationPause", paused); }
        /// <summary>OnApplicationQuit, then every object destroyed; IsQuit becomes true.</summary>
        public static void Quit() { Engine.Quit(); }
        /// <summary>What Input.location reports.</summary>
        public static void SetLocation(float latitude, float longitude)
        {
            Input.s_Location.m_Last.m_Latitude = latitude;
            Input.s_Location.m_Last.m_Longitude = longitude;
        }

        // ------------------------------------------------------------ NGUI input

        static GameObject s_Pressed;

        /// <summary>An active object by name or path, as GameObject.Find.</summary>
        public static GameObject Find(string name) { return GameObject.Find(name); }

        /// <summary>The NGUI click on an active object: OnClick to its scripts (UIEventListener.onClick, UIButton.onClick, UIToggle...).</summary>
        public static bool Click(string name)
        {
            GameObject go = Find(name);
            if (go == null) { Console.Out.WriteLine("[Error] click: no active object " + name); return false; }
            Click(go);
            return true;
        }
        public static void Click(GameObject go)
        {
            UICamera.BeginEvent(go);
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Sets the UIInput on the object or the first one below it (onChange fires).</summary>
        public static bool Type(string name, string text)
        {
            GameObject go = Find(name);
            UIInput input = go == null ? null : go.GetComponent<UIInput>() ?? go.GetComponentInChildren<UIInput>(true);
            if (input == null) { Console.Out.WriteLine("[Error] type: no active object with a UIInput " + name); return false; }
            UICamera.BeginEvent(input.gameObject);
            input.value = text;
            return true;
        }

        /// <summary>Drags the UISlider (or progress bar) on the object or below it to a value 0..1 (onChange fires).</summary>
        public static bool Slide(string name, float value)
        {
            GameObject go = Find(name);
            UIProgressBar bar = go == null ? null : go.GetComponent<UIProgressBar>() ?? go.GetComponentInChildren<UIProgressBar>(true);
            if (bar == null) { Console.Out.WriteLine("[Error] slide: no active object with a UISlider " + name); return false; }
            bar.value = value;
            return true;
        }

        /// <summary>The NGUI click of a UIToggle (on the object or below it).</summary>
        public static bool Toggle(string name)
        {
            GameObject go = Find(name);
            UIToggle toggle = go == null ? null : go.GetComponent<UIToggle>() ?? go.GetComponentInChildren<UIToggle>(true);
            if (toggle == null) { Console.Out.WriteLine("[Error] toggle: no active object with a UIToggle " + name); return false; }
            Click(toggle.gameObject);
            return true;
        }

        /// <summary>A touch held on the object: OnPress(true) to its scripts (UIEventListener.onPress).</summary>
        public static bool Press(string name)
        {
            GameObject go = Find(name);
            if (go == null) { Console.Out.WriteLine("[Error] press: no active object " + name); return false; }
            s_Pressed = go;
            Input.mousePosition = go.transform.position;
            Input.QueueTouch(TouchPhase.Began);
            UICamera.BeginEvent(go);
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        /// <summary>The held touch ends: OnPress(false) to the object last pressed. Released over another active
        /// object, the touch was a drag onto it: OnDragStart, OnDrag (the distance between the two), OnDragEnd with
        /// UICamera.hoveredObject on it, OnDrop to it, as NGUI's UICamera sends them.</summary>
        public static bool Release(string over = null)
        {
            GameObject go = s_Pressed;
            GameObject target = string.IsNullOrEmpty(over) ? go : Find(over);
            if (go == null) { Console.Out.WriteLine("[Error] release: nothing is pressed"); return false; }
            if (target == null) { Console.Out.WriteLine("[Error] release: no active object " + over); return false; }
            s_Pressed = null;
            Input.mousePosition = target.transform.position;
            Input.QueueTouch(TouchPhase.Ended);
            UICamera.BeginEvent(go);
            if (target != go)
            {
                go.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
                Vector3 d = target.transform.position - go.transform.position;
                go.SendMessage("OnDrag", new Vector2(d.x, d.y), SendMessageOptions.DontRequireReceiver);
                UICamera.hoveredObject = target;
                go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
                target.SendMessage("OnDrop", go, SendMessageOptions.DontRequireReceiver);
            }
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        /// <summary>What UnitySendMessage from the Android side does: GameObject.Find(obj).SendMessage(method, arg).</summary>
        public static bool Send(string objectName, string method, string arg)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null) { Console.Out.WriteLine("[Error] send: no active object " + objectName); return false; }
            go.SendMessage(method, arg ?? "");
            return true;
        }

        /// <summary>The active tree (or the subtree of name), one object a line, two spaces of indent per level.</summary>
        public static string Show(string name = null)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(name))
            {
                foreach (GameObject root in Engine.s_Roots.ToArray())
                    if (root.activeInHierarchy) ShowTree(root, 0, sb);
            }
            else
            {
                GameObject go = Find(name);
                if (go == null) return "[Error] show: no active object " + name + "\n";
                ShowTree(go, 0, sb);
            }
            return sb.ToString();
        }

        static void ShowTree(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.m_Components)
            {
                if (c is UIInput input) sb.Append(" [input \"").Append(Escape(input.value)).Append("\"]");
                else if (c is UILabel label) sb.Append(" \"").Append(Escape(label.text)).Append('"');
                else if (c is UIToggle toggle) sb.Append(toggle.value ? " [x]" : " [ ]");
                else if (c is UISprite sprite && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" <").Append(sprite.spriteName).Append('>');
            }
            sb.Append('\n');
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) ShowTree(child.gameObject, depth + 1, sb);
        }

        static string Escape(string s) { return (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\""); }

        public const string CommandHelp = "commands: focus on|off, click NAME, type NAME TEXT, toggle NAME, slide NAME VALUE, press NAME, release [NAME], send OBJECT METHOD ARG, location LAT LON, show [NAME], wait SECONDS, quit";

        /// <summary>Runs one typed command (DESIGN.md "The start"). Returns false for an unknown command (after printing the help).</summary>
        public static bool Command(string line)
        {
            if (line == null) return false;
            string trimmed = line.Trim();
            if (trimmed.Length == 0 || trimmed.StartsWith("#")) return true;
            int sp = trimmed.IndexOf(' ');
            string verb = (sp < 0 ? trimmed : trimmed.Substring(0, sp)).ToLowerInvariant();
            string rest = sp < 0 ? "" : trimmed.Substring(sp + 1).TrimStart();
            Console.Out.WriteLine("> " + trimmed);
            switch (verb)
            {
                case "focus":
                    bool on = rest.Trim().ToLowerInvariant() != "off";
                    if (on) { SendPause(false); SendFocus(true); }
                    else { SendPause(true); SendFocus(false); }
                    return true;
                case "click": Click(rest.Trim()); return true;
                case "toggle": Toggle(rest.Trim()); return true;
                case "slide":
                {
                    string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    float value;
                    if (parts.Length != 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) { Console.Out.WriteLine("[Error] slide NAME VALUE"); return true; }
                    Slide(parts[0], value);
                    return true;
                }
                case "press": Press(rest.Trim()); return true;
                case "release": Release(rest.Trim()); return true;
                case "type":
                {
                    // TEXT is the rest of the line after NAME (may be empty)
                    string lineRest = sp < 0 ? "" : line.TrimStart().Substring(sp + 1).TrimStart();
                    int s2 = lineRest.IndexOf(' ');
                    string target = s2 < 0 ? lineRest.Trim() : lineRest.Substring(0, s2);
                    string text = s2 < 0 ? "" : lineRest.Substring(s2 + 1);
                    Type(target, text);
                    return true;
                }
                case "send":
                {
                    string[] parts = rest.Split(new[] { ' ' }, 3);
                    if (parts.Length < 2) { Console.Out.WriteLine("[Error] send OBJECT METHOD ARG"); return true; }
                    Send(parts[0], parts[1], parts.Length > 2 ? parts[2] : "");
                    return true;
                }
                case "show": Console.Out.Write(Show(rest.Trim())); return true;
                case "wait":
                    float seconds;
                    if (!float.TryParse(rest.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) seconds = 1f;
                    Run(seconds, true);
                    return true;
                case "location":
                {
                    string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    float lat, lon;
                    if (parts.Length != 2 || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                        || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon)) { Console.Out.WriteLine("[Error] location LAT LON"); return true; }
                    SetLocation(lat, lon);
                    return true;
                }
                case "quit": Quit(); return true;
                default:
                    Console.Out.WriteLine(CommandHelp);
                    return false;
            }
        }
    }
}
