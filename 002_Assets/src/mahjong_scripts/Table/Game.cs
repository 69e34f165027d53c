/*
 * Runs the client side of a three-seat card table. It registers with MessageEvent for a fixed list
 * of names and decodes each raw server packet into a CmdHuapai or CmdHuapaiSBG structure. It
 * writes the results into the shared DataManager GameData (hand, banker, status, remaining-card
 * count, weave items, SiCangIndex and WuCangIndex lists) and rebroadcasts each decoded structure
 * as a Game_Event_* message. UI events such as ready, operate and out-card come through the same
 * Execute switch and go out through SocketManage. Global.isSBG picks the struct layout for most
 * commands and adds LZReplace data. Awake must run before any message: it creates the game logic
 * and caches GameData before registering.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 游戏业务
/// </summary>
public class Game : MonoBehaviour,ICommand
{
    /// <summary>
    /// Shared table state read and written by every handler; Awake caches it from DataManager
    /// before registering for messages, so handlers reached through Execute find it set.
    /// </summary>
    GameData m_GameData;
    UserData m_UserData;

    /// <summary>
    /// Every assignment, including one that repeats the current value, stores the chair and
    /// broadcasts Game_Event_Change_Current_Action_User with it. Writing m_CurrentActionUser
    /// directly would skip that broadcast, so handlers always go through this setter.
    /// </summary>
    public int CurrentActionUser
    {
        get 
        {
            return m_CurrentActionUser;
        }
        set
        {
			m_CurrentActionUser = value;
            MessageEvent.Instance.SendMessage("Game_Event_Change_Current_Action_User",value);
        }
    }
    /// <summary>
    /// 消息 MSGNAME.SUBNAME 
    /// </summary>
    string[] m_Messages = { 
                             "Game_User_Status",
						     "Game_Event_User_Ready",
                             "Game_Event_Ready_Click",
                             "Game_Event_Exit_Click_Confirm",
                             "Game_Event_ChangeTable_Click",
                             "Game_Event_ChangeTable",
                             "Game_Event_Game_Operate",
							 "Game_Event_Game_Ready",
                             "MDM_GF_FRAME_SUB_GF_SCENE",
							 "MDM_GF_FRAME_SUB_GF_OPTION",
                        "MDM_GR_USER_SUB_GR_USER_SCORE",
							 "MDM_GF_GAME_SUB_S_GAME_STARTPLAY",
                             "MDM_GF_GAME_SUB_S_GAME_STARTCANG",
                             "MDM_GF_GAME_SUB_S_OUT_CARD",
                             "MDM_GF_GAME_SUB_S_SEND_CANGCARD",
                             "MDM_GF_GAME_SUB_S_SEND_CARD",
                             "MDM_GF_GAME_SUB_S_OPERATE_NOTIFY",
                             "MDM_GF_GAME_SUB_S_CANG_RESULT",
                             "MDM_GF_GAME_SUB_S_OPERATE_RESULT",
                             "MDM_GF_GAME_SUB_S_CANG_INFO",
                             "MDM_GF_GAME_SUB_S_GAME_END",
                             "MDM_GF_GAME_SUB_S_USER_CARD",
                             "MDM_GF_GAME_SUB_S_SHARE_SERVER_ID",
                             "Game_Event_Timeout_Ready",
                             "Game_Event_Send_SitSuccess",
                             "Game_Event_User_Out_Card",
                             "Game_Event_Send_User_Position",
                             "MDM_GF_GAME_SUB_C_GET_SERVERID",
                             "MDM_GF_GAME_SUB_C_GET_ROUND_INFO",
                          };
    /// <summary>
    /// 当前操作玩家(65535为无效值)
    /// </summary>
	int m_CurrentActionUser = GameData.INVALID_CHAIR;
    /// <summary>
    /// Backing store for Instance; each Awake overwrites it, so it refers to the most recently
    /// awakened Game.
    /// </summary>
    static Game m_Instance;

    /// <summary>
    /// Readable from anywhere, but only this class assigns it, in Awake.
    /// </summary>
    public static Game Instance {
        get { return Game.m_Instance; }
        private set { Game.m_Instance = value; }
    }
    /// <summary>
    /// The order here matters: Global.CurrGameLogic is used by the scene, cang-result,
    /// operate-result and hua-count code, and GameData is used by every handler. Both are therefore
    /// in place before RegMultiCmd makes this object reachable through Execute.
    /// </summary>
    void Awake()
    {
        Instance = this;

        //初始化游戏逻辑
        Global.CurrGameLogic = new GameLogicSDR();
        m_GameData = DataManager.Instance.GameData;
        m_UserData = DataManager.Instance.UserData;

        //注册消息
        MessageEvent.Instance.RegMultiCmd(this, m_Messages);
    }

    /// <summary>
    /// Runs once after Awake: clears the table data to the free state, then sends the sit-success
    /// packet, which in turn triggers the position packet.
    /// </summary>
    void Start()
    {
        InitData();
        SendSitSuccess();

    }
    void Update()
    {

    }
	/// <summary>
	/// Removes the same m_Messages array that Awake registered, so every registration is undone
	/// together.
	/// </summary>
	void OnDestroy()
	{
		//注销消息
        MessageEvent.Instance.RemoveMultiCmd(this, m_Messages);
	}
    #region Socket消息处理
    /// <summary>
    /// Socket消息回调
    /// </summary>
    /// <param name="message"></param>
    public void Execute(Message message)
    {
        // The cast applied to message.Body depends on the name. MDM_* server packets carry byte[],
        // Game_Event_Game_Ready carries a boxed bool, and the operate and out-card events carry
        // ArrayLists. A body of another type makes the cast throw InvalidCastException.
        switch (message.Name)
        {

            // The user-status packet arrives already decoded as CMD_GR_UserStatus and is only
            // written to the debug log; GameData is not touched.
            case "Game_User_Status":
                CMD_GR_UserStatus userState = (CMD_GR_UserStatus)message.Body;
                Log.Debug(userState.ToString());
                break;
            case "Game_Event_User_Ready":
                SendReadyCmd();
                break;
            // Ready for the next hand: when the bool body is true the ready command is sent first.
            // InitData then resets the table in either case, so a false body only clears state.
            case "Game_Event_Game_Ready":
                bool isAutoReady = (bool)message.Body;
                if (isAutoReady)//自动准备消息
                {
                    SendReadyCmd();
                }
                InitData();
                break;
            // Each server packet case hands the raw bytes to a Cmd* handler, which pads or trims
            // them to its struct size before decoding.
            case "MDM_GF_FRAME_SUB_GF_SCENE":
                CmdGFScene((byte[])message.Body);
                break;
            case "MDM_GF_FRAME_SUB_GF_OPTION":
                CmdGFOption((byte[])message.Body);
                break;
            case "MDM_GF_GAME_SUB_S_GAME_STARTPLAY":
                CmdGameStartPlay((byte[])message.Body);
                break;
            case "MDM_GF_GAME_SUB_S_GAME_STARTCANG":
                CmdGameStartCang((byte[])message.Body);
                break;
            case "MDM_GF_GAME_SUB_S_GAME_END":
                CmdGameEnd((byte[])message.Body);
                break;
            case "MDM_GF_GAME_SUB_S_OUT_CARD":
                CmdGameOutCard((byte[])message.Body);
                break;
            case "MDM_GF_GAME_SUB_S_SEND_CANGCARD":
                CmdGameSendCangCard((byte[])message.Body);
                break;
            case "MDM_GF_GAME_SUB_S_SEND_CARD":
                CmdGameSendCard((byte[])message.Body);
                break;
            case "MDM_GF_GAME_SUB_S_OPERATE_NOTIFY":
                CmdGameOperateNotify((byte[])message.Body);
                break;
            case "MDM_GF_GAME_SUB_S_CANG_RESULT":
                CmdGameCangResult((byte[])message.Body);
                break;
            case "MDM_GF_GAME_SUB_S_USER_CARD":
                CmdGameUserCard((byte[])message.Body);
                break;
            case "MDM_GF_GAME_SUB_S_OPERATE_RESULT":
                CmdGameOperateResult((byte[])message.Body);
                break;
            case "MDM_GF_GAME_SUB_S_CANG_INFO":
                CmdGameCangInfo((byte[])message.Body);
                break;
            // The share-server-ID packet is decoded inline and stored as GameData.RoomID, which
            // CmdGameEnd later includes in the game-end broadcast.
            case "MDM_GF_GAME_SUB_S_SHARE_SERVER_ID":
                CmdBaofang.CMD_S_ShareServerID cmdShareServerId = new CmdBaofang.CMD_S_ShareServerID();
                cmdShareServerId.Init((byte[])message.Body);
                OnShareServerID(cmdShareServerId);
                break;
            // The ArrayList must hold a boxed int at index 0 and boxed bytes at 1 to 3. Unboxing
            // requires the exact type, so a boxed int at index 1 would throw InvalidCastException
            // even for a value such as 5.
            case "Game_Event_Game_Operate":
                System.Collections.ArrayList operate = (System.Collections.ArrayList)message.Body;
                SendOperate((int)operate[0],(byte)operate[1],(byte)operate[2],(byte)operate[3]);
                break;
            // Sent when the ready countdown expires; the leave-game command asks the server to
            // remove this user from the game.
            case "Game_Event_Timeout_Ready"://准备时间到，踢玩家离开游戏
                SendLeaveGameCmd();
                break;
            case "Game_Event_Send_SitSuccess":
                SendSitSuccess();
                break;
            case "Game_Event_User_Out_Card":
                OnUserOutCard((System.Collections.ArrayList)message.Body);
                break;
            // Builds the position packet from Global.UserLocationInfo, with longitude in fx and
            // latitude in fy. SendSitSuccess raises this message after every sit-success packet.
            case "Game_Event_Send_User_Position":
                CmdBaofang.CMD_C_Position cmdPosition = new CmdBaofang.CMD_C_Position();
                cmdPosition.fx = Global.UserLocationInfo.longitude;
                cmdPosition.fy = Global.UserLocationInfo.latitude;
                byte[] positionBuffer = cmdPosition.ToArray();
                SocketManage.Instance.SendData((ushort)CMDID.MDM_GF_GAME, (ushort)CMDID.MDM_GF_GAME_SUB_C_POSITION, positionBuffer, true);
                break;
            // These two names are both sent and registered by this class. CmdGFScene raises them
            // through MessageEvent, and they come back here to be turned into socket requests.
            case "MDM_GF_GAME_SUB_C_GET_SERVERID":
                SendUtilsGame.SendGetShareServerID();
                break;
            case "MDM_GF_GAME_SUB_C_GET_ROUND_INFO":
                SocketManage.Instance.SendCmd((ushort)CMDID.MDM_GF_GAME, (ushort)CMDID.MDM_GF_GAME_SUB_C_GET_ROUND_INFO, true);
                break;
            default:
                break;
        }
	}
    /// <summary>
    /// 恢复UserCard和SICangIndex、WuCangIndex数据
    /// </summary>
    /// <param name="cards"></param>
    /// <param name="siCangIndex"></param>
    /// <param name="siCangCount"></param>
    /// <param name="wuCangIndex"></param>
    /// <param name="wuCangCount"></param>
    private void RecoverData(byte[] cards, byte[] siCangIndex,int siCangCount, byte[] wuCangIndex,int wuCangCount)
    {
        //从缓存中恢复手牌数据，整理后发给缓存
        m_GameData.UserCards.AddRange(cards);
        //从缓存中恢复杠牌区牌值
        m_GameData.SiCangIndex = new List<byte>(siCangIndex);
        // RecoverData appends cards to UserCards rather than replacing them, so both scene
        // branches call InitData first to empty the list. Each index array is then cut to its
        // count: an 8-byte array with count 3 keeps its first 3 bytes. A count larger than the
        // array makes the RemoveRange count negative, which throws ArgumentOutOfRangeException.
        m_GameData.SiCangIndex.RemoveRange(siCangCount, m_GameData.SiCangIndex.Count - siCangCount);
        m_GameData.WuCangIndex = new List<byte>(wuCangIndex);
        // Same trimming for the WuCangIndex list, with the same rule that wuCangCount must not
        // exceed the array length.
        m_GameData.WuCangIndex.RemoveRange(wuCangCount, m_GameData.WuCangIndex.Count - wuCangCount);
    }
    /// <summary>
    /// 初始化游戏数据
    /// </summary>
    private void InitData()
    {
        //庄家ID(65535为无效值)
        m_GameData.BankerUser = GameData.INVALID_CHAIR;
        //当前操作玩家
        CurrentActionUser = GameData.INVALID_CHAIR;
        //空闲状态
        m_GameData.GameStatus = GameData.GAMESTATUS_FREE;
        // New lists are assigned rather than cleared, so a list reference taken earlier keeps its
        // old contents. After this, TableCardCount starts at 112 or 110 depending on Global.isSBG.
        // The start handlers subtract 76 from that value, for example 110 - 76 = 34. The
        // CurrentActionUser reset above also broadcasts.
        m_GameData.UserCards = new List<byte>();
        m_GameData.SiCangIndex = new List<byte>();
        m_GameData.WuCangIndex = new List<byte>();
        //操作列表数据初始化
        m_GameData.ResetWeaveCards();
        //桌面剩余牌数初始化
        m_GameData.TableCardCount = Global.isSBG ? 112 : 110;
        //初始化允许癞子代替的牌值
        m_GameData.InitLZReplace();
    }

    /// <summary>
    /// Replaces TablePlayers with a new three-slot array on every call and copies seat i of
    /// GetTablePlayers into slot i. More than three entries would throw IndexOutOfRangeException.
    /// It runs at every start and scene restore, so CmdGameEnd reports the players captured at that
    /// point.
    /// </summary>
    private void InitTablePlayers()
    {
        m_GameData.TablePlayers = new TablePlayer[3];
        GamePlayer[] gamePersonList = m_GameData.GetTablePlayers();
        for (int i = 0; i < gamePersonList.Length; ++i)
        {
            GamePlayer player = gamePersonList[i];
            // An empty seat leaves its slot null, so users of TablePlayers must expect null
            // entries.
            if (player == null) { continue; }
            TablePlayer tablePlayer = new TablePlayer()
            {
                cbGender = player.cbGender,
                ChairID = player.wChairID,
                Nickname = Utility.GetPlatfromEncodingString(player.szName),
                UserID = player.dwUserID,
                UserIP = player.dwUserIP,
            };
            // The nickname is converted from the raw szName through
            // Utility.GetPlatfromEncodingString; the other fields are copied as they are.
            m_GameData.TablePlayers[i] = tablePlayer;
        }
    }
    /// <summary>
    /// 补齐花牌数据以显示结算界面
    /// </summary>
    /// <param name="data"></param>
    public List<Dictionary<int, int>> FillCangHuaCountData(List<Dictionary<int, int>> data)
    {
        // Expects data to hold at least two dictionaries, otherwise indexing throws
        // ArgumentOutOfRangeException. For each key of data[0] it builds a dictionary mapping that
        // key to GetHuaCardCount(SwitchIndex2Value(key)), appends it, and then does the same for
        // data[1]. The input list itself is changed and returned: 2 entries in, 4 out, in the
        // order [0], [1], counts for [0], counts for [1].
        GameLogic logic = Global.CurrGameLogic;
        Dictionary<int, int> currDic = new Dictionary<int, int>();
        // Keys are cast to byte without checking, so a key above 255 wraps; for example, 257 is
        // looked up as 1.
        foreach (int i in data[0].Keys)
        {
            currDic.Add(i, m_GameData.GetHuaCardCount(logic.SwitchIndex2Value((byte)i)));
        }
        data.Add(currDic);
        currDic = new Dictionary<int, int>();
        foreach (int i in data[1].Keys)
        {
            currDic.Add(i, m_GameData.GetHuaCardCount(logic.SwitchIndex2Value((byte)i)));
        }
        data.Add(currDic);

        return data;
    }
    /// <summary>
    /// Expects a boxed byte card at index 0 and a GameObject at index 1. The card is not removed
    /// from UserCards here; CmdGameOutCard removes it when the server reports the play.
    /// </summary>
    private void OnUserOutCard(System.Collections.ArrayList data)
    {
        byte card = (byte)data[0];
        GameObject outputPoint = (GameObject)data[1];

        // Card 0, card 49 or a missing output point stops the play before anything is stored or
        // sent. Under Unity's overloaded equality, a destroyed GameObject also counts as null
        // here.
        if (card == 0 || card == 49 || (outputPoint == null)) { return; }

        m_GameData.CurrentOutCard = outputPoint;

        SendOutCard(card);
        // After sending, no one is marked as acting until the server's next packet sets
        // CurrentActionUser again.
        CurrentActionUser = GameData.INVALID_CHAIR;
    }
    /// <summary>
    /// Builds a text such as "HuaCardCount:3,2|5,1|" for {3:2, 5:1}, in the dictionary's
    /// enumeration order and with a trailing separator.
    /// </summary>
    private string GetHuaCardCountLog(Dictionary<int, int> data)
    {
        string log = "HuaCardCount:";
        foreach (int i in data.Keys)
        {
            log += string.Format("{0},{1}|", i, data[i]);
        }
        return log;
    }

    /// <summary>
    /// Builds "UserCards:" followed by each card and a comma, for example "UserCards:12,34," for a
    /// two-card hand.
    /// </summary>
    private string GetUserCardLog()
    {
        string log = "UserCards:";
        foreach (byte card in m_GameData.UserCards)
        {
            log += card + ",";
        }
        return log;
    }
    #region General functions
    /// <summary>
    /// 设置牌局中玩家昵称
    /// </summary>
    void SetPlayerName()
    {
    }
	/// <summary>
	/// 游戏初始化，将游戏开始时各个玩家的牌值初始化
	/// </summary>
	/// <param name="bankuser">庄家</param>
	/// <param name="currentActionUser">当前操作玩家</param>
	/// <param name="cards">Cards.</param>
	void OnGameStart(int bankuser,int currentActionUser, byte[] cards)
	{
        // Sets the banker and current actor; the CurrentActionUser setter broadcasts the change.
        m_GameData.BankerUser = bankuser;
        CurrentActionUser = currentActionUser;
        // Zero bytes are treated as empty slots and skipped. Nonzero cards are appended to
        // whatever UserCards already holds, in packet order.
        for (int i = 0; i < cards.Length; ++i)
        {
            if (cards[i] != 0)
            {
                m_GameData.UserCards.Add(cards[i]);
            }
        }
	}
    #endregion

    #region Receive Command
    /// <summary>
    /// 处理场景数据
    /// </summary>
    /// <param name="data"></param>
	void CmdGFScene(byte[] data){
        //请求分享服务器ID
        MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_C_GET_SERVERID", null);
        // Picks the struct layout from GameData.GameStatus, which CmdGFOption sets from the option
        // packet. The option packet must therefore be handled before the scene packet. A status
        // matching none of the three cases decodes nothing, although the server-ID request above
        // has already gone out.
        switch (m_GameData.GameStatus)
        {       
            // In the free state only the banker and cell score are stored; the hand and lists keep
            // whatever InitData last left.
            case GameData.GAMESTATUS_FREE:  //空闲状态
                {
                    data = CmdStruct.PolishingStruct(data,
                         CmdHuapai.CMD_S_StatusFree.Size);
                    CmdHuapai.CMD_S_StatusFree statusFree = new CmdHuapai.CMD_S_StatusFree();
                    statusFree.Init(data);
                    m_GameData.BankerUser = statusFree.wBankerUser;
                    m_GameData.CellScore = statusFree.lCellScore;
                    Log4netHelper.GetLogger().WriteLog(statusFree.ToString());
                    MessageEvent.Instance.SendMessage("Game_Event_Game_Scene", statusFree);
                }
                break;
            // Restoring a hand in the cang phase: both layouts carry the same fields, and only the
            // SBG layout also carries cbLReplace.
            case GameData.GAMESTATUS_CANG:  //杠牌阶段
                {
                    object gameScene = null;
                    ushort wBankerUer;
                    long lCellScore;
                    byte cbLeftCardCount;
                    byte[] cbCardData;
                    byte[] bSiCangIndex;
                    byte bSiCangCount;
                    byte bWuCangCount;
                    byte[] bWuCangIndex;
                    ushort wCurrentUser;
                    byte cbFirstCurrentAction;
                    ushort wFirstCurrentUser;
                    // Stays null outside SBG mode; it is only read in the SBG branch further down.
                    byte[] cbLReplace = null;

                    if (Global.isSBG)
                    {
                        data = CmdStruct.PolishingStruct(data,
                        CmdHuapaiSBG.CMD_S_StatusCang.Size);
                        CmdHuapaiSBG.CMD_S_StatusCang statusCang = new CmdHuapaiSBG.CMD_S_StatusCang();
                        statusCang.Init(data);
                        wBankerUer = statusCang.wBankerUser;
                        lCellScore = statusCang.lCellScore;
                        cbLeftCardCount = statusCang.cbLeftCardCount;
                        cbCardData = statusCang.cbCardData;
                        bSiCangIndex = statusCang.bSiCangIndex;
                        bSiCangCount = statusCang.bSiCangCount;
                        bWuCangCount = statusCang.bWuCangCount;
                        bWuCangIndex = statusCang.bWuCangIndex;
                        wCurrentUser = statusCang.wCurrentUser;
                        cbFirstCurrentAction = statusCang.cbFirstCurrentAction;
                        wFirstCurrentUser = statusCang.wFirstCurrentUser;
                        cbLReplace = statusCang.cbLReplace;
                        gameScene = statusCang;
                        Log4netHelper.GetLogger().WriteLog(statusCang.ToString());
                    }
                    else
                    {
                        data = CmdStruct.PolishingStruct(data,
                        CmdHuapai.CMD_S_StatusCang.Size);
                        CmdHuapai.CMD_S_StatusCang statusCang = new CmdHuapai.CMD_S_StatusCang();
                        statusCang.Init(data);
                        wBankerUer = statusCang.wBankerUser;
                        lCellScore = statusCang.lCellScore;
                        cbLeftCardCount = statusCang.cbLeftCardCount;
                        cbCardData = statusCang.cbCardData;
                        bSiCangIndex = statusCang.bSiCangIndex;
                        bSiCangCount = statusCang.bSiCangCount;
                        bWuCangCount = statusCang.bWuCangCount;
                        bWuCangIndex = statusCang.bWuCangIndex;
                        wCurrentUser = statusCang.wCurrentUser;
                        cbFirstCurrentAction = statusCang.cbFirstCurrentAction;
                        wFirstCurrentUser = statusCang.wFirstCurrentUser;
                        gameScene = statusCang;
                        Log4netHelper.GetLogger().WriteLog(statusCang.ToString());
                    }
                    // InitData empties the hand and lists, sets the status to free and clears the
                    // current actor. Every value taken from the packet must therefore be assigned
                    // after it, which is why the status is set back to cang below.
                    InitData();
                    InitTablePlayers();
                    m_GameData.BankerUser = wBankerUer;
                    m_GameData.CellScore = lCellScore;
                    m_GameData.GameStatus = GameData.GAMESTATUS_CANG;
                    // The server's remaining-card count replaces the 112 or 110 default that
                    // InitData just set.
                    m_GameData.TableCardCount = cbLeftCardCount;
                    m_GameData.ActionMask = cbFirstCurrentAction;
                    // In SBG mode the replacement array is stored before ResetLaiZi is called.
                    if (Global.isSBG)
                    {
                        m_GameData.LZReplace = cbLReplace;
                        m_GameData.ResetLaiZi();
                    }

                    //恢复手牌和杠牌区数据
                    RecoverData(cbCardData, bSiCangIndex, bSiCangCount, bWuCangIndex, bWuCangCount);
                    //请求杠牌数据
                    SendCangInfo();
                    //设置当前操作玩家
                    CurrentActionUser = wFirstCurrentUser;
                    // The round-info request goes out through the message bus and comes back into
                    // Execute as a socket command. The scene broadcast is last, so listeners read
                    // GameData only after the hand, lists and actor are restored.
                    MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_C_GET_ROUND_INFO", null);
                    MessageEvent.Instance.SendMessage("Game_Event_Game_Scene", gameScene);
                }
                break;
            // Restoring a hand in the play phase: same reset order as the cang branch, with weave
            // items restored as well.
            case GameData.GAMESTATUS_PLAY:  //游戏数据
                {
                    object gameScene = null;
                    ushort wBankerUer;
                    long lCellScore;
                    byte cbLeftCardCount;
                    byte[] cbCardData;
                    byte[] bSiCangIndex;
                    byte bSiCangCount;
                    byte bWuCangCount;
                    byte[] bWuCangIndex;
                    ushort wCurrentUser;
                    byte cbActionMask;
                    CmdHuapai.CMD_WeaveItem[] weaveItema;
                    byte[] cbLReplace = null;

                    if (Global.isSBG)
                    {
                        data = CmdStruct.PolishingStruct(data,
                        CmdHuapaiSBG.CMD_S_StatusPlay.Size);
                        CmdHuapaiSBG.CMD_S_StatusPlay statusPlay = new CmdHuapaiSBG.CMD_S_StatusPlay();
                        statusPlay.Init(data);
                        wBankerUer = statusPlay.wBankerUser;
                        lCellScore = statusPlay.lCellScore;
                        cbLeftCardCount = statusPlay.cbLeftCardCount;
                        cbCardData = statusPlay.cbCardData;
                        bSiCangIndex = statusPlay.bSiCangIndex;
                        bSiCangCount = statusPlay.bSiCangCount;
                        bWuCangCount = statusPlay.bWuCangCount;
                        bWuCangIndex = statusPlay.bWuCangIndex;
                        wCurrentUser = statusPlay.wCurrentUser;
                        cbActionMask = statusPlay.cbActionMask;
                        cbLReplace = statusPlay.cbLReplace;
                        // SBG weave items are copied field by field into CmdHuapai.CMD_WeaveItem
                        // objects so the restore loop below handles one type for both layouts.
                        weaveItema = new CmdHuapai.CMD_WeaveItem[statusPlay.WeaveItemArray.Length];
                        for (int i = 0; i < statusPlay.WeaveItemArray.Length; ++i)
                        {
                            weaveItema[i] = new CmdHuapai.CMD_WeaveItem()
                            {
                                cbCenterCard = statusPlay.WeaveItemArray[i].cbCenterCard,
                                cbHuaCardCount = statusPlay.WeaveItemArray[i].cbHuaCardCount,
                                cbPublicCard = statusPlay.WeaveItemArray[i].cbPublicCard,
                                cbWeaveKind = statusPlay.WeaveItemArray[i].cbWeaveKind,
                                wProvideUser = statusPlay.WeaveItemArray[i].wProvideUser,
                            };
                        }
                        gameScene = statusPlay;
                        Log4netHelper.GetLogger().WriteLog(statusPlay.ToString());
                    }
                    else
                    {
                        data = CmdStruct.PolishingStruct(data,
                        CmdHuapai.CMD_S_StatusPlay.Size);
                        CmdHuapai.CMD_S_StatusPlay statusPlay = new CmdHuapai.CMD_S_StatusPlay();
                        statusPlay.Init(data);
                        Log4netHelper.GetLogger().WriteLog(statusPlay.ToString());
                        wBankerUer = statusPlay.wBankerUser;
                        lCellScore = statusPlay.lCellScore;
                        cbLeftCardCount = statusPlay.cbLeftCardCount;
                        cbCardData = statusPlay.cbCardData;
                        bSiCangIndex = statusPlay.bSiCangIndex;
                        bSiCangCount = statusPlay.bSiCangCount;
                        bWuCangCount = statusPlay.bWuCangCount;
                        bWuCangIndex = statusPlay.bWuCangIndex;
                        wCurrentUser = statusPlay.wCurrentUser;
                        cbActionMask = statusPlay.cbActionMask;
                        weaveItema = statusPlay.WeaveItemArray;
                        gameScene = statusPlay;
                    }
                    // Reset first, then assign; InitData would otherwise wipe the status, actor
                    // and count set below.
                    InitData();
                    InitTablePlayers();
                    m_GameData.BankerUser = wBankerUer;
                    m_GameData.CellScore = lCellScore;
                    m_GameData.GameStatus = GameData.GAMESTATUS_PLAY;
                    m_GameData.TableCardCount = cbLeftCardCount;
                    m_GameData.ActionMask = cbActionMask;
                    if (Global.isSBG)
                    {
                        m_GameData.LZReplace = cbLReplace;
                    }
                    // This client is made the actor if it has any pending action or the server
                    // names its chair. For example, with meChairID 0, mask 0 and wCurrentUser 2
                    // the actor is 2, while any nonzero mask with wCurrentUser 2 gives 0.
                    if (cbActionMask != 0 || (wCurrentUser == m_GameData.meChairID))
                    {
                        CurrentActionUser = m_GameData.meChairID;
                    }
                    else
                    {
                        CurrentActionUser = wCurrentUser;
                    }

                    //组合数据(3个玩家，每人8个组合)
                    for (int i = 0; i < 3; ++i)
                    {
                        // The weave array is flat, with eight slots per player: player i, slot j
                        // sits at i * 8 + j, so player 2 slot 3 is entry 19. The array needs at
                        // least 24 entries.
                        for (int j = 0; j < 8; ++j)
                        {
                            // A null slot or a center card of 0 marks an empty weave and is
                            // skipped.
                            CmdHuapai.CMD_WeaveItem curr = weaveItema[i * 8 + j];
                            if (curr == null || curr.cbCenterCard == 0)
                            {
                                continue;
                            }
                            // SetWeaveItem receives the center card as an index, the same form
                            // CmdGameOperateResult uses when it records a new weave.
                            curr.cbCenterCard = Global.CurrGameLogic.SwitchValue2Index(curr.cbCenterCard);
                            m_GameData.SetWeaveItem(i, curr);
                        }
                    }

                    //恢复手牌和杠牌区数据
                    RecoverData(cbCardData, bSiCangIndex, bSiCangCount, bWuCangIndex, bWuCangCount);
                    //请求杠牌数据
                    SendCangInfo();
                    MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_C_GET_ROUND_INFO", null);
                    MessageEvent.Instance.SendMessage("Game_Event_Game_Scene", gameScene);
                }
                break;
        }
    }
    /// <summary>
    /// 处理配置数据
    /// </summary>
    /// <param name="data"></param>
    void CmdGFOption(byte[] data)
    {
        //读取配置
        data = CmdStruct.PolishingStruct(data, CMD_GF_Option.Size);
        // The option packet supplies the game status that CmdGFScene later switches on; the status
        // is broadcast as Game_Event_Game_Status.
        CMD_GF_Option cgo = new CMD_GF_Option();
        cgo.Init(data);
        m_GameData.GameStatus = cgo.bGameStatus;
        Log4netHelper.GetLogger().WriteLog(cgo.ToString());
        MessageEvent.Instance.SendMessage("Game_Event_Game_Status", m_GameData.GameStatus);
    }
    /// <summary>
    /// 处理游戏开始数据
    /// </summary>
    /// <param name="data"></param>
    void CmdGameStartPlay(byte[] data)
    {
        // The player snapshot is taken before decoding so the end-of-game broadcast carries this
        // hand's players. This packet always uses the CmdHuapai layout, whatever Global.isSBG
        // says.
        InitTablePlayers();
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_GameStartPlay.Size);
        CmdHuapai.CMD_S_GameStartPlay cgsp = new CmdHuapai.CMD_S_GameStartPlay();
        cgsp.Init(data);
        m_GameData.GameStatus = GameData.GAMESTATUS_PLAY;
        m_GameData.BankerUser = cgsp.wBankerUser;
        // After the dealt cards are added, the remaining-card count drops by a fixed 76. This
        // assumes InitData's starting value is still in place, for example 112 becomes 36.
        OnGameStart(cgsp.wBankerUser, cgsp.wCurrentUser, cgsp.cbCardData);
        //发完牌桌面可用牌数
        m_GameData.TableCardCount = m_GameData.TableCardCount - 76;

        Log4netHelper.GetLogger().WriteLog(cgsp.ToString());
       
        // The start structure is broadcast first, then the round-info request goes straight to the
        // socket rather than through the message bus.
        MessageEvent.Instance.SendMessage("Game_Event_Game_Start_Play", cgsp);
        SocketManage.Instance.SendCmd((ushort)CMDID.MDM_GF_GAME, (ushort)CMDID.MDM_GF_GAME_SUB_C_GET_ROUND_INFO, true);
    }
    /// <summary>
    /// 处理游戏开始数据
    /// </summary>
    /// <param name="data"></param>
    void CmdGameStartCang(byte[] data)
    {
        // Same snapshot step as CmdGameStartPlay. Unlike that handler, this packet's layout
        // depends on Global.isSBG.
        InitTablePlayers();

        ushort wBankerUser;
        ushort wFirstCurrentUser;
        byte[] cbCardData;
        byte  cbFirstCurrentAction;
        object cgsc;

        // Both layouts provide the same four fields used below, so the rest of the method is
        // shared.
        if (Global.isSBG)
        {
            data = CmdStruct.PolishingStruct(data, CmdHuapaiSBG.CMD_S_GameStartCang.Size);
            CmdHuapaiSBG.CMD_S_GameStartCang cgsc1 = new CmdHuapaiSBG.CMD_S_GameStartCang();
            cgsc1.Init(data);
            Log4netHelper.GetLogger().WriteLog(cgsc1.ToString());
            wBankerUser = cgsc1.wBankerUser;
            wFirstCurrentUser = cgsc1.wFirstCurrentUser;
            cbCardData = cgsc1.cbCardData;
            cbFirstCurrentAction = cgsc1.cbFirstCurrentAction;
            cgsc = cgsc1;
        }
        else
        {
            data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_GameStartCang.Size);
            CmdHuapai.CMD_S_GameStartCang cgsc2 = new CmdHuapai.CMD_S_GameStartCang();
            cgsc2.Init(data);
            Log4netHelper.GetLogger().WriteLog(cgsc2.ToString());
            wBankerUser = cgsc2.wBankerUser;
            wFirstCurrentUser = cgsc2.wFirstCurrentUser;
            cbCardData = cgsc2.cbCardData;
            cbFirstCurrentAction = cgsc2.cbFirstCurrentAction;
            cgsc = cgsc2;
        }
        
        
        // The status is set to cang before the deal, so a SendOperate issued from here on goes out
        // as a cang command. The first action mask belongs to the first actor named in the packet.
        m_GameData.GameStatus = GameData.GAMESTATUS_CANG;
        m_GameData.BankerUser = wBankerUser;
        m_GameData.ActionMask = cbFirstCurrentAction;

        // Adds the nonzero dealt cards and broadcasts the first actor; the table count then drops
        // by 76 as in the play start.
        OnGameStart(wBankerUser, wFirstCurrentUser, cbCardData);
        //发完牌桌面可用牌数
        m_GameData.TableCardCount = m_GameData.TableCardCount - 76;

        MessageEvent.Instance.SendMessage("Game_Event_Game_Start_Cang", cgsc);

        SocketManage.Instance.SendCmd((ushort)CMDID.MDM_GF_GAME, (ushort)CMDID.MDM_GF_GAME_SUB_C_GET_ROUND_INFO, true);

    }
    /// <summary>
    /// 处理出牌消息
    /// </summary>
    /// <param name="data"></param>
    void CmdGameOutCard(byte[] data)
    {
        // Always decoded with the CmdHuapai layout.
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_OutCard.Size);
        CmdHuapai.CMD_S_OutCard outCard = new CmdHuapai.CMD_S_OutCard();
        outCard.Init(data);
        Log4netHelper.GetLogger().WriteLog(outCard.ToString());

        // Only this client's own play changes its hand. List.Remove takes out the first matching
        // card and returns false without error if none is held. Other players' plays are only
        // broadcast.
        if (m_GameData.meChairID == outCard.wOutCardUser)
        {
            m_GameData.UserCards.Remove(outCard.cbOutCardData);
        }
        MessageEvent.Instance.SendMessage("Game_Event_Game_Out_Card", outCard);
    }
    /// <summary>
    /// 处理补杠牌数据
    /// </summary>
    /// <param name="data"></param>
    void CmdGameSendCangCard(byte[] data)
    {
        // Always decoded with the CmdHuapai layout.
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_SendCangCard.Size);
        CmdHuapai.CMD_S_SendCangCard cssc = new CmdHuapai.CMD_S_SendCangCard();
        cssc.Init(data);
        Log4netHelper.GetLogger().WriteLog(cssc.ToString());
        // Cards join this client's hand only when it is the receiving seat.
        if (m_GameData.meChairID == cssc.wCurrentUser)
        {
            foreach (byte card in cssc.cbCardData)
            {
                if (card != 0)
                {
                    m_GameData.UserCards.Add(card);
                }
            }
        }

        //桌面剩余牌数自减
        foreach (byte card in cssc.cbCardData)
        {
            // The remaining-card count drops once per nonzero card whoever receives them, so {x,
            // y, 0, 0} lowers it by 2.
            if (card != 0)
            {
                m_GameData.TableCardCount--;
            }
        }

        MessageEvent.Instance.SendMessage("Game_Event_Game_Send_Cang_Card", cssc);
    }
    /// <summary>
    /// 处理发牌数据
    /// </summary>
    /// <param name="data"></param>
    void CmdGameSendCard(byte[] data)
    {

        ushort wCurrentUser;
        byte[] cbCardData;
        byte cbActionMask;
        object cssc;
        if (Global.isSBG)
        {
            data = CmdStruct.PolishingStruct(data, CmdHuapaiSBG.CMD_S_SendCard.Size);
            CmdHuapaiSBG.CMD_S_SendCard cssc1 = new CmdHuapaiSBG.CMD_S_SendCard();
            cssc1.Init(data);
            wCurrentUser = cssc1.wCurrentUser;
            cbCardData = cssc1.cbCardData;
            cbActionMask = cssc1.cbActionMask;
            cssc = cssc1;
            Log4netHelper.GetLogger().WriteLog(cssc1.ToString());
        }
        else
        {
            data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_SendCard.Size);
            CmdHuapai.CMD_S_SendCard cssc2 = new CmdHuapai.CMD_S_SendCard();
            cssc2.Init(data);
            wCurrentUser = cssc2.wCurrentUser;
            cbCardData = cssc2.cbCardData;
            cbActionMask = cssc2.cbActionMask;
            cssc = cssc2;
            Log4netHelper.GetLogger().WriteLog(cssc2.ToString());
        }
        // As with cang cards, only nonzero cards addressed to this seat are added to the hand.
        if (m_GameData.meChairID == wCurrentUser)
        {
            foreach (byte card in cbCardData)
            {
                if (card != 0)
                {
                    m_GameData.UserCards.Add(card);
                }
            }
        }

        CurrentActionUser = wCurrentUser;
        // The action mask is updated only for this client's own draw, so another player's draw
        // leaves the local mask unchanged. CurrentActionUser above is set for every draw.
        if (wCurrentUser == m_GameData.meChairID)
        {
            m_GameData.ActionMask = cbActionMask;
        }
        //桌面剩余牌数自减
        foreach (byte card in cbCardData)
        {
            if (card != 0)
            {
                m_GameData.TableCardCount--;
            }
        }

        MessageEvent.Instance.SendMessage("Game_Event_Game_Send_Card", cssc);
    }
    /// <summary>
    /// 处理操作提示消息
    /// </summary>
    /// <param name="data"></param>
    void CmdGameOperateNotify(byte[] data)
    {
        // Decodes the notify in whichever layout is active and forwards the structure unchanged;
        // GameData is not written here.
        byte cbActionMask;
        object cson;
        if (Global.isSBG)
        {
            data = CmdStruct.PolishingStruct(data, CmdHuapaiSBG.CMD_S_OperateNotify.Size);
            CmdHuapaiSBG.CMD_S_OperateNotify cson1 = new CmdHuapaiSBG.CMD_S_OperateNotify();
            cson1.Init(data);
            Log4netHelper.GetLogger().WriteLog(cson1.ToString());
            cbActionMask = cson1.cbActionMask;
            cson = cson1;
        }
        else
        {
            data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_OperateNotify.Size);
            CmdHuapai.CMD_S_OperateNotify cson2 = new CmdHuapai.CMD_S_OperateNotify();
            cson2.Init(data);
            Log4netHelper.GetLogger().WriteLog(cson2.ToString());
            cbActionMask = cson2.cbActionMask;
            cson = cson2;
        }
        

        MessageEvent.Instance.SendMessage("Game_Event_Game_Operate_Notify", cson);
    }
    /// <summary>
    /// 处理补杠消息
    /// </summary>
    /// <param name="data"></param>
    void CmdGameCangResult(byte[] data)
    {
        // Handles one step of the cang phase: it updates the actor and mask, extends the local
        // index lists, requests fresh cang data and may end the phase.
        ushort wCurrentUser;
        ushort wOperateUser;
        byte cbOpCode;
        byte cbOperateCard;
        byte cbCurrentAction;
        byte cbTheoryCurrentAction;
        byte[] cbLReplace = null;
        object cor;
        if (Global.isSBG)
        {
            data = CmdStruct.PolishingStruct(data, CmdHuapaiSBG.CMD_S_CangResult.Size);
            CmdHuapaiSBG.CMD_S_CangResult cor1 = new CmdHuapaiSBG.CMD_S_CangResult();
            cor1.Init(data);
            wCurrentUser = cor1.wCurrentUser;
            wOperateUser = cor1.wOperateUser;
            cbOpCode = cor1.cbOperateCode;
            cbOperateCard = cor1.cbOperateCard;
            // Both copies hold the server's current action; the checks below test
            // cbTheoryCurrentAction for the WIK_SI_CANG and WIK_WU_CANG bits.
            cbCurrentAction = cbTheoryCurrentAction = cor1.cbCurrentAction;
            cbLReplace = cor1.cbLReplace;
            cor = cor1;
            Log4netHelper.GetLogger().WriteLog(cor1.ToString());
        }
        else
        {
            data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_CangResult.Size);
            CmdHuapai.CMD_S_CangResult cor2 = new CmdHuapai.CMD_S_CangResult();
            cor2.Init(data);
            wCurrentUser = cor2.wCurrentUser;
            wOperateUser = cor2.wOperateUser;
            cbOpCode = cor2.cbOperateCode;
            cbOperateCard = cor2.cbOperateCard;
            cbCurrentAction = cbTheoryCurrentAction=cor2.cbCurrentAction;
            cor = cor2;
            Log4netHelper.GetLogger().WriteLog(cor2.ToString());
        }
        GameLogic logic = Global.CurrGameLogic;
        CurrentActionUser = wCurrentUser;
        m_GameData.ActionMask = cbCurrentAction;
        // Only this client's own operation extends its lists, and each list is chosen by bit test.
        // A code with both the WIK_SI_CANG and WIK_WU_CANG bits adds the same index to both lists.
        if (wOperateUser == m_GameData.meChairID)
        {
            //四杠杠牌区
            if ((cbOpCode & GameLogic.WIK_SI_CANG) != 0)
            {
                m_GameData.SiCangIndex.Add(logic.SwitchValue2Index(cbOperateCard));
            }
            //五杠杠牌区
            if ((cbOpCode & GameLogic.WIK_WU_CANG) != 0)
            {
                m_GameData.WuCangIndex.Add(logic.SwitchValue2Index(cbOperateCard));
            }
        }
        //发送杠牌数据请求
        SendCangInfo();
        //将操作玩家当前操作权限设置为自己(有杠牌才有操作权限)
        if (wCurrentUser == m_GameData.meChairID)
        {
            // When this client is next and its action includes either cang bit, CurrentActionUser
            // is assigned again, which broadcasts the change a second time.
            if ((cbTheoryCurrentAction & GameLogic.WIK_SI_CANG) != 0 ||
            (cbTheoryCurrentAction & GameLogic.WIK_WU_CANG) != 0)
            {
                CurrentActionUser = wCurrentUser;
            }
        }

        // In SBG mode the replacement array is taken only when this client operated and its
        // follow-up action has a cang bit; otherwise LZReplace keeps its previous value.
        if (wOperateUser == m_GameData.meChairID)
        {
            if ((cbTheoryCurrentAction & GameLogic.WIK_SI_CANG) != 0 ||
            (cbTheoryCurrentAction & GameLogic.WIK_WU_CANG) != 0)
            {
                if (Global.isSBG)
                {
                    m_GameData.LZReplace = cbLReplace;
                }
            }
        }

        //游戏状态切换
        if (cbCurrentAction == 0 && wCurrentUser == m_GameData.BankerUser)
        {
            // The cang phase ends when no action remains and the turn has reached the banker.
            // SendOperate then routes this client's operations as play commands.
            m_GameData.GameStatus = GameData.GAMESTATUS_PLAY;
        }
        MessageEvent.Instance.SendMessage("Game_Event_Game_Cang_Result", cor);
    }
    /// <summary>
    /// 校验手牌数据
    /// </summary>
    /// <param name="data"></param>
    void CmdGameUserCard(byte[] data)
    {
        // The data reaches Init without the size adjustment that the other handlers apply.
        CmdHuapai.CMD_S_UserCard cuc = new CmdHuapai.CMD_S_UserCard();
        cuc.Init(data);
        Log4netHelper.GetLogger().WriteLog(cuc.ToString());

        // The server's cards and a copy of the local hand both drop zeros and are sorted, so order
        // does not matter. For example, server {5, 0, 3} and local {3, 5} both become [3, 5] and
        // hash the same. The ToArray copy keeps UserCards in its own order.
        List<byte> source = new List<byte>(cuc.cbCardData);
        List<byte> aim = new List<byte>(m_GameData.UserCards.ToArray());
        source.RemoveAll(delegate(byte card)
        {
            return card == 0;
        });
        aim.RemoveAll(delegate(byte card)
        {
            return card == 0;
        });
        source.Sort();
        aim.Sort();
        // When the MD5 digests of the two lists differ, the local hand is logged and the socket is
        // closed. No Game_Event_Game_User_Card is broadcast in that case.
        if (!MD5Tool.Encrypt(source.ToArray()).Equals( MD5Tool.Encrypt(aim.ToArray())))
        {
            Log4netHelper.GetLogger().WriteLog("------- Game --- CloseSocket--------");
            Log4netHelper.GetLogger().WriteLog("UserCards:" + Utils.Array2String<byte>(m_GameData.UserCards.ToArray()));
            SocketManage.Instance.CloseSoket();
        }
        else
        {
            MessageEvent.Instance.SendMessage("Game_Event_Game_User_Card", cuc);
        }
    }
    /// <summary>
    /// 处理操作结果
    /// </summary>
    /// <param name="data"></param>
    void CmdGameOperateResult(byte[] data)
    {
        // Applies a claim or cang by any player: it records weaves, updates the local index lists,
        // removes used cards from this client's hand and makes the operator the actor.
        byte cbOperateCode;
        byte cbOperateCard;
        byte cbHuaCardCount;
        ushort wProvideUser;
        ushort wOperateUser;
        byte[] cbLReplace=null;
        object cor;

        if (Global.isSBG)
        {
            data = CmdStruct.PolishingStruct(data, CmdHuapaiSBG.CMD_S_OperateResult.Size);
            CmdHuapaiSBG.CMD_S_OperateResult cor1 = new CmdHuapaiSBG.CMD_S_OperateResult();
            cor1.Init(data);
            cbOperateCode = cor1.cbOperateCode;
            cbOperateCard = cor1.cbOperateCard;
            cbHuaCardCount = cor1.cbHuaCardCount;
            wProvideUser = cor1.wProvideUser;
            wOperateUser = cor1.wOperateUser;
            cbLReplace = cor1.cbLReplace;
            cor = cor1;
            Log4netHelper.GetLogger().WriteLog(cor1.ToString());
        }
        else
        {
            data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_OperateResult.Size);
            CmdHuapai.CMD_S_OperateResult cor2 = new CmdHuapai.CMD_S_OperateResult();
            cor2.Init(data);
            cbOperateCode = cor2.cbOperateCode;
            cbOperateCard = cor2.cbOperateCard;
            cbHuaCardCount = cor2.cbHuaCardCount;
            wProvideUser = cor2.wProvideUser;
            wOperateUser = cor2.wOperateUser;
            cor = cor2;
            Log4netHelper.GetLogger().WriteLog(cor2.ToString());
        }

        
        // The exact-match test just below uses equality, not bit tests, so a code combining bits
        // sends no cang-data request there.
        GameLogic logic = Global.CurrGameLogic;

        //发送杠牌数据请求
        if (cbOperateCode == GameLogic.WIK_SI_CANG || cbOperateCode == GameLogic.WIK_WU_CANG)
        {
            SendCangInfo();
        }
        // Any player's claim with the WIK_DUI, WIK_SAN_ZHAO or WIK_SI_ZHAO bit set is recorded as
        // a weave, with the center card stored as an index.
        if (cbOperateCode != 0)
        {
            //填充操作列表数据
            if ((cbOperateCode & GameLogic.WIK_DUI) != 0 ||
            (cbOperateCode & GameLogic.WIK_SAN_ZHAO) != 0 ||
            (cbOperateCode & GameLogic.WIK_SI_ZHAO) != 0)
            {
                CmdHuapai.CMD_WeaveItem weave = new CmdHuapai.CMD_WeaveItem()
                {
                    cbCenterCard = logic.SwitchValue2Index(cbOperateCard),
                    cbHuaCardCount = cbHuaCardCount,
                    cbWeaveKind = cbOperateCode,
                    wProvideUser = wProvideUser
                };
                m_GameData.SetWeaveItem(wOperateUser, weave);

            }
        }
        //癞子替换
        if (wOperateUser == m_GameData.meChairID && Global.isSBG)
        {
            // Taken only for this client's own operation in SBG mode, which is the only mode where
            // cbLReplace is filled.
            m_GameData.LZReplace = cbLReplace;
        }
        //补杠牌区添加item
        if ((cbOperateCode & GameLogic.WIK_SI_CANG) != 0 && wOperateUser == m_GameData.meChairID)
        {
            // A WIK_SI_CANG by this client adds the card's index only when some AnalyzeSiCang
            // entry begins with that index. The break limits it to one addition per result.
            List<byte[]> tempData = m_GameData.AnalyzeSiCang();
            byte value = logic.SwitchValue2Index(cbOperateCard);
            if (tempData != null && tempData.Count > 0)
            {
                foreach (byte[] curr in tempData)
                {
                    //添加杠牌区数据
                    if (curr[0] == value)
                    {
                        m_GameData.SiCangIndex.Add(logic.SwitchValue2Index(cbOperateCard));
                        break;
                    }
                }
            }
        }
        //五杠杠牌区添加item
        bool wuGangSi = false;
        // wuGangSi becomes true only for a WIK_WU_CANG whose operator already holds a WIK_SAN_ZHAO
        // weave on that card. That weave is upgraded in place to WIK_WU_CANG with the new hua
        // count. The flag goes into the broadcast and decides whether a card leaves the hand
        // below.
        if (wOperateUser == m_GameData.meChairID)
        {
            if ((cbOperateCode & GameLogic.WIK_WU_CANG) != 0)
            {
                List<byte[]> tempData = m_GameData.AnalyzeWuCang();
                byte value = logic.SwitchValue2Index(cbOperateCard);
                if (tempData != null && tempData.Count > 0)
                {
                    foreach (byte[] curr in tempData)
                    {
                        //添加杠牌区数据
                        if (curr[0] == value)
                        {
                            m_GameData.WuCangIndex.Add(value);
                            break;
                        }
                    }
                }
                // Besides the WuCangIndex step, this client's own operation gets the same weave
                // upgrade that the else branch applies to other players.
                CmdHuapai.CMD_WeaveItem gang = m_GameData.GetWeaveItem(wOperateUser, logic.SwitchValue2Index(cbOperateCard));
                if (gang != null && gang.cbWeaveKind == GameLogic.WIK_SAN_ZHAO)
                {
                    wuGangSi = true;
                    gang.cbWeaveKind = GameLogic.WIK_WU_CANG;
                    gang.cbHuaCardCount = cbHuaCardCount;
                }
            }
        }
        else
        {
            // For other players only the weave upgrade applies; their hands are not tracked
            // locally.
            if ((cbOperateCode & GameLogic.WIK_WU_CANG) != 0)
            {
                CmdHuapai.CMD_WeaveItem gang = m_GameData.GetWeaveItem(wOperateUser, logic.SwitchValue2Index(cbOperateCard));
                if (gang != null && gang.cbWeaveKind == GameLogic.WIK_SAN_ZHAO)
                {
                    wuGangSi = true;
                    gang.cbWeaveKind = GameLogic.WIK_WU_CANG;
                    gang.cbHuaCardCount = cbHuaCardCount;
                }
            }
        }

        //从个人牌值中移除牌值
        if (wOperateUser == m_GameData.meChairID && cbOperateCode != GameLogic.WIK_SI_CANG && (wuGangSi || cbOperateCode != GameLogic.WIK_WU_CANG))
        {
            // Reached only for this client's own operation that is not a plain WIK_SI_CANG, and
            // for WIK_WU_CANG only when it upgraded a WIK_SAN_ZHAO weave. The number of cards to
            // remove comes from the exact code below.
            int removeCount = 0;
            // Exact matches only: WIK_DUI removes 2, WIK_SAN_ZHAO 3, an upgrading WIK_WU_CANG 1
            // and WIK_SI_ZHAO 4. A code combining bits matches no case and removes nothing.
            switch (cbOperateCode)
            {
                case GameLogic.WIK_DUI:
                    removeCount = 2;
                    break;
                case GameLogic.WIK_SAN_ZHAO:
                    removeCount = 3;
                    break;
                case GameLogic.WIK_WU_CANG:
                    removeCount = 1;
                    break;
                case GameLogic.WIK_SI_ZHAO:
                    removeCount = 4;
                    break;
                default:
                    break;
            }
            int removed = 0;
            // Each pass removes one plain copy. When the operated card is a hua card, its
            // SwitchHua2Card counterpart is taken; otherwise the card itself is taken. The removed
            // counter tracks what was actually found.
            for (int i = 0; i < removeCount; ++i)
            {
                // IsHuaCard is tested against cbOperateCard itself, so the same branch is taken on
                // every pass.
                if (Global.CurrGameLogic.IsHuaCard(cbOperateCard))
                {
                    byte card = Global.CurrGameLogic.SwitchHua2Card(cbOperateCard);
                    if (m_GameData.UserCards.Contains(card))
                    {
                        m_GameData.UserCards.Remove(card);
                        removed++;
                    }
                }
                else if (m_GameData.UserCards.Contains(cbOperateCard))
                {
                    m_GameData.UserCards.Remove(cbOperateCard);
                    removed++;
                }
            }
            //不足部分用花牌补齐
            if (removed < removeCount)
            {
                // Any shortfall is taken from the hua form of the card. For example, WIK_SAN_ZHAO
                // needs 3 cards; with 2 plain copies held, one copy of Switch2HuaCard(card) is
                // removed here if present.
                byte huaCard = Global.CurrGameLogic.Switch2HuaCard(cbOperateCard);
                for (int i = 0; i < removeCount - removed; ++i)
                {
                    if (m_GameData.UserCards.Contains(huaCard))
                    {
                        m_GameData.UserCards.Remove(huaCard);
                    }
                }
            }
        }

        //设置当前操作用户
        CurrentActionUser = wOperateUser;
        // The operator becomes the actor just above. The broadcast carries the decoded structure
        // at index 0 and the wuGangSi flag at index 1.
        MessageEvent.Instance.SendMessage("Game_Event_Game_Operate_Result", new System.Collections.ArrayList()
        {
            cor,wuGangSi
        });
    }

    /// <summary>
    /// 设置房间ID
    /// </summary>
    /// <param name="cmd"></param>
    void OnShareServerID(CmdBaofang.CMD_S_ShareServerID cmd)
    {
        // Kept for CmdGameEnd, which sends RoomID with the end-of-game data.
        m_GameData.RoomID = cmd.dwShareServerID;
    }
    /// <summary>
    /// 处理杠牌信息数据
    /// </summary>
    /// <param name="data"></param>
    void CmdGameCangInfo(byte[] data)
    {
        // Always decoded with the CmdHuapai layout; the structure is only logged and forwarded,
        // and GameData is not written.
        data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_CANG_INFO.Size);
        CmdHuapai.CMD_CANG_INFO cci = new CmdHuapai.CMD_CANG_INFO();
        cci.Init(data);
        Log4netHelper.GetLogger().WriteLog(cci.ToString());
        MessageEvent.Instance.SendMessage("Game_Event_Game_Cang_Info", cci);
    }
    /// <summary>
    /// 处理游戏结束数据
    /// </summary>
    /// <param name="data"></param>
    void CmdGameEnd(byte[] data)
    {
        // Decodes the end data in the active layout. Nothing here resets GameData; that happens
        // when Game_Event_Game_Ready later calls InitData.
        object gameEndData;
        if (Global.isSBG)
        {
            data = CmdStruct.PolishingStruct(data, CmdHuapaiSBG.CMD_S_GameEnd.Size);
            CmdHuapaiSBG.CMD_S_GameEnd cge = new CmdHuapaiSBG.CMD_S_GameEnd();
            cge.Init(data);
            gameEndData = cge;
            Log4netHelper.GetLogger().WriteLog(cge.ToString());
        }
        else
        {
            data = CmdStruct.PolishingStruct(data, CmdHuapai.CMD_S_GameEnd.Size);
            CmdHuapai.CMD_S_GameEnd cge = new CmdHuapai.CMD_S_GameEnd();
            cge.Init(data);
            gameEndData = cge;
            Log4netHelper.GetLogger().WriteLog(cge.ToString());
        }
        // The round-info request goes out before the end broadcast.
        SocketManage.Instance.SendCmd((ushort)CMDID.MDM_GF_GAME, (ushort)CMDID.MDM_GF_GAME_SUB_C_GET_ROUND_INFO, true);
        // Listeners receive an ArrayList holding the end structure, RoomID, and the TablePlayers
        // array captured at the last start or scene restore, in that order.
        MessageEvent.Instance.SendMessage("Game_Event_Game_End", new System.Collections.ArrayList()
        { 
            gameEndData,
            m_GameData.RoomID,
            m_GameData.TablePlayers
        });
    }
    #endregion
   
    #region Send Command
    /// <summary>
    /// 发送杠牌数据请求
    /// </summary>
    private void SendCangInfo()
    {
        // A header-only request, sent after each scene restore, after every cang result and after
        // a WIK_SI_CANG or WIK_WU_CANG operate result.
        SocketManage.Instance.SendCmd(
        (ushort)CMDID.MDM_GF_GAME, (ushort)CMDID.MDM_GF_GAME_SUB_C_GET_CANG_CARD_DATA, true);
    }
    void SendReadyCmd()
    {
        // Header-only ready request, sent on Game_Event_User_Ready or on an automatic
        // Game_Event_Game_Ready.
        SocketManage.Instance.SendCmd(
            (ushort)CMDID.MDM_GF_FRAME, (ushort)CMDID.MDM_GF_FRAME_SUB_USER_READY, true);
    }
    void SendStandupCmd()
    {

        SocketManage.Instance.SendCmd(
            (ushort)CMDID.MDM_GR_USER, (ushort)CMDID.MDM_GR_USER_STANDUP, true);

    }
    //超时离开
    void SendLeaveGameCmd()
    {
        // Header-only leave-game request, used only by the ready-timeout message.
        SocketManage.Instance.SendCmd(
           (ushort)CMDID.MDM_GR_USER, (ushort)CMDID.MDM_GR_USER_LEFT_GAME, true);
    }
    /// <summary>
    /// 发送"坐下成功了"Command
    /// </summary>
    void SendSitSuccess()
    {
        // Sends the frame info packet with look-on disallowed (false converts to byte 0), the
        // device identifier and the MD5 form of the stored password.
        CMD_GF_Info info = new CMD_GF_Info();
        info.bAllowLookon =System.Convert.ToByte( false);
        info.szComputerID = Device.GetDeviceUniqueIdentifier();
        info.szPass = MD5Tool.Encrypt(DataManager.Instance.UserData.password).ToString();
        SocketManage.Instance.SendData(((ushort)CMDID.MDM_GF_FRAME), ((ushort)CMDID.MDM_GF_FRAME_SUB_GF_INFO),
            info.ToArray(), true);
        // Raising this name makes Execute send the position packet, so position always follows
        // sit-success.
        MessageEvent.Instance.SendMessage("Game_Event_Send_User_Position");
    }
    /// <summary>
    /// 发送出牌Command
    /// </summary>
    /// <param name="value"></param>

    public static void SendOutCard(int value)
    {
        // Static and built only on singletons, so it can be called without a Game instance.
        CmdHuapai.CMD_C_OutCard csc = new CmdHuapai.CMD_C_OutCard();
        // The int is narrowed without checking, so 300 is sent as 44.
        csc.cbCardData = (byte)value;
        Log4netHelper.GetLogger().WriteLog(csc.ToString());
        SocketManage.Instance.SendData(
            (ushort)CMDID.MDM_GF_GAME, (ushort)CMDID.MDM_GF_GAME_SUB_C_OUT_CARD, csc.ToArray(), true);
        // The out-timeout command follows the out-card packet at once on every play.
        SocketManage.Instance.SendCmd((ushort)CMDID.MDM_GF_GAME, (ushort)CMDID.MDM_GF_GAME_SUB_C_OUT_TIMEOUT, true);
    }
    /// <summary>
    /// 发送操作
    /// </summary>
    /// <param name="opCode"></param>
    /// <param name="value"></param>
    void SendOperate(int opCode,byte value,byte LaiZiCount,byte LZReplace)
    {
        // Routing follows GameData.GameStatus: cang sends a cang command and play sends an
        // operate-card command. The free state, or any other value, sends nothing.
        switch (m_GameData.GameStatus)
        {
            case GameData.GAMESTATUS_CANG:
                SendOperateCang(opCode,value,LaiZiCount,LZReplace);
                break;
            case GameData.GAMESTATUS_PLAY:
                SendOperateCard(opCode,value,LaiZiCount,LZReplace);
                break;
        }
        
       
    }
    /// <summary>
    /// 发送操作卡片命令
    /// </summary>
    /// <param name="opCode"></param>
    /// <param name="value"></param>
    void SendOperateCard(int opCode,byte value,byte LaiZiCount,byte LZReplace)
    {
        // In SBG mode the command also carries bFourToFive 0, the LaiZiCount and the LZReplace
        // value converted to an index, while the card goes out as given. The plain layout carries
        // only the code and the card.
        if (Global.isSBG)
        {
            CmdHuapaiSBG.CMD_C_OperateCard cmd = new CmdHuapaiSBG.CMD_C_OperateCard()
            {
                cbOperateCode = (byte)opCode,
                cbOperateCard = value,
                bFourToFive = 0,
                cbLaiZiCount = LaiZiCount,
                cbLZReplace = Global.CurrGameLogic.SwitchValue2Index(LZReplace),
            };
            Log4netHelper.GetLogger().WriteLog(cmd.ToString());
            SocketManage.Instance.SendData(
            (ushort)CMDID.MDM_GF_GAME, (ushort)CMDID.MDM_GF_GAME_SUB_C_OPERATE_CARD, cmd.ToArray(), true);
        }
        else
        {
            CmdHuapai.CMD_C_OperateCard cmd = new CmdHuapai.CMD_C_OperateCard()
            {
                cbOperateCode = (byte)opCode,
                cbOperateCard = value,
            };
            Log4netHelper.GetLogger().WriteLog(cmd.ToString());
            SocketManage.Instance.SendData(
            (ushort)CMDID.MDM_GF_GAME, (ushort)CMDID.MDM_GF_GAME_SUB_C_OPERATE_CARD, cmd.ToArray(), true);
        }
       
    }
    /// <summary>
    /// 发送操作杠牌区命令
    /// </summary>
    /// <param name="opCode"></param>
    /// <param name="value"></param>
    void SendOperateCang(int opCode, byte value, byte LaiZiCount, byte LZReplace)
    {
        // Mirrors SendOperateCard field for field but uses the CangCard structs and the
        // OPERATE_CANG sub-command.
        if (Global.isSBG)
        {
            CmdHuapaiSBG.CMD_C_CangCard cmd = new CmdHuapaiSBG.CMD_C_CangCard()
            {
                cbOperateCode = (byte)opCode,
                cbOperateCard = value,
                bFourToFive = 0,
                cbLaiZiCount = LaiZiCount,
                cbLZReplace = Global.CurrGameLogic.SwitchValue2Index(LZReplace)
            };
            Log4netHelper.GetLogger().WriteLog(cmd.ToString());
            SocketManage.Instance.SendData(
            (ushort)CMDID.MDM_GF_GAME, (ushort)CMDID.MDM_GF_GAME_SUB_C_OPERATE_CANG, cmd.ToArray(), true);

        }
        else
        {
            CmdHuapai.CMD_C_CangCard cmd = new CmdHuapai.CMD_C_CangCard()
            {
                cbOperateCode = (byte)opCode,
                cbOperateCard = value,
            };
            Log4netHelper.GetLogger().WriteLog(cmd.ToString());
            SocketManage.Instance.SendData(
            (ushort)CMDID.MDM_GF_GAME, (ushort)CMDID.MDM_GF_GAME_SUB_C_OPERATE_CANG, cmd.ToArray(), true);
        }
    }
    #endregion
    #endregion
}
