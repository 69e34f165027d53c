/*
 * Shows the end-of-round result panel for a three-seat card game. SetGameEndInfo is the entry
 * point. It reads one of two game-end message types, chosen by Global.isSBG. It fills the score
 * and win labels (SetUserInfo) and the winning card (SetHuCard), and lays out the winner's grid
 * (SortWinnerHandCard or SortSBGWinnerHandCard). FindUserOperateCard then copies each seat's melds
 * from the live table's "OperateAreas" and fills the other seats' grids from their slice of the
 * shared card array. The start button opens the all-rounds summary if an "All_Rounds_Panel"
 * message reached Execute first; otherwise it sends a ready message. The share button captures the
 * screen and shares the image after a delay.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;
using System.IO;

public class HuaPaiGameEndView : MonoBehaviour, ICommand
{
    /// <summary>
    /// Its child "Label" is set to the PlayerPrefs "GameName" string at the end of SetUserInfo.
    /// </summary>
    public GameObject Title;
    public GameObject btn_Start;
    public GameObject btn_Share;

    public UILabel RoomInfo;
    public UILabel RoomTime;
    /// <summary>
    /// One grid per chair, indexed 0 to 2. Each must carry a UIGrid, because every add ends with
    /// Reposition on it.
    /// </summary>
    public GameObject[] Grid;

    /// <summary>
    /// Score, Hu and Po are indexed by chair. Hu and Po are only written for the winning chair.
    /// </summary>
    public UILabel[] Score;
    public UILabel[] Hu;
    public UILabel[] Po;

    /// <summary>
    /// The provider's WinTag reuses this object with its sprite switched to "diaopao".
    /// </summary>
    public GameObject[] WinTag;
    public GameObject[] HuCard;
    public GameObject[] GoldCard;
    /// <summary>
    /// Activated for all three chairs when the round ends with no winner.
    /// </summary>
    public GameObject[] HuangZhuan;

    public UILabel[] UserName;

    /// <summary>
    /// Filled from the game-end message. cbCardData holds 36 bytes per chair, so chair c's hand
    /// starts at 36 * c and is cbCardCount[c] long.
    /// </summary>
    private byte[] cbCardCount;
    private byte[] cbCardData;

    /// <summary>
    /// Maps a meld's card Value to [Kind, HuaCount]. They are filled with Dictionary.Add and never
    /// cleared, so each instance fills them once; two melds with the same Value in one area would
    /// throw.
    /// </summary>
    Dictionary<int, List<int>> User1 = new Dictionary<int, List<int>>();
    Dictionary<int, List<int>> User2 = new Dictionary<int, List<int>>();
    Dictionary<int, List<int>> User3 = new Dictionary<int, List<int>>();

    /// <summary>
    /// Set by Execute when the all-rounds data arrives. It decides which path the start button
    /// takes.
    /// </summary>
    private bool isLoad = false;

    private CmdHuapai.CMD_S_GameEnd cmd;
    /// <summary>
    /// Body of the "All_Rounds_Panel" message. It is handed to allGameEndManager.SetInfo when the
    /// summary opens.
    /// </summary>
    ArrayList list = new ArrayList();

    /// <summary>
    /// Set in Start to Application.persistentDataPath. DeleteCatchPicture builds the screenshot
    /// path from it.
    /// </summary>
    string path;

    /// <summary>
    /// Row is the local meChairID and column is a chair. For example, meChairID 0 with chair 1
    /// gives 2. Chair ids outside 0 to 2 throw IndexOutOfRangeException.
    /// </summary>
    static readonly int[,] PlayerNumberMap = new int[,]
    {
        {0,2,1},
        {1,0,2},
        {2,1,0}
    };

    /// <summary>
    /// Registered in Awake and removed in OnDestroy with the same array, so both lists always match
    /// what Execute handles.
    /// </summary>
    private string[] m_Events =
    {
        "All_Rounds_Panel",
    };

    /// <summary>
    /// Registering here rather than in Start lets a message sent right after instantiation still
    /// reach Execute.
    /// </summary>
    private void Awake()
    {
        //添加事件监听    
        MessageEvent.Instance.RegMultiCmd(this, m_Events);
    }

    // Use this for initialization
    void Start()
    {
        if (btn_Start != null)
        {
            // Both paths destroy this panel. GameData's m_isHaveGameEndView flag is cleared first
            // so the game knows the panel is gone.
            UIEventListener.Get(btn_Start).onClick = delegate(GameObject go)
            {
                DataManager.Instance.GameData.m_isHaveGameEndView = false;

                Transform goObj = transform.parent.FindChild("AllGameRoundEndPrefabs(Clone)");
                // When the all-rounds data has arrived, the next screen is the summary prefab
                // rather than another round. The prefab must have an allGameEndManager component.
                if (isLoad)
                {
                    NGUITools.Destroy(gameObject);
                    GameObject gameEnd = UIManage.Instance.ShowPrefabs("Prefabs/UI/Game/AllGameRoundEndPrefabs", null);
                    gameEnd.GetComponent<allGameEndManager>().SetInfo(list);
                    isLoad = false;
                }
                else
                {
                    SoundManager.Instance.PlayButtonSound();
                    // The true body marks the local player ready for the next round.
                    MessageEvent.Instance.SendMessage("Game_Event_Game_Ready", true);
                    NGUITools.Destroy(gameObject);

                }
            };
        }

        if (btn_Share != null)
        {
            UIEventListener.Get(btn_Share).onClick = ShareOnClickEvent;
        }

        // Stamped with the device's local time when the panel starts, not a time taken from the
        // message.
        RoomTime.GetComponent<UILabel>().text = System.DateTime.Now.ToString(("yyyy-MM-dd HH:mm:ss"));
        path = Application.persistentDataPath;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
        // 移除事件
        MessageEvent.Instance.RemoveMultiCmd(this, m_Events);
    }
    /// <summary>
    /// 消息处理
    /// </summary>
    /// <param name="msg"></param>
    public void Execute(Message msg)
    {
        switch (msg.Name)
        {
            //记录读取信息的Panel大厅界面
            case "All_Rounds_Panel":

            // The body must be an ArrayList; any other type throws InvalidCastException here.
            list = (ArrayList)msg.Body;
            isLoad = true;


            break;
        }
    }

    /// <summary>
    /// objMsg must be CmdHuapaiSBG.CMD_S_GameEnd when Global.isSBG is set and
    /// CmdHuapai.CMD_S_GameEnd otherwise, or the cast throws. players needs at least three entries,
    /// indexed by chair.
    /// </summary>
    public void SetGameEndInfo(object objMsg, uint roomID, TablePlayer[] players)
    {
        // Shows the room id and "current / total" rounds, read from the PlayerPrefs keys "Cur" and
        // "All".
        RoomInfo.text = "房号：" + roomID + " 局数：" + PlayerPrefs.GetInt("Cur") + " / " + PlayerPrefs.GetInt("All");
        // On the last round the start button's label changes. The path its click takes still
        // depends only on isLoad.
        if (PlayerPrefs.GetInt("Cur") == PlayerPrefs.GetInt("All"))
        {
            btn_Start.transform.FindChild("Label").GetComponent<UILabel>().text = "查看总成绩";
        }
        // These locals hold the fields shared by both message types, so the calls below work for
        // either one.
        byte cbChiHuCard;
        byte bGoldCard;
        long lHuPoint;
        ushort wWinner;
        ushort wProvider;
        long[] lGameScore;
        CmdHuapai.CMD_S_GameEnd HuaPaiGameEnd_NoSBG = null;
        CmdHuapaiSBG.CMD_S_GameEnd HuaPaiGameEnd_SBG = null;
        
        if (Global.isSBG)
        {
            HuaPaiGameEnd_SBG = (CmdHuapaiSBG.CMD_S_GameEnd)objMsg;
            cbChiHuCard = HuaPaiGameEnd_SBG.cbChiHuCard;
            bGoldCard = HuaPaiGameEnd_SBG.bGoldCard;
            lHuPoint = HuaPaiGameEnd_SBG.lHuPoint;
            wWinner = HuaPaiGameEnd_SBG.wWinner;
            wProvider = HuaPaiGameEnd_SBG.wProvideUser;
            lGameScore = HuaPaiGameEnd_SBG.lGameScore;
            cbCardCount = HuaPaiGameEnd_SBG.cbCardCount;
            cbCardData = HuaPaiGameEnd_SBG.cbCardData;
        }
        else
        {
            HuaPaiGameEnd_NoSBG = (CmdHuapai.CMD_S_GameEnd)objMsg;
            cbChiHuCard = HuaPaiGameEnd_NoSBG.cbChiHuCard;
            bGoldCard = HuaPaiGameEnd_NoSBG.bGoldCard;
            lHuPoint = HuaPaiGameEnd_NoSBG.lHuPoint;
            wWinner = HuaPaiGameEnd_NoSBG.wWinner;
            wProvider = HuaPaiGameEnd_NoSBG.wProvideUser;
            lGameScore = HuaPaiGameEnd_NoSBG.lGameScore;
            cbCardCount = HuaPaiGameEnd_NoSBG.cbCardCount;
            cbCardData = HuaPaiGameEnd_NoSBG.cbCardData;
        }
        // Labels and the winning card are set before any grid is filled. The winner's grid is then
        // built before FindUserOperateCard fills the others.
        SetUserInfo(lGameScore, wWinner, wProvider, lHuPoint);
        SetHuCard(cbChiHuCard, bGoldCard, wWinner);
        byte[] winnerCards = null;
        // ushort.MaxValue in wWinner means no winner; every use of wWinner as an index is guarded
        // by this check. Example: winner 2 with count 10 copies cbCardData[72..81].
        if (wWinner != ushort.MaxValue)
        {
            winnerCards = new byte[cbCardCount[wWinner]];
            for (int i = 0; i < cbCardCount[wWinner]; i++)
            {
                winnerCards[i] = cbCardData[36 * wWinner + i];
            }
        }

        if (Global.isSBG && wWinner != ushort.MaxValue)
        {
            // 0xFF stands for a self-draw, where the provider is the winner; otherwise the
            // discarded winning card is passed.
            byte HuCardData = wProvider == wWinner ? (byte)0xFF : HuaPaiGameEnd_SBG.cbChiHuCard;
            SortSBGWinnerHandCard(HuaPaiGameEnd_SBG.HuCardItem, HuCardData, wWinner, winnerCards);
        }
        else if (!Global.isSBG && wWinner != ushort.MaxValue)
        {
            byte HuCardData = wProvider == wWinner ? (byte)0xFF : HuaPaiGameEnd_NoSBG.cbChiHuCard;
            SortWinnerHandCard(HuaPaiGameEnd_NoSBG.HuCardItem, HuCardData, wWinner, winnerCards);
        }


        // Runs for every outcome. It skips the winner's grid, which was filled just above, and
        // fills the grids of all three chairs when there is no winner.
        FindUserOperateCard(wWinner, wProvider, cbCardCount, cbCardData);

        for (int i = 0; i < 3; i++)
        {
            UserName[i].text = players[i].Nickname;
        }




    }

    /// <summary>
    /// Three cases: a win on another player's discard, a self-draw, and no winner. The title is set
    /// after all of them.
    /// </summary>
    private void SetUserInfo(long[] score, ushort Winner, ushort Provider, long HuCount)
    {
        if (Winner != Provider && Winner != ushort.MaxValue)
        {
            //胡者信息
            Score[Winner].text = "分数:" + score[Winner];
            Hu[Winner].text = "胡数:" + HuCount;
            // Integer division. HuCount 17 gives 1, 22 gives 2, 26 gives 1 + 9/5 = 2. A nonzero
            // count below 17, such as 10, gives 1 + (-7/5) = 1 - 1 = 0, because C# truncates
            // toward zero.
            Po[Winner].text = "坡数:" + (HuCount == 0 ? 0 : (1 + (HuCount - 17) / 5));
            WinTag[Winner].SetActive(true);

            //放炮者信息
            Score[Provider].text = "分数：" + score[Provider];
            WinTag[Provider].SetActive(true);
            // The provider shows the same tag object as a winner, with its sprite swapped to mark
            // the discard.
            WinTag[Provider].GetComponent<UISprite>().spriteName = "diaopao";

            // Only the one chair that is neither winner nor provider is left.
            for (int i = 0; i < 3; i++)
            {
                if (i != Winner && i != Provider)
                {
                    Score[i].text = "分数:" + score[i];
                }
            }

        }
        else if (Winner == Provider && Winner != ushort.MaxValue)//自摸胡
        {
            Score[Winner].text = "分数:" + score[Winner];
            Hu[Winner].text = "胡数:" + HuCount;
            Po[Winner].text = "坡数:" + (HuCount == 0 ? 0 : (1 + (HuCount - 17) / 5));
            WinTag[Winner].SetActive(true);
            for (int i = 0; i < 3; i++)
            {
                if (i != Winner)
                {
                    Score[i].text = "分数:" + score[i];
                }
            }
        }
        else if (Winner == ushort.MaxValue)
        {
            for (int i = 0; i < 3; i++)
            {
                Score[i].text = "分数:0";
                HuangZhuan[i].SetActive(true);
            }
        }
        Title.transform.FindChild("Label").GetComponent<UILabel>().text = PlayerPrefs.GetString("GameName");
    }

    /// <summary>
    /// Indexes HuCard and GoldCard by Winner. With no winner (ushort.MaxValue) it relies on both
    /// card bytes being 0, so that nothing is indexed.
    /// </summary>
    private void SetHuCard(byte lHuCard, byte lGoldCard, ushort Winner)
    {
        if (lHuCard != 0)
        {
            HuCard[Winner].SetActive(true);
            HuCard[Winner].transform.FindChild("HuCard").GetComponent<Card>().Value = lHuCard; //设置胡牌
            HuCard[Winner].transform.FindChild("Tip").GetComponent<UILabel>().text = "胡牌";
        }

        // 0xFF shows the tip with the card image hidden, 0 shows nothing, and any other byte is
        // shown as the card.
        if (lGoldCard == 0xFF)
        {
            GoldCard[Winner].SetActive(true);
            GoldCard[Winner].transform.FindChild("Tip").GetComponent<UILabel>().text = "无主精";
            GoldCard[Winner].transform.FindChild("GoldCard").gameObject.SetActive(false);
        }
        else if (lGoldCard != 0)
        {
            GoldCard[Winner].SetActive(true);
            GoldCard[Winner].transform.FindChild("Tip").GetComponent<UILabel>().text = "主精";
            GoldCard[Winner].transform.FindChild("GoldCard").GetComponent<Card>().Value = lGoldCard;  //设置主精赢家那张主精牌
        }
    }



    /// <summary>
    /// Builds the winner's grid in this order: the first WareaCount weaves, counted from ZuHeDic; a
    /// spacer; the YaKou item; then the remaining weaves, counted from the winner's hand.
    /// </summary>
    private void SortWinnerHandCard(CmdHuapai.CMD_HuCardItem HuCardItem, byte HuCardData, ushort winner, byte[] carddata, byte[] cbLZReplace = null, bool isSendCard = false)
    {
        // The same dictionary instance goes to SetYaKou and then to each later Set, so any change
        // one item view makes to it is seen by the next.
        Dictionary<int, int> UserHandCard = DataManager.Instance.GameData.GetHuaCardCount(carddata);
        Dictionary<int, int> ZuHeDic = new Dictionary<int, int>();
        // Sums cbHuaCardCount per center card and skips 0xFF entries. For example, two weaves
        // centered on 0x05 with counts 2 and 3 give {5: 5}.
        for (int i = 0; i < HuCardItem.cbCenterCard.Length; i++)
        {
            if (HuCardItem.cbCenterCard[i] != 0xFF)
            {
                if (ZuHeDic.ContainsKey(HuCardItem.cbCenterCard[i]))
                {
                    ZuHeDic[HuCardItem.cbCenterCard[i]] += HuCardItem.cbHuaCardCount[i];
                }
                else
                {
                    ZuHeDic.Add(HuCardItem.cbCenterCard[i], HuCardItem.cbHuaCardCount[i]);
                }
            }
        }

        // The number of weaves the winner has laid on the table. The first WareaCount entries of
        // HuCardItem are drawn as those melds, so cbWeaveKind must hold at least that many
        // entries.
        int WareaCount = GameTableView.FindUserOperateCardCount(winner);

        for (int i = 0; i < WareaCount; i++)
        {
            GameObject prefabs = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
            prefabs = NGUITools.AddChild(Grid[winner], prefabs);
            prefabs.transform.localScale = new Vector3(2, 2, 1);
            prefabs.GetComponent<HuWareaItemView>().Set(HuCardItem.cbWeaveKind[i], HuCardItem.cbCenterCard[i], ref ZuHeDic, ref cbLZReplace);
        }

        // The spacer separates melds from the hand and is only added when melds exist.
        if (WareaCount != 0)
        {
            GameObject EmptyObject = Resources.Load("Prefabs/UI/Game/EmptyObject") as GameObject;
            EmptyObject = NGUITools.AddChild(Grid[winner], EmptyObject);
        }

        // The YaKou item is always added, even with no melds.
        GameObject YaKou = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
        YaKou = NGUITools.AddChild(Grid[winner], YaKou);
        YaKou.transform.localScale = new Vector3(2, 2, 1);
        YaKou.GetComponent<HuWareaItemView>().SetYaKou(HuCardItem.cbYaKou, ref UserHandCard);

        for (int i = WareaCount; i < HuCardItem.cbWeaveKind.Length; i++)
        {
            GameObject prefabs = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
            prefabs = NGUITools.AddChild(Grid[winner], prefabs);
            prefabs.transform.localScale = new Vector3(2, 2, 1);
            prefabs.GetComponent<HuWareaItemView>().Set(HuCardItem.cbWeaveKind[i], HuCardItem.cbCenterCard[i], ref UserHandCard, ref cbLZReplace);
        }
        // Repositioned once, after all children exist, so the grid lays them out in the order they
        // were added.
        Grid[winner].GetComponent<UIGrid>().repositionNow = true;
        Grid[winner].GetComponent<UIGrid>().Reposition();

    }

    /// <summary>
    /// The same layout as SortWinnerHandCard, with the SBG message types. Changes to one need
    /// matching changes to the other.
    /// </summary>
    private void SortSBGWinnerHandCard(CmdHuapaiSBG.CMD_HuCardItem HuCardItem, byte HuCardData, ushort winner, byte[] cardData, byte[] cbLZReplace = null, bool isSendCard = false)
    {
        Dictionary<int, int> UserHandCard = DataManager.Instance.GameData.GetHuaCardCount(cardData);
        Dictionary<int, int> ZuHeDic = new Dictionary<int, int>();
        for (int i = 0; i < HuCardItem.cbCenterCard.Length; i++)
        {
            if (HuCardItem.cbCenterCard[i] != 0xFF)
            {
                if (ZuHeDic.ContainsKey(HuCardItem.cbCenterCard[i]))
                {
                    ZuHeDic[HuCardItem.cbCenterCard[i]] += HuCardItem.cbHuaCardCount[i];
                }
                else
                {
                    ZuHeDic.Add(HuCardItem.cbCenterCard[i], HuCardItem.cbHuaCardCount[i]);
                }
            }
        }

        int WareaCount = GameTableView.FindUserOperateCardCount(winner);

        for (int i = 0; i < WareaCount; i++)
        {
            GameObject prefabs = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
            prefabs = NGUITools.AddChild(Grid[winner], prefabs);
            prefabs.transform.localScale = new Vector3(2, 2, 1);
            prefabs.GetComponent<HuWareaItemView>().Set(HuCardItem.cbWeaveKind[i], HuCardItem.cbCenterCard[i], ref ZuHeDic, ref cbLZReplace);
        }

        if (WareaCount != 0)
        {
            GameObject EmptyObject = Resources.Load("Prefabs/UI/Game/EmptyObject") as GameObject;
            EmptyObject = NGUITools.AddChild(Grid[winner], EmptyObject);
        }

        GameObject YaKou = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
        YaKou = NGUITools.AddChild(Grid[winner], YaKou);
        YaKou.transform.localScale = new Vector3(2, 2, 1);
        YaKou.GetComponent<HuWareaItemView>().SetYaKou(HuCardItem.cbYaKou, ref UserHandCard);

        for (int i = WareaCount; i < HuCardItem.cbWeaveKind.Length; i++)
        {
            GameObject prefabs = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
            prefabs = NGUITools.AddChild(Grid[winner], prefabs);
            prefabs.transform.localScale = new Vector3(2, 2, 1);
            prefabs.GetComponent<HuWareaItemView>().Set(HuCardItem.cbWeaveKind[i], HuCardItem.cbCenterCard[i], ref UserHandCard, ref cbLZReplace);
        }
        Grid[winner].GetComponent<UIGrid>().repositionNow = true;
        Grid[winner].GetComponent<UIGrid>().Reposition();

    }


    private void FindUserOperateCard(int Winner, int Provider, byte[] CardCount, byte[] CardData)
    {
        // GetPlayerChair with offsets 0, 1 and 2 picks the child of "OperateAreas" read into
        // User1, User2 and User3. Those then go to Grid[0], Grid[1] and Grid[2].
        int ChairID = ((IGameLogic)Global.CurrGameLogic).GetPlayerChair(DataManager.Instance.GameData.meChairID, 0);
        // GameObject.Find returns null unless an active object with this name exists in the scene.
        GameObject Area1 = GameObject.Find("OperateAreas").transform.GetChild(ChairID).gameObject;

        int ChairID_1 = ((IGameLogic)Global.CurrGameLogic).GetPlayerChair(DataManager.Instance.GameData.meChairID, 1);
        GameObject Area2 = GameObject.Find("OperateAreas").transform.GetChild(ChairID_1).gameObject;

        int ChairID_2 = ((IGameLogic)Global.CurrGameLogic).GetPlayerChair(DataManager.Instance.GameData.meChairID, 2);
        GameObject Area3 = GameObject.Find("OperateAreas").transform.GetChild(ChairID_2).gameObject;

        // Each child of the area is one meld; its Value becomes the key and [Kind, HuaCount] the
        // entry.
        for (int i = 0; i < Area1.transform.childCount; i++)
        {
            GameObject child = Area1.transform.GetChild(i).gameObject;
            int kind = child.GetComponent<OperateAreaCardsView>().Kind;
            int value = child.GetComponent<OperateAreaCardsView>().Value;
            int HuaCount = child.GetComponent<OperateAreaCardsView>().HuaCount;
            List<int> List = new List<int>();
            List.Add(kind);
            List.Add(HuaCount);
            User1.Add(value, List);
        }

        for (int i = 0; i < Area2.transform.childCount; i++)
        {
            GameObject child = Area2.transform.GetChild(i).gameObject;
            int kind = child.GetComponent<OperateAreaCardsView>().Kind;
            int value = child.GetComponent<OperateAreaCardsView>().Value;
            int HuaCount = child.GetComponent<OperateAreaCardsView>().HuaCount;
            List<int> List = new List<int>();
            List.Add(kind);
            List.Add(HuaCount);
            User2.Add(value, List);
        }

        for (int i = 0; i < Area3.transform.childCount; i++)
        {
            GameObject child = Area3.transform.GetChild(i).gameObject;
            int kind = child.GetComponent<OperateAreaCardsView>().Kind;
            int value = child.GetComponent<OperateAreaCardsView>().Value;
            int HuaCount = child.GetComponent<OperateAreaCardsView>().HuaCount;
            List<int> List = new List<int>();
            List.Add(kind);
            List.Add(HuaCount);
            User3.Add(value, List);
        }
        // With a winner, that chair is skipped, since its grid already holds the winning layout.
        // Each other chair gets its melds first, then its hand.
        if (Winner != ushort.MaxValue)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i == 0 && i != Winner)
                {
                    AddOperate(User1, Grid[0]);
                    int Length = CardCount[0];//0:User1
                    byte[] Cards = new byte[Length];
                    for (int j = 0; j < Length; j++)
                    {
                        // The hand slice starts at 36 * chair, matching the cbCardData layout.
                        Cards[j] = CardData[36 * 0 + j];
                    }
                    SortNoWinerUserHandCard(Cards, Grid[0]);
                    // Logs the hand for this chair through GameLogic.ShowCardInfo.
                    GameLogic.ShowCardInfo("椅子号为0的下发手牌",Cards);
                }

                if (i == 1 && i != Winner)
                {
                    AddOperate(User2, Grid[1]);
                    int Length = CardCount[1];
                    byte[] Cards = new byte[Length];
                    for (int j = 0; j < Length; j++)
                    {
                        Cards[j] = CardData[36 * 1 + j];
                    }
                    SortNoWinerUserHandCard(Cards, Grid[1]);

                    GameLogic.ShowCardInfo("椅子号为1的下发手牌", Cards);
                }
                if (i == 2 && i != Winner)
                {
                    AddOperate(User3, Grid[2]);
                    int Length = CardCount[2];
                    byte[] Cards = new byte[Length];
                    for (int j = 0; j < Length; j++)
                    {
                        Cards[j] = CardData[36 * 2 + j];
                    }
                    GameLogic.ShowCardInfo("椅子号为2的下发手牌", Cards);
                    SortNoWinerUserHandCard(Cards, Grid[2]);

                }
            }


        }
        else
        {
            // With no winner, all three chairs are drawn the same way: melds, then hand.
            for (int i = 0; i < 3; i++)
            {
                if (i == 0)
                {
                    string cardStr = string.Empty;

                    AddOperate(User1, Grid[0]);

                    int Length = CardCount[0];
                    byte[] Cards = new byte[Length];

                    for (int j = 0; j < Length; j++)
                    {
                        Cards[j] = CardData[36 * 0 + j];
                        cardStr += Cards[j] + ",";
                    }
                    SortNoWinerUserHandCard(Cards, Grid[0]);
                }

                if (i == 1)
                {
                    AddOperate(User2, Grid[1]);
                    int Length = CardCount[1];
                    byte[] Cards = new byte[Length];
                    string cardStr = string.Empty;
                    for (int j = 0; j < Length; j++)
                    {
                        Cards[j] = CardData[36 * 1 + j];
                        cardStr += Cards[j] + ",";
                    }
                    SortNoWinerUserHandCard(Cards, Grid[1]);
                }
                if (i == 2)
                {
                    AddOperate(User3, Grid[2]);
                    int Length = CardCount[2];
                    byte[] Cards = new byte[Length];
                    string cardStr = string.Empty;
                    for (int j = 0; j < Length; j++)
                    {
                        Cards[j] = CardData[36 * 2 + j];
                        cardStr += Cards[j] + ",";
                    }
                    SortNoWinerUserHandCard(Cards, Grid[2]);

                }
            }

        }

    }

    /// <summary>
    /// Adds one item per meld. Each meld's key is converted with SwitchValue2Index, and that
    /// index's HuaCount is written into a count dictionary from GetHuaCardCount(null) before Set
    /// draws it. A null replacement array goes in as cbLZReplace.
    /// </summary>
    private void AddOperate(Dictionary<int, List<int>> OperateList, GameObject Parent)
    {
        Dictionary<int, int> UserHandCard = DataManager.Instance.GameData.GetHuaCardCount(null);
        byte[] temp = null;

        // The keys are copied so they can be indexed. Melds are drawn in the dictionary's
        // enumeration order.
        List<int> Code = new List<int>(OperateList.Keys);

        for (int i = 0; i < Code.Count; i++)
        {
            GameObject prefabs = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
            prefabs = NGUITools.AddChild(Parent, prefabs);
            prefabs.transform.localScale = new Vector3(2, 2, 1);

            Debug.LogWarning("code:" + Code[i] + ",value:" + OperateList[Code[i]]);

            List<int> operateInfo = OperateList[Code[i]];
            int Kind = operateInfo[0];
            int HuaCount = operateInfo[1];
            int value = Global.CurrGameLogic.SwitchValue2Index((byte)Code[i]);

            // Overwrites rather than adds, so the count passed to Set is exactly the meld's
            // HuaCount.
            if (UserHandCard.ContainsKey(value))
            {
                UserHandCard[value] = HuaCount;
            }
            else
            {
                UserHandCard.Add(value, HuaCount);
            }


            prefabs.GetComponent<HuWareaItemView>().Set(Kind, (byte)value, ref UserHandCard, ref temp);
            Parent.GetComponent<UIGrid>().repositionNow = true;
            Parent.GetComponent<UIGrid>().Reposition();
        }
    }

    /// <summary>
    /// Reads PlayerNumberMap with the local chair as the row. For example, local chair 2 with chair
    /// 0 gives 2.
    /// </summary>
    private int GetPlayerNumber(int Chair)
    {
        return PlayerNumberMap[DataManager.Instance.GameData.meChairID, Chair];
    }

    /// <summary>
    /// Clears GameData.TablePlayers, removes the previous screenshot, starts a new capture, then
    /// shares it after a delay.
    /// </summary>
    private void ShareOnClickEvent(GameObject btn)
    {
        DeleteCatchPicture();
        SoundManager.Instance.PlayButtonSound();
        DataManager.Instance.GameData.TablePlayers = null;//清空

        // Unity writes a capture named with a relative path under persistentDataPath on mobile. It
        // is written after the frame renders, which is why sharing is delayed.
        Application.CaptureScreenshot("Screenshot.png", 0);
        StartCoroutine(SharePictureToFriend());

    }


    /// <summary>
    /// 删除缓存中的图片
    /// </summary>
    private void DeleteCatchPicture()
    {
        // Removes the earlier file so an older image cannot be found at the path while the new one
        // is pending.
        string filePath = path + "/Screenshot.png";
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    IEnumerator SharePictureToFriend()
    {
        // The 1.4-second wait gives the capture time to reach disk before it is shared.
        yield return new WaitForSeconds(1.4f);
        Wechat.SharePicture("Screenshot.png");
    }

    /// <summary>
    /// 无胡坐家[1,2]
    /// </summary>
    /// <param name="cards"></param>
    /// <param name="Parent"></param>
    private void SortNoWinerUserHandCard(byte[] cards, GameObject Parent)
    {
        Dictionary<byte, List<byte>> cardsByIndex = new Dictionary<byte, List<byte>>();
        for (int i = 0; i < cards.Length; i++)
        {
            // Zero bytes are skipped and never drawn.
            if (cards[i] == 0)
            {
                continue;
            }
            byte Value = Global.CurrGameLogic.SwitchValue2Index(cards[i]);
            if (cardsByIndex.ContainsKey(Value))
            {
                cardsByIndex[Value].Add(cards[i]);
            }
            else
            {
                cardsByIndex.Add(Value, new List<byte>() { cards[i] });
            }
        }


        Dictionary<byte, List<byte>> TestList_1 = new Dictionary<byte, List<byte>>();
        // The keys are copied first because entries are removed inside the loop, and changing a
        // dictionary while enumerating its Keys throws.
        List<byte> AllCard = new List<byte>(cardsByIndex.Keys);
        foreach (byte card in AllCard)
        {
            // For example, three cards sharing one index become a single item of three. After this
            // pass every remaining index holds at most two cards.
            if (cardsByIndex[card].Count >= 3)
            {
                List<byte> CardSingle = cardsByIndex[card];
                byte[] array = CardSingle.ToArray();
                Add(array, Parent);
                cardsByIndex.Remove(card);
            }
        }

        //开始抽取 中发财
        byte[,] ZHCArr = new byte[,] { { 0x0C, 0x0D, 0x0E }, { 0x12, 0x13, 0x14 }, { 0x0A, 0x0B, 0x00 }, { 02, 0x10, 0x11 }, { 0x07, 0x08, 0x15 }, { 0x06, 0x09, 0x0F } };
        for (int j = 0; j < 6; j++)
        {
            // The triple is only taken when all three indices are present. Each present list holds
            // at least one card, so the combined count is at least 3.
            if (cardsByIndex.ContainsKey(ZHCArr[j, 0]) && cardsByIndex.ContainsKey(ZHCArr[j, 1]) && cardsByIndex.ContainsKey(ZHCArr[j, 2]))
            {
                int Count = cardsByIndex[ZHCArr[j, 0]].Count + cardsByIndex[ZHCArr[j, 1]].Count + cardsByIndex[ZHCArr[j, 2]].Count;
                if (Count >= 3)//当且仅当吃牌
                {
                    List<byte> oneCard = cardsByIndex[ZHCArr[j, 0]];
                    List<byte> twoCard = cardsByIndex[ZHCArr[j, 1]];
                    List<byte> threeCard = cardsByIndex[ZHCArr[j, 2]];

                    List<byte> cardList = new List<byte>();
                    for (int i = 0; i < oneCard.Count; i++)
                    {
                        cardList.Add(oneCard[i]);
                    }
                    for (int i = 0; i < twoCard.Count; i++)
                    {
                        cardList.Add(twoCard[i]);
                    }
                    for (int i = 0; i < threeCard.Count; i++)
                    {
                        cardList.Add(threeCard[i]);
                    }
                    byte[] array = null;
                    // Each index now holds at most two cards, so a triple totals 3 to 6. Totals of
                    // 3 to 5 become one item; a total of 6 splits into 4 and 2.
                    if (cardList.Count < 6)
                    {
                        array = cardList.ToArray();
                        AddZuHeCard(array, Parent);
                    }
                    else if (cardList.Count < 11)
                    {


                        array = cardList.ToArray();
                        //4
                        byte[] array1 = new byte[4];
                        Array.Copy(array, 0, array1, 0, 4);
                        AddZuHeCard(array1, Parent);
                        //4
                        byte[] array2 = new byte[cardList.Count - 4];
                        Array.Copy(array, 4, array2, 0, cardList.Count - 4);
                        AddZuHeCard(array2, Parent);

                    }

                    // Removing the triple's indices keeps its cards out of the leftover pass
                    // below.
                    cardsByIndex.Remove(ZHCArr[j, 0]);
                    cardsByIndex.Remove(ZHCArr[j, 1]);
                    cardsByIndex.Remove(ZHCArr[j, 2]);
                }
            }
        }
        //获取剩余单牌--------
        List<byte> LeftCard = new List<byte>(cardsByIndex.Keys);
        List<byte> AllLeftCard = new List<byte>();
        foreach (byte card in LeftCard)
        {
            List<byte> ZiPaiPai = cardsByIndex[card];
            for (int i = 0; i < ZiPaiPai.Count; i++)
            {
                AllLeftCard.Add(ZiPaiPai[i]);
            }
        }
        CommonAddSingleCard(AllLeftCard, Parent);
    }


    /// <summary>
    /// Splits the cards into items of four, with the remainder in the last one. For example, 10
    /// cards give 4, 4 and 2. An empty list still adds one item with an empty array. The branches
    /// cover up to 28 cards.
    /// </summary>
    private void CommonAddSingleCard(List<byte> cards, GameObject Parent)
    {
        byte[] array = null;
        if (cards.Count < 5)
        {
            array = cards.ToArray();
            Add(array, Parent);
        }
        else if (cards.Count < 9)
        {
            array = cards.ToArray();
            //4
            byte[] array1 = new byte[4];
            Array.Copy(array, 0, array1, 0, 4);
            byte[] array2 = new byte[array.Length - 4];
            Array.Copy(array, 4, array2, 0, array.Length - 4);
            Add(array1, Parent);
            Add(array2, Parent);
        }
        else if (cards.Count < 13)
        {
            array = cards.ToArray();
            //4
            byte[] array1 = new byte[4];
            Array.Copy(array, 0, array1, 0, 4);
            byte[] array2 = new byte[4];
            Array.Copy(array, 4, array2, 0, 4);
            byte[] array3 = new byte[array.Length - 8];
            Array.Copy(array, 8, array3, 0, array.Length - 8);
            Add(array1, Parent);
            Add(array2, Parent);
            Add(array3, Parent);
        }
        else if (cards.Count < 17)
        {
            array = cards.ToArray();
            //4
            byte[] array1 = new byte[4];
            Array.Copy(array, 0, array1, 0, 4);
            byte[] array2 = new byte[4];
            Array.Copy(array, 4, array2, 0, 4);
            byte[] array3 = new byte[4];
            Array.Copy(array, 8, array3, 0, 4);
            byte[] array4 = new byte[array.Length - 12];
            Array.Copy(array, 12, array4, 0, array.Length - 12);
            Add(array1, Parent);
            Add(array2, Parent);
            Add(array3, Parent);
            Add(array4, Parent);
        }
        else if (cards.Count < 21)
        {
            array = cards.ToArray();
            //4
            byte[] array1 = new byte[4];
            Array.Copy(array, 0, array1, 0, 4);
            byte[] array2 = new byte[4];
            Array.Copy(array, 4, array2, 0, 4);
            byte[] array3 = new byte[4];
            Array.Copy(array, 8, array3, 0, 4);
            byte[] array4 = new byte[4];
            Array.Copy(array, 12, array4, 0, 4);
            byte[] array5 = new byte[array.Length - 16];
            Array.Copy(array, 16, array5, 0, array.Length - 16);
            Add(array1, Parent);
            Add(array2, Parent);
            Add(array3, Parent);
            Add(array4, Parent);
            Add(array5, Parent);
        }
        else if (cards.Count < 25)
        {
            array = cards.ToArray();
            //4
            byte[] array1 = new byte[4];
            Array.Copy(array, 0, array1, 0, 4);
            byte[] array2 = new byte[4];
            Array.Copy(array, 4, array2, 0, 4);
            byte[] array3 = new byte[4];
            Array.Copy(array, 8, array3, 0, 4);
            byte[] array4 = new byte[4];
            Array.Copy(array, 12, array4, 0, 4);
            byte[] array5 = new byte[4];
            Array.Copy(array, 16, array5, 0, 4);
            byte[] array6 = new byte[array.Length - 20];
            Array.Copy(array, 20, array6, 0, array.Length - 20);
            Add(array1, Parent);
            Add(array2, Parent);
            Add(array3, Parent);
            Add(array4, Parent);
            Add(array5, Parent);
            Add(array6, Parent);
        }
        else if (cards.Count < 29)
        {
            array = cards.ToArray();
            //4
            byte[] array1 = new byte[4];
            Array.Copy(array, 0, array1, 0, 4);
            byte[] array2 = new byte[4];
            Array.Copy(array, 4, array2, 0, 4);
            byte[] array3 = new byte[4];
            Array.Copy(array, 8, array3, 0, 4);
            byte[] array4 = new byte[4];
            Array.Copy(array, 12, array4, 0, 4);
            byte[] array5 = new byte[4];
            Array.Copy(array, 16, array5, 0, 4);
            byte[] array6 = new byte[4];
            Array.Copy(array, 20, array6, 0, 4);
            byte[] array7 = new byte[array.Length - 24];
            Array.Copy(array, 24, array7, 0, array.Length - 24);
            Add(array1, Parent);
            Add(array2, Parent);
            Add(array3, Parent);
            Add(array4, Parent);
            Add(array5, Parent);
            Add(array6, Parent);
            Add(array7, Parent);
        }
    }


    /// <summary>
    /// Adds one hand item to the grid and repositions it after every addition.
    /// </summary>
    private void Add(byte[] Cards, GameObject Parent)
    {
        GameObject prefabs = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
        prefabs = NGUITools.AddChild(Parent, prefabs);
        prefabs.transform.localScale = new Vector3(2, 2, 1);
        prefabs.GetComponent<HuWareaItemView>().HUGameEndDrawHandCards(Cards);
        Parent.GetComponent<UIGrid>().repositionNow = true;
        Parent.GetComponent<UIGrid>().Reposition();
    }
    /// <summary>
    /// 中发组合
    /// </summary>
    /// <param name="Cards"></param>
    /// <param name="Parent"></param>
    private void AddZuHeCard(byte[] Cards, GameObject Parent)
    {
        // The view is given its own copy, so it never shares the caller's array.
        byte[] array1 = new byte[Cards.Length];
        for (int i = 0; i < Cards.Length; i++)
        {
            array1[i] = Cards[i];
        }
        GameObject prefabs = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
        prefabs = NGUITools.AddChild(Parent, prefabs);
        prefabs.transform.localScale = new Vector3(2, 2, 1);
        prefabs.GetComponent<HuWareaItemView>().HUGameEndDrawHandCards(array1);
        Parent.GetComponent<UIGrid>().repositionNow = true;
        Parent.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Returns the meld count for the local chair from the dictionaries FindUserOperateCard filled.
    /// It returns 0 before they are filled or when meChairID is outside 0 to 2.
    /// </summary>
    public int getOwerOperateCount()
    {
        int count = 0;
        if (DataManager.Instance.GameData.meChairID == 0)
        {
            count = User1.Count;
        }
        else if (DataManager.Instance.GameData.meChairID == 1)
        {
            count = User2.Count;
        }
        else if (DataManager.Instance.GameData.meChairID == 2)
        {
            count = User3.Count;
        }

        return count;
    }
}
