// Stand-in for the game's servers, written for this build: the lobby version check (MDM_GP_UPDATE).
using System;

namespace GameServer
{
    public static class UpdateHandlers
    {
        public const ushort MDM_GP_UPDATE = 105;             // CmdPlatform.MDM_GP_UPDATE
        public const ushort SUB_GP_CHECK_UPDATE_REQ = 154;   // CmdPlatform.SUB_GP_CHECK_UPDATE_REQ
        public const ushort SUB_GP_CHECK_UPDATE_ASK = 155;   // CmdPlatform.SUB_GP_CHECK_UPDATE_ASK

        public const string UpdateUrl = "http://downloads.example/357/huapai.apk";
        const int LEN_MACHINE_ID = 33;                       // Define.LEN_MACHINE_ID

        public static void Register(Server server)
        {
            server.Login.On(MDM_GP_UPDATE, SUB_GP_CHECK_UPDATE_REQ, OnCheckUpdate);
        }

        /// <summary>CMD_GP_CheckUpdate (44 bytes) in, CMD_GP_Version (2058 bytes) out.</summary>
        static void OnCheckUpdate(Connection connection, Packet packet)
        {
            Server server = connection.Server;
            PacketReader r = packet.Reader();
            uint clientVersion = r.ReadDWord();
            byte channel = r.ReadByte();
            ushort gameKind = r.ReadWord();
            uint deviceType = r.ReadDWord();
            string machineId = r.ReadString(LEN_MACHINE_ID);

            ServerOptions o = server.Options;
            byte allowConnect = 0;
            if (o.ForceVersion.HasValue && clientVersion < o.ForceVersion.Value) allowConnect = 2;
            else if (o.Version.HasValue && clientVersion < o.Version.Value) allowConnect = 1;

            uint newest = clientVersion;
            if (o.Version.HasValue || o.ForceVersion.HasValue)
                newest = Math.Max(o.Version ?? 0, o.ForceVersion ?? 0);

            string notice = allowConnect == 2 ? $"发现新版本 {newest}，请更新后再进入游戏。"
                          : allowConnect == 1 ? $"发现新版本 {newest}，建议更新。"
                          : "";
            byte[] url = Gbk.GetBytes(UpdateUrl);
            byte[] noticeBytes = Gbk.GetBytes(notice);

            server.Log($"{connection} version check: client {clientVersion} (channel {channel}, kind {gameKind}, device {deviceType}, id '{machineId}') -> allow {allowConnect}, newest {newest}");

            var w = new PacketWriter()
                .WriteBool(allowConnect != 0)            // bNewVersion
                .WriteByte(allowConnect)                 // cbAllowConnect: 0 go on, 1 update offered, 2 update required
                .WriteWord((ushort)url.Length)           // wUrlLength
                .WriteDWord(newest)                      // dwServerContral
                .WriteBytes(url, 1024)                   // szUrlContent
                .WriteWord((ushort)noticeBytes.Length)   // wNoticeLength
                .WriteBytes(noticeBytes, 1024);          // szNoticeContent
            connection.Send(MDM_GP_UPDATE, SUB_GP_CHECK_UPDATE_ASK, w);
        }
    }
}
