using GarneLix.Root;
using System;

namespace GarneLix.Data
{
    /// <summary>
    /// 地图背景资源
    /// </summary>
    [Serializable]
    public class DResMap
    {
        public short id;
        public string name;

        public DResMap(ReadData rd)
        {
            id = rd.ReadShort();
            name = rd.ReadString();
        }

        public override string ToString()
        {
            return id.ToString().PadLeft(5, '0') + " " + name;
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aShort(id);
            wd.aString(name);
            return wd.getByts();
        }
    }
}
