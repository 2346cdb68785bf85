/*
 * Reads and writes an exported resource package: a mark, name and message, the resource set, seven
 * directory trees, a file table and finally the raw block that the file table's offsets point
 * into. The path constructor and write use the same section order, so any change must be made in
 * both. DTreeBase is the recursive node type for those trees, serialized as its path, its child
 * count and then each child in turn.
 */
using GarneLix.Root;
using GarneLix.Trigger;
using GarneLix.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GarneLix.Data
{
    /// <summary>
    /// 用来输出资源的类
    /// </summary>
    public class DOutRes
    {
        /// <summary>
        /// 来源文件的名字
        /// </summary>
        public string name;

        /// <summary>
        /// 包说明
        /// </summary>
        public string msg;

        public DRes res;

        public DTreeBase blockDir;

        public DTreeBase decorateDir;

        public DTreeBase actorDir;

        public DTreeBase animationDir;

        public DTreeBase audioDir;

        public DTreeBase iconDir;

        public DTreeBase picDir;

        public DFileList fileList;

        public byte[] pack;

        public DOutRes()
        {
            res = new DRes();
            fileList = new DFileList();
        }

        public DOutRes(string path)
        {
            ReadData read = new ReadData(path);
            var m = read.ReadMs(5);
            // Only the first five characters are compared with Config.DOutPackMark; any other file
            // shows a message box and leaves every field null.
            if (m == Config.DOutPackMark)
            {
                try
                {
                    name = read.ReadString();
                    msg = read.ReadString();
                    res = new DRes();
                    res.Load(read);
                    blockDir = new DTreeBase(read);
                    decorateDir = new DTreeBase(read);
                    actorDir = new DTreeBase(read);
                    animationDir = new DTreeBase(read);
                    audioDir = new DTreeBase(read);
                    iconDir = new DTreeBase(read);
                    picDir = new DTreeBase(read);
                    fileList = new DFileList(read);
                    // Everything after the file table is taken as the data block, so the file
                    // table must stay the last structured section.
                    pack = read.ReadByteToEnd();
                }
                catch
                {
                    // A read failure in any section lands here; fields read before it stay set and
                    // the rest remain null.
                    MessageBox.Show(RF.T("misCratePackage损坏"));
                }
            }
            else
            {
                MessageBox.Show(RF.T("misCratePackcratePackage权限"));
            }
        }

        public byte[] write()
        {
            WriteData w = new WriteData();
            w.aMString(Config.DOutPackMark);
            w.aString(name);
            w.aString(msg);
            w.aByte(res.writeForByte());
            w.aByte(blockDir.write());
            w.aByte(decorateDir.write());
            w.aByte(actorDir.write());
            w.aByte(animationDir.write());
            w.aByte(audioDir.write());
            w.aByte(iconDir.write());
            w.aByte(picDir.write());
            w.aByte(fileList.writeFileList());
            // pack goes last, matching ReadByteToEnd in the reading constructor.
            w.aByte(pack);
            return w.getByts();
        }
    }

    public class DTreeBase
    {
        /// <summary>
        /// 路径
        /// </summary>
        public string path;

        /// <summary>
        /// tdata is neither read nor written, so it does not survive a write and read round trip.
        /// </summary>
        public TTreeData tdata;

        public List<DTreeBase> children;

        public DTreeBase(string path)
        {
            this.path = path;
            children = new List<DTreeBase>();
        }

        public DTreeBase(ReadData read)
        {
            children = new List<DTreeBase>();
            path = read.ReadString();
            int length = read.ReadInt();
            for (int i = 0; i < length; i++)
            {
                // Children are read depth-first in the same pre-order that write emits them.
                children.Add(new DTreeBase(read));
            }
        }

        public override string ToString()
        {
            return path;
        }

        public byte[] write()
        {
            WriteData w = new WriteData();
            w.aString(path);
            w.aInt(children.Count);
            for (int i = 0; i < children.Count; i++)
            {
                w.aByte(children[i].write());
            }
            return w.getByts();
        }
    }
}
