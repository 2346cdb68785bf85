/*
 * Parses an archive table: a six-byte "Dextra" tag, an int kept in var, an entry count, then that
 * many DFile records; ReadFile then pulls each entry's bytes out of update.dat in table order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GarneLixLaunch
{
    public class DFileList
    {
        public int var;
        public int size;
        public List<DFile> list;

        public DFileList(IRWFile read)
        {
            string head = read.ReadMs(6);
            // On any other tag every field keeps its default, so list stays null.
            if (head.Equals("Dextra"))
            {
                this.var = read.ReadInt();
                this.size = read.ReadInt();
                this.list = new List<DFile>();
                for (int i = 0; i < size; i++)
                {
                    DFile file = new DFile(read);
                    this.list.Add(file);
                }
            }
        }


        /// <summary>
        /// Lazy iterator: update.dat is opened on the first MoveNext and closed only after the last
        /// entry has been yielded, so stopping early leaves the stream open until it is collected.
        /// </summary>
        public IEnumerable<DFile> ReadFile()
        {
            FileStream fs = new FileStream(IVal.BasePath + "update.dat", FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader br = new BinaryReader(fs);

            for (int i = 0; i < this.list.Count; i++)
            {
                fs.Seek(this.list[i].point, SeekOrigin.Begin);
                byte[] bytes = new byte[this.list[i].length];
                br.Read(bytes, 0, bytes.Length);
                this.list[i].bytes = bytes;
                yield return this.list[i];
                bytes = null;
            }
            fs.Flush();
            fs.Close();
            br.Close();
        }
    }
}
