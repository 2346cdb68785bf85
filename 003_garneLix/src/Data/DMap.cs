/*
 * Holds one side-scrolling map as a grid of background and decoration tile numbers, three layers
 * of blocks, and lists of placed enemies and triggers. read and save walk the fields in the same
 * fixed order: header, then each grid column by column, then triggers, then enemies. So any field
 * added to one must be added to the other at the same position. Resizing works through CopyRectMap
 * and PasteRectMap: the current contents are snapshotted into a temporary map, the grids are
 * reallocated, and the snapshot is pasted back at an offset chosen by the anchor type. Revoke
 * swaps in the state of another map wholesale.
 */
using GarneLix.DataAvg;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GarneLix.Data
{
    [Serializable]
    public class DMap:DMapBase
    {
        /// <summary>
        /// One enemy placement. Its serialized order is index, eid, dir, x, y, then the two flags,
        /// which differs from the field declaration order.
        /// </summary>
        [Serializable]
        public class DMapEnemy
        {
            public int index;//id索引
            public short eid;//敌人id
            public short x;//地图左上角坐标
            public short y;
            public short dir;//方向
            public bool isActivity;//是否激活
            public bool isVisible;//是否可视
            /// <summary>
            /// Enemies placed fresh in the editor start active and visible.
            /// </summary>
            public DMapEnemy()
            {
                isActivity = true;
                isVisible = true;
            }
            /// <summary>
            /// Reads fields in exactly the order write emits them, so a record written by write
            /// reads back unchanged.
            /// </summary>
            public DMapEnemy(ReadData rd)
            {
                index = rd.ReadInt();
                eid = rd.ReadShort();
                dir = rd.ReadShort();
                x = rd.ReadShort();
                y = rd.ReadShort();
                // Data saved under project code 103 or lower has no flag bytes, so reading them
                // there would shift every later field; such enemies default to active and visible
                // instead.
                if(DProject.code>=104)
                {
                    isActivity = rd.ReadBool();
                    isVisible = rd.ReadBool();
                }
                else
                {
                    isActivity = true;
                    isVisible = true;
                }
            }
            /// <summary>
            /// Always writes both flags, so the output matches the layout read expects for code 104
            /// and above: 4 bytes for index, four 2-byte shorts, then two bools.
            /// </summary>
            public byte[] write()
            {
                WriteData wd = new WriteData();
                wd.aInt(index);
                wd.aShort(eid);
                wd.aShort(dir);
                wd.aShort(x);
                wd.aShort(y);
                wd.aBool(isActivity);
                wd.aBool(isVisible);
                return wd.getByts();
            }
        }
        /// <summary>
        /// All grids are indexed [x, y] with x below width and y below height; every loop in this
        /// class runs x outer and y inner, and the stored data depends on that order.
        /// </summary>
        public short[,] background;
        /// <summary>
        /// A null cell means an empty block in that layer; save and read encode it with a marker
        /// short instead of block data.
        /// </summary>
        public DBlock[,] level1;//层1
        public DBlock[,] level2;//层2
        public DBlock[,] level3;//层3
        public short[,] decorate;
        /// <summary>
        /// Builds a new array of nine labels through RF.T on every access, so callers get fresh,
        /// translated strings each time.
        /// </summary>
        public static string[] SpeedMsg { get {return new string[] {RF.T("勉強歩けます"), RF.T("超亀速"), RF.T("鈍足"), RF.T("緩足"), RF.T("歩み"), RF.T("急足"), RF.T("速足"), RF.T("快足"), RF.T("超快足") };  } }
        public short gravity;//重力
        public short resistance;//阻力
        public override string ToString()
        {
            return id + ":" + NameShow;
        }
        public string NameShow { get { return name; } }
        /// <summary>
        /// Creates an empty map of the given size, 20 by 12 by default, with no map id and gravity
        /// and resistance at 100.
        /// </summary>
        public DMap(short w=20,short h=12)
        {
            id = -1;
            name = "";
            width = w;
            height = h;
            background = new short[width, height];
            level1 = new DBlock[width, height];
            level2 = new DBlock[width, height];
            level3 = new DBlock[width, height];
            decorate = new short[width, height];
            
            enemys = new List<DMapEnemy>();
            trigger = new List<DTrigger>();
            fid = -1;
            order = 0;
            gravity = 100;
            resistance = 100;
        }
        /// <summary>
        /// Allocates the grids from the width and height already held by the base class, then fills
        /// rows 10 and 11 of layer 1 with DBlock(1, 0) in every column; the fixed row indices need
        /// a height of at least 12.
        /// </summary>
        public DMap(short id,string name)
        {
            this.id = id;
            this.name = name;
            background = new short[width, height];
            level1 = new DBlock[width, height];
            level2 = new DBlock[width, height];
            level3 = new DBlock[width, height];
            decorate = new short[width, height];
            enemys = new List<DMapEnemy>();
            trigger = new List<DTrigger>();
            fid = -1;
            order = 0;
            gravity = 100;
            resistance = 100;
            for (int i = 0; i < width; i++)
            {
                level1[i, 11] = new DBlock(1, 0);
                level1[i, 10] = new DBlock(1, 0);
            }
        }
        /// <summary>
        /// Must mirror save field for field. width and height are read before the grids are
        /// allocated because the allocation uses them.
        /// </summary>
        public void read(ReadData rd)
        {
            id = rd.ReadShort();
            name = rd.ReadString();
            width = rd.ReadShort();
            height = rd.ReadShort();
            backgroundId = rd.ReadShort();
            bgm = new DSetSound(rd);
            bgs = new DSetSound(rd);
            autoMove = rd.ReadBool();
            autoMoveSpeed = rd.ReadShort();
            // autoDir exists only in data from project code 103 on; for older data it keeps
            // whatever value it held before the call.
            if(DProject.code>=103)
            {
                autoDir = rd.ReadShort();
            }            
            fid = rd.ReadShort();
            order = rd.ReadShort();
            gravity = rd.ReadShort();
            resistance = rd.ReadShort();
            // The grids and the enemy list are replaced, so the map takes the size stored in the
            // data. Triggers are appended to the existing list.
            background = new short[width, height];
            level1 = new DBlock[width, height];
            level2 = new DBlock[width, height];
            level3 = new DBlock[width, height];
            decorate = new short[width, height];
            enemys = new List<DMapEnemy>();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    background[i, j] = rd.ReadShort();
                }
            }
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    short ls= rd.ReadShort();
                    // Each layer cell starts with a marker short. -31822 means empty with no block
                    // data following; any other value means a DBlock record follows, so save can
                    // use different non-empty markers per layer.
                    if(ls==-31822)
                    {
                        level1[i, j] = null;
                    }
                    else
                    {
                        DBlock db = new DBlock(rd);
                        level1[i, j] = db;
                    }
                }
            }
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    short ls= rd.ReadShort();
                    if(ls==-31822)
                    {
                        level2[i, j] = null;
                    }
                    else
                    {
                        DBlock db = new DBlock(rd);
                        level2[i, j] = db;
                    }
                }
            }
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    short ls= rd.ReadShort();
                    if(ls==-31822)
                    {
                        level3[i, j] = null;
                    }
                    else
                    {
                        level3[i, j] = new DBlock(rd);
                    }
                }
            }
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    decorate[i, j] = rd.ReadShort();
                }
            }
            // Triggers and enemies are each prefixed by an int count written by save.
            int size = rd.ReadInt();
            for (int i = 0; i < size; i++)
            {
                DTrigger dt = new DTrigger(rd);
                trigger.Add(dt);
            }
            size = rd.ReadInt();
            for (int i = 0; i < size; i++)
            {
                enemys.Add(new DMapEnemy(rd));
            }
            // A background id of 0 is never kept after loading; it becomes 1.
            if(backgroundId==0)
            {
                backgroundId = 1;
            }
        }
        /// <summary>
        /// Layer numbers are zero-based: 0 gives level1, 1 gives level2, 2 gives level3, and any
        /// other value gives null, which callers must handle.
        /// </summary>
        public DBlock[,] getLevel(int level)
        {
            if (level == 0)
            {
                return level1;
            }
            else if (level == 1)
            {
                return level2;
            }
            else if (level == 2)
            {
                return level3;
            }
            return null;
        }
        /// <summary>
        /// Produces the byte layout read expects; bgm and bgs must be set, because their write
        /// methods are called without a null check.
        /// </summary>
        public byte[] save()
        {
            List<byte> data = new List<byte>();
            WriteData.writeShort(data,id);//地图id
            WriteData.writeString(data,name);//地图名
            WriteData.writeShort(data, width);//地图宽
            WriteData.writeShort(data, height);//地图高
            WriteData.writeShort(data,backgroundId);//背景图ID
            data.AddRange(bgm.write());//BGM
            data.AddRange(bgs.write());
            WriteData.writeBool(data,autoMove);//自动移动
            WriteData.writeShort(data,autoMoveSpeed);//自动移动速度
            // autoDir is always written, while read only consumes it when the project code is at
            // least 103.
            WriteData.writeShort(data,autoDir);//自动移动方向
            WriteData.writeShort(data,fid);//大地图标记ID
            WriteData.writeShort(data,order);//地图显示排序
            WriteData.writeShort(data,gravity);
            WriteData.writeShort(data,resistance);
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    WriteData.writeShort(data, background[i, j]);
                }
            }
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    // An empty cell writes only the -31822 marker; a filled cell writes a
                    // non-empty marker followed by the block's own bytes.
                    if(level1[i, j] == null)
                    {
                        WriteData.writeShort(data, -31822); 
                    }
                    else
                    {
                        WriteData.writeShort(data,-23987);
                        data.AddRange(level1[i, j].write());
                    }
                }
            }
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    if(level2[i, j] == null)
                    {
                        WriteData.writeShort(data, -31822);
                    }
                    else
                    {
                        WriteData.writeShort(data, -23987);
                        data.AddRange(level2[i, j].write());
                    }
                }
            }
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    if(level3[i, j] == null)
                    {
                        WriteData.writeShort(data, -31822);
                    }
                    else
                    {
                        // Layer 3 uses its own non-empty marker; read only compares against
                        // -31822, so any other value is accepted.
                        WriteData.writeShort(data, -25879);
                        data.AddRange(level3[i, j].write());
                    }
                }
            }
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    WriteData.writeShort(data,decorate[i, j]);
                }
            }
            // Counts are written before the records so read knows how many to consume.
            WriteData.writeInt(data, trigger.Count);
            for (int i = 0; i < trigger.Count; i++)
            {
                data.AddRange(trigger[i].save());
            }
            WriteData.writeInt(data, enemys.Count);
            for (int i = 0; i < enemys.Count; i++)
            {
                data.AddRange(enemys[i].write());
            }
            return data.ToArray();
        }
        /// <summary>
        /// Counts map-level triggers plus, for every cell of every layer, one for a block's own
        /// trigger and one for its inner block's trigger. Example: 2 map triggers, and one layer-1
        /// block that has a trigger and whose inBlock also has one, gives 4.
        /// </summary>
        public int getEventCount()
        {
            int eventCount = trigger.Count;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    if (level1[i, j] != null && level1[i, j].trigger != null)
                    {
                        eventCount++;
                    }
                    if (level1[i, j] != null && level1[i, j].inBlock != null && level1[i, j].inBlock.trigger != null)
                    {
                        eventCount++;
                    }
                    if (level2[i, j] != null && level2[i, j].trigger != null)
                    {
                        eventCount++;
                    }
                    if (level2[i, j] != null && level2[i, j].inBlock != null && level2[i, j].inBlock.trigger != null)
                    {
                        eventCount++;
                    }
                    if (level3[i, j] != null && level3[i, j].trigger != null)
                    {
                        eventCount++;
                    }
                    if (level3[i, j] != null && level3[i, j].inBlock != null && level3[i, j].inBlock.trigger != null)
                    {
                        eventCount++;
                    }
                }
            }
            return eventCount;
        }
        
        /// <summary>
        /// 设置地图大小
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="type"></param>
        public void changeSize(short w, short h, int type = 1)
        {
            // The snapshot must be taken while width and height still describe the old grids,
            // because they are overwritten just below.
            DMap mapCopy = CopyRectMap(0, 0, width, height);
            width = w;
            height = h;
            background = new short[width, height];
            level1 = new DBlock[width, height];
            level2 = new DBlock[width, height];
            level3 = new DBlock[width, height];
            decorate = new short[width, height];
            // The enemy list is cleared here; PasteRectMap with needTriger true puts the
            // snapshot's enemies and triggers back with their coordinates shifted.
            enemys = new List<DMapEnemy>();
            // type picks the anchor: 0 keeps the top-left corner, 1 keeps the bottom-left, 2 keeps
            // the top-right, 3 keeps the bottom-right. Any other value leaves the grids empty.
            if(type == 0)
                PasteRectMap(mapCopy, 0, 0, true);
            else if (type == 1)
            {
                // Aligns old content to the bottom edge. Example: height 12 to 15 gives sy 3, so
                // old row 0 lands on row 3; 12 to 10 gives sy -2, and old rows 0 and 1 are dropped
                // by the paste's negative-index check.
                int sy = h - mapCopy.height;
                PasteRectMap(mapCopy, 0, sy, true);
            }
            else if (type == 2)
            {
                int sx = w - mapCopy.width;
                PasteRectMap(mapCopy, sx, 0, true);
            }
            else if (type == 3)
            {
                int sx = w - mapCopy.width;
                int sy = h - mapCopy.height;
                PasteRectMap(mapCopy, sx, sy, true);
            }
        }
        /// <summary>
        /// 截取长方形地图
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public DMap CopyRectMap(short dx, short dy, short width, short height)
        {
            Rect rect = new Rect(dx, dy, width, height);
            // The parameters width and height shadow the fields here, so the new map takes the
            // rectangle's size; the rectangle must lie inside the grids, because indices are not
            // checked.
            DMap nm = new DMap(width, height);
            for (int i = dx; i < dx + width; i++)
            {
                for (int j = dy; j < dy + height; j++)
                {
                    nm.background[i - dx, j - dy] = background[i, j];
                    if (level3[i, j] != null)
                        nm.level3[i - dx, j - dy] = RP.Copy(level3[i, j]);
                    else
                        nm.level3[i - dx, j - dy] = null;
                    if (level2[i, j] != null)
                        nm.level2[i - dx, j - dy] = RP.Copy(level2[i, j]);
                    else
                        nm.level2[i - dx, j - dy] = null;
                    if (level1[i, j] != null)
                        nm.level1[i - dx, j - dy] = RP.Copy(level1[i, j]);
                    else
                        nm.level1[i - dx, j - dy] = null;
                    nm.decorate[i - dx, j - dy] = decorate[i, j];
                }
            }
            // The whole enemy and trigger lists are copied, not only those inside the rectangle,
            // and their coordinates are left unchanged.
            nm.enemys = RP.Copy(enemys);
            nm.trigger = RP.Copy(trigger);
            return nm;
        }
        /// <summary>
        /// 撤销地图
        /// </summary>
        /// <param name="map"></param>
        public void Revoke(DMap map)
        {
            // Assigns references rather than copying, so afterward this map and map share the same
            // grids and lists, and edits to one show in the other.
            name = map.name;
            width = map.width;
            height = map.height;
            backgroundId = map.backgroundId;
            bgm = map.bgm;
            bgs = map.bgs;
            autoMove = map.autoMove;
            autoMoveSpeed = map.autoMoveSpeed;
            background = map.background;
            level1 = map.level1;
            level2 = map.level2;
            level3 = map.level3;
            decorate = map.decorate;
            enemys = map.enemys;
            trigger = map.trigger;
        }
        /// <summary>
        /// 将其他图大小的图粘贴到此图上
        /// </summary>
        /// <param name="map"></param>
        /// <param name="sx"></param>
        /// <param name="sy"></param>
        /// <param name="needTriger"></param>
        public void PasteRectMap(DMap map,int sx,int sy,bool needTriger)
        {
            // Cells of the source that fall outside this map after offsetting by sx and sy are
            // skipped, so a paste may be partly or wholly clipped.
            for (int i = 0; i < map.width; i++)
            {
                for (int j = 0; j < map.height; j++)
                {
                    if (i + sx >= width)
                        continue;
                    if (j + sy >= height)
                        continue;
                    if (i + sx < 0 || j + sy < 0)
                        continue;
                    // Block references are assigned, not copied, so the pasted cells share DBlock
                    // objects with the source map.
                    background[i + sx, j + sy] = map.background[i, j];
                    level3[i + sx, j + sy] = map.level3[i, j];
                    level2[i + sx, j + sy] = map.level2[i, j];
                    level1[i + sx, j + sy] = map.level1[i, j];
                    decorate[i + sx, j + sy] = map.decorate[i, j];
                }
            }
            // When set, the source's enemy and trigger lists replace this map's lists rather than
            // being merged, and they keep no entries from before.
            if (needTriger)
            {
                for (int i = 0; i < map.enemys.Count; i++)
                {
                    // The shift is applied to the source map's own objects, so the source is
                    // changed too; pasting the same map twice shifts them twice.
                    map.enemys[i].x += (short)sx;
                    map.enemys[i].y += (short)sy;
                }
                enemys = map.enemys;
                for (int i = 0; i < map.trigger.Count; i++)
                {
                    map.trigger[i].x += sx;
                    map.trigger[i].y += sy;
                }
                trigger = map.trigger;
            }
        }
    }
}
