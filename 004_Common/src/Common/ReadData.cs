/*
 * Reads numbers, length-prefixed UTF-8 strings and byte slices one after another from a byte array
 * held in memory. The array is either loaded whole from a file or passed in directly. Every typed
 * reader goes through Read, which copies the next bytes and moves the shared cursor pos forward.
 * Values must therefore be read in the same order and widths they were written. Numbers are
 * decoded with BitConverter, so they follow the machine's byte order.
 */
using System;
using System.IO;
using System.Text;

namespace GarneLix.Root
{
    public class ReadData
    {
        /// <summary>
        /// The whole buffer; only the constructors assign it.
        /// </summary>
        private byte[] data;
        /// <summary>
        /// Public cursor holding the index of the next unread byte; callers may set it to skip
        /// ahead or rewind.
        /// </summary>
        public int pos;

        // 读取文件
        public ReadData(string fileName)
        {
            FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader br = new BinaryReader(fileStream);
            fileStream.Seek(0, SeekOrigin.Begin);
            data = new byte[fileStream.Length];
            br.Read(data, 0, data.Length);
            fileStream.Flush();
            fileStream.Close();
            br.Close();
            pos = 0;
        }
        // 读取byte[]
        public ReadData(byte[] data)
        {
            // The given array is kept as is, not copied, so later changes to it show through.
            this.data = data;
            pos = 0;
        }

        // 读取数据
        private byte[] Read(int length)
        {
            byte[] returnByt = new byte[length];
            // data,要复制的字节数组的字节。
            // pos,sourceArray 中的起始索引。
            // returnByt,将数据复制到的目标数组。
            // 0,destinationArray 中的起始索引。
            // length,要复制的字节数。
            Array.Copy(data, pos, returnByt, 0, length);
            // pos moves only after the copy succeeds; a read past the end throws from Array.Copy
            // and leaves pos unchanged.
            pos += length;
            return returnByt;
        }

        // 读取 short 数据
        public short ReadShort()
        {
            return BitConverter.ToInt16(Read(2), 0);
        }

        // 读取 int 数据
        public int ReadInt()
        {
            return BitConverter.ToInt32(Read(4), 0);
        }

        // 读取 long 数据
        public long ReadLong()
        {
            return BitConverter.ToInt64(Read(8), 0);
        }

        // 读取 string 数据
        public string ReadString()
        {
            // Layout is a four-byte length, then that many UTF-8 bytes; "ab" is 02 00 00 00 61 62
            // on a little-endian machine and moves pos by 6.
            int lenth = ReadInt();
            return Encoding.UTF8.GetString(Read(lenth));
        }

        // 读取 bool 数据
        public bool ReadBool()
        {
            //ToBoolean将指定的只占一个字节（byte）中的数字参数转换为等效的布尔值。
            return BitConverter.ToBoolean(Read(1), 0);
        }

        // 读取 string 数据
        public string ReadMs(int length)
        {
            return Encoding.UTF8.GetString(Read(length));
        }

        // 读取 Object 数据
        public ReadData ReadObj(int length)
        {
            // Returns a child reader over a copy of the next length bytes, with its own cursor at
            // 0, while this reader's pos moves past them.
            return new ReadData(Read(length));
        }

        // 读取 byte[] 数据
        public byte[] ReadByte(int length)
        {
            byte[] data1 = new byte[length];
            Array.Copy(data, pos, data1, 0, length);
            pos += length;
            return data1;
        }

        // 读取剩余的 byte[] 数据
        public byte[] ReadByteToEnd()
        {
            // Takes everything after pos; gives an empty array when pos is already at the end.
            return Read(data.Length - pos);
        }

        // 数据长度
        public long getLength()
        {
            return data.Length;
        }

        // 全部数据
        public byte[] getData()
        {
            // Returns the internal buffer itself, not a copy.
            return data;
        }
    }
}
