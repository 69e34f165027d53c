// Stand-in for the Unity player, written for this build: loads scene Login, runs frames in real time, runs typed commands.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace StandIn.Player
{
    public static class Program
    {
        const float ShowDelay = 1f;    // seconds a new scene runs before its tree is printed

        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            string root = FindRepositoryRoot();
            if (root == null)
            {
                Console.Error.WriteLine("Player: no folder holding 002_Assets above " + AppContext.BaseDirectory);
                return 1;
            }
            Host.ResourcesRoot = Path.Combine(root, "002_Assets", "src", "Assets", "Resources");
            string scenes = Path.Combine(AppContext.BaseDirectory, "Scenes");
            Host.ScenesRoot = Directory.Exists(scenes) ? scenes : Path.Combine(root, "stubs", "Player", "Scenes");
            try { Assembly.Load("Assembly-CSharp"); } catch (Exception e) { Console.Error.WriteLine("Player: cannot load Assembly-CSharp: " + e.Message); }

            // scene-load watch: once a new scene has run one second, print its active tree
            string pendingShow = null;
            float showAt = 0f;
            Host.SceneLoaded += name => { pendingShow = name; showAt = Time.realtimeSinceStartup + ShowDelay; };

            BlockingInput input = new BlockingInput(Console.In);
            if (!Host.LoadScene(args.Length > 0 ? args[0] : "Login")) return 2;

            float waitUntil = 0f;    // a `wait` holds back the following commands while frames keep running
            while (!Host.IsQuit)
            {
                Host.RealTimeFrame();

                if (pendingShow != null && Time.realtimeSinceStartup >= showAt)
                {
                    Console.Out.WriteLine("== scene " + pendingShow + " ==");
                    Console.Out.Write(Host.Show());
                    pendingShow = null;
                }

                // one command a frame, as a person gives them: what a command opens has started before the next
                if (!Host.IsQuit && Time.realtimeSinceStartup >= waitUntil && input.TryTake(out string line))
                {
                    string trimmed = line.Trim();
                    if (trimmed.StartsWith("wait", StringComparison.OrdinalIgnoreCase) && (trimmed.Length == 4 || trimmed[4] == ' '))
                    {
                        Console.Out.WriteLine("> " + trimmed);
                        float seconds;
                        if (!float.TryParse(trimmed.Substring(4).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) seconds = 1f;
                        waitUntil = Time.realtimeSinceStartup + seconds;
                        continue;
                    }
                    Host.Command(line);
                }

                if (input.Ended && input.Count == 0 && Time.realtimeSinceStartup >= waitUntil && !Host.IsQuit)
                {
                    if (pendingShow == null) Host.Quit();
                }
            }
            if (!Host.IsQuit) Host.Quit();
            return 0;
        }

        static string FindRepositoryRoot()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "002_Assets"))) return d.FullName;
            return null;
        }
    }

    /// <summary>Standard input lines read on a background thread into a queue.</summary>
    sealed class BlockingInput
    {
        readonly ConcurrentQueue<string> m_Lines = new ConcurrentQueue<string>();
        volatile bool m_Ended;

        public BlockingInput(TextReader reader)
        {
            Thread t = new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null) m_Lines.Enqueue(line);
                }
                catch (Exception) { }
                m_Ended = true;
            }) { IsBackground = true, Name = "stdin" };
            t.Start();
        }

        public bool Ended { get { return m_Ended; } }
        public int Count { get { return m_Lines.Count; } }
        public bool TryTake(out string line) { return m_Lines.TryDequeue(out line); }
    }
}
