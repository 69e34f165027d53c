// Stand-in for the game's servers, written for this build. It is NOT the Huapai rules engine: a simplified dealer and
// referee. This file: the card encoding of the client's GameLogic / GameConst.CardValue, the weave kinds, and a simple
// split of a hand into GameLogic-style weaves with hu points the stand-in computes (not the real 胡息 rules).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// Card values as the client encodes them (GameLogic.cs): 0x01..0x0A 乙..十 (index 0-9), 0x11/0x13/0x15/0x17/0x19 the hua
    /// copies of 乙 三 五 七 九, 0x21..0x2C 孔..子 (index 10-21), 0x31 the laizi (index 22, SBG only).
    /// </summary>
    public static class HuaCards
    {
        public const byte Laizi = 0x31;          // ZPCardValue.LZCard
        public const byte LaiziIndex = 22;
        public const int IndexCount = 23;

        // Operation / weave codes (GameLogic.WIK_*).
        public const byte WIK_NULL = 0x00, WIK_DUI = 0x01, WIK_SAN_ZHAO = 0x02, WIK_SI_ZHAO = 0x04, WIK_GAN_TA = 0x08,
                          WIK_SI_CANG = 0x10, WIK_WU_CANG = 0x20, WIK_QI_TA = 0x40, WIK_CHI_HU = 0x80;

        /// <summary>GameConst.CardValue (Assets/Scripts/Game/GameEndView.cs): 110 cards, then the two laizi of SBG.</summary>
        public static readonly byte[] Deck =
        {
            0x01, 0x01, 0x01, 0x11, 0x11,  0x02, 0x02, 0x02, 0x02, 0x02,  0x03, 0x03, 0x03, 0x13, 0x13,
            0x04, 0x04, 0x04, 0x04, 0x04,  0x05, 0x05, 0x05, 0x15, 0x15,  0x06, 0x06, 0x06, 0x06, 0x06,
            0x07, 0x07, 0x07, 0x17, 0x17,  0x08, 0x08, 0x08, 0x08, 0x08,  0x09, 0x09, 0x09, 0x19, 0x19,
            0x0A, 0x0A, 0x0A, 0x0A, 0x0A,  0x21, 0x21, 0x21, 0x21, 0x21,  0x22, 0x22, 0x22, 0x22, 0x22,
            0x23, 0x23, 0x23, 0x23, 0x23,  0x24, 0x24, 0x24, 0x24, 0x24,  0x25, 0x25, 0x25, 0x25, 0x25,
            0x26, 0x26, 0x26, 0x26, 0x26,  0x27, 0x27, 0x27, 0x27, 0x27,  0x28, 0x28, 0x28, 0x28, 0x28,
            0x29, 0x29, 0x29, 0x29, 0x29,  0x2A, 0x2A, 0x2A, 0x2A, 0x2A,  0x2B, 0x2B, 0x2B, 0x2B, 0x2B,
            0x2C, 0x2C, 0x2C, 0x2C, 0x2C,  0x31, 0x31,
        };

        /// <summary>GameConst.CardIndex: the card names by index.</summary>
        static readonly string[] Names = { "乙", "二", "三", "四", "五", "六", "七", "八", "九", "十", "孔", "已", "上", "大", "人", "土", "化", "千", "可", "知", "礼", "子", "癞" };

        /// <summary>A shuffled deck: 110 cards (三精, 五精) or 112 with the two laizi (双别杠).</summary>
        public static List<byte> ShuffledDeck(bool sbg, Random random)
        {
            List<byte> deck = Deck.Take(sbg ? 112 : 110).ToList();
            for (int i = deck.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                (deck[i], deck[j]) = (deck[j], deck[i]);
            }
            return deck;
        }

        /// <summary>GameLogic.SwitchValue2Index.</summary>
        public static byte Index(byte value)
        {
            if (value == Laizi) return LaiziIndex;
            int color = (value & 0xF0) >> 4, number = value & 0x0F;
            return (byte)(color == 0 || color == 1 ? number - 1 : number + 9);
        }

        /// <summary>The plain card of an index (GameLogic.SwitchIndex2Value, with 22 → 0x31).</summary>
        public static byte Value(int index) => index == LaiziIndex ? Laizi : index < 10 ? (byte)(index + 1) : (byte)(0x20 | (index - 9));

        public static bool IsHua(byte value) => value != 0 && (value & 0xF0) == 0x10;

        public static string Name(byte value) =>
            value == 0 ? "-" : value == 0xFF ? "?" : Index(value) < IndexCount ? Names[Index(value)] + (IsHua(value) ? "花" : "") : $"0x{value:X2}";

        public static string Show(IEnumerable<byte> values) => string.Join(" ", values.OrderBy(Index).ThenBy(v => v).Select(Name));

        public static string OpName(int op) => op switch
        {
            WIK_NULL => "pass", WIK_DUI => "dui", WIK_SAN_ZHAO => "san-zhao", WIK_SI_ZHAO => "si-zhao", WIK_GAN_TA => "gan-ta",
            WIK_SI_CANG => "si-cang", WIK_WU_CANG => "wu-cang", WIK_QI_TA => "qi-ta", WIK_CHI_HU => "hu", _ => $"op 0x{op:X2}",
        };

        /// <summary>The QI_TA weaves of GameLogic.GetWeave: center index → its three indices (runs 0-7 and the six phrases).</summary>
        public static readonly (byte center, byte[] cards)[] QiTa =
            Enumerable.Range(0, 8).Select(i => ((byte)i, new[] { (byte)i, (byte)(i + 1), (byte)(i + 2) }))
            .Concat(new (byte, byte[])[]
            {
                (10, new byte[] { 10, 0, 11 }),   // 孔乙已
                (12, new byte[] { 12, 13, 14 }),  // 上大人
                (15, new byte[] { 6, 9, 15 }),    // 七十土
                (16, new byte[] { 16, 2, 17 }),   // 化三千
                (18, new byte[] { 18, 19, 20 }),  // 可知礼
                (21, new byte[] { 7, 8, 21 }),    // 八九子
            }).ToArray();
    }

    /// <summary>An open weave on the table (CMD_WeaveItem): dui / san-zhao / si-zhao on a claimed discard, or a gan-ta.</summary>
    public sealed class Weave
    {
        public byte Kind;          // WIK_DUI, WIK_SAN_ZHAO, WIK_SI_ZHAO; WIK_WU_CANG (32) after a gan-ta, as the client turns it
        public byte Card;          // the plain card value (cbCenterCard on the wire)
        public byte HuaCount;      // hua cards in the weave
        public int Provider;       // who discarded the claimed card
        public int CardCount => Kind == HuaCards.WIK_DUI ? 3 : Kind == HuaCards.WIK_SAN_ZHAO ? 4 : 5;
        public override string ToString() => $"{HuaCards.OpName(Kind)} {HuaCards.Name(Card)}" + (HuaCount > 0 ? $" ({HuaCount} hua)" : "");
    }

    /// <summary>CMD_HuCardItem (29 bytes; SBG adds cbLZReplace[2]): the weaves the client shows for a hu.</summary>
    public sealed class HuItem
    {
        public byte[] YaKou = { 0, 0 };
        public byte[] WeaveKind = new byte[8];
        public byte[] CenterCard = new byte[8];   // indices; 0xFF for an unused slot
        public byte[] HuaCount = new byte[8];
        public byte HuPoint, HuScore;
        public byte GoldCard;                     // an index: the jing held most of; 0xFF: none held ("无主精")
        public byte[] LzReplace = { 0xFF, 0xFF };
        /// <summary>The hu points before the byte cut (lHuPoint of the hand end).</summary>
        public int Points;
        public string Text = "";

        /// <summary>An item that shows nothing (as CMD_HuCardItem.GetInstance: zeros), sent where no hu is offered.</summary>
        public static HuItem Empty() => new HuItem();

        public void Write(PacketWriter w, bool sbg)
        {
            w.WriteBytes(YaKou, 2).WriteBytes(WeaveKind, 8).WriteBytes(CenterCard, 8).WriteBytes(HuaCount, 8)
             .WriteByte(HuPoint).WriteByte(HuScore).WriteByte(GoldCard);
            if (sbg) w.WriteBytes(LzReplace, 2);
        }
    }

    /// <summary>
    /// The stand-in's hand reading: not the real hu rules. It lists the seat's open weaves first (the client draws that many
    /// from its operate area), then splits the hand greedily into cang groups, triples (shown as dui), qi-ta runs and phrases,
    /// a pair as the ya-kou, at most 8 weaves. Hu points: open dui 2, hand triple 3, san-zhao 6, si-zhao / gan-ta 10,
    /// si-cang 8, wu-cang 12, qi-ta 1, ya-kou pair 1, +1 a hua card; at least 17 (the stand-in's hu is always allowed).
    /// 坡 (HuScore) = 1 + (points − 17) / 5, the client's own formula (HuaPaiGameEndView.SetUserInfo).
    /// </summary>
    public static class HandReader
    {
        public const int MinHuPoints = 17;

        public static HuItem Read(IReadOnlyList<byte> hand, IReadOnlyList<Weave> weaves, IEnumerable<byte> siCang, IEnumerable<byte> wuCang, byte[] lzReplace, bool fiveJing)
        {
            var item = new HuItem();
            for (int i = 0; i < 8; i++) item.CenterCard[i] = 0xFF;
            if (lzReplace != null) item.LzReplace = (byte[])lzReplace.Clone();
            var parts = new List<string>();
            int slot = 0, points = 0;

            void Add(byte kind, byte index, int hua, int value, string text)
            {
                if (slot >= 8) return;
                item.WeaveKind[slot] = kind;
                item.CenterCard[slot] = index;
                item.HuaCount[slot] = (byte)hua;
                slot++;
                points += value + hua;
                parts.Add(text);
            }

            foreach (Weave w in weaves)
            {
                int value = w.Kind switch { HuaCards.WIK_DUI => 2, HuaCards.WIK_SAN_ZHAO => 6, _ => 10 };
                Add(w.Kind, HuaCards.Index(w.Card), w.HuaCount, value, w.ToString());
            }

            int[] count = new int[HuaCards.IndexCount], hua = new int[HuaCards.IndexCount];
            foreach (byte card in hand.Where(c => c != 0 && c != HuaCards.Laizi))
            {
                count[HuaCards.Index(card)]++;
                if (HuaCards.IsHua(card)) hua[HuaCards.Index(card)]++;
            }
            int TakeHua(int index, int n) { int h = Math.Min(hua[index], n); hua[index] -= h; return h; }
            int Held(byte index) => count[index] + weaves.Where(w => HuaCards.Index(w.Card) == index).Sum(w => w.CardCount);
            item.GoldCard = (fiveJing ? new byte[] { 0, 2, 4, 6, 8 } : new byte[] { 2, 4, 6 }).Where(i => Held(i) > 0).OrderByDescending(Held).FirstOrDefault((byte)0xFF);

            foreach (byte index in wuCang.Distinct())
                if (count[index] >= 5) { count[index] -= 5; Add(HuaCards.WIK_WU_CANG, index, TakeHua(index, 5), 12, "wu-cang " + HuaCards.Name(HuaCards.Value(index))); }
            foreach (byte index in siCang.Distinct().Where(i => !wuCang.Contains(i)))
                if (count[index] >= 4) { count[index] -= 4; Add(HuaCards.WIK_SI_CANG, index, TakeHua(index, 4), 8, "si-cang " + HuaCards.Name(HuaCards.Value(index))); }
            for (byte index = 0; index < 22; index++)
                while (count[index] >= 3 && slot < 8) { count[index] -= 3; Add(HuaCards.WIK_DUI, index, TakeHua(index, 3), 3, "triple " + HuaCards.Name(HuaCards.Value(index))); }
            foreach ((byte center, byte[] cards) in HuaCards.QiTa)
                while (slot < 8 && cards.All(c => count[c] >= 1))
                {
                    int h = 0;
                    foreach (byte c in cards) { count[c]--; h += TakeHua(c, 1); }
                    Add(HuaCards.WIK_QI_TA, center, h, 1, "qi-ta " + string.Concat(cards.Select(c => HuaCards.Name(HuaCards.Value(c)))));
                }

            int pair = Array.FindIndex(count, c => c >= 2);
            if (pair >= 0)
            {
                item.YaKou = new[] { (byte)pair, (byte)pair };
                count[pair] -= 2;
                points += 1 + TakeHua(pair, 2);
                parts.Add("ya-kou " + HuaCards.Name(HuaCards.Value(pair)) + "×2");
            }
            else
            {
                int[] left = Enumerable.Range(0, 22).Where(i => count[i] > 0).Take(2).ToArray();
                item.YaKou = new[] { left.Length > 0 ? (byte)left[0] : (byte)0, left.Length > 1 ? (byte)left[1] : left.Length > 0 ? (byte)left[0] : (byte)0 };
                foreach (int i in left) count[i]--;
                parts.Add("ya-kou " + string.Join("", left.Select(i => HuaCards.Name(HuaCards.Value(i)))));
            }

            item.Points = Math.Max(MinHuPoints, points);
            item.HuPoint = (byte)Math.Min(255, item.Points);
            item.HuScore = (byte)Math.Min(255, PoOf(item.Points));
            int leftover = count.Sum();
            item.Text = $"{string.Join(", ", parts)}; {points} points{(points < MinHuPoints ? $" (raised to {MinHuPoints})" : "")}, {item.HuScore} po, {leftover} cards left over";
            return item;
        }

        /// <summary>坡数 of hu points, as HuaPaiGameEndView.SetUserInfo shows it.</summary>
        public static int PoOf(int points) => points <= 0 ? 0 : 1 + (points - MinHuPoints) / 5;
    }
}
