/*
 * Holds one animation frame's rectangle, its offset, display time, attack flag, sound, a list of
 * points and a collision box, and converts it to and from a byte stream. The reading constructor
 * takes fields in a fixed order and stops early depending on DRes.code. write always emits every
 * field in that same order, which is the full layout the reader takes when DRes.code is 8 or
 * higher.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using GarneLix.Root;

namespace GarneLix.Data
{
    [Serializable]
    public class DAnimRect
    {

        /// <summary>
        /// Source rectangle of the frame; getRect returns these four values as a WPF Rect.
        /// </summary>
        public int x;
        public int y;
        public int width;
        public int height;

        ///<summary>
        /// 方块在Rand后的偏移
        ///</summary>
        public int dx;
        ///<summary>
        /// 方块在Rand后的偏移
        ///</summary>
        public int dy;

        /* 展示时间(单位帧) */
        public int time;

        /* 攻击判定启用期 */
        public bool effective;

        /* 声音路径 */
        public string sound;
        /* 声音音量 */
        public short volume;

        public List<APoint> points;

        /* 碰撞矩阵 */
        public ARect collisionRect;

        /// <summary>
        /// Defaults used for a new frame: volume 80, no points, and a collision box whose auto flag
        /// is true.
        /// </summary>
        public DAnimRect()
        {
            sound = "";
            volume = 80;
            points = new List<APoint>();
            collisionRect = new ARect();
        }

        /// <summary>
        /// Fields must be read in exactly the order write emits them. Unlike the parameterless
        /// constructor, this one leaves volume at 0 when DRes.code is below 6, and effective stays
        /// false when it is below 3.
        /// </summary>
        public DAnimRect(ReadData rd)
        {
            sound = "";
            points = new List<APoint>();
            collisionRect = new ARect();
            x = rd.ReadInt();
            y = rd.ReadInt();
            width = rd.ReadInt();
            height = rd.ReadInt();
            dx = rd.ReadInt();
            dy = rd.ReadInt();
            time = rd.ReadInt();

            // Each check returns early, so data with a lower DRes.code supplies only the leading
            // fields; for example, with code 4 the reader takes seven ints, a bool and the points,
            // and sound stays empty.
            if (DRes.code < 3) { return; }
            effective = rd.ReadBool();

            if (DRes.code < 4) { return; }
            // A count prefix followed by that many x,y int pairs; a count of 0 or less adds no
            // points.
            int c = rd.ReadInt();
            for (int i = 0; i < c; i++)
            {
                points.Add(new APoint(rd));
            }

            if (DRes.code < 5) { return; }
            sound = rd.ReadString();

            if (DRes.code < 6) { return; }
            volume = rd.ReadShort();

            if (DRes.code < 8) { return; }
            collisionRect = new ARect(rd);
        }

        /// <summary>
        /// Always writes the complete layout, including points, sound, volume and collision box,
        /// whatever DRes.code is.
        /// </summary>
        public byte[] write()
        {
            WriteData wd = new WriteData();

            wd.aInt(x);
            wd.aInt(y);
            wd.aInt(width);
            wd.aInt(height);
            wd.aInt(dx);
            wd.aInt(dy);
            wd.aInt(time);
            wd.aBool(effective);

            // The count goes before the points so the reader knows how many pairs follow.
            wd.aInt(points.Count);
            for (int i = 0; i < points.Count; i++)
            {
                wd.aByte(points[i].write());
            }

            wd.aString(sound);
            wd.aShort(volume);

            wd.aByte(collisionRect.wirte());

            return wd.getByts();
        }


        public Rect getRect()
        {
            return new Rect(x, y, width, height);
        }

        /// <summary>
        /// A pair of ints read and written as x then y; ToString gives, for example, "3x4".
        /// </summary>
        [Serializable]
        public class APoint
        {
            public int x;
            public int y;
            public APoint(int x, int y)
            {
                this.x = x;
                this.y = y;
            }

            public APoint(ReadData rd)
            {
                x = rd.ReadInt();
                y = rd.ReadInt();
            }

            public byte[] write()
            {
                WriteData wd = new WriteData();

                wd.aInt(x);
                wd.aInt(y);

                return wd.getByts();
            }

            public override string ToString()
            {
                return x + "x" + y;
            }
        }

        /// <summary>
        /// The auto flag is true from the parameterless constructor and false from the one taking
        /// explicit bounds; reading takes the flag and then four ints, and wirte writes them in the
        /// same order.
        /// </summary>
        [Serializable]
        public class ARect
        {
            public bool auto;
            public int x;
            public int y;
            public int width;
            public int height;

            public ARect()
            {
                auto = true;
            }
            public ARect(int x, int y, int w, int h)
            {
                auto = false;
                this.x = x;
                this.y = y;
                this.width = w;
                this.height = h;
            }

            public ARect(ReadData rd)
            {
                auto = rd.ReadBool();
                x = rd.ReadInt();
                y = rd.ReadInt();
                width = rd.ReadInt();
                height = rd.ReadInt();
            }

            public byte[] wirte()
            {
                WriteData wd = new WriteData();

                wd.aBool(auto);

                wd.aInt(x);
                wd.aInt(y);
                wd.aInt(width);
                wd.aInt(height);

                return wd.getByts();
            }
        }
    }
}
