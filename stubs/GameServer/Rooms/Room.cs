// Stand-in for the game's servers, written for this build: one private room (包房) — a table of a room server, its seats and rules.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>User statuses as the client reads them (CmdGlobal.US_*, GamePlayer.US_*).</summary>
    public static class UserStatusCode
    {
        public const byte Null = 0;      // US_NULL
        public const byte Free = 1;      // US_FREE: logged in, not seated
        public const byte Sit = 2;       // US_SIT
        public const byte Ready = 3;     // US_READY
        public const byte Lookon = 4;    // US_LOOKON
        public const byte Playing = 5;   // US_PLAY
        public const byte Offline = 6;   // US_OFFLINE

        public static string Name(byte status) => status switch
        {
            Null => "NULL", Free => "FREE", Sit => "SIT", Ready => "READY", Lookon => "LOOKON",
            Playing => "PLAYING", Offline => "OFFLINE", _ => status.ToString(),
        };
    }

    /// <summary>
    /// The rules the host chose (CMD_GR_TableHostSitReq): cbRoundNumber, cbPiao and dwGameInfoArray
    /// {score kind, gan-ta rule, zhu-jin jian-ban}. Sent in CMD_S_RoundData (dwScoreType, dwPiao, dwGanTa, dwZhuJinJianBan).
    /// </summary>
    public sealed class RoomRules
    {
        /// <summary>Rounds (hands) the room plays: 4, 6, 9 or 12 (GameGroupView.m_RoundMap).</summary>
        public byte Rounds { get; set; }
        /// <summary>漂 0..3 (双别杠 only; the client sends 0 for the other kinds).</summary>
        public byte Piao { get; set; }
        /// <summary>2 胡计分, 1 坡计分.</summary>
        public uint ScoreKind { get; set; }
        /// <summary>赶踏胡 (五精): 2 when chosen, 1 otherwise (CMD_S_RoundData.dwGanTa turns it into 1 "赶踏胡", 2 "赶踏不胡").</summary>
        public uint GanTa { get; set; }
        /// <summary>主精减半: 2 when chosen (桌面精不算主精), 1 otherwise.</summary>
        public uint JianBan { get; set; }

        public static readonly byte[] ValidRounds = { 4, 6, 9, 12 };

        /// <summary>Why these rules cannot make a room, or null when they can.</summary>
        public string Problem()
        {
            if (Array.IndexOf(ValidRounds, Rounds) < 0) return $"局数 {Rounds} 不可用（可选 4、6、9、12 局）";
            if (Piao > 3) return $"漂 {Piao} 不可用（可选 0-3）";
            if (ScoreKind != 1 && ScoreKind != 2) return $"计分方式 {ScoreKind} 不可用";
            if (GanTa != 1 && GanTa != 2) return $"赶踏胡规则 {GanTa} 不可用";
            if (JianBan != 1 && JianBan != 2) return $"主精减半规则 {JianBan} 不可用";
            return null;
        }

        public override string ToString() =>
            $"{Rounds} rounds, score {(ScoreKind == 2 ? "胡" : "坡")}计分 ({ScoreKind}), piao {Piao}, gan-ta {GanTa}, jian-ban {JianBan}";
    }

    /// <summary>One chair of a room and who sits there.</summary>
    public sealed class Seat
    {
        public int Chair { get; }
        /// <summary>The seated user, null when the chair is free.</summary>
        public Account Account { get; internal set; }
        /// <summary>SIT, READY or PLAYING while somebody sits here (never OFFLINE: being offline is <see cref="Connection"/> null).</summary>
        public byte Status { get; set; } = UserStatusCode.Null;
        /// <summary>The room connection of the seated user, null while they are offline.</summary>
        public Connection Connection { get; internal set; }
        /// <summary>The user's running score in this room (CMD_S_PlayerScore); 0 before the first hand.</summary>
        public long Score { get; set; }
        /// <summary>Taken by one of the stand-in's own players (TableGame), who has no connection and is never shown OFFLINE.</summary>
        public bool IsStandIn { get; internal set; }
        /// <summary>The last position the user sent (400/54 CMD_C_Position), echoed in CMD_S_Position.</summary>
        public float PositionX { get; set; }
        public float PositionY { get; set; }
        /// <summary>The user's counts over the room's hands, for CMD_S_AllGameRoundsEnd.</summary>
        public SeatTotals Totals { get; internal set; } = new SeatTotals();

        public Seat(int chair) { Chair = chair; }

        public bool IsFree => Account == null;
        public bool IsOnline => Connection != null && !Connection.IsClosed;
        /// <summary>The status the client is told: <see cref="Status"/>, or OFFLINE while the user's connection is gone.</summary>
        public byte WireStatus => IsFree ? UserStatusCode.Null : IsOnline || IsStandIn ? Status : UserStatusCode.Offline;

        public override string ToString() =>
            IsFree ? $"chair {Chair}: free" : $"chair {Chair}: {Account.Nickname} ({Account.UserId}{(IsStandIn ? ", stand-in" : "")}) {UserStatusCode.Name(WireStatus)}";
    }

    /// <summary>A seat's counts over a room's hands (CMD_S_AllGameRoundsEnd: dwPoCount, dwZiMOCount, dwFangPaoCount, dwHuTimes).</summary>
    public sealed class SeatTotals
    {
        public uint Po, ZiMo, FangPao, Hu;
    }

    /// <summary>
    /// A private room: one table of a kind's room server, numbered "SS TT GG" (GameGroupView.OnJoinGame): SS the server
    /// number (wServerID − wKindID×100), TT the table, GG two digits with GG % 4 = the game id. Chair 0 is the owner.
    /// All of a table's state lives here (seats, statuses, rules, round count); change it only under <see cref="Server.StateLock"/>.
    /// </summary>
    public sealed class Room
    {
        public const int ChairCount = 3;

        public uint Number { get; }
        public GameKindInfo Kind { get; }
        /// <summary>wTableID: the room's table on its server (the TT digits of the number).</summary>
        public ushort TableId { get; }
        public RoomRules Rules { get; }
        /// <summary>The user who made the room (chair 0 while seated).</summary>
        public uint OwnerId { get; }
        public DateTime Created { get; } = DateTime.Now;
        /// <summary>The hand being played, 1-based; 0 before the first hand.</summary>
        public int CurrentRound { get; set; }
        /// <summary>Set once the room is closed (dismissed): nobody may sit any more.</summary>
        public bool Closed { get; private set; }
        public IReadOnlyList<Seat> Seats { get; }
        /// <summary>The hand being played, or the last one (Phase Ended); null before the first (Game/Hand.cs, Game/TableGame.cs).</summary>
        public Hand Hand { get; set; }
        /// <summary>The banker of the next hand: the owner's chair for round 1, then the last winner (kept after a draw).</summary>
        public int NextBanker { get; set; }

        public Room(uint number, GameKindInfo kind, ushort tableId, RoomRules rules, uint ownerId)
        {
            Number = number;
            Kind = kind ?? throw new ArgumentNullException(nameof(kind));
            TableId = tableId;
            Rules = rules ?? throw new ArgumentNullException(nameof(rules));
            OwnerId = ownerId;
            Seats = Enumerable.Range(0, ChairCount).Select(c => new Seat(c)).ToArray();
        }

        /// <summary>Builds the six-digit number of table <paramref name="tableId"/> of a kind's server with the two game digits <paramref name="gameDigits"/>.</summary>
        public static uint MakeNumber(GameKindInfo kind, int tableId, int gameDigits)
        {
            if (tableId < 0 || tableId > 99) throw new ArgumentOutOfRangeException(nameof(tableId));
            if (gameDigits < 0 || gameDigits > 99 || gameDigits % 4 != kind.GameId) throw new ArgumentOutOfRangeException(nameof(gameDigits));
            return (uint)(kind.ServerNumber * 10000 + tableId * 100 + gameDigits);
        }

        /// <summary>The table digits (TT) of a room number.</summary>
        public static int TableOf(uint number) => (int)(number / 100 % 100);

        public IEnumerable<Seat> Taken => Seats.Where(s => !s.IsFree);
        public int SeatedCount => Seats.Count(s => !s.IsFree);
        public bool IsFull => SeatedCount == ChairCount;
        public Seat SeatOf(uint userId) => Seats.FirstOrDefault(s => !s.IsFree && s.Account.UserId == userId);
        public Seat FirstFreeSeat() => Seats.FirstOrDefault(s => s.IsFree);
        /// <summary>A hand is on (some seated user PLAYING): the table's bPlayStatus.</summary>
        public bool IsPlaying => Seats.Any(s => !s.IsFree && s.Status == UserStatusCode.Playing);

        /// <summary>Seats <paramref name="account"/> at <paramref name="seat"/> with status SIT and records the room on the account.</summary>
        public void Sit(Seat seat, Account account, Connection connection)
        {
            if (Closed) throw new InvalidOperationException($"room {Number} is closed");
            if (!seat.IsFree) throw new InvalidOperationException($"room {Number} chair {seat.Chair} is taken");
            seat.Account = account;
            seat.Status = UserStatusCode.Sit;
            seat.Connection = connection;
            seat.Score = 0;
            seat.Totals = new SeatTotals();
            account.RoomNumber = Number;
        }

        /// <summary>Frees a seat; the account's room number is cleared when it is this room.</summary>
        public void Free(Seat seat)
        {
            if (seat.Account != null && seat.Account.RoomNumber == Number)
                seat.Account.RoomNumber = 0;
            seat.Account = null;
            seat.Connection = null;
            seat.Status = UserStatusCode.Null;
            seat.Score = 0;
            seat.IsStandIn = false;
            seat.PositionX = seat.PositionY = 0;
            seat.Totals = new SeatTotals();
        }

        /// <summary>Frees every seat and closes the room.</summary>
        public void Close()
        {
            foreach (Seat seat in Seats)
                Free(seat);
            Closed = true;
        }

        /// <summary>Sends a packet to every seated user who is online, except <paramref name="except"/>; returns how many got it.</summary>
        public int Send(ushort main, ushort sub, byte[] payload, Connection except = null)
        {
            int count = 0;
            foreach (Seat seat in Seats)
            {
                if (!seat.IsOnline || seat.Connection == except) continue;
                seat.Connection.Send(main, sub, payload);
                count++;
            }
            return count;
        }

        public string SeatsText() => string.Join(", ", Seats.Select(s => s.ToString()));

        public override string ToString() =>
            $"room {Number} ({Kind.Name} {Kind.KindId}, table {TableId}{(Closed ? ", closed" : "")}): {Rules}; round {CurrentRound}/{Rules.Rounds}{(Hand != null && Hand.IsOn ? $" ({Hand.Phase})" : "")}; {SeatsText()}";
    }
}
