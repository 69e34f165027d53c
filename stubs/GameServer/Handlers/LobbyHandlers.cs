// Stand-in for the game's servers, written for this build: the lobby's login-server requests (wealth, server list, offline check, profile).
using System;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// What the Main scene asks the login server (MainManager.Start, InfomationManager):
    /// 110/142 CMD_Diamond_Req → 110/141 CMD_GP_UserScore; 102/1 CMD_GP_ReqList → 102/120, 121, 122, 123, 125, 124;
    /// 104/151 CMD_GP_OfflineUser → 104/152 CMD_GP_OfflineUser_Ack; 104/145 CMD_GP_ModifyIndividual → 104/146.
    /// The client often reconnects right before these (SocketManage.ConnectLoginServer) without logging in again,
    /// so the account comes from the request (user id, and the MD5 password where the request has one), not the connection.
    /// </summary>
    public static class LobbyHandlers
    {
        public const ushort MDM_GP_BANK = 110;                  // CmdPlatform.MDM_GP_BANK (CMD_MAIN.MDM_GP_INSURE)
        public const ushort SUB_GP_USER_SCORE_RETURN = 141;     // CmdPlatform.SUB_GP_USER_SCORE_RETURN
        public const ushort SUB_GP_USER_DIAMOND_REQ = 142;      // CmdPlatform.SUB_GP_USER_DIAMOND_REQ (SUB_GP_USER.SUB_GP_DIAMOND_REQ)

        public const ushort MDM_GP_SERVER_LIST = 102;           // CmdPlatform.MDM_GP_SERVER_LIST (MDM_GP_LIST)
        public const ushort SUB_GP_GET_LIST = 1;                // SUB_GP_LIST.SUB_GP_GET_LIST
        public const ushort SUB_GP_LIST_TYPE = 120;
        public const ushort SUB_GP_LIST_KIND = 121;
        public const ushort SUB_GP_LIST_STATION = 122;
        public const ushort SUB_GP_LIST_SERVER = 123;
        public const ushort SUB_GP_LIST_FINISH = 124;
        public const ushort SUB_GP_LIST_CONFIG = 125;

        public const ushort MDM_GP_USER = 104;                  // CmdPlatform.MDM_GP_USER (CmdBaofang.MDM_GP_USER, MDM_GP_USER_SERVICE)
        public const ushort SUB_GP_MODIFY_INDIVIDUAL = 145;
        public const ushort SUB_GP_MODIFY_INDIVIDUAL_RESULT = 146;
        public const ushort SUB_GP_OFFLINE_USER = 151;          // CmdBaofang.SUB_GP_USER_OGGLINE_INFO_REQ
        public const ushort SUB_GP_OFFLINE_USER_ACK = 152;      // CmdBaofang.SUB_GP_USER_OGGLINE_INFO_ACK

        // Record sizes the client's loops step by (CmdPlatform.OnMainServerList removes Size bytes per record).
        public const int GameTypeSize = 36, GameKindSize = 210, GameStationSize = 40, GameServerSize = 67, ListConfigSize = 542;
        public const int UserScoreSize = 36;
        public const int ModifyResultSize = 1 + 2 * 128 + 4;    // CMD_GP_ModifyIndividualResult.Size (261)

        const int PASS_LEN = 33, NAME_LEN = 32, NAME_FIELD = 32, LEN_LINE = 16;

        public static void Register(Server server)
        {
            server.Login.On(MDM_GP_BANK, SUB_GP_USER_DIAMOND_REQ, OnDiamondRequest);
            server.Login.On(MDM_GP_SERVER_LIST, SUB_GP_GET_LIST, OnListRequest);
            server.Login.On(MDM_GP_USER, SUB_GP_OFFLINE_USER, OnOfflineCheck);
            server.Login.On(MDM_GP_USER, SUB_GP_MODIFY_INDIVIDUAL, OnModifyIndividual);
        }

        static bool PasswordMatches(Account account, string passwordMd5) =>
            account != null && string.Equals(passwordMd5?.Trim(), account.PasswordMd5, StringComparison.OrdinalIgnoreCase);

        // ---- 110/142 → 110/141 ----

        /// <summary>CMD_Diamond_Req (wGameKind, dwUserID, szLoginPsw[33]: the DTP_USER_PASS MD5 of the login) in.</summary>
        static void OnDiamondRequest(Connection connection, Packet packet)
        {
            PacketReader r = packet.Reader();
            ushort kind = r.ReadWord();
            uint userId = r.ReadDWord();
            string password = r.ReadString(PASS_LEN);
            Account account = connection.Server.Accounts.ById(userId);
            if (!PasswordMatches(account, password))
            {
                // CMD_GP_UserScore has no error form: the client keeps what it shows.
                connection.Server.Log($"{connection} wealth query for user {userId} (kind {kind}): {(account == null ? "no such user" : "wrong password")}, not answered");
                return;
            }
            connection.Server.Log($"{connection} wealth of {account}: gold {account.GameScore}, bank {account.InsureScore}, points {account.GamePoint}, diamonds {account.Diamonds}");
            connection.Send(MDM_GP_BANK, SUB_GP_USER_SCORE_RETURN, UserScore(account));
        }

        /// <summary>CMD_GP_UserScore, 36 bytes: lGold, lBankGold (8 each), lGamePoint, lUserMedal, lExperience (4 each), lDiamond (8).</summary>
        public static byte[] UserScore(Account a)
        {
            var w = new PacketWriter()
                .WriteInt64(a.GameScore)              // lGold → UserData.gameScore
                .WriteInt64(a.InsureScore)            // lBankGold → UserData.BankGold
                .WriteInt((int)a.GamePoint)           // lGamePoint → UserData.gameGold
                .WriteInt(a.Medal)                    // lUserMedal → UserData.ticketCount
                .WriteInt((int)a.Experience)          // lExperience → UserData.experience
                .WriteInt64(a.Diamonds);              // lDiamond → UserData.Diamond
            return Checked(w, UserScoreSize, "CMD_GP_UserScore");
        }

        // ---- 102/1 → 102/120..125 ----

        /// <summary>CMD_GP_ReqList (dwUserID, cUserClassLevel, szUserEntryPoint[16], wKindID) in; the whole list out, finish last.</summary>
        static void OnListRequest(Connection connection, Packet packet)
        {
            Server server = connection.Server;
            PacketReader r = packet.Reader();
            uint userId = r.ReadDWord();
            int classLevel = r.ReadInt();
            string entry = r.ReadString(LEN_LINE);
            ushort kind = r.ReadWord();
            server.Log($"{connection} server list for user {userId} (level {classLevel}, entry '{entry}', kind {kind}): " +
                       $"{GameCatalog.Kinds.Count} kinds, room servers on ports {string.Join(", ", server.RoomServers.Select(s => $"{s.Kind.KindId}:{s.Port}"))}");

            // Each sub replaces the client's whole table (it clears before reading), so every table goes in one packet.
            connection.Send(MDM_GP_SERVER_LIST, SUB_GP_LIST_TYPE, GameTypes());
            connection.Send(MDM_GP_SERVER_LIST, SUB_GP_LIST_KIND, GameKinds(server));
            connection.Send(MDM_GP_SERVER_LIST, SUB_GP_LIST_STATION, GameStations());
            connection.Send(MDM_GP_SERVER_LIST, SUB_GP_LIST_SERVER, GameServers(server));
            connection.Send(MDM_GP_SERVER_LIST, SUB_GP_LIST_CONFIG, ListConfig());
            connection.Send(MDM_GP_SERVER_LIST, SUB_GP_LIST_FINISH);
        }

        /// <summary>Users seated in rooms of a kind's server (Account.RoomNumber, set by the room server).</summary>
        static uint OnlineCount(Server server, GameKindInfo kind) =>
            (uint)server.Accounts.All.Count(a => a.RoomNumber != 0 && kind.OwnsRoom(a.RoomNumber));

        /// <summary>tagGameType, 36 bytes: wSortID, wTypeID, szTypeName[32].</summary>
        public static byte[] GameTypes()
        {
            var w = new PacketWriter()
                .WriteWord(1)
                .WriteWord(GameCatalog.TypeId)
                .WriteString(GameCatalog.TypeName, NAME_FIELD);
            return Checked(w, GameTypeSize, "tagGameType");
        }

        /// <summary>
        /// tagGameKind, 210 bytes each: wSortID, wTypeID, wKindID, dwMaxVersion, dwOnLineCount, szKindName[32] (GBK),
        /// szProcessName[32], strAndroidInfo[128], dwSupportDevice.
        /// </summary>
        public static byte[] GameKinds(Server server)
        {
            var w = new PacketWriter();
            ushort sort = 1;
            foreach (GameKindInfo k in GameCatalog.Kinds)
            {
                w.WriteWord(sort++)
                 .WriteWord(GameCatalog.TypeId)
                 .WriteWord(k.KindId)
                 .WriteDWord(GameCatalog.ProcessVersion)
                 .WriteDWord(OnlineCount(server, k))
                 .WriteString(k.Name, NAME_FIELD)
                 .WriteString(k.ProcessName, 32)
                 .WriteString("", 128)
                 .WriteDWord(GameCatalog.SupportedDevices);
            }
            return Checked(w, GameKindSize * GameCatalog.Kinds.Count, "tagGameKind list");
        }

        /// <summary>tagGameStation, 40 bytes each: wSortID, wKindID, wJoinID (0), wStationID, szStationName[32].</summary>
        public static byte[] GameStations()
        {
            var w = new PacketWriter();
            ushort sort = 1;
            foreach (GameKindInfo k in GameCatalog.Kinds)
            {
                w.WriteWord(sort++)
                 .WriteWord(k.KindId)
                 .WriteWord(0)
                 .WriteWord(k.StationId)
                 .WriteString(k.Name + "站点", NAME_FIELD);
            }
            return Checked(w, GameStationSize * GameCatalog.Kinds.Count, "tagGameStation list");
        }

        /// <summary>
        /// tagGameServer, 67 bytes each: wSortID, wKindID, wServerID, wStationID, wServerPort, dwServerAddr,
        /// dwServerAddrHelper, dwOnLineCount, szServerName[32], wServerType (64 private room), wLimitCount,
        /// (wServerPort: the kind's own room server port, Server.RoomPortOf)
        /// cbRoomLev (0: not the free room), IEnterLimitScore (8, 0).
        /// </summary>
        public static byte[] GameServers(Server server)
        {
            var w = new PacketWriter();
            ushort sort = 1;
            foreach (GameKindInfo k in GameCatalog.Kinds)
            {
                w.WriteWord(sort++)
                 .WriteWord(k.KindId)
                 .WriteWord(k.ServerId)
                 .WriteWord(k.StationId)
                 .WriteWord((ushort)server.RoomPortOf(k.KindId))
                 .WriteDWord(GameCatalog.LoopbackAddr)
                 .WriteDWord(GameCatalog.LoopbackAddr)
                 .WriteDWord(OnlineCount(server, k))
                 .WriteString(k.ServerName, NAME_FIELD)
                 .WriteWord(GameCatalog.ServerTypePrivateRoom)
                 .WriteWord(GameCatalog.ServerUserLimit)
                 .WriteByte(0)
                 .WriteInt64(0);
            }
            return Checked(w, GameServerSize * GameCatalog.Kinds.Count, "tagGameServer list");
        }

        /// <summary>
        /// CMD_GP_ListConfig, 542 bytes: bShowOnLineCount, crSelectBk, bActiveFlag, cbActiveKindIDCount, crActiveBk,
        /// crActiveText, bHotFlag, dwHottestPlayerCount, dwHotterPlayerCount, crHottestText, crHotterText, wActiveKindID[255].
        /// The kinds served are the active ones.
        /// </summary>
        public static byte[] ListConfig()
        {
            var w = new PacketWriter()
                .WriteBool(true)
                .WriteDWord(0)
                .WriteBool(true)
                .WriteByte((byte)GameCatalog.Kinds.Count)
                .WriteDWord(0)
                .WriteDWord(0)
                .WriteBool(false)
                .WriteDWord(0)
                .WriteDWord(0)
                .WriteDWord(0)
                .WriteDWord(0);
            for (int i = 0; i < 255; i++)
                w.WriteWord(i < GameCatalog.Kinds.Count ? GameCatalog.Kinds[i].KindId : (ushort)0);
            return Checked(w, ListConfigSize, "CMD_GP_ListConfig");
        }

        // ---- 104/151 → 104/152 ----

        /// <summary>CMD_GP_OfflineUser (dwUserID) in; CMD_GP_OfflineUser_Ack (bool bOffline, uint dwShareServerID = room number) out.</summary>
        static void OnOfflineCheck(Connection connection, Packet packet)
        {
            uint userId = packet.Reader().ReadDWord();
            Account account = connection.Server.Accounts.ById(userId);
            uint room = account?.RoomNumber ?? 0;
            connection.Server.Log($"{connection} offline check for user {userId}: {(room != 0 ? $"seated in room {room}" : "not in a room")}");
            connection.Send(MDM_GP_USER, SUB_GP_OFFLINE_USER_ACK, new PacketWriter().WriteBool(room != 0).WriteDWord(room));
        }

        // ---- 104/145 → 104/146 ----

        /// <summary>
        /// CMD_GP_ModifyIndividual (205 bytes: dwUserID, szPassword[33] (MD5 of the login password), szInsurePass[33],
        /// szEmail[64], nFaceID, cbGender, szProInsurePass[33], cbProLocker, szNickName[32]) in. Sets gender, face id and,
        /// when given, the nickname; answers CMD_GP_ModifyIndividualResult (cbOperateSuccess 1/0, 260-byte GBK text).
        /// </summary>
        static void OnModifyIndividual(Connection connection, Packet packet)
        {
            Server server = connection.Server;
            PacketReader r = packet.Reader();
            uint userId = r.ReadDWord();
            string password = r.ReadString(PASS_LEN);
            r.ReadString(PASS_LEN);                       // szInsurePass
            r.ReadString(64);                             // szEmail
            int faceId = r.ReadInt();
            byte gender = r.ReadByte();
            r.ReadString(PASS_LEN);                       // szProInsurePass
            r.ReadByte();                                 // cbProLocker
            string nickname = r.ReadString(NAME_LEN).Trim();

            Account account = server.Accounts.ById(userId);
            if (account == null)
            {
                SendModifyResult(connection, false, "用户不存在。", $"user {userId} does not exist");
                return;
            }
            if (!PasswordMatches(account, password))
            {
                SendModifyResult(connection, false, "密码错误，修改失败。", $"{account}: wrong password");
                return;
            }
            if (gender > 1)
            {
                SendModifyResult(connection, false, "性别参数错误。", $"{account}: gender {gender}");
                return;
            }

            account.Gender = gender;
            if (faceId >= 0 && faceId <= ushort.MaxValue) account.FaceId = (ushort)faceId;
            if (nickname.Length > 0) account.Nickname = nickname;
            SendModifyResult(connection, true, "修改成功。", $"{account}: gender {gender}, face {account.FaceId}, nickname '{account.Nickname}'");
        }

        static void SendModifyResult(Connection connection, bool ok, string text, string log)
        {
            connection.Server.Log($"{connection} modify individual: {log}");
            var w = new PacketWriter()
                .WriteBool(ok)
                .WriteBytes(Gbk.GetBytes(Gbk.Fit(text, ModifyResultSize - 2)), ModifyResultSize - 1);
            connection.Send(MDM_GP_USER, SUB_GP_MODIFY_INDIVIDUAL_RESULT, Checked(w, ModifyResultSize, "CMD_GP_ModifyIndividualResult"));
        }

        static byte[] Checked(PacketWriter w, int size, string what)
        {
            if (w.Length != size)
                throw new InvalidOperationException($"{what} is {w.Length} bytes, expected {size}");
            return w.ToArray();
        }
    }
}
