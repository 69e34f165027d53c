// Stand-in for the game's servers, written for this build: the lobby mails (MDM_GP_LOGON 114 and 115).
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// 101/114 CMD_Mail_MessageGroup goes out at login (LogonHandlers, between 101/110 and 101/112);
    /// 101/115 CMD_Mail_Operate (SysMsgItemManager click) marks a mail and is answered with CMD_Mail_Operate_result.
    ///
    /// The group's layout follows what CmdPlatform actually parses, not CMD_Mail_MessageGroup.Size: it reads
    /// int num + a 5160-byte array, then for each mail Init reads idx, kind, status (int each) and 160 bytes of text,
    /// and steps on by CMD_Mail_Message.Size = 268 while at least 268 bytes are left. So mail i sits at
    /// 4 + 268 * i: 12 bytes of ints, 160 bytes of GBK "title|describe|content" (at most 159 bytes + a zero),
    /// 96 zero bytes. At most 19 mails fit in one group (19 * 268 = 5092 ≤ 5160); more go in further groups,
    /// which MailData.SetMail appends.
    /// </summary>
    public static class MailHandlers
    {
        public const ushort MDM_GP_LOGON = 101;
        public const ushort SUB_GP_MAIL_MESSAGE = 114;     // CmdPlatform.SUB_GP_MAIL_MESSAGE
        public const ushort SUB_GP_MAIL_OPERATE = 115;     // CmdPlatform.SUB_GP_MAIL_OPERATE = SUB_GP_LOGON.SUB_GP_MAIL_READ

        /// <summary>CMD_Mail_Message.Size: the client's step from one mail to the next.</summary>
        public const int MailStride = 12 + 256;
        /// <summary>The text CMD_Mail_Message.Init reads.</summary>
        public const int MailTextSize = 160;
        /// <summary>The mail array CMD_Mail_MessageGroup.Init reads.</summary>
        public const int GroupArraySize = 5160;
        public const int MailsPerGroup = GroupArraySize / MailStride;   // 19

        public const int KindSystem = 1;
        public const int KindNotice = 2;

        public static void Register(Server server)
        {
            server.Login.On(MDM_GP_LOGON, SUB_GP_MAIL_OPERATE, OnMailOperate);
        }

        /// <summary>The account's mails; the first call makes its two seed mails (made here in code, from the account).</summary>
        public static List<Mail> MailsOf(Account account)
        {
            if (!account.MailsSeeded)
            {
                account.MailsSeeded = true;
                account.Mails.Add(new Mail
                {
                    Idx = 1,
                    Kind = KindSystem,
                    Status = Mail.Unread,
                    Title = "欢迎来到花牌",
                    Describe = $"{account.Nickname}，欢迎您",
                    Content = $"亲爱的{account.Nickname}，欢迎来到花牌！创建房间或输入六位房间号即可与好友对局。",
                });
                account.Mails.Add(new Mail
                {
                    Idx = 2,
                    Kind = KindNotice,
                    Status = Mail.Unread,
                    Title = "钻石说明",
                    Describe = $"您的游戏ID：{account.GameId}",
                    Content = $"创建房间需要消耗钻石，您注册时有{account.Diamonds}颗钻石。钻石不足时请联系群主。",
                });
            }
            return account.Mails;
        }

        /// <summary>Sends the account's mails as one or more 101/114 groups (none when it has no mail).</summary>
        public static void SendMails(Connection connection, Account account)
        {
            List<Mail> mails = MailsOf(account);
            for (int start = 0; start < mails.Count; start += MailsPerGroup)
            {
                List<Mail> part = mails.Skip(start).Take(MailsPerGroup).ToList();
                connection.Send(MDM_GP_LOGON, SUB_GP_MAIL_MESSAGE, MailGroup(part));
            }
            connection.Server.Log($"{connection} {mails.Count} mails of {account} ({mails.Count(m => m.Status == Mail.Unread)} unread)");
        }

        /// <summary>int num, then each mail at a 268-byte stride (see the class comment); 4 + 268 * n bytes.</summary>
        public static byte[] MailGroup(IReadOnlyList<Mail> mails)
        {
            var w = new PacketWriter().WriteInt(mails.Count);
            foreach (Mail m in mails)
            {
                w.WriteInt(m.Idx).WriteInt(m.Kind).WriteInt(m.Status);
                w.WriteBytes(Gbk.GetBytes(MailText(m)), MailTextSize);       // always ends in a zero: MailText fits 159
                w.WriteBytes(null, MailStride - 12 - MailTextSize);
            }
            return w.ToArray();
        }

        /// <summary>"title|describe|content" in at most 159 GBK bytes; '|' inside a part would shift SysMsgItemManager's split.</summary>
        public static string MailText(Mail m)
        {
            string Part(string s) => (s ?? "").Replace('|', '｜');
            return Gbk.Fit(Part(m.Title) + "|" + Part(m.Describe) + "|" + Part(m.Content), MailTextSize - 1);
        }

        /// <summary>
        /// CMD_Mail_Operate (idx, dwUserID, kind, operate_status; 16 bytes) in; CMD_Mail_Operate_result (idx, now_status) out.
        /// Status 0 (unread) or 1 (read) is set on the mail when idx and kind match; otherwise the status stays and is answered.
        /// </summary>
        static void OnMailOperate(Connection connection, Packet packet)
        {
            Server server = connection.Server;
            PacketReader r = packet.Reader();
            int idx = r.ReadInt();
            uint userId = r.ReadDWord();
            int kind = r.ReadInt();
            int status = r.ReadInt();

            Account loggedIn = LogonHandlers.UserOf(connection);
            Account account = server.Accounts.ById(userId);
            if (account == null || (loggedIn != null && loggedIn != account))
            {
                server.Log($"{connection} mail {idx} of user {userId}: {(account == null ? "no such user" : $"connection is logged in as {loggedIn}")}, not answered");
                return;
            }
            Mail mail = MailsOf(account).FirstOrDefault(m => m.Idx == idx);
            if (mail == null)
            {
                server.Log($"{connection} mail {idx} of {account}: no such mail, not answered");
                return;
            }
            if (mail.Kind == kind && (status == Mail.Unread || status == Mail.Read))
                mail.Status = status;
            server.Log($"{connection} mail {idx} of {account} (kind {kind}) set {status}: now {mail.Status}");
            connection.Send(MDM_GP_LOGON, SUB_GP_MAIL_OPERATE, new PacketWriter().WriteInt(mail.Idx).WriteInt(mail.Status));
        }
    }
}
