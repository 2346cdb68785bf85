/*
 * Defines an actor record with per-level stat tables, equipment ids, a skill list and a parts map,
 * plus its binary serialization. The id constructor fills the tables with linear ramps from XToY
 * and an experience curve from ExpLine. The ReadData constructor and write mirror each other field
 * for field. The parts block is present only when DSet.code is 17 or more, so reading and writing
 * must run under the same DSet.code.
 */
using GarneLix.Root;
using System;
using System.Collections.Generic;

namespace GarneLix.Data
{
    [Serializable]
    public class DSActor
    {
        /// <summary>
        /// A skill entry pairing a level with a skill id, serialized as two shorts in that order.
        /// </summary>
        [Serializable]
        public class DSetActorSkill
        {
            public short level;
            public short skillId;
            public DSetActorSkill(short lv, short skill)
            {
                this.level = lv;
                this.skillId = skill;
            }

            public DSetActorSkill(ReadData rd)
            {
                level = rd.ReadShort();
                skillId = rd.ReadShort();
            }

            public byte[] write()
            {
                WriteData wd = new WriteData();
                wd.aShort(level);//数据
                wd.aShort(skillId);//数据
                return wd.getByts();
            }
        }

        public short id;
        public string name;//名称
        public string msg; //备注
        public short attackType; //战斗者类型

        public short minLevel; //战斗者最低level
        public short maxLevel; //战斗者最高level
        public short actorId; //战斗者的图块ID
        public short bulletAnimId;//子弹类型：动画id
        /// <summary>
        /// Each per-level table holds 99 entries, index i standing for level i+1; both constructors
        /// allocate exactly 99 and write loops over that many.
        /// </summary>
        public int[] MaxHP;
        public int[] MaxMP;
        public int[] WAttack;
        public int[] WDefense;
        public int[] MAttack;
        public int[] MDefens;
        public int[] Speed;
        public int[] Luck;
        public int[] exp;//升级所需经验
        public short armsId1;//武器id
        public short shoesId;//鞋子id
        public short armorId;//衣服id
        public short helmetId;//帽子id
        public short ornamentsId;//饰品id
        public List<DSetActorSkill> skills;
        /// <summary>
        /// Stays null after reading data with DSet.code below 17, because that block is absent
        /// then; the id constructor always creates it empty.
        /// </summary>
        public Dictionary<short, short> parts = null;

        public DSActor(short id)
        {
            this.id = id;
            // The name is the result of RF.T joined to the id with an underscore.
            name = Root.RF.T("角色") + "_" + id;
            attackType = 0;

            minLevel = 1;
            maxLevel = 99;
            actorId = 0;//战斗者的图块ID
            bulletAnimId = 1;
            armsId1 = 0;//武器id
            shoesId = 0;//鞋子id
            armorId = 0;//衣服id
            helmetId = 0;//帽子id
            ornamentsId = 0;//饰品id
            MaxHP = new int[99];
            MaxMP = new int[99];
            WAttack = new int[99];
            WDefense = new int[99];
            MAttack = new int[99];
            MDefens = new int[99];
            Speed = new int[99];
            Luck = new int[99];
            exp = new int[99];
            // Stats ramp linearly from level 1 to level 99; for HP, XToY(100, 6350, 50) gives 49 *
            // 6250 / 98 + 100 = 3225.
            for (int i = 0; i < 99; i++)
            {
                MaxHP[i] = XToY(100, 6350, (i + 1));
            }
            for (int i = 0; i < 99; i++)
            {
                MaxMP[i] = XToY(1, 500, (i + 1));
            }
            for (int i = 0; i < 99; i++)
            {
                WAttack[i] = XToY(1, 345, (i + 1));
            }
            for (int i = 0; i < 99; i++)
            {
                WDefense[i] = XToY(1, 205, (i + 1));
            }
            for (int i = 0; i < 99; i++)
            {
                MAttack[i] = XToY(1, 345, (i + 1));
            }
            for (int i = 0; i < 99; i++)
            {
                MDefens[i] = XToY(1, 205, (i + 1));
            }
            for (int i = 0; i < 99; i++)
            {
                Speed[i] = XToY(10, 330, (i + 1));
            }
            for (int i = 0; i < 99; i++)
            {
                Luck[i] = XToY(1, 200, (i + 1));
            }
            for (int i = 0; i < 99; i++)
            {
                // Each entry is the experience needed to go from level i+1 to i+2; with basic 25
                // and acc 25, exp[0] comes out as 25.
                exp[i] = ExpLine(25, 25, (i + 1));
            }
            parts = new Dictionary<short, short>();
            skills = new List<DSetActorSkill>();
        }

        /// <summary>
        /// Evaluates a cumulative curve at lv and lv+1, rounds each point, and returns their
        /// difference. The exponent is 0.9 + acc/250, so acc 25 gives 1.0. At lv 1 the first term
        /// is 0 because lv-1 is 0. At lv 2 it is 25 * 1 * 2 * 3 / (6 + 4/2500) ≈ 24.99, which
        /// rounds to 25, so the span is 25.
        /// </summary>
        public static int ExpLine(double basic, double acc, double lv)
        {
            int s1 = (int)Math.Round((basic * Math.Pow(lv - 1, 0.9 + acc / 250) * lv * (lv + 1) / (6 + lv * lv / 50 / 50) + (lv - 1) * 0), 0);
            double lv2 = lv + 1;
            int s2 = (int)Math.Round((basic * Math.Pow(lv2 - 1, 0.9 + acc / 250) * lv2 * (lv2 + 1) / (6 + lv2 * lv2 / 50 / 50) + (lv2 - 1) * 0), 0);
            int span = s2 - s1;
            return span;
        }

        /// <summary>
        /// Linear line from min at x = 1 to max at x = 99, with integer division truncating the
        /// result; x outside 1..99 extends the same line. Example: (1, 345, 99) gives 98 * 344 / 98
        /// + 1 = 345.
        /// </summary>
        public static int XToY(int min, int max, int x)
        {
            return (x - 1) * (max - min) / 98 + min;
        }

        /// <summary>
        /// Reads fields in exactly the order write emits them; adding, removing or reordering a
        /// field on one side without the other shifts every later read.
        /// </summary>
        public DSActor(Root.ReadData rd)
        {
            skills = new List<DSetActorSkill>();
            id = rd.ReadShort();
            name = rd.ReadString();
            attackType = rd.ReadShort();
            minLevel = rd.ReadShort();
            maxLevel = rd.ReadShort();
            actorId = rd.ReadShort();
            bulletAnimId = rd.ReadShort();
            MaxHP = new int[99];
            MaxMP = new int[99];
            WAttack = new int[99];
            WDefense = new int[99];
            MAttack = new int[99];
            MDefens = new int[99];
            Speed = new int[99];
            Luck = new int[99];
            exp = new int[99];
            for (int i = 0; i < 99; i++)
            {
                MaxHP[i] = rd.ReadInt();
            }
            for (int i = 0; i < 99; i++)
            {
                MaxMP[i] = rd.ReadInt();
            }
            for (int i = 0; i < 99; i++)
            {
                WAttack[i] = rd.ReadInt();
            }
            for (int i = 0; i < 99; i++)
            {
                WDefense[i] = rd.ReadInt();
            }
            for (int i = 0; i < 99; i++)
            {
                MAttack[i] = rd.ReadInt();
            }
            for (int i = 0; i < 99; i++)
            {
                MDefens[i] = rd.ReadInt();
            }
            for (int i = 0; i < 99; i++)
            {
                Speed[i] = rd.ReadInt();
            }
            for (int i = 0; i < 99; i++)
            {
                Luck[i] = rd.ReadInt();
            }
            for (int i = 0; i < 99; i++)
            {
                exp[i] = rd.ReadInt();
            }
            armsId1 = rd.ReadShort();
            shoesId = rd.ReadShort();
            armorId = rd.ReadShort();
            helmetId = rd.ReadShort();
            ornamentsId = rd.ReadShort();
            // The skill count comes first; each entry then consumes its own two shorts.
            int skill_num = rd.ReadInt();
            for (int i = 0; i < skill_num; i++)
            {
                skills.Add(new DSetActorSkill(rd));
            }
            // The parts block exists only in data written with version 17 or later, so DSet.code
            // must describe the data being read.
            if(DSet.code >= 17)
            {
                int size = rd.ReadInt();
                parts = new Dictionary<short, short>();
                for (int i = 0; i < size; i++)
                {
                    // C# evaluates arguments left to right, so the key is read before the value,
                    // matching write; a repeated key makes Add throw.
                    parts.Add(rd.ReadShort(),rd.ReadShort());
                }
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aShort(id);
            wd.aString(name);
            wd.aShort(attackType);
            wd.aShort(minLevel);
            wd.aShort(maxLevel);
            wd.aShort(actorId);
            wd.aShort(bulletAnimId);
            for (int i = 0; i < 99; i++)
            {
                wd.aInt(MaxHP[i]);
            }
            for (int i = 0; i < 99; i++)
            {
                wd.aInt(MaxMP[i]);
            }
            for (int i = 0; i < 99; i++)
            {
                wd.aInt(WAttack[i]);
            }
            for (int i = 0; i < 99; i++)
            {
                wd.aInt(WDefense[i]);
            }
            for (int i = 0; i < 99; i++)
            {
                wd.aInt(MAttack[i]);
            }
            for (int i = 0; i < 99; i++)
            {
                wd.aInt(MDefens[i]);
            }
            for (int i = 0; i < 99; i++)
            {
                wd.aInt(Speed[i]);
            }
            for (int i = 0; i < 99; i++)
            {
                wd.aInt(Luck[i]);
            }
            for (int i = 0; i < 99; i++)
            {
                wd.aInt(exp[i]);
            }
            wd.aShort(armsId1);
            wd.aShort(shoesId);
            wd.aShort(armorId);
            wd.aShort(helmetId);
            wd.aShort(ornamentsId);
            wd.aInt(skills.Count);
            for (int i = 0; i < skills.Count; i++)
            {
                wd.aByte(skills[i].write());
            }
            // Uses the same version test as the reader, so a reader running under a different
            // DSet.code would either skip this block or look for one that was never written.
            if(DSet.code >= 17)
            {
                wd.aInt(parts.Count);
                foreach(var kv in parts)
                {
                    wd.aShort(kv.Key);
                    wd.aShort(kv.Value);
                }
            }
            return wd.getByts();
        }
    }
}
