/*
 * Stores a picture control's image name, size and further numeric settings on top of the
 * DUICtrlBase data, and reads and writes them as bytes after the base block.
 */
using GarneLix.Root;
using System;

namespace GarneLix.SelfUI.Data
{
    [Serializable]
    public class DUIAutoPic : DUICtrlBase
    {
        public string pic;
        public int width;
        public int height;
        public short fuc;
        public int zsize;
        public int x1, x2, y1, y2;

        /// <summary>
        /// A new control has no picture, a 150 by 150 size, fuc 0, zsize 10, and x1, x2, y1 and y2
        /// all at 10.
        /// </summary>
        public DUIAutoPic(string key) : base(key)
        {

            this.pic = "";
            this.width = 150;
            this.height = 150;
            fuc = 0;
            zsize = 10;
            x1 = x2 = y1 = y2 = 10;
        }
        public DUIAutoPic(ReadData rd)
            : base(rd)
        {
            this.pic = rd.ReadString();
            this.width = rd.ReadInt();
            this.height = rd.ReadInt();
            this.fuc = rd.ReadShort();
            this.zsize = rd.ReadInt();
            this.x1 = rd.ReadInt();
            this.x2 = rd.ReadInt();
            this.y1 = rd.ReadInt();
            this.y2 = rd.ReadInt();
        }
        public override byte[] write()
        {
            WriteData wd = new WriteData();
            // Writes a short 6 ahead of the base bytes. The fields after the base must keep the
            // order the reading constructor uses: pic, width, height, fuc, zsize, x1, x2, y1, y2.
            wd.aShort(6, -1);
            wd.aByte(base.write(), -1);
            wd.aString(pic, -1);
            wd.aInt(width, -1);
            wd.aInt(height, -1);
            wd.aShort(fuc, -1);
            wd.aInt(zsize, -1);
            wd.aInt(x1, -1);
            wd.aInt(x2, -1);
            wd.aInt(y1, -1);
            wd.aInt(y2, -1);
            return wd.getByts();
        }
    }
}
