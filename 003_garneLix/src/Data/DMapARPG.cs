using GarneLix.Root;
using System;
using System.Collections.Generic;

namespace GarneLix.Data
{
    /// <summary>
    /// RPG地图：每层3个子层的图块，加上半格通行区域
    /// </summary>
    [Serializable]
    public class DMapARPG : DMapBase
    {
        public List<DBlockARPG[,]> level1;//层1
        public List<DBlockARPG[,]> level2;//层2
        public List<DBlockARPG[,]> level3;//层3
        public bool[,] current;//通行区域（半格，宽高*2）
        public override string ToString()
        {
            return id + ":" + NameShow;
        }
        public string NameShow { get { return name; } }
        public DMapARPG(short w = 30, short h = 17)
        {
            id = -1;
            name = "";
            width = w;
            height = h;
            newLevels();
            enemys = new List<DMap.DMapEnemy>();
            trigger = new List<DTrigger>();
            fid = -1;
            order = 0;
        }
        public DMapARPG(short id, string name) : this(30, 17)
        {
            this.id = id;
            this.name = name;
        }
        private void newLevels()
        {
            level1 = new List<DBlockARPG[,]>();
            level2 = new List<DBlockARPG[,]>();
            level3 = new List<DBlockARPG[,]>();
            for (int i = 0; i < 3; i++)
            {
                level1.Add(new DBlockARPG[width, height]);
                level2.Add(new DBlockARPG[width, height]);
                level3.Add(new DBlockARPG[width, height]);
            }
            current = new bool[width * 2, height * 2];
        }
        public List<DBlockARPG[,]> getLevel(int level)
        {
            if (level == 0)
                return level1;
            else if (level == 1)
                return level2;
            else if (level == 2)
                return level3;
            return null;
        }
        public void read(ReadData rd)
        {
            readBase(rd);
            newLevels();
            enemys = new List<DMap.DMapEnemy>();
            trigger = new List<DTrigger>();
            for (int l = 0; l < 3; l++)
            {
                List<DBlockARPG[,]> level = getLevel(l);
                for (int s = 0; s < 3; s++)
                {
                    for (int i = 0; i < width; i++)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            short ls = rd.ReadShort();
                            level[s][i, j] = ls == -31822 ? null : new DBlockARPG(rd);
                        }
                    }
                }
            }
            for (int i = 0; i < width * 2; i++)
            {
                for (int j = 0; j < height * 2; j++)
                {
                    current[i, j] = rd.ReadBool();
                }
            }
            int size = rd.ReadInt();
            for (int i = 0; i < size; i++)
            {
                trigger.Add(new DTrigger(rd));
            }
            size = rd.ReadInt();
            for (int i = 0; i < size; i++)
            {
                enemys.Add(new DMap.DMapEnemy(rd));
            }
        }
        public byte[] save()
        {
            List<byte> data = new List<byte>();
            saveBase(data);
            for (int l = 0; l < 3; l++)
            {
                List<DBlockARPG[,]> level = getLevel(l);
                for (int s = 0; s < 3; s++)
                {
                    for (int i = 0; i < width; i++)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            if (level[s][i, j] == null)
                            {
                                WriteData.writeShort(data, -31822);
                            }
                            else
                            {
                                WriteData.writeShort(data, -23987);
                                data.AddRange(level[s][i, j].write());
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < width * 2; i++)
            {
                for (int j = 0; j < height * 2; j++)
                {
                    WriteData.writeBool(data, current[i, j]);
                }
            }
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
        public int getEventCount()
        {
            int eventCount = trigger.Count;
            for (int l = 0; l < 3; l++)
            {
                foreach (DBlockARPG[,] level in getLevel(l))
                {
                    foreach (DBlockARPG b in level)
                    {
                        if (b != null && b.trigger != null)
                            eventCount++;
                        if (b != null && b.inBlock != null && b.inBlock.trigger != null)
                            eventCount++;
                    }
                }
            }
            return eventCount;
        }
        /// <summary>
        /// 设置地图大小
        /// </summary>
        public void changeSize(short w, short h, int type = 1)
        {
            DMapARPG mapCopy = CopyRectMap(0, 0, width, height);
            width = w;
            height = h;
            newLevels();
            enemys = new List<DMap.DMapEnemy>();
            if (type == 0)
                PasteRectMap(mapCopy, 0, 0, true);
            else if (type == 1)
                PasteRectMap(mapCopy, 0, h - mapCopy.height, true);
            else if (type == 2)
                PasteRectMap(mapCopy, w - mapCopy.width, 0, true);
            else if (type == 3)
                PasteRectMap(mapCopy, w - mapCopy.width, h - mapCopy.height, true);
        }
        /// <summary>
        /// 截取长方形地图
        /// </summary>
        public DMapARPG CopyRectMap(short dx, short dy, short width, short height)
        {
            DMapARPG nm = new DMapARPG(width, height);
            for (int l = 0; l < 3; l++)
            {
                for (int s = 0; s < 3; s++)
                {
                    for (int i = dx; i < dx + width; i++)
                    {
                        for (int j = dy; j < dy + height; j++)
                        {
                            DBlockARPG b = getLevel(l)[s][i, j];
                            nm.getLevel(l)[s][i - dx, j - dy] = b != null ? RP.Copy(b) : null;
                        }
                    }
                }
            }
            for (int i = dx * 2; i < (dx + width) * 2; i++)
            {
                for (int j = dy * 2; j < (dy + height) * 2; j++)
                {
                    nm.current[i - dx * 2, j - dy * 2] = current[i, j];
                }
            }
            nm.enemys = RP.Copy(enemys);
            nm.trigger = RP.Copy(trigger);
            return nm;
        }
        /// <summary>
        /// 撤销地图
        /// </summary>
        public void Revoke(DMapARPG map)
        {
            name = map.name;
            width = map.width;
            height = map.height;
            backgroundId = map.backgroundId;
            bgm = map.bgm;
            bgs = map.bgs;
            autoMove = map.autoMove;
            autoMoveSpeed = map.autoMoveSpeed;
            level1 = map.level1;
            level2 = map.level2;
            level3 = map.level3;
            current = map.current;
            enemys = map.enemys;
            trigger = map.trigger;
        }
        /// <summary>
        /// 将其他图大小的图粘贴到此图上
        /// </summary>
        public void PasteRectMap(DMapARPG map, int sx, int sy, bool needTriger)
        {
            for (int i = 0; i < map.width; i++)
            {
                for (int j = 0; j < map.height; j++)
                {
                    if (i + sx >= width || j + sy >= height || i + sx < 0 || j + sy < 0)
                        continue;
                    for (int l = 0; l < 3; l++)
                    {
                        for (int s = 0; s < 3; s++)
                        {
                            getLevel(l)[s][i + sx, j + sy] = map.getLevel(l)[s][i, j];
                        }
                    }
                    for (int a = 0; a < 2; a++)
                    {
                        for (int b = 0; b < 2; b++)
                        {
                            current[(i + sx) * 2 + a, (j + sy) * 2 + b] = map.current[i * 2 + a, j * 2 + b];
                        }
                    }
                }
            }
            if (needTriger)
            {
                for (int i = 0; i < map.enemys.Count; i++)
                {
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
