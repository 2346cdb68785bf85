/*
 * Reads game assets from a loose file under IVal.BasePath or, when that file is absent and
 * IVal.Pack is set, from the pack using a forward-slash name. IRWFile keeps the whole content in
 * data and walks it with the cursor pos. Each typed reader copies the next bytes and advances pos,
 * so fields must be read in the order they were written. Static helpers return whole files as text
 * or bytes, and WriteFile writes text back under the base path.
 */
using System;
using System.IO;
using System.Text;

namespace belroLor
{
    public class IRWFile {

        /// <summary>
        /// Whole content of the source; stays null if the file constructor fails.
        /// </summary>
        public byte[] data;
        /// <summary>
        /// Read cursor into data, shared by every Read method.
        /// </summary>
        public int pos;

        public IRWFile(string fileName) {
            try {
                string path = IVal.BasePath + fileName;
                // The loose file wins, and the pack is only consulted when the path does not exist
                // on disk; backslashes become forward slashes for the pack lookup.
                if (IVal.Pack != null && !File.Exists(path)) {
                    data = IVal.Pack.getFile(fileName.Replace("\\", "/"));
                    if (data == null) {
                        throw new Exception(IVal.Text["找不到指定文件"] + "  " + fileName);
                    }
                    pos = 0;
                    return;
                }
                FileStream file = new FileStream(IVal.BasePath + fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                BinaryReader read = new BinaryReader(file);
                file.Seek(0, SeekOrigin.Begin);
                data = new byte[file.Length];
                read.Read(data, 0, data.Length);
                file.Flush();
                file.Close();
                read.Close();
                pos = 0;
            }
            catch (Exception e) //文件不存在会出现该异常
            {
                // Any failure, including a missing pack entry, is only printed, leaving data null
                // and pos at zero.
                Console.WriteLine("读取文件异常:" + e.Message);
            }
        }

        public IRWFile(byte[] data) {
            this.data = data;
            pos = 0;
        }

        /// <summary>
        /// Copies length bytes starting at pos and advances pos. If the range runs past the end,
        /// Array.Copy throws before pos moves, the message is printed and a zero-filled buffer of
        /// the requested size is returned.
        /// </summary>
        private byte[] Read(int length) {
            byte[] temp = new byte[length];
            try {
                Array.Copy(data, pos, temp, 0, length);
                pos += length;
                return temp;
            }
            catch (Exception e) {
                Console.WriteLine("读取文件:" + e.Message);
                return temp;
            }
        }

        public short ReadShort() {
            // Byte order follows BitConverter, which uses the machine's order.
            return BitConverter.ToInt16(Read(2), 0);
        }

        public int ReadInt() {
            return BitConverter.ToInt32(Read(4), 0);
        }

        public long ReadLong() {
            return BitConverter.ToInt64(Read(8), 0);
        }

        public string ReadString() {
            // Strings are stored as a 4-byte length prefix followed by that many UTF-8 bytes.
            int length = ReadInt();

            return Encoding.UTF8.GetString(Read(length));
        }

        public bool ReadBool() {
            return BitConverter.ToBoolean(Read(1), 0);
        }

        public string ReadMs(int length) {
            return Encoding.UTF8.GetString(Read(length));
        }

        public IRWFile ReadObj(int length) {
            // The sub-reader gets its own slice with pos at zero, while this reader moves past
            // exactly length bytes.
            return new IRWFile(Read(length));
        }

        /// <summary>
        /// Same copy as Read but without the catch, so an out-of-range length throws to the caller.
        /// </summary>
        public byte[] ReadByte(int length) {
            byte[] temp = new byte[length];
            Array.Copy(data, pos, temp, 0, length);
            pos += length;
            return temp;
        }

        /// <summary>
        /// Returns an empty string when neither disk nor pack has the file, or on IOException.
        /// </summary>
        public static string LoadFile(string path) {
            try {
                if (File.Exists(IVal.BasePath + path)) {
                    return File.ReadAllText(IVal.BasePath + path);
                }
                else if (IVal.Pack != null) {
                    byte[] data = IVal.Pack.getFile(path.Replace("\\", "/"));
                    if (data == null) {
                        return "";
                    }

                    return Encoding.UTF8.GetString(data);
                }
                return "";
            }
            catch (IOException e) {
                return "";
            }
        }
        /// <summary>
        /// Unlike LoadFile, a missing pack entry throws a general Exception that the IOException
        /// handler does not catch; with no file and no pack it returns null.
        /// </summary>
        public static byte[] LoadBytes(string path) {
            try {
                if (File.Exists(IVal.BasePath + path)) {
                    return File.ReadAllBytes(IVal.BasePath + path);
                }
                else if (IVal.Pack != null) {
                    byte[] data = IVal.Pack.getFile(path.Replace("\\", "/"));
                    if (data == null) {
                        throw new Exception(IVal.Text["找不到指定文件"] + "  " + path);
                    }

                    return data;
                }
                return null;
            }
            catch (IOException e) {
                return null;
            }
        }

        public byte[] ReadByteToEnd() {
            // Returns everything from pos to the end and moves pos to the end; at the end this is
            // an empty array.
            byte[] temp = new byte[data.Length - pos];
            Array.Copy(data, pos, temp, 0, temp.Length);
            pos += temp.Length;
            return temp;
        }

        public static void WriteFile(string path, string text) {
            // Writes only to disk under IVal.BasePath, never into the pack.
            File.WriteAllText(IVal.BasePath + path, text);
        }
        
    }
}
