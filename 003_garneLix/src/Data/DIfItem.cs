/*
 * Describes one condition row: type chooses the category, fuc the comparison or sub-check,
 * num1Index and num2Index hold indexes or ids, and type2 and num2 give the right-hand side. The
 * six fields travel in two encodings. The binary one goes through the ReadData constructor and
 * write(), and the delimited text one through s2DifItem and if2s. Each pair must keep the same
 * field order. getShowText turns the row into a readable line by branching on type, then on fuc,
 * and looking up names by id.
 */
using System.Collections.Generic;
using GarneLix.Root;
using btFy13pd5uf4WC4h18;

namespace GarneLix.Data
{
    [System.Serializable]
    public class DIfItem
    {
        public int type = 0;

        public int num1Index = 0;

        public int fuc = 0;

        public int type2 = 0;

        public string num2 = "";

        public int num2Index = 0;

        public DIfItem()
        {
        }

        /// <summary>
        /// Reads five ints and one string in the exact order write() emits them. Reordering either
        /// side breaks data already saved.
        /// </summary>
        public DIfItem(ReadData rd)
        {
            type = rd.ReadInt();
            num1Index = rd.ReadInt();
            fuc = rd.ReadInt();
            type2 = rd.ReadInt();
            num2 = rd.ReadString();
            num2Index = rd.ReadInt();
        }

        public static DIfItem s2DifItem(string dif)
        {
            // Needs at least six fields in the order type, num1Index, fuc, type2, num2, num2Index,
            // and extra fields are ignored. Fewer fields throw IndexOutOfRangeException, and a
            // non-numeric field throws FormatException. num2 must not contain the split character,
            // or the later fields shift. For example "0Φ3Φ1Φ0Φ5Φ0" gives type 0, num1Index 3, fuc
            // 1, type2 0, num2 "5", num2Index 0.
            string[] parts = dif.Split('Φ');
            DIfItem item = new DIfItem();
            item.type = int.Parse(parts[0]);
            item.num1Index = int.Parse(parts[1]);
            item.fuc = int.Parse(parts[2]);
            item.type2 = int.Parse(parts[3]);
            item.num2 = parts[4];
            item.num2Index = int.Parse(parts[5]);
            return item;
        }

        public static string if2s(DIfItem difi)
        {
            // Emits the same six fields in the same order s2DifItem reads them. A round trip holds
            // only while this separator is the character s2DifItem splits on.
            string sep = kgbOBx7BanbFa22Hp9.ol99ukmDA(16142);
            return difi.type.ToString() + sep + difi.num1Index.ToString() + sep + difi.fuc.ToString() + sep
                + difi.type2.ToString() + sep + difi.num2 + sep + difi.num2Index.ToString();
        }

        public byte[] write()
        {
            // DIf.write appends these bytes directly, with no per-item length, so reading back
            // depends on the constructor consuming exactly the fields written here.
            List<byte> bytes = new List<byte>();
            WriteData.writeInt(bytes, type, -1);
            WriteData.writeInt(bytes, num1Index, -1);
            WriteData.writeInt(bytes, fuc, -1);
            WriteData.writeInt(bytes, type2, -1);
            WriteData.writeString(bytes, num2, -1);
            WriteData.writeInt(bytes, num2Index, -1);
            return bytes.ToArray();
        }

        /// <summary>
        /// Gives any ToString caller the same readable text as getShowText.
        /// </summary>
        public override string ToString()
        {
            return getShowText();
        }

        /// <summary>
        /// Only reads fields and lookups and never changes the item. Unknown lookups are handled
        /// differently by type: type 0 returns one fixed message in place of the whole line, while
        /// types 2 and 3 append a fallback label plus the raw id.
        /// </summary>
        public string getShowText()
        {
            // dirs stays null for any gameType other than 0 or 1. Only type 1 fuc 0 and type 2 fuc
            // 5 index it, so those branches need gameType 0 or 1.
            List<string> dirs = null;
            if (RV.NowProject.gameType == 0)
            {
                dirs = RI.GAME_DIR_ACT;
            }
            else if (RV.NowProject.gameType == 1)
            {
                dirs = RI.GAME_DIR_RPG;
            }

            string space = kgbOBx7BanbFa22Hp9.ol99ukmDA(108);
            string colon = kgbOBx7BanbFa22Hp9.ol99ukmDA(13374);
            string text = "";
            // compares is indexed by fuc only in the type 0 branch, so fuc must be 0 to 5 there.
            string[] compares = { kgbOBx7BanbFa22Hp9.ol99ukmDA(23714), kgbOBx7BanbFa22Hp9.ol99ukmDA(46906), kgbOBx7BanbFa22Hp9.ol99ukmDA(37832), kgbOBx7BanbFa22Hp9.ol99ukmDA(37826), kgbOBx7BanbFa22Hp9.ol99ukmDA(46912), kgbOBx7BanbFa22Hp9.ol99ukmDA(46920) };

            switch (type)
            {
                // Compares the value found by num1Index against either the literal num2 (type2 0)
                // or a second value found by num2Index. A null from either lookup ends the method
                // early.
                case 0:
                {
                    DValue left = RF.FindValue(num1Index);
                    if (left == null)
                    {
                        return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46928));
                    }
                    text += left.name + space + compares[fuc] + space;
                    if (type2 == 0)
                    {
                        // For a left value of type 0 the literal is not shown as written. num2
                        // equal to one fixed string shows one word, and anything else shows the
                        // other.
                        if (left.type == 0)
                        {
                            text += num2 == kgbOBx7BanbFa22Hp9.ol99ukmDA(12582) ? kgbOBx7BanbFa22Hp9.ol99ukmDA(28060) : kgbOBx7BanbFa22Hp9.ol99ukmDA(28052);
                        }
                        else
                        {
                            text += num2;
                        }
                    }
                    else
                    {
                        DValue right = RF.FindValue(num2Index);
                        if (right == null)
                        {
                            return RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46928));
                        }
                        text += right.name;
                    }
                    break;
                }
                // Starts with a label and num1Index, then fuc picks what follows. An fuc outside 0
                // to 3 leaves only the label.
                case 1:
                    text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(43384)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(32056) + num1Index.ToString() + space;
                    switch (fuc)
                    {
                        case 0:
                            // num2Index indexes dirs, so it must lie within the list chosen above.
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23996)) + colon + dirs[num2Index];
                            break;
                        case 1:
                            // type2 0 and any other value choose between two suffixes after
                            // num2Index.
                            text += kgbOBx7BanbFa22Hp9.ol99ukmDA(46950) + num2Index.ToString() + (type2 == 0 ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46980)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46960)));
                            break;
                        case 2:
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46996)) + colon + num2Index.ToString() + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47018));
                            break;
                        case 3:
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47050));
                            break;
                    }
                    break;
                // num1Index is the subject in most cases. fuc 1 shows num2 instead, and fuc 6
                // reads num2Index as a two-way flag. An fuc outside 0 to 8 leaves only the label.
                case 2:
                    text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(6552)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(32056);
                    switch (fuc)
                    {
                        case 0:
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47078)) + colon + num1Index.ToString();
                            break;
                        case 1:
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47108)) + colon + num2;
                            break;
                        case 2:
                        {
                            // Ids are cast to short, so num1Index outside the short range wraps;
                            // for example, 32768 is looked up as -32768.
                            DSetSkill skill = RV.NowSetting.FindSkillId((short)num1Index);
                            if (skill != null)
                            {
                                text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47138)) + colon + skill.name + space + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47162));
                            }
                            else
                            {
                                text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47184)) + num1Index.ToString();
                            }
                            break;
                        }
                        case 3:
                        {
                            DSetArms arms = RV.NowSetting.FindArmsId((short)num1Index);
                            if (arms != null)
                            {
                                text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(27062)) + colon + arms.name + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47214));
                            }
                            else
                            {
                                text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47236)) + num1Index.ToString();
                            }
                            break;
                        }
                        case 4:
                        {
                            DSetArmor armor = RV.NowSetting.FindArmorId((short)num1Index);
                            if (armor != null)
                            {
                                text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44848)) + colon + armor.name + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47214));
                            }
                            else
                            {
                                text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47264)) + num1Index.ToString();
                            }
                            break;
                        }
                        case 5:
                            // Here num1Index indexes dirs, unlike type 1, which uses num2Index.
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(23996)) + colon + dirs[num1Index];
                            break;
                        case 6:
                            // Same shape as type 1 fuc 1, but the flag comes from num2Index
                            // instead of type2.
                            text += kgbOBx7BanbFa22Hp9.ol99ukmDA(46950) + num1Index.ToString() + (num2Index == 0 ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46980)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46960)));
                            break;
                        case 7:
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46996)) + colon + num1Index.ToString() + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47018));
                            break;
                        case 8:
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47294));
                            break;
                    }
                    break;
                // No leading label here: fuc alone decides the text, and values outside 0 to 8
                // leave it empty.
                case 3:
                    switch (fuc)
                    {
                        case 0:
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(24056)) + num1Index.ToString() + (num2Index == 0 ? RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46980)) : RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(46960)));
                            break;
                        case 1:
                        {
                            // Cases 1 to 3 repeat the type 2 lookups for items, arms and armor,
                            // but end with a different closing phrase.
                            DSetItem item = RV.NowSetting.FindItemId((short)num1Index);
                            if (item != null)
                            {
                                text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47316)) + colon + item.name + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47338));
                            }
                            else
                            {
                                text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47358)) + num1Index.ToString();
                            }
                            break;
                        }
                        case 2:
                        {
                            DSetArms arms = RV.NowSetting.FindArmsId((short)num1Index);
                            if (arms != null)
                            {
                                text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(27062)) + colon + arms.name + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47338));
                            }
                            else
                            {
                                text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47236)) + num1Index.ToString();
                            }
                            break;
                        }
                        case 3:
                        {
                            DSetArmor armor = RV.NowSetting.FindArmorId((short)num1Index);
                            if (armor != null)
                            {
                                text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(44848)) + colon + armor.name + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47338));
                            }
                            else
                            {
                                text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47264)) + num1Index.ToString();
                            }
                            break;
                        }
                        case 4:
                            // num2Index 0 picks one closing phrase and any other value the other.
                            // Case 5 does the same with num2 in place of the number.
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(15136)) + space + num1Index.ToString() + space
                                + RF.T(num2Index == 0 ? kgbOBx7BanbFa22Hp9.ol99ukmDA(47386) : kgbOBx7BanbFa22Hp9.ol99ukmDA(47412));
                            break;
                        case 5:
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47438)) + space + num2 + space
                                + RF.T(num2Index == 0 ? kgbOBx7BanbFa22Hp9.ol99ukmDA(47386) : kgbOBx7BanbFa22Hp9.ol99ukmDA(47412));
                            break;
                        case 6:
                        {
                            // states has five entries, so num1Index must be 0 to 4. Only the last
                            // entry goes through RF.T like the labels do.
                            string[] states = { kgbOBx7BanbFa22Hp9.ol99ukmDA(47460), kgbOBx7BanbFa22Hp9.ol99ukmDA(47478), kgbOBx7BanbFa22Hp9.ol99ukmDA(47488), kgbOBx7BanbFa22Hp9.ol99ukmDA(47506), RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47516)) };
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47544)) + colon + states[num1Index];
                            break;
                        }
                        case 7:
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(47566)) + colon + num2;
                            break;
                        case 8:
                        {
                            // keys has nine entries, so num1Index must be 0 to 8 or the indexing
                            // throws.
                            string[] keys = { kgbOBx7BanbFa22Hp9.ol99ukmDA(12630), kgbOBx7BanbFa22Hp9.ol99ukmDA(12636), kgbOBx7BanbFa22Hp9.ol99ukmDA(12642), kgbOBx7BanbFa22Hp9.ol99ukmDA(12648), kgbOBx7BanbFa22Hp9.ol99ukmDA(12654), kgbOBx7BanbFa22Hp9.ol99ukmDA(12660), kgbOBx7BanbFa22Hp9.ol99ukmDA(12666), kgbOBx7BanbFa22Hp9.ol99ukmDA(12672), kgbOBx7BanbFa22Hp9.ol99ukmDA(12678) };
                            text += RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(42392)) + colon + keys[num1Index] + space + RF.T(kgbOBx7BanbFa22Hp9.ol99ukmDA(41956)) + kgbOBx7BanbFa22Hp9.ol99ukmDA(41990);
                            break;
                        }
                    }
                    break;
            }
            // Any type outside 0 to 3 returns an empty string.
            return text;
        }
    }
}
