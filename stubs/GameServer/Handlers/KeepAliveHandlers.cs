// Stand-in for the game's servers, written for this build: the 0/1 keep-alive (MDM_KN_COMMAND / SUB_KN_DETECT_SOCKET).
namespace GameServer
{
    /// <summary>
    /// The login and room listeners (every kind's) send 0/1 to each connection every few seconds; the client echoes it back.
    /// The echo is taken and not answered (no ping-pong).
    /// </summary>
    public static class KeepAliveHandlers
    {
        public static void Register(Server server)
        {
            server.Login.On(PacketListener.MDM_KN_COMMAND, PacketListener.SUB_KN_DETECT_SOCKET, OnKeepAliveEcho);
            server.OnRoom(PacketListener.MDM_KN_COMMAND, PacketListener.SUB_KN_DETECT_SOCKET, OnKeepAliveEcho);
        }

        static void OnKeepAliveEcho(Connection connection, Packet packet)
        {
        }
    }
}
