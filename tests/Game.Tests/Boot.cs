using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots a scene of the game on the engine stand-in, against a server stand-in in the same process.
/// </summary>
public sealed class Boot : IDisposable
{
    public static readonly string Root = FindRoot();

    public Server Server;

    public Boot(ServerOptions options = null)
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "huapai-tests-" + Guid.NewGuid().ToString("N")));
        Host.Reset();
        Host.ResourcesRoot = Path.Combine(Root, "002_Assets", "src", "Assets", "Resources");
        Host.ScenesRoot = Path.Combine(Root, "stubs", "Player", "Scenes");
        Global.Login_IP = "127.0.0.1";
        if (options != null)
        {
            options.LoginPort = 0;
            options.WebPort = 0;
            options.Log = s => { };
            Server = new Server(options).Start();
            Global.Login_Port = Server.LoginPort;
        }
        else
        {
            Global.Login_Port = FreePort();
        }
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

    public static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    public void Dispose()
    {
        if (SocketManage.Instance != null)
        {
            SocketManage.Instance.CloseSoket();
        }
        Host.Run(0.5f, false);
        Host.Reset();
        if (Server != null)
        {
            Server.Stop();
        }
    }

    static int FreePort()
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
        while (!Directory.Exists(Path.Combine(dir, "002_Assets")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }
}
