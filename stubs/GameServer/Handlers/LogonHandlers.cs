// Stand-in for the game's servers, written for this build: login by account and password on the login server (MDM_GP_LOGON).
using System.Collections.Generic;
using System.Security.Cryptography;

namespace GameServer
{
    public static class LogonHandlers
    {
        public const ushort MDM_GP_LOGON = 101;            // CmdPlatform.MDM_GP_LOGON
        public const ushort SUB_GP_LOGON_ACCOUNTS = 101;   // CmdPlatform.SUB_GP_LOGON_ACCOUNTS
        public const ushort SUB_GP_LOGON_SUCCESS = 110;    // CmdPlatform.SUB_GP_LOGON_SUCCESS
        public const ushort SUB_GP_LOGON_ERROR = 111;      // CmdPlatform.SUB_GP_LOGON_ERROR
        public const ushort SUB_GP_LOGON_FINISH = 112;     // CmdPlatform.SUB_GP_LOGON_FINISH

        // lErrorCode values (CmdPlatform.ERC_GP_*); the client only shows the text.
        public const int ERC_GP_ACCOUNTS_NOT_EXIST = 1;
        public const int ERC_GP_PASSWORD_ERCOR = 3;
        /// <summary>No ERC_ constant in the client for "update first"; any non-zero code does.</summary>
        public const int ERC_GP_VERSION_TOO_OLD = 4;

        // tagDataDescribe ids (CmdPlatform.DTP_*).
        const ushort DTP_USER_ACCOUNTS = 3;
        const ushort DTP_USER_PASS = 4;
        const ushort DTP_USER_RIGHT = 7;
        const ushort DTP_UNDER_WRITE = 9;
        const ushort DTP_INSURE_PASS = 11;
        const ushort DTP_USER_REGACCOUNTS = 12;
        const ushort DTP_USER_FACE_URL = 13;
        const ushort DTP_INSURE_SCORE = 209;
        const ushort DTP_CHANNEL_ID = 1004;                // DTP_GP.DTP_GP_GAME_CHANNEL_ID
        const ushort DTP_GAME_KIND = 1005;                 // DTP_GP.DTP_GP_GAME_KIND_ID

        const int NAME_LEN = 32, PASS_LEN = 33, LEN_MACHINE_ID = 33, LEN_MD5 = 33;   // Define
        const int LOGON_ERROR_TEXT = 128;                  // CMD_GP_LogonError.szErrorDescribe
        public const int LogonSuccessSize = 119;           // CMD_GP_LogonSuccess.Size

        /// <summary>Connection.Items key of the logged-in <see cref="Account"/>.</summary>
        public const string UserItem = "user";
        /// <summary>Connection.Items key of the token handed out at this login (string).</summary>
        public const string TokenItem = "token";

        public static void Register(Server server)
        {
            server.Login.On(MDM_GP_LOGON, SUB_GP_LOGON_ACCOUNTS, OnLogonByAccounts);
        }

        /// <summary>The account a connection logged in as, or null.</summary>
        public static Account UserOf(Connection connection) =>
            connection.Items.TryGetValue(UserItem, out object user) ? user as Account : null;

        /// <summary>CMD_GP_LogonByAccounts (158 bytes + DTP channel and kind = 169) in; 110, 114 (mails) and 112, or 111, out.</summary>
        static void OnLogonByAccounts(Connection connection, Packet packet)
        {
            Server server = connection.Server;
            PacketReader r = packet.Reader();
            uint lobbyVersion = r.ReadDWord();
            string name = r.ReadString(NAME_LEN);
            string password = r.ReadString(PASS_LEN);
            var gameVersions = new uint[9];
            for (int i = 0; i < gameVersions.Length; i++) gameVersions[i] = r.ReadDWord();
            string entryPoint = r.ReadString(16);
            uint deviceType = r.ReadDWord();
            string machineId = r.ReadString(LEN_MACHINE_ID);
            var extras = ReadDataRecords(r);
            byte channel = extras.TryGetValue(DTP_CHANNEL_ID, out byte[] c) && c.Length >= 1 ? c[0] : (byte)0;
            ushort kind = extras.TryGetValue(DTP_GAME_KIND, out byte[] k) && k.Length >= 2 ? (ushort)(k[0] | (k[1] << 8)) : (ushort)0;

            string who = $"{connection} login '{name}' (version {lobbyVersion}, entry '{entryPoint}', device {deviceType}, channel {channel}, kind {kind}, id '{machineId}')";

            // Options are read now, not at start: tests change them between runs of one server.
            uint? force = server.Options.ForceVersion;
            if (force.HasValue && lobbyVersion < force.Value)
            {
                server.Log($"{who}: version older than {force.Value}");
                SendError(connection, ERC_GP_VERSION_TOO_OLD, $"您的游戏版本过低（{lobbyVersion}），请更新到 {force.Value} 或更新的版本后再登录。");
                return;
            }

            Account account = server.Accounts.ByName(name);
            if (account == null)
            {
                server.Log($"{who}: no such account");
                SendError(connection, ERC_GP_ACCOUNTS_NOT_EXIST, "帐号不存在，请确认后再登录。");
                return;
            }
            if (!string.Equals(password, account.PasswordMd5, System.StringComparison.OrdinalIgnoreCase))
            {
                server.Log($"{who}: wrong password");
                SendError(connection, ERC_GP_PASSWORD_ERCOR, "密码错误，请确认后再登录。");
                return;
            }

            account.Token = NewToken();
            connection.Items[UserItem] = account;
            connection.Items[TokenItem] = account.Token;
            server.Log($"{who}: logged in as {account}");

            connection.Send(MDM_GP_LOGON, SUB_GP_LOGON_SUCCESS, LogonSuccess(account));
            MailHandlers.SendMails(connection, account);                 // 101/114, before the finish
            connection.Send(MDM_GP_LOGON, SUB_GP_LOGON_FINISH);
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

        /// <summary>
        /// 33 characters, all of them non-zero: CmdPlatform copies all 33 bytes of szToken into UserData.token,
        /// so a terminating zero would end up inside the token the client later sends to the web pages.
        /// </summary>
        static string NewToken() => RandomNumberGenerator.GetHexString(LEN_MD5, lowercase: true);

        /// <summary>CMD_GP_LogonSuccess (119 bytes, CMD_GP_Version.cs Init order) + the records CmdPlatform.OnMainLogon reads.</summary>
        static PacketWriter LogonSuccess(Account a)
        {
            var w = new PacketWriter()
                .WriteWord(a.FaceId)                          // wFaceID
                .WriteByte(a.Gender)                          // cbGender
                .WriteByte(0)                                 // cbAccountType (UserData.tourist): no guest accounts here
                .WriteByte(0)                                 // cbMember
                .WriteDWord(a.UserId)                         // dwUserID
                .WriteDWord(a.GameId)                         // dwGameID
                .WriteDWord(a.Experience)                     // dwExperience
                .WriteInt(0)                                  // lLoveliness
                .WriteInt(a.Medal)                            // lUserMedal
                .WriteDWord(0)                                // dwCustomFaceVer
                .WriteByte(0)                                 // cbMoorMachine
                .WriteByte(0)                                 // cbProLocker
                .WriteInt(0)                                  // nHammerCount
                .WriteInt(0)                                  // nTicketCount
                .WriteInt(0)                                  // nPlayTimeCount
                .WriteInt(0)                                  // cUserClassLevel
                .WriteByte(0)                                 // cGetDaliyAwardFlag (not read by the client)
                .WriteByte(0)                                 // cGoldFlag
                .WriteInt(0)                                  // iDaliyLoseCount
                .WriteInt(0)                                  // iDaliyWinCount
                .WriteInt64(a.GameScore)                      // lGameScore
                .WriteDWord(a.WinCount)                       // lWinCount
                .WriteDWord(a.LostCount)                      // lLostCount
                .WriteDWord(a.DrawCount)                      // lDrawCount
                .WriteDWord(a.FleeCount)                      // lFleeCount
                .WriteDWord(a.GamePoint)                      // lGamePoint (UserData.gameGold)
                .WriteByte(a.IsCertified ? (byte)1 : (byte)0) // cbCertiStatus (UserData.realname)
                .WriteBytes(Gbk.GetBytes(a.Token), LEN_MD5);  // szToken
            if (w.Length != LogonSuccessSize)
                throw new System.InvalidOperationException($"CMD_GP_LogonSuccess is {w.Length} bytes, expected {LogonSuccessSize}");

            WriteText(w, DTP_USER_ACCOUNTS, a.Nickname);      // shown as the nickname (UserData.dtp_user_accounts)
            WriteText(w, DTP_USER_PASS, a.PasswordMd5);       // sent back by the bank and sign-in requests
            WriteText(w, DTP_INSURE_PASS, a.PasswordMd5);     // the bank password: the login password here
            WriteText(w, DTP_USER_REGACCOUNTS, a.Name);       // UserData.username
            w.WriteWord(4).WriteWord(DTP_USER_RIGHT).WriteInt(a.UserRight);
            w.WriteWord(8).WriteWord(DTP_INSURE_SCORE).WriteInt64(a.InsureScore);
            if (!string.IsNullOrEmpty(a.FaceUrl))
                WriteText(w, DTP_USER_FACE_URL, a.FaceUrl);
            WriteText(w, DTP_UNDER_WRITE, a.UnderWrite);
            return w;
        }

        /// <summary>A GBK string record with its terminating zero.</summary>
        static void WriteText(PacketWriter w, ushort id, string text)
        {
            byte[] bytes = Gbk.GetBytes(text);
            w.WriteWord((ushort)(bytes.Length + 1)).WriteWord(id).WriteBytes(bytes).WriteByte(0);
        }

        /// <summary>CMD_GP_LogonError: int lErrorCode + 128-byte GBK text.</summary>
        static void SendError(Connection connection, int code, string text)
        {
            var w = new PacketWriter()
                .WriteInt(code)
                .WriteBytes(Gbk.GetBytes(text), LOGON_ERROR_TEXT - 1)   // always leaves a terminating zero
                .WriteByte(0);
            connection.Send(MDM_GP_LOGON, SUB_GP_LOGON_ERROR, w);
        }
    }
}
