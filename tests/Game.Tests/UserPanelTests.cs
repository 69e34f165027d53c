using System;
using UnityEngine;
using Xunit;

/// The user panel (个人信息, opened by the head image) and the group-owner panel (群主, opened from the settings panel):
/// the user's data, the panels its buttons open, binding a group owner, the diamond transfer and
/// the member lists.
public class UserPanelTests
{
    /// Logs test01 (a group owner with 13 members in the server's groups.txt) or another seed account in.
    static Boot LoggedIn(string account = "test01")
    {
        Boot boot = new Boot();
        PlayerPrefs.SetString("username", account);
        PlayerPrefs.SetString("password", "123456");
        boot.Load("Login");
        // Login runs across frames, so this waits for both the Main scene and its MainManager
        // before any click is sent.
        Assert.True(Boot.Until(() => Host.LoadedScene == "Main" && GameObject.Find("MainManager") != null));
        return boot;
    }

    /// Typed commands, each followed by a frame, as a person gives them.
    static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.True(Host.Command(command), command);
            // One frame per command lets its handler run before the next command.
            Host.Step();
        }
    }

    static bool Shown(string path)
    {
        return GameObject.Find(path) != null;
    }

    static string AlertText()
    {
        GameObject alert = GameObject.Find("Alert(Clone)/alertContent");
        return alert == null ? null : alert.GetComponent<UILabel>().text;
    }

    /// Waits for an alert, returns its text and closes it.
    static string TakeAlert()
    {
        Assert.True(Boot.Until(() => AlertText() != null));
        string text = AlertText();
        Do("click Alert(Clone)/okButton");
        // Waiting for the alert to go keeps a later AlertText from reading this one again.
        Assert.True(Boot.Until(() => AlertText() == null));
        return text;
    }

    static int Rows(string grid)
    {
        return GameObject.Find(grid).transform.childCount;
    }

    static int Count(Boot boot, string part)
    {
        // Matching lines are counted under a lock on the log list.
        lock (boot.Log)
        {
            return boot.Log.FindAll(l => l.Contains(part)).Count;
        }
    }

    /// The group-owner panel, as a person opens it: settings, then the 群主 button.
    static void OpenVipPanel()
    {
        Do("click btnSetting");
        Assert.True(Boot.Until(() => Shown("btn_QunZhuOpe")));
        Do("click btn_QunZhuOpe");
        Assert.True(Boot.Until(() => Shown("VIPPanel(Clone)")));
        Assert.False(Shown("SettingPanel(Clone)"));
    }

    [Fact]
    public void UserPanelShowsDataAndOpensPanels()
    {
        using (Boot boot = LoggedIn())
        {
            // The level is set before the panel opens, since the panel reads it when shown. The
            // exp denominator checked below follows this level.
            DataManager.Instance.UserData.userClassLevel = 39;
            Do("click HeadImg");
            Assert.True(Boot.Until(() => Shown("UserPanel(Clone)")));
            Assert.Equal("测试一号", Boot.Text("UserPanel(Clone)/lb_Name"));
            Assert.Equal("39", Boot.Text("UserPanel(Clone)/lb_Level"));
            Assert.EndsWith("/31241200", Boot.Text("UserPanel(Clone)/lb_Exp"));
            Assert.Equal("test01", Boot.Text("UserPanel(Clone)/lb_ID"));
            Assert.Equal(DataManager.Instance.UserData.Diamond.ToString(), Boot.Text("UserPanel(Clone)/lb_Diamond"));

            // the buttons open their panels
            Do("click btn_RealName");
            Assert.True(Shown("RealName(Clone)"));
            Do("click btn_ExchangeName");
            Assert.True(Shown("ChangeNiceNamePanel(Clone)"));
            Do("click btn_BindPhone");
            Assert.True(Shown("BindPhonePanel(Clone)"));
            Do("click btn_PassWord");
            // test01 has no bound phone, so this button gives an alert rather than a panel.
            Assert.Equal("您是试玩账号，若需要修改密码，请先绑定手机", TakeAlert());
            Do("click btn_HeadImge");
            Assert.True(Shown("ChangeHeadImage(Clone)"));
            Do("click ChangeHeadImage(Clone)/btn_Exit");
            Assert.False(Shown("ChangeHeadImage(Clone)"));
            Do("click btn_Coin");
            Assert.True(Shown("SceneUIRoot(Clone)/PayPanel(Clone)"));
            Do("click btn_Ticket");
            Assert.True(Shown("SceneUIRoot(Clone)/ExchangePanel(Clone)"));
            // The exchange panel replaces the pay panel inside the same SceneUIRoot, and BtnClose
            // removes the whole root.
            Assert.False(Shown("SceneUIRoot(Clone)/PayPanel(Clone)"));
            Do("click SceneUIRoot(Clone)/BtnClose");
            Assert.False(Shown("SceneUIRoot(Clone)"));
            Do("click btn_InviteReward");
            Assert.True(Shown("InvateReward(Clone)"));
        }
    }

    [Fact]
    public void VipPanelTransfersDiamondsAndListsMembers()
    {
        using (Boot boot = LoggedIn())
        {
            // Diamonds arrive after login, and the transfer of 10 needs a nonzero balance.
            Assert.True(Boot.Until(() => DataManager.Instance.UserData.Diamond > 0));
            long diamonds = DataManager.Instance.UserData.Diamond;
            OpenVipPanel();
            Assert.Equal(diamonds.ToString(), Boot.Text("lb_Daimod"));

            // transfer: the receiver's name is asked, confirmed in a message box, then the transfer and the refresh
            Do("type InputID 10002", "type InputCount 10", "type InputPass 123456", "click btn_OK");
            Assert.True(Boot.Until(() => Shown("MessageBox(Clone)")));
            Assert.Contains("测试二号", Boot.Text("MessageBox(Clone)/messageContent"));
            Do("click MessageBox(Clone)/okButton");
            Assert.False(Shown("MessageBox(Clone)"));
            TakeAlert();
            Assert.Contains(boot.Log.ToArray(), l => l.StartsWith("[server] web POST") && l.Contains("/webservice/TransferHP.aspx"));
            Assert.Equal((diamonds - 10).ToString(), Boot.Text("lb_Daimod"));
            Assert.Equal("", GameObject.Find("InputID").GetComponent<UIInput>().value);
            // The main screen's diamond label changes only after the logged 110/142 reply, which
            // can come later than the panel's own label.
            Assert.True(Boot.Until(() => boot.Logged("<- 110/142") && Boot.Text("uiPlayerDiamond") == (diamonds - 10).ToString()));

            // tabs: members of the owner, ten a page
            Do("click btn_User");
            // 13 members at ten a page fill page 1 with 10 rows.
            Assert.True(Boot.Until(() => Rows("UserPanel/Grid") == 10));
            Assert.False(Shown("PayPanel"));
            Assert.Equal("sound_on", GameObject.Find("btn_User").GetComponent<UISprite>().spriteName);
            Assert.Equal("1 / 2", Boot.Text("UserPanel/Page"));
            Do("click btn_Log");
            Assert.False(Shown("VIPPanel(Clone)"));
            Assert.True(Shown("DiamodLogPanel(Clone)"));
        }
    }

    [Fact]
    public void UserPanelBindsGroupOwnerAndRefreshesDiamonds()
    {
        using (Boot boot = LoggedIn("test03"))
        {
            Do("click HeadImg");
            Assert.True(Boot.Until(() => Shown("UserPanel(Clone)")));
            Do("click btn_InviteReward", "click btn_Bind");
            // An empty owner ID is caught locally: Bdadmin.aspx is never called.
            Assert.Equal("请输入群主ID", TakeAlert());
            Assert.False(boot.Logged("Bdadmin.aspx"));

            Do("type Input_QunZhu 10001", "click btn_Bind");
            Assert.True(Boot.Until(() => AlertText() != null));
            Assert.True(boot.Logged("Bdadmin.aspx"));
            // A successful bind closes the invite panel before its result alert is taken.
            Assert.False(Shown("InvateReward(Clone)"));
            Assert.Contains("成功", TakeAlert());
            Assert.Equal(10001u, Boot.Server.Accounts.ById(10003).OwnerId);
            string diamonds = Boot.Server.Accounts.ById(10003).Diamonds.ToString();
            Assert.True(Boot.Until(() => boot.Logged("<- 110/142") && Boot.Text("UserPanel(Clone)/lb_Diamond") == diamonds));
        }
    }

    /// Each check of the transfer button, in its order: receiver, amount, bank password, then a receiver the web
    /// service does not know; none of them transfers.
    [Fact]
    public void TransferChecksItsFieldsInOrder()
    {
        using (Boot boot = LoggedIn())
        {
            OpenVipPanel();
            Do("type InputCount 5", "type InputPass 123456", "click btn_OK");
            Assert.Equal("请输入要转账的玩家账号", TakeAlert());
            Do("type InputID 10002", "type InputCount", "click btn_OK");
            Assert.Equal("请输入充值数量", TakeAlert());
            Do("type InputCount 5", "type InputPass", "click btn_OK");
            Assert.Equal("请输入银行密码", TakeAlert());
            // None of the three local checks reached the receiver lookup.
            Assert.False(boot.Logged("Accounts.aspx"));

            // InputCount still holds 5 from the step above. An unknown receiver is looked up
            // through Accounts.aspx, then fails before the message box, so no transfer is posted.
            Do("type InputID 99999", "type InputPass 123456", "click btn_OK");
            Assert.True(Boot.Until(() => AlertText() != null));
            Assert.True(boot.Logged("Accounts.aspx"));
            Assert.False(Shown("MessageBox(Clone)"));
            Assert.False(boot.Logged("TransferHP.aspx"));
        }
    }

    /// The member list: ten a page, "cur / all", the last page holds the rest; left stops at the first page and
    /// right at the last without asking again; the tab asks page 1 again and shows it as page 1.
    [Fact]
    public void MemberListPagesByTen()
    {
        using (Boot boot = LoggedIn())
        {
            var members = Boot.Server.Accounts.MembersOf(10001);
            // Between 11 and 20 members always gives two pages; with test01's 13, page 2 holds 3
            // rows.
            Assert.InRange(members.Count, 11, 20);
            string last = members[members.Count - 1].UserId.ToString();
            OpenVipPanel();
            Do("click btn_User");
            Assert.True(Boot.Until(() => Rows("UserPanel/Grid") == 10));
            Assert.Equal("1 / 2", Boot.Text("UserPanel/Page"));
            Do("click btn_Left");
            Host.Run(1, false);
            // Left on page 1 sends no request: the count stays at the one made by the tab.
            Assert.Equal(1, Count(boot, "mingxiaUserid.aspx ->"));

            Do("click btn_Right");
            Assert.True(Boot.Until(() => Rows("UserPanel/Grid") == members.Count - 10));
            Assert.Equal("2 / 2", Boot.Text("UserPanel/Page"));
            // The last row matches the server's last member, so page 2 keeps the server's order.
            Assert.Equal(last, LastId());
            Do("click btn_Right");
            Host.Run(1, false);
            // Right on the last page sends no request either, and the grid keeps its rows.
            Assert.Equal(2, Count(boot, "mingxiaUserid.aspx ->"));
            Assert.Equal(members.Count - 10, Rows("UserPanel/Grid"));

            Do("click btn_User");
            // The tab asks for page 1 again, which makes the third request, and resets the label
            // to page 1.
            Assert.True(Boot.Until(() => Count(boot, "mingxiaUserid.aspx ->") == 3 && Rows("UserPanel/Grid") == 10));
            Assert.Equal("1 / 2", Boot.Text("UserPanel/Page"));
        }
    }

    static string LastId()
    {
        Transform grid = GameObject.Find("UserPanel/Grid").transform;
        return grid.GetChild(grid.childCount - 1).GetComponent<UserItem>().lb_ID.text;
    }
}
