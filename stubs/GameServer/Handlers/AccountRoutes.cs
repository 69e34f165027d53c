// Stand-in for the game's servers, written for this build: the web service pages that make accounts (register, WeChat login).
using System;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// /webservice/PhoneRegwebservice.aspx and /webservice/Regwebservice.aspx answer {"code","msg"} (PCRegPanelManager,
    /// RegPanelManager); /webservice/weixinLogin.aspx answers {"code","unionid","headimgurl"} (AndroidBridge).
    /// The accounts they make live in memory only.
    /// </summary>
    public static class AccountRoutes
    {
        public const int CodeOk = 0;
        public const int CodeNameTaken = 1;
        public const int CodeMissingField = 2;
        public const int CodeBadIdCard = 3;
        public const int CodeBadFormat = 4;

        /// <summary>The game name AndroidBridge sends; WeChat's "invalid appid" (40013) for any other.</summary>
        public const string WeChatGame = "sdr357";
        public const int WeChatInvalidCode = 40029;
        public const int WeChatInvalidApp = 40013;
        public const int WeChatAccountClash = 40163;
        public const string HeadImageBase = "http://wx.qlogo.example/";

        public static void Register(Server server)
        {
            server.Web.Map("/webservice/PhoneRegwebservice.aspx", PhoneRegister);
            server.Web.Map("/webservice/Regwebservice.aspx", RealNameRegister);
            server.Web.Map("/webservice/weixinLogin.aspx", WeChatLogin);
        }

        /// <summary>accounts, pwd (MD5 hex), point (device model), MachineSerial, IP.</summary>
        static HttpResponse PhoneRegister(HttpRequest request) => RegisterAccount(request, realName: false);

        /// <summary>The same plus Id (18-character ID card) and name (real name, URL-encoded).</summary>
        static HttpResponse RealNameRegister(HttpRequest request) => RegisterAccount(request, realName: true);

        static HttpResponse RegisterAccount(HttpRequest request, bool realName)
        {
            Server server = request.Server;
            string name = request.Field("accounts") ?? "";
            string pwd = (request.Field("pwd") ?? "").Trim();
            string page = realName ? "Regwebservice" : "PhoneRegwebservice";

            HttpResponse Answer(int code, string msg)
            {
                server.Log($"web {page} '{name}': {code} {msg}");
                return JsonReply.Object(("code", code), ("msg", msg));
            }

            if (string.IsNullOrWhiteSpace(name)) return Answer(CodeMissingField, "账号不能为空");
            if (pwd.Length == 0) return Answer(CodeMissingField, "密码不能为空");
            if (name.Trim() != name || name.Any(char.IsControl)) return Answer(CodeBadFormat, "账号不能包含空白或控制字符");
            if (!FitsAccountField(name)) return Answer(CodeBadFormat, $"账号过长（最多{Accounts.MaxNameBytes}个字节）或含有不支持的字符");
            if (!Accounts.IsMd5Hex(pwd)) return Answer(CodeBadFormat, "密码格式错误");

            string idCard = "", person = "";
            if (realName)
            {
                idCard = (request.Field("Id") ?? "").Trim();
                person = (request.Field("name") ?? "").Trim();   // already URL-decoded once by the server
                if (!IsIdCard(idCard)) return Answer(CodeBadIdCard, "身份证号码格式错误");
                if (person.Length == 0) return Answer(CodeMissingField, "姓名不能为空");
            }

            if (server.Accounts.NameTaken(name)) return Answer(CodeNameTaken, "该账号已被注册");

            Account account = server.Accounts.Register(name, pwd);
            account.DeviceModel = request.Field("point") ?? "";
            account.MachineSerial = request.Field("MachineSerial") ?? "";
            account.RegisterIp = request.Field("IP") ?? "";
            account.IdCard = idCard;
            account.RealName = person;
            server.Log($"web {page}: registered {account}{(realName ? $", real name '{person}'" : "")}");
            return Answer(CodeOk, "注册成功");
        }

        /// <summary>game=sdr357, code (the WeChat authorisation code): the same code always gives the same unionid.</summary>
        static HttpResponse WeChatLogin(HttpRequest request)
        {
            Server server = request.Server;
            string code = (request.Field("code") ?? "").Trim();
            string game = request.Field("game") ?? "";

            HttpResponse Fail(int errorCode, string why)
            {
                server.Log($"web weixinLogin game '{game}' code '{code}': {errorCode} {why}");
                return JsonReply.Object(("code", errorCode), ("unionid", ""), ("headimgurl", ""));
            }

            if (code.Length == 0) return Fail(WeChatInvalidCode, "no code");
            if (game != WeChatGame) return Fail(WeChatInvalidApp, "unknown game");

            string unionid = "wx" + Accounts.Md5Hex(code).Substring(0, 10);
            string headImage = HeadImageBase + unionid + ".jpg";
            Account account = server.Accounts.ByName(unionid);
            if (account == null)
            {
                // The client logs in with account = password = unionid, sending MD5(unionid).
                account = server.Accounts.Register(unionid, Accounts.Md5Hex(unionid),
                    nickname: "微信用户" + unionid.Substring(2, 4), gender: 1, origin: AccountOrigin.WeChat, faceUrl: headImage);
                server.Log($"web weixinLogin: new WeChat account {account}");
            }
            else if (account.Origin != AccountOrigin.WeChat)
            {
                return Fail(WeChatAccountClash, $"'{unionid}' is a registered account, not a WeChat one");
            }
            else
            {
                server.Log($"web weixinLogin: known WeChat account {account}");
            }
            return JsonReply.Object(("code", CodeOk), ("unionid", unionid), ("headimgurl", account.FaceUrl));
        }

        /// <summary>The name survives the client's 32-byte GBK szAccounts field (with its zero) unchanged.</summary>
        static bool FitsAccountField(string name)
        {
            byte[] bytes = Gbk.GetBytes(name);
            return bytes.Length <= Accounts.MaxNameBytes && Gbk.Encoding.GetString(bytes) == name;
        }

        /// <summary>18 characters: 17 digits and a digit or X.</summary>
        static bool IsIdCard(string id) =>
            id.Length == 18 && id.Take(17).All(char.IsAsciiDigit) && (char.IsAsciiDigit(id[17]) || id[17] == 'X' || id[17] == 'x');
    }
}
