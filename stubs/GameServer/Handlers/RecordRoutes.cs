// Stand-in for the game's servers, written for this build: the battle-record pages of the web service and the replay files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// /webservice/hpdzjl.aspx: with userid (and game=huapai) the records of that user's rooms,
    /// {"code","msg","count","arrays":[{TableID, RecordDate, RecordID, RecordUrl, Accounts, GameScore1, UserID1, Accounts1,
    /// GameScore2, UserID2, Accounts2, GameScore3, UserID3}]} with every value a string (VsLog); with RecordID (a replay code)
    /// {"code","msg","arrays":"&lt;record url&gt;"} (CallBackPanelView). The records are listed in Data/records/index.txt;
    /// their files (the replay line format of PlayBackManager) are served at <see cref="RecordBase"/>&lt;file&gt;.
    /// </summary>
    public static class RecordRoutes
    {
        public const string Game = "huapai";
        public const string RecordBase = "http://records.huapai.example/records/";
        public const int CodeOk = 0;
        public const int CodeNone = 1;
        public const int CodeBadRequest = 2;

        public static void Register(Server server)
        {
            server.Web.Map("/webservice/hpdzjl.aspx", Records);
            server.Web.MapPrefix("/records/", RecordFile);
        }

        /// <summary>One line of Data/records/index.txt.</summary>
        public sealed class Record
        {
            public string RecordId, Date, TableId, File;
            public uint[] UserIds;
            public string[] Scores;
            public string Url => string.IsNullOrEmpty(File) ? "" : RecordBase + File;

            /// <summary>The record's code, or the code the share text gives (RecordID + the room number's 5th and 6th digits).</summary>
            public bool Matches(string code) =>
                code == RecordId || TableId.Length >= 6 && code == RecordId + TableId.Substring(4, 2);
        }

        /// <summary>The records of Data/records/index.txt (read per request).</summary>
        public static List<Record> Load()
        {
            string path = Server.DataFile(Path.Combine("records", "index.txt"));
            if (path == null) return new List<Record>();
            return File.ReadAllLines(path, Encoding.UTF8)
                .Select(l => l.Trim())
                .Where(l => l.Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split('|'))
                .Where(f => f.Length >= 6)
                .Select(f => new Record
                {
                    RecordId = f[0], Date = f[1], TableId = f[2],
                    UserIds = f[3].Split(',').Select(uint.Parse).ToArray(),
                    Scores = f[4].Split(','),
                    File = f[5].Trim(),
                })
                .ToList();
        }

        static HttpResponse Records(HttpRequest request)
        {
            Server server = request.Server;
            string game = request.Field("game") ?? "";
            string userId = request.Field("userid");
            string code = request.Field("RecordID");
            if (game != Game || userId == null && code == null)
            {
                server.Log($"web hpdzjl game '{game}' userid '{userId}' RecordID '{code}': bad request");
                return JsonReply.Object(("code", CodeBadRequest), ("msg", "参数错误"), ("count", 0), ("arrays", new object[0]));
            }
            List<Record> records = Load();
            if (code != null)
            {
                Record found = records.FirstOrDefault(r => r.Matches(code.Trim()));
                server.Log($"web hpdzjl RecordID '{code}': {(found == null ? "no such record" : "record " + found.RecordId + " url '" + found.Url + "'")}");
                if (found == null)
                    return JsonReply.Object(("code", CodeNone), ("msg", "回放码不存在，请检查后重新输入"), ("arrays", ""));
                return JsonReply.Object(("code", CodeOk), ("msg", "成功"), ("arrays", found.Url));
            }
            uint.TryParse(userId, out uint uid);
            List<Record> mine = records.Where(r => r.UserIds.Contains(uid)).ToList();
            server.Log($"web hpdzjl userid '{userId}': {mine.Count} records");
            if (mine.Count == 0)
                return JsonReply.Object(("code", CodeNone), ("msg", "暂无战绩记录"), ("count", 0), ("arrays", new object[0]));
            var rows = mine.Select(r => new (string, object)[]
            {
                ("TableID", r.TableId), ("RecordDate", r.Date), ("RecordID", r.RecordId), ("RecordUrl", r.Url),
                ("Accounts", NameOf(server, r.UserIds[0])), ("GameScore1", r.Scores[0]), ("UserID1", r.UserIds[0].ToString()),
                ("Accounts1", NameOf(server, r.UserIds[1])), ("GameScore2", r.Scores[1]), ("UserID2", r.UserIds[1].ToString()),
                ("Accounts2", NameOf(server, r.UserIds[2])), ("GameScore3", r.Scores[2]), ("UserID3", r.UserIds[2].ToString()),
            }).ToList();
            return JsonReply.Object(("code", CodeOk), ("msg", "成功"), ("count", rows.Count), ("arrays", rows));
        }

        static string NameOf(Server server, uint userId) => server.Accounts.ById(userId)?.Nickname ?? userId.ToString();

        /// <summary>A replay file of Data/records (UTF-8 text, one "code#fields" line each).</summary>
        static HttpResponse RecordFile(HttpRequest request)
        {
            string name = Path.GetFileName(request.Path);
            string path = name.Length == 0 || name == "index.txt" ? null : Server.DataFile(Path.Combine("records", name));
            request.Server.Log($"web record file {request.Path}: {(path == null ? "not found" : "sent")}");
            if (path == null) return HttpResponse.NotFound(request.Path);
            return HttpResponse.Bytes(File.ReadAllBytes(path), "text/plain; charset=utf-8");
        }
    }
}
