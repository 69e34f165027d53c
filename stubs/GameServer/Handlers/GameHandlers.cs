// Stand-in for the game's servers, written for this build. It is NOT the Huapai rules engine: a simplified dealer and
// referee (Game/TableGame.cs). This file: the table's requests on the room server — the game frame (401), the game
// (400) and leaving a room (202/104) — read as the client's Game.cs, GameTableView, GameInfoPanelManager and SendGameChat send them.
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// 401/1 CMD_GF_Info → 401/100 option + 401/101 scene; 401/2 ready; 401/200 and 400/200 chat → 401/200 to the table;
    /// 400/1 out card, 400/2 cang, 400/3 operate (TableGame); 400/6 out-card timeout (logged); 400/10 → 400/160 cang info;
    /// 400/52 → 400/207 round data; 400/53 → 400/201 share id; 400/54 position → 400/202; 400/51 the owner dismisses;
    /// 202/104 a non-owner leaves before round 1.
    /// </summary>
    public static class GameHandlers
    {
        const ushort F = GamePackets.MDM_GF_FRAME, G = GamePackets.MDM_GF_GAME;
        public const ushort SUB_GR_USER_LEFT_GAME_REQ = 104;   // CmdGame.SUB_GR_USER_LEFT_GAME_REQ (SubCmd.MDM_GR_USER_LEFT_ROOM)

        public static void Register(Server server)
        {
            server.OnRoom(F, GamePackets.SUB_GF_INFO, OnGameInfo);
            server.OnRoom(F, GamePackets.SUB_GF_USER_READY, OnReady);
            server.OnRoom(F, GamePackets.SUB_GF_USER_CHAT, OnChat);
            server.OnRoom(G, GamePackets.SUB_C_USER_CHAT, OnChat);
            server.OnRoom(G, GamePackets.SUB_C_OUT_CARD, OnOutCard);
            server.OnRoom(G, GamePackets.SUB_C_CANG_CARD, OnCangCard);
            server.OnRoom(G, GamePackets.SUB_C_OPERATE_CARD, OnOperateCard);
            server.OnRoom(G, GamePackets.SUB_C_OUT_TIMEOUT, OnOutTimeout);
            server.OnRoom(G, GamePackets.SUB_C_CANG_INFO, OnCangInfo);
            server.OnRoom(G, GamePackets.SUB_C_DISMISSION_GAME, OnDismiss);
            server.OnRoom(G, GamePackets.SUB_C_GET_ROUND_INFORMATION, OnRoundInfo);
            server.OnRoom(G, GamePackets.SUB_C_GET_SHARE_SERVERID, OnShareId);
            server.OnRoom(G, GamePackets.SUB_C_SEND_PLAYER_POSITION, OnPosition);
            server.OnRoom(RoomHandlers.MDM_GR_USER, SUB_GR_USER_LEFT_GAME_REQ, OnLeave);
        }

        /// <summary>The open room and seat of the connection's user, or logs why there is none.</summary>
        static bool Seated(Connection connection, string what, out Room room, out Seat seat)
        {
            RoomServer roomServer = connection.Server.RoomServerOf(connection);
            (room, seat) = roomServer?.SeatOf(connection) ?? (null, null);
            if (seat != null) return true;
            Account user = RoomHandlers.UserOf(connection);
            connection.Server.Log($"{connection} {what}: {(user == null ? "not logged in" : $"{user} sits at no table")}, ignored");
            return false;
        }

        // ---- 401 ----

        /// <summary>CMD_GF_Info (67: bAllowLookon, szComputerID[33], szPass[33]) → CMD_GF_Option + the scene of the hand in progress.</summary>
        static void OnGameInfo(Connection connection, Packet packet)
        {
            PacketReader r = packet.Reader();
            byte lookon = r.ReadByte();
            string machine = r.ReadString(33);
            if (!Seated(connection, "game info", out Room room, out Seat seat)) return;
            (byte status, byte[] scene) = TableGame.Scene(room, seat.Chair);
            connection.Send(F, GamePackets.SUB_GF_OPTION, GamePackets.Option(status));
            connection.Send(F, GamePackets.SUB_GF_SCENE, scene);
            connection.Server.Log($"game: room {room.Number}: {seat.Account.Nickname} at the table (lookon {lookon}, machine '{machine}'): " +
                                  $"status {status}, scene {scene.Length} bytes ({TableGame.Describe(room, seat.Chair)})");
        }

        static void OnReady(Connection connection, Packet packet)
        {
            if (Seated(connection, "ready", out Room room, out Seat seat))
                TableGame.Ready(connection.Server, room, seat);
        }

        /// <summary>CMD_GR_UserChat as SendGameChat sends it (14 + wChatLength bytes, on 400/200) → 401/200 to the whole table.</summary>
        static void OnChat(Connection connection, Packet packet)
        {
            PacketReader r = packet.Reader();
            ushort length = r.ReadWord();
            uint color = r.ReadDWord();
            r.ReadDWord();   // dwSendUserID: the connection's user is the sender
            uint target = r.ReadDWord();
            byte[] text = r.ReadBytes(System.Math.Min((int)length, System.Math.Max(0, r.Remaining)));
            int end = System.Array.IndexOf(text, (byte)0);
            if (end >= 0) text = text.Take(end).ToArray();
            if (!Seated(connection, "chat", out Room room, out Seat seat)) return;
            int count = room.Send(F, GamePackets.SUB_GF_USER_CHAT, GamePackets.Chat(seat.Account.UserId, target, color, text));
            connection.Server.Log($"game: room {room.Number}: chat from {seat.Account.Nickname} to {count} seats: {Gbk.Encoding.GetString(text)}");
        }

        // ---- 400 ----

        static void OnOutCard(Connection connection, Packet packet)
        {
            byte card = packet.Reader().ReadByte();
            if (Seated(connection, "out card", out Room room, out Seat seat))
                TableGame.OnOutCard(connection.Server, room, seat, card);
        }

        /// <summary>CMD_C_CangCard: cbOperateCode, cbOperateCard (SBG: + bFourToFive, cbLaiZiCount, cbLZReplace).</summary>
        static void OnCangCard(Connection connection, Packet packet)
        {
            PacketReader r = packet.Reader();
            byte op = r.ReadByte(), card = r.ReadByte(), fourToFive = r.ReadByte(), laizi = r.ReadByte();
            if (Seated(connection, "cang", out Room room, out Seat seat))
                TableGame.OnCang(connection.Server, room, seat, op, card, room.Kind.KindId == 303 ? laizi : (byte)0);
        }

        /// <summary>CMD_C_OperateCard: cbOperateCode, cbOperateCard (SBG: + bFourToFive, cbLaiZiCount, cbLZReplace).</summary>
        static void OnOperateCard(Connection connection, Packet packet)
        {
            PacketReader r = packet.Reader();
            byte op = r.ReadByte(), card = r.ReadByte(), fourToFive = r.ReadByte(), laizi = r.ReadByte();
            if (Seated(connection, "operate", out Room room, out Seat seat))
                TableGame.OnOperate(connection.Server, room, seat, op, card, room.Kind.KindId == 303 ? laizi : (byte)0);
        }

        /// <summary>Game.SendOutCard sends OUT_TIMEOUT (CMDID 6) after every card: nothing to do.</summary>
        static void OnOutTimeout(Connection connection, Packet packet)
        {
            if (Seated(connection, "out-card timeout", out Room room, out Seat seat))
                connection.Server.Log($"game: room {room.Number}: out-card timeout notice from {seat.Account.Nickname}: ignored");
        }

        static void OnCangInfo(Connection connection, Packet packet)
        {
            if (Seated(connection, "cang info", out Room room, out Seat _))
                connection.Send(G, GamePackets.SUB_S_CANG_INFO, GamePackets.CangInfo(room.Hand != null && room.Hand.IsOn ? room.Hand : null));
        }

        static void OnRoundInfo(Connection connection, Packet packet)
        {
            if (Seated(connection, "round info", out Room room, out Seat _))
                connection.Send(G, GamePackets.SUB_S_ROUND_DATA, GamePackets.RoundData(room));
        }

        static void OnShareId(Connection connection, Packet packet)
        {
            if (Seated(connection, "share id", out Room room, out Seat _))
                connection.Send(G, GamePackets.SUB_S_SHARE_SERVER_ID, GamePackets.ShareServerId(room));
        }

        /// <summary>CMD_C_Position (8: float fx, fy) → kept on the seat; CMD_S_Position with the three seats' positions to the table.</summary>
        static void OnPosition(Connection connection, Packet packet)
        {
            PacketReader r = packet.Reader();
            float x = System.BitConverter.ToSingle(r.ReadBytes(4), 0), y = System.BitConverter.ToSingle(r.ReadBytes(4), 0);
            if (!Seated(connection, "position", out Room room, out Seat seat)) return;
            seat.PositionX = x;
            seat.PositionY = y;
            room.Send(G, GamePackets.SUB_S_PLAYER_POSITION, GamePackets.Position(room));
            connection.Server.Log($"game: room {room.Number}: {seat.Account.Nickname} is at ({x}, {y})");
        }

        /// <summary>SubCmd.MDM_GF_GAME_SUB_C_CREATER_DISMISS_ROOM (CmdBaofang.SUB_C_DISMISSION_GAME 51): the owner closes the room.</summary>
        static void OnDismiss(Connection connection, Packet packet)
        {
            if (!Seated(connection, "dismiss", out Room room, out Seat seat)) return;
            Server server = connection.Server;
            if (seat.Account.UserId != room.OwnerId)
            {
                server.Log($"game: room {room.Number}: {seat.Account.Nickname} asks to dismiss but is not the owner: refused");
                connection.Send(SystemMessages.MDM_GR_SYSTEM, SystemMessages.SUB_GR_MESSAGE, SystemMessages.Message("只有房主可以解散房间", SystemMessages.SMT_EJECT));
                return;
            }
            TableGame.Abort(server, room, "the owner dismissed the room");
            server.Log($"game: room {room.Number}: dismissed by its owner {seat.Account.Nickname} (round {room.CurrentRound}/{room.Rules.Rounds})");
            server.CloseRoom((int)room.Number, RoomHandlers.ClosedRoomText);
        }

        /// <summary>202/104: a non-owner leaves before round 1 — the seat is freed and the table told FREE.</summary>
        static void OnLeave(Connection connection, Packet packet)
        {
            if (!Seated(connection, "leave", out Room room, out Seat seat)) return;
            Server server = connection.Server;
            string who = $"game: room {room.Number}: {seat.Account.Nickname} (chair {seat.Chair}) leaves";
            if (seat.Account.UserId == room.OwnerId)
            {
                server.Log($"{who}: the owner dismisses instead, refused");
                return;
            }
            if (room.CurrentRound > 0 || (room.Hand != null && room.Hand.IsOn))
            {
                server.Log($"{who}: round {room.CurrentRound} was played, refused");
                return;
            }
            room.Send(RoomHandlers.MDM_GR_USER, RoomHandlers.SUB_GR_USER_STATUS,
                      RoomHandlers.UserStatus(seat.Account.UserId, RoomHandlers.InvalidTable, RoomHandlers.InvalidChair, UserStatusCode.Free));
            room.Free(seat);
            server.Log($"{who}: seat freed; {room}");
            TableGame.TryStart(server, room);
        }
    }
}
