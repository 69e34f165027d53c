/*
 * Loads the Login scene under Boot and checks where the version check with the server leads.
 * Matching versions reach the login screen, and a newer server version offers an optional update.
 * A forced version downloads the package, and no server at all brings a failure alert.
 */
using UnityEngine;
using Xunit;

/// The start: the Login scene boots, connects and checks the version with the server.
public class StartTests
{
    [Fact]
    public void LoginSceneChecksVersionAndShowsLoginScreen()
    {
        using (Boot boot = new Boot())
        {
            boot.Load("Login");
            Assert.True(Boot.Until(boot.LoginScreen));
            // The update address found by the check is stored even when no update is offered.
            Assert.Equal("http://downloads.example/357/huapai.apk", UpdateVersion1.addrUrl);
            Assert.Null(GameObject.Find("UpdateVer2(Clone)"));
        }
    }

    [Fact]
    public void NewerVersionOffersUpdateAndDontUpdateContinues()
    {
        using (Boot boot = new Boot())
        {
            // A server version of 400 brings up the optional panel with a DontUpdate button, and
            // the version is stored in Global.ServerContral.
            Boot.Server.Options.Version = 400;
            boot.Load("Login");
            Assert.True(Boot.Until(() => GameObject.Find("UpdateVer2(Clone)") != null));
            Assert.Equal(400, Global.ServerContral);
            Assert.NotNull(GameObject.Find("UI_LoadingPanel"));

            Assert.True(Host.Command("click DontUpdate"));
            Assert.True(Boot.Until(() => GameObject.Find("UpdateVer2(Clone)") == null
                && GameObject.Find("UI_LoadingPanel") == null));
        }
    }

    [Fact]
    public void ForcedUpdateDownloadsThePackage()
    {
        using (Boot boot = new Boot())
        {
            // A forced version shows UpdateVer1 with no DontUpdate button. UpdateNow writes the
            // package under persistentDataPath and opens it through a file URL.
            Boot.Server.Options.ForceVersion = 400;
            boot.Load("Login");
            Assert.True(Boot.Until(() => GameObject.Find("UpdateVer1(Clone)") != null));
            Assert.Null(GameObject.Find("DontUpdate"));

            Assert.True(Host.Command("click UpdateNow"));
            string package = Application.persistentDataPath + "/huapai.apk";
            Assert.True(Boot.Until(() => boot.Logged("Application.OpenURL file://" + package)));
            Assert.True(System.IO.File.Exists(package));
        }
    }

    [Fact]
    public void NoServerShowsConnectFailureAlert()
    {
        // Boot(false) runs with no server, so the login connection fails and the loading panel is
        // removed.
        using (Boot boot = new Boot(false))
        {
            boot.Load("Login");
            Assert.True(Boot.Until(() => GameObject.Find("Alert(Clone)") != null));
            Assert.Equal("连接登陆服务器失败,请稍后再试或者联系客服", Boot.Text("Alert(Clone)/alertContent"));
            Assert.Null(GameObject.Find("UI_LoadingPanel"));
        }
    }
}
