// Stand-in for the Unity engine, written for this build: the GBK code page (936) is there, as the Unity runtime provides it.
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    internal static class Encodings
    {
        static bool s_Done;
#pragma warning disable CA2255 // the engine assembly registers the code page as soon as it is loaded
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Register()
        {
            if (s_Done) return;
            s_Done = true;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
    }
}
