using System.Collections.Generic;
using System.Security;

namespace belroLor.js
{
    /**
     * 位图裁剪管理器
     */
    public class JBCof
    {


        /// <summary>
        /// Maps handle ids to crop objects. Ids come from max and are never reused.
        /// </summary>
        private Dictionary<long, IBCof> hashMap;

        private long max;

        private SMain main;

        /**
         * 构造
         * @param main 总游戏引擎
         */
        public JBCof(SMain main)
        {
            this.max = 0;
            this.main = main;
            hashMap = new Dictionary<long, IBCof>();
        }

        /**
         * 创建位图裁剪对象
         * @param bitmapId 位图ID
         * @param x 起点x
         * @param y 起点Y
         * @param width 宽度
         * @param height 高度
         * @return 结果
         */
        public long creatBCof(long bitmapId, int x, int y, int width, int height)
        {
            // The bitmap is looked up once, here. An unknown bitmap id passes null from
            // JBitmap.get.
            IBCof d = new IBCof(main.jbitmap.get(bitmapId), x, y, width, height);
            // The id is the counter value before it increments, so the first crop gets 0 and the
            // second gets 1.
            var hc = max;
            hashMap.Add(hc, d);
            max++;
            return hc;
        }

        /**
         * 获取位图截取对象
         * @param id ID
         * @return 结果
         */
        public IBCof get(long id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id];
            }
            return null;
        }

        /**
         * 设置x
         * @param id ID
         * @param value 值
         */
        public void setX(long id, int value)
        {
            // Setters on an unknown id do nothing and report nothing.
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].x = value;
            }
        }

        /**
         * 设置y
         * @param id ID
         * @param value 值
         */
        public void setY(long id, int value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].y = value;
            }
        }

        /**
         * 设置宽度
         * @param id ID
         * @param value 值
         */
        public void setWidth(long id, int value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].width = value;
            }
        }

        /**
         * 设置高度
         * @param id ID
         * @param value 值
         */
        public void setHeight(long id, int value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].height = value;
            }
        }

        /**
         * 释放资源
         * @param id ID
         */
        public void dispose(long id)
        {
            if (hashMap.ContainsKey(id))
            {
                // The entry stays in the map after dispose, so get still returns the object for
                // this id.
                hashMap[id].dispose();
            }
        }
    }
}
