// Stand-in for the game's servers, written for this build: the GBK (code page 936) text encoding of the packets.
using System.Text;

namespace GameServer
{
    /// <summary>GBK, the encoding of every fixed-width string in the packets.</summary>
    public static class Gbk
    {
        public static readonly Encoding Encoding;

        static Gbk()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Encoding = Encoding.GetEncoding(936);
        }

        public static byte[] GetBytes(string text) => Encoding.GetBytes(text ?? "");
    }
}
