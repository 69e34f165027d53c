// Stand-in for the Unity engine, written for this build: a bridge so the iTween stand-in can schedule its callbacks in game time.
using System;

namespace UnityEngine
{
    internal static class HostSchedule
    {
        internal static void Schedule(float delay, Object owner, Action action) { Engine.Schedule(delay, owner, action); }
        internal static void Cancel(Object owner) { Engine.CancelScheduled(owner); }
    }
}
