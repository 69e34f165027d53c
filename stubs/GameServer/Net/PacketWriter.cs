// Stand-in for the game's servers, written for this build: writes the packet structs the client parses (little-endian, GBK strings).
using System;
using System.IO;

namespace GameServer
{
    public sealed class PacketWriter
    {
        readonly MemoryStream m_stream = new MemoryStream();

        public int Length => (int)m_stream.Length;

        public PacketWriter WriteBytes(byte[] value)
        {
            if (value != null) m_stream.Write(value, 0, value.Length);
            return this;
        }

        /// <summary>Exactly <paramref name="size"/> bytes: cut or zero padded.</summary>
        public PacketWriter WriteBytes(byte[] value, int size)
        {
            byte[] field = new byte[size];
            if (value != null) Array.Copy(value, field, Math.Min(size, value.Length));
            m_stream.Write(field, 0, size);
            return this;
        }

        public PacketWriter WriteByte(byte value) { m_stream.WriteByte(value); return this; }
        public PacketWriter WriteBool(bool value) => WriteByte(value ? (byte)1 : (byte)0);
        public PacketWriter WriteWord(ushort value) => WriteBytes(BitConverter.GetBytes(value));
        public PacketWriter WriteDWord(uint value) => WriteBytes(BitConverter.GetBytes(value));
        public PacketWriter WriteInt(int value) => WriteBytes(BitConverter.GetBytes(value));
        public PacketWriter WriteInt64(long value) => WriteBytes(BitConverter.GetBytes(value));

        /// <summary>A fixed-width GBK string, zero padded (cut when longer, as the client's WriteString does).</summary>
        public PacketWriter WriteString(string value, int size) => WriteBytes(Gbk.GetBytes(value), size);

        public byte[] ToArray() => m_stream.ToArray();
    }
}
