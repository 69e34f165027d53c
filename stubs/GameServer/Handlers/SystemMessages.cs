// Stand-in for the game's servers, written for this build: system messages pushed to clients (MDM_GR_SYSTEM / SUB_GR_MESSAGE).
namespace GameServer
{
    /// <summary>
    /// 206/160 CMD_GR_Message: wMessageType, wMessageLength, szContent (GBK, up to 1024 bytes). CmdGame.MDM_GR_SYSTEM_Handler
    /// calls UIManage.ShowSysMsg for SMT_INFO or SMT_EJECT, closes the socket for SMT_CLOSE_ROOM / SMT_INTERMIT_LINE and
    /// quits for SMT_CLOSE_GAME_CLIENT. Broadcasts use SMT_EJECT | SMT_GLOBAL: shown, nothing closed (the extra alert
    /// SMT_EJECT brings only comes in match rooms, RoomManager.serverType 4).
    /// </summary>
    public static class SystemMessages
    {
        public const ushort MDM_GR_SYSTEM = 206;     // CmdGame.MDM_GR_SYSTEM
        public const ushort SUB_GR_MESSAGE = 160;    // CmdGame.SUB_GR_MESSAGE
        public const ushort SMT_INFO = 1 << 0;
        public const ushort SMT_EJECT = 1 << 1;
        public const ushort SMT_GLOBAL = 1 << 2;
        public const ushort SMT_CLOSE_GAME_CLIENT = 1 << 3;
        public const ushort SMT_CLOSE_ROOM = 1 << 12;
        public const ushort SMT_INTERMIT_LINE = 1 << 14;
        public const ushort BroadcastType = SMT_EJECT | SMT_GLOBAL;
        public const int ContentSize = 1024;

        /// <summary>
        /// The header and the text with its terminating zero (wMessageLength counts it), as the game's servers send it:
        /// the client pads the rest (CmdStruct.PolishingStruct). Text past 1023 GBK bytes is cut.
        /// </summary>
        public static byte[] Message(string text, ushort type = BroadcastType)
        {
            byte[] bytes = Gbk.GetBytes(Gbk.Fit(text, ContentSize - 1));
            return new PacketWriter()
                .WriteWord(type)
                .WriteWord((ushort)(bytes.Length + 1))
                .WriteBytes(bytes)
                .WriteByte(0)
                .ToArray();
        }

        /// <summary>Sends <paramref name="text"/> to every open connection of <paramref name="listener"/>; returns how many.</summary>
        public static int Broadcast(PacketListener listener, string text, ushort type = BroadcastType)
        {
            byte[] payload = Message(text, type);
            int count = 0;
            foreach (Connection connection in listener.Connections)
            {
                if (connection.IsClosed) continue;
                connection.Send(MDM_GR_SYSTEM, SUB_GR_MESSAGE, payload);
                count++;
            }
            listener.Server.Log($"system message to {count} {listener.Name} connections: {text}");
            return count;
        }
    }
}
