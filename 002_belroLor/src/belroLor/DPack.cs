/*
 * Opens a package file that holds many embedded files and serves them by name. The constructor
 * checks a six-character header against a StringTable entry, reads a size value and a table of
 * entries, then keeps every remaining byte as one block. getFile looks a name up in that table and
 * copies the entry's bytes out of the block through a second reader that all lookups share.
 */
using System.Collections.Generic;

namespace belroLor
{
    public class DPack
    {
        public int filebyteSize;
        public DFileList fileList;
        public byte[] pack;

        private IRWFile read;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DPack(string path)
        {
            IRWFile rd = new IRWFile(path);
            string IFAString = rd.ReadMs(6);
            // On a mismatch every field keeps its default, so fileList, pack and read stay null.
            if (IFAString == StringTable.Get(16))
            {
                filebyteSize = rd.ReadInt();
                fileList = new DFileList(rd);
                // read is built over this block alone, so entry offsets count from the start of
                // the block rather than the start of the file.
                pack = rd.ReadByteToEnd();
                read = new IRWFile(this.pack);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] getFile(string path)
        {
            if (fileList.list.ContainsKey(path))
            {
                DFileList.DFile dfile = this.fileList.list[path];
                // Each call moves the shared reader; an entry with point 100 and length 20 returns
                // bytes 100 to 119 of pack. An unknown name returns null.
                read.pos = dfile.point;
                return read.ReadByte(dfile.length);
            }
            return null;
        }

        public class DFileList
        {
            public int size;
            public Dictionary<string, DFile> list;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public DFileList()
            {
                list = new Dictionary<string, DFile>();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public DFileList(IRWFile read)
            {
                size = read.ReadInt();
                list = new Dictionary<string, DFile>();
                for (int i = 0; i < size; i++)
                {
                    DFile file = new DFile(read);
                    // Names are dictionary keys, so a second entry with the same name makes
                    // Dictionary.Add throw ArgumentException.
                    list.Add(file.name, file);
                }
            }
            /// <summary>
            /// 文件读取类
            /// </summary>
            public class DFile
            {
                /// <summary>
                /// 读取指针
                /// </summary>
                public int point;
                /// <summary>
                /// 读取长度
                /// </summary>
                public int length;
                /// <summary>
                /// 文件名
                /// </summary>
                public string name;
                /// <summary>
                /// 文件内容
                /// </summary>
                public byte[] bytes;

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public DFile()
                {
                    this.point = 0;
                    this.length = 0;
                    this.name = "";
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                public DFile(IRWFile read)
                {
                    // Entry layout is offset int, length int, then name string.
                    this.point = read.ReadInt();
                    this.length = read.ReadInt();
                    this.name = read.ReadString();
                }
            }
        }
    }
}
