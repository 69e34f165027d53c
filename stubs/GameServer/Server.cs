// Stand-in for the game's servers, written for this build: holds the login server, the web server and the shared state.
using System;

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
        /// <summary>The HTTP side: register routes with Web.Map(path, handler).</summary>
        public HttpServer Web { get; }
        /// <summary>Every packet and HTTP handler runs holding this lock, so server state needs no other locking.</summary>
        public object StateLock { get; } = new object();
        /// <summary>The user accounts (seeded from Options.AccountsFile or Data/accounts.txt); use under StateLock.</summary>
        public Accounts Accounts { get; }

        public int LoginPort => Login.Port;
        public int WebPort => Web.Port;

        public Server(ServerOptions options = null)
        {
            Options = options ?? new ServerOptions();
            string seedFile = Accounts.FindSeedFile(Options.AccountsFile);
            Accounts = Accounts.Load(seedFile);
            Log($"{Accounts.Count} accounts from {seedFile}");
            Login = new PacketListener(this, "login", Options.LoginPort, Options.KeepAliveInterval);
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
        }

        public Server Start()
        {
            Login.Start();
            Web.Start();
            return this;
        }

        public void Stop()
        {
            Login.Stop();
            Web.Stop();
        }

        public void Dispose() => Stop();

        public void Log(string line) => Options.Log?.Invoke("[server] " + line);
    }
}
