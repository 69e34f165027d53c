/*
 * Opens the lobby's battle-record list, plays records in the BackGame scene and checks how
 * PlayBackManager reads and replays a record file. Tests reach the list through LobbyTests.LogIn
 * and LobbyTests.Do, then either click a row or type a replay code; the downloaded record is saved
 * under persistentDataPath and PlayBackManager.path points at it. Play advances game frames rather
 * than wall time, and Lines counts one kind of log line, one per sent message, so a pause or stop
 * shows as an unchanged count. The last test writes its own record file and listens for the
 * Play_Back messages directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// Battle records and playback (issue 8): the record list, a record played from the list or by its code, and the
/// BackGame scene playing the stand-in's record Data/records/35801201.txt (room 358012, two rounds, then the totals).
public class PlaybackTests
{
    /// <summary>
    /// The name the downloaded record is saved under, checked against PlayBackManager.path.
    /// </summary>
    const string RecordFile = "35801201.txt";

    /// The lobby of the user with the record list open and filled (or answered).
    static void OpenRecordList(Boot boot, string user)
    {
        LobbyTests.LogIn(boot, user);
        LobbyTests.Do("click btnVslog");
        // The first wait must see the records request; the second, up to 5 seconds, is not
        // asserted, so each caller checks for the alert or the rows it expects.
        Assert.True(Boot.Until(() => boot.Logged("web hpdzjl userid")));
        Boot.Until(() => GameObject.Find("Alert(Clone)") != null || GameObject.Find("VsLogItem(Clone)") != null, 5);
    }

    /// test01's first record played from the list: the BackGame scene, its file read.
    static void OpenBackGame(Boot boot)
    {
        OpenRecordList(boot, "test01");
        LobbyTests.Do("click VsLogItem(Clone)/btn_PlayBack");
        // HaveRealRound above zero shows the file was read and at least one round found.
        Assert.True(Boot.Until(() => Host.LoadedScene == "BackGame" && PlayBackManager.Instance != null && PlayBackManager.Instance.HaveRealRound > 0));
    }

    /// Runs frames of game time (not wall time) until the condition holds.
    static bool Play(System.Func<bool> condition, float seconds)
    {
        // Each pass checks then steps one frame, so at most seconds / FrameStep frames run; with a
        // 1-second limit and a 0.02 s step that is 50 frames, and the last check counts a
        // condition met on the final frame.
        for (float t = 0; t < seconds; t += Host.FrameStep)
        {
            if (condition()) return true;
            Host.Step();
        }
        return condition();
    }

    static int Lines(Boot boot)
    {
        // The log is locked while counting because Boot.Log is also locked by code that adds to
        // it.
        lock (boot.Log)
        {
            return boot.Log.Count(l => l.StartsWith("开始发送消息"));
        }
    }

    /// <summary>
    /// Gives null instead of failing when the object is absent, so it works inside wait conditions.
    /// </summary>
    static string Label(string path) => GameObject.Find(path) == null ? null : Boot.Text(path);

    [Fact]
    public void RecordListShowsOneRowPerRoomOfTheUser()
    {
        using (Boot boot = new Boot())
        {
            OpenRecordList(boot, "test01");
            Transform grid = GameObject.Find("VsLogManager(Clone)/grid").transform;
            // test01 has two rooms, so two rows; the first row shows room 358012 with its time,
            // seat 3's nickname and score, and the second is numbered 2.
            Assert.Equal(2, grid.childCount);
            Assert.Equal("房号: 358012", grid.GetChild(0).FindChild("lb_RoomID").GetComponent<UILabel>().text);
            Assert.Equal("2024-05-18 21:36:02", grid.GetChild(0).FindChild("lb_time").GetComponent<UILabel>().text);
            Assert.Equal("昵称:  测试三号", grid.GetChild(0).FindChild("Player3Info/Name").GetComponent<UILabel>().text);
            Assert.Equal("分数:  30", grid.GetChild(0).FindChild("Player3Info/Score").GetComponent<UILabel>().text);
            Assert.Equal("2", grid.GetChild(1).FindChild("lb_Index").GetComponent<UILabel>().text);
        }
    }

    [Fact]
    public void EmptyRecordListShowsTheServerMessage()
    {
        using (Boot boot = new Boot())
        {
            OpenRecordList(boot, "member03");
            // member03 has no records, so the server's message shows as an alert and no row is
            // made.
            Assert.Equal("暂无战绩记录", Label("Alert(Clone)/alertContent"));
            Assert.Null(GameObject.Find("VsLogItem(Clone)"));
        }
    }

    [Fact]
    public void RecordFromTheListIsDownloadedAndPlayedAndSharedByItsCode()
    {
        using (Boot boot = new Boot())
        {
            OpenRecordList(boot, "test01");
            LobbyTests.Do("click VsLogItem(Clone)/btn_Share");
            // Share logs a WechatCall whose share text carries the record's replay code.
            Assert.True(boot.Logged("WechatCall(exec=share&url=http://www.share-link.example/357&title=来这玩花牌&desc=你的好友分享了一个回放码3580120112，"));
            LobbyTests.Do("click VsLogItem(Clone)/btn_PlayBack");
            Assert.True(Boot.Until(() => Host.LoadedScene == "BackGame"));
            string saved = Path.Combine(Application.persistentDataPath, RecordFile);
            Assert.Equal(saved, PlayBackManager.path);
            // Playing downloads the record into persistentDataPath, and the saved text matches the
            // server's record file exactly.
            Assert.Equal(File.ReadAllText(Path.Combine(Boot.Root, "stubs", "GameServer", "Data", "records", RecordFile)), File.ReadAllText(saved));
        }
    }

    [Fact]
    public void RecordWithoutUrlShowsTheAlert()
    {
        using (Boot boot = new Boot())
        {
            OpenRecordList(boot, "member01");
            LobbyTests.Do("click VsLogItem(Clone)/btn_PlayBack");
            // member01's record has no URL, so an alert shows and the scene stays on Main.
            Assert.Equal("本局无效或回放记录不存在", Label("Alert(Clone)/alertContent"));
            Assert.Equal("Main", Host.LoadedScene);
        }
    }

    [Fact]
    public void RecordCodeOfFewerThanSixDigitsIsRefusedThenTheCodeOpensTheRecord()
    {
        using (Boot boot = new Boot())
        {
            OpenRecordList(boot, "test02");
            LobbyTests.Do("click btn_CallPlay");
            foreach (char c in "35801")
            {
                LobbyTests.Do("click CallBackPlay(Clone)/numberBtnGroup/" + c);
            }
            LobbyTests.Do("click btn_Sure");
            // Five digits are refused on the client: an alert shows and no RecordID request is
            // logged.
            Assert.Equal("请输入正确的回放码", Label("Alert(Clone)/alertContent"));
            Assert.False(boot.Logged("web hpdzjl RecordID"));
            // After closing the alert, 9 then backspace checks that deletion works before the last
            // three digits are typed.
            LobbyTests.Do("click Alert(Clone)/okButton", "click CallBackPlay(Clone)/numberBtnGroup/9", "click CallBackPlay(Clone)/numberBtnGroup/backspace");
            foreach (char c in "201")
            {
                LobbyTests.Do("click CallBackPlay(Clone)/numberBtnGroup/" + c);
            }
            Assert.Equal("35801201", Label("CallBackPlay(Clone)/displayPanel/Label"));
            LobbyTests.Do("click btn_Sure");
            // The eight-digit code opens the record directly, with both rounds found.
            Assert.True(Boot.Until(() => Host.LoadedScene == "BackGame" && PlayBackManager.Instance != null && PlayBackManager.Instance.HaveRealRound == 2));
            Assert.EndsWith(RecordFile, PlayBackManager.path);
        }
    }

    [Fact]
    public void SixDigitCodeIsAskedForAndAnUnknownOneShowsTheServerMessage()
    {
        using (Boot boot = new Boot())
        {
            OpenRecordList(boot, "test02");
            LobbyTests.Do("click btn_CallPlay");
            foreach (char c in "358019")
            {
                LobbyTests.Do("click CallBackPlay(Clone)/numberBtnGroup/" + c);
            }
            LobbyTests.Do("click btn_Sure");
            Assert.True(Boot.Until(() => GameObject.Find("Alert(Clone)") != null, 5));
            // Six digits are long enough to be sent; the server's no-such-record answer is logged
            // and its message shown.
            Assert.True(boot.Logged("web hpdzjl RecordID '358019': no such record"));
            Assert.Equal("回放码不存在，请检查后重新输入", Label("Alert(Clone)/alertContent"));
        }
    }

    [Fact]
    public void PlaybackPlaysARoundToItsEndThenTheTotalsWithEveryControl()
    {
        using (Boot boot = new Boot())
        {
            OpenBackGame(boot);
            Assert.True(Play(() => Label("ServerInfo/Round") == "1 / 2", 1));
            LobbyTests.Do("click btn_After");
            // btn_After stops at the last round; two btn_Before clicks from round 2 stop at round
            // 1.
            Assert.Equal("2 / 2", Label("ServerInfo/Round"));
            LobbyTests.Do("click btn_After");
            Assert.Equal("2 / 2", Label("ServerInfo/Round"));
            LobbyTests.Do("click btn_Before", "click btn_Before");
            Assert.Equal("1 / 2", Label("ServerInfo/Round"));

            LobbyTests.Do("click btn_Start");
            // Start hides the round panel while a round plays.
            Assert.Null(GameObject.Find("btn_OperatePanel"));
            // room, round, rules and seats (chair 1 sits on the right of chair 0: view seat 2)
            Assert.True(Play(() => Label("ServerInfo/RoomID") == "房号:358012", 5));
            Assert.Equal("坡计分", Label("ServerInfo/ScoreType"));
            Assert.Equal("赶踏胡", Label("ServerInfo/GanTa"));
            Assert.True(Play(() => Label("Seat2/m_szName") == "测试二号", 2));
            Assert.Equal("测试一号", Label("Seat0/m_szName"));
            // Seat0 also carries the m_Master marker.
            Assert.NotNull(GameObject.Find("Seat0/m_Master"));
            // deal, the banker's 四藏 prompt and cang, its count
            Assert.True(Play(() => GameObject.Find("CardGroups0").GetComponentsInChildren<Card>().Length == 26, 10));
            Assert.True(Play(() => GameObject.Find("OperateNotify0/OperatePanel(Clone)/Warp/Grid/Operate_16_34") != null, 10));
            Assert.True(Play(() => Label("Seat0/CangInfo/m_CangCount") == "1", 10));

            // pause: nothing is played, and the speed buttons do not resume
            LobbyTests.Do("click btn_Pause");
            Assert.Equal("继续", Label("btn_Pause/Label"));
            // Five seconds of frames while paused add no line; a speed click changes the speed
            // without resuming.
            int paused = Lines(boot);
            LobbyTests.Do("click btn_Right");
            Host.Run(5, false);
            Assert.Equal(paused, Lines(boot));
            LobbyTests.Do("click btn_Pause", "click btn_Right");
            // The speed click made while paused already moved x1 to x2, so one more after resuming
            // gives x3.
            Assert.Equal("x3", Label("SliderProgressBar/Label"));

            // play, the 对 of chair 1 (prompt, then the weave in its operate area), draws, the hu panel, the round end
            Assert.True(Play(() => GameObject.Find("UIGrid2/OperateAreaCards(Clone)") != null, 20));
            // By the time of the weave the progress slider has moved past zero.
            Assert.True(GameObject.Find("BgGround").GetComponent<UISlider>().value > 0);
            Assert.True(Play(() => GameObject.Find("HuOperatePanel(Clone)") != null, 20));
            Assert.Equal("27", Label("HuOperatePanel(Clone)/UI_HuNum"));
            Assert.True(Play(() => GameObject.Find("GameEndTitle") != null, 10));
            Assert.Equal("胡数: 27 坡数: 3", Label("GameEndTitle"));
            // The score label wraps name and score in NGUI colour markup.
            Assert.Equal("[BF5B5BFF]测试三号   30[-]", Label("GameEndScore/Score2"));

            // round 1's end stops it with the round buttons; 下一局 and 开始 play round 2 on a clean table
            Assert.True(Play(() => GameObject.Find("btn_OperatePanel") != null, 3));
            Assert.Null(GameObject.Find("btn_Right"));
            int ended = Lines(boot);
            Host.Run(5, false);
            Assert.Equal(ended, Lines(boot));
            Assert.Equal("1 / 2", Label("ServerInfo/Round"));
            LobbyTests.Do("click btn_After", "click btn_Start");
            // After and Start clear round 1's end title and weaves before round 2's deal, which
            // leaves 25 cards in seat 2's group.
            Assert.Null(GameObject.Find("GameEndTitle"));
            Assert.Null(GameObject.Find("UIGrid2/OperateAreaCards(Clone)"));
            Assert.True(Play(() => GameObject.Find("CardGroups2").GetComponentsInChildren<Card>().Length == 25, 10));
            Assert.Equal("2 / 2", Label("ServerInfo/Round"));

            // the room totals stop it; the start panel comes back
            Assert.True(Play(() => Label("Seat1/m_Score") == "30", 30));
            // The room totals sum to zero: 30 - 20 - 10 = 0.
            Assert.Equal("-20", Label("Seat0/m_Score"));
            Assert.Equal("-10", Label("Seat2/m_Score"));
            Assert.True(Play(() => GameObject.Find("btn_OperatePanel") != null, 3));
            int stopped = Lines(boot);
            Host.Run(5, false);
            Assert.Equal(stopped, Lines(boot));
            // The round buttons still work after the totals, and Exit goes back to Main.
            LobbyTests.Do("click btn_Before");
            Assert.Equal("1 / 2", Label("ServerInfo/Round"));

            LobbyTests.Do("click btn_Exit");
            Assert.True(Boot.Until(() => Host.LoadedScene == "Main"));
        }
    }

    [Fact]
    public void SpeedStepsGoFromQuarterToThreeTimesAndSetTheLineInterval()
    {
        using (Boot boot = new Boot())
        {
            OpenBackGame(boot);
            LobbyTests.Do("click btn_Start");
            // The first 1.5 s covers the opening line so counting starts at the steady rate; at
            // x1, 8 s gives 8 / 2 = 4 lines.
            Host.Run(1.5f, false);
            int start = Lines(boot);
            Host.Run(8, false);
            Assert.Equal(4, Lines(boot) - start);          // x1: a line every 2 s
            // From x1, Right steps to x2 then x3, and a third click stays at x3.
            string[] faster = { "x2", "x3", "x3" };
            foreach (string label in faster)
            {
                LobbyTests.Do("click btn_Right");
                Assert.Equal(label, Label("SliderProgressBar/Label"));
            }
            start = Lines(boot);
            Host.Run(7.5f, false);
            // Traced: lines at 1 s, 1.7 s and so on up to 7.3 s within 7.5 s gives 10.
            Assert.Equal(10, Lines(boot) - start);         // x3: a line every 0.7 s, after the first in 1 s
            // Left walks down through every step to x0.25 and stays there on an extra click; 8.5 s
            // then holds one 8-second interval.
            string[] slower = { "x2", "x1", "x0.5", "x0.25", "x0.25" };
            foreach (string label in slower)
            {
                LobbyTests.Do("click btn_Left");
                Assert.Equal(label, Label("SliderProgressBar/Label"));
            }
            start = Lines(boot);
            Host.Run(8.5f, false);
            Assert.Equal(1, Lines(boot) - start);          // x0.25: a line every 8 s
        }
    }

    /// Collects the replay events PlayBackManager sends.
    sealed class Recorder : ICommand
    {
        /// <summary>
        /// Messages in arrival order; the test clears the list between phases.
        /// </summary>
        public readonly List<Message> Got = new List<Message>();
        public void Execute(Message message) { Got.Add(message); }
    }

    [Fact]
    public void RecordLinesAreIndexedByRoundAndSplitIntoFields()
    {
        using (Boot boot = new Boot())
        {
            string file = Path.Combine(Application.persistentDataPath, "grammar.txt");
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, string.Join("\n",
                "1#358012|1|2|1|0|110|10001|A|http://f/1.jpg|10002|B||10003|C||333|1",
                "6#0|42",
                "1#358012|1|2|1|0|110|10001|A||10002|B||10003|C||333|1",
                "7#2|1|44|0|2|0|31|0|0|255|255,255|0,0,0,0,0,0,0,0|255,255,255,255,255,255,255,255|0,0,0,0,0,0,0,0",
                "1#358012|2|2|1|0|110|10001|A||10002|B||10003|C||333|1",
                "13#2|2|128|17|27|3|4|9,9|16,1,0,0,0,0,0,0|2,0,255,255,255,255,255,255|1,2,0,0,0,0,0,0|2,1,1,1,0",
                ""));
            // The path is set before the component is added and frames run, so this file is the
            // one read.
            PlayBackManager.path = file;
            GameObject go = new GameObject("PlayBack");
            go.AddComponent<MessageEvent>();
            Recorder recorder = new Recorder();
            // Registered before PlayBackManager is added so the round info sent after reading the
            // file is caught.
            MessageEvent.Instance.RegMultiCmd(recorder, new[] { "Play_Back_Event", "Play_Back_String_Event", "Play_Back_Round_Info" });
            PlayBackManager playBack = go.AddComponent<PlayBackManager>();
            Host.Run(0.5f, false);

            // rounds: the first line of each round number (a repeated header does not move it)
            Assert.Equal(2, playBack.HaveRealRound);
            Assert.Equal(0, playBack.RoundInfo[1]);
            Assert.Equal(4, playBack.RoundInfo[2]);
            List<int> info = (List<int>)recorder.Got.First(m => m.Name == "Play_Back_Round_Info").Body;
            Assert.Equal(new[] { 358012, 1, 2 }, info);

            recorder.Got.Clear();
            playBack.PlayRound(2);
            // Playing from round 2's header for 2.5 s of frames is long enough for both of its
            // lines to be sent.
            playBack.isStart(true, 0.5f);
            Host.Run(2.5f, false);
            playBack.isStart(false, 0.5f);
            // A header goes out as Play_Back_String_Event with its type 1 and the text after #
            // split on |: 17 fields, the empty one at index 8 kept as one empty string.
            ArrayList header = (ArrayList)recorder.Got.First(m => m.Name == "Play_Back_String_Event").Body;
            List<string[]> strings = (List<string[]>)header[1];
            Assert.Equal(1, header[0]);
            Assert.Equal(17, strings.Count);
            Assert.Equal(new[] { "" }, strings[8]);
            ArrayList hu = (ArrayList)recorder.Got.First(m => m.Name == "Play_Back_Event").Body;
            // Other lines go out as Play_Back_Event with each | field split again on commas into
            // ints: the 13 line gives 12 fields, field 7 being 9,9 and field 11 being 2,1,1,1,0.
            List<int[]> ints = (List<int[]>)hu[1];
            Assert.Equal(13, hu[0]);
            Assert.Equal(12, ints.Count);                  // with the optional hand-hua field
            Assert.Equal(new[] { 9, 9 }, ints[7]);
            Assert.Equal(new[] { 2, 1, 1, 1, 0 }, ints[11]);

            recorder.Got.Clear();
            playBack.PlayRound(1);
            playBack.isStart(true, 0.5f);
            Host.Run(3.5f, false);
            playBack.isStart(false, 0.5f);
            // Round 1 plays its header, the 6 line, the repeated header and the 7 line in 3.5 s;
            // the first Play_Back_Event of type 7 is picked out.
            List<int[]> seaBottom = recorder.Got.Where(m => m.Name == "Play_Back_Event").Select(m => (ArrayList)m.Body)
                .Where(b => (int)b[0] == 7).Select(b => (List<int[]>)b[1]).First();
            // The 7 line splits into 14 fields, field 2 holding the single value 44.
            Assert.Equal(14, seaBottom.Count);             // without it
            Assert.Equal(new[] { 44 }, seaBottom[2]);
        }
    }
}
