/*
 * Keeps bitmaps in a dictionary keyed by sequential long IDs so that callers can refer to images
 * by number. ABitmap and CBitmap get a bitmap from IBitmap, store it under the current counter
 * value and advance the counter. The other methods look the ID up and act only when it is present.
 * The counter is never lowered, so IDs are not reused. After dispose, an ID gives 0 sizes and a
 * null bitmap.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Drawing;

namespace belroLor.js
{
    /**
     * 位图管理器
     */
    public class JBitmap
    {


        /// <summary>
        /// Maps each issued ID to its bitmap. Entries leave only through dispose.
        /// </summary>
        private Dictionary<long, Bitmap> hashMap;

        /// <summary>
        /// The next ID to hand out. It starts at 0 and only increases.
        /// </summary>
        private long max;

        public JBitmap()
        {
            this.max = 0;
            hashMap = new Dictionary<long, Bitmap>();
        }

        /**
         * 载入位图
         * @param path 合法的路径
         * @return 返回建立的类
         * @throws Exception 载入异常
         */
        public long ABitmap(string path)
        {
            // If loading throws, the exception propagates before anything is stored, so the
            // counter is left unchanged.
            Bitmap b = IBitmap.ABitmap(path);
            var hc = max;
            hashMap.Add(hc, b);
            // The ID returned is the value before the increment. For example, the first call
            // returns 0 and leaves max at 1.
            max++;
            return hc;
        }

        /**
         * 创建一个新的位图
         * @param width 宽度
         * @param height 高度
         * @return 结果ID
         */
        public long CBitmap(int width, int height)
        {
            Bitmap b = IBitmap.CBitmap(width, height);
            var hc = max;
            hashMap.Add(hc, b);
            max++;
            return hc;
        }

        /**
         * 载入贴图
         * @param id 贴图ID
         */
        public void loadTexture(long id)
        {
            if (hashMap.ContainsKey(id))
            {
                try
                {
                    // A failure here is caught and printed with the bitmap's Tag instead of being
                    // thrown to the caller.
                    IMesh.LoadTexture(hashMap[id]);
                }
                catch
                {
                    Console.WriteLine("[ERROR]载入图片的时候发送问题！" + hashMap[id].Tag);
                }
            }
        }

        /**
         * 释放图片
         * @param id ID
         */
        public void dispose(long id)
        {
            if (hashMap.ContainsKey(id))
            {
                // The bitmap is disposed before its entry is removed, so its resources are
                // released and later lookups miss.
                hashMap[id].Dispose();
                hashMap.Remove(id);
            }
        }

        /**
         * 获取图片宽度
         * @param id ID
         * @return 结果
         */
        public int getWidth(long id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id].Width;
            }
            // An unknown ID yields 0 rather than an exception.
            return 0;
        }

        /**
         * 获取图片高度
         * @param id ID
         * @return 结果
         */
        public int getHeight(long id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id].Height;
            }
            return 0;
        }

        /**
         * 获取图片
         * @param id ID
         * @return 结果
         */
        public Bitmap get(long id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id];
            }
            return null;
        }
    }
}
