/*
 * Reads a binary format sequentially from an in-memory byte array, either loaded whole from a file
 * under IVal.BasePath or handed in directly. A single cursor, pos, advances with every read, so
 * fields must be read in the exact order they were written. Strings are UTF-8 with an int length
 * prefix, and numbers use BitConverter in the machine's byte order. Static helpers load and save
 * whole text or byte files under the same base path.
 */
using System;
using System.IO;
using System.Text;

namespace GarneLixLaunch
{
    public class IRWFile
    {
        byte[] data;
        int pos;

        public IRWFile(string fileName)
        {
            try
            {
                FileStream fs = new FileStream(IVal.BasePath + fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                BinaryReader br = new BinaryReader(fs);

                fs.Seek(0, SeekOrigin.Begin);
                data = new byte[fs.Length];
                br.Read(data, 0, data.Length);

                fs.Flush();
                fs.Close();
                br.Close();
                this.pos = 0;
            }
            catch (Exception e) { Console.WriteLine("读取存储的包失败：" + e.Message); }
        }

        public IRWFile(byte[] data)
        {
            this.data = data;
            this.pos = 0;
        }

        /// <summary>
        /// Copies length bytes from pos and advances pos; on a copy error it logs, leaves pos
        /// unchanged and returns a zero-filled array of the requested size.
        /// </summary>
        byte[] Read(int length)
        {
            byte[] bytes = new byte[length];
            try
            {
                Array.Copy(this.data, pos, bytes, 0, length);
                pos += length;
                return bytes;
            }
            catch (Exception e)
            {
                Console.WriteLine("读取字节出错：" + e.Message);
                return bytes;
            }
        }


        public short ReadShort()
        {
            return BitConverter.ToInt16(Read(2), 0);
        }

        public int ReadInt()
        {
            return BitConverter.ToInt32(Read(4), 0);
        }

        public long ReadLong()
        {
            return BitConverter.ToInt64(Read(8), 0);
        }

        /// <summary>
        /// Example on a little-endian machine: bytes 03 00 00 00 'a' 'b' 'c' give "abc" and move
        /// pos by 7.
        /// </summary>
        public string ReadString()
        {
            int length = this.ReadInt();
            return Encoding.UTF8.GetString(Read(length));
        }

        public bool ReadBool()
        {
            return BitConverter.ToBoolean(Read(1), 0);
        }

        public string ReadMs(int length)
        {
            return Encoding.UTF8.GetString(Read(length));
        }

        /// <summary>
        /// Returns a reader over a copy of the next length bytes, with its own cursor starting at
        /// zero.
        /// </summary>
        public IRWFile ReadObj(int length)
        {
            return new IRWFile(Read(length));
        }

        /// <summary>
        /// Like Read, but copy errors propagate.
        /// </summary>
        public byte[] ReadByte(int length)
        {
            byte[] bytes = new byte[length];
            Array.Copy(this.data, pos, bytes, 0, length);
            pos += length;
            return bytes;
        }

        public static string LoadFile(string path)
        {
            try
            {
                return File.ReadAllText(IVal.BasePath + path);
            }
            catch (IOException)
            {
                return "";
            }
        }

        public static void WriteFile(string path, string text)
        {
            File.WriteAllText(IVal.BasePath + path, text);
        }

        public static void WriteFile(string path, byte[] bytes)
        {
            File.WriteAllBytes(IVal.BasePath + path, bytes);
        }
    }
}
