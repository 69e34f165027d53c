/*
 * Keeps the client's view of a game room: players by user ID and tables by index, each behind its
 * own lock, plus a queue of user status changes. Execute routes room messages: logon success
 * empties everything, table info creates empty tables, arriving players are stored and seated, and
 * status messages update seats, record the local player's table and chair, and load the "Game"
 * scene. Status changes about the local player or their table are queued, and each FixedUpdate
 * passes at most one on as "Game_User_Status" while the "Game" scene is loaded. It also filters
 * server lists by room type and builds the game server logon packet.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class RoomManager : MonoBehaviour, ICommand
{
    // Use this for initialization

    private Dictionary<uint, GamePlayer> m_RoomPlayers = new Dictionary<uint, GamePlayer>();
    /// <summary>
    /// When both dictionaries are needed, the players lock is always taken before the tables lock,
    /// in AddPlayer, RemovePlayer and LeaveFromTable alike.
    /// </summary>
    private readonly object m_RoomPlayersLocker = new object();
    private Dictionary<int, GameTable> m_RoomTables = new Dictionary<int, GameTable>();
    private readonly object m_RoomTablesLocker = new object();

    /// <summary>
    /// Filled by the network handlers and drained one item per FixedUpdate by
    /// QueueUserStatusHandler, always under m_GameUserStatusLocker.
    /// </summary>
    private Queue<CMD_GR_UserStatus> m_GameUserStatus = new Queue<CMD_GR_UserStatus>();
    private readonly object m_GameUserStatusLocker = new object();

    private UserData m_UserData;
    /// <summary>
    /// m_GameData receives the local player's table and chair from the status and logon handlers.
    /// </summary>
    private GameData m_GameData;

    //房间设置 局数
    private byte m_round = 4;
    public byte Round { get { return m_round; } set { m_round = value; } }

    //房间积分类型
    private byte m_score = 2;
    public byte ScoreKind { get { return m_score; } set { m_score = value; } }



    public int serverType = 0;
    /// <summary>
    /// new byte() is 0, so these three settings start at 0 until set through their properties.
    /// </summary>
    private byte m_JianBan = new byte();
    private byte m_gantahu = new byte();
    private byte m_PiaoKind = new byte();
    public byte JianBan { get { return m_JianBan; } set { m_JianBan = value; } }
    public byte GangTaHu { get { return m_gantahu; } set { m_gantahu = value; } }
    public byte PiaoKind { get { return m_PiaoKind; } set { m_PiaoKind = value; } }

    public tagGameServer FreeRoomServer;
    private static RoomManager m_Instance;
    public static RoomManager Instance
    {
        get { return m_Instance; }
    }

    #region 系统回调函数
    void Awake()
    {
        // Each Awake overwrites the static instance, so Instance returns the most recently woken
        // RoomManager; DataManager.Instance must already exist here.
        m_Instance = this;

        m_UserData = DataManager.Instance.UserData;
        m_GameData = DataManager.Instance.GameData;

        MessageEvent.Instance.RegMultiCmd(this, m_Messages);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        // Delivering statuses from FixedUpdate paces them at one per fixed step, in arrival order.
        QueueUserStatusHandler();
    }

    void OnDestroy()
    {
        MessageEvent.Instance.RemoveMultiCmd(this, m_Messages);
    }
    #endregion 系统回调函数


    string[] m_Messages = new string[]
    {
            "MDM_GR_USER_SUB_GR_USER_COME",
            "MDM_GR_LOGON_SUB_GR_LOGON_SUCCESS",
            "MDM_GR_LOGON_SUB_GR_LOGON_FINISH",
            "MDM_GR_USER_SUB_GR_USER_STATUS",
            "MDM_GR_STATUS_SUB_GR_TABLE_INFO",
            "MDM_GR_USER_SUB_GR_USER_SCORE",
            
    };

    #region ICommand
    public void Execute(Message message)
    {
        Debug.Log(message.ToString());
        switch (message.Name)
        {
            case "MDM_GR_USER_SUB_GR_USER_COME":
                // Bodies are cast without checks: a GamePlayer for user come, a CMD_GR_UserStatus
                // or CMD_GR_TableInfo for those names, and a raw byte array for user score, which
                // OnUserScore parses itself.
                OnUserCome((GamePlayer)message.Body);
                break;
            case "MDM_GR_LOGON_SUB_GR_LOGON_SUCCESS":
                OnLogonSuccess();
                break;
            case "MDM_GR_USER_SUB_GR_USER_STATUS":
                OnUserStatus((CMD_GR_UserStatus)message.Body);
                break;
            case "MDM_GR_STATUS_SUB_GR_TABLE_INFO":
                OnTableInfo((CMD_GR_TableInfo)message.Body);
                break;
            case "MDM_GR_LOGON_SUB_GR_LOGON_FINISH":
                OnLogonFinish();
                break;
            case "MDM_GR_USER_SUB_GR_USER_SCORE":
                OnUserScore((byte[])message.Body);
                break;
        }
    }
    #endregion

    #region 处理消息函数
    void OnLogonFinish()
    {
        // Handles entering a running game: if the local player is already US_PLAYING when room
        // logon finishes, IsReconnect is set, their table and chair are recorded, and the "Game"
        // scene loads unless it is current. Null, free and other statuses change nothing.
        GamePlayer player = GetPlayer(DataManager.Instance.UserData.userID);
        if (player != null)
        {
            switch (player.cbUserStatus)
            {
                case GamePlayer.US_NULL:
                case GamePlayer.US_FREE:
                    break;
                case GamePlayer.US_PLAYING:
                    Global.IsReconnect = true;
                    m_GameData.meChairID = player.wChairID;
                    m_GameData.meTableID = player.wTableID;
                    if (Application.loadedLevelName != "Game")
                    {
                        Application.LoadLevel("Game");
                    }
                    break;
            }
        }
    }
    void OnUserScore(byte[] data)
    {
        // The raw bytes pass through PolishingStruct with CMD_GR_UserScore.Size before Init parses
        // them; a score for a user not in m_RoomPlayers is dropped.
        data = CmdStruct.PolishingStruct(data, CMD_GR_UserScore.Size);
        CMD_GR_UserScore info = new CMD_GR_UserScore();
        info.Init(data);
        GamePlayer player = GetPlayer(info.dwUserID);
        if (player != null)
        {
            player.lScore = info.UserScore.lScore;
        }
  
    }

    void OnUserCome(GamePlayer player)
    {
        // Only the local player, or someone with a valid table and chair, is stored; anyone else
        // is ignored.
        if (player.dwUserID == DataManager.Instance.UserData.userID ||
            (player.wTableID != Macro.INVALID_TABLE && player.wChairID != Macro.INVALID_CHAIR))
        {
            AddPlayer(player);
            // A player who arrives already past free gets a synthetic sit entry queued before the
            // real status. For example, US_PLAYING at table 3, chair 1 queues US_SIT(3,1) and then
            // US_PLAYING(3,1), while US_SIT itself queues only the one sit entry; both still face
            // the filter in EnqueueUserStatusQueue.
            if (player.cbUserStatus != GamePlayer.US_NULL && player.cbUserStatus != GamePlayer.US_FREE)
            {
                CMD_GR_UserStatus oldUserStatus = new CMD_GR_UserStatus();
                oldUserStatus.cbUserStatus = GamePlayer.US_SIT;
                oldUserStatus.dwUserID = player.dwUserID;
                oldUserStatus.wChairID = player.wChairID;
                oldUserStatus.wTableID = player.wTableID;
                EnqueueUserStatusQueue(oldUserStatus);
                if (player.cbUserStatus != GamePlayer.US_SIT)
                {
                    oldUserStatus = new CMD_GR_UserStatus();
                    oldUserStatus.cbUserStatus = player.cbUserStatus;
                    oldUserStatus.dwUserID = player.dwUserID;
                    oldUserStatus.wChairID = player.wChairID;
                    oldUserStatus.wTableID = player.wTableID;
                    EnqueueUserStatusQueue(oldUserStatus);
                }
          
            }

        }
    }

    void OnLogonSuccess()
    {
        // A successful room logon starts from empty players, tables and pending statuses; the two
        // locks are taken one after the other, not nested.
        lock (m_RoomPlayersLocker)
        {
            m_RoomPlayers.Clear();
        }
        lock (m_RoomTablesLocker)
        {
            m_RoomTables.Clear();
        }
        ClearUserStatusQueue();
    }

    void OnTableInfo(CMD_GR_TableInfo tableInfo)
    {
        lock (m_RoomTablesLocker)
        {
            // Only missing indexes are created, so tables already made by AddPlayer keep their
            // seated players; with wTableCount 3 and table 1 present, tables 0 and 2 are added.
            // The chair count here comes from the current game logic, while AddTable uses
            // Global.TableChairCount.
            for (int i = 0; i < tableInfo.wTableCount; i++)
            {
                if (!m_RoomTables.ContainsKey(i))
                {
                    GameTable gtable = new GameTable(i, ((IGameLogic)Global.CurrGameLogic).GetTableChairCount());
                    m_RoomTables.Add(i, gtable);
                }
            }
        }
    }

    void OnUserStatus(CMD_GR_UserStatus status)
    {
        // The per-status handler runs before the status is queued, so for US_NULL the player is
        // already removed and the queue filter can only match on the status's own user ID or
        // table.
        switch (status.cbUserStatus)
        {
            case GamePlayer.US_NULL: // 没有坐下 
                UserStatusByNull(status);
                break;
            case GamePlayer.US_FREE: // 站立状态 
                UserStatusByFree(status);
                break;
            case GamePlayer.US_PLAYING: // 游戏已经开始 
                UserStatusByPlay(status);
                break;
            case GamePlayer.US_READY: // 准备状态 
                UserStatusByReady(status);
                break;
            case GamePlayer.US_SIT: // 坐下状态 
                UserStatusBySit(status);
                break;
            case GamePlayer.US_OFFLINE: // 掉线状态 
                UserStatusByOffline(status);
                break;

        }
        EnqueueUserStatusQueue(status);
    }

    void UserStatusByNull(CMD_GR_UserStatus status)
    {
        RemovePlayer(status.dwUserID);
    }

    void UserStatusByFree(CMD_GR_UserStatus status)
    {
        // Frees the player's seat but keeps them in m_RoomPlayers; their stored status and seat
        // change only if the status later passes the queue filter.
        LeaveFromTable(status.dwUserID);

    }

    void UserStatusByPlay(CMD_GR_UserStatus status)
    {
        // Only the local player's own playing or sit status records table and chair and loads the
        // "Game" scene; other players' statuses only update their entries through the queue.
        if (status.dwUserID == DataManager.Instance.UserData.userID)
        {
            m_GameData.meChairID = status.wChairID;
            m_GameData.meTableID = status.wTableID;

            if (Application.loadedLevelName != "Game")
            {
                Application.LoadLevel("Game");
            }
        }

    }

    void UserStatusByReady(CMD_GR_UserStatus status)
    {
    }

    void UserStatusBySit(CMD_GR_UserStatus status)
    {
        if (status.dwUserID == DataManager.Instance.UserData.userID)
        {
            m_GameData.meChairID = status.wChairID;
            m_GameData.meTableID = status.wTableID;
            if (Application.loadedLevelName != "Game")
            {
                Application.LoadLevel("Game");
            }
        }
    }

    void UserStatusByOffline(CMD_GR_UserStatus status)
    {
    }

    /// <summary>
    /// Called only from EnqueueUserStatusQueue, so stored status, chair and table change only for
    /// statuses that pass its filter; unknown user IDs are ignored.
    /// </summary>
    void ChangePlayerStatus(CMD_GR_UserStatus status)
    {
        lock (m_RoomPlayersLocker)
        {
            if (m_RoomPlayers.ContainsKey(status.dwUserID))
            {
                GamePlayer player = m_RoomPlayers[status.dwUserID];
                player.cbUserStatus = status.cbUserStatus;
                player.wChairID = status.wChairID;
                player.wTableID = status.wTableID;
            }
        }
    }

    void ChangePlayerTableChair(GamePlayer player, int tableID, int chairID)
    {
        // SitToTable indexes m_RoomTables directly, so tableID must already exist there.
        LeaveFromTable(player.dwUserID);
        SitToTable(player, tableID, chairID);
    }

    #endregion

    #region 公共方法
    /// <summary>
    /// 根据UserID获取房间里的玩家实例
    /// </summary>
    /// <param name="userID"></param>
    /// <returns></returns>
    public GamePlayer GetPlayer(uint userID)
    {
        lock (m_RoomPlayersLocker)
        {
            // Returns null for an unknown user ID; LeaveFromTable calls this while already holding
            // the same lock.
            if (m_RoomPlayers.ContainsKey(userID))
            {
                return m_RoomPlayers[userID];
            }
            return null;
        }
    }

    /// <summary>
    /// 根据tableID获取房间里GameTable的实例
    /// </summary>
    /// <param name="tableID"></param>
    /// <returns></returns>
    public GameTable GetTable(int tableID)
    {
        lock (m_RoomTablesLocker)
        {
            if (m_RoomTables.ContainsKey(tableID))
            {
                return m_RoomTables[tableID];
            }
            return null;
        }
    }


    /// <summary>
    /// 根据tableID和ChairID获取座位上的玩家
    /// </summary>
    /// <param name="tableID"></param>
    /// <param name="ChairID"></param>
    /// <returns></returns>
    public GamePlayer GetTableChairPlayer(int tableID, int chairID)
    {
        lock (m_RoomTablesLocker)
        {
            if (m_RoomTables.ContainsKey(tableID))
            {
                // Null when the table index is unknown; for a known table the result comes from
                // GameTable.GetPlayer for that chair.
                return m_RoomTables[tableID].GetPlayer(chairID);
            }
            return null;
        }
    }

    #endregion

    #region 操作玩家
    void AddPlayer(GamePlayer player)
    {
        lock (m_RoomPlayersLocker)
        {
            // A repeated arrival replaces the stored player object and seats the new one.
            if (m_RoomPlayers.ContainsKey(player.dwUserID))
            {
                m_RoomPlayers[player.dwUserID] = player;
            }
            else
            {
                m_RoomPlayers.Add(player.dwUserID, player);
            }

            if (player.wChairID != Macro.INVALID_CHAIR && player.wTableID != Macro.INVALID_TABLE)
            {
                lock (m_RoomTablesLocker)
                {

                    if (m_RoomTables.ContainsKey(player.wTableID))
                    {
                        GameTable gtable = m_RoomTables[player.wTableID];
                        gtable.SetPlayer(player.wChairID, player);
                    }
                    else
                    {
                        // The table is created on demand when the player arrives before table
                        // info; AddTable has no lock of its own and relies on the
                        // m_RoomTablesLocker held here.
                        GameTable gtable = AddTable(player.wTableID);
                        gtable.SetPlayer(player.wChairID, player);
                    }
                }
            }
        }
    }

    void RemovePlayer(uint userID)
    {
        int tableID = Macro.INVALID_TABLE;
        int chairID = Macro.INVALID_CHAIR;
        lock (m_RoomPlayersLocker)
        {
            if (!m_RoomPlayers.ContainsKey(userID))
            {
                return;
            }
            chairID = m_RoomPlayers[userID].wChairID;
            tableID = m_RoomPlayers[userID].wTableID;

            // Frees the chair only when the player is seated; the table is read with the indexer,
            // so it must already be in m_RoomTables.
            if (chairID != Macro.INVALID_CHAIR && tableID != Macro.INVALID_TABLE)
            {
                lock (m_RoomTablesLocker)
                {

                    GameTable gtable = m_RoomTables[tableID];
                    gtable.RemovePlayer(chairID);
                }
            }
            m_RoomPlayers.Remove(userID);
        }
    }

    #endregion


    #region 操作座位
    GameTable AddTable(int tableID)
    {
        // Callers must hold m_RoomTablesLocker, and tableID must be new, since Dictionary.Add
        // throws on a duplicate key.
        GameTable gtable = new GameTable(tableID, Global.TableChairCount);
        m_RoomTables.Add(tableID, gtable);
        return gtable;
    }

    void SitToTable(GamePlayer player, int tableID, int ChairID)
    {
        lock (m_RoomTablesLocker)
        {
            m_RoomTables[tableID].SetPlayer(ChairID, player);
        }
    }

    void LeaveFromTable(uint userID)
    {
        int tableID = Macro.INVALID_TABLE;
        int chairID = Macro.INVALID_CHAIR;
        lock (m_RoomPlayersLocker)
        {
            // GetPlayer takes m_RoomPlayersLocker again, and C# locks are reentrant on the same
            // thread, so this does not block. The seat freed is the stored one, which
            // ChangePlayerStatus has not yet overwritten when UserStatusByFree calls this.
            GamePlayer player = GetPlayer(userID);
            if (player == null)
            {
                return;
            }
            chairID = player.wChairID;
            tableID = player.wTableID;
            if (tableID != Macro.INVALID_TABLE && chairID != Macro.INVALID_CHAIR)
            {
                lock (m_RoomTablesLocker)
                {
                    m_RoomTables[player.wTableID].RemovePlayer(player.wChairID);
                    if (userID == DataManager.Instance.UserData.userID && chairID != 0)
                    {
                        if (player.cbUserStatus == GamePlayer.US_FREE || player.cbUserStatus == GamePlayer.US_NULL)
                        {
                            if (BaoFangManager.m_CurRound<=1)
                            {
                            }
                            
                        }
                    }
                }
            }
        }
    }
    #endregion

    void ClearUserStatusQueue()
    {
        lock (m_GameUserStatusLocker)
        {
            m_GameUserStatus.Clear();
        }
    }

    void EnqueueUserStatusQueue(CMD_GR_UserStatus status)
    {

        GamePlayer player = GetPlayer(status.dwUserID);
        // A status is queued and applied only when it is the local player's, names the local
        // player's table, or belongs to a player still recorded at that table. For example, with
        // meTableID 5, a status for another user moving from table 5 to table 2 passes through the
        // third test, since the stored table is checked before it is updated.
        if (status.dwUserID == DataManager.Instance.UserData.userID ||
            status.wTableID == m_GameData.meTableID ||
            (player != null && player.wTableID == m_GameData.meTableID))
        {
            lock (m_GameUserStatusLocker)
            {
                m_GameUserStatus.Enqueue(status);
                ChangePlayerStatus(status);
            }
        }


    }

    CMD_GR_UserStatus DequeueUserStatusQueue()
    {
        lock (m_GameUserStatusLocker)
        {
            // Outside the "Game" scene nothing is dequeued, so statuses build up and are delivered
            // in order once that scene loads; only OnLogonSuccess discards them.
            if (Application.loadedLevelName != "Game")
            {
                return null;
            }

            if (m_GameUserStatus.Count > 0)
            {
                return m_GameUserStatus.Dequeue();
            }
            return null;
        }


    }

    void QueueUserStatusHandler()
    {
        CMD_GR_UserStatus status = DequeueUserStatusQueue();
        if (status != null)
        {
            MessageEvent.Instance.SendMessage("Game_User_Status", status);
        }
    }

    public List<tagGameServer> GetServers(GameServerType type, int kindID)
    {
        try
        {
            Dictionary<int, List<tagGameServer>> infos = DataManager.Instance.listGameServer;
            foreach (var item in infos.Keys)
            {
            }

            // A kindID missing from listGameServer throws on this indexer; the catch logs it and
            // the method returns an empty list, as it does for any other exception.
            List<tagGameServer> serinfos = infos[kindID];
            List<tagGameServer> list = new List<tagGameServer>();
            foreach (tagGameServer item in serinfos)
            {
                // Gold needs cbRoomLev 0, Tailor 1 and Free 2, each with wServerType 2, while
                // Match, MatchT and PrivateRoom test only wServerType 4, 16 and 64.
                switch (type)
                {
                    case GameServerType.Gold:
                        if (item.cbRoomLev == 0 && item.wServerType == 2)
                        {
                            list.Add(item);
                        }
                        break;

                    case GameServerType.Match:
                        if (item.wServerType == 4)
                        {
                            list.Add(item);
                        }
                        break;
                    case GameServerType.MatchT:
                        if (item.wServerType == 16)
                        {
                            list.Add(item);
                        }
                        break;
                    case GameServerType.Tailor:
                        if (item.cbRoomLev == 1 && item.wServerType == 2)
                        {
                            list.Add(item);
                        }
                        break;
                    case GameServerType.Free:
                        if (item.cbRoomLev == 2 && item.wServerType == 2)
                        {
                            list.Add(item);
                        }
                        break;
                    case GameServerType.PrivateRoom:
                        if (item.wServerType == 64)
                        {
                            list.Add(item);
                        }
                        break;
                }
            }
            return list;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        return new List<tagGameServer>();
    }

    public bool CheckEnterCoin(Int64 limitcoin)
    {
        // Returns true for every limit, so the coin check in RoomItemManager never stops a join.
        return true;
    }


    public byte[] LoginGameServerData(int KindID)
    {

        //发送对象
        CMD_GR_LogonByUserID info = new CMD_GR_LogonByUserID();
        // The process version is the dwMaxVersion of listGameKind[KindID], the device type is
        // always Android, and the password goes out as MD5Tool.Encrypt of the stored password.
        info.dwLabbyVersion = System.Convert.ToUInt32(Global.Version);
        info.dwProcessVersion = DataManager.Instance.listGameKind[KindID].dwMaxVersion;
        info.dwDeviceType = ((Byte)DeviceType.Android);
        info.szComputerID = Device.GetDeviceUniqueIdentifier();

        info.dwUserID = DataManager.Instance.UserData.userID;
        info.szPassWord = MD5Tool.Encrypt(DataManager.Instance.UserData.password).ToString();

        Log.Debug("DataManager.Instance.UserData.userID:" + DataManager.Instance.UserData.userID);

        //发送网络封包
        return info.ToArray();

    }


    public bool IsOnSameTable(string userid)
    {
        Debug.Log("发送语音的玩家id" + userid);
        GamePlayer player_self = GetPlayer(DataManager.Instance.UserData.userID);
        // userid must be a decimal integer string, since Convert.ToInt32 throws otherwise. The
        // method returns false when either player is missing from m_RoomPlayers, and otherwise
        // compares their stored table IDs.
        GamePlayer player_other = GetPlayer((uint)Convert.ToInt32(userid));
        if (player_self == null || player_other == null)
        {
            return false;
        }
        if (player_self.wTableID == player_other.wTableID)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
