// Stand-in for the game's servers, written for this build: the text and download files the client fetches over HTTP.
using galbeto;

namespace GameServer
{
    public static class FileRoutes
    {
        /// <summary>The DES key of login.txt and gameserver_N.txt (LoginManager, GameSceneManager).</summary>
        public const string DesKey = "CHANGEME";

        public static void Register(Server server)
        {
            server.Web.Map("/357/login.txt", LoginTxt);
            server.Web.Map("/357/huapai.apk", InstallPackage);
        }

        /// <summary>Backup login-server IPs: Base64 of DES text "ip" or "ip1|ip2", from Options.BackupIps (read per request).</summary>
        static HttpResponse LoginTxt(HttpRequest request) =>
            HttpResponse.Text(CryptoHelper.EncryptDes(request.Server.Options.BackupIps ?? "127.0.0.1", DesKey));

        /// <summary>Stands for the install package the update prompt links to: a few bytes, not a real APK.</summary>
        static HttpResponse InstallPackage(HttpRequest request) =>
            HttpResponse.Bytes(System.Text.Encoding.ASCII.GetBytes("PK stand-in for huapai.apk\n"), "application/vnd.android.package-archive");
    }
}
