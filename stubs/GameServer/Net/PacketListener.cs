// Stand-in for the game's servers, written for this build: a TCP port speaking the game's packets, with a handler table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>Handles one packet; runs under <see cref="Server.StateLock"/>.</summary>
    public delegate void PacketHandler(Connection connection, Packet packet);

    /// <summary>
    /// One listening port (the login server, the room server). Handlers are registered by (main, sub)
    /// with <see cref="On"/>; packets without a handler are logged and ignored.
    /// </summary>
    public sealed class PacketListener
    {
        public const ushort MDM_KN_COMMAND = 0;          // CmdFrame.MDM_KN_COMMAND
        public const ushort SUB_KN_DETECT_SOCKET = 1;    // CmdFrame.SUB_KN_DETECT_SOCKET

        readonly Dictionary<(ushort, ushort), PacketHandler> m_handlers = new Dictionary<(ushort, ushort), PacketHandler>();
        readonly List<Connection> m_connections = new List<Connection>();
        readonly int m_requestedPort;
        readonly TimeSpan m_keepAlive;
        readonly bool m_freePortWhenBusy;
        readonly List<TcpListener> m_listeners = new List<TcpListener>();
        int m_nextId;

        public Server Server { get; }
        public string Name { get; }
        /// <summary>The port listened on (the chosen one after Start when 0 was asked).</summary>
        public int Port { get; private set; }
        /// <summary>The addresses listened on, all on <see cref="Port"/> (the first one picks it); set before Start.</summary>
        public IPAddress[] Addresses { get; set; } = { IPAddress.Loopback };

        /// <summary>Called (under the state lock) when a client connects / when its connection ends.</summary>
        public event Action<Connection> Connected;
        public event Action<Connection> Disconnected;

        /// <param name="keepAlive">Interval of the server's 0/1 keep-alive packet; zero for none.</param>
        /// <param name="freePortWhenBusy">When the port is taken, listen on a free one instead of failing (for ports the client learns from the server, as the room port).</param>
        public PacketListener(Server server, string name, int port, TimeSpan keepAlive, bool freePortWhenBusy = false)
        {
            Server = server;
            Name = name;
            m_requestedPort = port;
            Port = port;
            m_keepAlive = keepAlive;
            m_freePortWhenBusy = freePortWhenBusy;
        }

        /// <summary>Registers (or replaces) the handler of packets main/sub.</summary>
        public void On(ushort main, ushort sub, PacketHandler handler) => m_handlers[(main, sub)] = handler;

        public List<Connection> Connections
        {
            get { lock (m_connections) return m_connections.ToList(); }
        }

        public void Start()
        {
            Port = m_requestedPort;
            foreach (IPAddress address in Addresses)
            {
                var listener = new TcpListener(address, Port);
                try { listener.Start(); }
                catch (SocketException e) when (m_freePortWhenBusy && Port != 0 && e.SocketErrorCode == SocketError.AddressAlreadyInUse)
                {
                    Server.Log($"{Name} port {Port} is in use: taking a free port");
                    listener = new TcpListener(address, 0);
                    listener.Start();
                }
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                Server.Log($"{Name} server listening on {address}:{Port}");
                m_listeners.Add(listener);
                _ = AcceptLoopAsync(listener);
            }
        }

        public void Stop()
        {
            m_listeners.ForEach(listener => listener.Stop());
            m_listeners.Clear();
            foreach (Connection connection in Connections)
                connection.Close("closed: server stopping");
        }

        async Task AcceptLoopAsync(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync().ConfigureAwait(false); }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException || e is InvalidOperationException) { return; }

                var connection = new Connection(this, System.Threading.Interlocked.Increment(ref m_nextId), client);
                lock (m_connections) m_connections.Add(connection);
                Server.Log($"{connection} connected from {connection.Remote}");
                lock (Server.StateLock) Connected?.Invoke(connection);
                connection.StartKeepAlive(m_keepAlive);
                _ = Task.Run(connection.RunAsync);
            }
        }

        internal void Remove(Connection connection)
        {
            lock (m_connections) m_connections.Remove(connection);
            try
            {
                lock (Server.StateLock) Disconnected?.Invoke(connection);
            }
            catch (Exception e) { Server.Log($"{connection} disconnect handler failed: {e}"); }
        }

        internal void Dispatch(Connection connection, Packet packet)
        {
            if (!m_handlers.TryGetValue((packet.Main, packet.Sub), out PacketHandler handler))
            {
                Server.Log($"{connection} <- {packet}: no handler, ignored");
                return;
            }
            Server.Log($"{connection} <- {packet} {handler.Method.Name}");
            try
            {
                lock (Server.StateLock) handler(connection, packet);
            }
            catch (Exception e)
            {
                Server.Log($"{connection} handler {handler.Method.Name} failed: {e}");
            }
        }
    }
}
