// Stand-in for the game's servers, written for this build. It is NOT the Huapai rules engine: a simplified dealer and
// referee that lets one Player play whole hands against the stand-in's own seats. This file: readying, stand-in players,
// the deal, the cang phase, turns, draws, claims, hu and the end of a hand, with one log line per step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// The simplified rules (what the stand-in does, not what the game's server does):
    /// <list type="bullet">
    /// <item>Deal: the 110 cards of GameConst.CardValue (三精, 五精) or 112 with the two laizi 0x31 (双别杠), shuffled; the banker
    /// (the owner's chair in round 1, then the last winner; kept after a draw) gets 26 cards, the others 25.</item>
    /// <item>Cang: a seat holding four (si-cang 0x10) or five (wu-cang 0x20) of one card is asked in turn from the banker on
    /// (400/98, then 400/124 after each answer); a cang keeps the cards in the hand, locked, and refills it from the wall
    /// (400/112: one card for a si-cang or an upgrade to wu, two for a new wu-cang). In 双别杠 a player's unused laizi may complete
    /// 三 五 七 (indices 2 4 6), as GameData.AnalyzeSiCang offers. The last answer hands the turn to the banker (cbCurrentAction 0).</item>
    /// <item>Play: the current seat discards (400/101); a player holding two / three / four of that card is offered
    /// dui 0x01 / san-zhao 0x02 / si-zhao 0x04 (400/103) and, on taking it (400/104), discards next; otherwise the next seat
    /// draws (400/102). A player's draw offers si-cang / wu-cang when it completes four / five of a card, gan-ta (0x20) when it
    /// is the fifth card of a san-zhao weave, and hu (0x80) when fewer than three cards are left in the wall after it; a stand-in's
    /// discard offers a player hu (400/103) when fewer than three are left too. Cang'd cards and the laizi cannot be discarded.</item>
    /// <item>End: a player's hu (self-drawn or on the discard, whose maker is the provider, 放炮) or the empty wall (a draw, 荒庄).
    /// Hu points, 坡 and the 主精 come from <see cref="HandReader"/>; each other seat pays the winner the hu points (胡计分) or the 坡 (坡计分).</item>
    /// <item>Stand-in seats ("机器人1", "机器人2"): take the empty chairs when a player readies, ready with them, cang what they
    /// hold, never claim, never hu, and discard the card they drew (else a random single card), each move after
    /// ServerOptions.StandInDelay.</item>
    /// </list>
    /// </summary>
    public static class TableGame
    {
        static readonly Random s_random = new Random();
        static uint s_nextStandInId = 900_000_001;
        const ushort Invalid = RoomHandlers.InvalidChair;
        const ushort MDM_GF_GAME = GamePackets.MDM_GF_GAME;

        // ---- logging ----

        static void Note(Server server, Room room, Hand hand, string line)
        {
            hand?.Events.Add($"{DateTime.Now:HH:mm:ss.fff} {line}");
            server.Log($"game: room {room.Number} round {hand?.Round ?? room.CurrentRound}: {line}");
        }

        static string Who(Room room, int chair) =>
            chair < Room.ChairCount && room.Seats[chair].Account != null ? $"chair {chair} {room.Seats[chair].Account.Nickname}" : $"chair {chair}";

        // ---- sending ----

        static void SendTo(Room room, int chair, ushort sub, byte[] payload)
        {
            Seat seat = room.Seats[chair];
            if (seat.IsOnline) seat.Connection.Send(MDM_GF_GAME, sub, payload);
        }

        static void SendEach(Room room, ushort sub, Func<int, byte[]> payloadOf)
        {
            foreach (Seat seat in room.Seats)
                if (seat.IsOnline) seat.Connection.Send(MDM_GF_GAME, sub, payloadOf(seat.Chair));
        }

        static void SendStatus(Room room, Seat seat) =>
            room.Send(RoomHandlers.MDM_GR_USER, RoomHandlers.SUB_GR_USER_STATUS, RoomHandlers.UserStatus(seat, room));

        /// <summary>Runs a stand-in's move after ServerOptions.StandInDelay, unless the hand moved on (or ended) meanwhile.</summary>
        static void Later(Server server, Room room, Hand hand, string what, Action move)
        {
            int serial = hand.Serial;
            Task.Delay(server.Options.StandInDelay).ContinueWith(_ =>
            {
                lock (server.StateLock)
                {
                    if (room.Closed || room.Hand != hand || hand.Serial != serial || !hand.IsOn) return;
                    try { move(); }
                    catch (Exception e) { server.Log($"game: room {room.Number}: stand-in move '{what}' failed: {e}"); }
                }
            });
        }

        // ---- ready, stand-ins, start ----

        /// <summary>401/2: the seat readies; empty chairs get stand-ins, who ready too; three ready seats start the hand.</summary>
        public static void Ready(Server server, Room room, Seat seat)
        {
            if (room.Hand != null && room.Hand.IsOn)
            {
                Note(server, room, room.Hand, $"{Who(room, seat.Chair)} readies during the hand: ignored");
                return;
            }
            if (room.CurrentRound >= room.Rules.Rounds)
            {
                Note(server, room, null, $"{Who(room, seat.Chair)} readies after the last round ({room.Rules.Rounds}): ignored");
                return;
            }
            seat.Status = UserStatusCode.Ready;
            SendStatus(room, seat);
            Note(server, room, null, $"{Who(room, seat.Chair)} is ready");
            TryStart(server, room);
        }

        /// <summary>
        /// When every player seated is ready (and one at least): stand-ins take the empty chairs and ready, and the hand starts.
        /// Also after a player leaves a table whose other players are ready.
        /// </summary>
        public static void TryStart(Server server, Room room)
        {
            if (room.Closed || (room.Hand != null && room.Hand.IsOn) || room.CurrentRound >= room.Rules.Rounds) return;
            List<Seat> players = room.Taken.Where(s => !s.IsStandIn).ToList();
            if (players.Count == 0 || players.Any(s => s.Status != UserStatusCode.Ready)) return;
            foreach (Seat free in room.Seats.Where(s => s.IsFree).ToList())
                SeatStandIn(server, room, free);
            foreach (Seat standIn in room.Seats.Where(s => s.IsStandIn && s.Status != UserStatusCode.Ready))
            {
                standIn.Status = UserStatusCode.Ready;
                SendStatus(room, standIn);
                Note(server, room, null, $"{Who(room, standIn.Chair)} (stand-in) is ready");
            }
            if (room.IsFull && room.Seats.All(s => s.Status == UserStatusCode.Ready))
                StartHand(server, room);
        }

        /// <summary>Seats one of the stand-in's own players (no connection, a user id no account has) and tells the table.</summary>
        static void SeatStandIn(Server server, Room room, Seat seat)
        {
            uint id = s_nextStandInId++;
            while (server.Accounts.ById(id) != null) id = s_nextStandInId++;
            int number = room.Seats.Count(s => s.IsStandIn) + 1;
            var account = new Account
            {
                Name = $"standin-{room.Number}-{seat.Chair}",
                Nickname = $"机器人{number}",
                UserId = id,
                GameId = id,
                Gender = (byte)(number % 2 == 1 ? 0 : 1),
                PasswordMd5 = "",
            };
            room.Sit(seat, account, null);
            seat.IsStandIn = true;
            room.Send(RoomHandlers.MDM_GR_USER, RoomHandlers.SUB_GR_USER_COME, RoomHandlers.UserCome(seat, room));
            SendStatus(room, seat);
            Note(server, room, null, $"stand-in {account.Nickname} (user {id}) takes chair {seat.Chair}");
        }

        /// <summary>All three ready: statuses PLAYING, the round count, round data, the deal, then cang or play.</summary>
        static void StartHand(Server server, Room room)
        {
            room.CurrentRound++;
            int banker = room.NextBanker < Room.ChairCount ? room.NextBanker : 0;
            var hand = new Hand
            {
                Round = room.CurrentRound,
                Sbg = room.Kind.KindId == 303,
                FiveJing = room.Kind.KindId == 333,
                Banker = banker,
                Seats = room.Seats.Select(s => new HandSeat { Chair = s.Chair, StandIn = s.IsStandIn }).ToArray(),
            };
            room.Hand = hand;
            foreach (Seat seat in room.Seats)
            {
                seat.Status = UserStatusCode.Playing;
                SendStatus(room, seat);
            }
            room.Send(MDM_GF_GAME, GamePackets.SUB_S_ROUND_DATA, GamePackets.RoundData(room));

            List<byte> deck = HuaCards.ShuffledDeck(hand.Sbg, s_random);
            int at = 0;
            for (int k = 0; k < Room.ChairCount; k++)
            {
                int chair = (banker + k) % Room.ChairCount;
                int count = k == 0 ? Hand.HandSize + 1 : Hand.HandSize;
                hand[chair].Cards.AddRange(deck.Skip(at).Take(count));
                at += count;
            }
            hand.Wall = deck.Skip(at).ToList();
            Note(server, room, hand, $"deal ({room.Kind.Name}, {deck.Count} cards, banker {Who(room, banker)}, {hand.Wall.Count} in the wall): " +
                 string.Join(" | ", hand.Seats.Select(s => $"{Who(room, s.Chair)}: {HuaCards.Show(s.Cards)}")));

            (int first, byte mask) = NextCang(hand, banker);
            if (first >= 0)
            {
                hand.Phase = HandPhase.Cang;
                AwaitCang(hand, first, mask);
                SendEach(room, GamePackets.SUB_S_GAME_STARTCANG, c => GamePackets.StartCang(hand, c));
                Note(server, room, hand, $"cang phase: {Who(room, first)} may {MaskText(mask)}");
                PlanCang(server, room, hand);
            }
            else
            {
                hand.Phase = HandPhase.Play;
                AwaitDiscard(server, room, hand, banker);
                SendEach(room, GamePackets.SUB_S_GAME_STARTPLAY, c => GamePackets.StartPlay(hand, c));
                Note(server, room, hand, $"no cang: play, {Who(room, banker)} discards first");
            }
        }

        static string MaskText(byte mask) =>
            mask == 0 ? "nothing" : string.Join("/", new[] { 0x01, 0x02, 0x04, 0x10, 0x20, 0x80 }.Where(b => (mask & b) != 0).Select(HuaCards.OpName));

        // ---- cang ----

        /// <summary>The si-cang / wu-cang a seat may declare now; laizi (SBG, players only) may complete indices 2, 4, 6.</summary>
        static byte CangMask(HandSeat s, bool sbg)
        {
            byte mask = 0;
            for (byte index = 0; index < 22; index++)
            {
                int n = s.CountOf(index);
                int lz = sbg && !s.StandIn && (index == 2 || index == 4 || index == 6) ? s.UnusedLaizi : 0;
                int replaced = s.LzReplace.Count(r => r == index);
                if (!s.IsCang(index) && n + lz >= 4 && n >= 3) mask |= HuaCards.WIK_SI_CANG;
                if (!s.WuCang.Contains(index) && n + lz + replaced >= 5 && n >= 3) mask |= HuaCards.WIK_WU_CANG;
            }
            return mask;
        }

        /// <summary>The first seat from <paramref name="from"/> on (itself first) that has a cang to declare and did not pass.</summary>
        static (int chair, byte mask) NextCang(Hand hand, int from)
        {
            for (int k = 0; k < Room.ChairCount; k++)
            {
                HandSeat s = hand[(from + k) % Room.ChairCount];
                if (s.PassedCang) continue;
                byte mask = CangMask(s, hand.Sbg);
                if (mask != 0) return (s.Chair, mask);
            }
            return (-1, 0);
        }

        static void AwaitCang(Hand hand, int chair, byte mask)
        {
            hand.Wait = HandWait.Cang;
            hand.ActionUser = chair;
            hand.ActionMask = mask;
            hand.ActionCard = 0;
        }

        static void PlanCang(Server server, Room room, Hand hand)
        {
            if (!hand[hand.ActionUser].StandIn) return;
            int chair = hand.ActionUser;
            Later(server, room, hand, "cang", () =>
            {
                HandSeat s = hand[chair];
                byte index = Enumerable.Range(0, 22).Select(i => (byte)i).FirstOrDefault(i => s.CountOf(i) == 5 && !s.WuCang.Contains(i), (byte)0xFF);
                byte op = HuaCards.WIK_WU_CANG;
                if (index == 0xFF)
                {
                    op = HuaCards.WIK_SI_CANG;
                    index = Enumerable.Range(0, 22).Select(i => (byte)i).First(i => s.CountOf(i) >= 4 && !s.IsCang(i));
                }
                byte[] refill = ApplyCang(hand, chair, op, index, 0);
                Note(server, room, hand, $"{Who(room, chair)} (stand-in) {HuaCards.OpName(op)} {HuaCards.Name(HuaCards.Value(index))}{RefillText(refill)}");
                AfterCang(server, room, hand, chair, op, HuaCards.Value(index), refill);
            });
        }

        static string RefillText(byte[] refill) => refill.Length == 0 ? "" : $", refilled {HuaCards.Show(refill)}";

        /// <summary>Whether a seat may declare <paramref name="op"/> on an index, using <paramref name="laizi"/> of its laizi.</summary>
        static string CangProblem(Hand hand, HandSeat s, byte op, byte index, int laizi)
        {
            if (index >= 22) return "not a card that can be cang'd";
            if (laizi > 0 && (!hand.Sbg || !(index == 2 || index == 4 || index == 6))) return "laizi only complete 三 五 七 in 双别杠";
            if (laizi > s.UnusedLaizi) return $"{laizi} laizi asked, {s.UnusedLaizi} unused";
            int n = s.CountOf(index), replaced = s.LzReplace.Count(r => r == index);
            if (op == HuaCards.WIK_SI_CANG)
                return s.IsCang(index) ? "already cang'd" : n + laizi < 4 ? $"holds {n} (+{laizi} laizi) of it" : null;
            if (op == HuaCards.WIK_WU_CANG)
                return s.WuCang.Contains(index) ? "already wu-cang'd" : n + laizi + replaced < 5 ? $"holds {n} (+{laizi + replaced} laizi) of it" : null;
            return $"{HuaCards.OpName(op)} is no cang";
        }

        /// <summary>Records a cang and refills the hand from the wall; returns the refill cards.</summary>
        static byte[] ApplyCang(Hand hand, int chair, byte op, byte index, int laizi)
        {
            HandSeat s = hand[chair];
            bool upgrade = op == HuaCards.WIK_WU_CANG && s.SiCang.Contains(index);
            if (op == HuaCards.WIK_SI_CANG) s.SiCang.Add(index);
            else s.WuCang.Add(index);
            for (int i = 0; i < s.LzReplace.Length && laizi > 0; i++)
                if (s.LzReplace[i] == 0xFF) { s.LzReplace[i] = index; laizi--; }
            int count = Math.Min(op == HuaCards.WIK_SI_CANG || upgrade ? 1 : 2, hand.Wall.Count);
            byte[] refill = hand.Wall.Skip(hand.Wall.Count - count).Reverse().ToArray();
            hand.Wall.RemoveRange(hand.Wall.Count - count, count);
            s.Cards.AddRange(refill);
            return refill;
        }

        /// <summary>The refill: the cards to the cang seat, to the others as many 0xFF (the count keeps their cards-left label right).</summary>
        static void SendRefill(Room room, int chair, byte[] refill)
        {
            if (refill.Length == 0) return;
            SendEach(room, GamePackets.SUB_S_SEND_CANGCARD, c =>
                GamePackets.SendCangCard(chair, c == chair ? refill.Concat(new byte[2]).Take(2).ToArray() : refill.Select(_ => (byte)0xFF).Concat(new byte[2]).Take(2).ToArray()));
        }

        /// <summary>400/2 CMD_C_CangCard (SBG: + bFourToFive, cbLaiZiCount, cbLZReplace).</summary>
        public static void OnCang(Server server, Room room, Seat seat, byte op, byte card, byte laizi)
        {
            Hand hand = room.Hand;
            if (hand == null || hand.Phase != HandPhase.Cang || hand.Wait != HandWait.Cang || hand.ActionUser != seat.Chair)
            {
                Note(server, room, hand, $"{Who(room, seat.Chair)} cang {HuaCards.OpName(op)} {HuaCards.Name(card)}: not awaited, ignored");
                return;
            }
            HandSeat s = hand[seat.Chair];
            if (op != 0)
            {
                byte index = card == HuaCards.Laizi ? (byte)0xFF : HuaCards.Index(card);
                string problem = (hand.ActionMask & op) == 0 ? $"{HuaCards.OpName(op)} was not offered ({MaskText(hand.ActionMask)})" : CangProblem(hand, s, op, index, laizi);
                if (problem == null)
                {
                    byte[] refill = ApplyCang(hand, seat.Chair, op, index, laizi);
                    Note(server, room, hand, $"{Who(room, seat.Chair)} {HuaCards.OpName(op)} {HuaCards.Name(HuaCards.Value(index))}" +
                         (laizi > 0 ? $" with {laizi} laizi" : "") + RefillText(refill));
                    AfterCang(server, room, hand, seat.Chair, op, HuaCards.Value(index), refill);
                    return;
                }
                Note(server, room, hand, $"{Who(room, seat.Chair)} {HuaCards.OpName(op)} {HuaCards.Name(card)} refused: {problem}; taken as a pass");
            }
            s.PassedCang = true;
            Note(server, room, hand, $"{Who(room, seat.Chair)} passes the cang");
            AfterCang(server, room, hand, seat.Chair, 0, 0, Array.Empty<byte>());
        }

        /// <summary>After a cang (or a pass): the refill, then the cang result naming the next seat to cang, or the banker to play.</summary>
        static void AfterCang(Server server, Room room, Hand hand, int chair, byte op, byte card, byte[] refill)
        {
            hand.Serial++;
            SendRefill(room, chair, refill);
            (int next, byte mask) = NextCang(hand, chair);
            if (next >= 0)
            {
                AwaitCang(hand, next, mask);
                room.Send(MDM_GF_GAME, GamePackets.SUB_S_CANG_RESULT, GamePackets.CangResult(hand.Sbg, chair, op, card, next, mask, hand[chair].LzReplace));
                Note(server, room, hand, $"next: {Who(room, next)} may {MaskText(mask)}");
                PlanCang(server, room, hand);
                return;
            }
            hand.Phase = HandPhase.Play;
            room.Send(MDM_GF_GAME, GamePackets.SUB_S_CANG_RESULT, GamePackets.CangResult(hand.Sbg, chair, op, card, hand.Banker, 0, hand[chair].LzReplace));
            Note(server, room, hand, $"cang phase over: play, {Who(room, hand.Banker)} discards first");
            AwaitDiscard(server, room, hand, hand.Banker);
        }

        // ---- play ----

        static void AwaitDiscard(Server server, Room room, Hand hand, int chair)
        {
            hand.Wait = HandWait.Discard;
            hand.ActionUser = chair;
            hand.ActionMask = 0;
            hand.ActionCard = 0;
            if (!hand[chair].StandIn) return;
            Later(server, room, hand, "discard", () =>
            {
                HandSeat s = hand[chair];
                byte card = s.MayDiscard(s.LastDrawn) ? s.LastDrawn : (byte)0;
                if (card == 0)
                {
                    byte[] allowed = s.Cards.Where(s.MayDiscard).Distinct().ToArray();
                    byte[] singles = allowed.Where(c => s.CountOf(HuaCards.Index(c)) == 1).ToArray();
                    byte[] pool = singles.Length > 0 ? singles : allowed.Length > 0 ? allowed : s.Cards.Where(c => c != HuaCards.Laizi).ToArray();
                    if (pool.Length == 0)
                    {
                        Note(server, room, hand, $"{Who(room, chair)} (stand-in) has nothing to discard: the turn passes");
                        Draw(server, room, hand, Hand.Next(chair));
                        return;
                    }
                    card = pool[s_random.Next(pool.Length)];
                }
                Discard(server, room, hand, chair, card);
            });
        }

        /// <summary>400/1 CMD_C_OutCard.</summary>
        public static void OnOutCard(Server server, Room room, Seat seat, byte card)
        {
            Hand hand = room.Hand;
            if (hand == null || hand.Phase != HandPhase.Play || hand.ActionUser != seat.Chair ||
                (hand.Wait != HandWait.Discard && hand.Wait != HandWait.DrawChoice))
            {
                Note(server, room, hand, $"{Who(room, seat.Chair)} discards {HuaCards.Name(card)} out of turn: ignored");
                return;
            }
            HandSeat s = hand[seat.Chair];
            if (!s.MayDiscard(card))
            {
                string why = card == HuaCards.Laizi ? "the laizi cannot be played" : !s.Cards.Contains(card) ? "not in the hand" : "a cang'd card";
                Note(server, room, hand, $"{Who(room, seat.Chair)} discards {HuaCards.Name(card)}: refused ({why})");
                return;
            }
            if (hand.Wait == HandWait.DrawChoice)
                Note(server, room, hand, $"{Who(room, seat.Chair)} lets {MaskText(hand.ActionMask)} go");
            Discard(server, room, hand, seat.Chair, card);
        }

        static void Discard(Server server, Room room, Hand hand, int chair, byte card)
        {
            hand.Serial++;
            HandSeat s = hand[chair];
            s.Cards.Remove(card);
            s.Discards.Add(card);
            hand.LastOutCard = card;
            hand.LastOutUser = chair;
            hand.Wait = HandWait.None;
            room.Send(MDM_GF_GAME, GamePackets.SUB_S_OUT_CARD, GamePackets.OutCard(chair, card));
            if (!s.StandIn) SendTo(room, chair, GamePackets.SUB_S_USER_CARD, GamePackets.UserCard(s));
            Note(server, room, hand, $"{Who(room, chair)} discards {HuaCards.Name(card)} ({s.Cards.Count} in hand)");

            for (int k = 1; k < Room.ChairCount; k++)
            {
                int c = (chair + k) % Room.ChairCount;
                HandSeat t = hand[c];
                if (t.StandIn) continue;
                byte mask = (byte)(ClaimMask(t, card) | (s.StandIn && hand.Wall.Count < Room.ChairCount ? HuaCards.WIK_CHI_HU : 0));
                if (mask == 0) continue;
                hand.Wait = HandWait.Claim;
                hand.ActionUser = c;
                hand.ActionMask = mask;
                hand.ActionCard = card;
                HuItem hu = (mask & HuaCards.WIK_CHI_HU) != 0 ? HandReader.Read(t.Cards.Append(card).ToList(), t.Weaves, t.SiCang, t.WuCang, t.LzReplace, hand.FiveJing) : null;
                SendTo(room, c, GamePackets.SUB_S_OPERATE_NOTIFY, GamePackets.OperateNotify(hand.Sbg, chair, mask, card, hu));
                Note(server, room, hand, $"{Who(room, c)} may {MaskText(mask)} the {HuaCards.Name(card)}" + (hu != null ? $" [{hu.Text}]" : ""));
                return;
            }
            Draw(server, room, hand, Hand.Next(chair));
        }

        /// <summary>dui / san-zhao / si-zhao on a discard: two / three / four of its card in the hand, not cang'd.</summary>
        static byte ClaimMask(HandSeat s, byte card)
        {
            if (card == HuaCards.Laizi) return 0;
            byte index = HuaCards.Index(card);
            if (s.IsCang(index)) return 0;
            int n = s.CountOf(index);
            byte mask = 0;
            if (n >= 2) mask |= HuaCards.WIK_DUI;
            if (n >= 3) mask |= HuaCards.WIK_SAN_ZHAO;
            if (n >= 4) mask |= HuaCards.WIK_SI_ZHAO;
            return mask;
        }

        static void Draw(Server server, Room room, Hand hand, int chair)
        {
            if (hand.Wall.Count == 0)
            {
                Note(server, room, hand, "the wall is empty");
                End(server, room, hand, Invalid, 0, Invalid);
                return;
            }
            hand.Serial++;
            HandSeat s = hand[chair];
            byte card = hand.Wall[^1];
            hand.Wall.RemoveAt(hand.Wall.Count - 1);
            s.Cards.Add(card);
            s.LastDrawn = card;
            bool last = hand.Wall.Count < Room.ChairCount;   // no further draw for this seat
            byte mask = 0;
            if (!s.StandIn)
            {
                if (last) mask |= HuaCards.WIK_CHI_HU;
                mask |= DrawCangMask(s, card);
            }
            HuItem hu = (mask & HuaCards.WIK_CHI_HU) != 0 ? HandReader.Read(s.Cards, s.Weaves, s.SiCang, s.WuCang, s.LzReplace, hand.FiveJing) : null;
            hand.ActionUser = chair;
            hand.ActionCard = card;
            hand.ActionMask = mask;
            hand.Wait = mask != 0 ? HandWait.DrawChoice : HandWait.Discard;
            SendEach(room, GamePackets.SUB_S_SEND_CARD, c =>
                c == chair ? GamePackets.SendCard(hand.Sbg, chair, card, mask, last, hu) : GamePackets.SendCard(hand.Sbg, chair, 0xFF, 0, last, null));
            Note(server, room, hand, $"{Who(room, chair)} draws {HuaCards.Name(card)} ({hand.Wall.Count} left)" +
                 (mask != 0 ? $"; offered {MaskText(mask)}" : "") + (hu != null ? $" [{hu.Text}]" : ""));
            if (s.StandIn) AwaitDiscard(server, room, hand, chair);
        }

        /// <summary>si-cang / wu-cang a draw completes, or gan-ta (sent as wu-cang 0x20) on the fifth card of a san-zhao weave.</summary>
        static byte DrawCangMask(HandSeat s, byte card)
        {
            if (card == HuaCards.Laizi) return 0;
            byte index = HuaCards.Index(card);
            int n = s.CountOf(index);
            byte mask = 0;
            if (n >= 4 && !s.IsCang(index)) mask |= HuaCards.WIK_SI_CANG;
            if (n == 5 && !s.WuCang.Contains(index)) mask |= HuaCards.WIK_WU_CANG;
            if (n >= 1 && s.Weaves.Any(w => w.Kind == HuaCards.WIK_SAN_ZHAO && HuaCards.Index(w.Card) == index)) mask |= HuaCards.WIK_WU_CANG;
            return mask;
        }

        /// <summary>Removes <paramref name="count"/> cards of an index from a hand, plain ones first (as Game.CmdGameOperateResult); returns the hua removed.</summary>
        static int RemoveOf(HandSeat s, byte index, int count)
        {
            int hua = 0;
            for (int i = 0; i < count; i++)
            {
                byte plain = HuaCards.Value(index);
                if (s.Cards.Remove(plain)) continue;
                byte huaCard = (byte)(0x10 | (plain & 0x0F));
                if (index < 10 && s.Cards.Remove(huaCard)) hua++;
            }
            return hua;
        }

        /// <summary>400/3 CMD_C_OperateCard (SBG: + bFourToFive, cbLaiZiCount, cbLZReplace).</summary>
        public static void OnOperate(Server server, Room room, Seat seat, byte op, byte card, byte laizi)
        {
            Hand hand = room.Hand;
            int chair = seat.Chair;
            if (hand == null || hand.Phase != HandPhase.Play || hand.ActionUser != chair ||
                (hand.Wait != HandWait.Claim && hand.Wait != HandWait.DrawChoice))
            {
                Note(server, room, hand, $"{Who(room, chair)} operates {HuaCards.OpName(op)} {HuaCards.Name(card)}: nothing offered, ignored");
                return;
            }
            HandSeat s = hand[chair];
            if (op != 0 && (hand.ActionMask & op) == 0)
            {
                Note(server, room, hand, $"{Who(room, chair)} operates {HuaCards.OpName(op)}: not offered ({MaskText(hand.ActionMask)}), ignored");
                return;
            }

            if (hand.Wait == HandWait.Claim)
            {
                int provider = hand.LastOutUser;
                byte discard = hand.ActionCard;
                if (op == 0)
                {
                    hand.Serial++;
                    SendTo(room, chair, GamePackets.SUB_S_OPERATE_RESULT,
                        GamePackets.OperateResult(hand.Sbg, chair, provider, 0, discard, 0, Hand.Next(provider), 0, s.LzReplace));
                    Note(server, room, hand, $"{Who(room, chair)} passes on the {HuaCards.Name(discard)}");
                    Draw(server, room, hand, Hand.Next(provider));
                    return;
                }
                List<byte> pile = hand[provider].Discards;
                if (pile.Count > 0 && pile[^1] == discard) pile.RemoveAt(pile.Count - 1);
                if (op == HuaCards.WIK_CHI_HU)
                {
                    s.Cards.Add(discard);
                    Note(server, room, hand, $"{Who(room, chair)} hu on {Who(room, provider)}'s {HuaCards.Name(discard)}");
                    End(server, room, hand, chair, discard, provider);
                    return;
                }
                byte index = HuaCards.Index(discard);
                int need = op == HuaCards.WIK_DUI ? 2 : op == HuaCards.WIK_SAN_ZHAO ? 3 : 4;
                int hua = RemoveOf(s, index, need) + (HuaCards.IsHua(discard) ? 1 : 0);
                var weave = new Weave { Kind = op, Card = HuaCards.Value(index), HuaCount = (byte)hua, Provider = provider };
                s.Weaves.Add(weave);
                hand.Serial++;
                room.Send(MDM_GF_GAME, GamePackets.SUB_S_OPERATE_RESULT,
                    GamePackets.OperateResult(hand.Sbg, chair, provider, op, discard, (byte)hua, chair, 0, s.LzReplace));
                Note(server, room, hand, $"{Who(room, chair)} takes {Who(room, provider)}'s {HuaCards.Name(discard)}: {weave}; discards next");
                AwaitDiscard(server, room, hand, chair);
                return;
            }

            // a draw choice
            if (op == HuaCards.WIK_CHI_HU)
            {
                Note(server, room, hand, $"{Who(room, chair)} hu on {HuaCards.Name(hand.ActionCard)} (self-drawn)");
                End(server, room, hand, chair, hand.ActionCard, chair);
                return;
            }
            if (op == 0)
            {
                hand.Serial++;
                SendTo(room, chair, GamePackets.SUB_S_OPERATE_RESULT,
                    GamePackets.OperateResult(hand.Sbg, chair, chair, 0, 0, 0, chair, 0, s.LzReplace));
                Note(server, room, hand, $"{Who(room, chair)} lets {MaskText(hand.ActionMask)} go");
                AwaitDiscard(server, room, hand, chair);
                return;
            }
            if (op == HuaCards.WIK_SI_CANG || op == HuaCards.WIK_WU_CANG)
            {
                byte index = card == HuaCards.Laizi || card == 0 ? HuaCards.Index(hand.ActionCard) : HuaCards.Index(card);
                Weave zhao = s.Weaves.FirstOrDefault(w => w.Kind == HuaCards.WIK_SAN_ZHAO && HuaCards.Index(w.Card) == index);
                if (op == HuaCards.WIK_WU_CANG && zhao != null && s.CountOf(index) >= 1)
                {
                    // gan-ta: the fifth card joins the san-zhao weave, which the client turns from kind 2 into 32
                    int hua = RemoveOf(s, index, 1);
                    zhao.Kind = HuaCards.WIK_WU_CANG;
                    zhao.HuaCount = (byte)(zhao.HuaCount + hua);
                    hand.Serial++;
                    room.Send(MDM_GF_GAME, GamePackets.SUB_S_OPERATE_RESULT,
                        GamePackets.OperateResult(hand.Sbg, chair, chair, op, zhao.Card, zhao.HuaCount, chair, 0, s.LzReplace));
                    Note(server, room, hand, $"{Who(room, chair)} gan-ta {HuaCards.Name(zhao.Card)}: {zhao}");
                    AwaitDiscard(server, room, hand, chair);
                    return;
                }
                string problem = CangProblem(hand, s, op, index, laizi);
                if (problem != null)
                {
                    Note(server, room, hand, $"{Who(room, chair)} {HuaCards.OpName(op)} {HuaCards.Name(card)} refused: {problem}");
                    return;
                }
                byte[] refill = ApplyCang(hand, chair, op, index, laizi);
                byte huaOf = (byte)s.Cards.Count(c => HuaCards.IsHua(c) && HuaCards.Index(c) == index);
                hand.Serial++;
                room.Send(MDM_GF_GAME, GamePackets.SUB_S_OPERATE_RESULT,
                    GamePackets.OperateResult(hand.Sbg, chair, chair, op, HuaCards.Value(index), huaOf, chair, 0, s.LzReplace));
                SendRefill(room, chair, refill);
                Note(server, room, hand, $"{Who(room, chair)} {HuaCards.OpName(op)} {HuaCards.Name(HuaCards.Value(index))}{RefillText(refill)}; discards next");
                AwaitDiscard(server, room, hand, chair);
                return;
            }
            Note(server, room, hand, $"{Who(room, chair)} operates {HuaCards.OpName(op)} after a draw: not handled, ignored");
        }

        // ---- the end ----

        /// <summary>Ends the hand: winner and provider (the winner when self-drawn) or a draw (INVALID_CHAIR); scores, statuses, running scores, all-rounds end.</summary>
        static void End(Server server, Room room, Hand hand, int winner, byte huCard, int provider)
        {
            hand.Serial++;
            hand.Phase = HandPhase.Ended;
            hand.Wait = HandWait.None;
            hand.Winner = winner;
            hand.Provider = provider;
            HuItem hu = null;
            if (winner < Room.ChairCount)
            {
                HandSeat w = hand[winner];
                hu = HandReader.Read(w.Cards, w.Weaves, w.SiCang, w.WuCang, w.LzReplace, hand.FiveJing);
                long unit = (room.Rules.ScoreKind == 2 ? hu.Points : hu.HuScore) * GamePackets.CellScore;
                for (int c = 0; c < Room.ChairCount; c++)
                    if (c != winner) { hand.Scores[c] -= unit; hand.Scores[winner] += unit; }
            }
            room.Send(MDM_GF_GAME, GamePackets.SUB_S_GAME_END, GamePackets.GameEnd(hand, huCard, hu));

            foreach (Seat seat in room.Seats)
            {
                seat.Score += hand.Scores[seat.Chair];
                if (seat.Chair == winner)
                {
                    seat.Totals.Hu++;
                    if (provider == winner) seat.Totals.ZiMo++;
                    seat.Totals.Po += hu.HuScore;
                }
                else if (seat.Chair == provider) seat.Totals.FangPao++;
                if (!seat.IsFree) seat.Status = UserStatusCode.Sit;
            }
            foreach (Seat seat in room.Taken) SendStatus(room, seat);
            room.Send(MDM_GF_GAME, GamePackets.SUB_S_SEND_USER_SCORE, GamePackets.PlayerScore(room, hand.Scores));
            room.NextBanker = winner < Room.ChairCount ? winner : hand.Banker;
            Note(server, room, hand, (winner < Room.ChairCount ? $"end: {Who(room, winner)} wins, {hu.Text}" : "end: a draw (荒庄)") +
                 $"; scores {string.Join(" ", hand.Scores)}; totals {string.Join(" ", room.Seats.Select(s => s.Score))}; next banker chair {room.NextBanker}");
            if (room.CurrentRound >= room.Rules.Rounds)
            {
                room.Send(MDM_GF_GAME, GamePackets.SUB_S_ALL_GAME_ROUNDS_END, GamePackets.AllRoundsEnd(room));
                Note(server, room, hand, $"all {room.Rules.Rounds} rounds played: " +
                     string.Join(", ", room.Seats.Select(s => $"{Who(room, s.Chair)} {s.Score} ({s.Totals.Hu} hu, {s.Totals.ZiMo} zimo, {s.Totals.Po} po)")) +
                     "; the room is over and its seats are freed");
                room.Close();
            }
        }

        /// <summary>Stops a hand without a result (the room is dismissed).</summary>
        public static void Abort(Server server, Room room, string why)
        {
            Hand hand = room.Hand;
            if (hand == null || !hand.IsOn) return;
            hand.Serial++;
            hand.Phase = HandPhase.Ended;
            hand.Wait = HandWait.None;
            Note(server, room, hand, $"hand stopped: {why}");
        }

        // ---- the scene (401/1) ----

        /// <summary>The game status (CMD_GF_Option.bGameStatus) and the scene for one chair, from the hand in progress.</summary>
        public static (byte status, byte[] scene) Scene(Room room, int chair)
        {
            Hand hand = room.Hand;
            if (hand == null || !hand.IsOn || chair >= Room.ChairCount)
                return (GamePackets.GS_FREE, GamePackets.StatusFree(room.CurrentRound == 0 ? Invalid : room.NextBanker));
            if (hand.Phase == HandPhase.Cang)
                return (GamePackets.GS_CANG, GamePackets.StatusCang(hand, chair));
            HandSeat s = hand[chair];
            HuItem hu = hand.ActionUser == chair && hand.Wait == HandWait.DrawChoice && (hand.ActionMask & HuaCards.WIK_CHI_HU) != 0
                ? HandReader.Read(s.Cards, s.Weaves, s.SiCang, s.WuCang, s.LzReplace, hand.FiveJing) : null;
            return (GamePackets.GS_PLAY, GamePackets.StatusPlay(hand, chair, hu));
        }

        public static string Describe(Room room, int chair)
        {
            Hand hand = room.Hand;
            if (hand == null || !hand.IsOn) return "free";
            HandSeat s = hand[chair];
            return $"{hand.Phase}, waiting {hand.Wait} of chair {hand.ActionUser} ({MaskText(hand.ActionMask)}), {s.Cards.Count} cards, " +
                   $"{s.Weaves.Count} weaves, {s.CangCount} cangs, {hand.Wall.Count} in the wall";
        }
    }
}
