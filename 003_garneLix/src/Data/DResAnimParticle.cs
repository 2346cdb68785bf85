/*
 * Holds the settings of one particle animation resource and converts them to and from the binary
 * resource stream. Values come from the id-only constructor with fixed defaults, or from the
 * reader constructor. write emits the fields in the same order that constructor reads them, so the
 * two must change together. id, name, msg, point and file are not declared here, so they come from
 * the base class.
 */
using System;
using System.Collections.Generic;

namespace GarneLix.Data
{
    [Serializable]
    public class DResAnimParticle : DResAnimBase
    {
        public short launchType;
        public short radius;
        public bool isGravity;
        public short width;
        public short height;
        public short distance;
        public short dir;
        public short time;
        public short number;
        public DSetSound sound;
        public List<string> files;

        /// <summary>
        /// Creates a new particle entry. Its name is the translated label with the id appended, so
        /// id 7 gives the label followed by "7". It starts with 15 particles, radius 20, a 50×50
        /// area, distance 50, time 60 and gravity on.
        /// </summary>
        public DResAnimParticle(short id)
        {
            this.id = id;
            name = Root.RF.T("动画特效") + id;
            msg = "";
            point = new DResAnimPoint();
            files = new List<string>();
            number = 15;
            isGravity = true;
            launchType = 0;
            radius = 20;
            width = 50;
            height = 50;
            distance = 50;
            dir = 0;
            time = 60;
            file = "";
            sound = new DSetSound();
        }

        /// <summary>
        /// Field order is fixed: id, name, msg, point, six shorts with the gravity flag between
        /// radius and width, number, file, then a count-prefixed list of file names.
        /// </summary>
        public DResAnimParticle(Root.ReadData rd)
        {
            files = new List<string>();
            id = rd.ReadShort();
            name = rd.ReadString();
            msg = rd.ReadString();
            point = new DResAnimPoint(rd);
            launchType = rd.ReadShort();
            radius = rd.ReadShort();
            isGravity = rd.ReadBool();
            width = rd.ReadShort();
            height = rd.ReadShort();
            distance = rd.ReadShort();
            dir = rd.ReadShort();
            time = rd.ReadShort();
            number = rd.ReadShort();
            file = rd.ReadString();
            int l1 = rd.ReadInt();
            for (int i = 0; i < l1; i++)
            {
                files.Add(rd.ReadString());
            }
            // Streams with a format code below 9 carry no sound record, so an empty DSetSound is
            // created instead.
            if (DRes.code >= 9)
            {
                sound = new DSetSound(rd);
            }
            else
			{
                sound = new DSetSound();
            }

        }

        /// <summary>
        /// The sound record is always appended, so the bytes match the reader only when DRes.code
        /// is 9 or higher.
        /// </summary>
        public byte[] write()
        {
            Root.WriteData wd = new Root.WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(msg);
            wd.aByte(point.write());
            wd.aShort(launchType);
            wd.aShort(radius);
            wd.aBool(isGravity);
            wd.aShort(width);
            wd.aShort(height);
            wd.aShort(distance);
            wd.aShort(dir);
            wd.aShort(time);
            wd.aShort(number);
            wd.aString(file);
            wd.aInt(files.Count);
            for (int i = 0; i < files.Count; i++)
            {
                wd.aString(files[i]);
            }
            wd.aByte(sound.write());
            return wd.getByts();
        }
    }
}
