/*
 * Keeps a table of contents for files packed into one byte block: each DFile entry records an
 * offset (point), a byte length, a name and a target path, while the file bytes stay in the block.
 * The ReadData constructor and writeFileList share one layout: the mark "fLst01", an entry count,
 * then each entry as DFile.write lays it out. Both sides must therefore change together. find
 * looks entries up by path, and readFile uses an entry's offset and length to cut its bytes out of
 * a reader over the block.
 */
using GarneLix.Root;
using GarneLix.Trigger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarneLix.Data
{
    /// <summary>
    /// 文件列表
    /// </summary>
    public class DFileList
    {
        /// <summary>
        /// 总大小
        /// </summary>
        public int size;

        /// <summary>
        /// 文件列表
        /// </summary>
        public List<DFile> list;

        /// <summary>
        /// 创建空的文件
        /// </summary>
        public DFileList()
        {
            list = new List<DFile>();
        }

        /// <summary>
        /// 从读取文件武器中 创建一个文件列表
        /// </summary>
        public DFileList(ReadData read)
        {
            // The six-character mark guards the layout; if it differs, nothing further is read and
            // size and list keep their default values.
            var mark = read.ReadMs(6);
            if (mark.Equals("fLst01"))
            {
                size = read.ReadInt();
                list = new List<DFile>();

                for (int i = 0; i < size; i++)
                {
                    DFile f = new DFile(read);
                    list.Add(f);
                }
            }
        }

        /// <summary>
        /// 生成写入的文件列表数据
        /// </summary>
        public byte[] writeFileList()
        {
            var w = new WriteData();
            w.aMString("fLst01");
            // The count is taken from list.Count rather than size, so size does not need to be
            // kept in step when entries are added to list.
            w.aInt(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                w.aByte(list[i].write());
            }
            return w.getByts();
        }

        /// <summary>
        /// 检索这个路径的资源
        /// </summary>
        public DFile find(string path)
        {
            // Linear scan with exact, case-sensitive comparison; the first entry whose path
            // matches wins, and null means no match.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].path == path)
                {
                    return list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 文件节点
        /// </summary>
        public class DFile
        {
            /// <summary>
            /// 所在指针
            /// </summary>
            public int point;

            /// <summary>
            /// 长度
            /// </summary>
            public int length;

            /// <summary>
            /// 文件名
            /// </summary>
            public string name;

            /// <summary>
            /// 目标路径
            /// </summary>
            public string path;

            /// <summary>
            /// 对应文件数据
            /// </summary>
            public byte[] bytes;

            /// <summary>
            /// 创建虚拟的文件节点
            /// </summary>
            public DFile()
            {
                point = 0;
                length = 0;
                name = "";
                path = "";
            }

            /// <summary>
            /// 从读取的数据中创建一个文件节点（不包含真实数据）
            /// </summary>
            public DFile(ReadData read)
            {
                // Field order here must stay identical to write below, since entries carry no
                // per-field markers.
                point = read.ReadInt();
                length = read.ReadInt();
                name = read.ReadString();
                path = read.ReadString();
            }

            /// <summary>
            /// 生成写入的文件节点数据
            /// </summary>
            public byte[] write()
            {
                var w = new WriteData();
                w.aInt(point);
                w.aInt(length);
                w.aString(name);
                w.aString(path);
                return w.getByts();
            }

            /// <summary>
            /// 使用真实数据读取这个文件
            /// </summary>
            public byte[] readFile(ReadData rd)
            {
                // Points the reader at this entry's offset, overwriting wherever it was; the entry
                // itself holds no bytes.
                rd.pos = point;
                return rd.ReadByte(length);
            }
        }
    }
}
