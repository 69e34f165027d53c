// Stand-in for the game's servers, written for this build: the server's settings and its command line.
using System;
using System.Linq;

namespace GameServer
{
    public sealed class ServerOptions
    {
        /// <summary>Login ("plaza") server port; 0 picks a free port.</summary>
        public int LoginPort { get; set; } = 16800;
        /// <summary>
        /// Room (game) server port of the first kind (301); the others take the next ports (333: +1, 303: +2), each announced
        /// as its server's wServerPort in the server list. 0 picks free ports (so does a port in use).
        /// </summary>
        public int RoomPort { get; set; } = 16810;
        /// <summary>HTTP port (web service pages, text files; the client's http_proxy); 0 picks a free port.</summary>
        public int WebPort { get; set; } = 16880;
        /// <summary>A newer lobby version exists: older clients are asked to update (cbAllowConnect 1). Null: none.</summary>
        public uint? Version { get; set; }
        /// <summary>Clients older than this must update (cbAllowConnect 2). Null: none.</summary>
        public uint? ForceVersion { get; set; }
        /// <summary>Backup login-server addresses served (DES-encrypted) as /357/login.txt: "ip" or "ip1|ip2|...".</summary>
        public string BackupIps { get; set; } = "127.0.0.1";
        /// <summary>
        /// Login-port addresses whose connects neither succeed nor fail (a listener with a full backlog): "ip" or "ip1|ip2"; null: none.
        /// The login server listens on 127.0.0.1 and on each loopback address of BackupIps, less these. Read when the server starts.
        /// </summary>
        public string Stall { get; set; }
        /// <summary>The seed accounts file; null: Data/accounts.txt next to the program. Read when the server is made.</summary>
        public string AccountsFile { get; set; }
        /// <summary>Interval of the 0/1 keep-alive sent to login connections.</summary>
        public TimeSpan KeepAliveInterval { get; set; } = TimeSpan.FromSeconds(5);
        /// <summary>How long the stand-in's own players (TableGame) take for each move: cang, discard, ready. Zero: at once.</summary>
        public TimeSpan StandInDelay { get; set; } = TimeSpan.FromMilliseconds(800);
        /// <summary>Where log lines go (already prefixed "[server] "); standard output by default.</summary>
        public Action<string> Log { get; set; } = Console.WriteLine;

        /// <summary>Reads --login-port N, --room-port N, --web-port N, --version N, --force-version N, --backup-ips a|b, --stall a|b, --accounts FILE, --stand-in-delay MS.</summary>
        public static ServerOptions Parse(string[] args)
        {
            var options = new ServerOptions();
            for (int i = 0; i < args.Length; i++)
            {
                string name = args[i];
                string value = i + 1 < args.Length ? args[i + 1] : throw new ArgumentException($"{name} needs a value");
                switch (name)
                {
                    case "--login-port": options.LoginPort = int.Parse(value); break;
                    case "--room-port": options.RoomPort = int.Parse(value); break;
                    case "--web-port": options.WebPort = int.Parse(value); break;
                    case "--version": options.Version = uint.Parse(value); break;
                    case "--force-version": options.ForceVersion = uint.Parse(value); break;
                    case "--backup-ips": options.BackupIps = ParseIpList(name, value); break;
                    case "--stall": options.Stall = ParseIpList(name, value); break;
                    case "--accounts": options.AccountsFile = value; break;
                    case "--stand-in-delay": options.StandInDelay = TimeSpan.FromMilliseconds(int.Parse(value)); break;
                    default: throw new ArgumentException("unknown option " + name);
                }
                i++;
            }
            return options;
        }

        /// <summary>"a|b|c": each part an address the client can connect to (an IP, or a host name); blanks around parts are dropped.</summary>
        static string ParseIpList(string name, string value)
        {
            string[] parts = value.Split('|');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Trim();
                if (parts[i].Length == 0 || parts[i].Any(char.IsWhiteSpace))
                    throw new ArgumentException($"{name}: '{value}' is not an address list (expected ip or ip1|ip2)");
            }
            return string.Join("|", parts);
        }

        public const string Usage = "usage: GameServer [--login-port N] [--room-port N] [--web-port N] [--version N] [--force-version N] [--backup-ips ip1|ip2] [--stall ip1|ip2] [--accounts FILE] [--stand-in-delay MS]";
    }
}
