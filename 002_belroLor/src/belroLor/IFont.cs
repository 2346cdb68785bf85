/*
 * Measures text with GDI+ and splits strings into break-friendly chunks for layout. init creates a
 * small 96-DPI bitmap and an antialiased Graphics, shared statically by every measuring call, so
 * it must run before getWidth or getHeight. Sizes are given in pixels and turned into whole points
 * for the IVal.Font family. toGroups decides break points from the previous character using symbol
 * tables and CheckText.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace belroLor
{
    public class IFont
    {
        static System.Drawing.Bitmap bmp = null;
        static System.Drawing.Graphics g = null;
        /// <summary>
        /// Characters after which toGroups starts a new chunk, unless inside double quotes.
        /// </summary>
        static String[] LastSymbol = new String[] { "!", "?", ".", ",", "\"", "(", ")", "[", "]", "{", "}",
            "<", ">", "/", "¡", "¿", "`", "~", ":", ";", "|", "@", "#", "$", "%", "^", "&", "~", "+", "-", "=", "*",
        "Sr.", "Sra.", "D.", "Dª", "Srta."};

        /// <summary>
        /// Characters after which toGroups starts a new chunk even inside quotes.
        /// </summary>
        static String [] NoneSymbol = new string[] { " ", "...", "::" };

        public static void init(){
            bmp = new System.Drawing.Bitmap(10,10);
            bmp.SetResolution(96, 96);
            g = System.Drawing.Graphics.FromImage( bmp );
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
        }

        /// <summary>
        /// Returns the typographic width, including trailing spaces. Width 0 passed to
        /// MeasureString sets no wrapping limit. Pixel size becomes points by size/96*72, rounded
        /// up: 16 gives 12 and 15 gives 12 (11.25 rounded up).
        /// </summary>
        public static float getWidth(string str, int size)
        {
            System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericTypographic;
            format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;

            using (var font = new System.Drawing.Font(IVal.Font, (int)Math.Ceiling(size*1f/96f*72f),
                System.Drawing.FontStyle.Regular))
                return g.MeasureString(str, font, 0, format).Width;
        }

        public static float getHeight(string str, int size)
        {
            return getHeightMin(str, size);
        }

        /// <summary>
        /// The height returned comes from measuring "j" at the converted point size, so with the
        /// same size it is the same for every input string.
        /// </summary>
        public static float getHeightMin(string str, int size)
        {
            string text = "";
            if (str.Length > 1)
            {
                text = str.Substring(0, 1);
            }
            else if (str.Length > 0)
            {
                text = str;
            }
            else
            {
                text = "j";
            }

            System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericTypographic;
            format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;

            using (var font = new System.Drawing.Font(IVal.Font, (int)Math.Ceiling(size * 1f / 96f * 72f),
                System.Drawing.FontStyle.Regular))
                return g.MeasureString("j", font, 0, format).Height;
        }

        /// <summary>
        /// Splits text into chunks, starting a new one before the current character when the rules
        /// below hold. For example, "a, b" traces to ["a,", " ", "b"]: the comma follows a letter
        /// and joins "a"; the space follows a LastSymbol; "b" follows a NoneSymbol. Empty text
        /// returns an empty array.
        /// </summary>
        public static string[] toGroups(string text)
        {
            var l = new List<string>();
            string last = "";
            string prevchar = "";
            bool QuotedDouble = false;
            for (int i = 0; i < text.Length; i++)
            {
                string chars = text.Substring(i, 1);
                // The quote state is toggled before the break test, so a closing quote is already
                // outside quotes when the next character is tested.
                if (chars == "\"" && !QuotedDouble)
                {
                    QuotedDouble = true;
                }
                else if (chars == "\"" && QuotedDouble)
                {
                    QuotedDouble = false;
                }

                if ( // Comprueba si la última posición es un caracter de ultima posición.
                     (Array.IndexOf(LastSymbol, prevchar) >= 0
                     && !QuotedDouble) ||
                     // Comprueba si es un caracter que no necesariamente se necesita el salto de linea.
                     Array.IndexOf(NoneSymbol, prevchar) >= 0
                     || CheckText(prevchar) && CheckText(chars)
                     )
                {
                    l.Add(last);
                    last = chars;
                }
                else
                {
                    last += chars;
                }

                // The final chunk is flushed on the last character, since no later character would
                // trigger the add.
                if (i == (text.Length - 1))
                {
                    l.Add(last);
                }

                prevchar = chars;
            }

            return l.ToArray();
        }

        /// <summary>
        /// True when the whole string is ASCII letters, or when it starts with a digit or with a
        /// character in the range à to ú. The empty string returns false, so the first character in
        /// toGroups never starts a chunk.
        /// </summary>
        public static bool CheckText(string str)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z]+$");
            if (regex.IsMatch(str))
            {
                return true;
            }else{
            regex = new System.Text.RegularExpressions.Regex(@"^\d+");
            if (regex.IsMatch(str))
            {
                return true;
            }else{
            regex = new System.Text.RegularExpressions.Regex(@"^[à-ú]+");
            if (regex.IsMatch(str))
            {
                return true;
            }
            }
            }
            return false;
        }
    }
}
