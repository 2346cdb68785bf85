/*
 * Models a map trigger and its pages, and converts them to and from the project's binary format.
 * Each page holds an image setup, a DIf condition and a list of DEvent. Each type has a
 * constructor that reads from ReadData and a method that writes the same fields in the same order;
 * the data nests page by page, so reading and writing must stay in step. Image reading depends on
 * the static DProject.code and the default image on RV.NowProject, so a project must be loaded
 * first.
 */
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarneLix.Data
{
    /// <summary>
    /// 游戏触发器编辑器
    /// </summary>
    [Serializable]
    public class DTrigger
    {
        public int id;
        public int x;
        public int y;
        public string name;
        public List<DTriggerPage> pages;
        /// <summary>
        /// father and fatherA are neither written by save() nor set by the reading constructor, so
        /// they stay null after reading.
        /// </summary>
        public DBlock father;
        public DBlockARPG fatherA;

        /// <summary>
        /// Starts with no pages and a name made of the translated trigger label followed by the id.
        /// </summary>
        public DTrigger(int id)
        {
            this.id = 0;
            x = 0;
            y = 0;
            name = "";

            this.id = id;
            pages = new List<DTriggerPage>();
            name = RF.T("触发器") + id;
        }


        /// <summary>
        /// Reads id, x, y and name, then a page count followed by that many pages, matching save().
        /// </summary>
        public DTrigger(ReadData rd)
        {
            id = 0;
            x = 0;
            y = 0;
            name = "";
            pages = new List<DTriggerPage>();
            this.id = rd.ReadInt();
            this.x = rd.ReadInt();
            this.y = rd.ReadInt();
            this.name = rd.ReadString();
            int l = rd.ReadInt();
            for (int i = 0; i < l; i++)
            {
                DTriggerPage page = new DTriggerPage(rd);
                pages.Add(page);
            }
        }
        public byte[] save()
        {
            List<byte> list = new List<byte>();
            WriteData.writeInt(list, id);
            WriteData.writeInt(list, x);
            WriteData.writeInt(list, y);
            WriteData.writeString(list, name);
            WriteData.writeInt(list, pages.Count);
            for (int i = 0; i < pages.Count; i++)
            {
                list.AddRange(pages[i].write());
            }

            return list.ToArray();
        }

        public override string ToString()
        {
            return id + " " + name;
        }

        /// <summary>
        /// 页签
        /// </summary>
        [Serializable]
        public class DTriggerPage
        {
            public int type;
            public bool loop;
            public bool isParallel;
            public DTriggerImage image;
            public DIf logic;
            public List<DEvent> events;
            public int gravity;
            public int penetration;

            /// <summary>
            /// A default page loops and runs in parallel, with gravity 0, penetration 1, a new
            /// image and condition, and an empty event list.
            /// </summary>
            public DTriggerPage()
            {
                type = 0;
                loop = true;
                isParallel = true;
                type = 0;
                loop = true;
                isParallel = true;
                gravity = 0;
                penetration = 1;
                image = new DTriggerImage();
                logic = new DIf();
                events = new List<DEvent>();
            }

            public DTriggerPage(ReadData rd)
            {
                type = 0;
                loop = true;
                isParallel = true;
                events = new List<DEvent>();
                this.type = rd.ReadInt();
                this.loop = rd.ReadBool();
                this.isParallel = rd.ReadBool();
                this.gravity = rd.ReadInt();
                this.penetration = rd.ReadInt();
                this.image = new DTriggerImage(rd);
                this.logic = new DIf(rd);
                int l = rd.ReadInt();
                for (int i = 0; i < l; i++)
                {
                    // Each event is built without an argument and then fills itself from the
                    // stream.
                    DEvent @event = new DEvent(null);
                    @event.read(rd);
                    events.Add(@event);
                }
            }

            /// <summary>
            /// Writes the fields in the order the reading constructor consumes them. Image and
            /// logic serialise themselves through their own write methods before the event count.
            /// </summary>
            public byte[] write()
            {
                List<byte> list = new List<byte>();
                WriteData.writeInt(list, type);
                WriteData.writeBool(list, loop);
                WriteData.writeBool(list, isParallel);
                WriteData.writeInt(list, gravity);
                WriteData.writeInt(list, penetration);
                list.AddRange(image.write());
                list.AddRange(logic.write());
                WriteData.writeInt(list, events.Count);
                for (int i = 0; i < events.Count; i++)
                {
                    list.AddRange(events[i].save());
                }
                return list.ToArray();
            }
        }

        /// <summary>
        /// 图像
        /// </summary>
        [Serializable]
        public class DTriggerImage
        {
            public short id;
            public short dir;
            public bool fixedOrientation;
            public short opacity;
            public short actionIndex;
            public bool fixedAction;
            public bool entity;

            /// <summary>
            /// By default id is -1 and opacity 255, and entity is true only when the current
            /// project's gameType is 1.
            /// </summary>
            public DTriggerImage()
            {
                 id = -1;
                dir = 0;
                fixedOrientation = false;
                actionIndex = 0;
                opacity = 255;
                fixedAction = false;
                entity = RV.NowProject.gameType == 1;
            }

            public DTriggerImage(ReadData rd)
            {
                id = rd.ReadShort();
                dir = rd.ReadShort();
                fixedOrientation = rd.ReadBool();
                opacity = rd.ReadShort();
                actionIndex = rd.ReadShort();
                fixedAction = rd.ReadBool();
                // The entity flag is read only from files of version 104 or later; for older ones
                // it stays false. write() always emits it, so a file saved again carries it.
                if (DProject.code >= 104)
                {
                    entity = rd.ReadBool();
                }
            }

            public byte[] write()
            {
                var rw = new WriteData();
                rw.aShort(id);
                rw.aShort(dir);
                rw.aBool(fixedOrientation);
                rw.aShort(opacity);
                rw.aShort(actionIndex);
                rw.aBool(fixedAction);
                rw.aBool(entity);
                return rw.getByts();
            }
        }
    }

}
