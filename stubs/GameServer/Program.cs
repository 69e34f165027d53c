// Stand-in for the game's servers, written for this build: the command line entry point.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ServerOptions options;
            try { options = ServerOptions.Parse(args); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(ServerOptions.Usage);
                return 2;
            }

            var stop = new ManualResetEventSlim();
            // Ctrl-C and SIGTERM stop the server cleanly.
            using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); });
            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); });

            var server = new Server(options);
            server.Start();
            server.Log($"running (version {options.Version?.ToString() ?? "-"}, force-version {options.ForceVersion?.ToString() ?? "-"}); Ctrl-C, SIGTERM or 'quit' stops; {Commands}");

            // "quit" on stdin stops; the end of stdin does not (started in the background with no input it keeps running).
            if (StdinIsUsable())
                new Thread(() => ReadCommands(server, stop)) { IsBackground = true, Name = "stdin" }.Start();

            stop.Wait();
            server.Log("stopping");
            server.Stop();
            return 0;
        }

        const string Commands = "commands: msg TEXT, rooms, roommsg N TEXT, roomclose N [TEXT], quit";

        /// <summary>
        /// Console commands: "quit"; "msg TEXT" (a system message to every login connection); "rooms" (every room: number,
        /// kind, rules, round, seats); "roommsg N TEXT" (SMT_EJECT message to room N); "roomclose N [TEXT]" (dismiss room N).
        /// </summary>
        static void ReadCommands(Server server, ManualResetEventSlim stop)
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string command = line.Trim();
                if (command.Equals("quit", StringComparison.OrdinalIgnoreCase))
                {
                    stop.Set();
                    return;
                }
                if (command.Equals("msg", StringComparison.OrdinalIgnoreCase) || command.StartsWith("msg ", StringComparison.OrdinalIgnoreCase))
                {
                    string text = command.Substring(3).Trim();
                    if (text.Length == 0) server.Log("usage: msg TEXT");
                    else server.BroadcastSystemMessage(text);
                }
                else if (command.Equals("rooms", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (string row in RoomHandlers.Describe(server))
                        server.Log(row);
                }
                else if (Verb(command, "roommsg", out string rest))
                {
                    string[] parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    if (parts.Length < 2 || !int.TryParse(parts[0], out int number)) server.Log("usage: roommsg N TEXT");
                    else server.SendRoomMessage(number, SystemMessages.SMT_EJECT, parts[1]);
                }
                else if (Verb(command, "roomclose", out rest))
                {
                    string[] parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    if (parts.Length < 1 || !int.TryParse(parts[0], out int number)) server.Log("usage: roomclose N [TEXT]");
                    else server.CloseRoom(number, parts.Length > 1 ? parts[1] : null);
                }
                else if (command.Length > 0)
                {
                    server.Log($"unknown command '{command}' ({Commands})");
                }
            }
        }

        /// <summary>"VERB" or "VERB rest" (case-insensitive): the rest, trimmed.</summary>
        static bool Verb(string command, string verb, out string rest)
        {
            rest = "";
            if (command.Equals(verb, StringComparison.OrdinalIgnoreCase)) return true;
            if (!command.StartsWith(verb + " ", StringComparison.OrdinalIgnoreCase)) return false;
            rest = command.Substring(verb.Length).Trim();
            return true;
        }

        /// <summary>
        /// A pipe or file is read; a terminal only when this process is in its foreground
        /// (reading the terminal from a background job would stop the process with SIGTTIN).
        /// </summary>
        static bool StdinIsUsable()
        {
            if (Console.IsInputRedirected) return true;
            try { return tcgetpgrp(0) == getpgrp(); }
            catch (Exception) { return false; }
        }

        [DllImport("libc")] static extern int tcgetpgrp(int fd);
        [DllImport("libc")] static extern int getpgrp();
    }
}
