// Stand-in for the game's servers, written for this build: reads the client's packet structs (little-endian, GBK strings).
using System;

namespace GameServer
{
    /// <summary>Reads fields in order. Reading past the end gives zeros, so short payloads read as zero-padded.</summary>
    public sealed class PacketReader
    {
        readonly byte[] m_data;
        int m_pos;

        public PacketReader(byte[] data) { m_data = data ?? new byte[0]; }

        public int Position => m_pos;
        public int Remaining => Math.Max(0, m_data.Length - m_pos);

        public byte[] ReadBytes(int count)
        {
            byte[] result = new byte[count];
            int available = Math.Min(count, Remaining);
            if (available > 0)
                Array.Copy(m_data, m_pos, result, 0, available);
            m_pos += count;
            return result;
        }

        public byte ReadByte() => ReadBytes(1)[0];
        public ushort ReadWord() => BitConverter.ToUInt16(ReadBytes(2), 0);
        public uint ReadDWord() => BitConverter.ToUInt32(ReadBytes(4), 0);
        public int ReadInt() => BitConverter.ToInt32(ReadBytes(4), 0);

        /// <summary>A fixed-width GBK string, cut at the first zero byte.</summary>
        public string ReadString(int size)
        {
            byte[] bytes = ReadBytes(size);
            int end = Array.IndexOf(bytes, (byte)0);
            return Gbk.Encoding.GetString(bytes, 0, end < 0 ? size : end);
        }
    }
}
