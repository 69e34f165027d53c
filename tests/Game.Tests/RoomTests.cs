using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GameServer;
using UnityEngine;
using Xunit;

/// Private rooms: the create panel, creating and joining a room, rejoining, the share link, connect
/// fallbacks, the heartbeat and reconnect, room messages and the room's players in RoomManager.
public class RoomTests
{
    static void Do(params string[] commands)
    {
        // Uses the lobby tests' command runner, so commands here read the same as in the lobby
        // tests.
        LobbyTests.Do(commands);
    }

    static string AlertText()
    {
        // Returns null when no alert is open, so callers can poll for one.
        GameObject alert = GameObject.Find("Alert(Clone)/alertContent");
        return alert == null ? null : alert.GetComponent<UILabel>().text;
    }

    static bool AtTable()
    {
        // The table counts as reached only once the Game scene is loaded and its GameSceneManager
        // exists.
        return Host.LoadedScene == "Game" && GameObject.Find("GameSceneManager") != null;
    }

    static Room RoomOf(string user)
    {
        // Looks through every room under the lock and returns the first one that is still open and
        // seats the user. It returns null when there is none.
        uint id = Boot.Server.Accounts.ByName(user).UserId;
        lock (Boot.Server.StateLock)
        {
            return Boot.Server.AllRooms().FirstOrDefault(r => !r.Closed && r.SeatOf(id) != null);
        }
    }

    /// Logs in and waits for the server list, which the room choices rest on.
    static void EnterLobby(Boot boot, string user = "test01")
    {
        LobbyTests.LogIn(boot, user);
        Assert.True(Boot.Until(() => boot.Logged("CheckJoinRoom")));
    }

    static void Dial(string number)
    {
        // The display is cleared first, then each character is clicked in order, so "1234" clicks
        // 1, 2, 3 and 4 before joinBtn.
        Do("click clear");
        foreach (char digit in number)
        {
            Do("click numberBtnGroup/" + digit);
        }
        Do("click joinBtn");
    }

    /// Logs in as the user and creates a 3A room from the create panel; returns the room.
    static Room CreateRoom(Boot boot, string user)
    {
        EnterLobby(boot, user);
        // Round2 and btn_ZhuGoldJIanBan are the choices that
        // CreateRoomSeatsTheOwnerAndLoadsTheTable reads back as 9 rounds and JianBan 2.
        Do("click iconBtnCow", "click m_goCreateGame", "click 3ACheckbox/Checkbox", "click Round2/Checkbox",
            "click btn_ZhuGoldJIanBan", "click btnCreate");
        Assert.True(Boot.Until(AtTable));
        return RoomOf(user);
    }

    /// A room of test01's that stays on the server after test01's client has gone.
    static Room RoomLeftBy(string user)
    {
        using (Boot boot = new Boot())
        {
            // The room is looked up while the client is alive. Disposing the Boot ends that
            // client, but the room stays on the server with the owner seated.
            return CreateRoom(boot, user);
        }
    }

    [Fact]
    public void CreatePanelShowsTheGroupsOfTheChosenGame()
    {
        using (Boot boot = new Boot())
        {
            EnterLobby(boot);
            Do("click iconBtnCow", "click m_goCreateGame");
            // 3A is the default game, so its GanTaHu group shows at once.
            Assert.NotNull(GameObject.Find("GanTaHu"));
            Do("click SBGCheckbox/Checkbox");
            // One frame is stepped so the SBG toggle's change applies before the groups are
            // checked.
            Host.Step();
            Assert.NotNull(GameObject.Find("PiaoGroup"));
            Assert.Null(GameObject.Find("GanTaHu"));
            Assert.Null(GameObject.Find("HuScore"));
            // Choosing SBG hides GanTaHu and HuScore and ticks GameScore.
            Assert.True(GameObject.Find("GameScore/Checkbox").GetComponent<UIToggle>().value);
            Do("click SDZCheckbox/Checkbox");
            // The first round choice reads 八局 for SDZ and 四局 after switching back to 3A.
            Assert.Equal("八局", Boot.Text("Round1/Label"));
            Do("click 3ACheckbox/Checkbox");
            Assert.Equal("四局", Boot.Text("Round1/Label"));
            Assert.Null(GameObject.Find("PiaoGroup"));
            Assert.True(GameObject.Find("HuScore/Checkbox").GetComponent<UIToggle>().value);
        }
    }

    [Fact]
    public void CreateRoomSeatsTheOwnerAndLoadsTheTable()
    {
        using (Boot boot = new Boot())
        {
            Room room = CreateRoom(boot, "test02");
            // 3A rooms use kind 301, and the owner takes chair 0 both on the server and in the
            // client's game data.
            Assert.Equal(301, room.Kind.KindId);
            Assert.Equal(9, room.Rules.Rounds);
            Assert.Equal(2u, room.Rules.JianBan);
            Assert.Equal(0, room.SeatOf(Boot.Server.Accounts.ByName("test02").UserId).Chair);
            Assert.Equal(0, DataManager.Instance.GameData.meChairID);
            Assert.Equal(room.TableId, DataManager.Instance.GameData.meTableID);
            Boot.Server.CloseRoom((int)room.Number, "");
        }
    }

    [Fact]
    public void CreateIgnoresSdzAndNeedsAServerOfTheKind()
    {
        using (Boot boot = new Boot())
        {
            EnterLobby(boot, "test03");
            Do("click iconBtnCow", "click m_goCreateGame", "click SDZCheckbox/Checkbox", "click btnCreate");
            // An SDZ create does nothing: the scene stays Main and no 201/102 is sent.
            Host.Run(1f, true);
            Assert.Equal("Main", Host.LoadedScene);
            Assert.False(boot.Logged("<- 201/102"));

            // a room server's logon finish whose user list does not hold me
            MessageEvent.Instance.SendMessage("MDM_GR_LOGON_SUB_GR_LOGON_FINISH");
            Host.Run(0.5f, true);
            Assert.False(boot.Logged("NullReferenceException"));

            // Without the 303 entry in the server list, creating SBG alerts 未开启该类别房间.
            DataManager.Instance.listGameServer.Remove(303);
            Do("click SBGCheckbox/Checkbox", "click btnCreate");
            Assert.Equal("未开启该类别房间", AlertText());
        }
    }

    [Fact]
    public void JoinByNumberChecksTheNumberAndSeatsThePlayer()
    {
        // The room is left by member01, so member02 can join it.
        Room room = RoomLeftBy("member01");
        string number = room.Number.ToString();
        using (Boot boot = new Boot())
        {
            EnterLobby(boot, "member02");
            Do("click iconBtnCow", "click m_goJoinGame");
            // A number cut to its first five digits is refused locally with an alert.
            Dial(number.Substring(0, 5));
            Assert.Equal("请输入正确的房间号", AlertText());
            Do("click okButton");
            // Replacing the first two digits with 99 names no room: the client stays in Main and
            // sends no 201/102.
            Dial("99" + number.Substring(2));
            Host.Run(1f, true);
            Assert.Equal("Main", Host.LoadedScene);
            Assert.False(boot.Logged("<- 201/102"));
            // With the 301 list removed, even the right number alerts 房间不存在2.
            DataManager.Instance.listGameServer.Remove(301);
            Dial(number);
            Assert.Equal("房间不存在2", AlertText());
        }
        // A fresh client is used because the previous one's server list was altered.
        using (Boot boot = new Boot())
        {
            EnterLobby(boot, "member02");
            // With roomid stored in PlayerPrefs, clicking join without dialling joins that room.
            PlayerPrefs.SetString("roomid", number);
            Do("click iconBtnCow", "click m_goJoinGame", "click joinBtn");
            Assert.True(Boot.Until(AtTable));
            // The owner holds chair 0, so the joiner gets chair 1 and RoomManager knows the owner.
            Assert.Equal(1, DataManager.Instance.GameData.meChairID);
            Assert.NotNull(RoomManager.Instance.GetPlayer(Boot.Server.Accounts.ByName("member01").UserId));
        }
        Boot.Server.CloseRoom((int)room.Number, "");
    }

    [Fact]
    public void FullRoomRefusesTheSitWithTheServersText()
    {
        Room room = RoomLeftBy("member03");
        lock (Boot.Server.StateLock)
        {
            // Seats member04 and member05 directly with no connection, so together with the owner
            // the room is full.
            room.Sit(room.FirstFreeSeat(), Boot.Server.Accounts.ByName("member04"), null);
            room.Sit(room.FirstFreeSeat(), Boot.Server.Accounts.ByName("member05"), null);
        }
        using (Boot boot = new Boot())
        {
            EnterLobby(boot, "member06");
            Do("click iconBtnCow", "click m_goJoinGame");
            Dial(room.Number.ToString());
            // The full-room text comes from the server, so the alert is polled for before its text
            // is checked.
            Assert.True(Boot.Until(() => AlertText() != null));
            Assert.Equal("房间已满", AlertText());
            Assert.Equal("Main", Host.LoadedScene);
        }
        Boot.Server.CloseRoom((int)room.Number, "");
    }

    [Fact]
    public void PlayerStillSeatedReturnsToTheTableFromTheLobby()
    {
        Room room = RoomLeftBy("member07");
        using (Boot boot = new Boot())
        {
            EnterLobby(boot, "member07");
            // member07 is still seated in its room, so logging in alone brings it back to chair 0.
            Assert.True(Boot.Until(AtTable));
            Assert.Equal(0, DataManager.Instance.GameData.meChairID);
        }
        Boot.Server.CloseRoom((int)room.Number, "");
    }

    [Fact]
    public void ShareLinkJoinsTheRoom()
    {
        Room room = RoomLeftBy("member08");
        using (Boot boot = new Boot())
        {
            EnterLobby(boot, "member09");
            // The share link arrives as an AndroidCallback carrying the room number, and it seats
            // member09 in that room.
            Do("send AndroidBridge AndroidCallback " + room.Number);
            Assert.True(Boot.Until(AtTable));
            Assert.NotNull(room.SeatOf(Boot.Server.Accounts.ByName("member09").UserId));
        }
        Boot.Server.CloseRoom((int)room.Number, "");
    }

    /// 127.0.0.2 on the 3A room port stalls.
    static TcpListener StallRoomPort()
    {
        // The caller owns the returned listener and must stop it, which each fact does in a
        // finally block.
        return Boot.Server.Stall(IPAddress.Parse("127.0.0.2"), Boot.Server.RoomPortOf(301));
    }

    [Fact]
    public void UnreachableRoomHostFallsBackToTheListAddress()
    {
        // the host GetGameServerHost names stalls
        TcpListener stalled = StallRoomPort();
        try
        {
            using (Boot boot = new Boot())
            {
                EnterLobby(boot, "member10");
                // Login_IP is changed only after login, so only the room connection sees
                // 127.0.0.2.
                Global.Login_IP = "127.0.0.2";
                Do("click iconBtnCow", "click m_goCreateGame", "click 3ACheckbox/Checkbox", "click btnCreate");
                // The 30-second limit leaves time for the stalled attempt to give up before the
                // fallback connects.
                Assert.True(Boot.Until(AtTable, 30));
                Assert.Equal("127.0.0.1", Global.GameRoomIP);
                Boot.Server.CloseRoom((int)RoomOf("member10").Number, "");
            }
        }
        finally
        {
            stalled.Stop();
        }
    }

    /// Logs member10 in, gives the room host and the server list's address as the stalled 127.0.0.2, and creates a 3A room.
    static void CreateOnTheStalledAddress(Boot boot)
    {
        EnterLobby(boot, "member10");
        Global.Login_IP = "127.0.0.2";
        foreach (tagGameServer server in DataManager.Instance.listGameServer[301])
        {
            server.dwServerAddr = GameCatalog.IpToDword(127, 0, 0, 2);
        }
        Do("click iconBtnCow", "click m_goCreateGame", "click 3ACheckbox/Checkbox", "click btnCreate");
    }

    [Fact]
    public void UnreachableHostAndListAddressFallBackToTheServerFile()
    {
        // the room host and the server list's address both stall; gameserver_11.txt lists 127.0.0.1
        TcpListener stalled = StallRoomPort();
        try
        {
            using (Boot boot = new Boot())
            {
                CreateOnTheStalledAddress(boot);
                Assert.True(Boot.Until(AtTable, 30));
                // The gameserver_11 log line shows the server file was fetched after both
                // addresses stalled.
                Assert.True(boot.Logged("gameserver_11"));
                Assert.Equal("127.0.0.1", Global.GameRoomIP);
                Boot.Server.CloseRoom((int)RoomOf("member10").Number, "");
            }
        }
        finally
        {
            stalled.Stop();
        }
    }

    [Fact]
    public void NextCreateTriesTheServerFileFromItsFirstAddressAgain()
    {
        // the room host, the list's address and both addresses gameserver_11.txt lists stall
        TcpListener stalled = StallRoomPort();
        Boot.Server.Web.Map("/357/gameserver_11.txt", request => HttpResponse.Text(galbeto.CryptoHelper.EncryptDes("127.0.0.2|127.0.0.2", FileRoutes.DesKey)));
        try
        {
            using (Boot boot = new Boot())
            {
                CreateOnTheStalledAddress(boot);
                // 尝试oss第1个ip shows the client reached the file's second address.
                Assert.True(Boot.Until(() => boot.Logged("尝试oss第1个ip"), 30));
                Do("click btnCreate");
                // A second create must start again at address 0, so the 第0个 line is logged twice.
                Assert.True(Boot.Until(() => boot.Log.ToArray().Count(l => l.Contains("尝试oss第0个ip")) == 2, 30));
            }
        }
        finally
        {
            stalled.Stop();
            FileRoutes.Register(Boot.Server);
        }
    }

    [Fact]
    public void LostHeartbeatReconnectsAndSitsAgain()
    {
        using (Boot boot = new Boot())
        {
            Room room = CreateRoom(boot, "member11");
            // Waiting for 201/200 confirms the client has sat before its link is cut.
            Assert.True(Boot.Until(() => boot.Logged("<- 201/200")));
            lock (Boot.Server.StateLock)
            {
                // Closing the seat's server-side connection, while keeping the seat, drives the
                // client's reconnect path.
                room.SeatOf(Boot.Server.Accounts.ByName("member11").UserId).Connection.Close("dropped by the test");
            }
            // Either the sit-success event or a second 201/102 shows the client sat again.
            Assert.True(Boot.Until(() => boot.Logged("Game_Event_Send_SitSuccess") || boot.Log.Count(l => l.Contains("<- 201/102")) >= 2, 30));
            // The server's seat must be online again, and the client must still be at the table.
            Assert.True(Boot.Until(() => room.SeatOf(Boot.Server.Accounts.ByName("member11").UserId).IsOnline));
            Assert.Equal("Game", Host.LoadedScene);
            Boot.Server.CloseRoom((int)room.Number, "");
        }
    }

    [Fact]
    public void ReconnectWithoutASeatShowsDisconnectedAndExits()
    {
        using (Boot boot = new Boot())
        {
            Room room = CreateRoom(boot, "member12");
            Assert.True(Boot.Until(() => boot.Logged("<- 201/200")));
            lock (Boot.Server.StateLock)
            {
                Seat seat = room.SeatOf(Boot.Server.Accounts.ByName("member12").UserId);
                seat.Connection.Close("dropped by the test");
                // Freeing the seat as well leaves the reconnect nowhere to sit, which brings up
                // 断开连接！.
                room.Free(seat);
            }
            Assert.True(Boot.Until(() => GameObject.Find("MessageBox(Clone)") != null, 30));
            Assert.Equal("断开连接！", Boot.Text("MessageBox(Clone)/messageContent"));
            Do("click MessageBox(Clone)/okButton");
            Assert.True(Boot.Until(() => Host.LoadedScene == "Main"));
            Boot.Server.CloseRoom((int)room.Number, "");
        }
    }

    [Fact]
    public void ClosingTheRoomGoesThroughLoadingToTheLobby()
    {
        using (Boot boot = new Boot())
        {
            Room room = CreateRoom(boot, "member13");
            // CloseRoom reports true for an open room. The client then passes through Loading on
            // its way to Main.
            Assert.True(Boot.Server.CloseRoom((int)room.Number, "房间已解散"));
            Assert.True(Boot.Until(() => boot.Logged("Loading") || Host.LoadedScene == "Loading"));
            Assert.True(Boot.Until(() => Host.LoadedScene == "Main"));
            Assert.Equal("Main", Global.loadSceneName);
        }
    }

    [Fact]
    public void RoomMessageScrollsAtTheTable()
    {
        using (Boot boot = new Boot())
        {
            Room room = CreateRoom(boot, "member13");
            Assert.True(Boot.Until(() => boot.Logged("<- 201/200")));
            // The server must report 1 for the message sent to this room, whose text then scrolls
            // in MsgPanel.
            Assert.Equal(1, Boot.Server.SendRoomMessage((int)room.Number, SystemMessages.SMT_EJECT, "本局结束后房间维护"));
            Assert.True(Boot.Until(() => GameObject.Find("MsgPanel/BG") != null));
            Assert.Equal("本局结束后房间维护", Boot.Text("MsgPanel/BG/curMsg"));
            Boot.Server.CloseRoom((int)room.Number, "");
        }
    }

    [Fact]
    public void RoomManagerKeepsThePlayersAndForwardsTableStatuses()
    {
        Room room = RoomLeftBy("test03");
        using (Boot boot = new Boot())
        {
            EnterLobby(boot, "test02");
            List<CMD_GR_UserStatus> statuses = new List<CMD_GR_UserStatus>();
            // The Receiver stores every Game_User_Status body it is handed as a CMD_GR_UserStatus.
            Receiver receiver = new Receiver(m => statuses.Add((CMD_GR_UserStatus)m.Body));
            MessageEvent.Instance.RegCmd("Game_User_Status", receiver);
            Do("click iconBtnCow", "click m_goJoinGame");
            Dial(room.Number.ToString());
            Assert.True(Boot.Until(AtTable));
            uint owner = Boot.Server.Accounts.ByName("test03").UserId;
            Assert.Equal(0, RoomManager.Instance.GetPlayer(owner).wChairID);
            // The lookup by user id and the lookup by table and chair must return the same player
            // object.
            Assert.Same(RoomManager.Instance.GetPlayer(owner), RoomManager.Instance.GetTableChairPlayer(room.TableId, 0));

            // the owner's ready, as the server tells the table
            lock (Boot.Server.StateLock)
            {
                Seat seat = room.SeatOf(owner);
                // The server seat is marked Ready and the table is sent 202/111, so the client
                // hears the owner's ready.
                seat.Status = UserStatusCode.Ready;
                room.Send(202, 111, RoomHandlers.UserStatus(owner, room.TableId, 0, UserStatusCode.Ready));
            }
            Assert.True(Boot.Until(() => statuses.Exists(s => s.dwUserID == owner && s.cbUserStatus == GamePlayer.US_READY)));
            // My own sit status must also have passed through the same command.
            Assert.Contains(statuses, s => s.dwUserID == DataManager.Instance.UserData.userID && s.cbUserStatus == GamePlayer.US_SIT);
            Assert.Equal(GamePlayer.US_READY, RoomManager.Instance.GetPlayer(owner).cbUserStatus);
            // Unregistering stops later status messages from reaching the list.
            MessageEvent.Instance.RemoveCmd("Game_User_Status", receiver);

            // once destroyed, the manager takes no more of the room's messages
            RoomManager manager = RoomManager.Instance;
            // Unity's Destroy takes effect at the end of the frame, so a step is run before the
            // message is sent.
            UnityEngine.Object.Destroy(manager);
            Host.Step();
            // The old reference is still callable from C# after Destroy, so it can be asked
            // whether it stored this user.
            MessageEvent.Instance.SendMessage("MDM_GR_USER_SUB_GR_USER_COME", new GamePlayer { dwUserID = 4242, wTableID = 65534, wChairID = 1 });
            Host.Run(0.5f, true);
            Assert.Null(manager.GetPlayer(4242));
        }
        Boot.Server.CloseRoom((int)room.Number, "");
    }

    /// <summary>
    /// Wraps a delegate as an ICommand so a lambda can be registered with MessageEvent.RegCmd and
    /// removed again with the same instance.
    /// </summary>
    sealed class Receiver : ICommand
    {
        readonly System.Action<Message> m_Action;

        public Receiver(System.Action<Message> action)
        {
            m_Action = action;
        }

        public void Execute(Message message)
        {
            m_Action(message);
        }
    }
}
