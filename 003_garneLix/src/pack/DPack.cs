using System.Collections.Generic;
using System.IO;
using GarneLix.Root;

namespace GarneLix.pack
{
    /// <summary>
    /// 资源包（播放器 belroLor.DPack 读取的格式）：文件头、数据大小、文件列表、数据
    /// </summary>
    public class DPack
    {
        public static string MARK = "ifpack";

        public int filebyteSize;
        public DFileList fileList;
        public byte[] pack;

        private ReadData read;

        public DPack()
        {
            filebyteSize = 0;
            fileList = new DFileList();
            pack = new byte[0];
        }

        public DPack(string path)
        {
            ReadData rd = new ReadData(path);
            if (rd.ReadMs(6) == MARK)
            {
                filebyteSize = rd.ReadInt();
                fileList = new DFileList(rd);
                pack = rd.ReadByteToEnd();
                read = new ReadData(pack);
            }
        }

        public byte[] getFile(DFileList.DFile file)
        {
            read.pos = file.point;
            return read.ReadByte(file.length);
        }

        /// <summary>
        /// 加入文件，包内文件名为工程目录下的路径（以/开头）
        /// </summary>
        public void addFile(string file)
        {
            DFileList.DFile f = new DFileList.DFile();
            f.name = file.Replace("\\", "/").Replace(RV.WorkPath.Replace("\\", "/"), "/");
            f.bytes = File.ReadAllBytes(file);
            f.length = f.bytes.Length;
            fileList.list.Add(f);
        }

        /// <summary>
        /// 把所有文件合成数据块
        /// </summary>
        public void ToArray()
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < fileList.list.Count; i++)
            {
                DFileList.DFile f = fileList.list[i];
                f.point = bytes.Count;
                f.length = f.bytes.Length;
                bytes.AddRange(f.bytes);
            }
            pack = bytes.ToArray();
            filebyteSize = pack.Length;
        }

        public void writeFile(string path)
        {
            WriteData wd = new WriteData();
            wd.aMString(MARK);
            wd.aInt(filebyteSize);
            wd.aByte(fileList.write());
            wd.aByte(pack);
            WriteData.writeFile(wd.getByts(), path);
        }

        public void write(string path)
        {
            ToArray();
            writeFile(path);
        }

        public class DFileList
        {
            public int size;
            public List<DFile> list;

            public DFileList()
            {
                list = new List<DFile>();
            }

            public DFileList(ReadData read)
            {
                size = read.ReadInt();
                list = new List<DFile>();
                for (int i = 0; i < size; i++)
                {
                    list.Add(new DFile(read));
                }
            }

            public byte[] write()
            {
                WriteData wd = new WriteData();
                wd.aInt(list.Count);
                for (int i = 0; i < list.Count; i++)
                {
                    wd.aByte(list[i].write());
                }
                return wd.getByts();
            }

            /// <summary>
            /// 文件节点
            /// </summary>
            public class DFile
            {
                public int point;//读取指针
                public int length;//读取长度
                public string name;//文件名
                public byte[] bytes;//文件内容

                public DFile()
                {
                    point = 0;
                    length = 0;
                    name = "";
                }

                public DFile(ReadData read)
                {
                    point = read.ReadInt();
                    length = read.ReadInt();
                    name = read.ReadString();
                }

                public byte[] write()
                {
                    WriteData wd = new WriteData();
                    wd.aInt(point);
                    wd.aInt(length);
                    wd.aString(name);
                    return wd.getByts();
                }
            }
        }
    }
}
