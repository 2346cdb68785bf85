using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GarneLix.Tests.Editor
{
    // RN's calls all go through RN.Send, which Mono cannot compile: its catch shows WPF's MessageBox (RN.cs:46). The tests
    // post the fields RN.Send posts (RN.cs:17-33) to the API stand-in at RN.baseUrl and read the answer as RN.Send does (DJo).
    // The stand-in runs as its own process: started inside the Mono test host, its answers (queued to the thread pool) never ran.
    public class ApiTests : IDisposable
    {
        readonly Process api;

        public ApiTests()
        {
            string data = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName, "data.json");
            File.WriteAllText(data, @"{ ""accounts"": [ { ""uid"": 1001, ""username"": ""demo"", ""password"": ""pw1"", ""steam_id"": """", ""isRN"": 0 } ],
                ""items"": [ { ""id"": 7, ""uid"": 1001, ""type"": 0, ""name"": ""tiles"", ""price"": 10, ""status"": 10 } ],
                ""index"": { ""pis"": [ 7 ], ""icons"": [], ""recommend"": [] } }");
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string exe = typeof(ApiServer.Server).Assembly.Location, args = "\"" + data + "\" " + port;
            bool mono = Type.GetType("Mono.Runtime") != null;
            api = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + args : args) { UseShellExecute = false, RedirectStandardOutput = true });
            api.StandardOutput.ReadLine(); // printed once it listens
            RN.baseUrl = "http://127.0.0.1:" + port + "/api/";
        }

        public void Dispose() { api.Kill(); api.Dispose(); }

        static DJo Send(string url, params string[] map)
        {
            string param = string.Concat(Enumerable.Range(0, map.Length / 2).Select(i => "&" + map[2 * i] + "=" + WebUtility.UrlEncode(map[2 * i + 1])));
            using (var web = new WebClient { Encoding = Encoding.UTF8 })
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return new DJo((JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(web.UploadString(RN.baseUrl + url, param.Substring(1))));
            }
        }

        // What WLogo.Login_Completed does with the answer of RN.Login (WLogo.xaml.cs:133-164): the user, then the token check.
        static DUser LoggedIn(DJo result)
        {
            var user = new DUser
            {
                uid = result.json.Value<int>(Strings.Get(11370)), username = result.json.Value<string>(Strings.Get(11380)),
                fb = result.json.Value<int>(Strings.Get(11400)), buyTime = result.json.Value<int>(Strings.Get(5814)),
                months = result.json.Value<int>(Strings.Get(5824)), token = result.json.Value<string>(Strings.Get(11406))
            };
            string[] parts = RF.Decrypt(user.token.ToCharArray()).Split('_');
            return parts[0] == Strings.Get(11406) && parts[2] == user.uid.ToString() ? user : null;
        }

        [Fact]
        public void KnownAccountLogsInAndPassesTheTokenCheck()
        {
            DJo result = Send("User/Login", "username", "demo", "password", "pw1");
            Assert.Equal(1, result.code);
            DUser user = LoggedIn(result);
            Assert.NotNull(user);
            Assert.Equal(new object[] { 1001, "demo", false }, new object[] { user.uid, user.username, user.isActivity });

            Assert.NotEqual(1, Send("User/Login", "username", "demo", "password", "pw2").code);
            result.json["token"] = "token_1_1001"; // not encrypted with the editor's key
            Assert.Null(LoggedIn(result));
            result.json["token"] = RF.Decrypt("token_1_1002".ToCharArray()); // another user's token
            Assert.Null(LoggedIn(result));
        }

        [Fact]
        public void ShopListsAndShowsItemsButRefusesPurchaseAndActivationCodes()
        {
            DJo index = Send("File/ShopIndex_p", "0", "0"); // RN.ShopIndex for an ACT/ARPG project reads RV.NowProject first (RN.cs:159)
            Assert.Equal(new[] { "tiles" }, index.json.Value<JArray>("pis").Select(i => i.Value<string>("name")));
            DJo details = Send("File/ShopDetails", "id", "7");
            Assert.Equal(10f, details.json.Value<float>("price"));
            Assert.NotEqual(1, Send("File/ShopDetails", "id", "8").code);

            string token = LoggedIn(Send("User/Login", "username", "demo", "password", "pw1")).token;
            Assert.Equal(-4, Send("File/BuyItem", "token", token, "id", "7").code); // SWDetails.xaml.cs:498: not enough F-coins
            Assert.Equal(-1, Send("File/BuyItem", "token", "", "id", "7").code);    // :486: not logged in
            Assert.NotEqual(1, Send("User/CodeActivity", "token", token, "code", "A-B-C-D-E").code); // RN.CodeActivity reads RV.TUser (RN.cs:64)
        }

        [Fact]
        public void UserIsActiveOnlyWhenPaidAndNotExpired()
        {
            long now = RF.GetTimePHP();
            Assert.Equal(new[] { false, false, false, true, true },
                new[] { -1, 0, (int)now - 60, (int)now + 3600, -999 }.Select(t => new DUser { buyTime = t }.isActivity));
        }
    }
}
