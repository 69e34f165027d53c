/*
 * Drives the table's device features through typed commands and the shared test server:
 * push-to-talk voice and its panel, GPS positions sent to the server and turned into seat
 * distances, the head-image crop, the upload and download bars, and a room link arriving through
 * the Android callback. Tests that need a table get one from CreateRoom and pass it to Close in a
 * finally block, so a failed assertion still gets there. Server state changed directly is changed
 * under Boot.Server.StateLock, and log lines are counted under the Log lock, because the server's
 * log lines go into the same list through Boot.Add.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static TableTests;
using static CmdBaofang;

/// Voice, GPS distances, the head-image crop and the Android callbacks (issue 9 jobs 1-4),
/// from the Player's commands against the server stand-in and the Gotye stand-in.
public class DeviceTests
{
    /// <summary>
    /// Logs in, waits for the lobby's CheckJoinRoom log line so the start-up room check is over
    /// before anything is clicked, then creates a room from the room icon. It returns only once the
    /// ready button exists, and returns RoomOf's result for the user so the caller can close that
    /// room.
    /// </summary>
    static Room CreateRoom(Boot boot, string user)
    {
        // The user's saved account and the "123456" password are what LogIn puts into PlayerPrefs.
        LobbyTests.LogIn(boot, user);
        Assert.True(Boot.Until(() => boot.Logged("CheckJoinRoom")));
        Do("click iconBtnCow", "click m_goCreateGame", "click btnCreate");
        Assert.True(Boot.Until(AtTable));
        Assert.True(Boot.Until(() => GameObject.Find("m_BtnReady") != null));
        return RoomOf(user);
    }

    /// <summary>
    /// Counts matching lines rather than testing for one, so a test can take a count before an
    /// action and compare it after. It holds the same lock as Boot.Add because the server adds
    /// lines to this list too.
    /// </summary>
    static int Count(Boot boot, string part)
    {
        lock (boot.Log)
        {
            return boot.Log.Count(l => l.Contains(part));
        }
    }

    // ---- job 1: voice ----

    [Fact]
    public void VoiceLogsInEntersTheRoomAndPushToTalkSendsOrCancels()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                BaoFangManager.m_RoomID = 0;   // as a fresh start has it (the last table's OnDestroy clears it)
                // The room is assigned inside the try so that Close runs even when creation fails
                // part way.
                room = CreateRoom(boot, "test01");
                Assert.True(boot.Logged("[Gotye stand-in] Login 10001"));
                Assert.True(Boot.Until(() => boot.Logged("进入语音房间：CodeOK")));
                // The voice room entered is named after the table's room number, which ties the
                // voice login to this table.
                Assert.True(boot.Logged("EnterRoom Room(" + room.Number + ")"));

                // held on the button: recording, the panel shows and the label runs "." ".." "..."
                Do("press btn_Voice");
                Assert.True(boot.Logged("gotye msg 开始录音了"));
                Assert.True(Boot.Until(() => GameObject.Find("btn_Voice/GotyePanel") != null));
                Assert.True(Boot.Until(() => Boot.Text("GotyePanel/Label") == "..."));

                // released on the button: sent, received back from the room, the speaker's bubble
                Do("release btn_Voice");
                Assert.True(Boot.Until(() => GameObject.Find("UserLoc0/ChatBubble(Clone)") != null));
                Assert.Equal("。。。", Boot.Text("UserLoc0/ChatBubble(Clone)/m_LbContent"));
                Assert.True(boot.Logged("发送语音的玩家id10001"));
                Assert.True(Boot.Until(() => GameObject.Find("btn_Voice/GotyePanel") == null));

                // slid off the button: cancelled, nothing sent
                int sent = Count(boot, "SendMessage to");
                // The release lands on m_BtnShare, away from the voice button, which counts as
                // sliding off. So the recording stops (a second StopTalk in all), but the
                // SendMessage count stays at the value taken before.
                Do("press btn_Voice", "wait 0.5", "release m_BtnShare", "wait 0.5");
                // Two stops: one from the earlier release that sent, one from this cancelled take.
                Assert.Equal(2, Count(boot, "[Gotye stand-in] StopTalk"));
                Assert.Equal(sent, Count(boot, "SendMessage to"));
            }
            finally
            {
                Close(room);
            }
        }
    }

    [Fact]
    public void VoicePanelTipsAndRecordingAnimationFollowTheHeldMic()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                BaoFangManager.m_RoomID = 0;
                room = CreateRoom(boot, "test01");
                Assert.True(Boot.Until(() => boot.Logged("进入语音房间：CodeOK")));
                // the panel as its fields describe it (nothing in the tree opens it)
                Func<GameObject, string, GameObject> child = (parent, name) =>
                {
                    GameObject go = new GameObject(name);
                    go.transform.parent = parent.transform;
                    return go;
                };
                GameObject panel = child(GameObject.Find("UI Root"), "VoicePanel");
                VoicePanelManager voice = panel.AddComponent<VoicePanelManager>();
                voice.btn_Mic = child(panel, "btn_Mic");
                voice.btn_Exit = child(panel, "btn_Exit");
                voice.Label = child(panel, "Label").AddComponent<UILabel>();
                voice.Label2 = child(panel, "Label2").AddComponent<UILabel>();
                // One frame lets the new component start and write its idle prompt before it is
                // read.
                Host.Step();
                Assert.Equal("按住开始说话", voice.Label.text);

                Do("press btn_Mic");
                // The prompt changes on the same frame as the press, but the recording text in
                // Label2 comes later, hence the wait.
                Assert.Equal("滑动取消录音", voice.Label.text);
                Assert.True(Boot.Until(() => voice.Label2.text == "正在录音..."));
                // Baseline for the send count, so the release must add exactly one SendMessage
                // line.
                int sent = Count(boot, "SendMessage to");
                Do("release btn_Mic", "wait 0.2");
                Assert.Equal(string.Empty, voice.Label2.text);
                Assert.Equal(sent + 1, Count(boot, "SendMessage to"));

                // The press and the release elsewhere come one frame apart with no wait, and still
                // nothing extra is sent.
                Do("press btn_Mic", "release m_BtnShare", "wait 0.2");
                Assert.Equal(sent + 1, Count(boot, "SendMessage to"));
                // As in the first voice test, the total is one StopTalk for the sent take plus one
                // for the cancelled one.
                Assert.Equal(2, Count(boot, "[Gotye stand-in] StopTalk"));

                Do("click btn_Exit");
                Assert.True(Boot.Until(() => GameObject.Find("VoicePanel") == null));
            }
            finally
            {
                Close(room);
            }
        }
    }

    // ---- job 2: GPS distances ----

    [Fact]
    public void PositionsFromTheTableGiveIconsDistancesAndTheLeaveMark()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                // Latitude is given first, yet the seat stores it as PositionY and the longitude
                // as PositionX, as the two asserts below show.
                Host.SetLocation(30.6586f, 104.0648f);
                room = CreateRoom(boot, "test01");
                // The server must have received the client's 8-byte 400/54 message before the
                // seat's position can be read.
                Assert.True(Boot.Until(() => boot.Logged("<- 400/54 (8 bytes)")));
                Assert.Equal(104.0648f, room.Seats[0].PositionX);
                Assert.Equal(30.6586f, room.Seats[0].PositionY);
                Assert.True(Boot.Until(() => GameObject.Find("UserLocationView(Clone)") != null));
                Assert.Equal("icon_gps_light", GameObject.Find("User0GPSIcon").GetComponent<UISprite>().spriteName);
                // With no other player at the table, the distance label shows "?".
                Assert.Equal("?", Boot.Text("User0To1Length"));

                // the stand-in's players take the other chairs (not ready yet); they are 30 m and about 12 km away
                System.Reflection.MethodInfo seatStandIn = typeof(TableGame).GetMethod("SeatStandIn",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                lock (Boot.Server.StateLock)
                {
                    seatStandIn.Invoke(null, new object[] { Boot.Server, room, room.Seats[1] });
                    seatStandIn.Invoke(null, new object[] { Boot.Server, room, room.Seats[2] });
                    // Chair 2 is 0.0003° of latitude north of chair 0, about 0.033 km; chair 1 is
                    // 0.1252° of longitude east, at latitude 30.66° about 0.1252 × 111.3 × cos
                    // 30.66° ≈ 12 km.
                    room.Seats[2].PositionX = 104.0648f;
                    room.Seats[2].PositionY = 30.6589f;
                    room.Seats[1].PositionX = 104.1900f;
                    room.Seats[1].PositionY = 30.6586f;
                }
                // The client's table id is needed to ask RoomManager whether both new chairs have
                // arrived on the client.
                int table = DataManager.Instance.GameData.meTableID;
                Assert.True(Boot.Until(() => RoomManager.Instance.GetTableChairPlayer(table, 1) != null
                    && RoomManager.Instance.GetTableChairPlayer(table, 2) != null));
                // Raising the position event makes the location view work out its labels again
                // from the seats' positions.
                MessageEvent.Instance.SendMessage("Game_Event_Send_User_Position");
                // slot 1 (right) is chair 2, slot 2 (left) chair 1 for chair 0
                float far = LocationHelp.GetPlayerDistance(new CPosition { fX = 104.0648f, fY = 30.6589f }, new CPosition { fX = 104.19f, fY = 30.6586f });
                Assert.True(Boot.Until(() => Boot.Text("User1To2Length") == far + "公里"));
                // Chair 0 to chair 2 is about 33 m, which the view shows as a "less than 100 m"
                // text instead of kilometres.
                Assert.Equal("小于100米", Boot.Text("User0To1Length"));
                Assert.Equal(LocationHelp.GetPlayerDistance(new CPosition { fX = 104.19f, fY = 30.6586f }, new CPosition { fX = 104.0648f, fY = 30.6586f }) + "公里",
                    Boot.Text("User2To0Length"));
                Assert.All(new[] { "User0GPSIcon", "User1GPSIcon", "User2GPSIcon" },
                    n => Assert.Equal("icon_gps_light", GameObject.Find(n).GetComponent<UISprite>().spriteName));

                // the right-hand player leaves before the first round (the stand-in's leave: status FREE, seat freed)
                UserLocationView view = GameObject.Find("UserLocationView(Clone)").GetComponent<UserLocationView>();
                lock (Boot.Server.StateLock)
                {
                    // The client first gets the status message saying the user is free with no
                    // table or chair, then the server frees the seat; both happen under the lock
                    // so no server thread sees one without the other.
                    room.Send(RoomHandlers.MDM_GR_USER, RoomHandlers.SUB_GR_USER_STATUS, RoomHandlers.UserStatus(room.Seats[2].Account.UserId,
                        RoomHandlers.InvalidTable, RoomHandlers.InvalidChair, UserStatusCode.Free));
                    room.Free(room.Seats[2]);
                }
                // Chair 2 is slot 1, so only User1GPSIcon turns gray and both labels that involve
                // slot 1 go back to "?".
                Assert.True(Boot.Until(() => view.User1GPSIcon.GetComponent<UISprite>().spriteName == "icon_gps_gray"));
                Assert.Equal("icon_gps_gray", view.User1GPSIcon.GetComponent<UISprite>().spriteName);
                Assert.Equal("?", Boot.Text("User0To1Length"));
                Assert.Equal("?", Boot.Text("User1To2Length"));
                // The leave also schedules the right-hand leave animation with Invoke, which is
                // still pending here.
                Assert.True(view.IsInvoking("ShowRightAnim"));
            }
            finally
            {
                // The location is reset because the host is shared, and later tests would
                // otherwise send this position.
                Host.SetLocation(0f, 0f);
                Close(room);
            }
        }
    }

    [Fact]
    public void DistanceIsGreatCircleKilometresInTwoDecimals()
    {
        // Chengdu - Chongqing, about 268 km; one thousandth of a degree of latitude, 0.11 km
        float d = LocationHelp.GetPlayerDistance(new CPosition { fX = 104.0648f, fY = 30.6586f }, new CPosition { fX = 106.5516f, fY = 29.5630f });
        Assert.InRange(d, 265f, 270f);
        // Checks that the result already has at most two decimals: d must equal its own two-place
        // rounding to within three places.
        Assert.Equal(Math.Round(d, 2), d, 3);
        // 0.001° of latitude is about 0.111 km, which rounds to 0.11.
        Assert.Equal(0.11f, LocationHelp.GetPlayerDistance(new CPosition { fX = 104f, fY = 30f }, new CPosition { fX = 104f, fY = 30.001f }), 3);
        Assert.Equal(0f, LocationHelp.GetPlayerDistance(new CPosition { fX = 104f, fY = 30f }, new CPosition { fX = 104f, fY = 30f }));
    }

    // ---- job 3: head-image crop ----

    static byte[] Png(int w, int h)
    {
        // a PNG header is all the engine's texture reads for the size
        byte[] b = new byte[33];
        // The first 16 bytes are copied unchanged; the remaining 17 stay zero except the size
        // fields below.
        new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52 }.CopyTo(b, 0);
        // Width and height are written most significant byte first at offsets 16-19 and 20-23; for
        // 1200, which is 0x000004B0, b[18] is 4 and b[19] is 0xB0.
        b[16] = (byte)(w >> 24); b[17] = (byte)(w >> 16); b[18] = (byte)(w >> 8); b[19] = (byte)w;
        b[20] = (byte)(h >> 24); b[21] = (byte)(h >> 16); b[22] = (byte)(h >> 8); b[23] = (byte)h;
        return b;
    }

    [Fact]
    public void CropLoadsThePictureMovesAndResizesTheMaskAndOkCloses()
    {
        using (Boot boot = new Boot())
        {
            LobbyTests.LogIn(boot, "test01");
            Do("click HeadImg");
            Assert.True(Boot.Until(() => GameObject.Find("btn_HeadImge") != null));
            Do("click btn_HeadImge");
            Assert.True(Boot.Until(() => GameObject.Find("ChangeHeadImage(Clone)") != null));
            string file = Path.Combine(Path.GetTempPath(), "device-tests-photo.jpg");
            // The bytes are a PNG though the file is named .jpg; only the header matters for the
            // size the panel reads.
            File.WriteAllBytes(file, Png(1200, 900));
            Do("send ChangeHeadImage(Clone) OpenFile " + file);

            UITexture head = GameObject.Find("HeadTexture").GetComponent<UITexture>();
            UIWidget mask = GameObject.Find("MaskSprite").GetComponent<UIWidget>();
            // A 1200 × 900 picture is scaled to 1000 wide, so 900 × 1000 / 1200 = 750 high; the
            // mask is a square on the shorter side, 750.
            Assert.Equal(new[] { 1000, 750 }, new[] { head.width, head.height });
            Assert.Equal(new[] { 750, 750 }, new[] { mask.width, mask.height });
            // The mask starts at minus half the picture's width and height, (-500, -375).
            Assert.Equal(new Vector3(-500, -375, 0), mask.transform.localPosition);

            // drag the mask 100 to the right (the finger let go over the exit button's label, put there)
            GameObject target = GameObject.Find("btn_Exit/Label");
            // A release happens where its target object is, so the exit button's label is moved
            // 100 units right of the mask and used as the drop point.
            target.transform.position = mask.transform.position + new Vector3(100, 0, 0);
            Do("press MaskSprite", "release btn_Exit/Label", "wait 0.1");
            // The drag moves the mask by the same 100, from x = -500 to -400.
            Assert.Equal(-400f, mask.transform.localPosition.x, 1);

            // shrink it from its top corner by 200
            target.transform.position = GameObject.Find("MaskTop").transform.position - new Vector3(200, 200, 0);
            Do("press MaskTop", "release btn_Exit/Label", "wait 0.1");
            Assert.Equal(new[] { 550, 550 }, new[] { mask.width, mask.height });

            Do("click btn_Ok");
            Assert.True(Boot.Until(() => GameObject.Find("ChangeHeadImage(Clone)") == null));
            File.Delete(file);
        }
    }

    [Fact]
    public void FaceBarsRunLoadingThenFinishAndHide()
    {
        using (Boot boot = new Boot())
        {
            GameObject root = new GameObject("bars");
            UpLoadFaceBar up = root.AddComponent<UpLoadFaceBar>();
            DownLoadFaceBar down = root.AddComponent<DownLoadFaceBar>();
            foreach (MonoBehaviour bar in new MonoBehaviour[] { up, down })
            {
                // dynamic lets one loop fill the same-named Panel, Bar and Lable fields on two
                // component types that share no declared type for them.
                dynamic b = bar;
                b.Panel = new GameObject("Panel");
                // Panels start hidden so the assert below shows SetLoad is what opens them.
                b.Panel.SetActive(false);
                b.Bar = new GameObject("Bar");
                b.Bar.AddComponent<UISprite>();
                b.Lable = new GameObject("Lable");
                b.Lable.AddComponent<UILabel>();
            }
            up.SetLoad((int)DefineFactory.IsLoad.IsLoading);
            down.SetLoad((int)DefineFactory.IsLoad.IsLoading);
            Assert.True(up.Panel.activeSelf && down.Panel.activeSelf);
            // Ten seconds is long enough for both bars to reach the point where they stop before
            // finishing.
            Host.Run(10f, false);
            Assert.Equal(280, up.Bar.GetComponent<UIWidget>().width);              // stops 10 short of 290
            // At 280 of 290 the share would be 96.6; the label shows 96%.
            Assert.Equal("96%", up.Lable.GetComponent<UILabel>().text);
            Assert.Equal(150, down.Bar.GetComponent<UIWidget>().width);            // of 160

            up.SetLoad((int)DefineFactory.IsLoad.IsFinish);
            down.SetLoad((int)DefineFactory.IsLoad.IsFinish);
            // After finishing, both panels close and both bars go back to width 0 within two
            // seconds.
            Host.Run(2f, false);
            Assert.False(up.Panel.activeSelf);
            Assert.False(down.Panel.activeSelf);
            Assert.Equal(0, up.Bar.GetComponent<UIWidget>().width);
            Assert.Equal(0, down.Bar.GetComponent<UIWidget>().width);
        }
    }

    // ---- job 4: Android callbacks ----

    [Fact]
    public void RoomLinkAtTheTableIsIgnored()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = CreateRoom(boot, "test01");
                // A room number arriving through the Android callback while at a table must leave
                // the target room unset and the player seated.
                Do("send AndroidBridge AndroidCallback 123456", "wait 0.5");
                Assert.Equal(0u, Global.TarRoomid);
                Assert.True(AtTable());
            }
            finally
            {
                Close(room);
            }
        }
    }
}
