// Stand-in for the Unity engine, written for this build: Input (no device: no keys; one touch, also seen as mouse button 0, from the host's press/release) and the location service.
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

    public struct LocationInfo
    {
        internal float m_Latitude, m_Longitude;
        public float latitude { get { return m_Latitude; } }
        public float longitude { get { return m_Longitude; } }
    }

    /// <summary>The device has no GPS here: the service runs and reports the location the host set (Host.SetLocation), 0/0 by default.</summary>
    public class LocationService
    {
        internal LocationServiceStatus m_Status = LocationServiceStatus.Stopped;
        internal LocationInfo m_Last;
        public bool isEnabledByUser { get; internal set; } = true;
        public LocationServiceStatus status { get { return m_Status; } }
        public LocationInfo lastData { get { return m_Last; } }
        public void Start() { Start(10f, 10f); }
        public void Start(float desiredAccuracyInMeters) { Start(desiredAccuracyInMeters, 10f); }
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
        {
            // This stub ignores both arguments and sets the status straight to Running, or to
            // Failed when isEnabledByUser is false. Unity passes through Initializing before it
            // reaches Running.
            m_Status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        }
        public void Stop() { m_Status = LocationServiceStatus.Stopped; }
    }

    public static class Input
    {
        internal static readonly LocationService s_Location = new LocationService();
        public static LocationService location { get { return s_Location; } }
        public static Vector3 mousePosition { get; internal set; }

        // The touch the host holds (press/release): Began the frame after the press, Stationary while held,
        // Ended the frame after the release, then no touch.
        static readonly System.Collections.Generic.Queue<TouchPhase> s_TouchQueue = new System.Collections.Generic.Queue<TouchPhase>();
        static TouchPhase? s_Touch;
        internal static void QueueTouch(TouchPhase phase) { s_TouchQueue.Enqueue(phase); }
        internal static void ResetTouch() { s_TouchQueue.Clear(); s_Touch = null; }
        internal static void NextFrame()
        {
            if (s_TouchQueue.Count > 0) s_Touch = s_TouchQueue.Dequeue();
            else if (s_Touch == TouchPhase.Began) s_Touch = TouchPhase.Stationary;
            else if (s_Touch == TouchPhase.Ended) s_Touch = null;
        }
        /// <summary>
        /// The only touch this stub reports is the one the host holds, so the count is 0 or 1.
        /// Unity reports every finger on the device.
        /// </summary>
        public static int touchCount { get { return s_Touch == null ? 0 : 1; } }
        public static Touch GetTouch(int index)
        {
            if (s_Touch == null || index != 0) throw new ArgumentException("Index out of bounds.");
            return new Touch { fingerId = 0, phase = s_Touch.Value, position = new Vector2(mousePosition.x, mousePosition.y), tapCount = 1 };
        }
        /// <summary>
        /// Only button 0 is ever reported, and only from the host's touch. Any other button always
        /// gives false, whereas Unity reads the real mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Touch == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_Touch == TouchPhase.Ended; }
    }
}
