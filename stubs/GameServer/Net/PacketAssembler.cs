// Stand-in for the game's servers, written for this build: cuts a client's TCP stream into packets and checks them.
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// Collects bytes as they arrive (several packets in one read, or one packet over several reads)
    /// and hands out whole, verified, decrypted packets. Bad packets are reported and dropped.
    /// </summary>
    public sealed class PacketAssembler
    {
        readonly List<byte> m_buffer = new List<byte>();

        /// <summary>Adds received bytes; returns the complete packets, and in <paramref name="errors"/> why any were dropped.</summary>
        public List<Packet> Add(byte[] data, int count, List<string> errors)
        {
            for (int i = 0; i < count; i++)
                m_buffer.Add(data[i]);

            var packets = new List<Packet>();
            while (m_buffer.Count >= 4)
            {
                int size = m_buffer[0] | (m_buffer[1] << 8);
                if (size < PacketCipher.HeaderSize || size > PacketCipher.MaxPacketSize)
                {
                    // No trustworthy length, so no way to find the next packet: drop what is buffered.
                    errors.Add($"bad wDataSize {size}, dropped {m_buffer.Count} buffered bytes");
                    m_buffer.Clear();
                    break;
                }
                if (m_buffer.Count < size)
                    break;

                byte[] raw = m_buffer.GetRange(0, size).ToArray();
                m_buffer.RemoveRange(0, size);

                if (raw[3] != PacketCipher.SocketVersion)
                {
                    errors.Add($"bad cbMessageVer 0x{raw[3]:X2} in a {size}-byte packet, dropped");
                    continue;
                }
                byte expected = PacketCipher.CheckCode(raw, size);
                if (raw[2] != expected)
                {
                    errors.Add($"bad cbCheckCode 0x{raw[2]:X2} (expected 0x{expected:X2}) in a {size}-byte packet, dropped");
                    continue;
                }

                PacketCipher.DecryptInPlace(raw);
                ushort main = (ushort)(raw[4] | (raw[5] << 8));
                ushort sub = (ushort)(raw[6] | (raw[7] << 8));
                byte[] payload = new byte[size - PacketCipher.HeaderSize];
                Array.Copy(raw, PacketCipher.HeaderSize, payload, 0, payload.Length);
                packets.Add(new Packet(main, sub, payload));
            }
            return packets;
        }
    }
}
