/*
 * Describes one entry built from a row of nine string cells and resolves its image paths under the
 * application base directory. The constructor reads cells by position, so the row must be ordered
 * id, name, type, scene, file, autoType, z, autoback flag, msg. setBitmap preloads the cache, and
 * getImage later reads it using the same path rule, so the two must build identical paths.
 */
using System;
using System.Collections.Generic;
using GarneLix.Root;
using btFy13pd5uf4WC4h18;

namespace GarneLix.Data
{
    
    public class DInfo
    {
        public int id;

        public string name;

        public int type;

        public int scene;

        public string file;

        public int autoType;

        public int z;

        public bool isAutoback;

        public string msg;

        public DInfo(List<string> row)
        {
            id = int.Parse(row[0]);
            name = row[1];
            type = int.Parse(row[2]);
            scene = int.Parse(row[3]);
            file = row[4];
            autoType = int.Parse(row[5]);
            z = int.Parse(row[6]);
            // Only the exact value 1 sets isAutoback; 0, 2 or any other number leave it false. A
            // non-numeric cell throws.
            isAutoback = int.Parse(row[7])==1;
            msg = row[8];
        }

        /// <param name="backIndex">只有isAutoback为True时有效，0 歌名 1 演唱 2 编词 3 编曲 4 编制 5 歌词 6 【】</param>
        public System.Windows.Media.Imaging.BitmapImage getImage(int backIndex)
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            if (isAutoback)
            {
                // backIndex sits before file in the path, so index 3 gives base, prefix, 3,
                // separator, file. Without isAutoback, backIndex is ignored.
                return RF.CacheGet(baseDir + kgbOBx7BanbFa22Hp9.ol99ukmDA(47590) + backIndex.ToString() + kgbOBx7BanbFa22Hp9.ol99ukmDA(3562) + file, false);
            }
            return RF.CacheGet(baseDir + kgbOBx7BanbFa22Hp9.ol99ukmDA(47590) + file, false);
        }

        /// 加载背景缓存
        public void setBitmap()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            if (isAutoback)
            {
                // Loads indices 0 to 6, the seven values getImage accepts, so every variant is
                // cached before use.
                for (int i = 0; i < 7; i++)
                {
                    RF.CacheLoad(baseDir + kgbOBx7BanbFa22Hp9.ol99ukmDA(47590) + i.ToString() + kgbOBx7BanbFa22Hp9.ol99ukmDA(3562) + file);
                }
            }
            else
            {
                RF.CacheLoad(baseDir + kgbOBx7BanbFa22Hp9.ol99ukmDA(47590) + file);
            }
        }
    }
}
