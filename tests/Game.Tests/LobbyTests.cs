/*
 * Tests the lobby (Main scene): what it shows after login, its buttons and panels, the game icons,
 * mails, the system-message banner and the help pages, checked against the shared test server's
 * accounts and log lines. LogIn and Do are also used by other test classes: LogIn starts from the
 * Login scene with a saved account, and Do runs each typed command and then one frame. Where a
 * test needs particular mails, it writes them into the server's account under StateLock before
 * logging in, so the login itself delivers them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// The Main scene (lobby): start-up, head image, the lobby buttons, the game-group icons, mails, the
/// system-message banner and the help panel.
public class LobbyTests
{
    /// Logs in with the saved account (as a returning player) and waits for the lobby.
    internal static void LogIn(Boot boot, string user = "test01")
    {
        // Saving the name and password before the Login scene loads makes it sign in by itself, as
        // for a returning player.
        PlayerPrefs.SetString("username", user);
        PlayerPrefs.SetString("password", "123456");
        boot.Load("Login");
        // Both checks are needed: the scene name changes before MainManager exists in it.
        Assert.True(Boot.Until(() => Host.LoadedScene == "Main" && GameObject.Find("MainManager") != null));
    }

    /// Typed commands, each followed by a frame, as a person gives them.
    internal static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            // A command that Host cannot carry out fails the test, with the command as the
            // message.
            Assert.True(Host.Command(command), command);
            // One frame after each command lets its effect show before the next command or assert.
            Host.Step();
        }
    }

    static Account AccountOf(string user = "test01")
    {
        return Boot.Server.Accounts.ByName(user);
    }

    [Fact]
    public void LobbyShowsUserWealthAndChecksOfflineRoom()
    {
        using (Boot boot = new Boot())
        {
            LogIn(boot);
            Assert.Equal(DataManager.Instance.UserData.dtp_user_accounts, Boot.Text("uiPlayerName"));
            Assert.Equal("ID:" + AccountOf().UserId, Boot.Text("uiPlayerID"));
            // Diamonds arrive after the lobby opens, so the label is polled and compared with the
            // server account's current count.
            Assert.True(Boot.Until(() => Boot.Text("uiPlayerDiamond") == AccountOf().Diamonds.ToString()));
            // The start-up room check must have ended with the no-reconnect result before the
            // lobby state is read.
            Assert.True(Boot.Until(() => boot.Logged("不可重连")));
            Assert.True(DataManager.Instance.GameData.UseStatusExit);
            Assert.NotNull(GameObject.Find("GameGroup"));
            // Without a room to go back to, the lobby shows the game group, not the room group.
            Assert.Null(GameObject.Find("RoomGroup"));
        }
    }

    [Fact]
    public void ServerListFillsKindsAndPrivateRoomServers()
    {
        using (Boot boot = new Boot())
        {
            LogIn(boot);
            Assert.True(Boot.Until(() => boot.Logged("CheckJoinRoom 启动不进入")));
            foreach (GameKindInfo kind in GameCatalog.Kinds)
            {
                // Every kind in the server's catalog must reach the client's kind list.
                Assert.True(DataManager.Instance.listGameKind.ContainsKey(kind.KindId), "kind " + kind.KindId);
                List<tagGameServer> servers = RoomManager.Instance.GetServers(GameServerType.PrivateRoom, kind.KindId);
                // Exactly one private-room server per kind, with the catalog's server id and the
                // port the server opened for that kind; the port is cast to int to match
                // RoomPortOf.
                Assert.Equal(new[] { kind.ServerId }, servers.Select(s => s.wServerID));
                Assert.Equal(Boot.Server.RoomPortOf(kind.KindId), (int)servers[0].wServerPort);
            }
        }
    }

    [Fact]
    public void HeadImageIsDownloadedFromFaceUrlAndShown()
    {
        using (Boot boot = new Boot())
        {
            LogIn(boot);
            // The downloaded head is cached under the user id, and that file is what the test
            // checks for.
            string path = Application.persistentDataPath + "/head" + AccountOf().UserId + ".jpg";
            UITexture head = GameObject.Find("HeadImg").GetComponent<UITexture>();
            Assert.True(Boot.Until(() => head.mainTexture != null));
            Assert.True(File.Exists(path));
            // The face URL's host shows up in the log, which the cached-image test uses as the
            // sign that a download happened.
            Assert.True(boot.Logged(new System.Uri(AccountOf().FaceUrl).Host));
        }
    }

    [Fact]
    public void CachedHeadImageIsUsedWithoutDownload()
    {
        using (Boot boot = new Boot())
        {
            // The cached head is written before LogIn, so it is already there when the lobby
            // starts loading the head.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(Application.persistentDataPath + "/head" + AccountOf().UserId + ".jpg", PlaceholderImage.Png);
            LogIn(boot);
            UITexture head = GameObject.Find("HeadImg").GetComponent<UITexture>();
            Assert.True(Boot.Until(() => head.mainTexture != null));
            // Half a second more gives a late download time to show in the log before its absence
            // is checked.
            Host.Run(0.5f, true);
            Assert.False(boot.Logged(new System.Uri(AccountOf().FaceUrl).Host));
        }
    }

    /// The sex buttons of the user panel, each way: the server's answer ends the loading, sets the user's gender, ticks
    /// the button and shows that sex's default head; a refused change shows the server's text.
    [Fact]
    public void SexButtonsChangeGenderOrAlertTheError()
    {
        // A separate user keeps the gender changes away from test01, used by the other tests.
        const string user = "test02";
        using (Boot boot = new Boot())
        {
            LogIn(boot, user);
            Do("click HeadImg");
            Assert.True(Boot.Until(() => GameObject.Find("UserPanel(Clone)") != null));
            GameGender sex = DataManager.Instance.UserData.gender;
            // First to sex ^ FEMALE, then back to sex, so the account ends with the gender it
            // started with.
            foreach (GameGender to in new[] { sex ^ GameGender.FEMALE, sex })
            {
                Do(to == GameGender.FEMALE ? "click btn_SexWomen" : "click btn_SexMen");
                // The loading mask going away marks the server's answer; five seconds instead of
                // the default twenty.
                Assert.True(Boot.Until(() => GameObject.Find("Mask(Clone)") == null, 5));
                Assert.Equal(to, DataManager.Instance.UserData.gender);
                // The server's account records the change too, as the gender's byte value.
                Assert.Equal((byte)to, AccountOf(user).Gender);
                Assert.Equal("Userinfo_Checked", SettingsTests.Sprite(to == GameGender.FEMALE ? "btn_SexWomen" : "btn_SexMen"));
                Assert.Equal("Userinfo_Uncheck", SettingsTests.Sprite(to == GameGender.FEMALE ? "btn_SexMen" : "btn_SexWomen"));
                Texture head = GameObject.Find("btn_HeadImge").GetComponent<UITexture>().mainTexture;
                // The default head's name is a per-sex prefix followed by the user's faceID.
                Assert.Equal((to == GameGender.FEMALE ? "WT0" : "MT0") + DataManager.Instance.UserData.faceID, head.name);
            }

            // A password different from the saved "123456" makes the server refuse the change.
            DataManager.Instance.UserData.password = "654321";
            Do(sex == GameGender.FEMALE ? "click btn_SexMen" : "click btn_SexWomen");
            Assert.True(Boot.Until(() => GameObject.Find("Alert(Clone)/alertContent") != null, 5));
            Assert.Equal("密码错误，修改失败。", Boot.Text("Alert(Clone)/alertContent"));
            // A refusal still ends the loading and leaves the gender as it was.
            Assert.Null(GameObject.Find("Mask(Clone)"));
            Assert.Equal(sex, DataManager.Instance.UserData.gender);
        }
    }

    [Fact]
    public void LobbyButtonsOpenTheirPanels()
    {
        using (Boot boot = new Boot())
        {
            LogIn(boot);
            Do("click btnSetting");
            Assert.NotNull(GameObject.Find("SettingPanel(Clone)/btn_ExchangeAccount"));
            // Each panel is closed with its own exit button before the next lobby button is
            // clicked.
            Do("click btn_exit", "click btnHelp");
            Assert.NotNull(GameObject.Find("TeachUserPlayPanel(Clone)/btnGroup"));
            Do("click btnExit", "click btnVslog");
            Assert.NotNull(GameObject.Find("VsLogManager(Clone)/grid"));
            Do("click VsLogManager(Clone)/btn_Exit", "click btnInviteNumberGetDia");
            Assert.NotNull(GameObject.Find("InviteNumberGetDiaPanel(Clone)"));

            Do("click btnInvite");
            // The invite button goes out as a share call whose log line carries the share link,
            // the title text and, further on, roomid=11.
            Assert.True(boot.Logged("WechatCall(exec=share&url=http://www.game-share.example/357&title=来这玩花牌&"));
            Assert.True(boot.Logged("&roomid=11)"));
        }
    }

    [Fact]
    public void DiamondTipAndNoticeShowServerTexts()
    {
        using (Boot boot = new Boot())
        {
            LogIn(boot);
            Do("click btnAddDia");
            // The text comes from the server after the panel opens, so the test waits for the
            // label to fill.
            Assert.True(Boot.Until(() => Boot.Text("GetMessage(Clone)/lb_Desc") != ""));
            Assert.Contains("钻石", Boot.Text("GetMessage(Clone)/lb_Desc"));
            Do("click GetMessage(Clone)/btn_Exit");

            Do("click btnSys");
            UITextList notice = GameObject.Find("UI_Message").GetComponent<UITextList>();
            // The notice is loaded after the panel opens; more than one paragraph shows it
            // arrived, and none may contain "not found".
            Assert.True(Boot.Until(() => notice.paragraphCount > 1));
            Assert.DoesNotContain(notice.paragraphs, p => p.Contains("not found"));
            // A second click on the same button closes the panel.
            Do("click btnSys");
            Assert.Null(GameObject.Find("SystemMesagePanel(Clone)"));
        }
    }

    [Fact]
    public void SisterAppIconsOpenDownloadPages()
    {
        using (Boot boot = new Boot())
        {
            LogIn(boot);
            Do("click iconBtnLandLord");
            // The installed-app check gets the package name, user name and password, then the
            // download page is opened; the lobby scene stays loaded.
            Assert.True(boot.Logged("installedAPK(com.cyneren.lordland, test01, 123456)"));
            Assert.True(boot.Logged("Application.OpenURL http://www.games.example/download/landlord.html"));
            Do("click iconBtnXueLiu");
            Assert.True(boot.Logged("Application.OpenURL http://www.games.example/download/xl.html"));
            Assert.Equal("Main", Host.LoadedScene);
        }
    }

    [Fact]
    public void RoomIconShowsRoomGroup()
    {
        using (Boot boot = new Boot())
        {
            LogIn(boot);
            Do("click iconBtnCow");
            Assert.Null(GameObject.Find("GameGroup"));
            Assert.NotNull(GameObject.Find("RoomGroup/m_goCreateGame"));
            Assert.NotNull(GameObject.Find("RoomGroup/m_goJoinGame"));
            Assert.Equal(Global.EnumMainUIGroupState.RoomGroup, Global.MainUIGroupState);
        }
    }

    /// Several mails in one 101/114 group at login: each parsed, only the unread ones listed.
    [Fact]
    public void MailsAtLoginAreParsedAndUnreadOnesListed()
    {
        using (Boot boot = new Boot())
        {
            Account account = AccountOf("test02");
            // The account's mails are replaced under the server lock before login, so the login
            // sends exactly these three.
            lock (Boot.Server.StateLock)
            {
                account.MailsSeeded = true;
                account.Mails.Clear();
                account.Mails.Add(new Mail { Idx = 7, Kind = 1, Status = Mail.Unread, Title = "开服公告", Describe = "新服开启", Content = "欢迎来玩" });
                account.Mails.Add(new Mail { Idx = 8, Kind = 2, Status = Mail.Read, Title = "旧消息", Describe = "已读", Content = "看过了" });
                account.Mails.Add(new Mail { Idx = 9, Kind = 2, Status = Mail.Unread, Title = "钻石到账", Describe = "10颗", Content = "请查收" });
            }
            LogIn(boot, "test02");
            List<CMD_Mail_Message> mails = DataManager.Instance.MailData.GetMails();
            // All three are parsed, the read one included, in index order.
            Assert.Equal(new[] { 7, 8, 9 }, mails.Select(m => m.idx));
            Assert.Equal(new[] { MailStatus.Mail_Unread, MailStatus.Mail_Read, MailStatus.Mail_Unread }, mails.Select(m => m.status));
            // A mail's message holds title, description and content joined by '|'.
            Assert.Equal("钻石到账|10颗|请查收", Utility.GetPlatfromEncodingString(mails[2].strMsg));

            Do("click btnSys");
            GameObject grid = GameObject.Find("ListPanel/grid");
            // Only the two unread mails are listed.
            Assert.Equal(new[] { "开服公告", "钻石到账" },
                grid.GetComponentsInChildren<SysMsgItemManager>().Select(i => i.Title.text));
        }
    }

    [Fact]
    public void MailItemClickShowsContentAndMarksRead()
    {
        using (Boot boot = new Boot())
        {
            // Another user again, so the read mark set here does not touch test02's mails.
            Account account = AccountOf("test03");
            lock (Boot.Server.StateLock)
            {
                account.MailsSeeded = true;
                account.Mails.Clear();
                account.Mails.Add(new Mail { Idx = 3, Kind = 1, Status = Mail.Unread, Title = "活动", Describe = "周末活动", Content = "周末创建房间送钻石" });
            }
            LogIn(boot, "test03");
            Do("click btnSys", "click SysMsgItem(Clone)/btnShow");
            Assert.Equal("活动", Boot.Text("Contentpanel/lb_Title"));
            Assert.Equal("周末创建房间送钻石", Boot.Text("Contentpanel/lb_Content"));
            Assert.Null(GameObject.Find("ListPanel"));
            CMD_Mail_Message mail = DataManager.Instance.MailData.GetMails()[0];
            // Opening the mail marks it read on the client after a delay, then on the server's
            // copy.
            Assert.True(Boot.Until(() => mail.status == MailStatus.Mail_Read));
            Assert.Equal(Mail.Read, account.Mails[0].Status);

            // The first close goes back from the content to the list; the second closes the panel.
            Do("click btnClose");
            Assert.NotNull(GameObject.Find("ListPanel"));
            Do("click btnClose");
            Assert.Null(GameObject.Find("SystemMesagePanel(Clone)"));
        }
    }

    [Fact]
    public void SystemMessageShowsInBannerForFiveSeconds()
    {
        using (Boot boot = new Boot())
        {
            LogIn(boot);
            Boot.Server.BroadcastSystemMessage("服务器将于今晚维护");
            Assert.True(Boot.Until(() => GameObject.Find("MsgPanel/BG") != null));
            Assert.Equal("服务器将于今晚维护", Boot.Text("MsgPanel/BG/curMsg"));
            Assert.Equal("main_bg_sysmail", GameObject.Find("MsgPanel/BG").GetComponent<UISprite>().spriteName);
            // The banner is still up after 4.5 seconds and gone soon after, which brackets the
            // five seconds in the test's name.
            Host.Run(4.5f, false);
            Assert.NotNull(GameObject.Find("MsgPanel/BG"));
            Assert.True(Boot.Until(() => GameObject.Find("MsgPanel/BG") == null));
        }
    }

    [Fact]
    public void HelpTabsShowRulesAndCloseThePanel()
    {
        using (Boot boot = new Boot())
        {
            LogIn(boot);
            Do("click btnHelp");
            Assert.NotNull(GameObject.Find("HelpPanel"));

            // The rule tab replaces the help panel and swaps the two tab sprites.
            Do("click btnRule");
            Assert.Null(GameObject.Find("HelpPanel"));
            Assert.Equal("sound_on", GameObject.Find("btnGroup/btnRule").GetComponent<UISprite>().spriteName);
            Assert.Equal("sound_off", GameObject.Find("btnGroup/btnHelp").GetComponent<UISprite>().spriteName);
            Assert.StartsWith("三五七花牌，有三精规则", Boot.Text("RulePanel/lb_text/textLabel"));

            // The WeChat tab hides the rule panel and shows the WeChat3 entry, not WeChat1.
            Do("click btnWeChat");
            Assert.Null(GameObject.Find("RulePanel"));
            Assert.Null(GameObject.Find("WeChat1"));
            Assert.Equal("demo_agent2", Boot.Text("WeChat3/lb_wechat3"));

            Do("click btnExit");
            Assert.Null(GameObject.Find("TeachUserPlayPanel(Clone)"));
        }
    }

    [Fact]
    public void HelpPagesTurnAndStopAtTheEnds()
    {
        using (Boot boot = new Boot())
        {
            LogIn(boot);
            Do("click btnHelp");
            TeachUserPlayManager help = Object.FindObjectOfType<TeachUserPlayManager>();
            UITexture page = GameObject.Find("TexImg").GetComponent<UITexture>();
            // Without TexCount the page asserts below cannot work, so the message says why it is
            // missing.
            Assert.True(help.TexCount != null, "TexCount not set from the view (the format takes no asset lists yet)");
            Assert.Equal(3, help.TexCount.Length);
            // Two clicks from the first page reach the third and last texture.
            Do("click btnNextTex", "click btnNextTex");
            Assert.Same(help.TexCount[2], page.mainTexture);
            // A third click past the end leaves the page on the last texture, as the back click
            // below reaching index 1 shows.
            Do("click btnNextTex");
            Host.Run(2f, false);
            // Two seconds after that click, no lbdes object is left.
            Assert.Null(GameObject.Find("lbdes"));
            Do("click btnUpTex");
            Assert.Same(help.TexCount[1], page.mainTexture);
        }
    }
}
