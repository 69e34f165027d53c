// Stand-in for the game's servers, written for this build: the packet cipher, the same scheme as the client's SocketManage.
namespace GameServer
{
    /// <summary>
    /// Bytes 4.. of a packet (command and payload) travel through a byte-substitution map;
    /// CmdInfo (bytes 0-3) travels in clear. cbCheckCode = ~(sum of the encrypted bytes 4..end).
    /// </summary>
    public static class PacketCipher
    {
        public const byte SocketVersion = 0x41;   // CMD.VER_SOCKET
        public const int HeaderSize = 8;          // CmdInfo 4 + CmdCommand 4
        public const int MaxPacketSize = 8192;    // CMD.PACKET_MAX_SIZE

        static readonly byte[] Encrypt = new byte[256];
        static readonly byte[] Decrypt = new byte[256];

        static PacketCipher()
        {
            // 167 is odd, so b -> b*167+13 (mod 256) is a permutation; Decrypt is its inverse.
            for (int b = 0; b < 256; b++)
            {
                Encrypt[b] = (byte)(b * 167 + 13);
                Decrypt[Encrypt[b]] = (byte)b;
            }
        }

        /// <summary>Builds a whole encrypted packet ready to send.</summary>
        public static byte[] Build(ushort main, ushort sub, byte[] payload)
        {
            payload ??= new byte[0];
            int size = HeaderSize + payload.Length;
            if (size > MaxPacketSize)
                throw new System.ArgumentException($"packet {main}/{sub} is {size} bytes, more than {MaxPacketSize}");

            byte[] packet = new byte[size];
            packet[0] = (byte)size;
            packet[1] = (byte)(size >> 8);
            packet[3] = SocketVersion;
            packet[4] = (byte)main;
            packet[5] = (byte)(main >> 8);
            packet[6] = (byte)sub;
            packet[7] = (byte)(sub >> 8);
            payload.CopyTo(packet, HeaderSize);

            for (int i = 4; i < size; i++)
                packet[i] = Encrypt[packet[i]];
            packet[2] = CheckCode(packet, size);
            return packet;
        }

        /// <summary>The check code over the encrypted bytes 4..size.</summary>
        public static byte CheckCode(byte[] packet, int size)
        {
            byte sum = 0;
            for (int i = 4; i < size; i++)
                sum += packet[i];
            return (byte)~sum;
        }

        /// <summary>Decrypts bytes 4..end in place.</summary>
        public static void DecryptInPlace(byte[] packet)
        {
            for (int i = 4; i < packet.Length; i++)
                packet[i] = Decrypt[packet[i]];
        }
    }
}
