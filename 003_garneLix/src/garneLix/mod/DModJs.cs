/*
 * Keeps an ordered list of entries plus an init script string, serialized as the count, each
 * entry's bytes, then initJs; the reading constructor consumes them in that same order.
 */
using System;
using System.Collections.Generic;

namespace GarneLix.mod
{
    [Serializable]
    public class DModJs
    {
        public List<DModDllItem> js; //js列表
        public string initJs; //初始化js

        public DModJs()
        {
            js = new List<DModDllItem>();
            initJs = "";
        }

        public DModJs(GarneLix.Root.ReadData rd)
        {
            js = new List<DModDllItem>();
            initJs = "";
            // The count has to come before the entries and initJs after them, exactly as write
            // lays them out.
            int jssize = rd.ReadInt();
            for (int i = 0; i < jssize; i++)
            {
                js.Add(new DModDllItem(rd));
            }

            initJs = rd.ReadString();
        }

        public byte[] write()
        {
            GarneLix.Root.WriteData wd = new GarneLix.Root.WriteData();
            wd.aInt(js.Count, -1);
            for (int i = 0; i < js.Count; i++)
            {
                // List order is kept, and DModOut.write relies on it when copying scripts in
                // sequence.
                wd.aByte(js[i].write(), -1);
            }

            wd.aString(initJs, -1);

            return wd.getByts();
        }
    }
}
