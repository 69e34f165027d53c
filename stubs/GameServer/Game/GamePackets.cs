// Stand-in for the game's servers, written for this build. It is NOT the Huapai rules engine: a simplified dealer and
// referee. This file: the game packets (MDM_GF_GAME 400, MDM_GF_FRAME 401) laid out exactly as the client's Init reads
// them: CmdHuapai.cs, CmdHuapaiSBG.cs (SBG rooms: each laizi field after the CmdHuapai fields), CmdBaofang.cs, CMD_GF_Option.cs,
// CMD_GR_UserChat.cs. Each builder checks its size against the struct's.
using System;
using System.Linq;

namespace GameServer
{
    public static class GamePackets
    {
        public const ushort MDM_GF_GAME = 400, MDM_GF_FRAME = 401;
        // 401 (CmdFrame)
        public const ushort SUB_GF_INFO = 1, SUB_GF_USER_READY = 2, SUB_GF_OPTION = 100, SUB_GF_SCENE = 101, SUB_GF_USER_CHAT = 200;
        // 400 server → client (CmdHuapai.SUB_S_*, CmdBaofang.SUB_S_*)
        public const ushort SUB_S_GAME_STARTCANG = 98, SUB_S_GAME_STARTPLAY = 99, SUB_S_OUT_CARD = 101, SUB_S_SEND_CARD = 102,
            SUB_S_OPERATE_NOTIFY = 103, SUB_S_OPERATE_RESULT = 104, SUB_S_USER_CARD = 105, SUB_S_GAME_END = 106,
            SUB_S_SEND_CANGCARD = 112, SUB_S_CANG_RESULT = 124, SUB_S_CANG_INFO = 160,
            SUB_S_SHARE_SERVER_ID = 201, SUB_S_PLAYER_POSITION = 202, SUB_S_ALL_GAME_ROUNDS_END = 206, SUB_S_ROUND_DATA = 207,
            SUB_S_SEND_USER_SCORE = 210;
        // 400 client → server (CmdHuapai.SUB_C_*, GameCmdCodes.CMDID / SubCmd, CmdBaofang.SUB_C_*)
        public const ushort SUB_C_OUT_CARD = 1, SUB_C_CANG_CARD = 2, SUB_C_OPERATE_CARD = 3, SUB_C_OUT_TIMEOUT = 6, SUB_C_CANG_INFO = 10,
            SUB_C_DISMISSION_GAME = 51, SUB_C_GET_ROUND_INFORMATION = 52, SUB_C_GET_SHARE_SERVERID = 53, SUB_C_SEND_PLAYER_POSITION = 54,
            SUB_C_USER_CHAT = 200;

        public const byte GS_FREE = 0, GS_CANG = 101, GS_PLAY = 102;   // CmdHuapai.GS_HP_*
        public const long CellScore = 1;
        const ushort Invalid = RoomHandlers.InvalidChair;

        static int HuSize(bool sbg) => 29 + (sbg ? 2 : 0);

        static byte[] Checked(PacketWriter w, int size, string what)
        {
            if (w.Length != size) throw new InvalidOperationException($"{what} is {w.Length} bytes, expected {size}");
            return w.ToArray();
        }

        static byte[] Fixed(System.Collections.Generic.IEnumerable<byte> cards, int size)
        {
            byte[] a = new byte[size];
            int i = 0;
            foreach (byte c in cards) { if (i == size) break; a[i++] = c; }
            return a;
        }

        // ---- frame ----

        /// <summary>CMD_GF_Option (5): int bGameStatus, bool bAllowLookon.</summary>
        public static byte[] Option(byte status) =>
            Checked(new PacketWriter().WriteInt(status).WriteBool(false), 5, "CMD_GF_Option");

        /// <summary>CMD_S_StatusFree (10): lCellScore, wBankerUser.</summary>
        public static byte[] StatusFree(int banker) =>
            Checked(new PacketWriter().WriteInt64(CellScore).WriteWord((ushort)banker), 10, "CMD_S_StatusFree");

        /// <summary>
        /// CMD_S_StatusCang (103; SBG 107: HuCardItem 31 and cbLReplace[2]): lCellScore, wBankerUser, wCurrentUser, cbCardCount,
        /// cbCardData[36], cbUserCardCount[3], cbLeftCardCount, bSiCangCount, bSiCangIndex[8], bWuCangCount, bWuCangIndex[8],
        /// wFirstCurrentUser, cbFirstCurrentAction, HuCardItem.
        /// </summary>
        public static byte[] StatusCang(Hand hand, int chair)
        {
            HandSeat me = hand[chair];
            var w = new PacketWriter().WriteInt64(CellScore).WriteWord((ushort)hand.Banker).WriteWord((ushort)hand.ActionUser)
                .WriteByte((byte)me.Cards.Count).WriteBytes(Fixed(me.Cards, 36), 36)
                .WriteBytes(hand.Seats.Select(s => (byte)s.Cards.Count).ToArray(), 3)
                .WriteByte((byte)hand.Wall.Count)
                .WriteByte((byte)me.SiCang.Count).WriteBytes(Fixed(me.SiCang, 8), 8)
                .WriteByte((byte)me.WuCang.Count).WriteBytes(Fixed(me.WuCang, 8), 8)
                .WriteWord((ushort)hand.ActionUser).WriteByte(hand.ActionUser == chair ? hand.ActionMask : (byte)0);
            HuItem.Empty().Write(w, hand.Sbg);
            if (hand.Sbg) w.WriteBytes(me.LzReplace, 2);
            return Checked(w, 103 + (hand.Sbg ? 4 : 0), "CMD_S_StatusCang");
        }

        /// <summary>
        /// CMD_S_StatusPlay (357; SBG 361: HuCardItem 31 and cbLReplace[2]): lCellScore, wBankerUser, wCurrentUser, cbActionCard,
        /// cbActionMask, wOutCardUser, cbOutCardData, cbDiscardCount[3], cbDiscardCard[3×34], cbCardCount, cbCardData[36],
        /// cbUserCardCount[3], cbLeftCardCount, cbWeaveCount[3], WeaveItemArray[3×8] {cbWeaveKind, cbCenterCard (a card value:
        /// Game.CmdGFScene converts it), cbPublicCard, wProvideUser, cbHuaCardCount}, bSiCangCount, bSiCangIndex[8],
        /// bWuCangCount, bWuCangIndex[8], HuCardItem. The last discard on the table goes as cbOutCardData only
        /// (OnScenePlay adds it after the cbDiscardCard ones).
        /// </summary>
        public static byte[] StatusPlay(Hand hand, int chair, HuItem hu)
        {
            HandSeat me = hand[chair];
            bool mine = hand.ActionUser == chair && (hand.Wait == HandWait.Claim || hand.Wait == HandWait.DrawChoice);
            byte outCard = hand.TableOutCard;
            var w = new PacketWriter().WriteInt64(CellScore).WriteWord((ushort)hand.Banker).WriteWord((ushort)hand.ActionUser)
                .WriteByte(mine ? hand.ActionCard : (byte)0).WriteByte(mine ? hand.ActionMask : (byte)0)
                .WriteWord(outCard != 0 ? (ushort)hand.LastOutUser : Invalid).WriteByte(outCard);
            byte[][] discards = hand.Seats.Select(s =>
                (outCard != 0 && s.Chair == hand.LastOutUser ? s.Discards.Take(s.Discards.Count - 1) : s.Discards).Take(34).ToArray()).ToArray();
            w.WriteBytes(discards.Select(d => (byte)d.Length).ToArray(), 3);
            foreach (byte[] d in discards) w.WriteBytes(d, 34);
            w.WriteByte((byte)me.Cards.Count).WriteBytes(Fixed(me.Cards, 36), 36)
             .WriteBytes(hand.Seats.Select(s => (byte)s.Cards.Count).ToArray(), 3)
             .WriteByte((byte)hand.Wall.Count)
             .WriteBytes(hand.Seats.Select(s => (byte)Math.Min(8, s.Weaves.Count)).ToArray(), 3);
            foreach (HandSeat s in hand.Seats)
                for (int i = 0; i < 8; i++)
                {
                    Weave wv = i < s.Weaves.Count ? s.Weaves[i] : null;
                    if (wv == null) { w.WriteBytes(null, 6); continue; }
                    w.WriteByte(wv.Kind).WriteByte(wv.Card).WriteByte(1).WriteWord((ushort)wv.Provider).WriteByte(wv.HuaCount);
                }
            w.WriteByte((byte)me.SiCang.Count).WriteBytes(Fixed(me.SiCang, 8), 8)
             .WriteByte((byte)me.WuCang.Count).WriteBytes(Fixed(me.WuCang, 8), 8);
            (hu ?? HuItem.Empty()).Write(w, hand.Sbg);
            if (hand.Sbg) w.WriteBytes(me.LzReplace, 2);
            return Checked(w, 357 + (hand.Sbg ? 4 : 0), "CMD_S_StatusPlay");
        }

        // ---- the hand ----

        /// <summary>
        /// CMD_S_GameStartCang (68; SBG 70): lCellScore, wFirstCurrentUser, cbFirstCurrentAction, wBankerUser, cbCardData[26],
        /// HuCardItem. The first action is the cang mask of the first seat that has one (0 to the other seats).
        /// </summary>
        public static byte[] StartCang(Hand hand, int chair)
        {
            var w = new PacketWriter().WriteInt64(CellScore).WriteWord((ushort)hand.ActionUser)
                .WriteByte(hand.ActionUser == chair ? hand.ActionMask : (byte)0).WriteWord((ushort)hand.Banker)
                .WriteBytes(Fixed(hand[chair].Cards, 26), 26);
            HuItem.Empty().Write(w, hand.Sbg);
            return Checked(w, 68 + (hand.Sbg ? 2 : 0), "CMD_S_GameStartCang");
        }

        /// <summary>CMD_S_GameStartPlay (39, SBG too): lCellScore, wCurrentUser, cbCurrentAction, wBankerUser, cbCardData[26].</summary>
        public static byte[] StartPlay(Hand hand, int chair) =>
            Checked(new PacketWriter().WriteInt64(CellScore).WriteWord((ushort)hand.Banker).WriteByte(0).WriteWord((ushort)hand.Banker)
                .WriteBytes(Fixed(hand[chair].Cards, 26), 26), 39, "CMD_S_GameStartPlay");

        /// <summary>CMD_S_OutCard (3, SBG too): wOutCardUser, cbOutCardData.</summary>
        public static byte[] OutCard(int chair, byte card) =>
            Checked(new PacketWriter().WriteWord((ushort)chair).WriteByte(card), 3, "CMD_S_OutCard");

        /// <summary>CMD_S_SendCangCard (5, SBG too): cbSendCount, cbCardData[2], wCurrentUser.</summary>
        public static byte[] SendCangCard(int chair, byte[] cards) =>
            Checked(new PacketWriter().WriteByte((byte)cards.Count(c => c != 0)).WriteBytes(cards, 2).WriteWord((ushort)chair), 5, "CMD_S_SendCangCard");

        /// <summary>CMD_S_SendCard (36; SBG 38): cbSendCount, cbCardData[2], cbActionMask, wCurrentUser, bIsHD, HuCardItem.</summary>
        public static byte[] SendCard(bool sbg, int chair, byte card, byte mask, bool last, HuItem hu)
        {
            var w = new PacketWriter().WriteByte(1).WriteBytes(new[] { card, (byte)0 }, 2).WriteByte(mask).WriteWord((ushort)chair).WriteBool(last);
            (hu ?? HuItem.Empty()).Write(w, sbg);
            return Checked(w, 36 + (sbg ? 2 : 0), "CMD_S_SendCard");
        }

        /// <summary>CMD_S_OperateNotify (33; SBG 35): wResumeUser, cbActionMask, cbActionCard, HuCardItem.</summary>
        public static byte[] OperateNotify(bool sbg, int resumeUser, byte mask, byte card, HuItem hu)
        {
            var w = new PacketWriter().WriteWord((ushort)resumeUser).WriteByte(mask).WriteByte(card);
            (hu ?? HuItem.Empty()).Write(w, sbg);
            return Checked(w, 33 + (sbg ? 2 : 0), "CMD_S_OperateNotify");
        }

        /// <summary>
        /// CMD_S_OperateResult (10; SBG 12: cbLReplace[2]): wOperateUser, wProvideUser, cbOperateCode, cbOperateCard,
        /// cbHuaCardCount, wCurrentUser, cbCurrentAction.
        /// </summary>
        public static byte[] OperateResult(bool sbg, int user, int provider, byte code, byte card, byte hua, int current, byte action, byte[] lzReplace)
        {
            var w = new PacketWriter().WriteWord((ushort)user).WriteWord((ushort)provider).WriteByte(code).WriteByte(card)
                .WriteByte(hua).WriteWord((ushort)current).WriteByte(action);
            if (sbg) w.WriteBytes(lzReplace, 2);
            return Checked(w, 10 + (sbg ? 2 : 0), "CMD_S_OperateResult");
        }

        /// <summary>
        /// CMD_S_CangResult (36; SBG 40: HuCardItem 31, cbLReplace[2]): wOperateUser, cbOperateCode, cbOperateCard, wCurrentUser,
        /// cbCurrentAction, HuCardItem. wCurrentUser = banker with cbCurrentAction 0 ends the cang phase (Game.CmdGameCangResult → 102).
        /// </summary>
        public static byte[] CangResult(bool sbg, int user, byte code, byte card, int current, byte action, byte[] lzReplace)
        {
            var w = new PacketWriter().WriteWord((ushort)user).WriteByte(code).WriteByte(card).WriteWord((ushort)current).WriteByte(action);
            HuItem.Empty().Write(w, sbg);
            if (sbg) w.WriteBytes(lzReplace, 2);
            return Checked(w, 36 + (sbg ? 4 : 0), "CMD_S_CangResult");
        }

        /// <summary>CMD_S_UserCard (37, not padded by the client): cbCardCount, cbCardData[36].</summary>
        public static byte[] UserCard(HandSeat seat) =>
            Checked(new PacketWriter().WriteByte((byte)seat.Cards.Count).WriteBytes(Fixed(seat.Cards, 36), 36), 37, "CMD_S_UserCard");

        /// <summary>CMD_CANG_INFO (3): cbUserCangCount[3], the cangs each seat declared.</summary>
        public static byte[] CangInfo(Hand hand) =>
            Checked(new PacketWriter().WriteBytes(Enumerable.Range(0, 3).Select(c => hand == null ? (byte)0 : (byte)hand[c].CangCount).ToArray(), 3), 3, "CMD_CANG_INFO");

        /// <summary>
        /// CMD_S_GameEnd (190; SBG 192: HuCardItem 31): cbChiHuCard, wProvideUser, lGameScore[3], cbCardCount[3], cbCardData[3×36],
        /// bGoldCard, lTax, wChiHuUserCount, bIsQuit, wWinner, int lHuPoint, cbHuaHandCount[5], HuCardItem.
        /// A draw: winner and provider INVALID_CHAIR, hu card and gold card 0 (HuaPaiGameEndView indexes by the winner otherwise).
        /// </summary>
        public static byte[] GameEnd(Hand hand, byte chiHuCard, HuItem hu)
        {
            bool won = hand.Winner < Room.ChairCount;
            var w = new PacketWriter().WriteByte(won ? chiHuCard : (byte)0).WriteWord(won ? (ushort)hand.Provider : Invalid);
            foreach (long s in hand.Scores) w.WriteInt64(s);
            w.WriteBytes(hand.Seats.Select(s => (byte)Math.Min(36, s.Cards.Count)).ToArray(), 3);
            foreach (HandSeat s in hand.Seats) w.WriteBytes(Fixed(s.Cards, 36), 36);
            w.WriteByte(won ? hu.GoldCard == 0xFF ? (byte)0xFF : HuaCards.Value(hu.GoldCard) : (byte)0)   // bGoldCard: the 主精's card, 0xFF "无主精"
             .WriteInt64(0)                            // lTax
             .WriteWord(won ? (ushort)1 : (ushort)0)   // wChiHuUserCount
             .WriteBool(false)                         // bIsQuit
             .WriteWord(won ? (ushort)hand.Winner : Invalid)
             .WriteInt(won ? hu.Points : 0);           // lHuPoint
            byte[] huaHand = new byte[5];
            if (won)
                for (int i = 0; i < 5; i++)
                    huaHand[i] = (byte)hand[hand.Winner].Cards.Count(c => HuaCards.IsHua(c) && HuaCards.Index(c) == i * 2);
            w.WriteBytes(huaHand, 5);
            (won ? hu : HuItem.Empty()).Write(w, hand.Sbg);
            return Checked(w, 190 + (hand.Sbg ? 2 : 0), "CMD_S_GameEnd");
        }

        // ---- the room (CmdBaofang) ----

        /// <summary>
        /// CMD_S_RoundData: cbTotalRound, cbCurrentRound, dwPiao, dwScoreType, dwGanTa, dwZhuJinJianBan — the 18 bytes Init reads
        /// (its Size says 10; PolishingStruct pads to Size only, so all 18 are sent). dwGanTa as the table and playback read it:
        /// 五精 only, 1 赶踏胡 (the creator's 2), 2 赶踏不胡 (the creator's 1); 0 in the other kinds.
        /// </summary>
        public static byte[] RoundData(Room room) =>
            Checked(new PacketWriter().WriteByte(room.Rules.Rounds).WriteByte((byte)room.CurrentRound).WriteDWord(room.Rules.Piao)
                .WriteDWord(room.Rules.ScoreKind).WriteDWord(room.Kind.KindId == 333 ? 3 - room.Rules.GanTa : 0).WriteDWord(room.Rules.JianBan), 18, "CMD_S_RoundData");

        /// <summary>CMD_S_ShareServerID (4): the room number.</summary>
        public static byte[] ShareServerId(Room room) => Checked(new PacketWriter().WriteDWord(room.Number), 4, "CMD_S_ShareServerID");

        /// <summary>CMD_S_PlayerScore (48): lTotalScore[3] (the room's running scores), lScore[3] (the last hand's).</summary>
        public static byte[] PlayerScore(Room room, long[] last)
        {
            var w = new PacketWriter();
            foreach (Seat s in room.Seats) w.WriteInt64(s.Score);
            for (int i = 0; i < 3; i++) w.WriteInt64(last?[i] ?? 0);
            return Checked(w, 48, "CMD_S_PlayerScore");
        }

        /// <summary>CMD_S_Position (24): 3 × CPosition {float fX, float fY}.</summary>
        public static byte[] Position(Room room)
        {
            var w = new PacketWriter();
            foreach (Seat s in room.Seats) w.WriteBytes(BitConverter.GetBytes(s.PositionX)).WriteBytes(BitConverter.GetBytes(s.PositionY));
            return Checked(w, 24, "CMD_S_Position");
        }

        /// <summary>
        /// CMD_S_AllGameRoundsEnd (184): lGameScore[3], dwPoCount[3], dwZiMOCount[3], dwFangPaoCount[3], dwHuTimes[3], wScoreType (4),
        /// dwUserID[3], szAccounts[3][32] (GBK nicknames).
        /// </summary>
        public static byte[] AllRoundsEnd(Room room)
        {
            var w = new PacketWriter();
            foreach (Seat s in room.Seats) w.WriteInt64(s.Score);
            foreach (Seat s in room.Seats) w.WriteDWord(s.Totals.Po);
            foreach (Seat s in room.Seats) w.WriteDWord(s.Totals.ZiMo);
            foreach (Seat s in room.Seats) w.WriteDWord(s.Totals.FangPao);
            foreach (Seat s in room.Seats) w.WriteDWord(s.Totals.Hu);
            w.WriteDWord(room.Rules.ScoreKind);
            foreach (Seat s in room.Seats) w.WriteDWord(s.Account?.UserId ?? 0);
            foreach (Seat s in room.Seats) w.WriteString(Gbk.Fit(s.Account?.Nickname ?? "", 31), 32);
            return Checked(w, 184, "CMD_S_AllGameRoundsEnd");
        }

        /// <summary>CMD_GR_UserChat (142): wChatLength, crFontColor, dwSendUserID, dwTargetUserID, szChatMessage[128] (GBK).</summary>
        public static byte[] Chat(uint from, uint to, uint color, byte[] text)
        {
            byte[] message = text.Take(127).ToArray();
            return Checked(new PacketWriter().WriteWord((ushort)message.Length).WriteDWord(color).WriteDWord(from).WriteDWord(to)
                .WriteBytes(message, 128), 142, "CMD_GR_UserChat");
        }
    }
}
