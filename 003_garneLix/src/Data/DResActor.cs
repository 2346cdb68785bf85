/*
 * Holds one actor's sprite animation data: an id, a display name, message text, an image file
 * name, twelve fixed lists of DAnimRect frames and a variable list of named extra animations. The
 * ReadData constructor and write serialize these fields in one fixed order. The reader skips
 * groups that the stream's DRes.code says it lacks, while write always emits the full layout.
 * getAnimForIndex, getListAry, getActorName and getActorFiles share one index scheme: 0 to 11 are
 * the fixed lists in declaration order, and 12 onward are the otherAnim entries in list order.
 * GetBitmap and GetRect both depend on the first stand frame.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using GarneLix.Root;

namespace GarneLix.Data
{
    [Serializable]
    public class DResActor : DResBase
    {
        /// <summary>
        /// Equals compares actors by this value alone.
        /// </summary>
        public short id;
        public string name, msg, file;
        /// <summary>
        /// The order of these twelve lists is the same order used for serialization and for indices
        /// 0 to 11 in getAnimForIndex, getListAry and getActorName, so reordering them breaks both
        /// saved data and index lookups.
        /// </summary>
        public List<DAnimRect> standA = new List<DAnimRect>();
        public List<DAnimRect> jumpA = new List<DAnimRect>();
        public List<DAnimRect> fallA = new List<DAnimRect>();
        public List<DAnimRect> walkA = new List<DAnimRect>();
        public List<DAnimRect> runA = new List<DAnimRect>();
        public List<DAnimRect> squatA = new List<DAnimRect>();
        public List<DAnimRect> attackA = new List<DAnimRect>();
        public List<DAnimRect> attackJumpA = new List<DAnimRect>();
        public List<DAnimRect> attackSquatA = new List<DAnimRect>();
        public List<DAnimRect> injuredA = new List<DAnimRect>();
        public List<DAnimRect> deathA = new List<DAnimRect>();
        public List<DAnimRect> attackRunA = new List<DAnimRect>();
        /// <summary>
        /// Extra animations come after the fixed twelve, so entry k is reached through combined
        /// index 12 + k.
        /// </summary>
        public List<OtherAnim> otherAnim = new List<OtherAnim>();

        /// <summary>
        /// Builds an empty actor whose name is the translated label followed by the id, so id 3
        /// yields the label with "3" appended; the lists come from the field initializers.
        /// </summary>
        public DResActor(short id)
        {
            this.id = id;
            name = RF.T("DResActor");
            name += id.ToString();
            msg = "";
            file = "";
        }

        /// <summary>
        /// Fields are consumed in exactly the order write produces them, so changing one side
        /// requires the same change on the other.
        /// </summary>
        public DResActor(ReadData rd)
        {
			standA = new List<DAnimRect>();
			jumpA = new List<DAnimRect>();
			fallA = new List<DAnimRect>();
			walkA = new List<DAnimRect>();
			runA = new List<DAnimRect>();
			squatA = new List<DAnimRect>();
			attackA = new List<DAnimRect>();
			attackJumpA = new List<DAnimRect>();
			attackSquatA = new List<DAnimRect>();
			injuredA = new List<DAnimRect>();
			deathA = new List<DAnimRect>();
			attackRunA = new List<DAnimRect>();
			otherAnim = new List<OtherAnim>();
            id = rd.ReadShort();
            name = rd.ReadString();
            msg = rd.ReadString();
            file = rd.ReadString();
            readAnim(standA, rd);
            readAnim(jumpA, rd);
            readAnim(fallA, rd);
            readAnim(walkA, rd);
            readAnim(runA, rd);
            readAnim(squatA, rd);
            readAnim(attackA, rd);
            readAnim(attackJumpA, rd);
            readAnim(attackSquatA, rd);
            // DRes.code is the format level of the stream being read: below 8 the injured and
            // death lists are absent and stay empty, and below 10 attackRunA is absent.
            if (DRes.code >= 8)
            {
                readAnim(injuredA, rd);
                readAnim(deathA, rd);
            }
            if (DRes.code >= 10)
            {
                readAnim(attackRunA, rd);
            }
            // From level 12 the extra animations are count-prefixed, and each one carries its own
            // name and frames.
            if (DRes.code >= 12)
            {
                int i = rd.ReadInt();
                for (int a = 0; a < i; a++)
                {
                    otherAnim.Add(new OtherAnim(rd));
                }
            }
            else
            {
                // Older streams hold exactly nine unnamed extra lists; empty ones are dropped, and
                // each non-empty one is named by the label plus its 1-based slot, so j = 2 gives
                // suffix "3". If only slots 1 and 3 are filled, the names end in 1 and 3, but they
                // land at combined indices 12 and 13.
                for (int j = 0; j < 9; j++)
                {
                    List<DAnimRect> list1 = new List<DAnimRect>();
                    readAnim(list1, rd);
                    if (list1.Count > 0)
                    {
                        otherAnim.Add(new OtherAnim(RF.T("DResActor-str1") + (j + 1).ToString(), list1));
                    }
                }
            }
        }

        /// <summary>
        /// Writes every group unconditionally, including injured, death, attackRun and a
        /// count-prefixed otherAnim, so the bytes line up with the reader only when DRes.code is at
        /// least 12.
        /// </summary>
        public byte[] write (){
            WriteData wd = new WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(msg);
            wd.aString(file);
            writeAnim(standA, wd);
            writeAnim(jumpA, wd);
            writeAnim(fallA, wd);
            writeAnim(walkA, wd);
            writeAnim(runA, wd);
            writeAnim(squatA, wd);
            writeAnim(attackA, wd);
            writeAnim(attackJumpA, wd);
            writeAnim(attackSquatA, wd);
            writeAnim(injuredA, wd);
            writeAnim(deathA, wd);
            writeAnim(attackRunA, wd);
            wd.aInt(otherAnim.Count);
            for (int i = 0; i < otherAnim.Count; i ++){
                otherAnim[i].write(wd);
            }
            return wd.getByts();
        }

        /// <summary>
        /// Resolves a combined index to its frame list. Negative indices and indices past the
        /// extras return null; with two extras, 13 gives otherAnim[1].list and 14 gives null.
        /// </summary>
        public List<DAnimRect> getAnimForIndex(int index)
        {
            if (index == 0) return standA;
            else if (index == 1) return jumpA;
            else if (index == 2) return fallA;
            else if (index == 3) return walkA;
            else if (index == 4) return runA;
            else if (index == 5) return squatA;
            else if (index == 6) return attackA;
            else if (index == 7) return attackJumpA;
            else if (index == 8) return attackSquatA;
            else if (index == 9) return injuredA;
            else if (index == 10) return deathA;
            else if (index == 11) return attackRunA;
            else if (index >= 12)
            {
                if (index - 12 >= otherAnim.Count)
                {
                    return null;
                }
                else
                {
                    return otherAnim[index - 12].list;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null whenever there are no stand frames, even if file is set; otherwise it loads
        /// the PNG named by file under RV.WorkPath.
        /// </summary>
        public BitmapImage GetBitmap()
        {
            if (standA.Count > 0)
            {
                return RF.CacheGet(RV.WorkPath + RF.BF() + (file) + ".png", false);
            }
            return null;
        }

        /// <summary>
        /// Uses the first stand frame's rectangle; with no stand frames it returns a 1×1 rectangle
        /// at the origin rather than an empty one.
        /// </summary>
        public System.Windows.Rect GetRect()
        {
            if (standA.Count > 0)
            {
                return new System.Windows.Rect(standA[0].x, standA[0].y, standA[0].width, standA[0].height);
            }
            return new System.Windows.Rect(0, 0, 1, 1);
        }

        /// <summary>
        /// Reads a count and then that many frames, appending them without clearing the list.
        /// </summary>
        void readAnim(List<DAnimRect> list, ReadData rd){
            int count = rd.ReadInt();
            for (int i = 0; i < count; i ++){
                list.Add(new DAnimRect(rd));
            }
        }

        /// <summary>
        /// Mirror of readAnim: writes the count, then each frame's own serialized bytes.
        /// </summary>
        void writeAnim(List<DAnimRect> list, WriteData wd){
            wd.aInt(list.Count);
            for (int i = 0; i < list.Count; i ++){
                wd.aByte(list[i].write());
            }
        }

        /// <summary>
        /// Returns 12 + otherAnim.Count names aligned with getListAry; the extras get a suffix
        /// counting from 1, so index 12 gets 1 and index 13 gets 2.
        /// </summary>
        public String[] getActorFiles(){
            String[] files = new String[12 + otherAnim.Count];
            files[0] = ("0.png");
            files[1] = ("1.png");
            files[2] = ("2.png");
            files[3] = ("3.png");
            files[4] = ("4.png");
            files[5] = ("5.png");
            files[6] = ("6.png");
            files[7] = ("7.png");
            files[8] = ("8.png");
            files[9] = ("9.png");
            files[10] = ("10.png");
            files[11] = ("11.png");
            for (int i = 12; i < files.Length; i ++){
                files[i] = "DResActor-str2" + (i - 11).ToString();
            }
            return files;
        }

        /// <summary>
        /// The array holds the actor's own list objects rather than copies, so edits made through
        /// it change the actor directly.
        /// </summary>
        public List<DAnimRect>[] getListAry(){
            List<DAnimRect>[] lists = new List<DAnimRect>[12 + otherAnim.Count];
            lists[0] = standA;
            lists[1] = jumpA;
            lists[2] = fallA;
            lists[3] = walkA;
            lists[4] = runA;
            lists[5] = squatA;
            lists[6] = attackA;
            lists[7] = attackJumpA;
            lists[8] = attackSquatA;
            lists[9] = injuredA;
            lists[10] = deathA;
            lists[11] = attackRunA;
            for (int i = 12; i < lists.Length; i ++){
                lists[i] = otherAnim[i - 12].list;
            }
            return lists;
        }

        /// <summary>
        /// Labels line up index for index with getListAry; fixed slots use translated labels, and
        /// extras use their stored names.
        /// </summary>
        public string[] getActorName(){
            String[] actorNames = new String[12 + otherAnim.Count];
            actorNames[0] = RF.T("DResActor-str3");
            actorNames[1] = RF.T("DResActor-str4");
            actorNames[2] = RF.T("DResActor-str5");
            actorNames[3] = RF.T("DResActor-str6");
            actorNames[4] = RF.T("DResActor-str7");
            actorNames[5] = RF.T("DResActor-str8");
            actorNames[6] = RF.T("DResActor-str9");
            actorNames[7] = RF.T("DResActor-str10");
            actorNames[8] = RF.T("DResActor-str11");
            actorNames[9] = RF.T("DResActor-str12");
            actorNames[10] = RF.T("DResActor-str13");
            actorNames[11] = RF.T("DResActor-str14");

            for (int i = 12; i < actorNames.Length; i ++){
                actorNames[i] = otherAnim[i - 12].name;
            }
            return actorNames;
        }

        /// <summary>
        /// A named frame list; its ReadData constructor and write use the same order: name, frame
        /// count, frames.
        /// </summary>
        [Serializable]
        public class OtherAnim
        {
            public String name;
            public List<DAnimRect> list;

            public OtherAnim(string n)
            {
                name = n;
                list = new List<DAnimRect>();
            }

            /// <summary>
            /// Keeps the passed list itself, so the old-format reader's list1 becomes owned by this
            /// entry.
            /// </summary>
            public OtherAnim(string n, List<DAnimRect> l)
            {
                name = n;
                list = l;
            }

            public OtherAnim(ReadData rd)
            {
                name = rd.ReadString();
                list = new List<DAnimRect>();
                int length = rd.ReadInt();
                for (int i = 0; i < length; i ++){
                    list.Add(new DAnimRect(rd));
                }
            }

            public void write(WriteData wd)
            {
                wd.aString(name);
                wd.aInt(list.Count);
                for (int i = 0; i < list.Count; i ++){
                    wd.aByte(list[i].write());
                }
            }
        }

        /// <summary>
        /// Equality is by id only. A null or non-DResActor argument makes the as-cast yield null,
        /// and the resulting exception is caught so the method returns false.
        /// </summary>
        public override bool Equals(Object obj)
        {
            try
            {
                DResActor a = obj as DResActor;
                return a.id == this.id;
            }
            catch
            {
                return false;
            }
        }
    }
}
