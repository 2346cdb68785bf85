/*
 * Holds one action-RPG actor resource: its id, name, text, image file name, seven fixed animation
 * groups and any number of named extra groups. Each group is an array of frame-rectangle lists
 * whose length, 4 or 8, is set by norms. The ReadData constructor and write() share one binary
 * layout. Extra groups are read in the current counted form, or as nine fixed groups with empty
 * ones dropped when the static DRes.code is below 13. Index accessors hand the groups to callers,
 * and changeNorms resizes every group when the slot count switches.
 */
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;

namespace GarneLix.Data
{
    [Serializable]
    public  class DResActorARPG : DResBase
    {
        public short id;
        public string name;
        public string msg;
        public string file;
        /// <summary>
        /// Slot layout selector: 0 gives every animation group 4 frame lists and 1 gives 8;
        /// initAnim and nAnim set up arrays only for these two values.
        /// </summary>
        public short norms;
        /// <summary>
        /// Each group is indexed by slot, and each slot's list holds that slot's frames in order;
        /// all group arrays share the length set by norms.
        /// </summary>
        public List<DAnimRect>[] standA;
        public List<DAnimRect>[] walkA;
        public List<DAnimRect>[] runA;
        public List<DAnimRect>[] attackA;
        public List<DAnimRect>[] attackRunA;
        public List<DAnimRect>[] injuredA;
        public List<DAnimRect>[] deathA;
        /// <summary>
        /// Extra named groups, reached from index 7 onward by getAnimForIndex, getActorName and
        /// getListAry.
        /// </summary>
        public List<OtherAnim> otherAnim;

        /// <summary>
        /// Creates an empty actor with slot layout 0, so every group starts as four empty lists;
        /// the default name is the translated label, a dash and the id, so id 5 ends in "-5".
        /// </summary>
        public DResActorARPG(short id)
        {
            this.id = id;
            name = RF.T("ARPG角色") + "-" + id;
            msg = "";
            file = "";
            norms = 0;
            standA = initAnim(norms);
            walkA = initAnim(norms);
            runA = initAnim(norms);
            attackA = initAnim(norms);
            attackRunA = initAnim(norms);
            injuredA = initAnim(norms);
            deathA = initAnim(norms);
            otherAnim = new List<OtherAnim>();
        }

        /// <summary>
        /// Reads fields in the order write() emits them; norms must be read before the groups are
        /// built because it fixes how many slot lists each group has and how many counts readAnim
        /// consumes.
        /// </summary>
        public DResActorARPG(ReadData rd)
        {
            id = rd.ReadShort();
            name = rd.ReadString();
            msg = rd.ReadString();
            file = rd.ReadString();
            norms = rd.ReadShort();
            standA = initAnim(norms);
            walkA = initAnim(norms);
            runA = initAnim(norms);
            attackA = initAnim(norms);
            attackRunA = initAnim(norms);
            injuredA = initAnim(norms);
            deathA = initAnim(norms);
            otherAnim = new List<OtherAnim>();
            // Stream order is stand, walk, run, attack, injured, death, then attack-run, which
            // differs from the getAnimForIndex order; changing only one side misaligns every later
            // field.
            readAnim(standA, rd);
            readAnim(walkA, rd);
            readAnim(runA, rd);
            readAnim(attackA, rd);
            readAnim(injuredA, rd);
            readAnim(deathA, rd);
            readAnim(attackRunA, rd);
            // DRes.code is static and set by DRes.Load from the resource header before actors are
            // read, so this branch depends on that call order.
            if (DRes.code >= 13)
            {
                
                int j = rd.ReadInt();
                for (int i = 0; i < j; i++)
                {
                    otherAnim.Add(new OtherAnim(rd, norms));
                }
            }
            else//兼容旧工程
            {
                {
                    // The older layout stores exactly nine extra groups with no count; each one is
                    // read in full so the stream stays aligned even when the group is then
                    // discarded.
                    for (int i = 0; i < 9; i++)
                    {
                        List<DAnimRect>[] anim = initAnim(norms);
                        readAnim(anim, rd);
                        for (int j = 0; j < anim.Length; j++)
                        {
                            // A group is kept as soon as any slot has frames, and break stops it
                            // being added twice; all-empty groups are dropped, but names keep the
                            // original position, so keeping groups 1 and 3 yields labels ending in
                            // 1 and 3.
                            if (anim[j].Count > 0)
                            {
                                otherAnim.Add(new OtherAnim(RF.T("特殊动作") + (i + 1), anim));
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always emits the counted extra-group layout, so an actor read through the nine-group
        /// branch is saved in the new form; the version short itself is written by
        /// DRes.writeForByte, not here.
        /// </summary>
        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aString(msg);
            wd.aString(file);
            wd.aShort(norms);
            writeAnim(standA, wd);
            writeAnim(walkA, wd);
            writeAnim(runA, wd);
            writeAnim(attackA, wd);
            writeAnim(injuredA, wd);
            writeAnim(deathA, wd);
            writeAnim(attackRunA, wd);//ver13a新增，为了兼容旧版工程，将此名称放到这里，存储该动画列表的代码也放在这里
            wd.aInt(otherAnim.Count);
            for (int i = 0; i < otherAnim.Count; i++)
            {
                otherAnim[i].write(wd, norms);
            }
            return wd.getByts();
        }

        /// <summary>
        /// Maps a caller's index to a group: 0 to 6 are the fixed groups, 7 and up select
        /// otherAnim[index-7], so index 9 gives the third extra group; a negative or too large
        /// index returns null.
        /// </summary>
        public List<DAnimRect>[] getAnimForIndex(int index)
        {
            if (index == 0) return standA;
            if (index == 1) return walkA;
            if (index == 2) return runA;
            if (index == 3) return attackA;
            if (index == 4) return attackRunA;
            if (index == 5) return injuredA;
            if (index == 6) return deathA;
            if (index >= 7)
            {
                if (index - 7 >= otherAnim.Count)
                {
                    return null;
                }
                return otherAnim[index - 7].list;
            }

            return null;
        }

        /// <summary>
        /// Builds export names for as many groups as getActorName returns; extra groups are
        /// numbered from FA1, since ii=7 gives 7-6=1.
        /// </summary>
        public string[] getActorFiles()
        {
            var f=new string[7 + otherAnim.Count];
            f[0]= "01_StandAnim";
            f[1]= "02_WalkAnim";
            f[2]= "03_AttackAnim";
            f[3]= "04_RunAnim";
            f[4]= "05_RunAttackAnim";
            f[5]= "06_InjuredAnim";
            f[6]= "07_DeathAnim";
            for (int ii = 7; ii < f.Length; ii++)
            {
                f[ii]= "FA" + (ii - 6);
            }
            return f;
        }

        /// <summary>
        /// Returns display labels in getAnimForIndex order, translated through RF.T for the fixed
        /// seven and taken from each extra group's own name.
        /// </summary>
        public string[] getActorName()
        {
            var f=new string[7 + otherAnim.Count];
            f[0]=RF.T("静止");
            f[1]=RF.T("行走");
            f[2]=RF.T("跑步");
            f[3]=RF.T("攻击");
            f[4]=RF.T("奔跑攻击");
            f[5]=RF.T("受击");
            f[6]=RF.T("死亡");
            for (int ii = 7; ii < f.Length; ii++)
            {
                f[ii] = otherAnim[ii - 7].name;
            }
            return f;
        }

        /// <summary>
        /// Switching layout rebuilds every fixed and extra group through nAnim; the early return
        /// keeps a same-value call from touching the arrays.
        /// </summary>
        public void changeNorms(short n)
        {
            if (n == norms) return;
            norms = n;
            standA = nAnim(norms, standA);
            walkA = nAnim(norms, walkA);
            runA = nAnim(norms, runA);
            attackA = nAnim(norms, attackA);
            attackRunA = nAnim(norms, attackRunA);
            injuredA = nAnim(norms, injuredA);
            deathA = nAnim(norms, deathA);
            for (int ii = 0; ii < otherAnim.Count; ii++)
            {
                otherAnim[ii].list = nAnim(norms, otherAnim[ii].list);
            }
        }


        /// <summary>
        /// Returns the actor image only when the first stand slot has frames, looked up as file
        /// plus .png in the actor folder under the work path; otherwise null.
        /// </summary>
        public BitmapImage GetBitmap()
        {
            if (standA[0].Count > 0)
            {
                return RF.CacheGet(RV.WorkPath + "actor" + RV.pathSign + file + ".png");
            }
            return null;
        }

        /// <summary>
        /// Uses the first frame of the given stand slot as the bounds; an empty slot yields a 1x1
        /// rectangle at the origin, and index must be below the group length of 4 or 8.
        /// </summary>
        public Rect GetRect(int index=0)
        {
            if (standA[index].Count > 0)
            {
                return new Rect(standA[index][0].x, standA[index][0].y, standA[index][0].width, standA[index][0].height);
            }
            return new Rect(0, 0,1,1);
        }

        /// <summary>
        /// Allocates a group of 4 or 8 empty lists from norms; r is assigned only for 0 and 1.
        /// </summary>
        private List<DAnimRect>[] initAnim(short norms)
        {
            List<DAnimRect>[] r = null;
            if (norms == 0)
            {
                r = new List<DAnimRect>[4];
            }
            else if (norms == 1)
            {
                r = new List<DAnimRect>[8];
            }
            for (int ii = 0; ii < r.Length; ii++)
            {
                r[ii] = new List<DAnimRect>();
            }
            return r;
        }

        /// <summary>
        /// Resizes one group while reusing its list objects: 4 to 8 keeps slots 0-3 and appends
        /// four empty lists, while 8 to 4 keeps slots 0-3 and drops the frames in slots 4-7.
        /// </summary>
        private List<DAnimRect>[] nAnim(short norms, List<DAnimRect>[] nAnim)
        {
            List<DAnimRect>[] r = null;
            if (norms == 0)
            {
                r = new List<DAnimRect>[4];
            }
            else if (norms == 1)
            {
                r = new List<DAnimRect>[8];
            }
            if (nAnim.Length == 4 && r.Length == 8)
            {
                for (int i = 0; i < r.Length; i++)
                {
                    if (i < nAnim.Length)
                    {
                        r[i] = nAnim[i];
                    }
                    else
                    {
                        r[i] = new List<DAnimRect>();
                    }
                }
            }
            else if (nAnim.Length == 8 && r.Length == 4)
            {
                for (int i = 0; i < r.Length; i++)
                {
                    r[i] = nAnim[i];
                }
            }
            return r;
        }

        /// <summary>
        /// Each slot is stored as an int count followed by that many DAnimRect records; frames are
        /// appended, so the group must come fresh from initAnim.
        /// </summary>
        private void readAnim(List<DAnimRect>[] list, ReadData rd)
        {
            int l = norms == 0 ? 4 : 8;
            for (int ii = 0; ii < l; ii++)
            {
                int n = rd.ReadInt();
                for (int j = 0; j < n; j++)
                {
                    list[ii].Add(new DAnimRect(rd));
                }
            }
        }

        /// <summary>
        /// Mirror of readAnim: the slot count comes from the current norms, so group arrays must
        /// already match it, which changeNorms maintains.
        /// </summary>
        private void writeAnim(List<DAnimRect>[] list, WriteData wd)
        {
            int l = norms == 0 ? 4 : 8;
            for (int ii = 0; ii < l; ii++)
            {
                wd.aInt(list[ii].Count);
                for (int j = 0; j < list[ii].Count; j++)
                {
                    wd.aByte(list[ii][j].write());
                }
            }
        }

        /// <summary>
        /// 获取全部动画组
        /// </summary>
        /// <returns>包括standA,walkA,runA等，以及otherAnim中的动画组；返回类型是纯数组</returns>
        public List<DAnimRect>[][] getListAry()
        {
            // The outer array is new, but its entries are the actor's own group arrays, so edits
            // made through it change the actor.
            var f= new List<DAnimRect>[7 + otherAnim.Count][];
            f[0]= standA;
            f[1]= walkA;
            f[2]= runA;
            f[3]= attackA;
            f[4]= attackRunA;
            f[5]= injuredA;
            f[6]= deathA;
            for (int ii = 7; ii < f.Length; ii++)
            {
                f[ii] = otherAnim[ii - 7].list;
            }

            return f;
        }
        
        /// <summary>
        /// Equality is by id alone; a null or non-actor argument makes d null, and the resulting
        /// NullReferenceException is caught to return false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                DResActorARPG d = obj as DResActorARPG;
                return d.id == id;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// A named extra animation group whose array follows the owning actor's slot layout; norms
        /// is passed in because the nested type holds no reference to its owner.
        /// </summary>
        [Serializable]
        public class OtherAnim
        {
            public string name;
            public List<DAnimRect>[] list;

            public OtherAnim(string n, short norms)
            {
                name = n;
                list = initAnim(norms);
            }

            /// <summary>
            /// Adopts the given array as is, without copying, as the old-layout loader does.
            /// </summary>
            public OtherAnim(string n, List<DAnimRect>[] l)
            {
                name = n;
                list = l;
            }

            /// <summary>
            /// Stream layout is the name string followed by the same per-slot count-and-frames
            /// block that readAnim uses.
            /// </summary>
            public OtherAnim(ReadData rd, short norms)
            {
                name = rd.ReadString();
                list = initAnim(norms);
                int l = norms == 0 ? 4 : 8;
                for (int ii = 0; ii < l; ii++)
                {
                    int n = rd.ReadInt();
                    for (int j = 0; j < n; j++)
                    {
                        list[ii].Add(new DAnimRect(rd));
                    }
                }
            }

            /// <summary>
            /// The norms passed here must equal the one used to build list, since it sets how many
            /// slot lists are written.
            /// </summary>
            public void write(WriteData wd, short norms)
            {
                wd.aString(name);
                int l = norms == 0 ? 4 : 8;
                for (int ii = 0; ii < l; ii++)
                {
                    wd.aInt(list[ii].Count);
                    for (int j = 0; j < list[ii].Count; j++)
                    {
                        wd.aByte(list[ii][j].write());
                    }
                }
            }

            /// <summary>
            /// Same 4-or-8 slot allocation as the actor's initAnim.
            /// </summary>
            private List<DAnimRect>[] initAnim(short norms)
            {
                List<DAnimRect>[] r = null;
                if (norms == 0)
                {
                    r = new List<DAnimRect>[4];
                }
                else if (norms == 1)
                {
                    r = new List<DAnimRect>[8];
                }
                for (int ii = 0; ii < r.Length; ii++)
                {
                    r[ii] = new List<DAnimRect>();
                }
                return r;
            }
        }
    }
}
