// Stand-in for the game's servers, written for this build. It is NOT the Huapai rules engine: a simplified dealer and
// referee. This file: the state of one hand at a table (Room.Hand), kept whole so that it can be restored on a reconnect
// (the 401/101 scene) and, later, written out as a replay (Events).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public enum HandPhase { Cang, Play, Ended }

    /// <summary>What the hand waits for.</summary>
    public enum HandWait
    {
        None,
        /// <summary>Cang phase: <see cref="Hand.ActionUser"/> answers si-cang / wu-cang (400/2).</summary>
        Cang,
        /// <summary>Play: <see cref="Hand.ActionUser"/> discards (400/1).</summary>
        Discard,
        /// <summary>Play: <see cref="Hand.ActionUser"/> answers the options of its draw (400/3: hu, cang, gan-ta, 0) or discards.</summary>
        DrawChoice,
        /// <summary>Play: <see cref="Hand.ActionUser"/> answers an operate notify on the last discard (400/3: dui, zhao, 0).</summary>
        Claim,
    }

    /// <summary>One seat's part of a hand.</summary>
    public sealed class HandSeat
    {
        public int Chair;
        public bool StandIn;
        /// <summary>The cards held (cang'd cards stay in the hand, as the client keeps them).</summary>
        public List<byte> Cards = new List<byte>();
        /// <summary>Indices declared si-cang / wu-cang (an index upgraded from si to wu stays in both, as GameData keeps it).</summary>
        public List<byte> SiCang = new List<byte>(), WuCang = new List<byte>();
        /// <summary>SBG: the indices the two laizi stand for (0xFF: unused), sent as cbLReplace.</summary>
        public byte[] LzReplace = { 0xFF, 0xFF };
        public List<Weave> Weaves = new List<Weave>();
        /// <summary>Discards still on the table (a claimed discard leaves it).</summary>
        public List<byte> Discards = new List<byte>();
        public bool PassedCang;
        public byte LastDrawn;

        public bool IsCang(byte index) => SiCang.Contains(index) || WuCang.Contains(index);
        public int CountOf(byte index) => Cards.Count(c => c != HuaCards.Laizi && HuaCards.Index(c) == index);
        public int LaiziCount => Cards.Count(c => c == HuaCards.Laizi);
        public int UnusedLaizi => LaiziCount - LzReplace.Count(r => r != 0xFF);
        public int CangCount => SiCang.Union(WuCang).Count();

        /// <summary>A card this seat may discard: held, not the laizi, not of a cang'd index (Card.cs refuses those too).</summary>
        public bool MayDiscard(byte card) => card != 0 && card != HuaCards.Laizi && Cards.Contains(card) && !IsCang(HuaCards.Index(card));
    }

    /// <summary>
    /// One hand (局) of a room: the wall, each seat's cards, cangs, weaves and discards, whose turn it is and what is awaited.
    /// Changed only under Server.StateLock, by <see cref="TableGame"/>.
    /// </summary>
    public sealed class Hand
    {
        public const int HandSize = 25;          // 76 cards dealt: the banker 26, the others 25 (Game.cs: TableCardCount − 76)

        public int Round;
        public bool Sbg;
        /// <summary>五精: the jing are 乙 三 五 七 九, else 三 五 七 (the 主精 is the one the winner holds most of).</summary>
        public bool FiveJing;
        public int Banker;
        public List<byte> Wall = new List<byte>();
        public HandSeat[] Seats;
        public HandPhase Phase;
        public HandWait Wait;
        /// <summary>The seat awaited (cang choice, discard, draw choice, claim).</summary>
        public int ActionUser;
        /// <summary>The options offered to <see cref="ActionUser"/> (cbActionMask / cbFirstCurrentAction / cbCurrentAction).</summary>
        public byte ActionMask;
        /// <summary>The card those options are about (the discard for a claim, the drawn card for a draw choice).</summary>
        public byte ActionCard;
        /// <summary>The last discard and who made it (cbOutCardData / wOutCardUser); 0 / INVALID before the first.</summary>
        public byte LastOutCard;
        public int LastOutUser = RoomHandlers.InvalidChair;
        /// <summary>Bumped at every step: a stand-in's delayed move only runs while the serial it was planned at is current.</summary>
        public int Serial;
        /// <summary>The result once ended: the winner (INVALID_CHAIR for a draw), who provided the hu card (the winner when self-drawn) and each seat's score.</summary>
        public int Winner = RoomHandlers.InvalidChair, Provider = RoomHandlers.InvalidChair;
        public long[] Scores = new long[Room.ChairCount];
        /// <summary>What happened, one line per deal, draw, discard, operate, cang, hu and end: for a future replay file.</summary>
        public List<string> Events = new List<string>();

        public HandSeat this[int chair] => Seats[chair];
        public bool IsOn => Phase != HandPhase.Ended;
        public static int Next(int chair) => (chair + 1) % Room.ChairCount;

        /// <summary>The discard still lying last on the table (it goes out as cbOutCardData, the rest as cbDiscardCard), or 0.</summary>
        public byte TableOutCard =>
            LastOutUser < Room.ChairCount && Seats[LastOutUser].Discards.Count > 0 && Seats[LastOutUser].Discards[^1] == LastOutCard ? LastOutCard : (byte)0;
    }
}
