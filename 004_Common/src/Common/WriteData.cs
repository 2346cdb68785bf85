/*
 * Appends or inserts binary-encoded values into a List<byte> buffer, then turns the buffer into an
 * array and writes it to a file. It also converts whole objects to and from bytes with
 * BinaryFormatter. Each write method with an index parameter appends when index is -1; any other
 * value inserts at that position and shifts the later bytes back. Numbers go through BitConverter
 * and so use the machine's byte order. writeString adds a four-byte length prefix, the layout
 * ReadData.ReadString reads. writeMstring and writeUString write raw bytes, so the reader must
 * know their length.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;

namespace iFActorEditor
{
    public class WriteData
    {
        // 写入 bool 数据
        // 在list中写入bool数据，2个参数：list和bool数据；
        // 第3个参数，选填，默认是从最后添加数据，如果不为-1，则从指定位置添加数据，指定位置之后的数据自动向后自动插入排序
        public static void writeBool(List<byte> list, bool b, int index = -1)
        {
            // A bool is stored as a four-byte int, 1 for true and 0 for false, not as a single
            // byte.
            int c = Convert.ToInt32(b);
            if (index != -1)
                list.InsertRange(index, BitConverter.GetBytes(c));
            else
                list.AddRange(BitConverter.GetBytes(c));
        }

        // 写入 int 数据
        public static void writeInt(List<byte> list, int num, int index = -1)
        {
            int a = num;
            if (index != -1)
                list.InsertRange(index, BitConverter.GetBytes(a));
            else
                list.AddRange(BitConverter.GetBytes(a));
        }

        // 写入 long 数据
        public static void writeLong(List<byte> list, long num, int index = -1)
        {
            long a = num;
            if (index != -1)
                list.InsertRange(index, BitConverter.GetBytes(a));
            else
                list.AddRange(BitConverter.GetBytes(a));
        }


        // 写入 Unit 数据
        public static void writeUInt(List<byte> list, uint num, int index = -1)
        {
            uint a = num;
            if (index != -1)
                list.InsertRange(index, BitConverter.GetBytes(a));
            else
                list.AddRange(BitConverter.GetBytes(a));
        }

        // 写入 string 数据
        public static void writeString(List<byte> list, string msg, int index = -1)
        {
            // Null ends up as a zero length prefix with no content bytes.
            if (msg == null)
                msg = "";

            byte[] msgByt = Encoding.UTF8.GetBytes(msg);
            int byt_length = msgByt.Length;

            // 1. 新加入项，表示在最后加入数据；2. 在指定位置加入
            // 先写入长度，再写入字符串内容
            if (index != -1)
            {
                list.InsertRange(index, BitConverter.GetBytes(byt_length));
                // The content goes at index + 4 so it follows the four-byte length just inserted;
                // index 10 puts the length in bytes 10 to 13 and the text from 14.
                list.InsertRange(index + 4, msgByt);
            }
            else
            {
                list.AddRange(BitConverter.GetBytes(byt_length));
                list.AddRange(msgByt);
            }
        }

        // 写入 utf-16 字符串
        public static void writeUString(List<byte> list, string text)
        {
            // UTF-16 little-endian bytes, two per char, with no length prefix and no index option.
            list.AddRange(Encoding.Unicode.GetBytes(text));
        }

        // 写入 string 数据
        public static void writeMstring(List<byte> list, string msg, int index = -1)
        {
            // No length prefix is written, so the reader has to know the byte count, as
            // ReadMs(length) takes it.
            byte[] msgByt = Encoding.UTF8.GetBytes(msg);

            // 1. 新加入项，表示在最后加入数据；2. 在指定位置加入
            if (index != -1)
                list.InsertRange(index, msgByt);
            else
                list.AddRange(msgByt);
        }

        // 将 list 转换成 byte[]
        public static byte[] listToByte(List<byte> list)
        {
            return list.ToArray();
        }

        //写入
        public static bool writeFile(byte[] byt, string filePath)
        {
            try
            {
                // FileMode.Create replaces an existing file or creates a new one.
                FileStream fileStream = new FileStream(filePath, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(fileStream);
                bw.Seek(0, SeekOrigin.Begin);
                bw.Write(byt);
                bw.Flush();
                fileStream.Close();
                bw.Close();

                return true;
            }
            catch
            {
                // Any exception, such as a bad path or denied access, is reported only as false.
                return false;
            }
        }

        // 对象转byte数组
        public static byte[] ObjectToBytes(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                IFormatter formatter = new BinaryFormatter();
                // The object's type must be marked serializable for BinaryFormatter; the whole
                // object graph is written into the memory stream.
                formatter.Serialize(ms, obj);
                return ms.ToArray();

            }
        }

        // byte数组转对象
        public static object BytesToObject(byte[] Bytes)
        {
            using (MemoryStream ms = new MemoryStream(Bytes))
            {
                IFormatter formatter = new BinaryFormatter();
                // Returns the root of the stored graph as object; callers cast it to the type they
                // expect.
                return formatter.Deserialize(ms);
            }
        }
    }
}
