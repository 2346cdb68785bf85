/*
 * Measures text for the custom UI and splits it into chunks at allowed break points. All measuring
 * shares one static Graphics drawn on a small 96-dpi bitmap, which init creates or the first
 * measuring call creates lazily. Each measuring call converts the pixel size into a point size
 * before it builds the font. toGroups uses the two symbol tables and CheckText to decide where one
 * chunk ends and the next begins.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Text.RegularExpressions;
using GarneLix.Root;

namespace GarneLix.SelfUI.ctrl
{
    public class IFont
    {
        private static Bitmap bmp = null;
        private static Graphics g = null;

        private static string[] LastSymbol =
        {
            "，",".","?","!",":",";","\"","”","'","’",")","》","、"
		};
        private static string[] NoneSymbol =
        {
            "(","《","“"
		};

        public static void init()
        {
            bmp = new Bitmap(10,10);
            bmp.SetResolution(96, 96);
            g = Graphics.FromImage(bmp);
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
        }

        public static float getWidth(string str,int size)
        {
            if (g == null) init();
            StringFormat gt = StringFormat.GenericTypographic;
            gt.FormatFlags = gt.FormatFlags | StringFormatFlags.MeasureTrailingSpaces;
            // The size is in pixels at 96 dpi and is turned into whole points, rounded up: 16
            // gives 12, and 13 gives 9.75, which becomes 10.
            return g.MeasureString(str, new Font(RV.Font,(int)Math.Ceiling(size*1f / 96 * 72), FontStyle.Regular), 0, gt).Width;
        }

        public static float getHeight(string str, int size)
        {
            if (g == null) init();
            StringFormat gt = StringFormat.GenericTypographic;
            gt.FormatFlags = gt.FormatFlags | StringFormatFlags.MeasureTrailingSpaces;
            // The height is always measured on the letter T, so every string at one size gets the
            // same line height.
            return g.MeasureString("T", new Font(RV.Font, (int)Math.Ceiling(size * 1f / 96 * 72), FontStyle.Regular), 0, gt).Height;
        }

        public static float getHeightMin(string str, int size)
        {
            if (g == null) init();
            // Only the first character is measured, or T when str is empty, so the height follows
            // that one character.
            string ss = "";
            if (str.Length > 1)
            {
                ss = str.Substring(0, 1);
            }else if(str.Length>0) 
            {
                ss = str;
            }else 
            {
                ss = "T";
            }
            StringFormat gt = StringFormat.GenericTypographic;
            gt.FormatFlags = gt.FormatFlags | StringFormatFlags.MeasureTrailingSpaces;
            return g.MeasureString(ss, new Font(RV.Font, (int)Math.Ceiling(size * 1f / 96 * 72), FontStyle.Regular), 0, gt).Height;
        }

        /// <summary>
        /// 计算字符
        /// </summary>
        public static string[] toGroups(string text)
        {
            List<string> list = new List<string>();
            string page = "";
            string group = "";
            bool inLink = false;
            for (int i = 0; i < text.Length; i++)
            {
                string current = text.Substring(i, 1);
                if (current == "<") inLink = true;
                if (current == ">" && inLink) inLink = false;
                // A new chunk starts before current when the previous character is a closing
                // symbol outside a <...> span, when it is an opening symbol, or when both
                // characters pass CheckText, so consecutive matching characters each stand alone.
                // For example, "ab，cd" yields "ab，" and "cd", and empty text yields an empty
                // array.
                if((Array.IndexOf(LastSymbol, page)>=0 && !inLink) || Array.IndexOf(NoneSymbol, page) >= 0 || (CheckText(page) && CheckText(current))) 
                {
                    list.Add(group);
                    group = current;
                } 
                else 
                {
                    group += current;
                }
                if (i == text.Length - 1)
                {
                    list.Add(group);
                }
                page = current;
            }

            return list.ToArray();
        }

        public static bool CheckText(string str)
        {
            // Returns true when str contains any character from one of the three ranges tested
            // below.
            Regex reg = new Regex("[\u0391-\uFFE504]");
            if (reg.IsMatch(str)) return true;

            reg = new Regex("[\u4e00-\u9fa1]");
            if (reg.IsMatch(str)) return true;

            reg = new Regex("[\u3040-\u309F]");
            if (reg.IsMatch(str)) return true;

            return false;
        }
    }
}
