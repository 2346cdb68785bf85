/*
 * Posts form-encoded requests to a server whose base address comes from application settings, and
 * parses each JSON reply into a DJo. Every public method names a server path and a flat list of
 * key/value strings and funnels them through Send. Callers in this class check the reply's code
 * field and treat 1 as success. Several methods also read shared state from RV, such as the
 * current token, uid, project game type and language. Calls block until the reply is read, and a
 * failed request shows a message box before returning.
 */
using GarneLix.Data;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;

namespace GarneLix.Root
{
    public class RN
    {
        /// <summary>
        /// Read once at type initialization; paths such as "User/Login" are appended with no
        /// separator, so the setting must already end with one.
        /// </summary>
        public static string baseUrl = System.Configuration.ConfigurationManager.AppSettings["baseUrl"];
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo Send(string url, params string[] map)
        {
            string param = "";
            for (int i = 0; i < map.Length; i++)
            {
                // Only values are URL-encoded, keys are not; e.g. ("phone", "1 2") appends
                // "&phone=1+2".
                param += "&" + map[i] + "=" + WebUtility.UrlEncode(map[i + 1]);
                i++;
            }
            // Drops the leading '&'. With an empty map this throws, so endpoints with nothing to
            // send still pass the pair "0", "0".
            param = param.Substring(1);
            string resPath = baseUrl + url;
            // Only the address is logged; the form body is not.
            RF.Log(baseUrl + url);
            // Runs before the try block, so a malformed address throws to the caller instead of
            // producing a message box.
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(resPath);
            httpWebRequest.UserAgent = "VelveVia";
            httpWebRequest.KeepAlive = false;
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(param);
                // The body must be fully written and the request stream disposed before
                // GetResponse is called.
                using (Stream requestStream = httpWebRequest.GetRequestStream()) requestStream.Write(body, 0, body.Length);
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader streamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
                string str = streamReader.ReadToEnd();
                streamReader.Close();
                responseStream.Close();
                // Both a non-JSON reply and a top-level JSON array throw here and end up in the
                // catch below.
                JObject jObject = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str);
                return new DJo(jObject);
            }
            catch (Exception e)
            {
                // Any failure from writing the body through parsing lands here; the user sees the
                // exception details and the caller still receives a DJo, built from a fixed text
                // instead of a reply.
                MessageBox.Show(e.Message + "\n" + e.StackTrace + "\n" + e.Source);
                return new DJo("请检查网络设置");
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetCode(string phone)
        {
            DJo json = Send("User/GetCode","phone",phone);
            if (json.code == 1)
            {
                return true;
            }
            // Any code other than 1 shows the server's msg before reporting false.
            RF.ShowTips(json.msg);
            return false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo CodeActivity(string code)
        {
            // The token comes from RV.TUser rather than from a parameter, so a user must already
            // be set there.
            DJo json = Send("User/CodeActivity", "token", RV.TUser.token,"code",code);
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo Login(string username, string password)
        {
            DJo json = Send("User/Login", "username", username, "password", password);
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo LoginSteam(string steamID)
        {
            DJo json = Send("User/LoginSteam", "steam_id", steamID);
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo RegisterSteam(string name, string pass, string email, string steamID)
        {
            DJo json = Send("User/RegisterSteam", "username", name, "password", pass, "email", email, "steam_id", steamID);
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo FindRName(string token)
        {
            DJo json = Send("User/FindRName", "token", token);
            // Failures return null instead of the reply, so callers must null-check.
            if (json.code == 1)
            {
                return json;
            }
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetRName(string token,string name, string code, string phone, string p1,string p2, string p3)
        {
            // p1, p2 and p3 are sent as position1, position2 and position3; the reply's message is
            // discarded and only success is reported.
            DJo json = Send("User/GetRName", "token", token, "name", name, "code",code,"phone",phone,"position1",p1,"position2",p2,"position3",p3);
            if (json.code == 1)
            {
                return true;
            }
            return false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool NextToken(string token)
        {
            DJo json = Send("User/NextToken", "token", token);
            if (json.code == 1)
            {
                // The returned token is decrypted with RF.Decrypt and split on '_'. It is accepted
                // only when the first part is "token" and the third equals the current uid, e.g.
                // "token_x_42" with uid 42 gives true. Fewer than three parts throw
                // IndexOutOfRangeException, which is outside Send's try and reaches the caller.
                string jtoken = ((JObject)json.json).Value<string>("token");
                string baseUid = RF.Decrypt(jtoken.ToCharArray());
                string[] baseOuts = baseUid.Split('_');
                if (baseOuts[0] == "token" && baseOuts[2] == RV.TUser.uid.ToString())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string RegisterOrLogin(string phone,string code,string uk)
        {
            DJo json = Send("User/RegisterOrLogin", "phone", phone,"code",code,"uk",uk);
            if (json.code == 1)
            {
                // On success the "code" field of the reply is the result; otherwise a tip is shown
                // and null returned.
                return ((JObject)json.json).Value<string>("code");
            }
            RF.ShowTips(json.msg);
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int UpRes(string token, int type, string name, string msg, float price, int sole,int sort1, int sort2,string keyword,int copyright_ascription, string copyright_file, string disclaimer, string icon, string preview_file, string file, string suffix,int id,long file_size,string preview_name,int useType,int language)
        {
            // Numbers are converted with ToString() in the current culture, so price may be sent
            // with a comma decimal separator under some locales.
            DJo json = Send("File/UpRes", "token", token, "type", type.ToString(), "name", name, "msg", msg,"price",price.ToString(),"sole",sole.ToString(),"sort1",sort1.ToString(),"sort2",sort2.ToString(),"keyword",keyword,"copyright_ascription",copyright_ascription.ToString(),"copyright_file",copyright_file,"disclaimer",disclaimer,"icon", icon, "preview_file", preview_file, "file", file, "suffix", suffix,"id",id.ToString(),"file_size",file_size.ToString(),"preview_name",preview_name,"use_type",useType.ToString(),"language",language.ToString());
            if (json.code == 1)
            {
                // Success and failure both end up returning json.code.
                return 1;
            }
            return json.code;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo FindSelfShop(string token)
        {
            DJo json = Send("File/FindSelfShop", "token", token);
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo ShopIndex()
        {
            DJo json = null;
            // Game type 2 selects File/ShopIndex or File/ShopIndex_en, any other type
            // File/ShopIndex_p or File/ShopIndex_pen. Within each, language 2 picks the suffixed
            // variant and every other value, 1 included, falls back to the first.
            if (RV.NowProject.gameType == 2)
            {
                if(RV.TInfo.language == 1)
                {
                    json = Send("File/ShopIndex", "0", "0");
                } else if (RV.TInfo.language == 2)
                {
                    json = Send("File/ShopIndex_en", "0", "0");
                }
                else
                {
                    json = Send("File/ShopIndex", "0", "0");
                }
            } else
            {
                if (RV.TInfo.language == 1)
                {
                    json = Send("File/ShopIndex_p", "0", "0");
                }
                else if (RV.TInfo.language == 2)
                {
                    json = Send("File/ShopIndex_pen", "0", "0");
                }
                else
                {
                    json = Send("File/ShopIndex_p", "0", "0");
                }
            }
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo ShopDetails(int id)
        {
            DJo json = Send("File/ShopDetails", "id", id.ToString());
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo BuyItem(string token, int id)
        {
            DJo json = Send("File/BuyItem", "token", token, "id", id.ToString());
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo DownItem(string token, int id)
        {
            DJo json = Send("File/DownItem", "token", token, "id", id.ToString());
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo FindNum()
        {
            DJo json = Send("File/FindNum", "0", "0");
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo GetMeMoney(string token, float money,string name,string bank_name,string bank_card)
        {

            // money.ToString() follows the current culture's decimal separator.
            DJo json = Send("File/GetMeMoney", "token", token,"money",money.ToString(),"name",name,"bank_name",bank_name,"bank_card",bank_card);
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo LookShop(int action,int page,int type, int sort1, int sort2, string key,int uid,int userType,int language)
        {
            // Every filter is always sent; key is passed as given, so the keyword is URL-encoded
            // by Send.
            DJo json = Send("File/LookShop", "action", action.ToString(), "page", page.ToString(), "type", type.ToString(), "sort1", sort1.ToString(), "sort2", sort2.ToString(), "key", key, "uid", uid.ToString(),"user_type",userType.ToString(),"language",language.ToString());
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo LookShop(int action, int page, string keys)
        {
            // This overload sends only a combined "keys" value in place of the individual filters
            // of the other LookShop.
            DJo json = Send("File/LookShop", "action", action.ToString(), "page", page.ToString(), "keys", keys);
            return json;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo FindOrder(string token)
        {
            // The reply is passed back unchecked; callers inspect its code themselves.
            DJo json = Send("File/FindOrder", "token", token);
            return json;
        }
    }
}
