/*
 * Keeps the local player's state for the current hand and works out which set and weave actions
 * that hand allows. UserCards is the stored hand, and CardsIndex rebuilds a per-index count from
 * it on every read through Global.CurrGameLogic.SwitchValue2Index. CardCount, ResetLaiZi and the
 * SiCang, WuCang and GanTa analyses all work from that count. Wild cards (LZCard) are tracked in
 * the two-slot LZReplace array, where 255 marks a free slot. Weave records live in m_WeaveCards,
 * one dictionary per chair keyed by center card; ResetWeaveCards creates them and SetWeaveItem
 * writes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class GameData
{
    /// <summary>
    /// Starting value of TableCardCount, so a fresh GameData reports all 110 cards still on the
    /// table.
    /// </summary>
    public const int CARD_COUNT = 110;//麻将张数

    #region 个人属性

    //房间id
    private uint m_RoomID;
    public uint RoomID
    {
        get { return m_RoomID; }
        set { m_RoomID = value; }
    }

    //当前打出牌
    private GameObject m_CurrentOutCard;
    public GameObject CurrentOutCard
    {
        get { return m_CurrentOutCard; }
        set { m_CurrentOutCard = value; }
    }

    //牌桌剩余牌数
    private int m_TableCardCount = CARD_COUNT;
    /// <summary>
    /// The setter publishes Game_Event_Game_Card_Decr with the new count on every assignment, even
    /// one that repeats the current value.
    /// </summary>
    public int TableCardCount
    {
        get
        {
            return m_TableCardCount;
        }
        set
        {
            m_TableCardCount = value;
            MessageEvent.Instance.SendMessage(EventConst.Game_Event_Game_Card_Decr,m_TableCardCount);
        }
    }


    //椅子id
	public int meChairID = GameConst.INVALID_CHAIR;
    //桌子id
    public int meTableID = GameConst.INVALID_TABLE;
    #endregion

    #region 游戏属性

    private int m_GameStatus;
    public int GameStatus
    {
        get { return m_GameStatus; }
        set { m_GameStatus = value; }
    }

    public bool m_isHaveGameEndView;

    private int m_BankerUser;
    public int BankerUser
    {
        get { return m_BankerUser; }
        set { m_BankerUser = value; }
    }


    private long m_CellScore;
    public long CellScore
    {
        get { return m_CellScore; }
        set { m_CellScore = value; }
    }

    private TablePlayer[] m_TablePlayers; //已坐下的玩家
    public TablePlayer[] TablePlayers
    {
        get { return m_TablePlayers; }
        set { m_TablePlayers = value; }
    }

    /// <summary>
    /// Created with exactly three slots; the setter can replace it with an array of any length.
    /// </summary>
    private TablePlayer[] m_GamePlayers = new TablePlayer[3];//这局参与游戏的玩家
    public TablePlayer[] GamePlayers
    {
        get { return m_GamePlayers; }
        set { m_GamePlayers = value; }
    }

    private byte m_ActionMask;//动作掩码
    public byte ActionMask
    {
        get { return m_ActionMask; }
        set { m_ActionMask = value; }
    }

    private byte m_ActionCard;//动作操作牌
    public byte ActionCard
    {
        get { return m_ActionCard; }
        set { m_ActionCard = value; }
    }


    private ushort m_ActionResumeUser = GameConst.INVALID_CHAIR;//杠完牌出牌的人用来出牌
    public ushort ActionResumeUser
    {
        get { return m_ActionResumeUser; }
        set { m_ActionResumeUser = value; }
    }

    /// <summary>
    /// Raw card values of the hand. Because CardsIndex and LZCount recount from this list on each
    /// read, replacing or editing it takes effect at once.
    /// </summary>
    private List<byte> m_UserCards = new List<byte>();//自己手里牌
	public List<byte> UserCards
    {
        get { return m_UserCards; }
        set { m_UserCards = value; }
    }

    private int m_LZCount;
    /// <summary>
    /// Recounts the LZCard values in UserCards on every read.
    /// </summary>
    public int LZCount
    {
        get { return GetLZCount(); }
    }

    private byte[] m_LZReplace;
    /// <summary>
    /// Each entry holds the index a held wild card stands in for, or 255 when the slot is free. The
    /// methods below read only the first LZCount entries.
    /// </summary>
    public byte[] LZReplace
    {
        get { return m_LZReplace; }
        set { m_LZReplace = value; }
    }

    /// <summary>
    /// Marks both slots free. Run this before GetUnUseLZ, ResetLaiZi or GetLaiZiReplcaeCount while
    /// a wild card is in hand, since those index LZReplace directly.
    /// </summary>
    public void InitLZReplace()
    {
        LZReplace = new byte[] { 255, 255 };
    }

    private int GetLZCount()
    {
        int count = 0;
        foreach (byte item in m_UserCards.ToArray())
        {
            if (item == (byte)ZPCardValue.LZCard)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts the free wild-card slots after ResetLaiZi has released slots whose target is already
    /// complete. Example: two wild cards, LZReplace {255, x}, and x listed in SiCangIndex with four
    /// natural copies; ResetLaiZi frees the second slot, so the result is 2 rather than 1.
    /// </summary>
    public int GetUnUseLZ()
    {
        if(LZCount == 0)
        {
            return 0;
        }
        ResetLaiZi();
        int count = 0;
        for (int i = 0; i < LZCount; i++)
        {
            if (LZReplace[i] == 255)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Frees an assigned slot when its index already stands without help. That means four or more
    /// natural copies for an index in SiCangIndex, or exactly five for one in WuCangIndex. One
    /// CardsIndex snapshot is used for all slots.
    /// </summary>
    public void ResetLaiZi()
    {
        if (LZCount == 0)
        {
            return;
        }
        Dictionary<byte, int> ci = CardsIndex;
        for (int i = 0; i < LZCount; i++)
        {
            if (LZReplace[i] != 255)
            {
                byte index = LZReplace[i];
                if(SiCangIndex.Contains(index) && ci[index] >= 4)
                {
                    LZReplace[i] = 255;
                }
                if(WuCangIndex.Contains(index) && ci[index] == 5)
                {
                    LZReplace[i] = 255;
                }
            }
        }
    }

    /// <summary>
    /// Counts how many held wild cards are currently assigned to this index. It returns 0 without
    /// touching LZReplace when no wild card is held.
    /// </summary>
    public int GetLaiZiReplcaeCount(byte index)
    {
        if (LZCount == 0)
        {
            return 0;
        }
        int count = 0;
        for (int i = 0; i < LZCount; i++)
        {
            if(LZReplace[i] == index)
            {
                count += 1;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns 0 for an index absent from the hand. It takes one snapshot because each CardsIndex
    /// read rebuilds the dictionary.
    /// </summary>
    public int CardCount(byte index)
    {
        Dictionary<byte, int> ci = CardsIndex;
        if(ci.ContainsKey(index))
        {
            return ci[index];
        }
        return 0;
    }

    /// <summary>
    /// Builds and logs a new dictionary on each read, so changing the result never reaches
    /// UserCards. Example: UserCards {a, a, b, 0} gives {index(a): 2, index(b): 1}.
    /// </summary>
    public Dictionary<byte, int> CardsIndex
    {
        get
        {
            Dictionary<byte, int> ci = new Dictionary<byte, int>();
            GameLogic gl = Global.CurrGameLogic;
            foreach (var card in UserCards)
            {
                // A 0 value is skipped and counted under no index.
                if(card==0)
                {
                    continue;
                }
                byte index = gl.SwitchValue2Index(card);
                if (ci.ContainsKey(index))
                {
                    ci[index]++;
                }
                else
                {
                    ci.Add(index, 1);
                }
            }
            Log4netHelper.GetLogger().WriteLog("UserCards : " + Utils.Array2String(UserCards.ToArray()));
            Log4netHelper.GetLogger().WriteLog("CardsIndex : index=" + Utils.Array2String(ci.Keys.ToArray()) + " count=" + Utils.Array2String(ci.Values.ToArray()));
            return ci;
        }
    }

    private List<byte> m_WuCangIndex = new List<byte>();
    /// <summary>
    /// Indices listed here are never offered again by AnalyzeWuCang or AnalyzeSiCang. ResetLaiZi
    /// also frees wild cards pointing at them once five naturals are held.
    /// </summary>
    public List<byte> WuCangIndex
    {
        get { return m_WuCangIndex; }
        set { m_WuCangIndex = value; }
    }
    private List<byte> m_SiCangIndex = new List<byte>();
    /// <summary>
    /// Indices listed here are not offered again by AnalyzeSiCang. ResetLaiZi frees wild cards
    /// pointing at them once four naturals are held.
    /// </summary>
    public List<byte> SiCangIndex
    {
        get { return m_SiCangIndex; }
        set { m_SiCangIndex = value; }
    }

    /// <summary>
    /// Returns offers as two-byte arrays {index, wild cards used}, or null when there are none, so
    /// callers must test for null rather than Count.
    /// </summary>
    public List<byte[]> AnalyzeSiCang()
    {
        Log4netHelper.GetLogger().WriteLog("---AnalyzeSiCang---");
        Dictionary<byte, int> ci = CardsIndex;
        List<byte> indexList = new List<byte>(ci.Keys);
        List<byte[]> ret = new List<byte[]>();
        foreach (var index in indexList)
        {
            // First pass: an index held four or more times naturally, and listed in neither
            // SiCangIndex nor WuCangIndex, is offered with 0 wild cards.
            if(ci[index] >= 4)
            {
                if(!(m_SiCangIndex.Contains(index) || m_WuCangIndex.Contains(index)))
                {
                    ret.Add(new byte[] { index, 0 });
                }
            }
        }
        // With Global.isSBG set, indices 2, 4 and 6 can also be offered using free wild cards.
        // Only indices already in the hand are checked, so one with no natural copy is never
        // offered. An index can appear more than once: four naturals plus two free wild cards
        // yield {i,0}, {i,1} and {i,2}.
        if(Global.isSBG)
        {
            int unUseLZCount = GetUnUseLZ();
            Log4netHelper.GetLogger().WriteLog("SiCang unUseLZCount:" + unUseLZCount);
            foreach (var index in indexList)
            {
                // 红中财神只能组白板刮四风
                if (index == 2 || index == 4 || index == 6)
                {
                    if (ci[index] + unUseLZCount >= 4)
                    {
                        if(!(m_SiCangIndex.Contains(index) || m_WuCangIndex.Contains(index)))
                        {
                            if (unUseLZCount == 1)
                            {
                                ret.Add(new byte[] { index, 1 });
                            }
                            // Example with two free wild cards: three naturals give {i,1} and
                            // {i,2}, while two naturals give only {i,2}.
                            if (unUseLZCount == 2)
                            {
                                if (ci[index] + 1 >= 4)
                                {
                                    ret.Add(new byte[] { index, 1 });
                                }
                                if(ci[index] + 2 >= 4)
                                {
                                    ret.Add(new byte[] { index, 2 });
                                }
                            }
                        }
                    }
                }
            }
        }
        foreach (var item in ret.ToArray())
        {
            Log4netHelper.GetLogger().WriteLog("SiCang Ret : " + Utils.Array2String(item));
        }
        return ret.Count > 0 ? ret : null;
    }

    /// <summary>
    /// Works like AnalyzeSiCang but for five copies, and also returns null when nothing qualifies.
    /// The first pass excludes only WuCangIndex, so an index already in SiCangIndex is offered once
    /// a fifth natural copy is held.
    /// </summary>
    public List<byte[]> AnalyzeWuCang()
    {
        Log4netHelper.GetLogger().WriteLog("---AnalyzeWuCang---");
        List<byte[]> ret = new List<byte[]>();
        Dictionary<byte, int> ci = CardsIndex;
        List<byte> indexList = new List<byte>(ci.Keys);
        foreach (var index in indexList)
        {
            if (ci[index] == 5)
            {
                if(!(m_WuCangIndex.Contains(index)))
                {
                    ret.Add(new byte[] { index, 0 });
                }
            }
        }
        if(Global.isSBG)
        {
            // GetUnUseLZ runs ResetLaiZi, which may clear slot assignments before
            // GetLaiZiReplcaeCount reads them below. This order decides how many wild cards count
            // as already placed on an index.
            int unUseLZCount = GetUnUseLZ();
            Log4netHelper.GetLogger().WriteLog("WuCang unUseLZCount:" + unUseLZCount);
            foreach (var index in indexList)
            {
                // 红中财神只能组白板刮四风
                if (index == 2 || index == 4 || index == 6)
                {
                    Log4netHelper.GetLogger().WriteLog("WuCang GetLaiZiReplcaeCount:" + index + "," + GetLaiZiReplcaeCount(index));
                    // Wild cards already assigned to this index count toward five as well as free
                    // ones. Example: three naturals, one assigned and one free gives 3+1+1 = 5, so
                    // {i,1} is added. {i,2} is not added, because neither count equals 2.
                    if (ci[index] + unUseLZCount + GetLaiZiReplcaeCount(index) >= 5)
                    {
                        if(!(m_WuCangIndex.Contains(index)))
                        {
                            if(unUseLZCount >= 1 || GetLaiZiReplcaeCount(index) >= 1)
                            {
                                if (ci[index] + 1 + GetLaiZiReplcaeCount(index) >= 5)
                                {
                                    ret.Add(new byte[] { index, 1 });
                                }
                            }
                            if (unUseLZCount == 2 || GetLaiZiReplcaeCount(index) == 2)
                            {
                                if (ci[index] + 2 + GetLaiZiReplcaeCount(index) >= 5)
                                {
                                    ret.Add(new byte[] { index, 2 });
                                }
                            }
                        }
                    }
                }
            }
        }
        foreach (var item in ret.ToArray())
        {
            Log4netHelper.GetLogger().WriteLog("WuCang Ret : " + Utils.Array2String(item));
        }
        return ret.Count > 0 ? ret : null;
    }

    /// <summary>
    /// One dictionary per chair, keyed by the weave's cbCenterCard; all three entries are null
    /// until ResetWeaveCards runs.
    /// </summary>
    private Dictionary<byte, CmdHuapai.CMD_WeaveItem>[] m_WeaveCards = new Dictionary<byte, CmdHuapai.CMD_WeaveItem>[3];
    private Dictionary<byte, CmdHuapai.CMD_WeaveItem>[] WeaveCards
    {
        get { return m_WeaveCards; }
        set { m_WeaveCards = value; }
    }

    /// <summary>
    /// Copies the keys before iterating and returns null rather than an empty list when the chair
    /// has no weave of that kind.
    /// </summary>
    public List<CmdHuapai.CMD_WeaveItem> GetWeaveCardByKind(int chair,int weaveKind)
    {
        List<byte> centerCards = new List<byte>(m_WeaveCards[chair].Keys);
        List<CmdHuapai.CMD_WeaveItem> result = new List<CmdHuapai.CMD_WeaveItem>();
        foreach (var centerCard in centerCards)
        {
            if(m_WeaveCards[chair][centerCard].cbWeaveKind == weaveKind)
            {
                result.Add(m_WeaveCards[chair][centerCard]);
            }
        }
        return result.Count>0?result:null;
    }

    /// <summary>
    /// Replaces the whole array with three empty dictionaries, dropping every chair's records; run
    /// it before a hand's weaves are read or written.
    /// </summary>
    public void ResetWeaveCards()
    {
        m_WeaveCards = new Dictionary<byte, CmdHuapai.CMD_WeaveItem>[3];
        for (int i = 0; i < m_WeaveCards.Length; i++)
        {
            m_WeaveCards[i] = new Dictionary<byte, CmdHuapai.CMD_WeaveItem>();
        }
    }

    /// <summary>
    /// Logs every chair's weaves, then returns null both when the chair's dictionary is null and
    /// when no record has this center card.
    /// </summary>
    public CmdHuapai.CMD_WeaveItem GetWeaveItem(int chair, byte index)
    {
        Log4netHelper.GetLogger().WriteLog("------GetWeaveItem------");
        for (int i = 0; i < m_WeaveCards.Length; i++)
        {
            List<CmdHuapai.CMD_WeaveItem> weaves = new List<CmdHuapai.CMD_WeaveItem>(m_WeaveCards[i].Values);
            foreach (var item in weaves)
            {
                Log4netHelper.GetLogger().WriteLog(string.Format("chair : {0} --- CMD_WeaveItem : {1}", i, item.ToString()));
            }
        }
        if (m_WeaveCards[chair] != null)
        {
            if (m_WeaveCards[chair].ContainsKey(index))//有吃碰杠记录
            {
                return m_WeaveCards[chair][index];
            }
            else//没有吃碰杠记录
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Because records are keyed by cbCenterCard, a chair holds at most one record per center card,
    /// and a later record replaces the earlier one. A null chair dictionary stores nothing.
    /// </summary>
    public void SetWeaveItem(int chair, CmdHuapai.CMD_WeaveItem item)
    {
        Log4netHelper.GetLogger().WriteLog("------SetWeaveItem------");
        Log4netHelper.GetLogger().WriteLog(string.Format("chair={0}, CMD_WeaveItem = {1}",chair,item.ToString()));
        if (m_WeaveCards[chair] != null)
        {
            if (m_WeaveCards[chair].ContainsKey(item.cbCenterCard))//有吃碰杠记录
            {
                m_WeaveCards[chair][item.cbCenterCard] = item;
            }
            else//没有吃碰杠记录
            {
                m_WeaveCards[chair].Add(item.cbCenterCard, item);
            }
        }
        for (int i = 0; i < m_WeaveCards.Length; i++)
        {
            List<CmdHuapai.CMD_WeaveItem> weaves = new List<CmdHuapai.CMD_WeaveItem>(m_WeaveCards[i].Values);
            foreach (var it in weaves)
            {
                Log4netHelper.GetLogger().WriteLog(string.Format("chair : {0} |  CMD_WeaveItem: {1}", i, it.ToString()));
            }
        }
    }

    private Dictionary<byte, WareaItem>[] m_PlayerWareaItem;
    public Dictionary<byte, WareaItem>[] PlayerWareaItem
    {
        get { return m_PlayerWareaItem; }
        set { m_PlayerWareaItem = value; }
    }

    /// <summary> 统计手里与这张牌同类的花牌数量 </summary>
    public int GetHuaCardCount(byte value)
    {
        #region 精简版
        // Counts cards in UserCards that map to the same index as value and that IsHuaCard
        // accepts, so plain copies of that index are left out.
        GameLogic gl = Global.CurrGameLogic;

        byte index = gl.SwitchValue2Index(value);
        // Only the HZ, BB, FB, FN and FX indices are counted; any other index returns 0 without
        // scanning the hand.
        if (index == (byte)ZPAgain.HZ || index == (byte)ZPAgain.BB || index == (byte)ZPAgain.FB || index == (byte)ZPAgain.FN || index == (byte)ZPAgain.FX)
        {
            int count = 0;
            foreach (var item in UserCards)
            {
                if (gl.SwitchValue2Index(item) == index &&  gl.IsHuaCard(item))
                {
                    count++;
                }
            }
            return count;
        }
        return 0;
        #endregion
    }

    /// <summary> 判断手里牌花牌和数量 </summary>
    public Dictionary<int, int> GetHuaCardCount(byte[] cards = null)
    {
        List<byte> userCards = new List<byte>();
        // With null, the live UserCards list is scanned by reference; otherwise the given array is
        // first copied into a new list. A call with no argument resolves to this overload.
        if (cards == null)
        {
            Debug.LogWarning("GetHuaCardCount查找自己手牌");
            userCards = UserCards;
        }
        else
        {
            Debug.LogWarning("GetHuaCardCount查找别人手牌");
            GameLogic.ShowCardInfo("要查找的手牌", cards);
            for (int i = 0; i < cards.Length; i++)
            {
                userCards.Add(cards[i]);
            }
        }
        GameLogic gl = Global.CurrGameLogic;
        Dictionary<int, int> huaCard = new Dictionary<int, int>();
        #region 精简处理
        foreach (var item in userCards)
        {
            // The result maps each index to its number of hua cards; indices with none are absent
            // rather than set to 0.
            if (gl.IsHuaCard(item))
            {
                if (!huaCard.ContainsKey(gl.SwitchValue2Index(item)))
                {
                    huaCard.Add(gl.SwitchValue2Index(item), 1);
                }
                else
                {
                    huaCard[gl.SwitchValue2Index(item)] += 1;
                }
            }
        }
        #endregion
        foreach (var item in huaCard.Keys)
        {
            Debug.LogWarning("查找huacard: key = " + item + ",count = " + huaCard[item]);
        }
        return huaCard;
    }

    //使用退出操作
    private bool m_UseStatusExit = true;
    /// <summary>
    /// Defaults to true; this class only stores it.
    /// </summary>
    public bool UseStatusExit
    {
        get { return m_UseStatusExit; }
        set { m_UseStatusExit = value; }
    }

    //分析干牌
    public List<CmdHuapai.CMD_WeaveItem> AnalyzeGanTa()
    {
        // Lists the local chair's PENG weaves whose center card has a CardCount of exactly 1, or
        // returns null when there is no record or no match. It reads WeaveCards at meChairID, so
        // ResetWeaveCards and a set chair are needed first.
        GameLogic gl = Global.CurrGameLogic;
        Log4netHelper.GetLogger().WriteLog("---AnalyzeGanTa Start---");
        Log4netHelper.GetLogger().WriteLog("UserCards : " + Utils.Array2String(UserCards.ToArray()));
        Log4netHelper.GetLogger().WriteLog("IndexCount : index=" + Utils.Array2String(CardsIndex.Keys.ToArray()) + "  | count=" + Utils.Array2String(CardsIndex.Values.ToArray()));
        Log4netHelper.GetLogger().WriteLog("---CMD_WeaveItem---");
        Dictionary<byte, CmdHuapai.CMD_WeaveItem> weaveCards = WeaveCards[meChairID];
        if (weaveCards != null && weaveCards.Count > 0)
        {
            List<CmdHuapai.CMD_WeaveItem> ret = new List<CmdHuapai.CMD_WeaveItem>();
            List<byte> weaveCardsIndex = new List<byte>(weaveCards.Keys);
            foreach (var item in weaveCardsIndex)
            {
                Log4netHelper.GetLogger().WriteLog(weaveCards[item].ToString());
                if (weaveCards[item].cbWeaveKind == (byte)EWeaveDesc.PENG && CardCount(weaveCards[item].cbCenterCard) == 1)
                {
                    ret.Add(weaveCards[item]);
                }
            }
            Log4netHelper.GetLogger().WriteLog("AnalyzeGanTa : " + (ret == null ? "null" : ret.Count.ToString()));
            Log4netHelper.GetLogger().WriteLog("---AnalyzeGanTa End---");
            return ret.Count > 0 ? ret : null;
        }
        return null;
    }

    //判断当前牌是否可以干牌得到花
    public bool IsGanTa(byte opCard, ushort opUser)
    {
        // A card value of 0 never qualifies.
        if (opCard == 0)
        {
            return false;
        }
        // For the local chair a PENG record on this card is not enough; at least one copy must
        // also be in hand.
        if (opUser == meChairID)//自己的碰牌
        {
            if (!m_WeaveCards[opUser].ContainsKey(opCard))
            {
                return false;
            }
            if (m_WeaveCards[opUser][opCard].cbWeaveKind != (byte)EWeaveDesc.PENG)
            {
                return false;
            }
            if (CardCount(opCard) > 0)
            {
                return true;
            }
            return false;
        }
        else//别人的碰牌
        {
            // For any other chair only a PENG record keyed by this card is needed, and no hand is
            // checked.
            if (!m_WeaveCards[opUser].ContainsKey(opCard))
            {
                return false;
            }
            //碰了1个或者2个是不能干牌的
            if (m_WeaveCards[opUser][opCard].cbWeaveKind != (byte)EWeaveDesc.PENG)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Array length comes from the current logic's chair count, and slot i holds table.GetPlayer(i)
    /// for the table at meTableID.
    /// </summary>
    public GamePlayer[] GetTablePlayers()
    {
        int tableCount = ((IGameLogic)Global.CurrGameLogic).GetTableChairCount();
        GamePlayer[] result = new GamePlayer[tableCount];
        GameTable table = RoomManager.Instance.GetTable(DataManager.Instance.GameData.meTableID);
        for (int i = 0; i < tableCount; i++)
        {
            result[i] = table.GetPlayer(i);
        }
        return result;
    }

    #endregion
}

/// <summary>
/// Plain holder of a card value, an operate code and the scene object showing it. PlayerWareaItem
/// keeps arrays of byte-keyed dictionaries of these.
/// </summary>
public class WareaItem
{
    //牌值
    public byte m_Card;
    //操作代码
    public int m_OperateCode;
    //操作牌的GameObject
    public GameObject m_GameObject;
}
