using GarneLix.Data;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarneLix.AVGMakerActor.data
{
    public class DShowItem
    {
        public int id;
        public DLString name;
        public byte[] bitmap;
        public int x;
        public int y;
        public int z;
        public bool canChangeColor;
        public bool isLock;

        public DShowItem(int id)
        {
            this.id = id;
            this.name = new DLString();
            this.name.set("en-US",  "组件" + id);
            this.name.set("zh-CN", "组件" + id);
            this.bitmap = null;
            this.x =0;
            this.y=0;
            this.z = 101;
            this.canChangeColor = true;
            this.isLock = false;
        }

        public DShowItem( ReadData rd)
        {
            id = rd.ReadInt();
            name = new DLString(rd);
            int bitmaplength = rd.ReadInt();
            bitmap = rd.ReadByte(bitmaplength);
            x = rd.ReadInt();
            y = rd.ReadInt();
            z = rd.ReadInt();
            canChangeColor = rd.ReadBool();
            isLock = rd.ReadBool();
        }

        public byte[] wirte()
        {
            WriteData wd = new WriteData();
            wd.aInt(id);
            wd.aByte(name.write());
            wd.aInt(bitmap == null ? 0 : bitmap.Length);
            wd.aByte(bitmap ?? new byte[0]);
            wd.aInt(x);
            wd.aInt(y);
            wd.aInt(z);
            wd.aBool(canChangeColor);
            wd.aBool(isLock);
            return wd.getByts();
        }
    }

    public class DShowPack
    {
        public int code;
        public string key;

        public DBody.DBodyItem body;

        public Dictionary<int, List<DShowItem>> patrs;

        public DShowPack(string file)
        {
            code = 1;
            ReadData read = new ReadData(file);
            code = read.ReadInt();
            key = read.ReadString();
            body = new DBody.DBodyItem(read);

            patrs = new Dictionary<int, List<DShowItem>>();

            for (int i = 0; i < 9; i++)
            {
                List<DShowItem> items = new List<DShowItem>();
                int itemlength = read.ReadInt();
                for (int a = 0; a < itemlength; a++)
                {
                    items.Add(new DShowItem(read));
                }
                patrs.Add(i + 1, items);
            }
        }

        public DShowPack( DShowProject project,DBody.DBodyItem body)
        {
            code = 1;
            this.key= project.key;
            this.body = body;
            this.patrs = project.patrs;
        }

        public void write(string file)
        {

            WriteData wd = new WriteData();
            wd.aInt(this.code);
            wd.aString(this.key);
            wd.aByte(this.body.write());

            for (int i = 0; i < 9; i++)
            {
                wd.aInt(this.patrs[i + 1].Count);
                for (int a = 0; a < this.patrs[i + 1].Count; a++)
                {
                    wd.aByte(this.patrs[i + 1][a].wirte());
                }
            }

            WriteData.writeFile(wd.getByts(), file);
        }


    }

    public class DShowProject
    {

        public int code;

        public string file;
        public string key;
        public Dictionary<int, List<DShowItem>> patrs;
        public string bodyKey;

        public DShowProject()
        {
            this.code = 2;
            this.file = "";
            this.key = "";
            this.code = 1;
            this.bodyKey = "";
            this.key = "";
            patrs = new Dictionary<int, List<DShowItem>>();
            this.file = "";

            for (int i = 0; i < 9; i++)
            {
                this.patrs.Add(i + 1, new List<DShowItem>());
            }
        }

        public DShowProject(string file)
        {
            this.code = 2;
            this.file = "";
            this.key = "";
            ReadData read = new ReadData(file);
            string headmark = read.ReadMs(4);
            if (headmark == ".VXZ")
            {
                this.code = read.ReadInt();
                if (this.code < 2)
                {
                    this.key = "";
                }
                else
                {
                    this.key = read.ReadString();
                }
                this.bodyKey = read.ReadString();
                this.file = read.ReadString();
                patrs = new Dictionary<int, List<DShowItem>>();

                for (int i = 0; i < 9; i++)
                {
                    List<DShowItem> items = new List<DShowItem>();
                    int itemlength = read.ReadInt();
                    for (int a = 0; a < itemlength; a++)
                    {
                        items.Add(new DShowItem(read));
                    }
                    patrs.Add(i + 1, items);
                }
            }
        }

        public int makeId()
        {
            int max = 1;
            for (int i = 0; i < 9; i++)
            {
                for (int a = 0; a < patrs[i+1].Count; a++)
                {
                    if(patrs[i+1][a].id >= max)
                    {
                        max = patrs[i + 1][a].id + 1;
                    }
                }
            }
            return max;
        }

        public void wirte(string file)
        {
            WriteData wd = new WriteData();
            wd.aMString(".VXZ");
            wd.aInt(2);
            wd.aString(this.key);
            wd.aString(this.bodyKey);
            wd.aString(this.file);
            for (int i = 0; i < 9; i++)
            {
                wd.aInt(this.patrs[i + 1].Count);
                for (int a = 0; a < this.patrs[i + 1].Count; a++)
                {
                    wd.aByte(this.patrs[i + 1][a].wirte());
                }
            }

            WriteData.writeFile(wd.getByts(), file);
        }

    }
}
