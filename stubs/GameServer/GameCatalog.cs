// Stand-in for the game's servers, written for this build: the games and room servers the login server lists (MDM_GP_SERVER_LIST).
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>One game kind and the one private-room server the stand-in runs for it (<see cref="RoomServer"/>).</summary>
    public sealed class GameKindInfo
    {
        /// <summary>wKindID: 301 三精 (3A), 333 五精 (5A), 303 双别杠 (SBG), as GameType and GameGroupView.m_GameKindMap.</summary>
        public ushort KindId { get; }
        /// <summary>The game id of a room number (its last two digits modulo 4): 1 3A, 2 5A, 3 SBG (GameGroupView.m_GameIdTypeMap).</summary>
        public int GameId { get; }
        public string Name { get; }
        public string ProcessName { get; }
        public ushort StationId { get; }
        /// <summary>
        /// The two-digit server number of a room number (its first two digits). GameGroupView.OnJoinGame picks the server
        /// whose wServerID - wKindID * 100 equals it, so <see cref="ServerId"/> = KindId * 100 + ServerNumber.
        /// </summary>
        public int ServerNumber { get; }
        public ushort ServerId => (ushort)(KindId * 100 + ServerNumber);
        public string ServerName => Name + "房卡场";

        public GameKindInfo(ushort kindId, int gameId, string name, string processName, ushort stationId, int serverNumber)
        {
            KindId = kindId;
            GameId = gameId;
            Name = name;
            ProcessName = processName;
            StationId = stationId;
            ServerNumber = serverNumber;
        }

        /// <summary>Whether a six-digit room number "sstt gg" (server, table, game: GameGroupView.OnJoinGame) belongs to this kind's server.</summary>
        public bool OwnsRoom(uint roomNumber) =>
            roomNumber >= 100000 && roomNumber <= 999999 && roomNumber / 10000 == ServerNumber && (roomNumber % 100) % 4 == GameId;
    }

    /// <summary>
    /// What the server list (102/120-125) says: one game type (花牌), the three kinds, one station and one
    /// private-room server (wServerType 64, RoomManager.GetServers(PrivateRoom)) per kind, each on its own port
    /// (Server.RoomServers / RoomPortOf: the host-sit request carries no kind, so the port tells the kind of a new room).
    /// </summary>
    public static class GameCatalog
    {
        public const ushort TypeId = 1;
        public const string TypeName = "花牌";
        /// <summary>tagGameServer.wServerType of a private-room (包房) server (RoomManager.GetServers).</summary>
        public const ushort ServerTypePrivateRoom = 64;
        /// <summary>tagGameKind.dwMaxVersion, which the client sends back as dwProcessVersion when it logs in to a room.</summary>
        public const uint ProcessVersion = 0x00010001;
        /// <summary>tagGameServer.wLimitCount: the most users a room server takes.</summary>
        public const ushort ServerUserLimit = 300;
        /// <summary>tagGameKind.dwSupportDevice: DeviceType PC | Android | iPhone | iPad (1, 2, 4, 8).</summary>
        public const uint SupportedDevices = 1 | 2 | 4 | 8;

        public static readonly IReadOnlyList<GameKindInfo> Kinds = new[]
        {
            new GameKindInfo(301, 1, "三精", "SDR3A.exe", stationId: 1, serverNumber: 11),
            new GameKindInfo(333, 2, "五精", "SDR5A.exe", stationId: 2, serverNumber: 12),
            new GameKindInfo(303, 3, "双别杠", "SDRSBG.exe", stationId: 3, serverNumber: 13),
        };

        /// <summary>The kind whose server a room number belongs to, or null.</summary>
        public static GameKindInfo ByRoom(uint roomNumber) => Kinds.FirstOrDefault(k => k.OwnsRoom(roomNumber));

        /// <summary>127.0.0.1 as dwServerAddr: Utility.Int2IP reads the first octet from the lowest byte.</summary>
        public static uint LoopbackAddr => IpToDword(127, 0, 0, 1);

        public static uint IpToDword(byte a, byte b, byte c, byte d) => (uint)(a | (b << 8) | (c << 16) | (d << 24));
    }
}
