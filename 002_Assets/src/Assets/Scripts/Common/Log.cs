/*
 * Debug discards its message, and Warning forwards to Unity's LogWarning.
 */
using log4net;
using System.Diagnostics;

internal class Log
{
    public static void Debug(string str)
    {
    }
    public static void Warning(string str)
    {
        UnityEngine.Debug.LogWarning(str);
    }
}
