using GarneLix.Root;
using System;

namespace GarneLix.Data
{
    /// <summary>
    /// 工程信息里的分类记录（最近使用的角色名等）
    /// </summary>
    [Serializable]
    public class PClassify
    {
        public string name;

        public PClassify(string name = "")
        {
            this.name = name;
        }

        public PClassify(ReadData rd)
        {
            name = rd.ReadString();
        }

        public override string ToString()
        {
            return name;
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aString(name);
            return wd.getByts();
        }
    }
}
