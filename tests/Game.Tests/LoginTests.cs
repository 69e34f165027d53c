/*
 * Drives the Login scene through a Boot instance and typed Host commands, then checks what the
 * screen, PlayerPrefs, DataManager and the boot log show. Each test opens its own Boot in a using
 * block, loads Login and waits with Boot.Until for the login screen or the lobby before it types
 * or clicks. Do runs one frame after each command so the UI has handled it before the next step.
 * AlertText reads the open alert, and an okButton click closes it before the test goes on. Tests
 * that change shared server routes, options or listeners restore them in finally blocks, so later
 * tests start from the usual server.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// The Login scene: auto-login, the login button, switching panels, registering, WeChat login,
/// the backup login server and the user agreement.
public class LoginTests
{

    /// <summary>
    /// Both checks must hold: the Main scene loaded and its MainManager object present; every
    /// successful-login test waits on this.
    /// </summary>
    static bool InLobby()
    {
        return Host.LoadedScene == "Main" && GameObject.Find("MainManager") != null;
    }

    /// Typed commands, each followed by a frame, as a person gives them.
    static void Do(params string[] commands)
    {
        // Each command must be accepted, and the command text is the failure message, so a wrong
        // object path fails at the step that used it.
        foreach (string command in commands)
        {
            Assert.True(Host.Command(command), command);
            // One frame per command lets the UI react before the next command or assertion reads
            // it.
            Host.Step();
        }
    }

    static string AlertText()
    {
        // Returns null while no alert is open, so tests can wait on AlertText() != null for
        // replies that come later from the server.
        GameObject alert = GameObject.Find("Alert(Clone)/alertContent");
        return alert == null ? null : alert.GetComponent<UILabel>().text;
    }

    [Fact]
    public void SavedAccountLogsInAutomatically()
    {
        using (Boot boot = new Boot())
        {
            // Credentials stored before the scene loads are enough for the Login scene to log in
            // without any click.
            PlayerPrefs.SetString("username", "test01");
            PlayerPrefs.SetString("password", "123456");
            boot.Load("Login");
            Assert.True(Boot.Until(InLobby));
            Assert.Equal("test01", DataManager.Instance.UserData.dtp_regist_acounts);
            // The lobby shows the logged-in user's ID, with an ID: prefix, in the uiPlayerID
            // label.
            Assert.Equal("ID:" + DataManager.Instance.UserData.userID, Boot.Text("uiPlayerID"));
        }
    }

    [Fact]
    public void LoginButtonChecksFieldsAndLogsIn()
    {
        using (Boot boot = new Boot())
        {
            boot.Load("Login");
            Assert.True(Boot.Until(boot.LoginScreen));

            // With both fields empty the username check fires first, and the alert must be closed
            // before the next click.
            Do("click UI_BtnLogin");
            Assert.Equal("请输入用户名", AlertText());
            Do("click okButton");
            Do("type UI_iptLoginUsername test01");
            Do("click UI_BtnLogin");
            Assert.Equal("请输入密码", AlertText());
            // No 101/101 reply is logged, so the missing password stopped the login before
            // anything reached the server.
            Assert.False(boot.Logged("<- 101/101"));

            Do("click okButton");
            Do("type UI_iptLoginPassword 123456");
            Do("click UI_BtnLogin");
            Assert.True(Boot.Until(InLobby));
            // A successful login stores the typed credentials, which is the state
            // SavedAccountLogsInAutomatically starts from.
            Assert.Equal("test01", PlayerPrefs.GetString("username"));
            Assert.Equal("123456", PlayerPrefs.GetString("password"));
        }
    }

    [Fact]
    public void WrongPasswordShowsServerErrorAndCloses()
    {
        using (Boot boot = new Boot())
        {
            boot.Load("Login");
            Assert.True(Boot.Until(boot.LoginScreen));
            Do("type UI_iptLoginUsername test01");
            Do("type UI_iptLoginPassword wrong");
            Do("click UI_BtnLogin");
            // This error text comes in the server's reply, so the test waits for the alert instead
            // of reading it at once.
            Assert.True(Boot.Until(() => AlertText() != null));
            Assert.Equal("密码错误，请确认后再登录。", AlertText());
            // After a refused login the socket closes and the scene stays on Login.
            Assert.True(Boot.Until(boot.SocketClosed));
            Assert.Equal("Login", Host.LoadedScene);
        }
    }

    [Fact]
    public void SwitchButtonTogglesLoginAndRegisterPanels()
    {
        using (Boot boot = new Boot())
        {
            boot.Load("Login");
            Assert.True(Boot.Until(boot.LoginScreen));
            Do("click UI_BtnSwitchRegLogin");
            // The first click shows the register panel, hides the login panel and relabels the
            // switch button; the second click reverses all three.
            Assert.NotNull(GameObject.Find("UI_RegPanel"));
            Assert.Null(GameObject.Find("UI_LoginPanel"));
            Assert.Equal("账号登陆", Boot.Text("UI_BtnSwitchRegLogin/Label"));
            Do("click UI_BtnSwitchRegLogin");
            Assert.True(boot.LoginScreen());
            Assert.Equal("注册账号", Boot.Text("UI_BtnSwitchRegLogin/Label"));
        }
    }

    /// Clicks the button while the web service answers 503 to the page; returns the alert and closes it.
    static string FailedRegistration(string page, string button)
    {
        // Every request to the page answers 503 until the finally block registers the account
        // routes again, which happens even when an assertion fails.
        Boot.Server.Web.Map("/webservice/" + page + ".aspx", request => GameServer.HttpResponse.Text("busy", 503));
        try
        {
            Do("click " + button);
            Assert.True(Boot.Until(() => AlertText() != null));
            string text = AlertText();
            // The alert is closed here so the caller can click the same button again once the
            // normal route is back.
            Do("click okButton");
            return text;
        }
        finally
        {
            GameServer.AccountRoutes.Register(Boot.Server);
        }
    }

    [Fact]
    public void PlainRegistrationChecksFieldsThenLogsIn()
    {
        using (Boot boot = new Boot())
        {
            boot.Load("Login");
            Assert.True(Boot.Until(boot.LoginScreen));
            Do("click UI_BtnSwitchRegLogin");
            Do("type RegisterPanel/iptUsername plain01");
            Do("type RegisterPanel/iptPassword abc123");
            Do("click RegisterPanel/btnReg");
            // Field checks run in order on the client: a missing confirmation first, then a
            // mismatch between the two passwords.
            Assert.Equal("请输入确认密码", AlertText());
            Do("click okButton");
            Do("type RegisterPanel/iptConfirmPassword abc124");
            Do("click RegisterPanel/btnReg");
            Assert.Equal("密码与确认密码不一致", AlertText());
            Do("click okButton");

            Do("type RegisterPanel/iptConfirmPassword abc123");
            // With matching passwords the only failure left is the 503, so the network-error alert
            // shows; the next click reaches the restored route and logs in.
            Assert.Equal("由于网络原因，注册失败，请稍候再试！", FailedRegistration("PhoneRegwebservice", "RegisterPanel/btnReg"));
            Do("click RegisterPanel/btnReg");
            Assert.True(Boot.Until(InLobby));
            Assert.Equal("plain01", DataManager.Instance.UserData.dtp_regist_acounts);
        }
    }

    [Fact]
    public void RealNameRegistrationChecksFieldsAndTakenName()
    {
        using (Boot boot = new Boot())
        {
            boot.Load("Login");
            Assert.True(Boot.Until(boot.LoginScreen));
            Do("click UI_BtnSwitchRegLogin");
            Do("type RealNamePanel/iptUsername test01");
            Do("type RealNamePanel/iptPassword abc123");
            Do("type RealNamePanel/iptConfirmPassword abc123");
            Do("click RealNamePanel/btnReg");
            // Unlike the plain panel, the real-name panel also requires an ID-card number before
            // it sends anything.
            Assert.Equal("请输入身份证", AlertText());
            Do("click okButton");
            Do("type RealNamePanel/input_ID 110101199001011234");
            Do("type RealNamePanel/input_name 张三");
            Do("click RealNamePanel/btnReg");
            Assert.True(Boot.Until(() => AlertText() != null));
            // The taken-name error comes from the server, because test01 already exists there.
            Assert.Equal("该账号已被注册", AlertText());
            Do("click okButton");

            Do("type RealNamePanel/iptUsername real01");
            // The real-name panel posts to Regwebservice, while the plain panel posts to
            // PhoneRegwebservice.
            Assert.Equal("由于网络原因，注册失败，请稍候再试！", FailedRegistration("Regwebservice", "RealNamePanel/btnReg"));
            Do("click RealNamePanel/btnReg");
            Assert.True(Boot.Until(InLobby));
            Assert.Equal("real01", DataManager.Instance.UserData.dtp_regist_acounts);
        }
    }

    [Fact]
    public void WechatLoginAsksAndroidThenLogsInWithUnionId()
    {
        using (Boot boot = new Boot())
        {
            boot.Load("Login");
            Assert.True(Boot.Until(boot.LoginScreen));
            Do("click UI_BtnWechatLogin");
            // The button only calls out to the Android side, which is logged as WechatCall; the
            // test then plays the Android answers with send commands.
            Assert.True(boot.Logged("WechatCall"));

            Do("send AndroidBridge WechatCallback exec=installed");
            // A callback with only exec=installed brings up this alert and no login.
            Assert.Equal("未安装微信，请安装微信后再使用微信登录", AlertText());
            Do("click okButton");

            Do("send AndroidBridge WechatCallback exec=login&code=XYZ");
            // A login callback with a code ends in the lobby with an account name starting with wx
            // and the head image URL stored in Global.
            Assert.True(Boot.Until(InLobby));
            Assert.StartsWith("wx", DataManager.Instance.UserData.dtp_regist_acounts);
            Assert.StartsWith("http://wx.qlogo.example/", Global.wechatHeadImgUrl);
        }
    }

    [Fact]
    public void StalledLoginServerFallsBackToLoginTxt()
    {
        // The stalled listener holds the login port on a second loopback address; stopping it in
        // finally frees the port for later tests.
        TcpListener stalled = Boot.Server.Stall(IPAddress.Parse("127.0.0.2"), Boot.Server.LoginPort);
        try
        {
            using (Boot boot = new Boot())
            {
                // Setting Login_IP before the scene loads makes the first connection go to the
                // stalled listener.
                Global.Login_IP = "127.0.0.2";
                boot.Load("Login");
                // The 30-second limit gives the client time to give up on the stalled address,
                // read login.txt and switch Login_IP to the working server.
                Assert.True(Boot.Until(() => Global.Login_IP == "127.0.0.1", 30));
                Assert.True(boot.Logged("login.txt"));
                Assert.True(Boot.Until(boot.LoginScreen));
            }
        }
        finally
        {
            stalled.Stop();
        }
    }

    [Fact]
    public void StalledMainAndFirstBackupFallOverToSecondBackup()
    {
        // a stand-in whose login port stalls on 127.0.0.1 and 127.0.0.2 and answers on 127.0.0.3; login.txt lists 127.0.0.2|127.0.0.3
        int port = Boot.FreePort();
        // The shared server's backup list is saved so the inner finally can put it back.
        string backupIps = Boot.Server.Options.BackupIps;
        // Both using statements dispose in reverse order, so the Boot is disposed before the extra
        // server.
        using (GameServer.Server backups = new GameServer.Server(new GameServer.ServerOptions { LoginPort = port, RoomPort = 0, WebPort = 0, Log = null, BackupIps = "127.0.0.2|127.0.0.3", Stall = "127.0.0.1|127.0.0.2" }).Start())
        using (Boot boot = new Boot())
        {
            try
            {
                // Both values are set before loading, so the client's fallback reads two backup
                // addresses and dials the extra server's port.
                Boot.Server.Options.BackupIps = "127.0.0.2|127.0.0.3";
                Global.Login_Port = port;
                PlayerPrefs.SetString("username", "test01");
                PlayerPrefs.SetString("password", "123456");
                boot.Load("Login");
                Assert.True(Boot.Until(InLobby, 30));
                // Login_IP ends on the third address: the first two stalled, so the client walked
                // the list in order.
                Assert.Equal("127.0.0.3", Global.Login_IP);
            }
            finally
            {
                Boot.Server.Options.BackupIps = backupIps;
            }
        }
    }

    [Fact]
    public void LoginTxtNeedsAnEightCharacterKey()
    {
        string text = galbeto.CryptoHelper.EncryptDes("127.0.0.1|127.0.0.3", "CHANGEME");
        Assert.Equal("127.0.0.1|127.0.0.3", galbeto.CryptoHelper.DecryptDes(text, "CHANGEME"));
        // DES takes a 64-bit key, so an eight-character key round-trips and decrypting with a
        // longer key throws ArgumentException.
        Assert.Throws<System.ArgumentException>(() => galbeto.CryptoHelper.DecryptDes(text, "DES_KEY_PLACEHOLDER"));
    }

    [Fact]
    public void UserAgreementOpensWithTextAndCloses()
    {
        using (Boot boot = new Boot())
        {
            boot.Load("Login");
            Assert.True(Boot.Until(boot.LoginScreen));
            Do("click btn_UserAgreeMent");
            // The agreement opens as a cloned panel, so the test waits for it by its clone name.
            Assert.True(Boot.Until(() => GameObject.Find("UserAgreePanel(Clone)") != null));
            string text = Boot.Text("problem_textlist/textLabel");
            // The text must start with the first section heading and contain a later one, each on
            // its own line.
            Assert.StartsWith("一、协议定义\n", text);
            Assert.Contains("\n 八、协议的变更和生效\n", text);
            Do("click btn_Exit");
            // Exit destroys the panel rather than hiding it, since Find returns null afterwards.
            Assert.True(Boot.Until(() => GameObject.Find("UserAgreePanel(Clone)") == null));
        }
    }
}
