/*
 * Card encoding and combination rules for a three-player game. A card byte keeps its color in the
 * high nibble and its number in the low nibble, and the class converts between these bytes and a
 * compact index used for sprite lookup and sorting. The WIK constants are action bit flags, and
 * two of them also serve as color nibbles: 0x10 for flower cards and 0x20 for indices 10 and up.
 * AnalyzeCang finds groups of four and five in an index-to-count map, and GetWeave expands an
 * action plus a center index into card bytes. CardValueComparer orders boxed card bytes by their
 * index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameLogic
{
    public const byte MASK_COLOR = 0xF0;
    public const byte MASK_VALUE = 0x0F;

    /// <summary>
    /// Action bit flags. The analysis methods OR them together, so one result can hold several.
    /// </summary>
    public const int WIK_NULL = 0x00;
    public const int WIK_DUI = 0x01; //对
    public const int WIK_SAN_ZHAO = 0x02; //三招
    public const int WIK_SI_ZHAO = 0x04; //四招
    public const int WIK_GAN_TA = 0x08; //赶踏
    public const int WIK_SI_CANG = 0x10; //四藏		
    public const int WIK_WU_CANG = 0x20; //五藏
    public const int WIK_QI_TA = 0x40; //起踏
    public const int WIK_CHI_HU = 0x80; //想胡

    /// <summary>
    /// Returned by GetGamePlayerCount; subclasses can assign a different count.
    /// </summary>
    protected int GamePlayerCount = 3;//3人

    public GameLogic() { }

    public virtual byte SwitchValue2Index(byte value)
    {

        // Colors 0 and 1 map number n to index n-1, and any other color maps it to n+9. So 0x05
        // and the flower 0x15 both give 4, while 0x23 gives 12. The single value 0x31 has its own
        // fixed index of 22.
        byte number = (byte)(value & MASK_VALUE);
        byte color = (byte)((value & MASK_COLOR) >> 4);
        if (value == 0x31)
        {
            return 22;
        }
        return (byte)(color == 0 || color == 1 ? number - 1 : number + 9);
    }

    public virtual byte SwitchIndex2Value(byte index)
    {
        if (index >= 0 && index < 10)
        {
            // Indices 0 to 9 become color-0 values 1 to 10. Higher indices take the 0x20 color
            // with number index-9, e.g. 12 gives 0x23, which SwitchValue2Index maps back to 12.
            return (byte)(WIK_NULL | (index + 1));
        }
        else
        {
            return (byte)(WIK_WU_CANG | (index - 9));
        }
    }

    public virtual int GetColor(int value)
    {
        return (value & MASK_COLOR) >> 4;
    }

    public virtual string GetCardSpriteName(byte value)
    {
        int index = SwitchValue2Index(value);
        int color = GetColor(value);
        // Flower cards share the plain card's index, so only the Hua prefix tells them apart, e.g.
        // 0x15 yields Hua plus the name at index 4.
        return (color == 0x01 ? "Hua" : "") + GameConst.CardSpriteName[index];
    }

    public virtual byte Switch2HuaCard(byte value)
    {
        // Forces the color nibble to 1 and keeps the number, e.g. 0x05 becomes 0x15.
        // SwitchHua2Card below strips the color again, back to 0x05.
        return (byte)(WIK_SI_CANG | (value & MASK_VALUE));
    }

    public virtual byte SwitchHua2Card(byte value)
    {
        return (byte)((value & MASK_VALUE));
    }

    public virtual bool IsHuaCard(byte value)
    {
        // A zero byte is excluded first, and then only color 1 counts as flower.
        if (value != 0x00 && (value & MASK_COLOR) == WIK_SI_CANG)
        {
            return true;
        }
        return false;
    }

    public virtual int GetGamePlayerCount()
    {
        return GamePlayerCount;
    }

    #region 藏招

    /// <summary>
    /// Works on a copy of CardsIndex. Keys in WuCangIndex are removed before looking for counts of
    /// exactly five. Keys in SiCangIndex are then removed from the same copy before looking for
    /// counts of four or more, so a five-count key can appear in both lists. The result is ordered
    /// SiCang first, WuCang second.
    /// </summary>
    public List<Dictionary<int, int>> AnalyzeCang(int action, Dictionary<int, int> CardsIndex, List<byte> WuCangIndex, List<byte> SiCangIndex)
    {
        Dictionary<int, int> dicCangCount = new Dictionary<int, int>(CardsIndex);
        foreach (int key in WuCangIndex)
        {
            if (dicCangCount.ContainsKey(key))
                dicCangCount.Remove(key);
        }
        Dictionary<int, int> WuCang = new Dictionary<int, int>();
        int iWuCang = AnalyseWuCang(dicCangCount, ref WuCang);
        foreach (int key in SiCangIndex)
        {
            if (dicCangCount.ContainsKey(key))
                dicCangCount.Remove(key);
        }
        Dictionary<int, int> SiCang = new Dictionary<int, int>();
        int iSiCang = AnalyseSiCang(dicCangCount, ref SiCang);
        return new List<Dictionary<int, int>>() { SiCang, WuCang };
    }

    private int AnalyseWuCang(Dictionary<int, int> cardsIndex, ref Dictionary<int, int> result)
    {
        int action = 0;
        // Keys are copied so the dictionary is only read while iterating. Each key is visited
        // once, so every result entry ends up as 1.
        List<int> keys = new List<int>(cardsIndex.Keys);
        foreach (int key in keys)
        {
            if (cardsIndex[key] == 5)
            {
                if (result.ContainsKey(key))
                    result[key]++;
                else result.Add(key, 1);
                action |= GameLogic.WIK_WU_CANG;
            }
        }
        return action;
    }

    private int AnalyseSiCang(Dictionary<int, int> cardsIndex, ref Dictionary<int, int> result)
    {
        int action = 0;
        List<int> keys = new List<int>(cardsIndex.Keys);
        foreach (int key in keys)
        {
            // Four or more qualifies, unlike the exact five that AnalyseWuCang requires.
            if (cardsIndex[key] >= 4)
            {
                if (result.ContainsKey(key))
                    result[key]++;
                else result.Add(key, 1);
                action |= GameLogic.WIK_SI_CANG;
            }
        }
        return action;
    }
    #endregion

    /// <summary>
    /// 动作返回的牌信息
    /// </summary>
    /// <param name="weaveKind">动作标示</param>
    /// <param name="centerCardIndex">目标牌</param>
    /// <param name="huaCount">花牌个数</param>
    /// <param name="weaveCrad">返回的牌信息</param>
    /// <returns> 返回牌的数目</returns>
    public int GetWeave(int weaveKind, byte centerCardIndex, int huaCount, ref int[] weaveCrad)
    {
        // Reads through Global.CurrGameLogic instead of this instance, so overrides in the current
        // logic decide the values. weaveCrad must hold at least as many slots as the returned
        // count, which is five for the largest kinds. An unknown kind writes nothing and returns
        // 0.
        int cardCount = 0;
        GameLogic CurrGameLogic = Global.CurrGameLogic;
        switch (weaveKind)
        {
            case GameLogic.WIK_DUI:
                {
                    cardCount = 3;
                    // huaCount is the number of leading slots that get the 0x10 flower color, e.g.
                    // index 4 with huaCount 1 gives 0x15, 0x05, 0x05. Any other huaCount leaves
                    // the array untouched but still sets the count.
                    switch (huaCount)
                    {
                        case 0:
                            weaveCrad[0] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                            weaveCrad[1] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                            weaveCrad[2] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                            break;
                        case 1:
                            weaveCrad[0] = GameLogic.WIK_SI_CANG | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[1] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[2] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            break;
                        case 2:
                            weaveCrad[0] = GameLogic.WIK_SI_CANG | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[1] = GameLogic.WIK_SI_CANG | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[2] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            break;
                    }
                    break;
                }
            case GameLogic.WIK_WU_CANG:
            case GameLogic.WIK_SI_ZHAO:
                {
                    // The five-card kinds follow the same huaCount pattern, with the trailing
                    // slots plain.
                    cardCount = 5;
                    switch (huaCount)
                    {
                        case 0:
                            weaveCrad[0] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                            weaveCrad[1] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                            weaveCrad[2] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                            weaveCrad[3] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                            weaveCrad[4] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                            break;
                        case 1:
                            weaveCrad[0] = GameLogic.WIK_SI_CANG | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[1] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[2] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[3] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[4] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            break;
                        case 2:
                            weaveCrad[0] = GameLogic.WIK_SI_CANG | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[1] = GameLogic.WIK_SI_CANG | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[2] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[3] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[4] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            break;
                    }
                    break;
                }
            case GameLogic.WIK_SI_CANG:
            case GameLogic.WIK_SAN_ZHAO:
                {
                    cardCount = 4;
                    switch (huaCount)
                    {
                        case 0:
                            weaveCrad[0] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                            weaveCrad[1] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                            weaveCrad[2] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                            weaveCrad[3] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                            break;
                        case 1:
                            weaveCrad[0] = GameLogic.WIK_SI_CANG | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[1] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[2] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[3] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            break;
                        case 2:
                            weaveCrad[0] = GameLogic.WIK_SI_CANG | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[1] = GameLogic.WIK_SI_CANG | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[2] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            weaveCrad[3] = GameLogic.WIK_NULL | (CurrGameLogic.SwitchIndex2Value(centerCardIndex) & GameLogic.MASK_VALUE);
                            break;
                    }
                    break;
                }
            case GameLogic.WIK_QI_TA:
                {
                    cardCount = 3;
                    // Indices 0 to 7 take three consecutive indices, e.g. 3 gives 0x04, 0x05,
                    // 0x06. Indices 10, 12, 15, 16, 18 and 21 use the fixed sets below. Any other
                    // center index leaves the array unchanged but still returns 3.
                    if (centerCardIndex >= 0 && centerCardIndex < 8)
                    {
                        weaveCrad[0] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                        weaveCrad[1] = CurrGameLogic.SwitchIndex2Value((byte)(centerCardIndex + 1));
                        weaveCrad[2] = CurrGameLogic.SwitchIndex2Value((byte)(centerCardIndex + 2));
                    }
                    if (centerCardIndex == 10)
                    {
                        // Index 10 is paired with indices 0 and 11, giving 0x21, 0x01, 0x22.
                        weaveCrad[0] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                        weaveCrad[1] = CurrGameLogic.SwitchIndex2Value(0);
                        weaveCrad[2] = CurrGameLogic.SwitchIndex2Value((byte)(centerCardIndex + 1));
                    }
                    if (centerCardIndex == 12)
                    {
                        weaveCrad[0] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                        weaveCrad[1] = CurrGameLogic.SwitchIndex2Value((byte)(centerCardIndex + 1));
                        weaveCrad[2] = CurrGameLogic.SwitchIndex2Value((byte)(centerCardIndex + 2));
                    }
                    if (centerCardIndex == 15)
                    {
                        // Index 15 is combined with the lower indices 6 and 9, giving 0x07, 0x0A,
                        // 0x26.
                        weaveCrad[0] = CurrGameLogic.SwitchIndex2Value(6);
                        weaveCrad[1] = CurrGameLogic.SwitchIndex2Value(9);
                        weaveCrad[2] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                    }
                    if (centerCardIndex == 16)
                    {
                        // Index 16 is combined with indices 2 and 17, giving 0x27, 0x03, 0x28.
                        weaveCrad[0] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                        weaveCrad[1] = CurrGameLogic.SwitchIndex2Value(2);
                        weaveCrad[2] = CurrGameLogic.SwitchIndex2Value((byte)(centerCardIndex + 1));
                    }
                    if (centerCardIndex == 18)
                    {
                        weaveCrad[0] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                        weaveCrad[1] = CurrGameLogic.SwitchIndex2Value((byte)(centerCardIndex + 1));
                        weaveCrad[2] = CurrGameLogic.SwitchIndex2Value((byte)(centerCardIndex + 2));
                    }
                    if (centerCardIndex == 21)
                    {
                        // Index 21 is combined with indices 7 and 8, giving 0x08, 0x09, 0x2C.
                        weaveCrad[0] = CurrGameLogic.SwitchIndex2Value(7);
                        weaveCrad[1] = CurrGameLogic.SwitchIndex2Value(8);
                        weaveCrad[2] = CurrGameLogic.SwitchIndex2Value(centerCardIndex);
                    }
                    break;
                }
        }
        return cardCount;
    }

    public static void ShowCardInfo(string title, byte[] cards)
    {
        // Bytes are written in decimal, each followed by a comma, e.g. title hand with cards 1 and
        // 21 logs hand:1,21,.
        string line = title += ":";
        for (int i = 0; i < cards.Length; i++)
        {
            line += cards[i] + ",";
        }
        Debug.LogWarning(line);
    }
}

#region 排序
/// <summary>
/// Non-generic comparer for boxed byte card values, for collections such as ArrayList; any other
/// element type throws at the cast. Cards are ordered by index, so a flower card and its plain
/// counterpart compare as equal.
/// </summary>
public class CardValueComparer : IComparer
{
    public int Compare(object x, object y)
    {
        GameLogic CurrGameLogic = Global.CurrGameLogic;
        x = CurrGameLogic.SwitchValue2Index((byte)x);
        y = CurrGameLogic.SwitchValue2Index((byte)y);
        if ((byte)x > (byte)y)
        {
            return 1;
        }
        else if ((byte)x < (byte)y)
        {
            return -1;
        }
        else
        {
            return 0;
        }

    }
}
#endregion
