/*
 * Holds the settings of one UI group control, beyond those kept by DUICtrlBase, and converts them
 * to and from the program's binary form. The key-only constructor fills in defaults, the ReadData
 * constructor loads the fields, and write saves them.
 */
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.SelfUI.Data
{
    [System.Serializable]
    public class DUIGroup : DUICtrlBase
    {
        public int id;
        public string obj;
        public DIf ifs;
        public int dx;
        public int dy;
        public short r_num;
        public short column;
        public int pwidth;
        public int pheight;

        public DUIGroup(string key)
            : base(key)
        {
            this.id = 0;
            this.obj = "customUI";
            this.ifs = new DIf();
            this.dx = 85;
            this.dy = 85;
            this.r_num = 10;
            this.column = 4;
            this.pwidth = 80;
            this.pheight = 80;
        }

        public DUIGroup(ReadData rd)
            :base (rd)
        {
            this.id = rd.ReadInt();
            this.obj = rd.ReadString();
            this.ifs = new DIf(rd);
            this.dx = rd.ReadInt();
            this.dy = rd.ReadInt();
            this.r_num = rd.ReadShort();
            this.column = rd.ReadShort();
            this.pwidth = rd.ReadInt();
            this.pheight = rd.ReadInt();
        }

        /// <summary>
        /// Writes a short 10 first, then the base bytes, then each field in exactly the order the
        /// ReadData constructor reads them, so changing one order without the other breaks loading
        /// of saved data. That constructor does not read the leading short itself.
        /// </summary>
        public override byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aShort(10);
            wd.aByte(base.write());
            wd.aInt(id);
            wd.aString(obj);
            wd.aByte(this.ifs.write());
            wd.aInt(dx);
            wd.aInt(dy);
            wd.aShort(r_num);
            wd.aShort(column);
            wd.aInt(pwidth);
            wd.aInt(pheight);
            return wd.getByts();
        }
    }
}
