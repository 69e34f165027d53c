// Stand-in for the game's servers, written for this build: the user accounts (seeded from Data/accounts.txt, kept in memory).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    /// <summary>How an account came to be.</summary>
    public enum AccountOrigin { Seed, Registered, WeChat }

    /// <summary>One user. Changed only under <see cref="Server.StateLock"/>.</summary>
    public sealed class Account
    {
        /// <summary>The login name (szAccounts, at most 31 GBK bytes).</summary>
        public string Name { get; set; }
        /// <summary>MD5 of the password, lowercase hex: what the client sends at login (MD5Tool.Encrypt).</summary>
        public string PasswordMd5 { get; set; }
        public uint UserId { get; set; }
        public uint GameId { get; set; }
        public string Nickname { get; set; }
        /// <summary>cbGender as the client reads it (GameGender, CmdGlobal): 0 male, 1 female.</summary>
        public byte Gender { get; set; }
        public long Diamonds { get; set; }
        /// <summary>Head image URL (DTP_USER_FACE_URL); empty for none.</summary>
        public string FaceUrl { get; set; } = "";
        public ushort FaceId { get; set; }
        /// <summary>Game gold (lGamePoint).</summary>
        public uint GamePoint { get; set; }
        /// <summary>Safe-box gold (DTP_INSURE_SCORE).</summary>
        public long InsureScore { get; set; }
        public int UserRight { get; set; }
        public long GameScore { get; set; }
        public uint WinCount { get; set; }
        public uint LostCount { get; set; }
        public uint DrawCount { get; set; }
        public uint FleeCount { get; set; }
        /// <summary>dwExperience / lExperience.</summary>
        public uint Experience { get; set; }
        /// <summary>lUserMedal (UserData.ticketCount after a wealth query).</summary>
        public int Medal { get; set; }
        /// <summary>The group owner (群主) this account is bound to (Bdadmin.aspx, Data/groups.txt); 0 for none.</summary>
        public uint OwnerId { get; set; }
        /// <summary>
        /// The private room (six-digit room number) the account is seated in, 0 for none. The room server sets it when the
        /// user sits (Room.Sit) and clears it when the seat is freed (Room.Free, Server.CloseRoom); a closed room connection
        /// keeps it, so the login server's offline check (104/151 → 104/152) sends the user back to the room.
        /// </summary>
        public uint RoomNumber { get; set; }
        /// <summary>The account's mails (101/114); seeded with two on first use (MailHandlers.MailsOf).</summary>
        public List<Mail> Mails { get; } = new List<Mail>();
        /// <summary>Set once the two seed mails were made.</summary>
        public bool MailsSeeded { get; set; }
        /// <summary>Personal signature (DTP_UNDER_WRITE).</summary>
        public string UnderWrite { get; set; } = "这个人很懒，什么都没有留下";
        /// <summary>Real-name data from Regwebservice.aspx; a set ID card makes cbCertiStatus 1.</summary>
        public string IdCard { get; set; } = "";
        public string RealName { get; set; } = "";
        public string MachineSerial { get; set; } = "";
        public string DeviceModel { get; set; } = "";
        public string RegisterIp { get; set; } = "";
        public AccountOrigin Origin { get; set; }
        /// <summary>The token handed out at the last login (33 characters), empty before one.</summary>
        public string Token { get; set; } = "";

        public bool IsCertified => IdCard.Length > 0;

        /// <summary>UserData.UserRight bit that shows the group-owner (群主) button (SettingPanelManager).</summary>
        public const int RightGroupOwner = 256;
        public bool IsGroupOwner => (UserRight & RightGroupOwner) != 0;

        public override string ToString() => $"{Name} (user {UserId}, game {GameId})";
    }

    /// <summary>One mail (CMD_Mail_Message): idx, kind, status, and the text "title|describe|content".</summary>
    public sealed class Mail
    {
        public const int Unread = 0;   // MailStatus.Mail_Unread
        public const int Read = 1;     // MailStatus.Mail_Read

        public int Idx { get; set; }
        public int Kind { get; set; }
        public int Status { get; set; }
        public string Title { get; set; } = "";
        public string Describe { get; set; } = "";
        public string Content { get; set; } = "";
    }

    /// <summary>
    /// All accounts, by name (case-insensitive, as the game's database compares them) and by user id.
    /// Seed accounts come from a data file; registered and WeChat accounts exist until the server stops.
    /// </summary>
    public sealed class Accounts
    {
        public const uint FirstUserId = 10001;
        public const uint FirstGameId = 100001;
        /// <summary>szAccounts is 32 bytes with its terminating zero.</summary>
        public const int MaxNameBytes = 31;

        readonly Dictionary<string, Account> m_byName = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<uint, Account> m_byId = new Dictionary<uint, Account>();

        public int Count => m_byId.Count;
        public IEnumerable<Account> All => m_byId.Values;

        public Account ByName(string name) =>
            name != null && m_byName.TryGetValue(name, out Account account) ? account : null;

        public Account ById(uint userId) =>
            m_byId.TryGetValue(userId, out Account account) ? account : null;

        public bool NameTaken(string name) => ByName(name) != null;

        /// <summary>Adds an account as it is (ids given); throws when the name or user id is taken.</summary>
        public Account Add(Account account)
        {
            if (string.IsNullOrEmpty(account.Name)) throw new ArgumentException("account without a name");
            if (m_byName.ContainsKey(account.Name)) throw new ArgumentException($"account name '{account.Name}' is taken");
            if (m_byId.ContainsKey(account.UserId)) throw new ArgumentException($"user id {account.UserId} is taken");
            if (m_byId.Values.Any(a => a.GameId == account.GameId)) throw new ArgumentException($"game id {account.GameId} is taken");
            m_byName[account.Name] = account;
            m_byId[account.UserId] = account;
            return account;
        }

        /// <summary>
        /// Creates an account with the next free user id and game id. <paramref name="passwordMd5"/> is the MD5 hex
        /// the client sends (stored lowercase). Returns null when the name is taken.
        /// </summary>
        public Account Register(string name, string passwordMd5, string nickname = null, byte gender = 0,
                                AccountOrigin origin = AccountOrigin.Registered, string faceUrl = "")
        {
            if (NameTaken(name)) return null;
            return Add(new Account
            {
                Name = name,
                PasswordMd5 = passwordMd5.ToLowerInvariant(),
                UserId = NextUserId(),
                GameId = NextGameId(),
                Nickname = string.IsNullOrEmpty(nickname) ? name : nickname,
                Gender = gender,
                FaceUrl = faceUrl ?? "",
                Origin = origin,
            });
        }

        public uint NextUserId() => m_byId.Count == 0 ? FirstUserId : Math.Max(FirstUserId, m_byId.Keys.Max() + 1);
        public uint NextGameId() => m_byId.Count == 0 ? FirstGameId : Math.Max(FirstGameId, m_byId.Values.Max(a => a.GameId) + 1);

        /// <summary>MD5 lowercase hex of the UTF-8 text, as the client's MD5Tool.Encrypt.</summary>
        public static string Md5Hex(string text)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text ?? ""));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        public static bool IsMd5Hex(string text) =>
            text != null && text.Length == 32 && text.All(Uri.IsHexDigit);

        /// <summary>
        /// Reads the seed file: "account,password,user id,game id,nickname,gender,diamonds,face URL" a line;
        /// blank lines and lines starting with '#' are skipped. The face URL is the rest of the line.
        /// </summary>
        public static Accounts Load(string path)
        {
            var accounts = new Accounts();
            int lineNumber = 0;
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                lineNumber++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] f = line.Split(',', 8);
                if (f.Length < 7)
                    throw new FormatException($"{path}:{lineNumber}: expected account,password,user id,game id,nickname,gender,diamonds[,face URL]");
                try
                {
                    accounts.Add(new Account
                    {
                        Name = f[0].Trim(),
                        PasswordMd5 = Md5Hex(f[1].Trim()),
                        UserId = uint.Parse(f[2].Trim()),
                        GameId = uint.Parse(f[3].Trim()),
                        Nickname = f[4].Trim(),
                        Gender = f[5].Trim() == "0" ? (byte)0 : (byte)1,
                        Diamonds = long.Parse(f[6].Trim()),
                        FaceUrl = f.Length > 7 ? f[7].Trim() : "",
                        Origin = AccountOrigin.Seed,
                    });
                }
                catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
                {
                    throw new FormatException($"{path}:{lineNumber}: {e.Message}", e);
                }
            }
            return accounts;
        }

        /// <summary>
        /// Reads the group file (groups.txt beside the seed file, optional): "owner user id: member user id, member user id, ..."
        /// a line; '#' lines and blank lines skipped. Owners get the group-owner right (256), members their OwnerId.
        /// Returns the number of members bound.
        /// </summary>
        public int LoadGroups(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return 0;
            int lineNumber = 0, bound = 0;
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                lineNumber++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] parts = line.Split(':', 2);
                if (parts.Length != 2 || !uint.TryParse(parts[0].Trim(), out uint ownerId))
                    throw new FormatException($"{path}:{lineNumber}: expected 'owner user id: member user id, ...'");
                Account owner = ById(ownerId) ?? throw new FormatException($"{path}:{lineNumber}: no account with user id {ownerId}");
                owner.UserRight |= Account.RightGroupOwner;
                foreach (string field in parts[1].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    if (!uint.TryParse(field, out uint memberId) || ById(memberId) is not Account member)
                        throw new FormatException($"{path}:{lineNumber}: '{field}' is not the user id of an account");
                    if (memberId == ownerId)
                        throw new FormatException($"{path}:{lineNumber}: {ownerId} cannot be its own member");
                    member.OwnerId = ownerId;
                    bound++;
                }
            }
            return bound;
        }

        /// <summary>The accounts bound to <paramref name="ownerId"/>, by user id.</summary>
        public List<Account> MembersOf(uint ownerId) =>
            m_byId.Values.Where(a => a.OwnerId == ownerId && ownerId != 0).OrderBy(a => a.UserId).ToList();

        /// <summary>The seed file: <paramref name="path"/> when given, else Data/accounts.txt next to the program.</summary>
        public static string FindSeedFile(string path)
        {
            if (!string.IsNullOrEmpty(path))
                return File.Exists(path) ? path : throw new FileNotFoundException("accounts file not found: " + path, path);
            var candidates = new[]
            {
                Path.Combine(AppContext.BaseDirectory, "Data", "accounts.txt"),
                Path.Combine(Path.GetDirectoryName(typeof(Accounts).Assembly.Location) ?? ".", "Data", "accounts.txt"),
            };
            return candidates.FirstOrDefault(File.Exists)
                ?? throw new FileNotFoundException("accounts file not found; looked at " + string.Join(", ", candidates.Distinct()));
        }
    }
}
