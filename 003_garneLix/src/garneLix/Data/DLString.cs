/*
 * Holds one text in several languages as a map from a language code to its string, read from and
 * written to a stream as a count followed by key/value pairs. get falls back to other languages
 * when the requested one is missing, getS does not, and ToString picks the language from the
 * current system setting.
 */
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarneLix.Data
{
    /// <summary>
    /// 翻译文本节点
    /// </summary>
    [Serializable]
    public class DLString
    {
        /// <summary>
        /// 串池
        /// </summary>
        public Dictionary<string, string> hash;

        /// <summary>
        /// 创建一个空的翻译文本节点
        /// </summary>
        public DLString()
        {
            hash = new Dictionary<string, string>();
        }

        /// <summary>
        /// 使用传入的读取文件的工具中创建一个翻译文本节点
        /// </summary>
        public DLString(ReadData read)
        {
            hash = new Dictionary<string, string>();
            int length = read.ReadInt();
            for (int i = 0; i < length; i++)
            {
                // Arguments are evaluated left to right, so the key is read before the value; a
                // repeated key in the stream makes Add throw.
                hash.Add(read.ReadString(), read.ReadString());
            }
        }

        /// <summary>
        /// 获取指定语言的翻译文本，此方法会做多曾处理，如果没有指定语言的翻译会自动切换成系统内置的语言，或者更常用的语言
        /// </summary>
        public string get(string lg = "")
        {
            if (hash.ContainsKey(lg))
            {
                return hash[lg];
            }
            else
            {
                // Fallback order is exact code, then zh_CN, then ja_JP, then an empty string; for
                // example get("en_US") on a node holding only ja_JP returns the ja_JP text.
                if (hash.ContainsKey("zh_CN"))return hash["zh_CN"];
                else if (hash.ContainsKey("ja_JP"))return hash["ja_JP"];
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// 获取指定语言的翻译文本，不做多重处理，会返回空值
        /// </summary>
        public string getS(string lg = "")
        {
            if (hash.ContainsKey(lg))
            {
                return hash[lg];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 设置指定语言的翻译文本
        /// </summary>
        public void set(string lg, string str)
        {
            // Indexer assignment adds a new language or replaces an existing one, unlike Add in
            // the reading constructor.
            hash[lg] = str;
        }

        /// <summary>
        /// 生成写入的翻译文本节点数据
        /// </summary>
        public byte[] write()
        {
            var w = new WriteData();
            w.aInt(hash.Count);
            foreach (var item in hash)
            {
                w.aString(item.Key);
                w.aString(item.Value);
            }
            return w.getByts();
        }

        /// <summary>
        /// 输出当前系统内指定语言的文本
        /// </summary>
        public override string ToString()
        {
            string[] la = { "", "zh_CN", "ja_JP" };
            // RV.TInfo.language must be 0, 1 or 2; 0 maps to the empty key, which normally falls
            // through to the zh_CN then ja_JP fallback.
            return get(la[RV.TInfo.language]);
        }
    }
}
