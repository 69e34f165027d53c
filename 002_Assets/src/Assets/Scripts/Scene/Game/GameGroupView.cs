/*
 * Runs the lobby's create-room and join-room flows up to sitting at a table. Button clicks open a
 * panel and record the active flow in m_CurrentEvnet. Create and join requests arrive as broadcast
 * messages that Execute routes to OnCreateGame or OnJoinGame, which pick a private-room server and
 * call ConnectGameServer. Connection falls back in timed steps: first the cached or host address,
 * then after 5 seconds the numeric address, then after 5 more an address list that is downloaded
 * and decrypted. Connect and logon messages cancel pending steps and send the logon, and on logon
 * finish the sit request is sent. GameTable separately holds a lock-guarded seat array.
 */
using static CmdBaofang;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using galbeto;
using UnityEngine;

/// <summary>
/// 房间大厅
/// </summary>
public class GameGroupView : MonoBehaviour, ICommand
{
    /// <summary>
    /// Static handle set in Awake to the most recently awakened instance; read through Instance.
    /// </summary>
    public static GameGroupView _instance;

    [SerializeField]
    private GameObject m_goCreateGame;
    [SerializeField]
    private GameObject m_goJoinGame;
    [SerializeField]
    private GameObject m_goGamePlzza;

    /// <summary>
    /// Message names registered in Awake and removed in OnDestroy; Execute matches each by its
    /// exact string, so a name added here needs a matching case there.
    /// </summary>
    private string[] m_Messages = { "Socket_Event_OnConnect_Success",
                                      "Socket_Event_OnConnect_Fail",
                                      "MDM_GR_LOGON_SUB_GR_LOGON_FINISH",
                                      "MDM_GR_LOGON_SUB_GR_LOGON_ERROR",
                                      "MDM_GR_USER_SUB_GR_SIT_FAILED",
                                      "MDM_GR_USER_SUB_GR_USER_STATUS",
                                      "MDM_GR_LOGON_SUB_GR_LOGON_SUCCESS",

                                      "MDM_GP_SERVER_LIST_SUB_GP_LIST_FINISH",
                                      "Game_Event_Create_Game",
                                      "Game_Event_Join_Game",
                                      "Game_Event_USER_OGGLINE_INFO_ACK"
                                  };

    /// <summary>
    /// Active flow, holding either the create or the join message name; OnLoginFinish uses it to
    /// choose the sit request and then sets it back to null.
    /// </summary>
    private string m_CurrentEvnet;

    /// <summary>
    /// Table number (0–99) parsed from the room code's third and fourth digits; sent in the join
    /// sit request and reset to 0 after each logon finish.
    /// </summary>
    private int m_JoinTableID;

    /// <summary>
    /// Whole six-digit room code as a number, sent with the join sit request.
    /// </summary>
    private uint m_RoomID;

    private bool IsConnecting = false;

    /// <summary>
    /// Server chosen by the last ConnectGameServer call; the fallback steps ConnectByIP and
    /// GetServerIP read its address, port and id from here.
    /// </summary>
    private tagGameServer GameServer;

    /// <summary>
    /// Index of the next entry to try in the downloaded address list; reset to 0 by each
    /// ConnectGameServer call.
    /// </summary>
    private int m_TryCount = 0;

    /// <summary>
    /// Set to the server id's last two digits in ConnectByIP and reset to 0 in ConnectGameServer.
    /// </summary>
    private int m_TryNum = 0;
    
    /// <summary>
    /// Last address taken from the downloaded list in GetServerIP.
    /// </summary>
    private string m_TryIP = string.Empty;

    #region  创建房间
    /// <summary>
    /// Create-panel game checkbox name to game id; id 0 (SDZCheckbox) makes OnCreateGame stop
    /// without connecting, and an unknown name throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, int> m_GameMap = new Dictionary<string, int>()
    {
        {"3ACheckbox" , 1},
        {"5ACheckbox" , 2},
        {"SBGCheckbox" , 3},
        {"SDZCheckbox" , 0}
    };

    /// <summary>
    /// Round option name to round count for the three non-SDZ games; OnCreateGame goes on only with
    /// the counts 4, 9, 6 and 12.
    /// </summary>
    private Dictionary<string, int> m_RoundMap = new Dictionary<string, int>()
    {
        {"Round1" , 4},
        {"Round2" , 9},
        {"Round3" , 6},
        {"Round4" , 12}
    };

    /// <summary>
    /// Round option name to round count, looked up only when SDZCheckbox is the chosen game.
    /// </summary>
    private Dictionary<string, int> m_RoundMultiMap = new Dictionary<string, int>()
    { 
        {"Round1" , 8},
        {"Round2" , 16}
    };

    private Dictionary<string, GameType> m_GameTypeMap = new Dictionary<string, GameType>()
    { 
        {"3ACheckbox" , GameType.SDR3A},
        {"5ACheckbox" , GameType.SDR5A},
        {"SBGCheckbox" , GameType.SDRSBG},
    };

    /// <summary>
    /// Game id to the server kind passed to RoomManager.GetServers; only ids 1–3 have entries.
    /// </summary>
    private Dictionary<int, int> m_GameKindMap = new Dictionary<int, int>() 
    { 
        {1, 301},//3AKind = 301;
        {2, 333},//5AKind = 333;
        {3, 303},//SBGKind = 303;
    };

    /// <summary>
    /// Game id to the GameType stored in Global.currentGameType when joining; its Count of 3 is the
    /// upper bound OnJoinGame checks.
    /// </summary>
    private Dictionary<int, GameType> m_GameIdTypeMap = new Dictionary<int, GameType> 
    {
        {1 , GameType.SDR3A},
        {2 , GameType.SDR5A},
        {3 , GameType.SDRSBG},
    };
    #endregion





    public static GameGroupView Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // Global.isSBG is cleared here and set true again only when game id 3 is chosen for create
        // or join.
        _instance = this;
        Global.isSBG = false;

        MessageEvent.Instance.RegMultiCmd(this, m_Messages);
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_goCreateGame).onClick = CreateGameClick;
        UIEventListener.Get(m_goJoinGame).onClick = JoinGameClick;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        MessageEvent.Instance.RemoveMultiCmd(this, m_Messages);
    }

    public void Execute(Message message)
    {
        // Connect results are handled only while Global.ConnectServer is 1, which
        // ConnectGameServer sets. Each connect and logon outcome first cancels any pending
        // ConnectOSSServer or ConnectByIP, because those steps close the socket and reconnect.
        switch (message.Name)
        {
            case "Socket_Event_OnConnect_Success":
                if (Global.ConnectServer == 1)
                {
                    if (IsInvoking("ConnectOSSServer"))
                    {
                        CancelInvoke("ConnectOSSServer");
                    }
                    if (IsInvoking("ConnectByIP"))
                    {
                        CancelInvoke("ConnectByIP");
                    }
                    OnConnect(true);
                }
                break;
            case "Socket_Event_OnConnect_Fail":
                if (Global.ConnectServer == 1)
                {
                    if (IsInvoking("ConnectOSSServer"))
                    {
                        CancelInvoke("ConnectOSSServer");
                    }
                    if (IsInvoking("ConnectByIP"))
                    {
                        CancelInvoke("ConnectByIP");
                    }
                    OnConnect(false);
                }
                break;
            case "MDM_GR_LOGON_SUB_GR_LOGON_FINISH":
                if (IsInvoking("ConnectOSSServer"))
                {
                    CancelInvoke("ConnectOSSServer");
                }
                if (IsInvoking("ConnectByIP"))
                {
                    CancelInvoke("ConnectByIP");
                }
                OnLoginFinish();
                break;
            case "MDM_GR_USER_SUB_GR_SIT_FAILED":
                if (IsInvoking("ConnectOSSServer"))
                {
                    CancelInvoke("ConnectOSSServer");
                }
                if (IsInvoking("ConnectByIP"))
                {
                    CancelInvoke("ConnectByIP");
                }
                OnSitFailed((byte[])message.Body);
                break;
            case "MDM_GR_LOGON_SUB_GR_LOGON_SUCCESS":
                break;
            case "MDM_GR_LOGON_SUB_GR_LOGON_ERROR":
                if (IsInvoking("ConnectOSSServer"))
                {
                    CancelInvoke("ConnectOSSServer");
                }
                if (IsInvoking("ConnectByIP"))
                {
                    CancelInvoke("ConnectByIP");
                }
                OnLoginError((CMD_GR_LogonError)message.Body);
                break;
            case "MDM_GR_USER_SUB_GR_USER_STATUS":
                break;
            case "Game_Event_Join_Game":
                m_CurrentEvnet = "Game_Event_Join_Game";
                OnJoinGame((string)message.Body);
                break;
            case "Game_Event_Create_Game":
                m_CurrentEvnet = "Game_Event_Create_Game";
                OnCreateGame((List<string>)message.Body);
                break;
            // If the player is still marked offline in a room, dwShareServerID is used as the room
            // code and that room is joined again.
            case "Game_Event_USER_OGGLINE_INFO_ACK":
                CMD_GP_OfflineUser_Ack ack = new CMD_GP_OfflineUser_Ack();
                ack.Init((byte[])message.Body);
                if (ack.bOffline == true)
                {
                    string roomid = ack.dwShareServerID.ToString();
                    Debug.Log("可以重连 roomid = " + roomid);
                    OnJoinGame(roomid);
                }
                else
                {
                    Debug.Log("不可重连");
                }
                break;
            // The server list has now loaded, so a pending shared room code can be matched to a
            // server.
            case "MDM_GP_SERVER_LIST_SUB_GP_LIST_FINISH":
                CheckJoinRoom();
                break;
        }
    }

    //创建房间
    void CreateGameClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        // Game logic is replaced before the panel opens; m_CurrentEvnet later tells OnLoginFinish
        // to send a host sit request.
        Global.CurrGameLogic = new GameLogicSDR();

        m_CurrentEvnet = "Game_Event_Create_Game";
        UIManage.Instance.ShowPanel("Prefabs/UI/Main/CreateGameRoom");

    }

    //加入房间
    void JoinGameClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
       Global.CurrGameLogic = new GameLogicSDR();

        m_CurrentEvnet = "Game_Event_Join_Game";
        UIManage.Instance.ShowPanel("Prefabs/UI/Main/JoinGameRoom");
    }

    //游戏广场
    void GamePlzzaClick(GameObject go)
    {

    }

    private void OnConnect(bool connected)
    {
        if (connected)
        {
            // Socket is up, so the user-id logon is sent with login data built for kind 301; the
            // reply arrives as a logon finish or logon error message.
            SocketManage.Instance.SendData((ushort)GameSocket.MDM_GR_LOGON, (ushort)emCMD_GR_LOGON.SUB_GR_LOGON_USERID, RoomManager.Instance.LoginGameServerData(301), true);
        }
        else
        {
            // Failure hides the loading overlay and shows an alert; GetServerIP also takes this
            // path when its download fails.
            UIManage.Instance.HideLoading();
            UIManage.Instance.ShowAlert("提示", "连接服务器失败，请检查网络或咨询客服", true, "确定", null);
        }
    }

    private void OnLoginFinish()
    {
        // Own player record. A missing record is treated as US_NULL, so the default branch below
        // only runs with a non-null player.
        GamePlayer me = RoomManager.Instance.GetPlayer(DataManager.Instance.UserData.userID);
        switch (me != null ? me.cbUserStatus : (byte)emCMD_UserStatus.US_NULL)
        {
            case (byte)emCMD_UserStatus.US_NULL:    // 以上两种状态都可请求坐下
            case (byte)emCMD_UserStatus.US_FREE:
                switch (m_CurrentEvnet)
                {
                    case "Game_Event_Create_Game":
                        // The create flow needs an existing player record; without one, no host
                        // sit request is sent.
                        if ((me != null) && ((me.cbUserStatus == (byte)emCMD_UserStatus.US_NULL) || (me.cbUserStatus == (byte)emCMD_UserStatus.US_FREE)))
                        {
                            CMD_GR_TableHostSitReq packet = new CMD_GR_TableHostSitReq();
                            // Invalid table and chair leave the seat choice to the server. The
                            // three game options fill dwGameInfoArray in the order score kind,
                            // GangTaHu, JianBan, matching cbArrayLen 3.
                            packet.wTableID = Macro.INVALID_TABLE;
                            packet.wChairID = Macro.INVALID_CHAIR;
                            packet.cbPassLen = 0;
                            packet.cbRoundNumber = RoomManager.Instance.Round;
                            packet.cbPiao = RoomManager.Instance.PiaoKind;
                            packet.cbArrayLen = 3;
                            packet.dwGameInfoArray = new uint[packet.cbArrayLen];
                            packet.dwGameInfoArray[0] = RoomManager.Instance.ScoreKind;
                            packet.dwGameInfoArray[1] = RoomManager.Instance.GangTaHu;
                            packet.dwGameInfoArray[2] = RoomManager.Instance.JianBan;
                            SocketManage.Instance.SendData((ushort)GameSocket.MDM_GR_USER, (ushort)emCMD_GR_USER.SUB_GR_USER_HOST_SIT_REQUEST, packet.ToArray(), true);

                        }
                        break;
                    case "Game_Event_Join_Game":
                        // The join flow sits at the table parsed from the room code and sends the
                        // whole code as the room id.
                        SendUtilsPlatform.SendSitRequest((ushort)m_JoinTableID, m_RoomID);
                        break;
                    default:
                        break;
                }
                break;
            default:
                // Any other status is broadcast again as a user status message carrying the
                // player's current chair and table.
                MessageEvent.Instance.SendMessage("MDM_GR_USER_SUB_GR_USER_STATUS", new CMD_GR_UserStatus() { cbUserStatus = me.cbUserStatus, dwUserID = me.dwUserID, wChairID = me.wChairID, wTableID = me.wTableID });
                break;
        }
        // Cleared after every logon finish, whichever branch ran.
        m_JoinTableID = 0;
        m_CurrentEvnet = null;
    }

    private void OnUserStatus(CMD_GR_UserStatus status)
    {
        // Only the local player's change to US_PLAYING counts. Chair and table are stored before
        // the Game scene loads, and the load is skipped when Game is already the loaded level.
        if (status.dwUserID == DataManager.Instance.UserData.userID && status.cbUserStatus == (byte)emCMD_UserStatus.US_PLAYING)
        {
            // 进入游戏场景
            DataManager.Instance.GameData.meChairID = status.wChairID;
            DataManager.Instance.GameData.meTableID = status.wTableID;

            if(Application.loadedLevelName != "Game")
                Application.LoadLevel("Game");
        }
        
    }

    private void OnLoginError(CMD_GR_LogonError cmd)
    {
        UIManage.Instance.HideLoading();
        // Error text comes from the packet's bytes through Utility.GetPlatfromEncodingString.
        UIManage.Instance.ShowAlert("提示", Utility.GetPlatfromEncodingString(cmd.szErrorDescribe), true, "确定", null);
    }

    private void OnSitFailed(byte[] data)
    {
        data = CmdStruct.PolishingStruct(data, CMD_GR_SitFailed.Size);
        CMD_GR_SitFailed packet = new CMD_GR_SitFailed();
        packet.Init(data);
        UIManage.Instance.HideLoading();
        UIManage.Instance.ShowAlert(string.Empty, Utility.GetPlatfromEncodingString(packet.szFailedDescribe), true, "确定", null);
    }

    /// <summary>
    /// Splits a six-digit room code into two-digit fields: digits 1–2 are the server, 3–4 the
    /// table, and 5–6 a value whose remainder by 4 is the game id. For example, 123407 gives server
    /// 12, table 34 and 7 % 4 = 3, which is game 3 (kind 303, SBG). Fewer than six characters or
    /// non-digit characters throw inside the try, and an error alert is shown.
    /// </summary>
    public void OnJoinGame(string room_number)
    {
        char[] code = room_number.ToCharArray();

        int temp_game_id;
        int game_id;
        int server_id;
        int table_id;

        try
        {
            temp_game_id = int.Parse(code[4].ToString() + code[5].ToString());
            server_id = int.Parse(code[0].ToString() + code[1].ToString());
            table_id = int.Parse(code[2].ToString() + code[3].ToString());
            game_id = temp_game_id % 4;
            Debug.Log("temp_game_id:" + temp_game_id + ",game_id:" + game_id);
        }
        catch (Exception)
        {
            UIManage.Instance.HideLoading();
            UIManage.Instance.ShowAlert(string.Empty, "错误的房间号", true, "确定", null);
            return;
        }
        if (table_id < 0 || table_id > 99)
        {
            UIManage.Instance.HideLoading();
            return;
        }
        m_JoinTableID = table_id;
        m_RoomID = uint.Parse(room_number);

        // Game id 0 returns here, after the table and room id have already been stored.
        if (game_id == 0)
        {
            return;
        }
        if (game_id > m_GameIdTypeMap.Count || game_id < 0)
        {
            UIManage.Instance.HideLoading();
            UIManage.Instance.ShowAlert(string.Empty, "房间不存在1", true, "确定", null);
            return;
        }
        Debug.Log("game_id=" + game_id + " server_id=" + server_id + " table_id=" + table_id);
        List<tagGameServer> servers = RoomManager.Instance.GetServers(GameServerType.PrivateRoom, m_GameKindMap[game_id]);
        if (servers.Count == 0)
        {
            UIManage.Instance.HideLoading();
            UIManage.Instance.ShowAlert(string.Empty, "房间不存在2", true, "确定", null);
            return;
        }
        foreach (tagGameServer server in servers)
        {
            // A server matches when its id minus kind × 100 equals the code's server field; for
            // example, id 30312 with kind 303 gives 12. If no server matches, the loop ends
            // without connecting.
            if (server.wServerID - server.wKindID * 100 == server_id)
            {
                Global.currentGameType = m_GameIdTypeMap[game_id];
                UIManage.Instance.ShowLoading(8);
                if (game_id == 3)
                {
                    Global.isSBG = true;
                }
                ConnectGameServer(server); 
                break;
            }
        }
    }

    /// <summary>
    /// data holds the create panel's choices in this order: game checkbox name, round option name,
    /// score kind, piao kind (read only for game 3), GangTaHu, JianBan. The last four are read with
    /// Convert.ToByte.
    /// </summary>
    private void OnCreateGame(List<string> data)
    {
        string clickName = data[0];
        string roundName = data[1];

        int gameId = m_GameMap[clickName];
        int round = 0;
        if (!clickName.Equals("SDZCheckbox"))
        {
            round = m_RoundMap[roundName];
        }
        else
        {
            round = m_RoundMultiMap[roundName];
        }

        // Game id 0, or a round count other than 4, 9, 6 or 12, ends here without an alert.
        if (gameId > 0)
        {
            if (round == 4 || round == 9 || round == 6 || round == 12)
            {
                RoomManager.Instance.Round = (byte)round;
                RoomManager.Instance.ScoreKind = Convert.ToByte(data[2]);
                if (gameId == 3)
                {
                    RoomManager.Instance.PiaoKind = Convert.ToByte(data[3]);
                }
                else
                {
                    RoomManager.Instance.PiaoKind = 0;
                }


                // Options are stored on RoomManager before connecting, because OnLoginFinish reads
                // them later to build the host sit request.
                List<tagGameServer> servers = RoomManager.Instance.GetServers(GameServerType.PrivateRoom, m_GameKindMap[gameId]);
                RoomManager.Instance.GangTaHu = Convert.ToByte(data[4]);
                RoomManager.Instance.JianBan = Convert.ToByte(data[5]);
                if (servers.Count == 0)
                {
                    UIManage.Instance.ShowAlert("提示", "未开启该类别房间", true, "确定", null);
                    return;
                }

                // Random.Range with int bounds excludes the upper bound, so each listed server has
                // an equal chance of being picked.
                int index = UnityEngine.Random.Range(0, servers.Count);
                tagGameServer gameServer = servers[index];
                Global.currentGameType = m_GameTypeMap[clickName];
                UIManage.Instance.ShowLoading(8);
                if (gameId == 3)
                {
                    Global.isSBG = true;
                }
                ConnectGameServer(gameServer);
            }
        }
    }

    void SetConnecting()
    {
        IsConnecting = false;
    }

    /// <summary>
    /// Starts a fresh attempt. It closes the current socket, picks the address, stores the server
    /// for the fallback steps, resets the try counters, and schedules ConnectByIP 5 seconds ahead
    /// in case no connect or logon message cancels it first.
    /// </summary>
    void ConnectGameServer(tagGameServer tagserver)
    {
        if (!IsConnecting)
        {
            if (IsInvoking("ConnectByIP"))
            {
                CancelInvoke("ConnectByIP");
            }
            Global.ConnectServer = 1;
            SocketManage.Instance.CloseSoket();

            // Global.TryIP is keyed by the server id's last two digits (30312 % 100 = 12); a hit
            // skips the host lookup by wStationID.
            if (Global.TryIP.ContainsKey(tagserver.wServerID % 100))
            {
                Debug.Log("有缓存");

                Global.GameRoomIP = Global.TryIP[tagserver.wServerID % 100];
                Global.GameRoomPort = tagserver.wServerPort;
            }
            else
            {
                Debug.Log("没有缓存");
                Global.GameRoomIP = Utility.GetGameServerHost(tagserver.wStationID);
                Global.GameRoomPort = tagserver.wServerPort;
                Debug.Log("GameRoomIP:" + Global.GameRoomIP + ",GameRoomPort:" + Global.GameRoomPort);
            }

            GameServer = tagserver;
            m_TryNum = 0;
            m_TryCount = 0;
            Invoke("ConnectByIP", 5f);
            SocketManage.Instance.ConnectGameServer();
        }

    }

    /// <summary>
    /// Second step: reopens the socket on the server's numeric address, and schedules the
    /// address-list step 5 seconds later.
    /// </summary>
    void ConnectByIP()
    {
        UIManage.Instance.ShowLoading(20);
        Debug.Log("域名连接失败，连接IP：" + Utility.Int2IP((int)GameServer.dwServerAddr));
        SocketManage.Instance.CloseSoket();

        Global.GameRoomIP = Utility.Int2IP((int)GameServer.dwServerAddr);
        Global.GameRoomPort = GameServer.wServerPort;

        Invoke("ConnectOSSServer", 5f);
        m_TryNum = GameServer.wServerID % 100;
        SocketManage.Instance.ConnectGameServer();
    }

    void ConnectOSSServer()
    {
        Debug.Log("ConnectOSSServer IP连接失败");
        StartCoroutine(GetServerIP());
    }

    /// <summary>
    /// Third step: downloads the address file for the server number, decrypts it with
    /// CryptoHelper.DecryptDes and connects to one entry. A '|'-separated list gives one entry per
    /// call and reschedules every 5 seconds while entries remain; with three entries, the calls use
    /// indexes 0, 1 and 2, and the third schedules nothing. A download error goes to
    /// OnConnect(false).
    /// </summary>
    IEnumerator GetServerIP()
    {
        int serverNum = GameServer.wServerID % 100;
        WWW www = new WWW("http://config.gameserver.example/357/gameserver_" + serverNum + ".txt");
        yield return www;
        if (www.error != null)
        {
            OnConnect(false);
            yield break;
        }

        Log.Debug("gameserver_" + serverNum + ":" + www.text);
        string dectyip = CryptoHelper.DecryptDes(www.text, "CHANGEME");

        string ip = string.Empty;
        if (dectyip.Contains("|"))
        {
            Debug.Log("尝试oss第" + m_TryCount + "个ip");

            string[] ips = dectyip.Split(new Char[] { '|' });
            ip = ips[m_TryCount++];
            if (m_TryCount < ips.Length)
            {
                Invoke("ConnectOSSServer", 5f);
            }
        }
        else
        {
            ip = dectyip;
        }
        m_TryIP = ip;

        Global.GameRoomIP = ip;
        SocketManage.Instance.ConnectGameServer();
    }

    /// <summary>
    /// Joins the room code left in Global.TarRoomid and then clears it, so the code is used once.
    /// It runs when the server list finishes, which OnJoinGame needs for its server lookup.
    /// </summary>
    public void CheckJoinRoom()
    {
        if (Global.TarRoomid != 0)
        {
            UnityEngine.Debug.Log("CheckJoinRoom 启动进入");

            //分享回来
            m_CurrentEvnet = "Game_Event_Join_Game";
            OnJoinGame(Global.TarRoomid.ToString());
            Global.TarRoomid = 0;
        }
        else
        {
            UnityEngine.Debug.Log("CheckJoinRoom 启动不进入");
        }
    }
}

/// <summary>
/// Fixed-size seat array for one table, with every access under one lock; a chair outside
/// 0..ChairCount-1 throws IndexOutOfRangeException.
/// </summary>
public class GameTable
{
    private int m_Index;

    public int Index
    {
        get { return m_Index; }
        set { m_Index = value; }
    }

    private int m_ChairCount;

    public int ChairCount
    {
        get { return m_ChairCount; }
        set
        {
            m_ChairCount = value;
            // Setting the count replaces the array, which drops every seated player.
            m_TablePlayer = new GamePlayer[m_ChairCount];
        }
    }

    private GamePlayer[] m_TablePlayer;
    private readonly object m_TablePlayerLocker = new object();

    public GameTable(int index, int chairCount)
    {
        Index = index;
        ChairCount = chairCount;
    }

    public void SetPlayer(int chair, GamePlayer player)
    {
        lock (m_TablePlayerLocker)
        {
            m_TablePlayer[chair] = player;
        }
    }

    public void RemovePlayer(int chair)
    {
        lock (m_TablePlayerLocker)
        {
            m_TablePlayer[chair] = null;
        }
    }

    public GamePlayer GetPlayer(int chair)
    {
        lock (m_TablePlayerLocker)
        {
            return m_TablePlayer[chair];
        }
    }
}
