// Stand-in for the game's servers, written for this build: the private-room server of one game kind (its port, tables and rooms).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// The room (game) server of one kind (三精 301, 五精 333, 双别杠 303), on a port of its own: the host-sit request
    /// (CMD_GR_TableHostSitReq) carries no kind, so the port the client connected to says which kind a new room is.
    /// The server list announces this port as the kind's wServerPort. It has <see cref="TableCount"/> tables,
    /// each holding at most one room at a time. Use under <see cref="Server.StateLock"/>.
    /// </summary>
    public sealed class RoomServer
    {
        /// <summary>Tables per server: the room number has two table digits.</summary>
        public const int TableCount = 100;

        readonly Dictionary<int, Room> m_byTable = new Dictionary<int, Room>();
        readonly Random m_random = new Random();

        public Server Server { get; }
        public GameKindInfo Kind { get; }
        public PacketListener Listener { get; }
        public int Port => Listener.Port;

        public RoomServer(Server server, GameKindInfo kind, int port)
        {
            Server = server;
            Kind = kind;
            Listener = new PacketListener(server, "room " + kind.KindId, port, server.Options.KeepAliveInterval, freePortWhenBusy: true);
        }

        /// <summary>The rooms of this server (open, and closed ones whose table was not reused yet), by table.</summary>
        public IEnumerable<Room> Rooms => m_byTable.OrderBy(p => p.Key).Select(p => p.Value);

        public Room RoomAtTable(int tableId) => m_byTable.TryGetValue(tableId, out Room room) ? room : null;

        /// <summary>The room of that number on this server (open or closed), or null.</summary>
        public Room Find(uint number) =>
            Kind.OwnsRoom(number) && RoomAtTable(Room.TableOf(number)) is Room room && room.Number == number ? room : null;

        /// <summary>
        /// Makes a room at a table with no open room (a random never-used table, else the one whose room was made longest ago),
        /// numbered SS TT GG with GG a random two-digit number whose remainder by 4 is the kind's game id.
        /// Returns null when every table holds an open room.
        /// </summary>
        public Room Create(RoomRules rules, uint ownerId)
        {
            int[] unused = Enumerable.Range(0, TableCount).Where(t => !m_byTable.ContainsKey(t)).ToArray();
            int table = unused.Length > 0 ? unused[m_random.Next(unused.Length)] : -1;
            if (table < 0)
            {
                Room oldest = m_byTable.Values.Where(r => r.Closed).OrderBy(r => r.Created).FirstOrDefault();
                if (oldest == null) return null;
                table = oldest.TableId;
            }
            int gameDigits = Kind.GameId + 4 * m_random.Next(0, (99 - Kind.GameId) / 4 + 1);
            var room = new Room(Room.MakeNumber(Kind, table, gameDigits), Kind, (ushort)table, rules, ownerId);
            m_byTable[table] = room;
            return room;
        }

        /// <summary>The open room and seat where user <paramref name="userId"/> sits on this server, or (null, null).</summary>
        public (Room room, Seat seat) SeatOf(uint userId)
        {
            foreach (Room room in m_byTable.Values)
            {
                if (room.Closed) continue;
                Seat seat = room.SeatOf(userId);
                if (seat != null) return (room, seat);
            }
            return (null, null);
        }

        /// <summary>The room and seat a connection's user sits in, or (null, null).</summary>
        public (Room room, Seat seat) SeatOf(Connection connection) =>
            RoomHandlers.UserOf(connection) is Account account ? SeatOf(account.UserId) : (null, null);

        public override string ToString() => $"{Kind.Name} room server {Kind.ServerId} (kind {Kind.KindId}, port {Port})";
    }
}
