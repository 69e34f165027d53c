/*
 * Checks GameLogic's card and weave tables and GameData's hand analysis directly. It then drives
 * the Game component through MessageEvent and SocketManage to see which discards it refuses and
 * what out-card packet it sends, and checks the byte offsets of the SBG command structs. xUnit
 * creates a new instance for every test, so the constructor resets the shared static state first:
 * Host, the event queue, Global.isSBG and the current GameLogic. Table-level tests post messages
 * and then call Drain, which waits for the static event queue to empty, so each assert sees only
 * messages that have been handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// The rules the game table rests on: card codes, weave expansion, cang and GanTa analysis,
/// the out-card refusals, and where the SBG packets carry the laizi fields.
public class RulesTests
{
    /// <summary>
    /// Reflection reaches MessageEvent's private static queue so that Drain can tell when every
    /// posted message has been handled. The queue is static, so it outlives each test's scene
    /// objects.
    /// </summary>
    static readonly Queue Events = (Queue)typeof(MessageEvent).GetField("m_EventQueue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    /// <summary>
    /// Read through Global on every use, so it always sees the GameLogicSDR that the constructor
    /// installed for the current test.
    /// </summary>
    static GameLogic L { get { return Global.CurrGameLogic; } }

    /// <summary>
    /// xUnit builds one instance per test, so this runs before each test and undoes what the
    /// previous test left in static state.
    /// </summary>
    public RulesTests()
    {
        // UNITY_PERSISTENT_DATA is pointed at a new temporary folder named after a fresh GUID in
        // its 32-digit form, so files one test writes are not seen by the next.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "huapai-tests-" + Guid.NewGuid().ToString("N")));
        Host.Reset();
        // Messages that an earlier test queued but never drained would otherwise be handled in
        // this one.
        Events.Clear();
        Global.isSBG = false;
        Global.CurrGameLogic = new GameLogicSDR();
        new GameObject("log").AddComponent<Log4netHelper>();
    }

    /// A hand as Game fills it: weaves reset, laizi unused, cards added.
    static GameData Hand(params byte[] cards)
    {
        // meChairID 0 matters in the GanTa test, where chair 0's weaves are the ones checked
        // against this hand.
        GameData data = new GameData { meChairID = 0, UserCards = new List<byte>(cards) };
        data.ResetWeaveCards();
        data.InitLZReplace();
        return data;
    }

    /// The cang offers as "index+laizi", sorted.
    static string Offers(List<byte[]> offers) => offers == null ? "" : string.Join(" ", offers.Select(o => o[0] + "+" + o[1]).OrderBy(s => s));

    /// <summary>
    /// GetWeave writes cards into the buffer passed by ref and returns how many it wrote, and only
    /// that many are kept. A five-card weave therefore gives five cards, while GanTa and hu give
    /// none. Slots it does not write stay 0, which the QiTa test relies on.
    /// </summary>
    static int[] Weave(int kind, byte index, int hua = 0)
    {
        // Five slots is the size of the largest weaves, SI_ZHAO and WU_CANG.
        int[] cards = new int[5];
        int count = L.GetWeave(kind, index, hua, ref cards);
        return cards.Take(count).ToArray();
    }

    [Fact]
    public void ValuesAndIndexesConvertAndLaiziIndex22ConvertsBackTo0x2DNot0x31()
    {
        // A number card maps to its value minus one (0x05 -> 4), and its hua copy maps to the same
        // index (0x15 -> 4). The 0x2_ cards continue from 10 (0x21 -> 10, 0x2C -> 21), and the
        // laizi 0x31 is index 22.
        Assert.Equal(new byte[] { 4, 4, 10, 21, 22 }, new byte[] { 0x05, 0x15, 0x21, 0x2C, 0x31 }.Select(L.SwitchValue2Index));
        // Going back, indexes 9, 10 and 21 land on 0x0A, 0x21 and 0x2C.
        Assert.Equal(new byte[] { 0x0A, 0x21, 0x2C }, new byte[] { 9, 10, 21 }.Select(L.SwitchIndex2Value));
        Assert.Equal(0x2D, L.SwitchIndex2Value(22)); // the laizi does not round-trip: 22 -> 0x2D, not 0x31
    }

    [Fact]
    public void HuaCardsAreTheColorOneCopiesOfNumbers()
    {
        // Only the 0x1_ range counts as hua; a number card, a 0x2_ card and the laizi do not.
        Assert.Equal(new[] { true, false, false, false }, new byte[] { 0x15, 0x05, 0x21, 0x31 }.Select(L.IsHuaCard));
        // Converting between a number and its hua copy changes only the 0x10 step: 0x05 <-> 0x15.
        Assert.Equal(0x15, L.Switch2HuaCard(0x05));
        Assert.Equal(0x05, L.SwitchHua2Card(0x15));
    }

    [Fact]
    public void SpriteNameIsHuaPrefixPlusTheIndexName()
    {
        // A hua card's name is its number card's name with a prefix, while the 0x21 card and the
        // laizi have names of their own.
        Assert.Equal(new[] { "Wu", "HuaWu", "Kong", "Laizi" }, new byte[] { 0x05, 0x15, 0x21, 0x31 }.Select(L.GetCardSpriteName));
    }

    [Fact]
    public void WeaveKindsGiveThreeFourOrFiveOfTheCenterWithHuaFirst()
    {
        // The hua argument says how many of the cards are hua copies, and those lead the array.
        // DUI gives three cards, SAN_ZHAO and SI_CANG give four, and SI_ZHAO and WU_CANG give
        // five, all of the center index's card.
        Assert.Equal(new[] { 0x05, 0x05, 0x05 }, Weave(GameLogic.WIK_DUI, 4));
        Assert.Equal(new[] { 0x15, 0x05, 0x05 }, Weave(GameLogic.WIK_DUI, 4, 1));
        Assert.Equal(new[] { 0x03, 0x03, 0x03, 0x03 }, Weave(GameLogic.WIK_SAN_ZHAO, 2));
        Assert.Equal(new[] { 0x13, 0x13, 0x03, 0x03 }, Weave(GameLogic.WIK_SI_CANG, 2, 2));
        Assert.Equal(new[] { 0x21, 0x21, 0x21, 0x21, 0x21 }, Weave(GameLogic.WIK_SI_ZHAO, 10));
        Assert.Equal(new[] { 0x17, 0x07, 0x07, 0x07, 0x07 }, Weave(GameLogic.WIK_WU_CANG, 6, 1));
    }

    [Fact]
    public void QiTaIsANumberRunOrOneOfTheSixPhrases()
    {
        // Indexes 0 and 7 start three-card number runs (1-2-3 and 8-9-0x0A). Each of the other six
        // indexes starts one fixed three-card phrase, some of which mix number cards with 0x2_
        // cards.
        int[][] want =
        {
            new[] { 0x01, 0x02, 0x03 }, new[] { 0x08, 0x09, 0x0A },                            // runs from index 0 and 7
            new[] { 0x21, 0x01, 0x22 }, new[] { 0x23, 0x24, 0x25 }, new[] { 0x07, 0x0A, 0x26 }, // 孔乙已 上大人 七十土
            new[] { 0x27, 0x03, 0x28 }, new[] { 0x29, 0x2A, 0x2B }, new[] { 0x08, 0x09, 0x2C }, // 化三千 可知礼 八九子
        };
        // The sequences are compared element by element, so each weave must match in order, with
        // no hua copies since hua defaults to 0.
        Assert.Equal(want, new byte[] { 0, 7, 10, 12, 15, 16, 18, 21 }.Select(i => Weave(GameLogic.WIK_QI_TA, i)));
    }

    [Fact]
    public void GanTaAndHuGiveNoCardsAndQiTaOffAPhraseLeavesCardsUntouched()
    {
        Assert.Empty(Weave(GameLogic.WIK_GAN_TA, 4));
        Assert.Empty(Weave(GameLogic.WIK_CHI_HU, 4));
        // Index 8 would need a run past 0x0A and index 11 starts no phrase, yet the count is still
        // 3, so those three slots keep the buffer's zeros.
        Assert.Equal(new[] { 0, 0, 0 }, Weave(GameLogic.WIK_QI_TA, 8));
        Assert.Equal(new[] { 0, 0, 0 }, Weave(GameLogic.WIK_QI_TA, 11));
    }

    [Fact]
    public void CangIsOfferedForFourOrFiveOfAnIndexNotYetDeclaredAsIt()
    {
        // Counted by index, 4 has four cards (two 0x05 and two 0x15), 1 has five 0x02, and 10 has
        // three 0x21. Indexes 4 and 1 both reach four, only 1 reaches five, and no offer uses a
        // laizi.
        GameData data = Hand(0x05, 0x05, 0x15, 0x15, 0x02, 0x02, 0x02, 0x02, 0x02, 0x21, 0x21, 0x21);
        Assert.Equal("1+0 4+0", Offers(data.AnalyzeSiCang()));
        Assert.Equal("1+0", Offers(data.AnalyzeWuCang()));
        data.SiCangIndex = new List<byte> { 1 };  // a declared si-cang may still become a wu-cang
        // Declaring index 1 as a si-cang removes it from the si-cang offers only.
        Assert.Equal("4+0", Offers(data.AnalyzeSiCang()));
        Assert.Equal("1+0", Offers(data.AnalyzeWuCang()));
        data.WuCangIndex = new List<byte> { 1 };
        // Once every five-card index is declared, the wu-cang analysis returns null rather than an
        // empty list.
        Assert.Null(data.AnalyzeWuCang());
    }

    [Fact]
    public void LaiziCompletesCangOnlyInSbgAndOnlyIndexes2And4And6()
    {
        // Indexes 2, 0, 1 and 8 hold three cards each, index 6 holds two, and there are two laizi.
        // No index reaches four on its own, so outside SBG nothing is offered.
        GameData data = Hand(0x03, 0x03, 0x03, 0x07, 0x07, 0x01, 0x01, 0x01, 0x09, 0x09, 0x09, 0x02, 0x02, 0x02, 0x31, 0x31);
        Assert.Equal(2, data.LZCount);
        Assert.Null(data.AnalyzeSiCang());
        Global.isSBG = true;
        // isSBG is static, so the finally restores it even when an assert throws, keeping later
        // tests out of SBG.
        try
        {
            // In SBG, index 2 (three held) is offered with one or two laizi, and index 6 (two
            // held) with two. Indexes 0, 1 and 8, also holding three, are offered nothing. For a
            // wu-cang, only index 2 with two laizi reaches five.
            Assert.Equal("2+1 2+2 6+2", Offers(data.AnalyzeSiCang()));
            Assert.Equal("2+2", Offers(data.AnalyzeWuCang()));
        }
        finally { Global.isSBG = false; }
    }

    [Fact]
    public void GanTaIsAZhaoWeaveWithOneCardOfItInHand()
    {
        GameData data = Hand(0x05, 0x21, 0x21, 0x04);
        // Weave centers here are indexes: 4 is the 0x05 card, 10 is the 0x21 card, and 3 and 7 are
        // number cards.
        void Set(int chair, int kind, byte center) => data.SetWeaveItem(chair, new CmdHuapai.CMD_WeaveItem { cbWeaveKind = (byte)kind, cbCenterCard = center });
        Set(0, (int)EWeaveDesc.PENG, 4);
        Set(0, (int)EWeaveDesc.PENG, 10);
        Set(0, GameLogic.WIK_DUI, 3);
        Set(1, (int)EWeaveDesc.PENG, 7);
        Set(2, GameLogic.WIK_DUI, 7);

        // Of chair 0's weaves, only the PENG at 4 counts, since exactly one 0x05 is held. The PENG
        // at 10 is not offered while two 0x21 are held, and the DUI at 3 does not count as a zhao
        // weave.
        Assert.Equal(new byte[] { 4 }, data.AnalyzeGanTa().Select(w => w.cbCenterCard));
        // mine: a zhao weave with the card in hand; another seat's: any zhao weave
        Assert.Equal(new[] { true, false, false, true, false },
            new[] { data.IsGanTa(4, 0), data.IsGanTa(3, 0), data.IsGanTa(5, 0), data.IsGanTa(7, 1), data.IsGanTa(7, 2) });
    }

    [Fact]
    public void HuaCountCountsTheHuaCopiesOfTheCardsIndex()
    {
        GameData data = Hand(0x03, 0x13, 0x13, 0x09, 0x19, 0x02, 0x31);
        // The count is of hua copies of the card's index, whichever copy is asked about. Index 2
        // has two 0x13, index 8 has one 0x19 and index 0 has none. Plain copies and the laizi are
        // never counted.
        Assert.Equal(new[] { 2, 2, 1, 0 }, new byte[] { 0x03, 0x13, 0x09, 0x01 }.Select(c => data.GetHuaCardCount(c)));
    }

    /// Records what the table posts, as "name:body" (the first item of a list body).
    sealed class Heard : ICommand
    {
        public readonly List<string> Got = new List<string>();
        /// <summary>
        /// A list body is recorded by its first item, so an out-card post of (value, card object)
        /// reads as its value, for example Game_Event_User_Out_Card:2.
        /// </summary>
        public void Execute(Message m) { Got.Add(m.Name + ":" + (m.Body is ArrayList list ? list[0] : m.Body)); }
    }

    /// Game as the Game scene holds it, with its data manager and socket; returns its GameData.
    static GameData Table(Heard heard)
    {
        // Building this object with Game and its managers starts the table. Its start-up messages
        // are drained, and whatever they recorded or queued to send is cleared, so each test sees
        // only what it causes.
        new GameObject("GameSceneManager", typeof(MessageEvent), typeof(DataManager), typeof(SocketManage), typeof(Game));
        MessageEvent.Instance.RegMultiCmd(heard, new[] { "Game_Event_Tips", "Game_Event_User_Out_Card" });
        Drain();
        heard.Got.Clear();
        SendHandler.Clear();
        return DataManager.Instance.GameData;
    }

    static void Drain()
    {
        // The test fails if the static queue does not empty within the limit passed to RunUntil.
        // The extra Step gives one more update after the last message.
        Assert.True(Host.RunUntil(() => Events.Count == 0, 5));
        Host.Step();
    }

    /// Drags a hand card of this value 250 units off onto the table and lets it go.
    static void Drop(byte value)
    {
        // A bare Card on an object with a UISprite; only its Value matters to the out-card checks.
        Card card = new GameObject("card", typeof(UISprite)).AddComponent<Card>();
        card.Value = value;
        card.StartDragging();
        card.transform.localPosition = new Vector3(0, 250, 0);
        card.StopDragging(new GameObject("table"));
        Drain();
    }

    [Fact]
    public void CardIsNotPlayedOutOfTurnNorLaiziNorACangdIndex()
    {
        Heard heard = new Heard();
        GameData data = Table(heard);
        data.meChairID = 1;
        data.SiCangIndex = new List<byte> { 4 };
        data.WuCangIndex = new List<byte> { 10 };
        Game.Instance.CurrentActionUser = 0;
        // Chair 0 is acting, so my drop posts nothing. In my own turn the laizi 0x31 is still
        // refused, and no tip is posted either.
        Drop(0x02);
        Game.Instance.CurrentActionUser = 1;
        Drop(0x31);
        Assert.Empty(heard.Got);

        // 0x15 is index 4's hua copy and 0x21 is index 10, so both are refused as cang'd cards and
        // each one posts the tip.
        Drop(0x15);
        Drop(0x21);
        Assert.Equal(new[] { "Game_Event_Tips:藏过的牌不能打出", "Game_Event_Tips:藏过的牌不能打出" }, heard.Got);

        heard.Got.Clear();
        // Index 1 is neither declared nor a laizi, so the out-card event goes out carrying the
        // value.
        Drop(0x02);
        Assert.Equal(new[] { "Game_Event_User_Out_Card:2" }, heard.Got);
    }

    [Fact]
    public void GameSendsNoOutCardFor0Or49()
    {
        GameData data = Table(new Heard());
        GameObject card = new GameObject("card");
        // Values 0 and 49 are dropped before anything is stored or sent.
        MessageEvent.Instance.SendMessage("Game_Event_User_Out_Card", new ArrayList { (byte)0, card });
        MessageEvent.Instance.SendMessage("Game_Event_User_Out_Card", new ArrayList { (byte)49, card });
        Drain();
        Assert.Null(data.CurrentOutCard);
        Assert.Null(SendHandler.GetCmd());

        // A real card value sets CurrentOutCard to the given object and queues a packet.
        MessageEvent.Instance.SendMessage("Game_Event_User_Out_Card", new ArrayList { (byte)0x05, card });
        Drain();
        Assert.Same(card, data.CurrentOutCard);
        byte[] packet = SendHandler.GetCmd();
        // In the bytes CrevasseBuffer returns, the command id is a ushort read with BitConverter
        // at offset 6, and the card sits at offset 8.
        byte[] clear = SocketManage.Instance.CrevasseBuffer(packet, packet.Length);
        Assert.Equal((ushort)CMDID.MDM_GF_GAME_SUB_C_OUT_CARD, BitConverter.ToUInt16(clear, 6));
        Assert.Equal(0x05, clear[8]);
    }

    [Fact]
    public void SbgServerPacketsCarryLaiziFieldsAfterTheBaseLayout()
    {
        // StatusPlay: 328 bytes of CmdHuapai fields, its 29-byte HuCardItem, cbLZReplace[2], cbLReplace[2].
        byte[] play = new byte[361];
        play[8] = 2;          // wBankerUser
        play[328 + 26] = 7;   // HuCardItem.cbHuPoint
        // Since 328 + 29 = 357, bytes 357-358 are read as HuCardItem.cbLZReplace and bytes 359-360
        // as cbLReplace. The SBG fields therefore come after the whole base layout rather than
        // inside it.
        play[357] = 4; play[358] = 0xFF; play[359] = 6; play[360] = 2;
        CmdHuapaiSBG.CMD_S_StatusPlay status = new CmdHuapaiSBG.CMD_S_StatusPlay();
        status.Init(play);
        Assert.Equal(361, CmdHuapaiSBG.CMD_S_StatusPlay.Size);
        Assert.Equal(2, status.wBankerUser);
        Assert.Equal(7, status.HuCardItem.cbHuPoint);
        Assert.Equal(new byte[] { 4, 0xFF }, status.HuCardItem.cbLZReplace);
        Assert.Equal(new byte[] { 6, 2 }, status.cbLReplace);

        // OperateResult: 10 bytes of CmdHuapai fields, then cbLReplace[2].
        byte[] result = { 1, 0, 2, 0, 0x10, 0x07, 1, 1, 0, 0, 6, 0xFF };
        // Offset 4 carries cbOperateCode (0x10) and offsets 10-11 carry cbLReplace, so Size is 10
        // + 2 = 12.
        CmdHuapaiSBG.CMD_S_OperateResult operate = new CmdHuapaiSBG.CMD_S_OperateResult();
        operate.Init(result);
        Assert.Equal(12, CmdHuapaiSBG.CMD_S_OperateResult.Size);
        Assert.Equal(0x10, operate.cbOperateCode);
        Assert.Equal(new byte[] { 6, 0xFF }, operate.cbLReplace);
    }

    [Fact]
    public void SbgOperateCardWritesLaiziFieldsAfterCodeAndCard()
    {
        // as Game.SendOperateCard fills it: the replaced card goes as its index
        CmdHuapaiSBG.CMD_C_OperateCard cmd = new CmdHuapaiSBG.CMD_C_OperateCard
        {
            cbOperateCode = GameLogic.WIK_SI_CANG, cbOperateCard = 0x05, bFourToFive = 0, cbLaiZiCount = 1, cbLZReplace = L.SwitchValue2Index(0x07),
        };
        // Fields are written one byte each in declaration order: code 0x10, card 0x05, bFourToFive
        // 0, laizi count 1, and 0x07 written as index 6.
        Assert.Equal(new byte[] { 0x10, 0x05, 0, 1, 6 }, cmd.ToArray());
        Assert.Equal(5, CmdHuapaiSBG.CMD_C_OperateCard.Size);
    }
}
