/*
 * Holds a module project's settings and contents and converts them to and from a binary layout
 * that starts with a five-character header and a version. write emits the fields in a fixed order
 * and load reads them back in that order, handing nested parts to DModDllItem, DModData,
 * DModTrigger, DModJs, DModRes and DModUI. The static code records the version of the last loaded
 * file and is read by DModTriggerArgs during parsing, so load sets it before any triggers are
 * read. getAutoKey and getCode build random keys.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using GarneLix.Root;

namespace GarneLix.mod
{
    //模块项目类
    [Serializable]
    public class DModProject
    {
        /// <summary>
        /// Shared by all instances: the static constructor sets 101 and each load overwrites it,
        /// which affects how later trigger arguments are parsed.
        /// </summary>
        public static int code;
        /// <summary>
        /// Per-instance copy of the loaded version; DModOut checks it to decide whether a UI
        /// section follows.
        /// </summary>
        public int codeNow;

        public string projectKey;
        public string savePath;

        public string name;   // 模块名
        public string ver;    // 模块版本
        public int type;      // 模块性质
        public string key;    //项目密钥

        //引用DLL
        public List<DModDllItem> fromDll;

        //支持的平台
        public bool pPc;
        public bool pWeb;
        public bool pAndroid;
        public bool pIOS;
        public bool pWexin;

        public string msg;

        public bool isSelfWin;

        public int dllIndex;
        public string dllNameSpace;

        public List<DModData> data;
        public List<DModTrigger> triggers;
        public DModJs js;
        public DModRes res;
        public DModUI uis;

        public string getAutoKey()
        {
            // Eight random characters, the value of RF.GetTime(), then eight more random
            // characters.
            return getCode(8) + RF.GetTime().ToString() + getCode(8);
        }

        public string getCode(int num)
        {
            string str = "0123456789abcdefghigkmnopqrstuvwxyzABCDEFGHIGKLMNOPQRSTUVWXYZ";
            string code = "";
            using (RNGCryptoServiceProvider r = new RNGCryptoServiceProvider())
            {
                byte[] buf = new byte[4];
                for (int i = 0; i < num; i++)
                {
                    r.GetBytes(buf);
                    // str holds 61 characters, so the modulus is 59 and k falls in 0..58; the
                    // final "YZ" is never picked.
                    int k = (int)(BitConverter.ToUInt32(buf, 0) % (uint)(str.Length - 2));
                    code += str.Substring(k, 1);
                }
            }
            return code;
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aMString("iFMOD", -1); //文件头
            // Version 101 is always written, so re-saving a file loaded as version 100 produces
            // the newer layout, including the UI section.
            wd.aInt(101, -1);
            wd.aString(projectKey, -1);
            wd.aString(name, -1);
            wd.aString(ver, -1);
            wd.aInt(type, -1);
            wd.aString(key, -1);

            wd.aInt(fromDll.Count, -1);
            for (int i = 0; i < fromDll.Count; i++)
            {
                wd.aByte(fromDll[i].write(), -1);
            }

            wd.aBool(pPc, -1);
            wd.aBool(pWeb, -1);
            wd.aBool(pAndroid, -1);
            wd.aBool(pIOS, -1);
            wd.aBool(pWexin, -1);

            wd.aString(msg, -1);

            wd.aBool(isSelfWin, -1);

            wd.aInt(dllIndex, -1);
            wd.aString(dllNameSpace, -1);

            wd.aInt(data.Count, -1);
            for (int i = 0; i < data.Count; i++)
            {
                wd.aByte(data[i].write(), -1);
            }

            wd.aInt(triggers.Count, -1);
            for (int i = 0; i < triggers.Count; i++)
            {
                wd.aByte(triggers[i].write(), -1);
            }

            // These three sections come last; load reads the UI section only when code is 101 or
            // more.
            wd.aByte(js.write(), -1);
            wd.aByte(res.write(), -1);
            wd.aByte(uis.write(), -1);

            return wd.getByts();
        }

        public void save(string path)
        {
            WriteData.writeFile(write(), path);
        }

        public DModTrigger FindTrigger(string key)
        {
            for (int i = 0; i < triggers.Count; i++)
            {
                // Returns the first trigger whose key matches, or null when none does.
                if (triggers[i].key == key)
                {
                    return triggers[i];
                }
            }

            return null;
        }

        public void load(string path)
        {
            ReadData rd = new ReadData(path);
            load(rd);
        }

        public void load(ReadData rd)
        {
            // The header picks the version: "iFMOD" is followed by an explicit version int,
            // ".iFMO" means 100 with no int, and anything else returns leaving the constructor
            // defaults in place.
            string fh = rd.ReadMs(5);
            if (fh == "iFMOD")
            {
                code = rd.ReadInt(); //模块版本识别
                codeNow = code; //用于兼容旧版
            }
            else if (fh == ".iFMO")
            {
                code = 100;
                codeNow = code;
            }
            else
            {
                return;
            }

            projectKey = rd.ReadString();
            name = rd.ReadString();
            ver = rd.ReadString();
            type = rd.ReadInt();
            key = rd.ReadString();

            int n = rd.ReadInt();
            for (int i = 0; i < n; i++)
            {
                // load appends to fromDll, data and triggers rather than clearing them, so it
                // expects a freshly constructed instance.
                fromDll.Add(new DModDllItem(rd));
            }

            pPc = rd.ReadBool();
            pWeb = rd.ReadBool();
            pAndroid = rd.ReadBool();
            pIOS = rd.ReadBool();
            pWexin = rd.ReadBool();

            msg = rd.ReadString();

            isSelfWin = rd.ReadBool();

            dllIndex = rd.ReadInt();
            dllNameSpace = rd.ReadString();

            n = rd.ReadInt();
            for (int i = 0; i < n; i++)
            {
                data.Add(new DModData(rd));
            }

            n = rd.ReadInt();
            for (int i = 0; i < n; i++)
            {
                // code has already been set above, and DModTriggerArgs reads it to know whether
                // defValue is present.
                triggers.Add(new DModTrigger(rd));
            }

            js = new DModJs(rd);
            res = new DModRes(rd);

            // Files before version 101 have no UI section, so an empty DModUI is used.
            if (!(code < 101))
                uis = new DModUI(rd);
            else
                uis = new DModUI();
        }

        public DModProject()
        {
            // New projects take the current layout version, 101.
            codeNow = 101;
            projectKey = "";
            savePath = "";
            name = RF.T("模块名称");
            ver = "安装";
            type = -1;
            key = "";
            fromDll = new List<DModDllItem>();
            pPc = true;
            pWeb = false;
            pAndroid = false;
            pIOS = false;
            pWexin = false;
            msg = "";
            isSelfWin = false;
            dllIndex = -1;
            dllNameSpace = "";
            data = new List<DModData>();
            triggers = new List<DModTrigger>();
            js = new DModJs();
            res = new DModRes();
            uis = new DModUI();
        }

        static DModProject()
        {
            code = 101;
        }
    }
}
