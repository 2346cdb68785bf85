/*
 * Measures the pixel box a marked-up string needs when drawn. textAnalysis first swaps markup
 * matches for single marker characters (60000 to 60003, built by intToCharToASCII). The two
 * measurers then walk the text one character at a time, summing IFont widths and tracking the
 * lowest line bottom, while markers break the line, skip an embedded segment, or read a new font
 * size through textTotemp. getDrawTextSize adds wrapping at a width limit by pre-measuring each
 * group with getDrawTextSizeMin, and both return a JSize rounded up to whole pixels.
 */
using System;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace GarneLix.SelfUI.ctrl
{
    public partial class ISprite
    {
        /// <summary>
        ///  获取显示文本的实际尺寸
        /// </summary>
        /// <param name="text">文字</param>
        /// <param name="isAutoL">是否可以自动换行</param>
        /// <param name="size">自动换行的限制尺寸</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static JSize getDrawTextSize(string text, bool isAutoL, int size, double ls = 1.2)
        {
            // With wrapping on, the text is split by IFont.toGroups, and each group is moved whole
            // to a new line when it does not fit; without wrapping the string is one group.
            string[] texts = null;
            if (isAutoL)
            {
                texts = IFont.toGroups(text);
            }
            else
            {
                texts = new string[] { text };
            }
            // Font size starts at 16 and only a 60002 marker changes it; since it lives outside
            // the group loop, a size set in one group carries into the following groups.
            int fs = 16;
            double width = 0;
            double height = 0;
            double w = 0;
            double h = 0;
            // height starts at one minimum row height so even empty text has a line; h is the top
            // of the current line and w the x position on it.
            double th = IFont.getHeightMin(iFont.S_EditTextEdit_RowDivs, fs);
            height += th;
            for (int j = 0; j < texts.Length; j++)
            {
                text = textAnalysis(texts[j]);
                if (isAutoL)
                {
                    // Each group is measured on its own at the current font size. Example: size
                    // 100, w 90 and a group width of 15 give 105 >= 100, so w resets to 0 and h
                    // and height grow by the switch-line height times ls.
                    JSize b = getDrawTextSizeMin(text, fs, ls);
                    if (w + b.width >= size)
                    {
                        w = 0;
                        th = IFont.getHeight(iFont.S_EditTextEdit_SwitchLine, fs) * ls;
                        h += th;
                        height += th;
                    }
                }
                while (text.Length > 0)
                {
                    string str = text.Substring(0, 1);
                    text = text.Substring(1);
                    char c = str.ToCharArray()[0];
                    // The 60000 marker resets x and adds a line height taken from IFont.getHeight
                    // of an empty string, scaled by ls.
                    if (c == 60000)
                    {
                        //新行	
                        w = 0;
                        th = IFont.getHeight("", fs) * ls;
                        h += th;
                        height += th;
                    }
                    else if (c == 60001)
                    {
                        // Markers 60001 and 60003 only drop their segment, so its content adds
                        // nothing to the size.
                        string[] tems = textTotemp(text, iChar.c_tem_start, iChar.e, iFont.S_ChildText);
                        text = tems[1];
                    }
                    else if (c == 60002)
                    {
                        string[] tems = textTotemp(text, iChar.c_tem_start, iChar.e, iFont.S_EditTextEdit_Sliced);
                        // int.Parse throws FormatException if the cleaned segment is not a whole
                        // number.
                        fs = int.Parse(tems[0]);
                        text = tems[1];
                    }
                    else if (c == 60003)
                    {
                        string[] tems = textTotemp(text, iChar.c_tem_start, iChar.e, iFont.S_ChildText);
                        text = tems[1];
                    }
                    else
                    {
                        // For an ordinary character, the line bottom h + hh can raise the total
                        // height, and its width, truncated to int, moves w and may raise the
                        // widest line seen.
                        double hh = IFont.getHeightMin(str, fs);
                        if (height < h + hh)
                        {
                            height = h + hh;
                        }
                        w += (int)IFont.getWidth(str, fs);
                        if (width < w)
                        {
                            width = w;
                        }
                        // Once w reaches size, a 60000 marker is pushed back onto the text so the
                        // next character starts a new line; the character that crossed the limit
                        // stays on the current line.
                        if (isAutoL && w >= size)
                        {
                            text = intToCharToASCII(60000) + text;
                        }
                    }
                }
            }
            // Empty or zero-width input still yields at least 1 by 1.
            if (width < 1) width = 1;
            if (height < 1) height = 1;
            return new JSize(Math.Ceiling(width), Math.Ceiling(height));
        }

        /// <summary>
        /// 获得绘制文字最小宽高(单行)
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static JSize getDrawTextSizeMin(string str, int fs, double ls = 1.2)
        {
            double width = 0;
            double height = 0;
            // Same walk as getDrawTextSize but without groups, width limit, int truncation or the
            // 1x1 floor, so empty text returns width 0; a line break here uses the minimum row
            // height times ls.
            string text = textAnalysis(str);
            double x = 0;
            double y = 0;
            int size = fs;
            double th = IFont.getHeightMin(iFont.S_EditTextEdit_RowDivs, size);
            height += th;
            while (text.Length > 0)
            {
                string str2 = text.Substring(0, 1);
                text = text.Substring(1);
                char className = str2.ToCharArray()[0];
                if (className == 60000)
                {
                    //新行	
                    x = 0;
                    th = IFont.getHeightMin(iFont.S_EditTextEdit_RowDivs, size) * ls;
                    y += th;
                    height += th;
                }
                else if (className == 60001)
                {
                    string[] tems = textTotemp(text, iChar.c_tem_start, iChar.e, iFont.S_ChildText);
                    text = tems[1];
                }
                else if (className == 60002)
                {
                    string[] tems = textTotemp(text, iChar.c_tem_start, iChar.e, iFont.S_EditTextEdit_Sliced);
                    size = int.Parse(tems[0]);
                    text = tems[1];
                }
                else if (className == 60003)
                {
                    string[] tems = textTotemp(text, iChar.c_tem_start, iChar.e, iFont.S_ChildText);
                    text = tems[1];
                }
                else
                {
                    x = x + IFont.getWidth(str2, size);
                    if (width < x)
                    {
                        width = x;
                    }
                    if (height < (y + IFont.getHeightMin(str2, size)))
                    {
                        height = y + IFont.getHeightMin(str2, size);
                    }
                }
            }
            return new JSize(Math.Ceiling(width), Math.Ceiling(height));
        }

        /// <summary>
        /// 转换为坐标组替代
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static string[] textTotemp(string mainText, string s, string e, string rex)
        {
            // Takes the text between the first start marker and the first end marker. The
            // remainder is cut by length, so mainText should begin with the start marker: with
            // one-char markers S and E, "S12Eabc" gives "12" and "abc". A missing end marker makes
            // the length negative and Substring throws.
            string str = mainText.Substring(mainText.IndexOf(s) + 1, mainText.IndexOf(e) - (mainText.IndexOf(s) + 1));
            mainText = mainText.Substring(str.Length + s.Length + e.Length);
            // Element 0 is the inner text with rex matches turned into commas and Regex_info3 and
            // Regex_info4 matches removed; element 1 is the rest of the text.
            string str2 = Regex.Replace(str, rex, ",");
            string s3 = Regex.Replace(str2, Regex_info3, "");
            s3 = Regex.Replace(s3, Regex_info4, "");
            return new string[] { s3, mainText };
        }

        /// <summary>
        /// 解析实际文本
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string textAnalysis(string str)
        {
            string text = str;
            // The last three replacements put Regex_EditTextAutoText2 after the marker, and the
            // measurers dispatch on these markers.
            text = Regex.Replace(text, Regex_info1, intToCharToASCII(60000));//转换自动换行
            text = Regex.Replace(text, Regex_EditTextAutoText1, intToCharToASCII(60001) + Regex_EditTextAutoText2);//转换文字特殊效果
            text = Regex.Replace(text, Regex_EditTextAutoText3, intToCharToASCII(60002) + Regex_EditTextAutoText2);//转换文字大小
            text = Regex.Replace(text, Regex_EditTextAutoText4, intToCharToASCII(60003) + Regex_EditTextAutoText2);//文字内容
            return text;
        }

        /// <summary>
        /// 特殊字符类型
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string intToCharToASCII(int num)
        {
            // The int is cast straight to one UTF-16 char, so values over 65535 lose their high
            // bits.
            return ((char)num).ToString();
        }

        public class JSize
        {
            public double width = 0;
            public double height = 0;
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            public JSize(double w, double h)
            {
                width = w;
                height = h;
            }
        }
    }
}
