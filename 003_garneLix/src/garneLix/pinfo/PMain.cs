using System.Collections.Generic;
using System.IO;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.pinfo
{
    /// <summary>
    /// 工程信息（编辑器自用，发布时不打包）
    /// </summary>
    public class PMain
    {
        public static string FILE = "Main.PInfo";

        public int LAST_MAP_ID;//最后打开的地图
        public bool FILE_SCRIPT;//脚本由 Script 目录生成
        public List<PClassify> enemys;//最近使用的角色名
        public List<PClassify> blocks;//已看过的提示
        public PPack pack;//发布设置

        public PMain()
        {
            LAST_MAP_ID = 1;
            FILE_SCRIPT = false;
            enemys = new List<PClassify>();
            blocks = new List<PClassify>();
            pack = new PPack();
        }

        public PMain(ReadData rd)
        {
            LAST_MAP_ID = rd.ReadInt();
            FILE_SCRIPT = rd.ReadBool();
            enemys = new List<PClassify>();
            int c = rd.ReadInt();
            for (int i = 0; i < c; i++)
            {
                enemys.Add(new PClassify(rd));
            }
            blocks = new List<PClassify>();
            c = rd.ReadInt();
            for (int i = 0; i < c; i++)
            {
                blocks.Add(new PClassify(rd));
            }
            pack = new PPack(rd);
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aInt(LAST_MAP_ID);
            wd.aBool(FILE_SCRIPT);
            wd.aInt(enemys.Count);
            for (int i = 0; i < enemys.Count; i++)
            {
                wd.aByte(enemys[i].write());
            }
            wd.aInt(blocks.Count);
            for (int i = 0; i < blocks.Count; i++)
            {
                wd.aByte(blocks[i].write());
            }
            wd.aByte(pack.write());
            return wd.getByts();
        }

        public void Save()
        {
            WriteData.writeFile(write(), RV.WorkPath + FILE);
        }

        public static PMain Load()
        {
            if (File.Exists(RV.WorkPath + FILE))
            {
                return new PMain(new ReadData(RV.WorkPath + FILE));
            }
            return new PMain();
        }
    }

    /// <summary>
    /// 发布设置
    /// </summary>
    public class PPack
    {
        public string pathPC;
        public string pathWeb;
        public string pathAndroid;
        public string AndroidIcon;
        public string AndroidPackKey;
        public string AndroidPackName;
        public string AndroidPackVer;

        public PPack()
        {
            pathPC = "";
            pathWeb = "";
            pathAndroid = "";
            AndroidIcon = "";
            AndroidPackKey = "";
            AndroidPackName = "";
            AndroidPackVer = "1.0.0.0";
        }

        public PPack(ReadData rd)
        {
            pathPC = rd.ReadString();
            pathWeb = rd.ReadString();
            pathAndroid = rd.ReadString();
            AndroidIcon = rd.ReadString();
            AndroidPackKey = rd.ReadString();
            AndroidPackName = rd.ReadString();
            AndroidPackVer = rd.ReadString();
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aString(pathPC);
            wd.aString(pathWeb);
            wd.aString(pathAndroid);
            wd.aString(AndroidIcon);
            wd.aString(AndroidPackKey);
            wd.aString(AndroidPackName);
            wd.aString(AndroidPackVer);
            return wd.getByts();
        }
    }
}
