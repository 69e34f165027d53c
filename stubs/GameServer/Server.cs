// Stand-in for the game's servers, written for this build: holds the login server, the room servers, the web server and the shared state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace GameServer
{
    /// <summary>
    /// The whole stand-in: <c>new Server(options).Start()</c>, then <see cref="Stop"/>.
    /// Handlers live in Handlers/*.cs, each a static class with Register(Server) listed in <see cref="RegisterHandlers"/>.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public ServerOptions Options { get; }
        /// <summary>The login ("plaza") server: register packet handlers with Login.On(main, sub, handler).</summary>
        public PacketListener Login { get; }
        /// <summary>
        /// The private-room (game) servers, one per kind of <see cref="GameCatalog.Kinds"/> and in that order, each on a
        /// port of its own (Options.RoomPort + index, or a free port when that is taken or 0), announced as that kind's
        /// wServerPort in the server list. Register packet handlers on all of them with <see cref="OnRoom"/>.
        /// </summary>
        public IReadOnlyList<RoomServer> RoomServers { get; }
        /// <summary>The HTTP side: register routes with Web.Map(path, handler).</summary>
        public HttpServer Web { get; }
        /// <summary>Every packet and HTTP handler runs holding this lock, so server state needs no other locking.</summary>
        public object StateLock { get; } = new object();
        /// <summary>The user accounts (seeded from Options.AccountsFile or Data/accounts.txt); use under StateLock.</summary>
        public Accounts Accounts { get; }
        /// <summary>The stalled listeners of Options.Stall.</summary>
        readonly List<TcpListener> m_stalls = new List<TcpListener>();

        public int LoginPort => Login.Port;
        /// <summary>The room port of the first kind (三精 301); <see cref="RoomPortOf"/> gives each kind's.</summary>
        public int RoomPort => RoomServers[0].Port;
        public int WebPort => Web.Port;

        public Server(ServerOptions options = null)
        {
            Options = options ?? new ServerOptions();
            string seedFile = Accounts.FindSeedFile(Options.AccountsFile);
            Accounts = Accounts.Load(seedFile);
            Log($"{Accounts.Count} accounts from {seedFile}");
            string groupFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(seedFile)) ?? ".", "groups.txt");
            if (File.Exists(groupFile))
                Log($"{Accounts.LoadGroups(groupFile)} group members from {groupFile}");
            Login = new PacketListener(this, "login", Options.LoginPort, Options.KeepAliveInterval);
            // The client learns the room ports from the server list, so a busy port (another stand-in, a parallel test) is no failure.
            RoomServers = GameCatalog.Kinds
                .Select((kind, i) => new RoomServer(this, kind, Options.RoomPort == 0 ? 0 : Options.RoomPort + i))
                .ToArray();
            Web = new HttpServer(this, Options.WebPort);
            RegisterHandlers();
        }

        void RegisterHandlers()
        {
            KeepAliveHandlers.Register(this);
            UpdateHandlers.Register(this);
            FileRoutes.Register(this);
            LogonHandlers.Register(this);
            AccountRoutes.Register(this);
            LobbyHandlers.Register(this);
            MailHandlers.Register(this);
            GroupRoutes.Register(this);
            RecordRoutes.Register(this);
            RoomHandlers.Register(this);
            GameHandlers.Register(this);
        }

        /// <summary>Registers (or replaces) the handler of packets main/sub on every room server's port.</summary>
        public void OnRoom(ushort main, ushort sub, PacketHandler handler)
        {
            foreach (RoomServer roomServer in RoomServers)
                roomServer.Listener.On(main, sub, handler);
        }

        /// <summary>The room server of a kind (301, 333, 303), or null.</summary>
        public RoomServer RoomServerOf(int kindId) => RoomServers.FirstOrDefault(r => r.Kind.KindId == kindId);

        /// <summary>The room server a room connection belongs to, or null for a login connection.</summary>
        public RoomServer RoomServerOf(Connection connection) => RoomServers.FirstOrDefault(r => r.Listener == connection.Listener);

        /// <summary>The port of a kind's room server (its wServerPort in the server list).</summary>
        public int RoomPortOf(int kindId) => RoomServerOf(kindId)?.Port ?? throw new ArgumentException($"no room server for kind {kindId}");

        /// <summary>The room of a six-digit room number (open, or closed and not yet replaced), or null.</summary>
        public Room FindRoom(long roomNumber)
        {
            if (roomNumber < 0 || roomNumber > uint.MaxValue) return null;
            lock (StateLock)
                return RoomServers.Select(r => r.Find((uint)roomNumber)).FirstOrDefault(r => r != null);
        }

        /// <summary>Every room of every room server (closed ones too, until their table is reused).</summary>
        public List<Room> AllRooms()
        {
            lock (StateLock)
                return RoomServers.SelectMany(r => r.Rooms).ToList();
        }

        /// <summary>
        /// Sends <paramref name="text"/> as a room message (206/160 CMD_GR_Message of <paramref name="type"/>, SystemMessages.SMT_*)
        /// to every seated user of an open room who is online. Returns how many got it, or -1 when no open room has that number.
        /// Also the console's "roommsg N TEXT" (SMT_EJECT: the client shows it).
        /// </summary>
        public int SendRoomMessage(int roomNumber, ushort type, string text) => RoomHandlers.SendRoomMessage(this, roomNumber, type, text);

        /// <summary>
        /// Closes (dismisses) an open room: its users get <paramref name="text"/> as SMT_CLOSE_ROOM | SMT_EJECT (the client closes
        /// the socket and goes back to Main through Loading), the seats are freed and their Account.RoomNumber cleared; nobody
        /// may sit there any more ("房间已解散"). Returns false when no open room has that number. Also the console's "roomclose N [TEXT]".
        /// </summary>
        public bool CloseRoom(int roomNumber, string text) => RoomHandlers.CloseRoom(this, roomNumber, text);

        public Server Start()
        {
            string[] stalled = (Options.Stall ?? "").Split('|');
            Login.Addresses = ("127.0.0.1|" + Options.BackupIps).Split('|').Distinct()
                .Where(ip => IPAddress.TryParse(ip, out IPAddress address) && IPAddress.IsLoopback(address) && !stalled.Contains(ip))
                .Select(IPAddress.Parse).ToArray();
            Login.Start();
            foreach (string ip in stalled.Where(ip => ip.Length > 0))
                m_stalls.Add(Stall(IPAddress.Parse(ip), LoginPort));
            foreach (RoomServer roomServer in RoomServers)
                roomServer.Listener.Start();
            Web.Start();
            return this;
        }

        /// <summary>A listener on address:port whose backlog is full, so that a connect to it neither succeeds nor fails until it is stopped.</summary>
        public TcpListener Stall(IPAddress address, int port)
        {
            var listener = new TcpListener(address, port);
            listener.Start(1);
            for (int i = 0; i < 3; i++)
                new TcpClient().ConnectAsync(address, port).Wait(500);
            Log($"connects to {address}:{port} stall");
            return listener;
        }

        public void Stop()
        {
            m_stalls.ForEach(stall => stall.Stop());
            m_stalls.Clear();
            Login.Stop();
            foreach (RoomServer roomServer in RoomServers)
                roomServer.Listener.Stop();
            Web.Stop();
        }

        public void Dispose() => Stop();

        /// <summary>
        /// Sends <paramref name="text"/> as a system message (206/160, SMT_EJECT | SMT_GLOBAL: the client shows it with
        /// UIManage.ShowSysMsg) to every login connection; returns how many got it. Also the console's "msg TEXT".
        /// </summary>
        public int BroadcastSystemMessage(string text) => SystemMessages.Broadcast(Login, text);

        /// <summary>A file of the Data folder next to the program (notice.txt, DiamondTip.txt ...), or null when missing.</summary>
        public static string DataFile(string name) =>
            new[]
            {
                Path.Combine(AppContext.BaseDirectory, "Data", name),
                Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location) ?? ".", "Data", name),
            }.FirstOrDefault(File.Exists);

        public void Log(string line) => Options.Log?.Invoke("[server] " + line);
    }
}
