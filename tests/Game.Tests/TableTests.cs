/*
 * Plays the Game scene through its UI against the GameServer that Boot runs, with the other seats
 * filled by StandIn players. CreateRoom and Ready go through the lobby, and ArrangeDeal hooks the
 * server log so Give can rearrange a deal before it is sent. DrawNext fixes the next draw, while
 * ToMyTurn and Passing poll with Boot.Until and close any operate panel on the way. Server objects
 * are mostly touched under Boot.Server.StateLock. Ready sets StandInDelay to zero and Close
 * restores it, so each test closes its room in a finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// The game table (scene Game, issue 6 jobs 1-14): the table start, seats, ready, the deal, cang, playing by
/// dragging a card, draws, claims, hu, the hand check, restore on reconnect, chat, player info, dismiss and leave.
/// Hands are dealt by the server stand-in; a test that needs a particular hand arranges the stand-in's deal (the
/// cards are swapped between seats and the wall, so the deck stays whole) or its wall before the client sees them.
public class TableTests
{
    /// <summary>
    /// Runs the lobby's command strings (click, press, release, type, focus) against the current
    /// scene.
    /// </summary>
    internal static void Do(params string[] commands)
    {
        LobbyTests.Do(commands);
    }

    internal static bool AtTable()
    {
        // True once the Game scene is loaded and its table object exists.
        return Host.LoadedScene == "Game" && GameObject.Find("GameTable") != null;
    }

    internal static Room RoomOf(string user)
    {
        // Looks the user up by name, then under the server lock finds an open room with a seat for
        // that id; returns null when there is none.
        uint id = Boot.Server.Accounts.ByName(user).UserId;
        lock (Boot.Server.StateLock)
        {
            return Boot.Server.AllRooms().FirstOrDefault(r => !r.Closed && r.SeatOf(id) != null);
        }
    }

    /// Logs in as the user and creates a room of the kind (3A, 5A, SBG) from the create panel; returns the room.
    static Room CreateRoom(Boot boot, string user, string kind = "3A")
    {
        LobbyTests.LogIn(boot, user);
        // Waits for the lobby's CheckJoinRoom log line before clicking, so the create panel is not
        // opened before that check.
        Assert.True(Boot.Until(() => boot.Logged("CheckJoinRoom")));
        // Opens the create panel, ticks the checkbox for the kind (for example
        // SBGCheckbox/Checkbox) and creates the room.
        Do("click iconBtnCow", "click m_goCreateGame", "click " + kind + "Checkbox/Checkbox", "click btnCreate");
        Assert.True(Boot.Until(AtTable));
        // The ready button appearing marks the table as set up for this room.
        Assert.True(Boot.Until(() => GameObject.Find("m_BtnReady") != null));
        return RoomOf(user);
    }

    /// The next deal of the room is passed to arrange before anything of it is sent (the deal's log line).
    static void ArrangeDeal(Room room, Action<Hand> arrange)
    {
        // The previous log callback is kept and still called, so every server log line still
        // reaches it after the hook.
        Action<string> log = Boot.Server.Options.Log;
        Boot.Server.Options.Log = line =>
        {
            // Only this room's deal line triggers the rearrangement, and it runs before the line
            // is passed on.
            if (line.Contains("room " + room.Number) && line.Contains(": deal ("))
            {
                arrange(room.Hand);
            }
            log(line);
        };
    }

    /// Swaps cards of the value into the seat from the other seats and the wall until it holds count of them
    /// (giving up cards it holds one of, so what an earlier call gave stays).
    static void Give(Hand hand, int chair, byte value, int count)
    {
        // mine is the server's own list of the seat's cards, so each swap changes the hand in
        // place.
        List<byte> mine = hand[chair].Cards;
        // Other seats are scanned first and the wall last, and scanning stops once the seat holds
        // count copies.
        foreach (List<byte> other in hand.Seats.Where(s => s.Chair != chair).Select(s => s.Cards).Concat(new[] { hand.Wall }))
        {
            for (int i = 0; i < other.Count && mine.Count(c => c == value) < count; i++)
            {
                // j is a card the seat holds exactly once and that is not the value, given away
                // for each copy found. For example, holding one 0x23 with count 4, three copies
                // are found elsewhere and three single cards leave.
                int j = mine.FindIndex(c => c != value && mine.Count(m => m == c) < 2);
                if (other[i] == value)
                {
                    other[i] = mine[j];
                    mine[j] = value;
                }
            }
        }
        // If the seat holds more than count, copies go to the wall in exchange for wall cards the
        // seat holds fewer than two of. With count 0, every copy leaves.
        while (mine.Count(c => c == value) > count)
        {
            int w = hand.Wall.FindIndex(c => c != value && mine.Count(m => m == c) < 2);
            int j = mine.IndexOf(value);
            mine[j] = hand.Wall[w];
            hand.Wall[w] = value;
        }
        // the rest of them wait in a stand-in's hand, not in the wall (no refill or draw brings them)
        List<byte> standIn = hand.Seats.First(s => s.StandIn).Cards;
        // Each copy still in the wall is exchanged with a non-matching card from the first StandIn
        // seat.
        for (int w = 0; w < hand.Wall.Count; w++)
        {
            if (hand.Wall[w] == value)
            {
                int j = standIn.FindIndex(c => c != value);
                hand.Wall[w] = standIn[j];
                standIn[j] = value;
            }
        }
    }

    /// Makes a card of the value the next one drawn from the wall (swapped with one from the wall or a stand-in).
    static void DrawNext(Room room, byte value)
    {
        lock (Boot.Server.StateLock)
        {
            // The value is swapped into the wall's last slot, the card drawn next.
            List<byte> wall = room.Hand.Wall;
            // Looks in the wall first, then in each StandIn seat; First throws if none of them
            // holds the value.
            List<byte> from = new[] { wall }.Concat(room.Hand.Seats.Where(s => s.StandIn).Select(s => s.Cards)).First(l => l.Contains(value));
            int i = from.IndexOf(value);
            from[i] = wall[wall.Count - 1];
            wall[wall.Count - 1] = value;
        }
    }

    /// <summary>
    /// Read once when the class loads, before any test changes the option, so Close can restore it.
    /// </summary>
    static readonly TimeSpan s_StandInDelay = Boot.Server.Options.StandInDelay;

    /// Closes the room (if any) and gives the stand-in's players their usual pace back.
    internal static void Close(Room room)
    {
        // Restored even when room is null, because Ready changes the delay before a room exists.
        Boot.Server.Options.StandInDelay = s_StandInDelay;
        if (room != null)
        {
            Boot.Server.CloseRoom((int)room.Number, "");
        }
    }

    /// Waits for my turn to discard, letting go (过) whatever is offered on the way.
    internal static bool ToMyTurn()
    {
        return Passing(MyTurn);
    }

    /// Waits for the condition, letting go (过) whatever is offered on the way.
    internal static bool Passing(Func<bool> condition)
    {
        return Boot.Until(() =>
        {
            // Each poll closes at most one panel: the operate panel first, then the hu panel.
            if (GameObject.Find("OperatePanel/Warp/Grid/BtnClose") != null) Host.Click("OperatePanel/Warp/Grid/BtnClose");
            else if (GameObject.Find("HuOperatePanel/UI_BtnClose") != null) Host.Click("HuOperatePanel/UI_BtnClose");
            return condition();
        });
    }

    /// The server no longer has the player's room connection.
    static bool RoomSocketClosed(Room room)
    {
        lock (Boot.Server.StateLock)
        {
            // Asks the server whether my seat is still marked online; the connection counts as
            // closed once it is not.
            return !room.SeatOf(DataManager.Instance.UserData.userID).IsOnline;
        }
    }

    internal static IEnumerable<Card> HandCards()
    {
        // CardGroup_1 to CardGroup_10 are the hand's columns, and every Card under them is
        // returned.
        return Enumerable.Range(1, 10).SelectMany(i => GameObject.Find("CardGroup_" + i).GetComponentsInChildren<Card>());
    }

    internal static bool MyTurn()
    {
        GameData data = DataManager.Instance.GameData;
        return Game.Instance.CurrentActionUser == data.meChairID && data.GameStatus == GameData.GAMESTATUS_PLAY
            && GameObject.Find("OperatePanel") == null && GameObject.Find("HuOperatePanel") == null && Boot.Text("ui_Tooltip") == "请出牌";
    }

    /// The path of a hand card of the value: "CardGroup_n/Card(Clone)" names the first card of column n, so the
    /// cards before it are dragged to another column first.
    static string PathOf(byte value)
    {
        Card card = HandCards().First(c => c.Value == value);
        string column = card.transform.parent.name;
        // Cards are parked in CardGroup_10, or in CardGroup_1 when the wanted card is itself in
        // CardGroup_10.
        string other = column == "CardGroup_10" ? "CardGroup_1" : "CardGroup_10";
        while (card.transform.parent.GetChild(0) != card.transform)
        {
            // Each press and release moves the column's first card away until the wanted card is
            // first.
            Do("press " + column + "/Card(Clone)", "release " + other);
        }
        return column + "/Card(Clone)";
    }

    /// Plays a card by dragging it onto the table; the first card of a column whose value may be discarded.
    internal static byte PlayAnyCard(Room room, byte except = 0)
    {
        for (int i = 1; i <= 10; i++)
        {
            Transform column = GameObject.Find("CardGroup_" + i).transform;
            // Skips empty columns, the except value, and any value the server's copy of my hand
            // may not discard.
            if (column.childCount == 0) continue;
            byte value = column.GetChild(0).GetComponent<Card>().Value;
            if (value == except) continue;
            lock (Boot.Server.StateLock)
            {
                if (!room.Hand[DataManager.Instance.GameData.meChairID].MayDiscard(value)) continue;
            }
            int count = HandCards().Count();
            // Dragging a column's first card onto GameTable plays it; waiting for one card fewer
            // confirms the client took it.
            Do("press CardGroup_" + i + "/Card(Clone)", "release GameTable");
            Assert.True(Boot.Until(() => HandCards().Count() == count - 1));
            return value;
        }
        // Reached only when no column has a playable first card.
        throw new InvalidOperationException("no card to play");
    }

    static Room Ready(Boot boot, string user, string kind = "3A", Action<Hand> arrange = null)
    {
        // A zero delay lets the StandIn seats act at once, so tests do not wait on them.
        Boot.Server.Options.StandInDelay = TimeSpan.Zero;
        Room room = CreateRoom(boot, user, kind);
        // Hooked before the ready click, whose deal is the one that gets arranged.
        if (arrange != null) ArrangeDeal(room, arrange);
        Do("click m_BtnReady");
        // At least 25 hand cards means the deal has reached the client.
        Assert.True(Boot.Until(() => HandCards().Count() >= 25));
        return room;
    }

    // ---- jobs 1, 2, 3, 4: table start, seats, ready, deal ----

    [Fact]
    public void TableStartShowsRoundRoomNumberAndGameLogo()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = CreateRoom(boot, "test01");
                // Creating the room logs a 401/1 line of 67 bytes.
                Assert.True(boot.Logged("<- 401/1 (67 bytes)"));
                Assert.True(Boot.Until(() => Boot.Text("m_LbRoomID") == room.Number.ToString()));
                // Before ready, the round label reads 0 out of the room's rounds.
                Assert.True(Boot.Until(() => Boot.Text("m_LbRound") == "0/" + room.Rules.Rounds));
                Assert.Equal("table_logo_3a", GameObject.Find("ui_TableLogo").GetComponent<UISprite>().spriteName);
                Assert.Equal("三精", PlayerPrefs.GetString("GameName"));
                Assert.Equal("胡计分", Boot.Text("ui_ScoreKind"));
                // The room number is also kept in BaoFangManager.
                Assert.Equal(room.Number, (uint)BaoFangManager.m_RoomID);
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
    public void ReadySeatsStandInsAndDealsTheHandIntoColumns(string kind)
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = Ready(boot, "test02", kind);
                // Ready logs 401/2, after which the ready button and the table buttons are gone.
                Assert.True(boot.Logged("<- 401/2"));
                Assert.Null(GameObject.Find("m_BtnReady"));
                Assert.Null(GameObject.Find("m_TableBtnGroup"));
                Assert.Equal(DataManager.Instance.UserData.dtp_user_accounts, Boot.Text("Player0/m_Wrap/m_Nickname"));
                Assert.NotNull(GameObject.Find("Player0/m_Wrap/m_RoomMaster"));
                // The other seats fill in later, so their names are awaited; both carry the same
                // fixed prefix.
                Assert.True(Boot.Until(() => Boot.Text("Player1/m_Wrap/m_Nickname").StartsWith("机器人")));
                Assert.StartsWith("机器人", Boot.Text("Player2/m_Wrap/m_Nickname"));
                Assert.NotNull(GameObject.Find("Player0/m_Wrap/m_BankUser"));
                // Player0 is the banker here and holds 26 cards, every one placed in a column.
                Assert.Equal(26, HandCards().Count());
                Assert.True(HandCards().All(c => c.transform.parent.GetComponent<CardGroupView>() != null));
                // The remaining-cards label matches the server's wall count.
                Assert.True(Boot.Until(() => Boot.Text("ui_CardCount") == "剩余牌:" + room.Hand.Wall.Count));
                // Which prompt shows depends on the deal: playing, cang, or waiting for another
                // seat's cang.
                Assert.Contains(Boot.Text("ui_Tooltip"), new[] { "请出牌", "请藏牌", "等待其他玩家藏牌" });
                Assert.Equal("1/" + room.Rules.Rounds, Boot.Text("m_LbRound"));
            }
            finally
            {
                Close(room);
            }
        }
    }

    [Theory]
    [InlineData("5A", 2u, "赶踏胡")]
    [InlineData("SBG", 1u, "不漂")]
    public void RulesLabelShowsGanTaHuOnlyInA5ARoomWhoseCreatorTickedIt(string kind, uint ganTa, string label)
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = CreateRoom(boot, "test01", kind);
                lock (Boot.Server.StateLock)
                {
                    room.Rules.GanTa = ganTa;
                }
                Do("click m_BtnReady");
                // 5A with GanTa set to 2 shows its label, SBG with 1 shows a different one, and
                // only 5A saves the GanTa pref.
                Assert.True(Boot.Until(() => HandCards().Count() >= 25 && Boot.Text("ui_Piao") == label));
                Assert.Equal(kind == "5A" ? "赶踏胡" : "", PlayerPrefs.GetString("GanTa"));
            }
            finally
            {
                Close(room);
            }
        }
    }

    // ---- job 5: cang ----

    [Fact]
    public void CangPhaseOffersSiCangSendsTheChoiceAndGroupsTheCards()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                // Seat 0 is given four 0x23 (index 12), so the cang phase offers a si-cang. The
                // button is named Operate_<code>_<card>, where 16 is the code 0x10 and 35 is 0x23.
                room = Ready(boot, "test03", "3A", hand => Give(hand, 0, 0x23, 4));
                Assert.True(Boot.Until(() => GameObject.Find("OperatePanel") != null && GameObject.Find("Operate_16_35") != null));
                Assert.Equal("请藏牌", Boot.Text("ui_Tooltip"));
                Do("click Operate_16_35");
                // The choice goes out as a 2-byte 400/2 packet.
                Assert.True(Boot.Until(() => boot.Logged("<- 400/2 (2 bytes)")));
                Assert.True(Boot.Until(() => DataManager.Instance.GameData.SiCangIndex.Contains(12)));
                // After the cang, exactly one column holds index 12 cards, and my cang count shows
                // 1.
                Assert.Single(Enumerable.Range(1, 10), i => GameObject.Find("CardGroup_" + i).GetComponent<CardGroupView>().GetCardCount(12) > 0);
                Assert.True(Boot.Until(() => Boot.Text("Player0/m_Wrap/CangInfo/m_CangNumber") == "1"));
                Assert.True(ToMyTurn());
            }
            finally
            {
                Close(room);
            }
        }
    }

    [Fact]
    public void ALaiziUsedInASiCangIsNotOfferedAgainForAWuCang()
    {
        using (Boot boot = new Boot())
        {
            // SBG: three 七 and one laizi; the si-cang 七 uses the laizi up
            Room room = null;
            try
            {
                // SBG with three 0x07, no 0x17 and one laizi, so index 6 reaches four only with
                // the laizi.
                room = Ready(boot, "test02", "SBG", hand =>
                {
                    Give(hand, 0, 0x07, 3);
                    Give(hand, 0, 0x17, 0);
                    Give(hand, 0, 0x31, 1);
                });
                Assert.True(Boot.Until(() => GameObject.Find("Operate_16_7") != null));
                Do("click Operate_16_7");
                // The server logs the si-cang together with its laizi count.
                Assert.True(Boot.Until(() => boot.Logged("si-cang 七 with 1 laizi")));
                lock (Boot.Server.StateLock)
                {
                    HandSeat me = room.Hand[0];
                    // a wu-cang still offered to me can only be of five of a card held
                    Assert.True(room.Hand.Wait != HandWait.Cang || room.Hand.ActionUser != 0 || (room.Hand.ActionMask & HuaCards.WIK_WU_CANG) == 0
                        || Enumerable.Range(0, 22).Any(i => me.CountOf((byte)i) == 5));
                }
            }
            finally
            {
                Close(room);
            }
        }
    }

    // ---- job 6: play by dragging; moving and selecting cards ----

    [Fact]
    public void DraggingACardOntoTheTablePlaysItOnlyInTurnAndNotACangCard()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = Ready(boot, "test01", "3A", hand => Give(hand, 0, 0x23, 4));
                // The same four 0x23 as in the cang test; after the si-cang it becomes my turn.
                Assert.True(Boot.Until(() => GameObject.Find("Operate_16_35") != null));
                Do("click Operate_16_35");
                Assert.True(ToMyTurn());

                // PathOf makes a 0x23 the first card of its column. The drop is refused with a
                // tip, and no 400/1 line, the line a discard produces, is logged.
                Do("press " + PathOf(0x23), "release GameTable");
                Assert.True(Boot.Until(() => Boot.Text("ui_Tooltip") == "藏过的牌不能打出"));
                Assert.False(boot.Logged("<- 400/1 "));

                // let go over nothing after a short move: the card goes back to its place
                Card held = HandCards().First(c => c.Value != 0x23);
                // A 100-unit move released over nothing puts the card back exactly where it was.
                Vector3 place = held.transform.localPosition;
                held.StartDragging();
                held.transform.localPosition += new Vector3(0, 100, 0);
                held.StopDragging(null);
                Assert.Equal(place, held.transform.localPosition);
                Assert.False(boot.Logged("<- 400/1 "));

                // the next seat takes its time: after my discard it is not my turn
                Boot.Server.Options.StandInDelay = TimeSpan.FromSeconds(5);
                int before = HandCards().Count();
                // PlayAnyCard skips the cang'd 0x23. The discard goes out as a 1-byte 400/1 and
                // appears in my discard area with the played value.
                byte played = PlayAnyCard(room);
                Assert.True(Boot.Until(() => boot.Logged("<- 400/1 (1 bytes)")));
                Assert.True(Boot.Until(() => GameObject.Find("OutCardArea0/OutCard(Clone)") != null));
                Assert.Equal(played, GameObject.Find("OutCardArea0/OutCard(Clone)").GetComponent<OutCard>().Card.Value);
                Assert.Equal(before - 1, HandCards().Count());

                // With the next seat delayed 5 seconds, a drag within 0.3 seconds is out of turn
                // and adds no 400/1 line.
                int sent = boot.Log.Count(l => l.Contains("<- 400/1 "));
                Do("press CardGroup_1/Card(Clone)", "release GameTable");
                Host.Run(0.3f, false);
                Assert.Equal(sent, boot.Log.Count(l => l.Contains("<- 400/1 ")));
            }
            finally
            {
                Close(room);
            }
        }
    }

    [Fact]
    public void CardsMoveBetweenColumnsAndASelectedCardSpreadsItsColumn()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = Ready(boot, "test02");
                CardGroupView[] columns = Enumerable.Range(1, 10).Select(i => GameObject.Find("CardGroup_" + i).GetComponent<CardGroupView>()).ToArray();
                // Moves a card from a column of three or more to an empty one. The moved card sits
                // at y -200 in its new column, and nothing is discarded.
                CardGroupView from = columns.First(c => c.GetCardCount() >= 3);
                CardGroupView to = columns.First(c => c.GetCardCount() == 0);
                int count = from.GetCardCount();
                Do("press " + from.name + "/Card(Clone)", "release " + to.name);
                Assert.True(Boot.Until(() => from.GetCardCount() == count - 1));
                Assert.Equal(1, to.GetCardCount());
                Assert.Equal(-200f, GameObject.Find(to.name + "/Card(Clone)").transform.localPosition.y);
                Assert.False(boot.Logged("<- 400/1 "));

                Transform column = from.transform;
                // Clicking selects the column's first card. The gap between its two lowest cards
                // then grows to 140.
                Do("click " + from.name + "/Card(Clone)");
                Func<float> step = () =>
                {
                    float[] ys = column.Cast<Transform>().Select(t => t.localPosition.y).OrderBy(y => y).ToArray();
                    return ys[1] - ys[0];
                };
                Assert.True(Boot.Until(() => step() == 140f));
            }
            finally
            {
                Close(room);
            }
        }
    }

    // ---- jobs 7, 8: draw, claim a discard ----

    [Fact]
    public void DrawGoesToColumnNineAndADuiOnADiscardLaysTheWeave()
    {
        using (Boot boot = new Boot())
        {
            // I hold two 大 (0x24); the first seat after me draws (and so discards) the third
            Room room = null;
            try
            {
                // Seat 0 gets two 0x24 (index 13). DrawNext then puts the third copy on the wall's
                // draw slot, so the next seat draws it after my discard.
                room = Ready(boot, "test03", "3A", hand => Give(hand, 0, 0x24, 2));
                Assert.True(ToMyTurn());
                DrawNext(room, 0x24);
                // 0x24 is held back so both copies remain for the claim.
                PlayAnyCard(room, 0x24);
                Assert.True(Boot.Until(() => GameObject.Find("Operate_1_36") != null));
                Assert.Equal("请操作", Boot.Text("ui_Tooltip"));
                // Operate_1_36 is code 1 on 0x24 (36), and the claim goes out as a 2-byte 400/3.
                Do("click Operate_1_36");
                Assert.True(Boot.Until(() => boot.Logged("<- 400/3 (2 bytes)")));
                Assert.True(Boot.Until(() => GameObject.Find("OperateArea0/OperateAreaCards(Clone)") != null));
                OperateAreaCardsView weave = GameObject.Find("OperateArea0/OperateAreaCards(Clone)").GetComponent<OperateAreaCardsView>();
                Assert.Equal(GameData.WIK_PENG, weave.Kind);
                Assert.Equal(0x24, weave.Value);
                // Both held 0x24 went into the weave, and it is the only weave in my operate area.
                Assert.Equal(0, HandCards().Count(c => c.Value == 0x24));
                Assert.Equal(1, GameTableView.FindUserOperateCardCount(0));

                // after my discard the others draw and discard; then I draw into column 9
                Assert.True(ToMyTurn());
                // My next draw is placed in CardGroup_9, so its child count grows by one.
                int nine = GameObject.Find("CardGroup_9").transform.childCount;
                PlayAnyCard(room);
                Assert.True(Passing(() => GameObject.Find("CardGroup_9").transform.childCount == nine + 1));
            }
            finally
            {
                Close(room);
            }
        }
    }

    // ---- job 9: hu ----

    [Fact]
    public void LastDrawOffersHuWithPointsAndOkSendsHu()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = Ready(boot, "test01");
                Assert.True(ToMyTurn());
                lock (Boot.Server.StateLock)
                {
                    // Only five wall cards remain, so the hand runs out within a few draws after
                    // my discard.
                    room.Hand.Wall.RemoveRange(5, room.Hand.Wall.Count - 5);
                }
                PlayAnyCard(room);
                Assert.True(Boot.Until(() =>
                {
                    // Ordinary operate offers are passed while waiting, but the hu panel is left
                    // up.
                    if (GameObject.Find("OperatePanel/Warp/Grid/BtnClose") != null) Host.Click("OperatePanel/Warp/Grid/BtnClose");
                    return GameObject.Find("HuOperatePanel") != null;
                }));
                // The server's action mask has the 0x80 bit set while the hu panel shows, and the
                // panel lists a hu count and at least one item.
                Assert.Equal(0x80, room.Hand.ActionMask & 0x80);
                Assert.Equal("请操作", Boot.Text("ui_Tooltip"));
                Assert.NotEqual("", Boot.Text("UI_HuNum"));
                Assert.True(GameObject.Find("HuOperatePanel/UI_Grid").transform.childCount > 0);
                Do("click UI_BtnOK");
                // OK ends the hand: the claim is logged as 400/3, and seat 0 is the winner.
                Assert.True(Boot.Until(() => !room.Hand.IsOn));
                Assert.True(boot.Logged("<- 400/3 (2 bytes)"));
                Assert.Equal(0, room.Hand.Winner);
            }
            finally
            {
                Close(room);
            }
        }
    }

    [Fact]
    public void HuOnAStandInsDiscardEndsWithItsMakerAsProviderAndTheMainJingHeldMostOf()
    {
        using (Boot boot = new Boot())
        {
            // 五精: I hold three 九 (a jing only there); a wall of 3 at my discard: the next seat's discard is offered to me as hu
            Room room = null;
            try
            {
                // 5A with three 0x09 in seat 0. With three wall cards left at my discard, the next
                // seat's discard is offered to me as hu.
                room = Ready(boot, "test02", "5A", hand => Give(hand, 0, 0x09, 3));
                Assert.True(ToMyTurn());
                lock (Boot.Server.StateLock)
                {
                    room.Hand.Wall.RemoveRange(3, room.Hand.Wall.Count - 3);
                }
                // 0x09 is held back so all three copies stay in my hand.
                PlayAnyCard(room, 0x09);
                Assert.True(Boot.Until(() => GameObject.Find("HuOperatePanel") != null));
                // When the hu panel shows, the server is waiting on a claim, not on a draw.
                Assert.Equal(HandWait.Claim, room.Hand.Wait);
                Assert.Null(GameObject.Find("HuOperatePanel/UI_NoGoldCard"));
                Do("click UI_BtnOK");
                Assert.True(Boot.Until(() => GameObject.Find("GameEndPanel") != null));
                Assert.Equal(0, room.Hand.Winner);
                // Seat 1 discarded the winning card, so it is the provider and its seat gets the
                // diaopao tag.
                Assert.Equal(1, room.Hand.Provider);
                Assert.Equal("diaopao", GameObject.Find("GameEndPanel/Seats/Seat1/WinTag").GetComponent<UISprite>().spriteName);
                Assert.Equal("主精", Boot.Text("GameEndPanel/Seats/Seat0/GoldCard/Tip"));
                // The main jing card shown is converted to its index for the checks below.
                byte gold = HuaCards.Index(GameObject.Find("GameEndPanel/Seats/Seat0/GoldCard/GoldCard").GetComponent<Card>().Value);
                lock (Boot.Server.StateLock)
                {
                    Func<int, int> held = i => room.Hand[0].CountOf((byte)i);
                    Assert.Contains((int)gold, new[] { 0, 2, 4, 6, 8 });
                    Assert.Equal(new[] { 0, 2, 4, 6, 8 }.Max(held), held(gold));
                    // The round totals are one Hu and no ZiMo for me, and one FangPao for seat 1.
                    Assert.Equal((1u, 0u, 1u), (room.Seats[0].Totals.Hu, room.Seats[0].Totals.ZiMo, room.Seats[1].Totals.FangPao));
                }
            }
            finally
            {
                Close(room);
            }
        }
    }

    // ---- job 10: hand check ----

    [Fact]
    public void HandCheckMismatchClosesTheSocket()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = Ready(boot, "test02");
                Assert.True(ToMyTurn());
                PlayAnyCard(room);
                // After my first discard the server sends a 400/105 hand check, and the connection
                // stays open.
                Assert.True(Boot.Until(() => boot.Logged("-> 400/105")));
                Assert.True(ToMyTurn());
                Assert.False(RoomSocketClosed(room));

                // Removing a card from the client's column makes only the client's hand differ
                // from the server's.
                Card lost = HandCards().Last();
                lost.transform.parent.GetComponent<CardGroupView>().RemoveCard(lost.gameObject, true, true);
                Host.Step();
                // The next discard brings a hand check that no longer matches, and the server
                // drops my room connection.
                PlayAnyCard(room);
                Assert.True(Boot.Until(() => RoomSocketClosed(room)));
            }
            finally
            {
                Close(room);
            }
        }
    }

    // ---- job 11: restore ----

    [Fact]
    public void RejoiningDuringPlayRedrawsHandAndDiscards()
    {
        // room is declared outside both Boots so the finally still closes it after the second
        // client.
        Room room = null;
        try
        {
            List<byte> hand;
            // The first client is disposed on its turn during play, while the server keeps the
            // hand.
            using (Boot boot = new Boot())
            {
                room = Ready(boot, "test03");
                Assert.True(ToMyTurn());
                PlayAnyCard(room);
                Assert.True(ToMyTurn());
            }
            lock (Boot.Server.StateLock)
            {
                // My hand is copied from the server after the first client is gone.
                hand = room.Hand[0].Cards.ToList();
            }
            using (Boot boot = new Boot())
            {
                LobbyTests.LogIn(boot, "test03");
                // Logging in again as test03 takes the client straight back to the table.
                Assert.True(Boot.Until(AtTable));
                Assert.True(Boot.Until(() => HandCards().Count() == hand.Count));
                // Sorted, the redrawn hand equals the server's, and my discard, the missing table
                // buttons and the play prompt are all restored.
                Assert.Equal(hand.OrderBy(c => c), HandCards().Select(c => c.Value).OrderBy(c => c));
                Assert.NotNull(GameObject.Find("OutCardArea0/OutCard(Clone)"));
                Assert.Null(GameObject.Find("m_TableBtnGroup"));
                Assert.Equal("请出牌", Boot.Text("ui_Tooltip"));
            }
        }
        finally
        {
            Close(room);
        }
    }

    // ---- jobs 12, 13: chat, focus, player info ----

    [Fact]
    public void ChatPhrasesEmotionsTextAndFocusReachTheTable()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = CreateRoom(boot, "test01");
                // Phrase 1 shows as a bubble over my seat and closes the chat panel.
                Do("click GameInfoPanel/m_BtnMenu", "click m_BtnChat", "click EasyChat1");
                Assert.True(Boot.Until(() => GameObject.Find("ChatBubble(Clone)") != null));
                Assert.Equal("大家好，很高兴见到各位", Boot.Text("UserLoc0/ChatBubble(Clone)/m_LbContent"));
                Assert.Null(GameObject.Find("GameChatPanel(Clone)"));

                Do("click m_BtnChat", "click BtnEmotion2");
                Assert.True(Boot.Until(() => GameObject.Find("UserLoc0/Emotion2(Clone)") != null));

                // Text typed and sent from the panel shows in a bubble.
                Do("click m_BtnChat", "type m_Input 一起来", "click m_BtnSend");
                Assert.True(Boot.Until(() => GameObject.Find("ChatBubble(Clone)/m_LbContent") != null
                    && Boot.Text("ChatBubble(Clone)/m_LbContent") == "一起来"));

                // Losing focus shows Player0's head object, and regaining focus hides it.
                Do("focus off");
                Assert.True(Boot.Until(() => GameObject.Find("Player0/m_Wrap/m_HeadObject") != null));
                Do("focus on");
                Assert.True(Boot.Until(() => GameObject.Find("Player0/m_Wrap/m_HeadObject") == null));
            }
            finally
            {
                Close(room);
            }
        }
    }

    [Fact]
    public void ClickingAHeadOpensThePlayersInfo()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = Ready(boot, "test02");
                Assert.True(Boot.Until(() => GameObject.Find("Player1/m_Wrap/m_HeadImg") != null));
                // Clicking seat 1's head opens its info panel under UserLoc1, showing the seat's
                // nickname and an ID starting ID:9.
                Do("click Player1/m_Wrap/m_HeadImg");
                Assert.True(Boot.Until(() => GameObject.Find("UserLoc1/UserInfoPanel(Clone)") != null));
                Assert.Equal(Boot.Text("Player1/m_Wrap/m_Nickname"), Boot.Text("UserInfoPanel(Clone)/m_LbName"));
                Assert.StartsWith("ID:9", Boot.Text("UserInfoPanel(Clone)/m_LbID"));
                // A click on the panel closes it after one Step.
                Do("click UserInfoPanel(Clone)");
                Host.Step();
                Assert.Null(GameObject.Find("UserInfoPanel(Clone)"));
            }
            finally
            {
                Close(room);
            }
        }
    }

    // ---- job 14: dismiss, leave, share, card face ----

    [Fact]
    public void OwnerDismissesFromTheSettingsPanel()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = CreateRoom(boot, "test03");
                // Opened from the table, the settings panel hides switch account and shows
                // dismiss.
                Do("click GameInfoPanel/m_BtnMenu", "click m_BtnSetting");
                Assert.Null(GameObject.Find("btn_ExchangeAccount"));
                Do("click btn_DisGame");
                // Dismiss sends 400/51, and the server closes the room.
                Assert.True(Boot.Until(() => boot.Logged("<- 400/51")));
                Assert.True(Boot.Until(() => room.Closed));
            }
            finally
            {
                Close(room);
            }
        }
    }

    [Fact]
    public void NonOwnerLeavesBeforeRoundOneAndReturnsToMain()
    {
        Room room = null;
        try
        {
            // The owner's client is disposed while the room stays open on the server.
            using (Boot owner = new Boot())
            {
                room = CreateRoom(owner, "member01");
            }
            using (Boot boot = new Boot())
            {
                LobbyTests.LogIn(boot, "member02");
                Assert.True(Boot.Until(() => boot.Logged("CheckJoinRoom")));
                // The join panel is cleared, then the room number is entered one digit button at a
                // time.
                Do("click iconBtnCow", "click m_goJoinGame", "click clear");
                foreach (char digit in room.Number.ToString())
                {
                    Do("click numberBtnGroup/" + digit);
                }
                Do("click joinBtn");
                Assert.True(Boot.Until(() => AtTable() && GameObject.Find("m_BtnDismiss") != null));
                // Before round one, a non-owner's dismiss button leaves the room. 202/104 is
                // logged, the client goes to Main and the server drops my seat.
                Do("click m_BtnDismiss");
                Assert.True(Boot.Until(() => boot.Logged("<- 202/104")));
                Assert.True(Boot.Until(() => Host.LoadedScene == "Main"));
                Assert.Null(room.SeatOf(Boot.Server.Accounts.ByName("member02").UserId));
            }
        }
        finally
        {
            Close(room);
        }
    }

    [Fact]
    public void ShareSendsTheRoomToWechatAndCardFaceSwitchSwapsTheAtlas()
    {
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = Ready(boot, "test01");
                // The LiuYeZi face switches hand cards to the SDR_S_Card atlas and the common face
                // switches them back to SDR_N_Card; one Step lets the cards redraw.
                Do("click GameInfoPanel/m_BtnMenu", "click m_BtnSetting", "click btn_LiuYeZiCard", "click btn_exit");
                Host.Step();
                Assert.True(HandCards().All(c => c.GetComponent<UISprite>().atlas.name == "SDR_S_Card"));
                Do("click m_BtnSetting", "click btn_CommonCard", "click btn_exit");
                Host.Step();
                Assert.True(HandCards().All(c => c.GetComponent<UISprite>().atlas.name == "SDR_N_Card"));
            }
            finally
            {
                Close(room);
            }
        }
        // A fresh Boot and a fresh room for the share check.
        using (Boot boot = new Boot())
        {
            Room room = null;
            try
            {
                room = CreateRoom(boot, "test02");
                Assert.True(Boot.Until(() => Boot.Text("m_LbRoomID") == room.Number.ToString()));
                Do("click m_BtnShare");
                // Share logs a text with the room number, followed by the rules line with kind,
                // rounds and scoring.
                Assert.True(Boot.Until(() => boot.Logged("欢乐花牌 房号" + room.Number)));
                Assert.True(boot.Logged("三精,4局,胡计分"));
            }
            finally
            {
                Close(room);
            }
        }
    }
}
