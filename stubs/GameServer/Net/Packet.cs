// Stand-in for the game's servers, written for this build: one decrypted packet from a client.
namespace GameServer
{
    public sealed class Packet
    {
        public ushort Main { get; }
        public ushort Sub { get; }
        /// <summary>The bytes after the 8-byte header, decrypted.</summary>
        public byte[] Payload { get; }

        public Packet(ushort main, ushort sub, byte[] payload)
        {
            Main = main;
            Sub = sub;
            Payload = payload ?? new byte[0];
        }

        public PacketReader Reader() => new PacketReader(Payload);

        public override string ToString() => $"{Main}/{Sub} ({Payload.Length} bytes)";
    }
}
