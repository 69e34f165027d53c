/*
 * Shows the end-of-round result panel for a card table whose views are built for three seats, and
 * lets the player look at the other hands or move on. Set takes a game-end command and reads it as
 * the SBG or the regular struct, depending on Global.isSBG. It fills the win-card, gold-card and
 * point labels, and keeps the per-seat card counts and data in fields that the add-cards button
 * later draws into two groups of grids. ArrangeView orders chairs with the winner first, followed
 * by the provider when they differ, and the score and name slots follow that order. Once the
 * All_Rounds_Panel message has arrived, the ready button opens the all-rounds panel instead of
 * sending the ready event.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;



/// <summary>
/// Pairs a raw game-end command object with the table's players, so both can be passed along
/// together.
/// </summary>
public class GameEndVO
{
    /// <summary>
    /// Kept as object because the command may be either the SBG or the regular game-end struct, and
    /// the reader casts it.
    /// </summary>
    public object m_Cmd;
    public TablePlayer[] m_Players;

    public GameEndVO(object cmd, TablePlayer[] players)
    {
        m_Cmd = cmd;
        m_Players = players;
    }
}

/// <summary>
/// Plain per-seat player record; SetPlayerNameHead reads only Nickname from it.
/// </summary>
public class TablePlayer
{
    public uint UserID;           //用户标识
    public string Nickname;
    public int cbGender;          //用户性别
    public ushort ChairID;        //用户椅子
    public uint UserIP;
}

/// <summary>
/// Chair and table sentinels mirrored from CMD, plus fixed card lookup tables.
/// </summary>
public class GameConst
{
    public const int INVALID_CHAIR = CMD.INVALID_CHAIR;
    public const int INVALID_TABLE = CMD.INVALID_TABLE;
    /// <summary>
    /// Parallel to CardSpriteName: both arrays have 23 entries, so the same index selects a card's
    /// label and its sprite name.
    /// </summary>
    public static readonly string[] CardIndex = { "乙", "二", "三", "四", "五", "六", "七", "八", "九", "十", "孔", "已", "上", "大", "人", "土", "化", "千", "可", "知", "礼", "子", "癞" };

    public static readonly string[] CardSpriteName = { "Yi", "Er", "San", "Si", "Wu", "Liu", "Qi", "Ba", "Jiu", "Shi",
        "Kong", "Ji", "Shang", "Da", "Ren", "Tu", "Hua", "Qian", "Ke", "Zhi", "Li", "Zi", "Laizi"};

    /// <summary>
    /// Fixed table of 112 entries, laid out in rows of five plus a final pair.
    /// </summary>
    public static readonly int[] CardValue = { 0x01, 0x01, 0x01, 0x11, 0x11, 
                                               0x02, 0x02, 0x02, 0x02, 0x02,
                                               0x03, 0x03, 0x03, 0x13, 0x13,
                                               0x04, 0x04, 0x04, 0x04, 0x04,
                                               0x05, 0x05, 0x05, 0x15, 0x15,
                                               0x06, 0x06, 0x06, 0x06, 0x06,
                                               0x07, 0x07, 0x07, 0x17, 0x17,
                                               0x08, 0x08, 0x08, 0x08, 0x08,
                                               0x09, 0x09, 0x09, 0x19, 0x19,
                                               0x0A, 0x0A, 0x0A, 0x0A, 0x0A,
                                               0x21, 0x21, 0x21, 0x21, 0x21,
                                               0x22, 0x22, 0x22, 0x22, 0x22,
                                               0x23, 0x23, 0x23, 0x23, 0x23,
                                               0x24, 0x24, 0x24, 0x24, 0x24,
                                               0x25, 0x25, 0x25, 0x25, 0x25,
                                               0x26, 0x26, 0x26, 0x26, 0x26,
                                               0x27, 0x27, 0x27, 0x27, 0x27,
                                               0x28, 0x28, 0x28, 0x28, 0x28,
                                               0x29, 0x29, 0x29, 0x29, 0x29,
                                               0x2A, 0x2A, 0x2A, 0x2A, 0x2A,
                                               0x2B, 0x2B, 0x2B, 0x2B, 0x2B,
                                               0x2C, 0x2C, 0x2C, 0x2C, 0x2C,
                                               0x31, 0x31 };
}

/// <summary>
/// Result view component; as an ICommand it receives MessageEvent messages through Execute.
/// </summary>
public class GameEndView : MonoBehaviour, ICommand
{
    [SerializeField]
    UISprite UI_Result;
    [SerializeField]
    UILabel UI_HuNum;
    [SerializeField]
    UILabel UI_PoNum;
    [SerializeField]
    Card UI_HuCard;
    [SerializeField]
    Card UI_JinCard;           //金牌牌
    [SerializeField]
    UILabel[] UI_PlayerName;
    [SerializeField]
    UISprite[] UI_ResulType;
    [SerializeField]
    UIGrid[] UI_CardGroups;    //牌组
    [SerializeField]
    UILabel[] UI_Scores;
    [SerializeField]
    GameObject UI_BtnAddCards;
    [SerializeField]
    GameObject UI_BtnReady;
    [SerializeField]
    GameObject[] UIGrid1;
    [SerializeField]
    GameObject[] UIGrid2;
    [SerializeField]
    GameObject User1Hand;
    [SerializeField]
    GameObject User2Hand;
    [SerializeField]
    GameObject Body;
    [SerializeField]
    UILabel NoGoldCard;

    /// <summary>
    /// Chair numbers 0 to chair count minus one, filled in Awake and passed to ArrangeView.
    /// </summary>
    int[] m_Chair;
    int m_MeChair;
    /// <summary>
    /// Per-seat card counts taken from the game-end command in Set; AddUserHandCards reads them.
    /// </summary>
    byte[] cbCardCount;
    /// <summary>
    /// Flat card data with 36 slots per seat, so seat i's cards start at index i * 36.
    /// </summary>
    byte[] cbCardData;

    /// <summary>
    /// Set when the All_Rounds_Panel message arrives; it switches the ready button to opening the
    /// all-rounds panel.
    /// </summary>
    bool isLoad;

    bool isTouch;

    /// <summary>
    /// Payload of the All_Rounds_Panel message, handed to allGameEndManager.SetInfo when the ready
    /// button is clicked.
    /// </summary>
    ArrayList list = new ArrayList();
    string[] m_Events = new string[] { "All_Rounds_Panel" };
    /// <summary>
    /// Registration here is paired with RemoveMultiCmd in OnDestroy, so the message bus does not
    /// keep this destroyed view.
    /// </summary>
    void Awake()
    {
        // 注册事件
        MessageEvent.Instance.RegMultiCmd(this, m_Events);

        // The local chair is read once here; ArrangeView uses it as the leading chair when there
        // is no winner.
        m_MeChair = DataManager.Instance.GameData.meChairID;
        IGameLogic curr = (IGameLogic)Global.CurrGameLogic;
        this.m_Chair = new int[curr.GetTableChairCount()];
        for (int i = 0; i < curr.GetTableChairCount(); i++)
        {
            m_Chair[i] = i;
        }
    }

    /// <summary>
    /// Only All_Rounds_Panel is handled; any other message name is ignored.
    /// </summary>
    public void Execute(Message msg)
    {
        switch (msg.Name)
        {
            case "All_Rounds_Panel":
                // The body is cast to ArrayList, so a payload of another type throws here.
                list = ((ArrayList)msg.Body);
                isLoad = true;
                break;
        }
    }

    void Start()
    {
        // Each button is wired only if its reference is assigned in the inspector.
        if (UI_BtnAddCards != null)
        {
            UIEventListener.Get(UI_BtnAddCards).onClick = delegate(GameObject go)
            {
                // Each click flips the two hand panels and the body, so the view alternates
                // between hands and result.
                User1Hand.SetActive(!User1Hand.activeSelf);
                User2Hand.SetActive(!User2Hand.activeSelf);
                Body.SetActive(!Body.activeSelf);
                // Clearing before adding means repeated clicks rebuild the hands rather than
                // stacking duplicate cards.
                ClearCards();
                AddUserHandCards();
            };
        }

        if (UI_BtnReady != null)
        {
            UIEventListener.Get(UI_BtnReady).onClick = delegate(GameObject go)
            {
                Transform AllRoundEnd = transform.parent.FindChild("AllGameRoundEndPrefabs(Clone)");
                if (isLoad)
                {
                    // The view destroys itself before the all-rounds prefab is shown, so only one
                    // end panel remains.
                    NGUITools.Destroy(gameObject);
                    GameObject allRoundsPanel = UIManage.Instance.ShowPrefabs("Prefabs/UI/Game/AllGameRoundEndPrefabs", null);
                    allRoundsPanel.GetComponent<allGameEndManager>().SetInfo(list);
                    isLoad = false;
                }
                else
                {
                    SoundManager.Instance.PlayButtonSound();
                    // Without the all-rounds data, the ready click sends the ready event and
                    // closes this panel.
                    MessageEvent.Instance.SendMessage("Game_Event_Game_Ready", true);
                    NGUITools.Destroy(gameObject);
                }
            };
        }
    }

    void OnDestroy()
    {
        MessageEvent.Instance.RemoveMultiCmd(this, m_Events);
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began && UICamera.hoveredObject == UI_BtnAddCards)
            {
            }
        }

        // isTouch is cleared when the first touch ends while the add-cards button is hovered.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended && UICamera.hoveredObject == UI_BtnAddCards)
            {
                isTouch = false;
            }
        }
    }

    /// <summary>
    /// roomID is not read here. Set must run before the add-cards button is used, because it stores
    /// the cbCardCount and cbCardData fields that AddUserHandCards reads.
    /// </summary>
    public void Set(object objMsg, uint roomID, TablePlayer[] players)
    {
        byte hucard, jincard;
        long hupoint;
        ushort winner, provide;
        long[] scores;
        // The two command types are separate structs with the same field names, so each branch
        // copies them into shared locals.
        if (Global.isSBG)
        {
            CmdHuapaiSBG.CMD_S_GameEnd end = (CmdHuapaiSBG.CMD_S_GameEnd)objMsg;
            hucard = end.cbChiHuCard;
            jincard = end.bGoldCard;
            hupoint = end.lHuPoint;
            winner = end.wWinner;
            provide = end.wProvideUser;
            scores = end.lGameScore;
            cbCardCount = end.cbCardCount;
            cbCardData = end.cbCardData;
        }
        else
        {
            CmdHuapai.CMD_S_GameEnd end = (CmdHuapai.CMD_S_GameEnd)objMsg;
            hucard = end.cbChiHuCard;
            jincard = end.bGoldCard;
            hupoint = end.lHuPoint;
            winner = end.wWinner;
            provide = end.wProvideUser;
            scores = end.lGameScore;
            cbCardCount = end.cbCardCount;
            cbCardData = end.cbCardData;
        }
        // A zero win card hides the card object instead of drawing it.
        if (hucard == 0)
            UI_HuCard.gameObject.SetActive(false);
        else
            UI_HuCard.Value = hucard;

        if (jincard == 0)
            UI_JinCard.gameObject.SetActive(false);
        else if (jincard == 0xFF)
        {
            UI_JinCard.gameObject.SetActive(false);
            NoGoldCard.gameObject.SetActive(true);
        }
        else
            UI_JinCard.Value = jincard;

        // The second number is 1 + (hupoint - 17) / 5 with integer division, or 0 when hupoint is
        // 0. For hupoint 27 this gives 1 + 10 / 5 = 3. For 20 it gives 1 + 3 / 5 = 1, and for 10
        // it gives 1 + (-7) / 5 = 0, because division truncates toward zero.
        UI_HuNum.text = "胡数: " + hupoint + " 坡数: " + (hupoint == 0 ? 0 : ((1 + (hupoint - 17) / 5)));

        // 重排各位置
        int[] arrange = ArrangeView(winner, provide);

        // With no winner, only the draw display is set, and scores and names are cleared.
        if (winner == GameConst.INVALID_CHAIR)
        {
            SetHuangPai();
        }
        else
        {
            SetScore(scores, arrange);
            SetPlayerNameHead(players, arrange);
        }
    }

    /// <summary>
    /// Builds the three-slot display order, with leading chairs first and the remaining chairs
    /// copied right after them. For winner 2 and provider 0, the array starts with 2, 0. A
    /// self-draw (winner == provider) leads with the winner only, and no winner leads with the
    /// local chair.
    /// </summary>
    int[] ArrangeView(ushort winner, ushort provide)
    {
        int[] arrange = new int[3];

        int[] leading, others;
        if (winner == GameConst.INVALID_CHAIR)
        {
            leading = new int[] { m_MeChair };
            others = Utils.Except<int>(leading, m_Chair);
        }
        else if (winner == provide)
        {
            leading = new int[] { winner };
            others = Utils.Except<int>(leading, m_Chair);
        }
        else
        {
            leading = new int[] { winner, provide };
            others = Utils.Except<int>(leading, m_Chair);
        }
        leading.CopyTo(arrange, 0);
        // CopyTo writes the other chairs directly after the leading ones, so leading plus others
        // must fit in three slots.
        others.CopyTo(arrange, leading.Length);
        return arrange;
    }

    /// <summary>
    /// Slot i shows the score of chair arrange[i], so the first slot is the winner's score.
    /// </summary>
    void SetScore(long[] score, int[] arrange)
    {
        for (int i = 0; i < UI_Scores.Length; i++)
        {
            // Each score index must be a valid chair for the score array, and UI_Scores must have
            // no more entries than arrange.
            UI_Scores[i].text = score[arrange[i]].ToString();
        }
    }

    void SetPlayerNameHead(TablePlayer[] players, int[] arrange)
    {
        for (int i = 0; i < UI_PlayerName.Length; i++)
        {
            // Empty seats are skipped, so their name label keeps its previous text.
            if (players[arrange[i]] == null)
                continue;
            UI_PlayerName[i].text = players[arrange[i]].Nickname;
        }
    }

    /// <summary>
    /// Shows the no-result sprite and blanks the point label and the first three name and score
    /// labels, which must exist.
    /// </summary>
    void SetHuangPai()
    {
        UI_Result.gameObject.SetActive(true);
        UI_Result.GetComponent<UISprite>().spriteName = "round_result_none";
        UI_HuNum.text = string.Empty;
        for (int i = 0; i < 3; i++)
        {
            UI_PlayerName[i].text = string.Empty;
            UI_Scores[i].text = string.Empty;
        }
    }

    /// <summary>
    /// Every result-type sprite is hidden first; after that, only slot 0 is shown for a self-draw,
    /// or slots 0 and 1 when a provider exists.
    /// </summary>
    void SetResultType(ushort winner, ushort provide)
    {
        foreach (var s in UI_ResulType)
            s.gameObject.SetActive(false);

        if (winner == GameConst.INVALID_CHAIR)
            return;

        if (winner == provide)
        {
            UI_ResulType[0].gameObject.SetActive(true);
            UI_ResulType[0].spriteName = "result_type_all";
        }
        else
        {
            UI_ResulType[0].spriteName = "result_type_win";
            UI_ResulType[0].gameObject.SetActive(true);

            UI_ResulType[1].spriteName = "result_type_lose";
            UI_ResulType[1].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns the items of a that do not occur in b, compared with Equals, and returns null rather
    /// than an empty array when none remain.
    /// </summary>
    private T[] Except<T>(T[] a, T[] b)
    {
        List<T> list = new List<T>();
        foreach (T item in a)
        {
            if (!Array.Exists(b, element => { return element.Equals(item); }))
            {
                list.Add(item);
            }
        }
        return list.Count > 0 ? list.ToArray() : null;
    }

    // 重新整理手牌
    void AddUserHandCards()
    {
        // Seat positions are resolved relative to the local chair, which is read again here.
        int ChairID = DataManager.Instance.GameData.meChairID;
        int cardindex1 = 0;
        int cardindex2 = 0;
        for (int i = 0; i < 3; i++)
        {
            // GetPlayerChair maps seat i to a position relative to ChairID; position 1 fills
            // UIGrid1 and position 2 fills UIGrid2, and any other position is skipped.
            int arrangeID = ((IGameLogic)Global.CurrGameLogic).GetPlayerChair(ChairID, i);
            if (arrangeID == 1) /* 自己上家 */
            {
                for (int j = 0; j < cbCardCount[i]; j++)
                {
                    // Seat i's cards start at i * 36, and cbCardCount[i] says how many of them to
                    // read.
                    byte cbCard = cbCardData[i * 36 + j];
                    // The counter is incremented before the test, so cards 1 to 16 go to the first
                    // grid, 17 to 32 to the second, and the rest to the third. For example, 20
                    // cards put 16 in grid 0 and 4 in grid 1.
                    cardindex1++;
                    if (cardindex1 < 17)
                        AddCard(UIGrid1[0], cbCard);
                    else if (cardindex1 > 16 && cardindex1 < 33)
                        AddCard(UIGrid1[1], cbCard);
                    else
                        AddCard(UIGrid1[2], cbCard);
                }
            }
            if (arrangeID == 2) //自己下家
            {
                for (int j = 0; j < cbCardCount[i]; j++)
                {
                    byte cbCard = cbCardData[i * 36 + j];
                    // Kept separate from cardindex1, so each side's overflow into later grids is
                    // counted on its own.
                    cardindex2++;
                    if (cardindex2 < 17)
                        AddCard(UIGrid2[0], cbCard);
                    else if (cardindex2 > 16 && cardindex2 < 33)
                        AddCard(UIGrid2[1], cbCard);
                    else
                        AddCard(UIGrid2[2], cbCard);
                }
            }
        }
    }


    /// <summary>
    /// The card prefab is loaded on every call, one child is added with the given value, and then
    /// the grid is laid out again.
    /// </summary>
    void AddCard(GameObject Parent, byte Card)
    {
        GameObject CardPrefabs = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
        CardPrefabs = NGUITools.AddChild(Parent, CardPrefabs);
        CardPrefabs.GetComponent<Card>().Value = Card;
        // The grid is repositioned right away so each new card takes its place in the grid layout.
        Parent.GetComponent<UIGrid>().repositionNow = true;
        Parent.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Removes the first child of each of the six hand grids until no children remain, giving
    /// AddUserHandCards empty grids to fill.
    /// </summary>
    void ClearCards()
    {
        for (int i = 0; i < 3; i++)
        {
            while (UIGrid1[i].transform.childCount != 0)
            {
                NGUITools.Destroy(UIGrid1[i].transform.GetChild(0));
            }
            while (UIGrid2[i].transform.childCount != 0)
            {
                NGUITools.Destroy(UIGrid2[i].transform.GetChild(0));
            }
        }
    }

    void SetCards(byte[] cards, int[] arrange)
    {

    }

    #region 玩家牌

    /// <summary>
    /// Lays out one hand's weave groups and yakou cards as columns of cards under UI_CardGroups[0].
    /// The dict maps even center indices 0 to 8 to a count of flower cards, and the counts are used
    /// up as slots get marked, so weaves are processed before yakou.
    /// </summary>
    void SetHuCardItem(CmdHuapai.CMD_HuCardItem item, byte[] cardData, byte[] cbLZReplace = null)
    {
        float offset_x = 0F;
        float offset_y = 0F;
        GameLogic logic = Global.CurrGameLogic;

        Dictionary<int, int> dict = new Dictionary<int, int>();

        for (int i = 0; i < item.cbWeaveKind.Length; i++)
        {
            if (item.cbWeaveKind[i] != 0)
            {
                // Only weaves centered on 0, 2, 4, 6 or 8 seed the dict. The first one stores its
                // cbHuaCardCount, and a later weave with the same center adds just 1.
                if (item.cbCenterCard[i] == 0x00 || item.cbCenterCard[i] == 0x02 ||
                    item.cbCenterCard[i] == 0x04 || item.cbCenterCard[i] == 0x06 ||
                    item.cbCenterCard[i] == 0x08)
                {
                    if (dict.ContainsKey(item.cbCenterCard[i]))
                        dict[item.cbCenterCard[i]]++;
                    else
                        dict.Add(item.cbCenterCard[i], item.cbHuaCardCount[i]);
                }
            }
        }

        for (int i = 0; i < cardData.Length; i++)
        {
            // Zero entries in cardData are skipped; each flower card adds one to the count for its
            // index.
            if (cardData[i] == 0x00)
                continue;
            if (logic.IsHuaCard(cardData[i]))
            {
                int index = logic.SwitchValue2Index(cardData[i]);
                if (dict.ContainsKey(index))
                    dict[index]++;
                else
                    dict.Add(index, 1);
            }
        }

        for (int i = 0; i < item.cbWeaveKind.Length; i++)
        {
            if (item.cbWeaveKind[i] != 0)
            {
                // The five slots start at -1, and any slot GetWeave leaves at -1 is not drawn.
                int[] cardValue = { -1, -1, -1, -1, -1 };
                logic.GetWeave(item.cbWeaveKind[i], item.cbCenterCard[i], item.cbHuaCardCount[i], ref cardValue);

                //添加已有的花牌
                if (item.cbWeaveKind[i] == GameLogic.WIK_QI_TA)
                {
                    if (item.cbCenterCard[i] == 0x00 || item.cbCenterCard[i] == 0x02 ||
                    item.cbCenterCard[i] == 0x04 || item.cbCenterCard[i] == 0x06)
                    {
                        if (dict.ContainsKey(item.cbCenterCard[i]) && dict[item.cbCenterCard[i]] > 0)
                        {
                            // OR-ing 0x10 marks that slot, and one count for that index is used
                            // up. A key is removed once its count reaches zero, so ContainsKey
                            // alone says whether any count is left.
                            cardValue[0] = cardValue[0] | 0x10;
                            dict[item.cbCenterCard[i]]--;
                            if (dict[item.cbCenterCard[i]] <= 0)
                                dict.Remove(item.cbCenterCard[i]);
                        }

                        if (dict.ContainsKey(item.cbCenterCard[i] + 2) && dict[item.cbCenterCard[i] + 2] > 0)
                        {
                            cardValue[2] = cardValue[2] | 0x10;
                            dict[item.cbCenterCard[i] + 2]--;
                            if (dict[item.cbCenterCard[i] + 2] <= 0)
                                dict.Remove(item.cbCenterCard[i] + 2);
                        }
                    }

                    if (item.cbCenterCard[i] == 0x01 || item.cbCenterCard[i] == 0x03 ||
                    item.cbCenterCard[i] == 0x05 || item.cbCenterCard[i] == 0x07)
                    {
                        if (dict.ContainsKey(item.cbCenterCard[i] + 1) && dict[item.cbCenterCard[i] + 1] > 0)
                        {
                            cardValue[1] = cardValue[1] | 0x10;
                            dict[item.cbCenterCard[i] + 1]--;
                            if (dict[item.cbCenterCard[i] + 1] <= 0)
                                dict.Remove(item.cbCenterCard[i] + 1);
                        }
                    }

                    // Centers 0x0A, 0x0F, 0x10 and 0x15 each use up a count from a fixed other
                    // index (0, 6, 2 and 8) and mark slot 1 or slot 0.
                    if (item.cbCenterCard[i] == 0x0A && dict.ContainsKey(0x00) && dict[0x00] > 0)
                    {
                        cardValue[1] = cardValue[1] | 0x10;
                        dict[0x00]--;
                        if (dict[0x00] <= 0)
                            dict.Remove(0x00);
                    }

                    if (item.cbCenterCard[i] == 0x0F && dict.ContainsKey(0x06) && dict[0x06] > 0)
                    {
                        cardValue[0] = cardValue[0] | 0x10;
                        dict[0x06]--;
                        if (dict[0x06] <= 0)
                            dict.Remove(0x06);
                    }

                    if (item.cbCenterCard[i] == 0x10 && dict.ContainsKey(0x02) && dict[0x02] > 0)
                    {
                        cardValue[1] = cardValue[1] | 0x10;
                        dict[0x02]--;
                        if (dict[0x02] <= 0)
                            dict.Remove(0x02);
                    }

                    if (item.cbCenterCard[i] == 0x15 && dict.ContainsKey(0x08) && dict[0x08] > 0)
                    {
                        cardValue[1] = cardValue[1] | 0x10;
                        dict[0x08]--;
                        if (dict[0x08] <= 0)
                            dict.Remove(0x08);
                    }
                }
                else if (item.cbCenterCard[i] == 0x00 || item.cbCenterCard[i] == 0x02 ||
                    item.cbCenterCard[i] == 0x04 || item.cbCenterCard[i] == 0x06 ||
                    item.cbCenterCard[i] == 0x08)
                {
                    // For other weave kinds on an even center, the weave is rebuilt with all
                    // counts gathered for that index, and the key is dropped so yakou cannot use
                    // it again.
                    if (dict.ContainsKey(item.cbCenterCard[i]))
                    {
                        logic.GetWeave(item.cbWeaveKind[i], item.cbCenterCard[i], dict[item.cbCenterCard[i]], ref cardValue);
                        dict.Remove(item.cbCenterCard[i]);
                    }
                }

                if (cardValue != null && cardValue.Length > 0)
                {
                    int lzCount = 0;
                    if (cbLZReplace != null)
                    {
                        foreach (int index in cbLZReplace)
                        {
                            if (index != 0xFF)
                                lzCount++;
                        }
                    }

                    for (int m = 0; m < cardValue.Length; m++)
                    {
                        int value = cardValue[m];
                        // The index is worked out before the sign check; values of -1 are skipped
                        // by the test below.
                        int index = logic.SwitchValue2Index((byte)value);
                        if (value >= 0)
                        {
                            for (int j = 0; j < 2; j++)
                            {
                                // Only the first two cbLZReplace entries are checked. A match
                                // turns the slot into 0x31 and sets that entry to 0xFF, so each
                                // replacement is used once.
                                if (cbLZReplace != null && cbLZReplace[j] == index)
                                {
                                    cbLZReplace[j] = 0xFF;
                                    cardValue[m] = 0x31;
                                    break;
                                }
                            }
                        }
                    }

                    for (int j = 0; j < cardValue.Length; j++)
                    {
                        if (cardValue[j] < 0)
                            continue;
                        // Cards in a column go down 35 units apiece, starting from the column's
                        // offset_y.
                        DrawCard((byte)cardValue[j], offset_x, offset_y);
                        offset_y -= 35F;
                    }
                }

                // Columns are 80 units apart. After the column at x 400, the next step reaches 480
                // and goes past 400, so x resets to 0 and y goes to -240.
                offset_x += 80F;
                offset_y = 0;
                if (offset_x > 400F)
                {
                    offset_x = 0;
                    offset_y = -240F;
                }
            }
        }

        // Yakou cards keep going down the current column from the last layout position.
        for (int j = 0; j < item.cbYaKou.Length; j++)
        {
            if (item.cbYaKou[j] == 0x00 || item.cbYaKou[j] == 0x02 ||
                item.cbYaKou[j] == 0x04 || item.cbYaKou[j] == 0x06 ||
                item.cbYaKou[j] == 0x08 )
            {
                if (dict.ContainsKey(item.cbYaKou[j]) && dict[item.cbYaKou[j]] > 0)
                {
                    int value = item.cbYaKou[j];
                    // Index values are rewritten in item.cbYaKou as card values, with 0x10 added
                    // when a count for that index remains. The item is changed in place.
                    item.cbYaKou[j] = (byte)(logic.SwitchIndex2Value((byte)value) | 0x10);
                    dict[value]--;
                    if (dict[value] <= 0)
                        dict.Remove(value);
                }
                else
                {
                    item.cbYaKou[j] = logic.SwitchIndex2Value(item.cbYaKou[j]);
                }
            }
            else
            {
                item.cbYaKou[j] = logic.SwitchIndex2Value(item.cbYaKou[j]);
            }

            DrawCard(item.cbYaKou[j], offset_x, offset_y);
            offset_y -= 35F;
        }
    }

    /// <summary>
    /// Places one card that cannot be touched, at (x, y, 1) under the first card group, with unit
    /// scale, so its position is the layout offset given by SetHuCardItem.
    /// </summary>
    void DrawCard(byte value, float x, float y)
    {
        GameObject CardPrefabs = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
        CardPrefabs = NGUITools.AddChild(UI_CardGroups[0].gameObject, CardPrefabs);
        CardPrefabs.GetComponent<Card>().Value = value;
        CardPrefabs.GetComponent<Card>().EnableTouch(false);
        CardPrefabs.transform.localScale = new Vector3(1, 1, 1);
        CardPrefabs.transform.localPosition = new Vector3(x, y, 1F);
    }
    #endregion
}
