// Stand-in for the Unity engine, written for this build: as in Unity's Mono runtime, an exception left
// unhandled on a worker thread (a socket callback, say) is logged and the player goes on.
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class WorkerThreads
    {
#pragma warning disable CA2255 // the engine assembly sets the handler as soon as it is loaded
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Register()
        {
            ExceptionHandling.SetUnhandledExceptionHandler(e => { Debug.LogException(e); return true; });
        }
    }
}
