// Stand-in for the game's servers, written for this build: one client connected to a packet port (login or room server).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class Connection
    {
        readonly TcpClient m_client;
        readonly NetworkStream m_stream;
        readonly object m_sendLock = new object();
        readonly PacketAssembler m_assembler = new PacketAssembler();
        Timer m_keepAlive;
        int m_closed;

        public int Id { get; }
        public PacketListener Listener { get; }
        public Server Server => Listener.Server;
        public string Remote { get; }
        /// <summary>Per-connection state for handlers (logged-in user, table, seat ...).</summary>
        public Dictionary<string, object> Items { get; } = new Dictionary<string, object>();
        public bool IsClosed => m_closed != 0;

        internal Connection(PacketListener listener, int id, TcpClient client)
        {
            Listener = listener;
            Id = id;
            m_client = client;
            m_client.NoDelay = true;
            m_stream = client.GetStream();
            Remote = client.Client.RemoteEndPoint?.ToString() ?? "?";
        }

        public override string ToString() => $"{Listener.Name} #{Id}";

        /// <summary>Sends one packet (header only when <paramref name="payload"/> is null).</summary>
        public void Send(ushort main, ushort sub, byte[] payload = null)
        {
            byte[] packet = PacketCipher.Build(main, sub, payload);
            Listener.Server.Log($"{this} -> {main}/{sub} ({packet.Length - PacketCipher.HeaderSize} bytes)");
            Write(packet);
        }

        public void Send(ushort main, ushort sub, PacketWriter payload) => Send(main, sub, payload.ToArray());

        void Write(byte[] packet)
        {
            if (IsClosed) return;
            try
            {
                lock (m_sendLock)
                    m_stream.Write(packet, 0, packet.Length);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
            {
                Close("send failed: " + e.Message);
            }
        }

        internal void StartKeepAlive(TimeSpan interval)
        {
            if (interval <= TimeSpan.Zero) return;
            m_keepAlive = new Timer(_ => Send(PacketListener.MDM_KN_COMMAND, PacketListener.SUB_KN_DETECT_SOCKET), null, interval, interval);
        }

        internal async Task RunAsync()
        {
            byte[] buffer = new byte[4096];
            var errors = new List<string>();
            try
            {
                while (!IsClosed)
                {
                    int count = await m_stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false);
                    if (count == 0)
                        break;
                    List<Packet> packets = m_assembler.Add(buffer, count, errors);
                    foreach (string error in errors)
                        Listener.Server.Log($"{this} rejected: {error}");
                    errors.Clear();
                    foreach (Packet packet in packets)
                        Listener.Dispatch(this, packet);
                }
                Close("closed by client");
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
            {
                Close(IsClosed ? null : "connection lost: " + e.Message);
            }
        }

        /// <summary>Closes the connection (once); <paramref name="reason"/> is logged.</summary>
        public void Close(string reason = "closed by server")
        {
            if (Interlocked.Exchange(ref m_closed, 1) != 0) return;
            m_keepAlive?.Dispose();
            try { m_client.Close(); } catch { }
            Listener.Server.Log($"{this} {reason}");
            Listener.Remove(this);
        }
    }
}
