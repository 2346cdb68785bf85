// Stand-in for the GarneLix editor's account, shop and payment service (RN.baseUrl; the real one is not here).
// Answers every endpoint RN calls as JSON {c, m, t, j} (the editor's DJo). It keeps the accounts and shop items of a
// data file (data.json beside it, or the file named); a login with a known account gets a token of the form the editor
// checks ("token_<n>_<uid>" XOR "112000S"; WLogo reads buy_url/teach, WSteamLogin buyUrl/teachUrl). It sells nothing:
// every purchase, VIP, activation code, order and withdrawal is answered unpaid or refused, and every user it answers
// has buyTime 0 (not active), 0 F-coins and no bought items.
// Files put to oss/<key> are kept under oss/ beside the data file and served back. Listens on 127.0.0.1 only.
// Usage: ApiServer.exe [data file=data.json] [port=8090]   (the editor's baseUrl is then http://127.0.0.1:8090/api/)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public class Server
    {
        public readonly string Url;
        readonly string file, oss;
        readonly JObject data;
        readonly Dictionary<string, int> tokens = new Dictionary<string, int>();
        readonly HttpListener http = new HttpListener();

        public Server(string dataFile, int port)
        {
            file = Path.GetFullPath(dataFile);
            oss = Path.Combine(Path.GetDirectoryName(file), "oss");
            data = JObject.Parse(File.ReadAllText(file));
            Url = "http://127.0.0.1:" + port + "/api/";
            http.Prefixes.Add(Url);
        }

        public void Start()
        {
            http.Start();
            new Thread(() =>
            {
                try { while (true) { var c = http.GetContext(); ThreadPool.QueueUserWorkItem(_ => Answer(c)); } }
                catch (Exception) when (!http.IsListening) { }
            }) { IsBackground = true }.Start();
        }

        JArray Accounts => (JArray)data["accounts"];
        JArray Items => (JArray)data["items"];
        JObject Item(int id) => Items.Cast<JObject>().FirstOrDefault(i => (int)i["id"] == id);
        JObject User(string token) => token != null && tokens.TryGetValue(token, out int uid) ? Accounts.Cast<JObject>().First(a => (int)a["uid"] == uid) : null;
        void Save() => File.WriteAllText(file, data.ToString());

        static JObject Jo(int c, string m, JToken j = null) =>
            new JObject { ["c"] = c, ["m"] = m, ["t"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["j"] = j };

        void Answer(HttpListenerContext c)
        {
            byte[] body;
            string path = c.Request.Url.AbsolutePath.Substring(c.Request.Url.AbsolutePath.IndexOf("/api/") + 5);
            try
            {
                if (path.StartsWith("oss/"))
                {
                    string f = Path.GetFullPath(Path.Combine(oss, path.Substring(4)));
                    if (!f.StartsWith(oss + Path.DirectorySeparatorChar)) { c.Response.StatusCode = 403; body = new byte[0]; }
                    else if (c.Request.HttpMethod == "PUT")
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(f));
                        using (var fs = File.Create(f)) c.Request.InputStream.CopyTo(fs);
                        body = new byte[0];
                    }
                    else if (File.Exists(f)) body = File.ReadAllBytes(f);
                    else { c.Response.StatusCode = 404; body = new byte[0]; }
                }
                else
                {
                    JObject r;
                    var form = System.Web.HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd()); // RN.Send posts its fields
                    lock (data) r = Call(path, form);
                    c.Response.ContentType = "application/json; charset=utf-8";
                    body = Encoding.UTF8.GetBytes(r.ToString(Newtonsoft.Json.Formatting.None));
                }
            }
            catch (Exception e) { c.Response.StatusCode = 500; body = Encoding.UTF8.GetBytes(e.Message); }
            c.Response.ContentLength64 = body.Length;
            c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.Close();
        }

        JObject Call(string path, System.Collections.Specialized.NameValueCollection q)
        {
            JObject user = User(q["token"]);
            switch (path)
            {
                case "User/Login":
                    user = Accounts.Cast<JObject>().FirstOrDefault(a => (string)a["username"] == q["username"] && (string)a["password"] == q["password"]);
                    return user == null ? Jo(-1, "用户名或密码错误") : Jo(1, "", LoginData(user));
                case "User/LoginSteam":
                    user = Accounts.Cast<JObject>().FirstOrDefault(a => q["steam_id"] != "" && (string)a["steam_id"] == q["steam_id"]);
                    return user == null ? Jo(-3355, "请注册账号") : Jo(1, "", LoginData(user));
                case "User/RegisterSteam":
                    if (Accounts.Any(a => (string)a["username"] == q["username"] || (string)a["steam_id"] == q["steam_id"])) return Jo(-1, "该账号已存在");
                    Accounts.Add(new JObject { ["uid"] = Accounts.Select(a => (int)a["uid"]).DefaultIfEmpty(1000).Max() + 1, ["username"] = q["username"],
                        ["password"] = q["password"], ["email"] = q["email"], ["steam_id"] = q["steam_id"], ["isRN"] = 0 });
                    Save();
                    return Jo(1, "");
                case "User/NextToken":
                    return user == null ? Jo(-1, "请重新登录") : Jo(1, "", new JObject { ["token"] = Token((int)user["uid"]) });
                case "User/FindRName":
                    return user == null ? Jo(-1, "请重新登录") : Jo(1, "", new JObject { ["code"] = user["isRN"], ["ramStr"] = "", ["self_fb"] = 0, ["name"] = user["username"] });
                case "User/GetRName":
                    if (user == null) return Jo(-1, "请重新登录");
                    user["isRN"] = 1;
                    Save();
                    return Jo(1, "");
                case "User/GetCode":
                case "User/RegisterOrLogin":
                    return Jo(-1, "手机登录不可用");
                case "User/CodeActivity":
                    return Jo(-1, "激活码无效");
                case "File/ShopIndex":
                case "File/ShopIndex_en":
                case "File/ShopIndex_p":
                case "File/ShopIndex_pen":
                    var index = (JObject)data["index"].DeepClone();
                    foreach (string k in new[] { "pis", "icons", "recommend" })
                        index[k] = new JArray(index[k].Select(id => Item((int)id)).Where(i => i != null));
                    return Jo(1, "", index);
                case "File/LookShop":
                    return LookShop(q);
                case "File/ShopDetails":
                    JObject item = Item(int.Parse(q["id"]));
                    return item == null ? Jo(-1, "该作品不存在") : Jo(1, "", item);
                case "File/BuyItem":
                    return user == null ? Jo(-1, "请先登录") : Jo(-4, "F币不足");
                case "File/DownItem":
                    return user == null ? Jo(-1, "请先登录") : Item(int.Parse(q["id"])) == null ? Jo(-4, "文件不存在") : Jo(-3, "未购买该作品");
                case "File/FindSelfShop":
                    return user == null ? Jo(-1, "请先登录") : Jo(1, "", new JObject { ["items"] = new JArray(Items.Where(i => (int)i["uid"] == (int)user["uid"])) });
                case "File/UpRes":
                    return user == null ? Jo(-1, "请先登录") : UpRes(user, q);
                case "File/FindNum":
                    return Jo(1, "", new JObject { ["num"] = 0, ["value"] = 0, ["text"] = "提现不可用" });
                case "File/GetMeMoney":
                    return Jo(-3, "提现不可用");
                case "File/FindOrder":
                    return Jo(-1, "暂未到账");
            }
            return Jo(-1, "未知接口: " + path);
        }

        JObject LoginData(JObject user) => new JObject
        {
            ["uid"] = user["uid"], ["username"] = user["username"], ["fb"] = 0, ["buyTime"] = 0, ["months"] = 0,
            ["token"] = Token((int)user["uid"]), ["buy_url"] = "", ["buyUrl"] = "", ["qq"] = "", ["teach"] = "", ["teachUrl"] = "", ["isRN"] = user["isRN"],
            ["fb_buy_url"] = "", ["open_self_pay"] = "0", ["buyItems"] = ""
        };

        string Token(int uid)
        {
            char[] t = ("token_" + DateTime.UtcNow.Ticks + "_" + uid).ToCharArray();
            for (int i = 0; i < t.Length; i++) t[i] ^= "112000S"[i % 7];
            tokens[new string(t)] = uid;
            return new string(t);
        }

        JObject LookShop(System.Collections.Specialized.NameValueCollection q)
        {
            int action = int.Parse(q["action"]), page = int.Parse(q["page"]);
            IEnumerable<JObject> r = Items.Cast<JObject>().Where(i => (int)i["status"] == 10);
            if (action == 1)
            {
                int type = int.Parse(q["type"]), s1 = int.Parse(q["sort1"]), s2 = int.Parse(q["sort2"]);
                r = r.Where(i => (int)i["type"] == type && (s1 < 0 || (int)i["sort1"] == s1) && (s2 < 0 || (int)i["sort2"] == s2));
            }
            else if (action == 2) r = r.Where(i => ((string)i["name"]).Contains(q["key"] ?? ""));
            else if (action == 3) r = Enumerable.Empty<JObject>();
            else if (action >= 4) r = r.Where(i => (q["keys"] ?? "").Split(',').Contains((string)i["id"]));
            var all = r.ToList();
            return Jo(1, "", new JObject { ["datas"] = new JArray(all.Skip(page * 12).Take(12)), ["count"] = (all.Count + 11) / 12 });
        }

        JObject UpRes(JObject user, System.Collections.Specialized.NameValueCollection q)
        {
            int id = int.Parse(q["id"]);
            JObject item = Item(id);
            if (item == null)
            {
                item = new JObject { ["id"] = Items.Select(i => (int)i["id"]).DefaultIfEmpty(0).Max() + 1, ["time_upload"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    ["time_update"] = 0, ["times_browse"] = 0, ["times_buy"] = 0, ["discounted_price"] = 0, ["discount_time"] = 0, ["label"] = "", ["userurl"] = "" };
                Items.Add(item);
            }
            else if ((int)item["uid"] != (int)user["uid"]) return Jo(-1, "不是您的作品");
            else item["time_update"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (string k in new[] { "name", "msg", "keyword", "copyright_file", "disclaimer", "icon", "preview_file", "file", "suffix", "preview_name" })
                item[k] = q[k];
            foreach (string k in new[] { "type", "sole", "sort1", "sort2", "copyright_ascription", "language" })
                item[k] = int.Parse(q[k]);
            item["price"] = float.Parse(q["price"], System.Globalization.CultureInfo.InvariantCulture);
            item["file_size"] = long.Parse(q["file_size"]);
            item["userType"] = int.Parse(q["use_type"]);
            item["uid"] = user["uid"]; item["username"] = user["username"]; item["status"] = 2; item["error"] = "";
            Save();
            return Jo(1, "");
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var s = new Server(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"),
                args.Length > 1 ? int.Parse(args[1]) : 8090);
            s.Start();
            Console.WriteLine("GarneLix API stand-in: " + s.Url + " (Ctrl+C ends)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
