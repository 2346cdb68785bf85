/*
 * Describes a project variable with an id, name, type and default text, stores it in the project's
 * binary format and turns it into display text. Type 2 values can embed references to other
 * values, which getStringValue resolves through RF.FindValue.
 */
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GarneLix.Data
{
    [Serializable]
    public class DValue
    {
        public int id;
        public string name;
        public int type;//0数值 1文本 2变量文本
        public string defValue;
        public bool staticValue;
        public DValue(int id)
        {
            this.id = id;
            name = RF.T("变量") + "_" + id;
            type = 0;
            defValue = "";
            staticValue = false;
        }


        public DValue(ReadData rd)
        {
            id = rd.ReadInt();
            name = rd.ReadString();
            type = rd.ReadInt();
            defValue = rd.ReadString();
            staticValue = rd.ReadBool();
        }

        public byte[] write()
        {
            List<byte> list = new List<byte>();
            WriteData.writeInt(list, id);
            WriteData.writeString(list, name);
            WriteData.writeInt(list, type);
            WriteData.writeString(list, defValue);
            WriteData.writeBool(list, staticValue);
            return list.ToArray();
        }
        /// <summary>
        /// Type 1 returns the text as is. Type 0 gives "0" for an empty default and "1" otherwise,
        /// so a default such as "42" still yields "1".
        /// </summary>
        public string getStringValue()
        {
            if (type == 2)
            {
                // Runs of spaces at either end are each replaced by one marker character, the same
                // character the loop below reacts to.
                string S = Regex.Replace(defValue, "^ +| +$", RF.intToCharToASCII(0xea63) + "");
                string NS = "";
                while (S.Length > 0)
                {
                    string S1 = S.Substring(0, 1);
                    S = S.Substring(1);
                    char C = S1.ToCharArray()[0];
                    // At a marker, RF.textTotemp splits the rest of the text. Its first part is
                    // parsed as a value id and that value's own string takes the reference's
                    // place; its second part then continues the scan.
                    if (C == 0xea63)
                    {
                        string[] sz = RF.textTotemp(S, "(", ")", ";");
                        S = RF.FindValue(int.Parse(sz[0])).getStringValue() + sz[1];
                    }
                    else
                    {
                        NS += S1;
                    }
                }
                return NS;

            }
            else if (type == 1)
            {
                return defValue;
            }
            else
            {
                if (defValue == "")
                {
                    return "0";
                }
                return "1";
            }
        }

        /// <summary>
        /// For id 7, type 1 and name title this gives "7", the translated text-variable label and
        /// "title", joined by spaces. A null value gives the translated undefined label.
        /// </summary>
        public static string showText(DValue value)
        {
            if(value==null)
            {
                return RF.T("无定义");
            }
            string ty= RF.T("数值变量");
            if (value.type == 1)
            {
                ty = RF.T("字符变量");
            }
            else if (value.type == 2)
            {
                ty = RF.T("变动字符变量");
            }
            return value.id + " " + ty + " " + value.name;
        }
    }
}
