/*
 * Wraps a JSON reply, reading code, msg, time and payload from keys c, m, t and j. The string
 * constructor instead builds a failure result with code -1 and no payload.
 */
namespace GarneLix.Data
{
    public class DJo
    {
        public int code;

        public string msg;
        
        public int time;

        public Newtonsoft.Json.Linq.JObject json;

        public DJo(Newtonsoft.Json.Linq.JObject json)
        {
            this.code = json.Value<int>("c");
            this.msg = json.Value<string>("m");
            this.time = json.Value<int>("t");
            this.json = json.Value<Newtonsoft.Json.Linq.JObject>("j");
        }

        public DJo(string msg = "Network exception, request failed")
        {
            code = -1;
            this.msg = msg;
            time = 0;
            json = null;
        }
    }
}
