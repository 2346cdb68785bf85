using System;
using System.Collections.Generic;
using System.Security;

namespace belroLor.js
{
    /**
     * 游戏读取本地文件，转为内存文件流
     */
    public class JRWFile
    {
        /// <summary>
        /// Reader ids come from max. This class never removes an entry.
        /// </summary>
        private Dictionary<long, IRWFile> hashMap;

        private long max;

        public JRWFile()
        {
            max = 0;
            hashMap = new Dictionary<long, IRWFile>();
        }

        /**
         * 创建一个读取文件
         * @param path 路径
         * @return 结果
         * @throws Exception 异常
         */
        public long creatRWFIle(string path)
        {
            // If the constructor throws, the exception propagates and no id is consumed.
            IRWFile irwf = new IRWFile(path);
            var hc = max;
            hashMap.Add(hc, irwf);
            max++;
            return hc;
        }

        /**
         * 获取读取的点
         * @param id ID
         * @return 结果
         */
        public int getPos(long id)
        {
            if(hashMap.ContainsKey(id))
            {
                return hashMap[id].pos;
            }
            // -1 means the id is unknown.
            return -1;
        }

        /**
         * 读取 Short 类型
         * @param id ID
         * @return 结果
         * @throws Exception 异常
         */
        public short readShort(long id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id].ReadShort();
            }
            // -1 for an unknown id cannot be told apart from a stored value of -1. The same holds
            // for readInt and readLong.
            return -1;
        }

        /**
         * 读取整数
         * @param id ID
         * @return 结果
         */
        public int readInt(long id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id].ReadInt();
            }
            return -1;
        }

        /**
         * 读取长整数
         * @param id ID
         * @return 结果
         */
        public long readLong(long id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id].ReadLong();
            }
            return -1;
        }

        /**
         * 读取字符串
         * @param id ID
         * @return 结果
         */
        public string readString(long id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id].ReadString();
            }
            // An unknown id gives an empty string, the same result as an empty stored string.
            return "";
        }

        /**
         * 读取BOOL类型
         * @param id ID
         * @return 结果
         * @throws Exception 异常
         */
        public bool readBool(long id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id].ReadBool();
            }
            // An unknown id reads as false.
            return false;
        }

        /**
         * 读取一定长度的字符
         * @param id ID
         * @param length 长度
         * @return 结果
         * @throws Exception 异常
         */
        public string readMS(long id, int length)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id].ReadMs(length);
            }
            return "";

        }

        /**
         * 读取文件
         * @param path 路径
         * @return 结果
         */
        public string LoadFile(string path)
        {
            // These static helpers work on paths and do not use the reader map.
            return IRWFile.LoadFile(path);
        }

        /**
         * 读取字节
         * @param path 路径
         * @return 结果
         */
        public byte[] LoadBytes(string path)
        {
            return IRWFile.LoadBytes(path);
        }


        /**
         * 写入文本文档到文件
         * @param path 路径
         * @param text 文本
         */
        public void WriteFile(string path, string text)
        {
            IRWFile.WriteFile(path, text);
        }
    }
}
