// Stand-in for the game's servers, written for this build: the web service pages of the VIP / group-owner (群主) panels.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// /webservice/Accounts.aspx and /webservice/TransferHP.aspx (VipPanelManager: look up a player, give diamonds),
    /// /webservice/mingxiaUserid.aspx (HostUserManager: the members bound to me, ten a page),
    /// /webservice/Bdadmin.aspx (BindQunZhuManager: bind me to a group owner). All GET, all JSON with an int "code"
    /// (0 ok) and a "msg" the client shows.
    /// </summary>
    public static class GroupRoutes
    {
        public const int CodeOk = 0;
        public const int CodeBadRequest = 1;
        public const int CodeNoUser = 2;
        public const int CodeBadToken = 3;
        public const int CodeBadPassword = 4;
        public const int CodeBadAmount = 5;
        public const int CodeNotEnoughDiamonds = 6;
        public const int CodeNotOwner = 7;
        public const int CodeAlreadyBound = 8;

        /// <summary>HostUserManager shows ten members a page.</summary>
        public const int PageSize = 10;
        /// <summary>Bdadmin.aspx type for "bind me to this owner" (the only one the client sends).</summary>
        public const string BindType = "2";
        /// <summary>Diamonds a member gets when binding to an owner (BindQunZhuManager refreshes the diamond count on success).</summary>
        public const int BindRewardDiamonds = 10;

        public static void Register(Server server)
        {
            server.Web.Map("/webservice/Accounts.aspx", LookUpAccount);
            server.Web.Map("/webservice/TransferHP.aspx", TransferDiamonds);
            server.Web.Map("/webservice/mingxiaUserid.aspx", ListMembers);
            server.Web.Map("/webservice/Bdadmin.aspx", BindOwner);
        }

        static HttpResponse Answer(HttpRequest request, string page, int code, string msg, params (string, object)[] more)
        {
            request.Server.Log($"web {page}: {code} {msg}");
            var fields = new List<(string, object)> { ("code", code), ("msg", msg) };
            fields.AddRange(more);
            return JsonReply.Object(fields.ToArray());
        }

        static bool TryUserId(HttpRequest request, string field, out uint id) =>
            uint.TryParse((request.Field(field) ?? "").Trim(), out id);

        /// <summary>The token handed out at the account's last login; an account that never logged in has none.</summary>
        static bool TokenMatches(Account account, string token) =>
            account.Token.Length > 0 && token != null && token.Trim() == account.Token;

        /// <summary>userid → {code 0, msg = nickname}; unknown or malformed id → code 2 / 1 with a message.</summary>
        static HttpResponse LookUpAccount(HttpRequest request)
        {
            const string page = "Accounts";
            if (!TryUserId(request, "userid", out uint id))
                return Answer(request, page, CodeBadRequest, "请输入正确的玩家ID");
            Account account = request.Server.Accounts.ById(id);
            if (account == null)
                return Answer(request, page, CodeNoUser, $"玩家ID {id} 不存在");
            return Answer(request, page, CodeOk, account.Nickname);
        }

        /// <summary>
        /// FromUserID, ToUserID, TransferDiamond, PassWord (MD5 of the password typed; the stand-in's bank password is the
        /// login password), FromToken → moves the diamonds; {code, msg}.
        /// </summary>
        static HttpResponse TransferDiamonds(HttpRequest request)
        {
            const string page = "TransferHP";
            Accounts accounts = request.Server.Accounts;
            if (!TryUserId(request, "FromUserID", out uint fromId) || !TryUserId(request, "ToUserID", out uint toId))
                return Answer(request, page, CodeBadRequest, "玩家ID格式错误");
            if (!long.TryParse((request.Field("TransferDiamond") ?? "").Trim(), out long amount))
                return Answer(request, page, CodeBadAmount, "请输入正确的钻石数量");

            Account from = accounts.ById(fromId);
            if (from == null)
                return Answer(request, page, CodeNoUser, "转出玩家不存在");
            if (!TokenMatches(from, request.Field("FromToken")))
                return Answer(request, page, CodeBadToken, "登录已失效，请重新登录");
            if (!string.Equals((request.Field("PassWord") ?? "").Trim(), from.PasswordMd5, System.StringComparison.OrdinalIgnoreCase))
                return Answer(request, page, CodeBadPassword, "密码错误");
            if (amount <= 0)
                return Answer(request, page, CodeBadAmount, "转账数量必须大于0");
            if (amount > from.Diamonds)
                return Answer(request, page, CodeNotEnoughDiamonds, $"钻石不足，您当前有{from.Diamonds}颗钻石");
            Account to = accounts.ById(toId);
            if (to == null)
                return Answer(request, page, CodeNoUser, $"玩家ID {toId} 不存在");
            if (to == from)
                return Answer(request, page, CodeBadRequest, "不能给自己转账");

            from.Diamonds -= amount;
            to.Diamonds += amount;
            return Answer(request, page, CodeOk, $"转账成功：已给玩家{to.Nickname}（ID {to.UserId}）转{amount}颗钻石，您还有{from.Diamonds}颗钻石");
        }

        /// <summary>
        /// page (from 1), myid, token, type (optional; accepted and logged, every value lists the same members) →
        /// {code, msg, allcount, arrays: [{userid, accounts}]}: the accounts bound to myid, by user id, ten a page,
        /// ids and account names as strings (HostUserManager casts them to string). A page past the end has no rows.
        /// </summary>
        static HttpResponse ListMembers(HttpRequest request)
        {
            const string page = "mingxiaUserid";
            string pageText = (request.Field("page") ?? "1").Trim();
            if (!TryUserId(request, "myid", out uint myId))
                return Answer(request, page, CodeBadRequest, "玩家ID格式错误");
            if (!int.TryParse(pageText, out int pageNumber) || pageNumber < 1)
                return Answer(request, page, CodeBadRequest, "页码错误");
            Account me = request.Server.Accounts.ById(myId);
            if (me == null)
                return Answer(request, page, CodeNoUser, "玩家不存在");
            if (!TokenMatches(me, request.Field("token")))
                return Answer(request, page, CodeBadToken, "登录已失效，请重新登录");

            List<Account> members = request.Server.Accounts.MembersOf(myId);
            var rows = members.Skip((pageNumber - 1) * PageSize).Take(PageSize)
                .Select(a => new (string, object)[] { ("userid", a.UserId.ToString()), ("accounts", a.Name) })
                .ToList();
            string type = request.Field("type");
            return Answer(request, page, CodeOk, $"第{pageNumber}页，共{members.Count}人" + (type != null ? $"（type {type}）" : ""),
                ("allcount", members.Count), ("arrays", rows));
        }

        /// <summary>
        /// admin_userid (the owner), userid (me), type=2, FromToken → binds me to the owner and gives me
        /// <see cref="BindRewardDiamonds"/> diamonds; {code, msg}. One owner per member: a bound member cannot rebind.
        /// </summary>
        static HttpResponse BindOwner(HttpRequest request)
        {
            const string page = "Bdadmin";
            Accounts accounts = request.Server.Accounts;
            if (!TryUserId(request, "admin_userid", out uint ownerId))
                return Answer(request, page, CodeBadRequest, "请输入正确的群主ID");
            if (!TryUserId(request, "userid", out uint userId))
                return Answer(request, page, CodeBadRequest, "玩家ID格式错误");
            if ((request.Field("type") ?? "").Trim() != BindType)
                return Answer(request, page, CodeBadRequest, "不支持的操作类型");

            Account user = accounts.ById(userId);
            if (user == null)
                return Answer(request, page, CodeNoUser, "玩家不存在");
            if (!TokenMatches(user, request.Field("FromToken")))
                return Answer(request, page, CodeBadToken, "登录已失效，请重新登录");
            Account owner = accounts.ById(ownerId);
            if (owner == null)
                return Answer(request, page, CodeNoUser, $"群主ID {ownerId} 不存在");
            if (!owner.IsGroupOwner)
                return Answer(request, page, CodeNotOwner, $"玩家 {ownerId} 不是群主");
            if (owner == user)
                return Answer(request, page, CodeBadRequest, "不能绑定自己");
            if (user.OwnerId == ownerId)
                return Answer(request, page, CodeAlreadyBound, "您已绑定该群主");
            if (user.OwnerId != 0)
                return Answer(request, page, CodeAlreadyBound, $"您已绑定群主 {user.OwnerId}，不能重复绑定");

            user.OwnerId = ownerId;
            user.Diamonds += BindRewardDiamonds;
            return Answer(request, page, CodeOk, $"绑定群主{owner.Nickname}成功，获得{BindRewardDiamonds}颗钻石");
        }
    }
}
