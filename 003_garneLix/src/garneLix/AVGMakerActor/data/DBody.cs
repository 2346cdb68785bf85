using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace GarneLix.AVGMakerActor.data
{
    public class DBody
    {
        public int code;
        public List<DBodyItem> items;

        public class DBodyItem
        {
            public GarneLix.Data.DLString name;
            public byte[] image;
            public string key;
            public bool canUser;
            public int ownerUid;

            private BitmapImage bImage;

            public BitmapImage BImage{
                get
                {
                    if (bImage == null)
                    {
                        if (image.Length != 0)
                        {
                            bImage = RF.ByteToBitmapImage(image);
                        }
                    }
                    return bImage;
                }
            }

            public DBodyItem(int index)
            {
                name = new GarneLix.Data.DLString();
                name.set("en-US",  "角色" + index);
                name.set("zh-CN", "角色" + index);
                image = new byte[0];
                key = "";
                canUser = false;
                ownerUid = RV.TUser.uid;
            }

            public DBodyItem(ReadData read)
            {
                name = new GarneLix.Data.DLString(read);
                int imagelength = read.ReadInt();
                image = read.ReadByte(imagelength);
                key = read.ReadString();
                canUser = read.ReadBool();
                ownerUid = read.ReadInt();
            }

            public byte[] write()
            {
                WriteData w = new WriteData();
                w.aByte(name.write());
                w.aInt(image.Length);
                w.aByte(image);
                w.aString(key);
                w.aBool(canUser);
                w.aInt(ownerUid);
                return w.getByts();
            }

            public override string ToString()
            {
                return name.ToString();
            }
        }

        public DBody()
        {
            code = 1;
            items = new List<DBodyItem>();
        }

        public bool read(string file)
        {
            if (File.Exists(file))
            {
                ReadData read = new ReadData(file);
                string filehead = read.ReadMs(6);
                if (filehead == ".VNBZS")
                {
                    code = read.ReadInt();
                    items = new List<DBodyItem>();
                    int length = read.ReadInt();
                    for (int i = 0; i < length; i++)
                    {
                        items.Add(new DBodyItem(read));
                    }
                    return true;
                }
                
            }
            return false;
        }

        public void write()
        {
            WriteData write = new WriteData();
            write.aMString(".VNBZS");
            write.aInt(1);
            write.aInt(items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                write.aByte(items[i].write());
            }
            string path = AppDomain.CurrentDomain.BaseDirectory;
            RP.DirCreat(path + @"AVGMaker\body");
            WriteData.writeFile(write.getByts(), path + @"AVGMaker\save.vnbs");
        }

        public DBodyItem findItem(string key)
        {
            for (int i = 0; i < this.items.Count; i++)
            {
                if (this.items[i].key == key)
                {
                    return this.items[i];
                }
            }
            return null;
        }

    }
}
