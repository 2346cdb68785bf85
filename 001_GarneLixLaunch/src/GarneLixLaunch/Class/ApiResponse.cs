/*
 * Wraps a server JSON reply of the shape code, msg, time, data, or stands in for a failed request
 * with code -1.
 */
using Newtonsoft.Json.Linq;

namespace GarneLixLaunch
{
    public class ApiResponse
    {
        public int Code;
        public string msg;
        public int time;
        public JObject json;
        public ApiResponse(JObject json)
        {
            this.Code = json.Value<int>("code");
            this.msg = json.Value<string>("msg");
            this.time = json.Value<int>("time");
            // Only the "data" object is kept; callers read their fields from it.
            this.json = json.Value<JObject>("data");
        }

        public ApiResponse()
        {
            this.Code = -1;
            this.msg = "网络请求失败";
            this.time = 0;
            this.json = null;
        }
    }
}
