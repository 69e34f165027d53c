// Stand-in for the Android device, written for this build: AndroidJavaObject/Class calls are logged and answer nothing.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            if (!(this is AndroidJavaClass)) Debug.Log("[Android] new " + className + "(" + Args(args) + ")");
        }
        internal AndroidJavaObject(string className, bool quiet) { m_ClassName = className; }

        static string Args(object[] args)
        {
            if (args == null) return "";
            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++) parts[i] = args[i] == null ? "null" : args[i].ToString();
            return string.Join(", ", parts);
        }

        /// <summary>default(T); for a Java object type, a stand-in object that logs its calls too (so call chains go on).</summary>
        T Answer<T>(string what)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(m_ClassName + "." + what, true);
            if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(m_ClassName + "." + what, true);
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Debug.Log("[Android] " + m_ClassName + "." + methodName + "(" + Args(args) + ")"); }
        /// <summary>
        /// Only logs and returns default(T), or a new logging object for Java object types, where
        /// Unity invokes the Java method through JNI and returns its result.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return Answer<T>(methodName); }
        public T GetStatic<T>(string fieldName) { Debug.Log("[Android] get static " + m_ClassName + "." + fieldName); return Answer<T>(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
        internal AndroidJavaClass(string className, bool quiet) : base(className, true) { }
    }
}
