/*
 * Holds a game project's settings and content, and converts them to and from the binary file read
 * by ReadData and written by WriteData. The constructor either builds a fresh project with one
 * starting map or story and one value, or reads a file whose header, settings and item lists
 * follow the order that write() emits. gameType decides which of the three content lists is filled
 * by default, read, written and searched for the next id. The static code keeps the version of the
 * project built or read last; nested readers such as DTriggerImage check it, so it must be set
 * before they run.
 */
using GarneLix.Root;
using GarneLix.DataAvg;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarneLix.Data
{
    public class DProject
    {
        public string name;//名称
        public string key;//暗号
        /// <summary>
        /// Shared by all instances and overwritten by constructor calls, so it reflects the most
        /// recent project built or read rather than a particular object.
        /// </summary>
        public static int code = 4;
        public int blockSize;//格子宽度
        public int gameWidth;//游戏宽度
        public int gameHeight;//游戏高度
        public int gameType;//游戏类型
        public int startId;//游戏开始地图
        public int startX;//游戏开始x
        public int startY;//游戏开始y
        public string owner;
        public bool isLock;
        public List<DMap> maps; //地图
        public List<DMapARPG> mapsARPG;
        public List<DStory> storys;
        public List<DValue> values;
        /// <summary>
        /// A null file means a new project, and type picks which content list gets its first entry:
        /// 0 for maps, 1 for ARPG maps, 2 for stories.
        /// </summary>
        public DProject(string file,int type)
        {
            name = "";
            key = "";
            blockSize = 48;
            gameWidth = 960;
            gameHeight = 540;
            gameType = 0;
            startId = 1;
            startX = 0;
            startY = 0;
            owner = "";
            isLock = false;
            maps = new List<DMap>();
            mapsARPG = new List<DMapARPG>();
            storys = new List<DStory>();
            values = new List<DValue>();
            if (file == null)
            {
                name = "";
                key = "";
                // New projects take version 105, the same number write() stores, so later version
                // checks treat them like a freshly saved file.
                code = 105;//工程版本
                blockSize = 48;
                gameWidth = 960;
                gameHeight = 540;
                startId = 1;
                startX = 0;
                startY = 0;
                gameType = 0;
                owner = "";
                isLock = false;
                if (type == 0)
                    maps.Add(new DMap(1, RF.T("マップ")+"01"));
                else if (type == 1)
                    mapsARPG.Add(new DMapARPG(1, RF.T("マップ") + "01"));
                else if (type == 2)
                    storys.Add(new DStory(1));
                addValue();
            }
            else
            {
                ReadData rd = new ReadData(file);
                // The first 7 characters must be IFActPJ. Otherwise nothing more is read, and the
                // object keeps the defaults above with every list empty, without the starting
                // value a new project gets.
                string mstring = rd.ReadMs(7);
                if (mstring == "IFActPJ")
                {
                    name = rd.ReadString();
                    key = rd.ReadString();
                    code = rd.ReadInt();
                    blockSize = rd.ReadInt();
                    gameWidth = rd.ReadInt();
                    gameHeight = rd.ReadInt();
                    gameType = rd.ReadInt();
                    startId = rd.ReadInt();
                    startX = rd.ReadInt();
                    startY = rd.ReadInt();
                    owner = "";
                    // owner and isLock exist only from version 101 on; older files keep an empty
                    // owner and isLock false.
                    if (code >= 101)
                    {
                        owner = rd.ReadString();
                        isLock = rd.ReadBool();
                    }
                    // The item count is followed by items of the kind gameType names. The matching
                    // list receives them and the other lists stay empty.
                    int size = rd.ReadInt();
                    for (int i = 0; i < size; i++)
                    {
                        if(gameType == 0)
                        {
                            DMap dm = new DMap(20, 12);
                            dm.read(rd);
                            maps.Add(dm);
                        }
                        else if (gameType == 1)
                        {
                            DMapARPG dm = new DMapARPG(30, 17);
                            dm.read(rd);
                            mapsARPG.Add(dm);
                        }
                        else if(gameType == 2)
                        {
                            DStory ds = new DStory(rd);
                            storys.Add(ds);
                        }
                    }
                    size = rd.ReadInt();
                    for (int i = 0; i < size; i++)
                    {
                        DValue dv = new DValue(rd);
                        values.Add(dv);
                    }
                }
            }
        }
        /// <summary>
        /// Appends a DValue whose id is one more than the largest existing id, so ids 2, 5 and 3
        /// give 6. With no values, or only ids at or below zero, the new id is 1.
        /// </summary>
        public void addValue()
        {
            int va = 0;
            for (int i = 0; i < values.Count; i++)
            {
                if(values[i].id > va)
                {
                    va = values[i].id;
                }
            }
            va += 1;
            DValue dv = new DValue(va);
            values.Add(dv);
        }
        /// <summary>
        /// Returns the next free id for the list that gameType selects: the largest id plus one, so
        /// ids 1, 4 and 2 give 5. An empty list, or a gameType outside 0 to 2, gives 1.
        /// </summary>
        public short makerMapMaxId()
        {
            short s = 0;
            if (gameType == 0)
            {
                for (int i = 0; i < maps.Count; i++)
                {
                    if (maps[i].id > s)
                    {
                        s = maps[i].id;
                    }
                }
            }
            else if (gameType == 1)
            {
                for (int i = 0; i < mapsARPG.Count; i++)
                {
                    if (mapsARPG[i].id > s)
                    {
                        s = mapsARPG[i].id;
                    }
                }
            }
            else if (gameType == 2)
            {
                for (int i = 0; i < storys.Count; i++)
                {
                    if (storys[i].id > s)
                    {
                        s = storys[i].id;
                    }
                }
            }
            s += 1;
            return s;
        }
        /// <summary>
        /// Writes the fields in the exact order the file-reading constructor expects and saves them
        /// to ifa.pj under RV.WorkPath. The version is always written as 105 and owner and isLock
        /// are always present, so a reload takes the version-101 branch.
        /// </summary>
        public void write()
        {
            List<byte> bts = new List<byte>();
            WriteData.writeMstring(bts, "IFActPJ");//文件头
            WriteData.writeString(bts,name);//工程名
            WriteData.writeString(bts,key);//工程暗号
            WriteData.writeInt(bts,105);//工程版本
            WriteData.writeInt(bts,blockSize);//格子宽度
            WriteData.writeInt(bts, gameWidth);//游戏宽度
            WriteData.writeInt(bts, gameHeight);//游戏高度
            WriteData.writeInt(bts,gameType);//游戏类型
            WriteData.writeInt(bts,startId);//开始地图
            WriteData.writeInt(bts, startX);
            WriteData.writeInt(bts, startY);
            WriteData.writeString(bts, owner);
            WriteData.writeBool(bts,isLock);
            // Only the list for the current gameType is stored; entries in the other two lists are
            // not saved.
            if(gameType == 0)
            {
                WriteData.writeInt(bts, maps.Count);//地图数量
                for (int i = 0; i < maps.Count; i++)
                {
                    bts.AddRange(maps[i].save());
                }
            }
            else if (gameType == 1)
            {
                WriteData.writeInt(bts, mapsARPG.Count);//地图数量
                for (int i = 0; i < mapsARPG.Count; i++)
                {
                    bts.AddRange(mapsARPG[i].save());
                }
            }
            else if(gameType == 2)
            {
                WriteData.writeInt(bts, storys.Count);
                for (int i = 0; i < storys.Count; i++)
                {
                    bts.AddRange(storys[i].WriteData());
                }
            }
            WriteData.writeInt(bts,values.Count);
            for (int i = 0; i < values.Count; i++)
            {
                bts.AddRange(values[i].write());
            }
            WriteData.writeFile(bts.ToArray(), RV.WorkPath + "ifa.pj");
        }
        /// <summary>
        /// Linear search returning the first map with that id, or null when none matches;
        /// findMapARPG and findStory work the same way on their lists.
        /// </summary>
        public DMap findMap(int id)
        {
            for (int i = 0; i < maps.Count; i++)
            {
                if(maps[i].id == id)
                {
                    return maps[i];
                }
            }
            return null;
        }
        public DMapARPG findMapARPG(int id)
        {
            for (int i = 0; i < mapsARPG.Count; i++)
            {
                if (mapsARPG[i].id == id)
                {
                    return mapsARPG[i];
                }
            }
            return null;
        }
        public DStory findStory(int id)
        {
            for (int i = 0; i < storys.Count; i++)
            {
                if (storys[i].id == id)
                {
                    return storys[i];
                }
            }
            return null;
        }
    }
}
