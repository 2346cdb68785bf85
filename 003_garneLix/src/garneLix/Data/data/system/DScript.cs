/*
 * Holds a list of named script items and moves it to and from a binary form. write emits the item
 * count followed by each item's name and script, and both reading constructors consume that same
 * layout in order. save writes the bytes to script.lua under the work path, while the file
 * constructor falls back to an empty list when that file does not exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarneLix.Data
{
    [Serializable]
    public class DScript
    {
        [Serializable]
        public class DScriptItem
        {
            public string name;

            public string script;

            /// <summary>
            /// New items start with a fixed default name and a header text carrying the current
            /// user's name and the creation time in the full date/time pattern ("F"), followed by
            /// blank lines for the body.
            /// </summary>
            public DScriptItem()
            {
                name = "脚本";
                script = "作者：" + Root.RV.TUser.username + "\n创建于：" + DateTime.Now.ToString("F") + "\n\n\n";
            }

            /// <summary>
            /// Reads name then script, the same order save writes them, so the two must change
            /// together.
            /// </summary>
            public DScriptItem(Root.ReadData rd)
            {
                name = rd.ReadString();
                script = rd.ReadString();
            }

            public byte[] save()
            {
                Root.WriteData wd = new Root.WriteData();
                wd.aString(name);
                wd.aString(script);
                return wd.getByts();
            }
        }

        public List<DScriptItem> list;

        public DScript()
        {
            list = new List<DScriptItem>();
        }

        public DScript(string file)
        {
            if (System.IO.File.Exists(file))
            {
                Root.ReadData rd = new Root.ReadData(file);
                list = new List<DScriptItem>();
                int size = rd.ReadInt();
                for (int i = 0; i < size; i++)
                {
                    list.Add(new DScriptItem(rd));
                }
            }
            else
            {
                list = new List<DScriptItem>();
            }
        }

        public DScript(Root.ReadData rd)
        {
            list = new List<DScriptItem>();
            int size = rd.ReadInt();
            for (int i = 0; i < size; i++)
            {
                list.Add(new DScriptItem(rd));
            }
        }

        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aInt(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                wd.aByte(list[i].save());
            }
            return wd.getByts();
        }

        public void save()
        {
            Root.WriteData.writeFile(write(), Root.RV.WorkPath + "/script.lua");
        }
    }
}
