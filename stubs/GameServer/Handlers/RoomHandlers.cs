// Stand-in for the game's servers, written for this build: the room (game) server's logon, sit, heartbeat and room messages (MDM_GR_*).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace GameServer
{
    /// <summary>
    /// What GameGroupView, RoomManager and GameSceneManager ask a kind's room server (each kind on its own port, <see cref="RoomServer"/>):
    /// 201/102 CMD_GR_LogonByUserID → 201/110, 202/110 (the user, and the others at their table), 204/140, 201/112, or 201/111;
    /// 202/105 CMD_GR_TableHostSitReq (create a room) and 202/101 CMD_GR_UserSitReq (sit by room number) → 202/110 + 202/111, or 202/113;
    /// 201/200 heartbeat → 201/200. A room connection that ends leaves its user seated, OFFLINE to the rest of the table.
    /// </summary>
    public static class RoomHandlers
    {
        public const ushort MDM_GR_LOGON = 201;              // CmdGame.MDM_GR_LOGON
        public const ushort SUB_GR_LOGON_USERID = 102;
        public const ushort SUB_GR_LOGON_SUCCESS = 110;
        public const ushort SUB_GR_LOGON_ERROR = 111;
        public const ushort SUB_GR_LOGON_FINISH = 112;
        public const ushort SUB_GR_DETECT_SOCKET = 200;

        public const ushort MDM_GR_USER = 202;               // CmdGame.MDM_GR_USER
        public const ushort SUB_GR_USER_SIT_REQ = 101;
        public const ushort SUB_GR_USER_HOST_SIT_REQ = 105;  // CmdBaofang.SUB_GR_USER_HOST_SIT_REQ
        public const ushort SUB_GR_USER_COME = 110;
        public const ushort SUB_GR_USER_STATUS = 111;
        public const ushort SUB_GR_SIT_FAILED = 113;

        public const ushort MDM_GR_STATUS = 204;             // CmdGame.MDM_GR_STATUS
        public const ushort SUB_GR_TABLE_INFO = 140;

        /// <summary>No table / no chair (Macro.INVALID_TABLE, INVALID_CHAIR).</summary>
        public const ushort InvalidTable = 0xFFFF, InvalidChair = 0xFFFF;

        // lErrorCode of CMD_GR_LogonError (the client only shows the text).
        public const int ErrorNoSuchUser = 1, ErrorWrongPassword = 3;

        // tagDataDescribe ids the client's DTP_USER enum uses (CmdPlatform.DTP_*).
        const ushort DTP_USER_ACCOUNTS = 3;      // DTP_USER.DTP_USER_ACCOUNTS → GamePlayer.szName
        const ushort DTP_USER_FACE_INFO = 13;    // DTP_USER.DTP_USER_FACE_INFO → GamePlayer.szFaceUrl
        const ushort DTP_USER_CHANNEL_ID = 1004; // DTP_USER.DTP_USER_CHANNEL_ID (sent by the client at logon)

        public const int UserInfoHeadSize = 177;     // tagUserInfoHead.Size
        public const int LogonErrorSize = 136;       // CMD_GR_LogonError.Size
        public const int UserStatusSize = 9;         // CMD_GR_UserStatus.Size
        public const int SitFailedSize = 256;        // CMD_GR_SitFailed.Size
        public const int TableStatusSize = 18;       // tagTableStatus.Size
        const int PASS_LEN = 33, LEN_MACHINE_ID = 33, ERROR_TEXT = 128;

        /// <summary>Connection.Items key of the <see cref="Account"/> logged in on a room connection.</summary>
        public const string UserItem = "room-user";

        public const string ClosedRoomText = "房间已解散";

        public static void Register(Server server)
        {
            server.OnRoom(MDM_GR_LOGON, SUB_GR_LOGON_USERID, OnLogonByUserId);
            server.OnRoom(MDM_GR_LOGON, SUB_GR_DETECT_SOCKET, OnHeartbeat);
            server.OnRoom(MDM_GR_USER, SUB_GR_USER_HOST_SIT_REQ, OnHostSit);
            server.OnRoom(MDM_GR_USER, SUB_GR_USER_SIT_REQ, OnSitByNumber);
            foreach (RoomServer roomServer in server.RoomServers)
                roomServer.Listener.Disconnected += OnDisconnected;
        }

        /// <summary>The account logged in on a room connection, or null.</summary>
        public static Account UserOf(Connection connection) =>
            connection.Items.TryGetValue(UserItem, out object user) ? user as Account : null;

        // ---- 201/102 → 201/110, 202/110..., 204/140, 201/112 | 201/111 ----

        /// <summary>
        /// CMD_GR_LogonByUserID (87 bytes: dwLabbyVersion, dwProcessVersion, dwUserID, szPassWord[33] (MD5 of the password),
        /// dwDeviceType, szComputerID[33], then tagDataDescribe records: DTP_USER_CHANNEL_ID + 1 byte).
        /// </summary>
        static void OnLogonByUserId(Connection connection, Packet packet)
        {
            Server server = connection.Server;
            RoomServer roomServer = server.RoomServerOf(connection);
            PacketReader r = packet.Reader();
            uint lobbyVersion = r.ReadDWord();
            uint processVersion = r.ReadDWord();
            uint userId = r.ReadDWord();
            string password = r.ReadString(PASS_LEN);
            uint deviceType = r.ReadDWord();
            string machineId = r.ReadString(LEN_MACHINE_ID);
            var records = ReadDataRecords(r);
            byte channel = records.TryGetValue(DTP_USER_CHANNEL_ID, out byte[] c) && c.Length >= 1 ? c[0] : (byte)0;
            string who = $"{connection} room logon of user {userId} on {roomServer} (version {lobbyVersion}, process 0x{processVersion:X8}, device {deviceType}, channel {channel}, id '{machineId}')";

            Account account = server.Accounts.ById(userId);
            if (account == null)
            {
                server.Log($"{who}: no such user");
                connection.Send(MDM_GR_LOGON, SUB_GR_LOGON_ERROR, LogonError(ErrorNoSuchUser, "用户不存在，请重新登录。", roomServer));
                return;
            }
            if (!string.Equals(password?.Trim(), account.PasswordMd5, StringComparison.OrdinalIgnoreCase))
            {
                server.Log($"{who}: wrong password");
                connection.Send(MDM_GR_LOGON, SUB_GR_LOGON_ERROR, LogonError(ErrorWrongPassword, "密码错误，请重新登录。", roomServer));
                return;
            }

            // One connection per user and server: an older one (a reconnect before the old socket was seen to end) goes.
            foreach (Connection other in roomServer.Listener.Connections)
            {
                if (other == connection || UserOf(other) != account) continue;
                other.Items.Remove(UserItem);
                (_, Seat oldSeat) = roomServer.SeatOf(account.UserId);
                if (oldSeat != null && oldSeat.Connection == other) oldSeat.Connection = null;
                other.Close($"replaced by a new logon of {account} on {connection}");
            }

            connection.Items[UserItem] = account;
            (Room room, Seat seat) = roomServer.SeatOf(account.UserId);
            if (seat != null)
                seat.Connection = connection;
            else if (account.RoomNumber != 0 && GameCatalog.ByRoom(account.RoomNumber) == roomServer.Kind)
                account.RoomNumber = 0;   // no open room of this server holds the user any more
            server.Log($"{who}: logged in as {account}, " +
                       (seat != null ? $"back in room {room.Number} chair {seat.Chair} as {UserStatusCode.Name(seat.Status)}" : "not seated here"));

            connection.Send(MDM_GR_LOGON, SUB_GR_LOGON_SUCCESS, new PacketWriter().WriteDWord(account.UserId));
            connection.Send(MDM_GR_USER, SUB_GR_USER_COME, seat != null ? UserCome(seat, room) : UserCome(account, connection));
            if (room != null)
                foreach (Seat other in room.Taken.Where(s => s != seat))
                    connection.Send(MDM_GR_USER, SUB_GR_USER_COME, UserCome(other, room));
            connection.Send(MDM_GR_STATUS, SUB_GR_TABLE_INFO, TableInfo(roomServer));
            connection.Send(MDM_GR_LOGON, SUB_GR_LOGON_FINISH);

            if (seat != null)
                room.Send(MDM_GR_USER, SUB_GR_USER_STATUS, UserStatus(seat, room), except: connection);
        }

        /// <summary>tagDataDescribe{wDataSize, wDataDescribe} + data, to the end of the payload.</summary>
        static Dictionary<ushort, byte[]> ReadDataRecords(PacketReader r)
        {
            var records = new Dictionary<ushort, byte[]>();
            while (r.Remaining >= 4)
            {
                ushort size = r.ReadWord();
                ushort id = r.ReadWord();
                if (size > r.Remaining) break;
                records[id] = r.ReadBytes(size);
            }
            return records;
        }

        // ---- 201/200 → 201/200 ----

        /// <summary>GameSceneManager.CheckNet's heartbeat (every 5 s in the Game scene): answered with 201/200, no body.</summary>
        static void OnHeartbeat(Connection connection, Packet packet) =>
            connection.Send(MDM_GR_LOGON, SUB_GR_DETECT_SOCKET);

        // ---- 202/105 → 202/110 + 202/111 | 202/113 ----

        /// <summary>
        /// CMD_GR_TableHostSitReq: wTableID, wChairID (65535), cbPassLen, cbRoundNumber, cbPiao, int cbArrayLen,
        /// uint[cbArrayLen] {score kind, gan-ta, zhu-jin jian-ban}. Makes a room of this server's kind, the sender at chair 0.
        /// </summary>
        static void OnHostSit(Connection connection, Packet packet)
        {
            Server server = connection.Server;
            RoomServer roomServer = server.RoomServerOf(connection);
            PacketReader r = packet.Reader();
            ushort tableId = r.ReadWord();
            ushort chairId = r.ReadWord();
            byte passLen = r.ReadByte();
            byte rounds = r.ReadByte();
            byte piao = r.ReadByte();
            int arrayLength = r.ReadInt();
            var info = new List<uint>();
            for (int i = 0; i < arrayLength && r.Remaining >= 4; i++)
                info.Add(r.ReadDWord());
            string who = $"{connection} host sit on {roomServer} (table {tableId}, chair {chairId}, pass {passLen}, rounds {rounds}, piao {piao}, info [{string.Join(",", info)}] of {arrayLength})";

            Account account = UserOf(connection);
            if (account == null)
            {
                SitFailed(connection, "请先登录房间服务器。", $"{who}: not logged in");
                return;
            }
            if (SeatedElsewhere(server, account, null) is Room seatedIn)
            {
                SitFailed(connection, $"您已在房间 {seatedIn.Number} 中，不能再创建房间。", $"{who}: {account} already sits in room {seatedIn.Number}");
                return;
            }
            if (info.Count < 3)
            {
                SitFailed(connection, "房间规则不完整，请重新创建。", $"{who}: {info.Count} rule values, 3 needed");
                return;
            }
            var rules = new RoomRules { Rounds = rounds, Piao = piao, ScoreKind = info[0], GanTa = info[1], JianBan = info[2] };
            if (rules.Problem() is string problem)
            {
                SitFailed(connection, problem + "，请重新创建。", $"{who}: {problem}");
                return;
            }
            Room room = roomServer.Create(rules, account.UserId);
            if (room == null)
            {
                SitFailed(connection, "没有空闲的房间，请稍后再试。", $"{who}: all {RoomServer.TableCount} tables hold open rooms");
                return;
            }
            Seat seat = room.Seats[0];
            room.Sit(seat, account, connection);
            server.Log($"{who}: {account} made {room}");

            room.Send(MDM_GR_USER, SUB_GR_USER_COME, UserCome(seat, room));
            room.Send(MDM_GR_USER, SUB_GR_USER_STATUS, UserStatus(seat, room));
        }

        // ---- 202/101 → 202/110 ... + 202/111 | 202/113 ----

        /// <summary>CMD_GR_UserSitReq cut to 9 bytes: wTableID (the TT digits), wChairID (65535), dwShareServerID (the room number), cbPassLen.</summary>
        static void OnSitByNumber(Connection connection, Packet packet)
        {
            Server server = connection.Server;
            RoomServer roomServer = server.RoomServerOf(connection);
            PacketReader r = packet.Reader();
            ushort tableId = r.ReadWord();
            ushort chairId = r.ReadWord();
            uint number = r.ReadDWord();
            byte passLen = r.ReadByte();
            string who = $"{connection} sit in room {number} on {roomServer} (table {tableId}, chair {chairId}, pass {passLen})";

            Account account = UserOf(connection);
            if (account == null)
            {
                SitFailed(connection, "请先登录房间服务器。", $"{who}: not logged in");
                return;
            }
            Room room = roomServer.Find(number);
            if (room == null || room.TableId != tableId)
            {
                SitFailed(connection, "房间不存在", $"{who}: " + (room == null ? "no such room on this server" : $"the room is at table {room.TableId}"));
                return;
            }
            if (SeatedElsewhere(server, account, room) is Room seatedIn)
            {
                SitFailed(connection, $"您已在房间 {seatedIn.Number} 中，请先回到该房间。", $"{who}: {account} already sits in room {seatedIn.Number}");
                return;
            }
            if (room.Closed)
            {
                SitFailed(connection, ClosedRoomText, $"{who}: the room is closed");
                return;
            }

            Seat seat = room.SeatOf(account.UserId);
            bool back = seat != null;
            if (back)
            {
                seat.Connection = connection;   // already seated here: the seat is theirs again
            }
            else
            {
                seat = room.FirstFreeSeat();
                if (seat == null)
                {
                    SitFailed(connection, "房间已满", $"{who}: all {Room.ChairCount} chairs taken");
                    return;
                }
                room.Sit(seat, account, connection);
            }
            server.Log($"{who}: {account} {(back ? "back at" : "sits at")} chair {seat.Chair}; {room}");

            room.Send(MDM_GR_USER, SUB_GR_USER_COME, UserCome(seat, room));
            foreach (Seat other in room.Taken.Where(s => s != seat))
                connection.Send(MDM_GR_USER, SUB_GR_USER_COME, UserCome(other, room));
            room.Send(MDM_GR_USER, SUB_GR_USER_STATUS, UserStatus(seat, room));
        }

        /// <summary>
        /// The open room (of any server) the account sits in, other than <paramref name="except"/>, or null.
        /// A stale Account.RoomNumber (no open room holds the user) is cleared on the way.
        /// </summary>
        static Room SeatedElsewhere(Server server, Account account, Room except)
        {
            foreach (RoomServer roomServer in server.RoomServers)
            {
                (Room room, Seat _) = roomServer.SeatOf(account.UserId);
                if (room != null && room != except) return room;
            }
            if (account.RoomNumber != 0 && (except == null || account.RoomNumber != except.Number))
                account.RoomNumber = 0;
            return null;
        }

        static void SitFailed(Connection connection, string text, string log)
        {
            connection.Server.Log(log);
            connection.Send(MDM_GR_USER, SUB_GR_SIT_FAILED, SitFailed(text));
        }

        // ---- a room connection ends ----

        /// <summary>The user stays seated (Account.RoomNumber kept, so the lobby's offline check sends them back); the table sees OFFLINE.</summary>
        static void OnDisconnected(Connection connection)
        {
            Account account = UserOf(connection);
            RoomServer roomServer = connection.Server.RoomServerOf(connection);
            if (account == null || roomServer == null) return;
            (Room room, Seat seat) = roomServer.SeatOf(account.UserId);
            if (seat == null || seat.Connection != connection) return;
            seat.Connection = null;
            connection.Server.Log($"{account} is offline in room {room.Number} (chair {seat.Chair}, was {UserStatusCode.Name(seat.Status)})");
            room.Send(MDM_GR_USER, SUB_GR_USER_STATUS, UserStatus(seat, room));
        }

        // ---- room messages and closing ----

        public static int SendRoomMessage(Server server, int roomNumber, ushort type, string text)
        {
            lock (server.StateLock)
            {
                Room room = server.FindRoom(roomNumber);
                if (room == null || room.Closed)
                {
                    server.Log($"room message to {roomNumber}: no such open room");
                    return -1;
                }
                int count = room.Send(SystemMessages.MDM_GR_SYSTEM, SystemMessages.SUB_GR_MESSAGE, SystemMessages.Message(text, type));
                server.Log($"room message (type 0x{type:X4}) to {count} users of room {roomNumber}: {text}");
                return count;
            }
        }

        public static bool CloseRoom(Server server, int roomNumber, string text)
        {
            lock (server.StateLock)
            {
                Room room = server.FindRoom(roomNumber);
                if (room == null || room.Closed)
                {
                    server.Log($"close room {roomNumber}: no such open room");
                    return false;
                }
                text = string.IsNullOrWhiteSpace(text) ? ClosedRoomText : text;
                int count = room.Send(SystemMessages.MDM_GR_SYSTEM, SystemMessages.SUB_GR_MESSAGE,
                                      SystemMessages.Message(text, SystemMessages.SMT_CLOSE_ROOM | SystemMessages.SMT_EJECT));
                string seats = room.SeatsText();
                room.Close();
                server.Log($"closed room {roomNumber} ({seats}); {count} online users told: {text}");
                return true;
            }
        }

        /// <summary>"rooms": one line per room of every server.</summary>
        public static List<string> Describe(Server server)
        {
            lock (server.StateLock)
            {
                var lines = new List<string>();
                foreach (RoomServer roomServer in server.RoomServers)
                {
                    List<Room> rooms = roomServer.Rooms.ToList();
                    lines.Add($"{roomServer}: {rooms.Count(r => !r.Closed)} open rooms");
                    lines.AddRange(rooms.Select(r => "  " + r));
                }
                return lines;
            }
        }

        // ---- packets ----

        /// <summary>CMD_GR_LogonError, 136 bytes: int lErrorCode, szErrorDescribe[128] (GBK), wKindID, wServerID.</summary>
        public static byte[] LogonError(int code, string text, RoomServer roomServer)
        {
            var w = new PacketWriter()
                .WriteInt(code)
                .WriteString(Gbk.Fit(text, ERROR_TEXT - 1), ERROR_TEXT)
                .WriteWord(roomServer.Kind.KindId)
                .WriteWord(roomServer.Kind.ServerId);
            return Checked(w, LogonErrorSize, "CMD_GR_LogonError");
        }

        /// <summary>CMD_GR_SitFailed, 256 bytes: szFailedDescribe (GBK, zero-terminated).</summary>
        public static byte[] SitFailed(string text) =>
            Checked(new PacketWriter().WriteString(Gbk.Fit(text, SitFailedSize - 1), SitFailedSize), SitFailedSize, "CMD_GR_SitFailed");

        /// <summary>CMD_GR_UserStatus, 9 bytes: dwUserID, wTableID, wChairID, cbUserStatus.</summary>
        public static byte[] UserStatus(uint userId, ushort tableId, ushort chairId, byte status) =>
            Checked(new PacketWriter().WriteDWord(userId).WriteWord(tableId).WriteWord(chairId).WriteByte(status),
                    UserStatusSize, "CMD_GR_UserStatus");

        /// <summary>The status of a taken seat as the table sees it (OFFLINE while the user's connection is gone).</summary>
        public static byte[] UserStatus(Seat seat, Room room) =>
            UserStatus(seat.Account.UserId, room.TableId, (ushort)seat.Chair, seat.WireStatus);

        /// <summary>202/110 for a seated user: their table, chair, status (as the table sees it) and room score.</summary>
        public static byte[] UserCome(Seat seat, Room room) =>
            UserCome(seat.Account, room.TableId, (ushort)seat.Chair, seat.WireStatus, seat.Score, seat.Connection);

        /// <summary>202/110 for a user sitting nowhere on this server: no table, no chair, FREE.</summary>
        public static byte[] UserCome(Account account, Connection connection) =>
            UserCome(account, InvalidTable, InvalidChair, UserStatusCode.Free, account.GameScore, connection);

        /// <summary>
        /// tagUserInfoHead (177 bytes, CMD_GPDefine.cs Init order) + tagDataDescribe records DTP_USER_ACCOUNTS (the nickname,
        /// GBK, zero-terminated) and, when the account has one, DTP_USER_FACE_INFO (the face URL).
        /// </summary>
        public static byte[] UserCome(Account a, ushort tableId, ushort chairId, byte status, long score, Connection connection)
        {
            uint ip = IpOf(connection);
            var w = new PacketWriter()
                .WriteWord(a.FaceId)                  // wFaceID
                .WriteDWord(a.UserId)                 // dwUserID
                .WriteDWord(a.GameId)                 // dwGameID
                .WriteDWord(0)                        // dwGroupID
                .WriteDWord((uint)a.UserRight)        // dwUserRight
                .WriteInt(0)                          // lLoveliness
                .WriteDWord(0)                        // dwMasterRight
                .WriteByte(a.Gender)                  // cbGender
                .WriteByte(0)                         // cbMemberOrder
                .WriteByte(0)                         // cbMasterOrder
                .WriteWord(tableId)                   // wTableID
                .WriteWord(chairId)                   // wChairID
                .WriteByte(status)                    // cbUserStatus
                // tagUserScore (52)
                .WriteInt64(score)                    // lScore: the room score when seated
                .WriteInt64(a.GamePoint)              // lGameGold
                .WriteInt64(a.InsureScore)            // lInsureScore
                .WriteInt((int)a.WinCount)            // lWinCount
                .WriteInt((int)a.LostCount)           // lLostCount
                .WriteInt((int)a.DrawCount)           // lDrawCount
                .WriteInt((int)a.FleeCount)           // lFleeCount
                .WriteInt((int)a.Experience)          // lExperience
                .WriteInt(a.Medal)                    // lUserMedal
                .WriteInt(0)                          // lGrade
                .WriteDWord(0)                        // dwCustomFaceVer
                .WriteDWord(ip);                      // dwUserIP
            for (int i = 0; i < 15; i++)
                w.WriteDWord(0);                      // dwPropResidualTime[15]
            w.WriteByte(0)                            // cbProLocker
             .WriteInt(0)                             // nPlayTimeCount
             .WriteInt(0)                             // cUserClassLevel
             .WriteByte(0)                            // cGetDaliyAwardFlag
             .WriteDWord(ip)                          // dwUserOuterIP
             .WriteByte(0)                            // cGoldFlag
             .WriteInt(0)                             // iDaliyLoseCount
             .WriteInt(0);                            // iDaliyWinCount
            if (w.Length != UserInfoHeadSize)
                throw new InvalidOperationException($"tagUserInfoHead is {w.Length} bytes, expected {UserInfoHeadSize}");
            WriteText(w, DTP_USER_ACCOUNTS, a.Nickname);
            if (!string.IsNullOrEmpty(a.FaceUrl))
                WriteText(w, DTP_USER_FACE_INFO, a.FaceUrl);
            return w.ToArray();
        }

        /// <summary>
        /// CMD_GR_TableInfo: wTableCount and a tagTableStatus (bTableLock, bPlayStatus, szTableNote[16]) per table; the client
        /// pads the rest of its 512 to CMD_GR_TableInfo.Size. A table holding an open room is locked (it takes the room number),
        /// playing while a hand is on; its note is the room number.
        /// </summary>
        public static byte[] TableInfo(RoomServer roomServer)
        {
            var w = new PacketWriter().WriteWord(RoomServer.TableCount);
            for (int t = 0; t < RoomServer.TableCount; t++)
            {
                Room room = roomServer.RoomAtTable(t);
                bool open = room != null && !room.Closed;
                w.WriteBool(open)
                 .WriteBool(open && room.IsPlaying)
                 .WriteString(open ? room.Number.ToString() : "", 16);
            }
            return Checked(w, 2 + TableStatusSize * RoomServer.TableCount, "CMD_GR_TableInfo");
        }

        /// <summary>The IPv4 address of a connection's peer as dwUserIP (first octet in the lowest byte), 0 when unknown.</summary>
        static uint IpOf(Connection connection)
        {
            if (connection == null || !IPEndPoint.TryParse(connection.Remote, out IPEndPoint end)) return 0;
            IPAddress address = end.Address.IsIPv4MappedToIPv6 ? end.Address.MapToIPv4() : end.Address;
            byte[] b = address.GetAddressBytes();
            return b.Length == 4 ? GameCatalog.IpToDword(b[0], b[1], b[2], b[3]) : 0;
        }

        /// <summary>A GBK string record with its terminating zero.</summary>
        static void WriteText(PacketWriter w, ushort id, string text)
        {
            byte[] bytes = Gbk.GetBytes(text);
            w.WriteWord((ushort)(bytes.Length + 1)).WriteWord(id).WriteBytes(bytes).WriteByte(0);
        }

        static byte[] Checked(PacketWriter w, int size, string what)
        {
            if (w.Length != size)
                throw new InvalidOperationException($"{what} is {w.Length} bytes, expected {size}");
            return w.ToArray();
        }
    }
}
