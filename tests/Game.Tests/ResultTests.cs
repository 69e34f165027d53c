/*
 * Drives the game client against the in-process server to check what happens when a hand and then
 * a room end. Ready logs in, creates a room of the given kind, and can set its round count under
 * the server's state lock. It then readies and waits for the deal. EndHand trims the server's wall
 * so that my next discard leads to either a self-drawn hu or an empty wall, and then waits for the
 * result panel. The room facts check the round result, the continue button, the room totals,
 * leaving and sharing, and each one closes its room in a finally block. Two further facts feed
 * hand-made data straight into the totals panel and into the older result view's private
 * ArrangeView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static TableTests;

/// The end of a hand and of the room (issue 7): the round result (HuaPaiGameEndView on Prefabs/UI/Game/GameEndView),
/// the next round, the room totals (allGameEndManager on Prefabs/UI/Game/AllGameRoundEndPrefabs), leaving, sharing.
/// Hands are ended quickly by cutting the server stand-in's wall in-process: a wall of 5 gives me the hu on my last
/// draw (no discard before it leaves fewer than three, when hu on it is offered), an empty wall ends the hand in a draw.
public class ResultTests
{
    /// Logs in, creates a room of the kind with the given number of rounds (the stand-in's rule, set before the
    /// first deal so CMD_S_RoundData tells the client), readies and waits for the deal.
    static Room Ready(Boot boot, string user, string kind, int rounds = 0)
    {
        // This is set before logging in, so the option is already in force when the first deal of
        // the session happens.
        Boot.Server.Options.StandInDelay = TimeSpan.Zero;
        LobbyTests.LogIn(boot, user);
        // The CheckJoinRoom log line marks the point where the lobby is ready to create rooms;
        // clicking create any earlier would race it.
        Assert.True(Boot.Until(() => boot.Logged("CheckJoinRoom")));
        // The kind picks the checkbox, so kind "3A" clicks "3ACheckbox/Checkbox" and "SBG" clicks
        // "SBGCheckbox/Checkbox".
        Do("click iconBtnCow", "click m_goCreateGame", "click " + kind + "Checkbox/Checkbox", "click btnCreate");
        Assert.True(Boot.Until(() => Host.LoadedScene == "Game" && GameObject.Find("m_BtnReady") != null));
        Room room = RoomOf(user);
        // A count of 0 leaves the room's own rule alone. The round count is written before
        // readying so that the first deal already carries it.
        if (rounds > 0)
        {
            lock (Boot.Server.StateLock)
            {
                room.Rules.Rounds = (byte)rounds;
            }
        }
        Do("click m_BtnReady");
        // A hand of at least 25 cards is the sign that the deal has reached the client.
        Assert.True(Boot.Until(() => HandCards().Count() >= 25));
        return room;
    }

    /// Plays the hand to its end: a self-drawn hu (accepted on my last draw) or a draw (the wall emptied).
    static void EndHand(Room room, bool win)
    {
        // The cut only makes sense when my discard comes next, so EndHand requires my turn first.
        Assert.True(Passing(MyTurn));
        lock (Boot.Server.StateLock)
        {
            // With win true and a wall of 60, RemoveRange(5, 55) keeps the first five cards. With
            // win false, RemoveRange(0, 60) empties the wall. Both are done inside the lock that
            // guards the server's state.
            room.Hand.Wall.RemoveRange(win ? 5 : 0, room.Hand.Wall.Count - (win ? 5 : 0));
        }
        // My discard hands the turn on, and the cut wall then decides how the hand ends.
        PlayAnyCard(room);
        if (win)
        {
            Assert.True(Boot.Until(() =>
            {
                // Any other operation offered on the way is closed on every poll, so play keeps
                // moving until the hu panel appears.
                if (GameObject.Find("OperatePanel/Warp/Grid/BtnClose") != null) Host.Click("OperatePanel/Warp/Grid/BtnClose");
                return GameObject.Find("HuOperatePanel") != null;
            }));
            // UI_BtnOK accepts the hu.
            Do("click UI_BtnOK");
        }
        // Both endings must finish on GameEndPanel.
        Assert.True(Boot.Until(() => GameObject.Find("GameEndPanel") != null));
    }

    /// <summary>
    /// Builds the path to a seat's child on the result panel; for example, Seat(1, "Hu") gives
    /// "GameEndPanel/Seats/Seat1/Hu".
    /// </summary>
    static string Seat(int chair, string child)
    {
        return "GameEndPanel/Seats/Seat" + chair + "/" + child;
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so this also serves as a visibility check.
    /// </summary>
    static bool Active(string path)
    {
        return GameObject.Find(path) != null;
    }

    // ---- job 1: the round result ----

    [Theory]
    [InlineData("3A")]
    [InlineData("SBG")]
    public void SelfDrawnHuShowsTheWinnerHuCountPoAndHandInWeavesWithTheZimoSound(string kind)
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = Ready(boot, "test01", kind);
                EndHand(room, true);
                int me = DataManager.Instance.GameData.meChairID;
                // The server must have recorded my own chair as the winner.
                Assert.Equal(me, room.Hand.Winner);
                long hu;
                // The score is read under the lock, and the panel is then compared against that
                // copy.
                lock (Boot.Server.StateLock)
                {
                    hu = room.Hand.Scores[me];
                }
                string huText = Boot.Text(Seat(me, "Hu"));
                Assert.StartsWith("胡数:", huText);
                // Substring(3) drops the three-character "胡数:" prefix and leaves the number.
                long huCount = long.Parse(huText.Substring(3));
                // A hu count of 0 gives po 0. Otherwise po is 1 + (hu − 17) / 5 with integer
                // division, so 27 gives 1 + 2 = 3 and 21 gives 1 + 0 = 1.
                Assert.Equal("坡数:" + (huCount == 0 ? 0 : 1 + (huCount - 17) / 5), Boot.Text(Seat(me, "Po")));
                Assert.Equal("分数:" + hu, Boot.Text(Seat(me, "Score")));
                Assert.True(Active(Seat(me, "WinTag")));
                Assert.Equal(DataManager.Instance.UserData.dtp_user_accounts, Boot.Text(Seat(me, "UserName")));
                for (int c = 0; c < 3; c++)
                {
                    // Every chair except mine must show a name starting with 机器人, and no seat
                    // shows HuangZhuan after a win.
                    if (c != me) Assert.StartsWith("机器人", Boot.Text(Seat(c, "UserName")));
                    Assert.False(Active(Seat(c, "HuangZhuan")));
                    // every seat's hand is drawn in groups (HuWareaItem)
                    Assert.True(GameObject.Find(Seat(c, "Cards")).transform.childCount > 0);
                }
                // the winner's hand sorted into weaves: the groups follow the hu's CMD_HuCardItem (no open weaves
                // in this short hand): the ya-kou pair first, then one group per weave holding its centre card
                HuItem item;
                List<byte> held;
                lock (Boot.Server.StateLock)
                {
                    // HandReader.Read builds the expected layout from the server's own seat data,
                    // so it can be compared with what the client drew.
                    HandSeat w = room.Hand[me];
                    Assert.Empty(w.Weaves);
                    item = HandReader.Read(w.Cards, w.Weaves, w.SiCang, w.WuCang, w.LzReplace, room.Hand.FiveJing);
                    // ToList copies the held cards so that they can be checked after the lock is
                    // released.
                    held = w.Cards.ToList();
                }
                Transform grid = GameObject.Find(Seat(me, "Cards")).transform;
                // group(g) lists the card indexes of the active Card objects in child g of the
                // grid; inactive card objects are left out.
                Func<int, List<int>> group = g => grid.GetChild(g).GetComponentsInChildren<Card>()
                    .Where(c => c.gameObject.activeInHierarchy).Select(c => (int)HuaCards.Index(c.Value)).ToList();
                // There is one group per weave slot, plus the leading ya-kou group at child 0.
                Assert.Equal(item.WeaveKind.Length + 1, grid.childCount);
                Assert.Equal(item.YaKou.Select(i => (int)i), group(0));
                for (int i = 0; i < item.WeaveKind.Length; i++)
                {
                    List<int> cards = group(i + 1);
                    // A weave kind of 0 marks an unused slot, and its group must be empty.
                    if (item.WeaveKind[i] == 0)
                    {
                        Assert.Empty(cards);
                        continue;
                    }
                    Assert.Equal(3, cards.Count);
                    Assert.Contains((int)item.CenterCard[i], cards);
                    // Every card shown must match one of my held cards by index.
                    Assert.True(cards.All(c => held.Any(h => HuaCards.Index(h) == c)));
                }
                // The room line must show this room's number and round 1.
                Assert.StartsWith("房号：" + room.Number + " 局数：1 / ", Boot.Text("GameEndPanel/RoomInfo"));
                // The sound is logged asynchronously, so the log is polled until a play line
                // ending in /zimo appears.
                Assert.True(Boot.Until(() => boot.Log.ToArray().Any(l => l.StartsWith("[audio] play Table/") && l.EndsWith("/zimo"))));
            }
            finally
            {
                Close(room);
            }
        }
    }

    [Theory]
    [InlineData("3A")]
    [InlineData("SBG")]
    public void DrawShowsHuangZhuanForEverySeatWithTheHuangpaiSound(string kind)
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = Ready(boot, "test02", kind);
                EndHand(room, false);
                // After a draw, every seat shows HuangZhuan and a score of 0, with no WinTag and
                // no HuCard.
                for (int c = 0; c < 3; c++)
                {
                    Assert.True(Active(Seat(c, "HuangZhuan")));
                    Assert.Equal("分数:0", Boot.Text(Seat(c, "Score")));
                    Assert.False(Active(Seat(c, "WinTag")));
                    Assert.False(Active(Seat(c, "HuCard")));
                }
                // As with zimo, the huangpai sound is polled for in the log.
                Assert.True(Boot.Until(() => boot.Log.ToArray().Any(l => l.StartsWith("[audio] play Table/") && l.EndsWith("/huangpai"))));
            }
            finally
            {
                Close(room);
            }
        }
    }

    /// <summary>
    /// This is the name Unity gives the instantiated totals prefab, which is used as the root of
    /// every totals path.
    /// </summary>
    const string Totals = "AllGameRoundEndPrefabs(Clone)";

    /// The room's last round played to a draw, the round result showing.
    static Room LastRoundEnded(Boot boot, string user, bool win = false)
    {
        // The room always has one round, so the hand ended here is the room's last.
        Room room = Ready(boot, user, "3A", 1);
        EndHand(room, win);
        return room;
    }

    // ---- job 2: next round ----

    [Fact]
    public void StartOnTheResultReadiesClearsTheTableAndTheStandInDealsTheNextHand()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                // Two rounds are used so that the first result is not the last and its button
                // continues play.
                room = Ready(boot, "test03", "3A", 2);
                EndHand(room, false);
                Assert.Equal("继续游戏", Boot.Text("GameEndPanel/btn_Start/Label"));
                // The 401/2 lines are counted before the click, and the wait below needs a larger
                // count, so an earlier line cannot satisfy it.
                int readies = boot.Log.ToArray().Count(l => l.Contains("<- 401/2"));
                Do("click GameEndPanel/btn_Start");
                Assert.True(Boot.Until(() => boot.Log.ToArray().Count(l => l.Contains("<- 401/2")) > readies));
                Assert.Null(GameObject.Find("GameEndPanel"));
                // Round 2 must be under way with a full hand dealt, and the round label must read
                // 2/2.
                Assert.True(Boot.Until(() => room.CurrentRound == 2 && HandCards().Count() >= 25));
                Assert.Equal("2/2", Boot.Text("m_LbRound"));
                // Every CardGroupView must count exactly as many cards as it has children, which
                // shows nothing from the first hand was left behind.
                Assert.All(UnityEngine.Object.FindObjectsOfType<CardGroupView>(), g => Assert.Equal(g.transform.childCount, g.GetCardCount()));

                // the last round: the button reads 查看总成绩
                EndHand(room, false);
                // The second EndHand ends the last round, so the button now offers the totals.
                Assert.Equal("查看总成绩", Boot.Text("GameEndPanel/btn_Start/Label"));
            }
            finally
            {
                Close(room);
            }
        }
    }

    // ---- job 3: room totals ----

    [Fact]
    public void AfterTheLastRoundStartOpensTheTotalsWithCountsScoresAndTheBigWinner()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = LastRoundEnded(boot, "test01", true);
                Assert.Equal("查看总成绩", Boot.Text("GameEndPanel/btn_Start/Label"));
                Assert.True(Boot.Until(() => boot.Logged("<- 400/206") || boot.Logged("-> 400/206")));
                Do("click GameEndPanel/btn_Start");
                Assert.True(Boot.Until(() => GameObject.Find(Totals) != null));
                Assert.Null(GameObject.Find("GameEndPanel"));
                int me = DataManager.Instance.GameData.meChairID;
                string row = Totals + "/UI_Players/Player" + me + "/Wrap/";
                Assert.Equal(DataManager.Instance.UserData.dtp_user_accounts, Boot.Text(row + "Name"));
                // The UserID label shows the server's account id for test01.
                Assert.Equal(Boot.Server.Accounts.ByName("test01").UserId.ToString(), Boot.Text(row + "UserID"));
                Assert.Equal("1", Boot.Text(row + "UserGameInfo/ziMo/Count"));
                Assert.Equal("1", Boot.Text(row + "UserGameInfo/huTimes/Count"));
                // the winner's total is what the others lost
                int[] totals = Enumerable.Range(0, 3).Select(c => int.Parse(Boot.Text(Totals + "/UI_Players/Player" + c + "/Wrap/UserGameInfo/AllScore/Count"))).ToArray();
                Assert.True(totals[me] > 0);
                Assert.Equal(0, totals.Sum());
                Assert.NotNull(GameObject.Find(row + "WinTag"));
                for (int c = 0; c < 3; c++)
                {
                    if (c != me) Assert.StartsWith("机器人", Boot.Text(Totals + "/UI_Players/Player" + c + "/Wrap/Name"));
                    // Only my chair carries the big-winner tag, and every other chair's name
                    // starts with 机器人.
                    Assert.Equal(c == me, GameObject.Find(Totals + "/UI_Players/Player" + c + "/Wrap/WinTag") != null);
                }
                Assert.StartsWith("房号：" + room.Number + " ", Boot.Text(Totals + "/UI_RoomID"));
                Assert.Equal("1 局", Boot.Text(Totals + "/UI_GameRound"));
                Assert.StartsWith("三精", Boot.Text(Totals + "/UI_GameKind"));
                // The first ten characters of UI_Time must be today's date in yyyy-MM-dd form.
                Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), Boot.Text(Totals + "/UI_Time").Substring(0, 10));
            }
            finally
            {
                Close(room);
            }
        }
    }

    // ---- job 4: leave from the totals ----

    [Fact]
    public void ExitOnTheTotalsClosesTheRoomSocketReconnectsAndGoesToMain()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                // The room's single round ended in a draw, and Start then opens the totals.
                room = LastRoundEnded(boot, "test02");
                Do("click GameEndPanel/btn_Start");
                Assert.True(Boot.Until(() => GameObject.Find(Totals) != null));
                // Counts the server's connect lines for a login, so a fresh connect after leaving
                // can be detected.
                Func<int> logins = () => boot.Log.ToArray().Count(l => l.Contains("login #") && l.Contains("connected from"));
                int before = logins();
                Do("click " + Totals + "/btn_Exit");
                Assert.True(Boot.Until(() => Host.LoadedScene == "Main" && GameObject.Find("MainManager") != null));
                // The server must log that the client closed the room.
                Assert.True(Boot.Until(() => boot.Log.ToArray().Any(l => l.Contains("] room ") && l.Contains("closed by client"))));
                // Leaving resets the client's room state: isSBG becomes false and TablePlayers
                // becomes null.
                Assert.False(Global.isSBG);
                Assert.Null(DataManager.Instance.GameData.TablePlayers);
                Assert.True(Boot.Until(() => logins() > before));
                // the room is over: the lobby's offline check does not send the player back to it
                Assert.True(Boot.Until(() => boot.Logged("offline check") && boot.Log.ToArray().Last(l => l.Contains("offline check")).Contains("not in a room")));
                // One more second of running checks that nothing moves the client back to Game.
                Host.Run(1f, true);
                Assert.Equal("Main", Host.LoadedScene);
            }
            finally
            {
                Close(room);
            }
        }
    }

    // ---- job 5: share a screenshot ----

    [Fact]
    public void ShareFromTheResultAndFromTheTotalsWritesTheScreenshotAndSharesItToWechat()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = LastRoundEnded(boot, "test03");
                // Both share buttons are expected to write the same file under persistentDataPath.
                string shot = Path.Combine(Application.persistentDataPath, "Screenshot.png");
                Do("click GameEndPanel/btn_Share");
                Assert.True(File.Exists(shot));
                // 0x89 is the first byte of the PNG signature.
                Assert.Equal(0x89, File.ReadAllBytes(shot)[0]);
                // Exactly one share call is logged after the result panel's share.
                Assert.True(Boot.Until(() => boot.Log.ToArray().Count(l => l.Contains("SharePicture(Screenshot.png)")) == 1));

                Do("click GameEndPanel/btn_Start");
                Assert.True(Boot.Until(() => GameObject.Find(Totals) != null));
                // The file is deleted first, so its return proves the totals' invite button wrote
                // it again.
                File.Delete(shot);
                Do("click " + Totals + "/btn_Invite");
                Assert.True(File.Exists(shot));
                // The second share brings the count of share calls to exactly two.
                Assert.True(Boot.Until(() => boot.Log.ToArray().Count(l => l.Contains("SharePicture(Screenshot.png)")) == 2));
            }
            finally
            {
                Close(room);
            }
        }
    }

    // ---- the big winner (allGameEndManager.ShowDaYinJia) ----

    /// The totals panel filled from a CMD_S_AllGameRoundsEnd; returns the chairs with the big-winner tag.
    static int[] BigWinners(long[] score, uint[] hu, uint[] zimo, uint[] fangpao)
    {
        // Opens the totals panel on its own and steps one frame so its start-up runs before
        // SetInfo fills it.
        GameObject panel = UIManage.Instance.ShowPrefabs("Prefabs/UI/Game/AllGameRoundEndPrefabs", null);
        Host.Step();
        CmdBaofang.CMD_S_AllGameRoundsEnd cmd = new CmdBaofang.CMD_S_AllGameRoundsEnd
        {
            lGameScore = score, dwHuTimes = hu, dwZiMOCount = zimo, dwFangPaoCount = fangpao,
            dwPoCount = new uint[3], dwUserID = new uint[] { 1, 2, 3 }, szAccounts = new byte[96],
        };
        // SetInfo takes an ArrayList whose first item is the command.
        panel.GetComponent<allGameEndManager>().SetInfo(new ArrayList { cmd, 0, 0 });
        // The tagged chairs are found by the WinTag's activeSelf on the panel's own transform.
        int[] tagged = Enumerable.Range(0, 3).Where(c => panel.transform.Find("UI_Players/Player" + c + "/Wrap/WinTag").gameObject.activeSelf).ToArray();
        // Destroying the panel and stepping a frame means the next call starts with a fresh panel.
        UnityEngine.Object.Destroy(panel);
        Host.Step();
        return tagged;
    }

    [Fact]
    public void BigWinnerIsTheHighestScoreThenMoreHuThenMoreZimoThenMoreFangpaoThenTheFirst()
    {
        using (Boot boot = new Boot())
        {
            // The Login scene is loaded only to bring up the singletons that the panel needs.
            boot.Load("Login");
            Assert.True(Boot.Until(() => UIManage.Instance != null && MessageEvent.Instance != null && DownLoadManager.Instance != null));
            uint[] zero = { 0, 0, 0 };
            // Scores -5, 10 and -5 make chair 1 the only big winner.
            Assert.Equal(new[] { 1 }, BigWinners(new long[] { -5, 10, -5 }, zero, zero, zero));
            // a tie on the score: more hu wins, then more zimo, then more fangpao (as the code ranks them)
            Assert.Equal(new[] { 1 }, BigWinners(new long[] { 10, 10, -20 }, new uint[] { 1, 2, 0 }, zero, zero));
            // With score and hu tied, chair 0's 2 zimo beat chair 1's 1.
            Assert.Equal(new[] { 0 }, BigWinners(new long[] { 10, 10, -20 }, new uint[] { 2, 2, 0 }, new uint[] { 2, 1, 0 }, zero));
            // Chairs 0 and 2 tie on score, hu and zimo, and chair 2's one fangpao decides it.
            Assert.Equal(new[] { 2 }, BigWinners(new long[] { 10, -20, 10 }, new uint[] { 2, 0, 2 }, new uint[] { 1, 0, 1 }, new uint[] { 0, 0, 1 }));
            // all equal: the first of the tied chairs
            Assert.Equal(new[] { 0 }, BigWinners(new long[] { 10, 10, -20 }, new uint[] { 1, 1, 0 }, new uint[] { 1, 1, 0 }, zero));
            // nobody above zero: no big winner
            Assert.Empty(BigWinners(new long[] { 0, 0, 0 }, zero, zero, zero));
        }
    }

    // ---- job 6: the older round result (GameEndView, no caller in the tree): how it orders the players ----

    [Fact]
    public void OlderResultViewArrangesWinnerThenProviderThenTheRestAndMeFirstOnADraw()
    {
        using (Boot boot = new Boot())
        {
            boot.Load("Login");
            Assert.True(Boot.Until(() => MessageEvent.Instance != null));
            DataManager.Instance.GameData.meChairID = 2;
            GameEndView view = new GameObject("OlderGameEndView").AddComponent<GameEndView>();
            // ArrangeView is non-public, so it is reached by reflection. order(winner, provider)
            // returns the arranged chairs.
            System.Reflection.MethodInfo arrange = typeof(GameEndView).GetMethod("ArrangeView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Func<int, int, int[]> order = (winner, provider) => (int[])arrange.Invoke(view, new object[] { (ushort)winner, (ushort)provider });
            // Winner 1 with provider 1 (self-drawn) gives winner 1, then chairs 0 and 2.
            Assert.Equal(new[] { 1, 0, 2 }, order(1, 1));
            // Winner 2 with provider 0 gives the winner, then the provider, then the remaining
            // chair 1.
            Assert.Equal(new[] { 2, 0, 1 }, order(2, 0));
            // 0xFFFF for both gives my chair 2 first, then 0 and 1.
            Assert.Equal(new[] { 2, 0, 1 }, order(0xFFFF, 0xFFFF));
        }
    }
}
