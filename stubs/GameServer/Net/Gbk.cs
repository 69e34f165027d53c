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

        /// <summary>The longest start of <paramref name="text"/> whose GBK bytes fit in <paramref name="maxBytes"/> (never half a character).</summary>
        public static string Fit(string text, int maxBytes)
        {
            text ??= "";
            if (Encoding.GetByteCount(text) <= maxBytes) return text;
            int length = text.Length;
            while (length > 0 && Encoding.GetByteCount(text.Substring(0, length)) > maxBytes)
                length--;
            if (length > 0 && char.IsHighSurrogate(text[length - 1])) length--;
            return text.Substring(0, length);
        }
    }
}
