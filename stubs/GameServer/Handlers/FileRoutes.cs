// Stand-in for the game's servers, written for this build: the text and download files the client fetches over HTTP.
using System;
using System.IO;
using System.Linq;
using galbeto;

namespace GameServer
{
    /// <summary>
    /// Proxy-form requests, routed by path (the host is ignored, except to recognise face-image hosts):
    /// /357/login.txt, /357/gameserver_SS.txt (SS the server number of a room server: 11, 12, 13), /357/huapai.apk,
    /// /357/notice.txt and /357/DiamondTip.txt (GBK text from Data/),
    /// and any path under a face-image URL the server hands out (a blank placeholder PNG).
    /// </summary>
    public static class FileRoutes
    {
        /// <summary>The DES key of login.txt and gameserver_N.txt (LoginManager, GameSceneManager).</summary>
        public const string DesKey = "CHANGEME";

        public static void Register(Server server)
        {
            server.Web.Map("/357/login.txt", LoginTxt);
            // GameGroupView.GetServerIP (config.gameserver.example, wServerID % 100) and GameSceneManager.GetServerIP
            // (servers.example, room number / 10000): both the server number SS; the host is not looked at.
            foreach (GameKindInfo kind in GameCatalog.Kinds)
                server.Web.Map($"/357/gameserver_{kind.ServerNumber}.txt", GameServerTxt);
            server.Web.Map("/357/huapai.apk", InstallPackage);
            server.Web.Map("/357/notice.txt", NoticeTxt);
            server.Web.Map("/357/DiamondTip.txt", DiamondTipTxt);
            // Face URLs have no path of their own (http://wx.qlogo.example/<unionid>.jpg, http://face.huapai.example/10001.jpg):
            // every path no other route takes comes here, and is answered only when it is a face image.
            server.Web.MapPrefix("/", FaceImage);
        }

        /// <summary>Backup login-server IPs: Base64 of DES text "ip" or "ip1|ip2", from Options.BackupIps (read per request).</summary>
        static HttpResponse LoginTxt(HttpRequest request) =>
            HttpResponse.Text(CryptoHelper.EncryptDes(request.Server.Options.BackupIps ?? "127.0.0.1", DesKey));

        /// <summary>The address of a room server: the room listeners are on the loopback address.</summary>
        public const string RoomServerAddress = "127.0.0.1";

        /// <summary>A room server's addresses (same format as login.txt: Base64 of DES text "ip" or "ip1|ip2"): the room listeners' address.</summary>
        static HttpResponse GameServerTxt(HttpRequest request)
        {
            string name = request.Path.Substring(request.Path.LastIndexOf('_') + 1).Replace(".txt", "");
            RoomServer roomServer = request.Server.RoomServers.FirstOrDefault(s => s.Kind.ServerNumber.ToString() == name);
            if (roomServer == null) return HttpResponse.NotFound(request.Path);
            request.Server.Log($"web {request.Path}: {roomServer} at {RoomServerAddress}");
            return HttpResponse.Text(CryptoHelper.EncryptDes(RoomServerAddress, DesKey));
        }

        /// <summary>Stands for the install package the update prompt links to: a few bytes, not a real APK.</summary>
        static HttpResponse InstallPackage(HttpRequest request) =>
            HttpResponse.Bytes(System.Text.Encoding.ASCII.GetBytes("PK stand-in for huapai.apk\n"), "application/vnd.android.package-archive");

        /// <summary>
        /// SystenMessage: GBK bytes (Utility.GetPlatfromEncodingString), notice lines separated by '#'.
        /// The lines of Data/notice.txt (read per request; '#' lines there are comments).
        /// </summary>
        static HttpResponse NoticeTxt(HttpRequest request) => GbkText(request, "notice.txt", "#");

        /// <summary>GetMessage: GBK bytes shown in a label; the lines of Data/DiamondTip.txt joined by newlines.</summary>
        static HttpResponse DiamondTipTxt(HttpRequest request) => GbkText(request, "DiamondTip.txt", "\n");

        static HttpResponse GbkText(HttpRequest request, string name, string separator)
        {
            string path = Server.DataFile(name);
            if (path == null) return HttpResponse.NotFound(request.Path);
            string[] lines = File.ReadAllLines(path, System.Text.Encoding.UTF8)
                .Select(l => l.Trim())
                .Where(l => l.Length > 0 && !l.StartsWith("#"))
                .ToArray();
            return HttpResponse.Bytes(Gbk.GetBytes(string.Join(separator, lines)), "text/plain; charset=gbk");
        }

        /// <summary>
        /// A face image: the request's host is the host of a face URL handed out (WeChat's, or a seed account's),
        /// or its path is the path of an account's face URL. Answers the blank placeholder PNG; anything else is 404.
        /// </summary>
        static HttpResponse FaceImage(HttpRequest request)
        {
            string host = HostOnly(request.Host);
            var faceUrls = request.Server.Accounts.All.Select(a => a.FaceUrl)
                .Where(u => !string.IsNullOrEmpty(u))
                .Append(AccountRoutes.HeadImageBase)
                .Select(u => Uri.TryCreate(u, UriKind.Absolute, out Uri uri) ? uri : null)
                .Where(u => u != null)
                .ToList();
            bool faceHost = host.Length > 0 && faceUrls.Any(u => string.Equals(u.Host, host, StringComparison.OrdinalIgnoreCase));
            bool facePath = faceUrls.Any(u => u.AbsolutePath.Length > 1 && string.Equals(u.AbsolutePath, request.Path, StringComparison.OrdinalIgnoreCase));
            if (!faceHost && !facePath || request.Path == "/")
                return HttpResponse.NotFound(request.Path);
            request.Server.Log($"web face image {request.Host}{request.Path}: blank placeholder");
            return HttpResponse.Bytes(PlaceholderImage.Png, "image/png");
        }

        /// <summary>"host:port" → "host".</summary>
        static string HostOnly(string host)
        {
            host ??= "";
            int colon = host.LastIndexOf(':');
            return colon > 0 && !host.EndsWith("]") ? host.Substring(0, colon) : host;
        }
    }
}
