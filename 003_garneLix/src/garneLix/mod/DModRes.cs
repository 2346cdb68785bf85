/*
 * Holds the extra output file paths, the chosen resource file and two flags. They are serialized
 * as the count, each path, resFile, then the two bools, and the reading constructor expects
 * exactly that order.
 */
using System;
using System.Collections.Generic;

namespace GarneLix.mod
{
    [Serializable]
    public class DModRes
    {
        public List<string> outFile; //另外输出的文件
        public string resFile; //选择的资源
        public bool isSelfDir;
        public bool isAutoInput;

        public DModRes()
        {
            outFile = new List<string>();
            // An empty string means no resource; DModOut.write then skips packing one.
            resFile = "";
            isSelfDir = false;
            isAutoInput = false;
        }

        public DModRes(GarneLix.Root.ReadData rd)
        {
            outFile = new List<string>();
            resFile = "";
            isSelfDir = false;
            isAutoInput = false;
            // Path count first; each path is read as one string.
            int osize = rd.ReadInt();
            for (int i = 0; i < osize; i++)
            {
                outFile.Add(rd.ReadString());
            }

            resFile = rd.ReadString();
            isSelfDir = rd.ReadBool();
            isAutoInput = rd.ReadBool();
        }

        public byte[] write()
        {
            GarneLix.Root.WriteData wd = new GarneLix.Root.WriteData();
            wd.aInt(outFile.Count, -1);
            for (int i = 0; i < outFile.Count; i++)
            {
                wd.aString(outFile[i], -1);
            }
            // resFile and the flags follow the list, so readers must consume every path before
            // them.
            wd.aString(resFile, -1);
            wd.aBool(isSelfDir, -1);
            wd.aBool(isAutoInput, -1);
            return wd.getByts();
        }
    }
}
