// Stand-in for the game's servers, written for this build: holds the login server, the room server, the web server and the shared state.
using System;
using System.IO;
using System.Linq;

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
        /// The room (game) server the server list announces (wServerPort) for every private-room server. It keeps
        /// connections alive (0/1); the room protocol itself is not served yet. Options.RoomPort, or a free port when that is taken.
        /// </summary>
        public PacketListener Room { get; }
        /// <summary>The HTTP side: register routes with Web.Map(path, handler).</summary>
        public HttpServer Web { get; }
        /// <summary>Every packet and HTTP handler runs holding this lock, so server state needs no other locking.</summary>
        public object StateLock { get; } = new object();
        /// <summary>The user accounts (seeded from Options.AccountsFile or Data/accounts.txt); use under StateLock.</summary>
        public Accounts Accounts { get; }

        public int LoginPort => Login.Port;
        public int RoomPort => Room.Port;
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
            // The client learns the room port from the server list, so a busy port (another stand-in, a parallel test) is no failure.
            Room = new PacketListener(this, "room", Options.RoomPort, Options.KeepAliveInterval, freePortWhenBusy: true);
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
        }

        public Server Start()
        {
            Login.Start();
            Room.Start();
            Web.Start();
            return this;
        }

        public void Stop()
        {
            Login.Stop();
            Room.Stop();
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
