using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.CompilerServices;

namespace GarneLix.Root
{
    public class WriteData
    {
        private List<byte> byteList;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WriteData()
        {
            byteList = new List<byte>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void aBool(bool b, int index = -1)
        {
            writeBool(byteList, b, index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void aShort(Int16 num, int index = -1)
        {
            writeShort(byteList, num, index);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void aInt(Int32 num, int index = -1)
        {
            writeInt(byteList, num, index);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void aLong(long l, int index = -1)
        {
            writeLong(byteList, l, index);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void aString(string s, int index = -1)
        {
            writeString(byteList, s, index);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void aMString(string s, int index = -1)
        {
            writeMstring(byteList, s, index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void aByte(byte[] b, int index = -1)
        {
            if (index != -1)
            {
                byteList.InsertRange(index, b);
            }
            else
            {
                byteList.AddRange(b);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] getByts()
        {
            return byteList.ToArray();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void writeBool(List<byte> list, bool b, int index = -1)
        {
            if (index != -1)
            {
                list.InsertRange(index, BitConverter.GetBytes(b));
                return;
            }
            list.AddRange(BitConverter.GetBytes(b));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void writeShort(List<byte> list, Int16 num, int index = -1)
        {
            if (index != -1)
            {
                list.InsertRange(index, BitConverter.GetBytes(num));
                return;
            }
            list.AddRange(BitConverter.GetBytes(num));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void writeInt(List<byte> list, Int32 num, int index = -1)
        {
            Int32 num2 = num;
            if (index != -1)
            {
                list.InsertRange(index, BitConverter.GetBytes(num2));
                return;
            }
            list.AddRange(BitConverter.GetBytes(num2));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void writeLong(List<byte> list, long num, int index = -1)
        {
            long num2 = num;
            if (index != -1)
            {
                list.InsertRange(index, BitConverter.GetBytes(num2));
                return;
            }
            list.AddRange(BitConverter.GetBytes(num2));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void writeUInt(List<byte> list, uint num, int index = -1)
        {
            uint num2 = num;
            if (index != -1)
            {
                list.InsertRange(index, BitConverter.GetBytes(num2));
                return;
            }
            list.AddRange(BitConverter.GetBytes(num2));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void writeString(List<byte> list, string msg, int index = -1)
        {
            if (msg == null)
            {
                msg = "";
            }
            byte[] array = Encoding.UTF8.GetBytes(msg);
            int length = array.Length;
            if (index != -1)
            {
                list.InsertRange(index, BitConverter.GetBytes(length));
                list.InsertRange(index + 4, array);
                return;
            }
            list.AddRange(BitConverter.GetBytes(length));
            list.AddRange(array);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void writeUString(List<byte> list, string text)
        {
            byte[] array = Encoding.Unicode.GetBytes(text);
            list.AddRange(array);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void writeMstring(List<byte> list, string msg, int index = -1)
        {
            byte[] array = Encoding.UTF8.GetBytes(msg);
            if (index != -1)
            {
                list.InsertRange(index, array);
                return;
            }
            list.AddRange(array);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] listToByte(List<byte> list)
        {
            return list.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool writeFile(byte[] byt, string filePath)
        {
            if (byt == null)
            {
                return false;
            }

            try
            {
                FileStream fileStream = new FileStream(filePath, FileMode.Create);
                BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                binaryWriter.Seek(0, SeekOrigin.Begin);
                binaryWriter.Write(byt);
                binaryWriter.Flush();
                fileStream.Close();
                binaryWriter.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ObjectToBytes(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                IFormatter formatter = new BinaryFormatter();
                formatter.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object BytesToObject(byte[] Bytes)
        {
            using (MemoryStream ms = new MemoryStream(Bytes))
            {
                IFormatter formatter = new BinaryFormatter();
                return formatter.Deserialize(ms);
            }
        }

    }
}
