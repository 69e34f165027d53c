using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots a scene of the game on the engine stand-in, against one server stand-in shared by the tests
/// (in this process, on free ports; http_proxy points every URL the code names at its web port).
/// </summary>
public sealed class Boot : IDisposable
{
    public static readonly string Root = FindRoot();
    public static readonly Server Server = StartServer();

    /// What the game logged (Debug.Log) and what the server logged, since the boot.
    public readonly List<string> Log = new List<string>();

    public Boot(bool serverUp = true)
    {
        // Each boot gets its own persistent data folder, so nothing an earlier test saved is read
        // back.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "huapai-tests-" + Guid.NewGuid().ToString("N")));
        Host.Reset();
        Host.ResourcesRoot = Path.Combine(Root, "002_Assets", "src", "Assets", "Resources");
        Host.ScenesRoot = Path.Combine(Root, "stubs", "Player", "Scenes");
        // The server is shared, so version settings left by an earlier test are cleared.
        Server.Options.Version = null;
        Server.Options.ForceVersion = null;
        Server.Options.Log = Add;
        Application.logMessageReceived += OnLog;
        Global.Login_IP = "127.0.0.1";
        // With serverUp false, this port was free a moment ago, so this server is not listening
        // there.
        Global.Login_Port = serverUp ? Server.LoginPort : FreePort();
    }

    public void Load(string scene)
    {
        Host.LoadScene(scene);
    }

    /// Runs frames until the condition holds, then one more, so what has just opened has started.
    public static bool Until(Func<bool> condition, float seconds = 20)
    {
        bool met = Host.RunUntil(condition, seconds);
        Host.Step();
        return met;
    }

    /// The login screen after the version check, with no loading panel over it.
    public bool LoginScreen()
    {
        return Logged("-> 105/155") && GameObject.Find("UI_LoginPanel") != null && GameObject.Find("UI_LoadingPanel") == null;
    }

    /// The server saw the client close its connection.
    public bool SocketClosed()
    {
        return Logged("closed by client") || Logged("connection lost") || Logged("send failed");
    }

    public static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    public bool Logged(string part)
    {
        lock (Log)
        {
            return Log.Exists(l => l.Contains(part));
        }
    }

    void Add(string line)
    {
        // The server's log callback and the game's log both append here, so each append takes the
        // lock.
        lock (Log)
        {
            Log.Add(line);
        }
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        Add(condition);
    }

    public void Dispose()
    {
        if (SocketManage.Instance != null)
        {
            SocketManage.Instance.CloseSoket();
        }
        // Frames run after the close so the server can log it before the log hook is removed.
        Host.Run(0.5f, false);
        Application.logMessageReceived -= OnLog;
        Server.Options.Log = null;
        Host.Reset();
    }

    static Server StartServer()
    {
        Server server = new Server(new ServerOptions { LoginPort = 0, WebPort = 0, Log = null }).Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.WebPort);
        return server;
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        // Walks up from the test output folder; if no 002_Assets is found, GetDirectoryName gives
        // null and Path.Combine throws.
        while (!Directory.Exists(Path.Combine(dir, "002_Assets")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }
}
