/*
 * Holds shared paths and a small HTTP client. Send builds a GET query from alternating name/value
 * arguments, appends it to baseUrl plus the endpoint path, and wraps the JSON reply in an
 * ApiResponse, falling back to the code -1 response when the body is not a JSON object. The getCof
 * methods and LoginForMac are fixed calls to particular endpoints.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarneLixLaunch
{
    public class IVal
    {
        public static string BasePath = "";
        public static string StartPath = "";
    }

    public class ApiClient
    {
        /// <summary>
        /// Read from the app config's baseUrl setting, with a built-in default when it is absent.
        /// </summary>
        public static string baseUrl = ConfigurationManager.AppSettings["baseUrl"] ?? "https://server.example/";

        public static ApiResponse Send(string url, params string[] map)
        {
            String pam = "";
            for (int i = 0; i < map.Length; i++)
            {
                // map is consumed in pairs: i names the key, i + 1 its value, and the extra i++
                // skips the value. Example: ("function", "x y") gives "&function=x+y".
                pam = pam + "&" + map[i] + "=" + WebUtility.UrlEncode(map[i + 1]);
                i++;
            }
            // Drops the leading "&" before adding "?".
            pam = pam.Substring(1);
            pam = "?" + pam;
            string requrl = baseUrl + url + pam;

            HttpWebRequest MyReq = (HttpWebRequest)WebRequest.Create(requrl);
            MyReq.Method = "GET";
            HttpWebResponse HttpWResp = (HttpWebResponse)MyReq.GetResponse();

            Stream MyStream = HttpWResp.GetResponseStream();
            StreamReader MyReader = new StreamReader(MyStream, Encoding.GetEncoding("utf-8"));
            string result = MyReader.ReadToEnd();

            MyReader.Close();
            MyStream.Close();
            try
            {
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(result);
                return new ApiResponse(jsonObj);
            }
            catch (Exception)
            {
                return new ApiResponse();
            }
        }

        public static ApiResponse getCofDebug()
        {
            ApiResponse djo = Send("game/debug.php", "auth_key", "21");
            return djo;
        }

        public static ApiResponse getCof()
        {
            ApiResponse djo = Send("game/main.php", "auth_key", "21");
            return djo;
        }

        public static ApiResponse getCofSteam()
        {
            ApiResponse djo = Send("steam/Main.php", "auth_key", "21");
            return djo;
        }

        /// <summary>
        /// Mac登录 永久转Userid
        /// </summary>
        public static string LoginForMac(string mac)
        {
            ApiResponse djo = Send("Control/MacServices.php", "function", mac);
            // Code 1 returns the data object's time field as text; otherwise the server's msg is
            // returned.
            if (djo.Code == 1)
            {
                return "" + djo.json.Value<int>("time");
            }
            else
            {
                return djo.msg;
            }
        }
    }
}
