/*
 * Keeps the editor's local settings, login details and recent-project history, and stores them as
 * JSON in tools.json in the application base directory. load() returns the stored settings, or a
 * default object when the file is absent. save() writes the current object back over that file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GarneLix.Data
{
    //本地存储
    public class DTools
    {

        public DUser user;
        public List<pjmin> oldpj;
        public bool isMaxWin;
        public int teachIndex;
        public int lastMapId;
        public bool setHelp;
        public bool isAutoLogin;
        public bool isSavePass;
        public string userName;
        public string password;
        public Dictionary<int, string> downPack;
        public string downPath;
        public int language;

        /// <summary>
        /// Defaults used on a first run. Json.NET also calls this constructor when loading, so
        /// settings missing from the file keep these values.
        /// </summary>
        public DTools()
        {
            isMaxWin = false;
            teachIndex = 0;
            lastMapId = 1;
            setHelp = false;
            language = 0;

            user = new DUser();
            oldpj = new List<pjmin>();
            teachIndex = 0;
            lastMapId = 1;
            setHelp = false;
            isAutoLogin = false;
            isSavePass = false;
            userName = "";
            password = "";
            downPack = new Dictionary<int, string>();
            downPath = AppDomain.CurrentDomain.BaseDirectory + "\\savedata\\";
        }


        public void save()
        {
            string p = AppDomain.CurrentDomain.BaseDirectory + "\\tools.json";
            // A missing file is first created empty. WriteAllText then replaces its whole content
            // with the serialised public fields and properties of this object.
            if (!File.Exists(p))
            {
                var fs = new FileStream(p, FileMode.Create, FileAccess.ReadWrite);
                fs.Close();
            }

            File.WriteAllText(p, Newtonsoft.Json.JsonConvert.SerializeObject(this));
        }

        public static DTools load()
        {
            string p = AppDomain.CurrentDomain.BaseDirectory + "\\tools.json";
            if (File.Exists(p))
            {

                return Newtonsoft.Json.JsonConvert.DeserializeObject<DTools>(File.ReadAllText(p));
            }
            else
            {
                return new DTools();
            }
        }
        //历史记录
        public class pjmin
        {
            private string name;
            public string projectKey;
            //项目路径
            public string workPath;
            /// <summary>
            /// Milliseconds counted from the local-time epoch start that setTime builds. ToTime
            /// adds them back to that same point and formats the result as yyyy-MM-dd HH:mm:ss, so
            /// 90000 comes out 1 minute 30 seconds later.
            /// </summary>
            public long time;

            public string ToTime()
            {
                return (TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddMilliseconds(time)).ToString("yyyy-MM-dd HH:mm:ss");
            }

            public void setTime()
            {
                DateTime Jan1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                // Both sides use local time, so the stored count matches the start point that
                // ToTime adds it back to.
                time = (long)(DateTime.Now - Jan1970).TotalMilliseconds;
            }

            public string Name
            {
                get
                {
                    return name;
                }

                set
                {
                    name = value;
                }
            }

            public string Time
            {
                get
                {
                    return ToTime();
                }
            }
            /// <summary>
            /// Gives the first character of the name for display, or an empty string when the name
            /// is empty.
            /// </summary>
            public string Header
            {
                get
                {
                    if (name.Length > 0)
                    {
                        return name.Substring(0, 1);
                    }
                    else
                    {
                        return "";
                    }
                }
            }
        }
    }
}
