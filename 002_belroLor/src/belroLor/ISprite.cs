/*
 * Keeps a source image (a bitmap or an IBCof region) plus a lazily created working bitmap that
 * shapes, images and tagged text are painted onto, and re-uploads that working bitmap as a texture
 * on the next update. Constructors load the source, set width and height, and register the sprite
 * with the global box or the viewport's box through init. Each draw method first calls
 * nBitmapInit, which copies the source into the working bitmap once, then paints and sets reDraw.
 * update applies acceleration and velocity and, when reDraw is set, reloads the working bitmap.
 * Text drawing and text measuring share one pipeline: textAnalysis rewrites markup into marker
 * characters, and a per-character loop handles line breaks, color, size and image tags.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

using System.Drawing;
using System.Drawing.Drawing2D;
using belroLor.js;
using System.Drawing.Text;
using Rectangle = System.Drawing.Rectangle;


namespace belroLor
{
    public class ISprite : IMesh
    {
        /// <summary>
        /// Marker code points that textAnalysis puts in place of markup, and that the drawing and
        /// measuring loops switch on. Any character with one of these codes that is already in the
        /// input text is treated as a tag as well.
        /// </summary>
        private const int LineBreakChar = 60000;
        private const int ColorTagChar = 60001;
        private const int SizeTagChar = 60002;
        private const int ImageTagChar = 60003;

        /// <summary>
        /// rBitmap and rBCof hold the source image; nBitmap is the working copy that draw calls
        /// paint on. When both sources are set, nBitmapInit and clearBitmap use rBitmap first.
        /// </summary>
        private System.Drawing.Bitmap rBitmap = null;
        private IBCof rBCof = null;
        private System.Drawing.Bitmap nBitmap = null;

        /// <summary>
        /// Set by each successful draw or clear, and consumed and reset by update, which then
        /// reloads the working bitmap.
        /// </summary>
        private bool reDraw = false;

        //x轴速度
        public double speedX = 0;
        //y轴速度
        public double speedY = 0;
        //x轴加速度
        public double aSpeedX = 0;
        //y轴加速度
        public double aSpeedY = 0;

        /// <summary>
        /// Multiplier on line height when drawText moves to a new line; a 20-pixel line height
        /// steps y by 24.
        /// </summary>
        public double lineSpacing = 1.2;

        //
        //create Sprite
        //
        public ISprite(int width, int height, int r, int g, int b, int a)
        {

            // Builds a 96 DPI bitmap filled with the given color; note that FromArgb takes alpha
            // first.
            System.Drawing.Bitmap htmlBitmap = new System.Drawing.Bitmap(width, height);

            //对生成的Bitmap设置分辨率
            htmlBitmap.SetResolution(96, 96);

            //画图片的背景
            System.Drawing.Graphics g_new = System.Drawing.Graphics.FromImage(htmlBitmap);
            g_new.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(a, r, g, b)), new Rectangle(0, 0, width, height));

            // Keeping the filled bitmap as the source means clearBitmap restores this background
            // color rather than transparency.
            rBitmap = htmlBitmap;

            this.loadBitmap(htmlBitmap);

            this.width = width;
            this.height = height;

            // init comes last, so the sprite only joins a box after its texture and size are set.
            this.init();
        }

        //
        //create Sprite
        //
        public ISprite(System.Drawing.Bitmap bmp, IViewport view = null)
        {
            rBitmap = bmp;
            // If loading throws, the error is logged and init is skipped, so the sprite is never
            // added to any box.
            try
            {
                this.loadBitmap(bmp);

                this.viewport = view;
                this.width = bmp.Width;
                this.height = bmp.Height;

                this.init();
            }
            catch
            {
                Console.WriteLine(StringTable.Get(3578) + IVal.Text[StringTable.Get(1350)] + "   " + bmp.Tag?.ToString());
            }
        }

        /// <summary>
        /// Same pattern as the bitmap constructor, but the sprite shows the rectangle of
        /// bcof.bitmap that bcof describes.
        /// </summary>
        public ISprite(IBCof bcof, IViewport view = null)
        {
            rBCof = bcof;
            try
            {
                this.loadBCof(bcof);

                this.viewport = view;
                this.width = bcof.width;
                this.height = bcof.height;

                this.init();
            }
            catch
            {
                Console.WriteLine(StringTable.Get(3578) + IVal.Text[StringTable.Get(1350)] + "   " + bcof.bitmap.Tag?.ToString());
            }
        }

        //
        //Sprite manager
        //
        public void init()
        {
            // Without a viewport the sprite goes into the global IVal.BOX; otherwise it goes into
            // the viewport's box. disposeMin removes it from the same place.
            if (this.viewport == null)
            {
                this.fbox = IVal.BOX;
                this.fbox.add(this);
            }
            else
            {
                this.fbox = viewport.box;
                this.fbox.add(this);
            }
        }
        //
        //clear Sprite
        //
        public void clearBitmap()
        {
            // Does nothing until a draw call has created the working bitmap.
            if (this.nBitmap == null) return;
            try
            {
                System.Drawing.Graphics graphic = Graphics.FromImage(nBitmap);
                // Wipes all drawings and then repaints the source, so the sprite returns to its
                // original image.
                graphic.Clear(System.Drawing.Color.Transparent);

                if (rBitmap != null)
                {
                    graphic.DrawImage(rBitmap, 0, 0, rBitmap.Width, rBitmap.Height);
                }
                else if (rBCof != null)
                {
                    // The source region is scaled into this.width by this.height.
                    graphic.DrawImage(rBCof.bitmap, new Rectangle(0, 0, this.width, this.height), new Rectangle(rBCof.x, rBCof.y, rBCof.width, rBCof.height), GraphicsUnit.Pixel);
                }
            }
            catch
            {
                // On failure the working bitmap is dropped, so the next draw call rebuilds it from
                // the source.
                this.nBitmap = null;
            }

            this.reDraw = true;
        }

        //
        //draw Sprite
        //draw another bmp
        //
        public void drawBitmap(Bitmap bmp, float x, float y, bool isDispose)
        {
            // nBitmapInit makes sure the working bitmap exists before anything is painted.
            if (this.nBitmapInit() == true
                && bmp != null)
            {
                try
                {
                    System.Drawing.Graphics graphic = Graphics.FromImage(nBitmap);
                    // Half pixel offset with nearest-neighbor sampling keeps hard pixel edges
                    // instead of blurring them.
                    graphic.PixelOffsetMode = PixelOffsetMode.Half;
                    graphic.InterpolationMode = InterpolationMode.NearestNeighbor;
                    graphic.DrawImage(bmp, x, y, bmp.Width, bmp.Height);
                    // With isDispose the caller hands over the bitmap, and it is freed once drawn.
                    // If DrawImage throws, it is not disposed and reDraw stays unchanged.
                    if (isDispose == true)
                    {
                        bmp.Dispose();
                    }
                    this.reDraw = true;
                }
                catch
                {
                    Console.WriteLine(StringTable.Get(3578) + IVal.Text[StringTable.Get(1610)] + "   " + bmp.Tag?.ToString());
                }
            }
        }
        //
        //draw Sprite
        //draw another bmp
        //with Rect
        //
        public void drawBitmapRect(Bitmap bmp, float x, float y, float width, float height, bool isDispose)
        {
            if (this.nBitmapInit() == true
                && bmp != null)
            {
                try
                {
                    System.Drawing.Graphics graphic = Graphics.FromImage(nBitmap);
                    graphic.PixelOffsetMode = PixelOffsetMode.Half;
                    graphic.InterpolationMode = InterpolationMode.NearestNeighbor;
                    // Scales the whole source into the target rectangle; a 16x16 image drawn with
                    // width and height 32 doubles every pixel.
                    graphic.DrawImage(bmp, new RectangleF(x, y, width, height), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                    if (isDispose == true)
                    {
                        bmp.Dispose();
                    }
                    this.reDraw = true;
                }
                catch
                {
                    Console.WriteLine(StringTable.Get(3578) + IVal.Text[StringTable.Get(1610)] + "   " + bmp.Tag?.ToString());
                }
            }
        }

        /// <summary>
        /// Copies the IBCof region at its native size. There is no try block here, so drawing
        /// errors reach the caller.
        /// </summary>
        public void drawBitmapBCof(IBCof bmp, float x, float y, bool isDispose)
        {
            if (this.nBitmapInit() == true
                && bmp != null)
            {
                Graphics graphic = Graphics.FromImage(nBitmap);
                graphic.PixelOffsetMode = PixelOffsetMode.Half;
                graphic.InterpolationMode = InterpolationMode.NearestNeighbor;
                graphic.DrawImage(bmp.bitmap,
                    new RectangleF(x, y, bmp.width, bmp.height),
                    new Rectangle(bmp.x, bmp.y, bmp.width, bmp.height), GraphicsUnit.Pixel);
                if (isDispose == true)
                {
                    bmp.dispose();
                }
                this.reDraw = true;
            }
        }
        //
        //draw Sprite
        //draw another bmp
        //
        public void drawRect(int x, int y, int width, int height, int r, int g, int b, int a)
        {
            if (this.nBitmapInit() == true)
            {
                Graphics graphic = Graphics.FromImage(nBitmap);
                // Fills a solid ARGB rectangle; the arguments are alpha, red, green, blue.
                graphic.FillRectangle(new SolidBrush(Color.FromArgb(a, r, g, b)), new Rectangle(x, y, width, height));
                this.reDraw = true;
            }
        }

        public void drawArc(int x, int y, int width, int height, int r, int g, int b, int a)
        {
            if (this.nBitmapInit() == true)
            {
                var e = System.Drawing.Graphics.FromImage(this.nBitmap);
                // Fills the ellipse that fits inside the given rectangle.
                e.FillEllipse(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(a, r, g, b)), new System.Drawing.Rectangle(x, y, width, height));
                this.reDraw = true;
            }
        }
        //
        //draw Sprite
        //draw Text
        //
        public void drawTextQ(string text, int x, int y, int r, int g, int b, int a, int size)
        {
            if (this.nBitmapInit() == true)
            {
                Graphics graphic = Graphics.FromImage(nBitmap);

                graphic.SmoothingMode = SmoothingMode.None;
                graphic.TextRenderingHint = TextRenderingHint.AntiAlias;

                // size is in pixels and is converted to points at 96 DPI, rounded up: 20 px gives
                // 15 pt and 22 px gives 17 pt. This method does no markup parsing and no wrapping.
                Font font = new Font(IVal.Font, (int)Math.Ceiling((size * 1f / 96 * 72)), FontStyle.Regular);

                graphic.DrawString(text, font, new SolidBrush(Color.FromArgb(a, r, g, b)), x, y);
                this.reDraw = true;
            }
        }

        //
        //draw Sprite
        //draw Text
        //type,0,normal,1,Middle,2,Outer
        //
        public void drawText(string text, int x, int y, int type, int r, int g, int b, int a, bool isAutoL, int size)
        {
            // type 0 draws plain text, 1 adds a shadow offset by (1,1), and 2 draws an outline at
            // the eight neighbouring offsets. The r, g, b, a arguments color only the shadow or
            // outline; the main glyph color comes from IVal.FontColor. size is the wrap width, not
            // a font size.
            if (this.nBitmapInit() == true)
            {
                this.reDraw = true;

                string[] groups = null;

                if (isAutoL)
                {
                    // With auto wrap, the text is split by IFont.toGroups so that each group can
                    // be wrapped as a unit.
                    groups = IFont.toGroups(text);
                }
                else
                {
                    groups = new string[] { text };
                }

                // Drawing starts at the global font size; size tags change fs for the rest of the
                // text.
                int fs = IVal.FontSize;

                int ox = x;
                Graphics graphic = Graphics.FromImage(nBitmap);
                graphic.SmoothingMode = SmoothingMode.None;
                graphic.TextRenderingHint = TextRenderingHint.AntiAlias;

                Font font = new System.Drawing.Font(IVal.Font, (int)Math.Ceiling((fs * 1f / 96 * 72)), FontStyle.Regular);

                // FontColor is read as RGBA, with index 3 passed as alpha.
                SolidBrush solidBrush = new SolidBrush(Color.FromArgb(IVal.FontColor[3], IVal.FontColor[0], IVal.FontColor[1], IVal.FontColor[2])); ;

                var stringFormat = System.Drawing.StringFormat.GenericTypographic;
                // Typographic format with trailing spaces measured, so a single space is still
                // drawn and positioned as its own character.
                stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;

                for (int i = 0; i < groups.Length; i++)
                {
                    text = textAnalysis(groups[i]);
                    if (isAutoL)
                    {
                        // Wraps before a group when its measured width would reach size from the
                        // current x, which keeps the group on one line where possible.
                        var sizei = getDrawTextSizeMin(text, fs, this.lineSpacing);
                        if ((x + sizei.width - ox) >= size)
                        {
                            x = ox;
                            y += (int)(IFont.getHeight("", fs) * this.lineSpacing);
                        }
                    }
                    while (text.Length > 0)
                    {
                        // Consumes the text one character at a time; tag handlers below also
                        // remove the tag body from text.
                        string tempStr = text.Substring(0, 1);
                        text = text.Substring(1);
                        char fChar = tempStr.ToCharArray()[0];
                        if (fChar == LineBreakChar)
                        {
                            x = ox;
                            y += (int)(IFont.getHeight(StringTable.Get(3044), fs) * this.lineSpacing);
                        }
                        else if (fChar == ColorTagChar)
                        {
                            // textTotemp returns the tag content and the text after it. The
                            // content is read as three comma-separated integers for red, green and
                            // blue at full alpha; malformed values make int.Parse throw.
                            string[] arr = textTotemp(text, StringTable.Get(3050), StringTable.Get(3056), StringTable.Get(3614));
                            string[] str = arr[0].Split(',');
                            solidBrush.Dispose();
                            solidBrush = new SolidBrush(Color.FromArgb(255, int.Parse(str[0]), int.Parse(str[1]), int.Parse(str[2])));
                            text = arr[1];
                        }
                        else if (fChar == SizeTagChar)
                        {
                            string[] arr = textTotemp(text, StringTable.Get(3050), StringTable.Get(3056), StringTable.Get(3680));
                            // The font is rebuilt, so later glyphs and their widths use the new
                            // size.
                            fs = int.Parse(arr[0]);
                            font.Dispose();
                            font = new System.Drawing.Font(IVal.Font, (int)Math.Ceiling((fs * 1f / 96 * 72)), FontStyle.Regular);
                            text = arr[1];
                        }
                        else if (fChar == ImageTagChar)
                        {
                            string[] arr = textTotemp(text, StringTable.Get(3050), StringTable.Get(3056), StringTable.Get(3706));
                            // The tag content is used as a file path; the image is drawn at native
                            // size and x moves past its width.
                            Bitmap ts = new Bitmap(arr[0]);
                            graphic.DrawImage(ts, x, y, ts.Width, ts.Height);
                            x += ts.Width;
                            ts.Dispose();
                            text = arr[1];
                        }
                        else
                        {
                            int yt = y;
                            if (type == 1)
                            {
                                //Middle
                                SolidBrush solidBrushT = new SolidBrush(Color.FromArgb(a, r, g, b));
                                // The shadow is drawn first so the main glyph drawn afterwards
                                // lies on top of it.
                                graphic.DrawString(tempStr, font, solidBrushT, new System.Drawing.Point(x + 1, yt + 1), stringFormat);
                                solidBrushT.Dispose();
                            }
                            else if (type == 2)
                            {
                                //Outer
                                SolidBrush solidBrushT = new SolidBrush(Color.FromArgb(a, r, g, b));
                                graphic.DrawString(tempStr, font, solidBrushT, new System.Drawing.Point(x + 1, yt), stringFormat);
                                graphic.DrawString(tempStr, font, solidBrushT, new System.Drawing.Point(x + 1, yt + 1), stringFormat);
                                graphic.DrawString(tempStr, font, solidBrushT, new System.Drawing.Point(x, yt + 1), stringFormat);
                                graphic.DrawString(tempStr, font, solidBrushT, new System.Drawing.Point(x - 1, yt + 1), stringFormat);

                                graphic.DrawString(tempStr, font, solidBrushT, new System.Drawing.Point(x - 1, yt), stringFormat);
                                graphic.DrawString(tempStr, font, solidBrushT, new System.Drawing.Point(x - 1, yt - 1), stringFormat);
                                graphic.DrawString(tempStr, font, solidBrushT, new System.Drawing.Point(x, yt - 1), stringFormat);
                                graphic.DrawString(tempStr, font, solidBrushT, new System.Drawing.Point(x + 1, yt - 1), stringFormat);
                                solidBrushT.Dispose();
                            }
                            graphic.DrawString(tempStr, font, solidBrush, new System.Drawing.Point(x, yt), stringFormat);
                            // Advances by the measured width of this one character, truncated to
                            // int.
                            x += (int)IFont.getWidth(tempStr, fs);
                            if (isAutoL)
                            {
                                if ((x - ox) >= size)
                                {
                                    // Once the line width reaches size, a line-break marker is
                                    // pushed to the front of the text, so a line can run past size
                                    // by up to one character. With size 100 and 12-pixel glyphs,
                                    // the break comes after the 9th character at 108.
                                    text = intToCharToASCII(LineBreakChar) + text;
                                }
                            }
                        }
                    }
                }
                solidBrush.Dispose();
                font.Dispose();
                graphic.Dispose();
            }
        }

        /// <summary>
        /// Follows drawText's layout without drawing and returns the block size: w is the widest
        /// line and ctH is the total height. The ls argument plays the role of lineSpacing.
        /// </summary>
        public static JSize getDrawTextSize(string text, bool isAutoL, int size, double ls = 1.2)
        {
            string[] groups = null;

            if (isAutoL)
            {
                groups = IFont.toGroups(text);
            }
            else
            {
                groups = new string[] { text };
            }
            int fs = IVal.FontSize;
            double w = 0;
            double h = 0;
            double cw = 0;

            double ctH = 0;
            double cth = IFont.getHeightMin(StringTable.Get(3734), fs);
            for (int i = 0; i < groups.Length; i++)
            {
                // The color and image tags below are only skipped, because they do not affect
                // measured size here.
                text = textAnalysis(groups[i]);
                if (isAutoL)
                {
                    var sizei = getDrawTextSizeMin(text, fs, ls);
                    if ((cw + sizei.width) >= size)
                    {
                        cw = 0;
                        cth = IFont.getHeight(StringTable.Get(3044), fs) * ls;
                        ctH += cth;
                        h += cth;
                    }
                }
                while (text.Length > 0)
                {
                    string tempStr = text.Substring(0, 1);
                    text = text.Substring(1);
                    char fChar = tempStr.ToCharArray()[0];
                    if (fChar == LineBreakChar)
                    {
                        cw = 0;
                        cth = IFont.getHeight("", fs) * ls;
                        ctH += cth;
                        h += cth;
                    }
                    else if (fChar == ColorTagChar)
                    {
                        string[] arr = textTotemp(text, StringTable.Get(3050), StringTable.Get(3056), StringTable.Get(3614));
                        text = arr[1];
                    }
                    else if (fChar == SizeTagChar)
                    {
                        string[] arr = textTotemp(text, StringTable.Get(3050), StringTable.Get(3056), StringTable.Get(3680));
                        fs = int.Parse(arr[0]);
                        text = arr[1];
                    }
                    else if (fChar == ImageTagChar)
                    {
                        string[] arr = textTotemp(text, StringTable.Get(3050), StringTable.Get(3056), StringTable.Get(3706));
                        text = arr[1];
                    }
                    else
                    {
                        // ctH rises to the current line top plus this glyph's height, so the last
                        // line adds its glyph height rather than a full spaced line.
                        double ct = IFont.getHeightMin(tempStr, fs);
                        if (ctH < (h + ct))
                        {
                            ctH = h + ct;
                        }
                        // The width is truncated to int, the same way drawText advances x, so the
                        // measure matches what is drawn.
                        cw += (int)IFont.getWidth(tempStr, fs);
                        if (w < cw)
                        {
                            w = cw;
                        }
                        if (isAutoL)
                        {
                            if (cw >= size)
                            {
                                text = intToCharToASCII(LineBreakChar) + text;
                            }
                        }
                    }
                }
            }
            // Both sides are at least 1, then 1 more is added and the result rounded up, so empty
            // text measures 2x2.
            if (w <= 0) w = 1;
            if (ctH <= 0) ctH = 1;
            return new JSize(Math.Ceiling(w + 1), Math.Ceiling(ctH + 1));
        }

        /// <summary>
        /// Measures one string with no wrapping. h starts at the height of one reference line, each
        /// line break adds a spaced line, and glyphs can raise h further. Widths are summed without
        /// truncation.
        /// </summary>
        public static JSize getDrawTextSizeMin(string str, int fs, double ls = 1.2)
        {

            double w = 0;
            double h = 0;
            string text = textAnalysis(str);
            double cw = 0;
            double ch = 0;

            int fsSize = fs;

            double ct = IFont.getHeightMin(StringTable.Get(3734), fsSize);
            h += ct;

            while (text.Length > 0)
            {
                string tempStr = text.Substring(0, 1);
                text = text.Substring(1);
                char fChar = tempStr.ToCharArray()[0];
                if (fChar == LineBreakChar)
                {
                    cw = 0;
                    ct = IFont.getHeightMin(StringTable.Get(3734), fsSize) * ls;
                    ch += ct;
                    h += ct;
                }
                else if (fChar == ColorTagChar)
                {
                    string[] arr = textTotemp(text, StringTable.Get(3050), StringTable.Get(3056), StringTable.Get(3614));
                    text = arr[1];
                }
                else if (fChar == SizeTagChar)
                {
                    string[] arr = textTotemp(text, StringTable.Get(3050), StringTable.Get(3056), StringTable.Get(3680));
                    fsSize = int.Parse(arr[0]);
                    text = arr[1];
                }
                else if (fChar == ImageTagChar)
                {
                    string[] arr = textTotemp(text, StringTable.Get(3050), StringTable.Get(3056), StringTable.Get(3706));
                    text = arr[1];
                }
                else
                {
                    cw += IFont.getWidth(tempStr, fsSize);
                    if (w < cw)
                    {
                        w = cw;
                    }
                    if (h < (ch + IFont.getHeightMin(tempStr, fsSize)))
                    {
                        h = ch + IFont.getHeightMin(tempStr, fsSize);
                    }
                }
            }

            return new JSize(Math.Ceiling(w), Math.Ceiling(h));
        }

        /// <summary>
        /// Returns the content between the first s and the first e, and the rest of the text after
        /// the tag. The cut assumes the tag begins at the start of mainText and that s is one
        /// character long; a missing or misordered e makes Substring throw. The content then passes
        /// through three regex replacements.
        /// </summary>
        private static string[] textTotemp(string mainText, string s, string e, string rex)
        {
            string str = mainText.Substring(mainText.IndexOf(s) + 1, mainText.IndexOf(e) - (mainText.IndexOf(s) + 1));
            mainText = mainText.Substring(str.Length + s.Length + e.Length);
            string eStr = System.Text.RegularExpressions.Regex.Replace(str, rex, StringTable.Get(3740));
            string str2 = System.Text.RegularExpressions.Regex.Replace(eStr, StringTable.Get(214), String.Empty);
            string str3 = System.Text.RegularExpressions.Regex.Replace(str2, StringTable.Get(3376), StringTable.Get(2908));
            return new string[] { str3, mainText };
        }

        private static string textAnalysis(string str)
        {
            string text = str;
            // Four regex passes replace markup patterns with the marker characters; the three tag
            // markers also get a shared suffix appended.
            text = System.Text.RegularExpressions.Regex.Replace(text, StringTable.Get(3748), intToCharToASCII(LineBreakChar));
            text = System.Text.RegularExpressions.Regex.Replace(text, StringTable.Get(3764), intToCharToASCII(ColorTagChar) + StringTable.Get(3842));
            text = System.Text.RegularExpressions.Regex.Replace(text, StringTable.Get(3858), intToCharToASCII(SizeTagChar) + StringTable.Get(3842));
            text = System.Text.RegularExpressions.Regex.Replace(text, StringTable.Get(3908), intToCharToASCII(ImageTagChar) + StringTable.Get(3842));
            return text;
        }

        private static string intToCharToASCII(int num)
        {
            // Casts the number to a single UTF-16 char; in an unchecked context, values above
            // 65535 wrap.
            return ((char)num).ToString();
        }

        private bool nBitmapInit()
        {
            // Only builds the working bitmap when none exists yet and a size can be taken from
            // rBitmap, then rBCof, then width and height. Otherwise it returns true without
            // creating one.
            if (this.nBitmap == null && (this.rBitmap != null || this.rBCof != null || (this.width > 0 && this.height > 0)))
            {
                if (rBitmap != null)
                {
                    nBitmap = new Bitmap(rBitmap.Width, rBitmap.Height);
                    nBitmap.SetResolution(96, 96);
                }
                else if (rBCof != null)
                {
                    nBitmap = new Bitmap(rBCof.width, rBCof.height);
                    nBitmap.SetResolution(96, 96);
                }
                else if (this.width > 0 && this.height > 0)
                {
                    nBitmap = new System.Drawing.Bitmap(this.width, this.height);
                    nBitmap.SetResolution(96, 96);
                }
                else
                {
                    return false;
                }
                // Seeds the new working bitmap with the source, so drawings are layered on top of
                // the original image.
                Graphics graphics = Graphics.FromImage(nBitmap);

                if (rBitmap != null)
                {
                    graphics.DrawImage(rBitmap, 0, 0, rBitmap.Width, rBitmap.Height);
                }
                else if (rBCof != null)
                {
                    graphics.DrawImage(rBCof.bitmap, new Rectangle(0, 0, this.width, this.height), new Rectangle(rBCof.x, rBCof.y, rBCof.width, rBCof.height), GraphicsUnit.Pixel);
                }

                return true;

            }
            return true;
        }

        /// <summary>
        /// Returns the source region, not the working bitmap with drawings.
        /// </summary>
        public IBCof getBCof()
        {
            return rBCof;
        }

        public Bitmap getBitmap()
        {
            return rBitmap;
        }

        /// <summary>
        /// Swaps the source and reloads it, but leaves any existing working bitmap alone, so
        /// earlier drawings stay until clearBitmap runs.
        /// </summary>
        public void setBCof(IBCof bcof)
        {
            if (bcof == null) return;
            rBCof = bcof;
            this.loadBCof(bcof);
            this.width = bcof.width;
            this.height = bcof.height;
        }

        public void setBitmap(System.Drawing.Bitmap bmp)
        {
            if (bmp == null) return;
            // The same bitmap is ignored so it is not reloaded. If loading throws, rBitmap has
            // already been replaced.
            if (bmp == rBitmap) return;
            try
            {
                rBitmap = bmp;
                this.loadBitmap(bmp);
                this.width = bmp.Width;
                this.height = bmp.Height;
            }
            catch
            {
                Console.WriteLine(StringTable.Get(3578) + IVal.Text[StringTable.Get(1610)] + "   " + bmp.Tag?.ToString());
            }
        }

        public override void update()
        {
            // Velocity takes the acceleration before position moves. Starting from rest with
            // aSpeedX 0.5, x moves 0.5, then 1.0, then 1.5.
            this.speedX += this.aSpeedX;
            this.speedY += this.aSpeedY;
            this.x += this.speedX;
            this.y += this.speedY;
            if (this.reDraw == true)
            {
                // The flag is reset before reloading, so draws made during later frames schedule
                // one more reload.
                this.reDraw = false;
                delTextrue(nBitmap);
                this.loadBitmap(this.nBitmap);
            }
            base.update();
        }

        public override void dispose()
        {
            // Unregisters from the box first, then frees textures and bitmaps.
            disposeMin();
            disposeBitmap();
        }

        public void disposeBitmap()
        {
            //
            //Texture remove  
            //
            if (this.nBitmap != null)
            {
                // The GL texture is released before the bitmap is disposed, because removeTexture
                // uses the bitmap as its lookup key.
                ISprite.removeTexture(this.nBitmap);
                this.nBitmap.Dispose();
                this.nBitmap = null;
            }
            if (this.rBitmap != null)
            {
                ISprite.removeTexture(this.rBitmap);
                this.rBitmap.Dispose();
                this.rBitmap = null;
            }
            if (this.rBCof != null)
            {
                this.rBCof.dispose();
                this.rBCof = null;
            }

            // base.dispose runs here as well, so calling disposeBitmap alone also disposes the
            // base mesh.
            base.dispose();
        }


        public void disposeMin()
        {
            if (this.viewport == null)
            {
                IVal.BOX.Remove(this);
            }
            else
            {
                this.viewport.remove(this);
            }
        }

        public static void removeTexture(System.Drawing.Bitmap bmp)
        {
            // TextureMap ties each bitmap to a GL texture id. Deleting the texture needs a current
            // OpenGL context; bitmaps that are not in the map are ignored.
            if (IVal.TextureMap.ContainsKey(bmp))
            {
                int id = IVal.TextureMap[bmp];
                GL.DeleteTextures(1, ref id);
                IVal.TextureMap.Remove(bmp);
            }
        }

        //
        //error
        //
        public string getError()
        {
            // Gives a description for error messages: fixed text while a working bitmap exists,
            // otherwise the string Tag of the base bitmap or IBCof bitmap. A Tag that is not a
            // string makes the cast throw.
            if (this.nBitmap != null)
            {
                return IVal.Text[StringTable.Get(1522)];
            }
            else if (_bitmap != null)
            {
                if (_bitmap.Tag != null)
                {
                    return ((string)(_bitmap.Tag));
                }
                else
                {
                    return StringTable.Get(3954);
                }
            }
            else if (_bcof != null)
            {
                if (_bcof.bitmap.Tag != null)
                {
                    return ((string)(_bcof.bitmap.Tag));
                }
                else
                {
                    return StringTable.Get(3954);
                }
            }
            else
            {
                return StringTable.Get(3954);
            }
        }
    }
}
