/*
 * Creates bitmaps: a blank one of a given size, or one loaded from disk, from IVal.Pack, or as a
 * placeholder. ABitmap never returns null. Any load failure yields a 100×100 red image tagged
 * "NO_IMAGE", so callers can always draw the result.
 */
using System;
using System.Drawing;
using System.IO;
namespace belroLor
{
    public class IBitmap
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap CBitmap(int width, int height)
        {
            // Bitmap(width, height) uses 32bpp ARGB. The tag records the size: 64 by 32 gives
            // "$CBitmap:64x32".
            Bitmap bmp = new Bitmap(width, height);
            bmp.SetResolution(96, 96);
            bmp.Tag = "$CBitmap:" + width.ToString() + "x" + height.ToString();
            return bmp;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap ABitmap(string path)
        {
            try
            {
                // Only "/Graphics/" is changed to "\Graphics\", so "/Graphics/a.png" becomes
                // "\Graphics\a.png". This form is used for the existence check and the pack key;
                // the disk load below uses the unchanged path.
                string newPath = IVal.BasePath + path.Replace("/Graphics/", @"\Graphics\");
                if (IVal.Pack != null)
                {
                    // The pack is read only when the file is missing on disk, so a loose file
                    // takes precedence.
                    if (!File.Exists(newPath))
                    {
                        byte[] buff = IVal.Pack.getFile(path.Replace("/Graphics/", @"\Graphics\"));
                        if (buff == null)
                        {
                            // A missing pack entry falls through to the placeholder.
                            throw new Exception();
                        }
                        MemoryStream stream = new MemoryStream(buff);
                        Image img = Bitmap.FromStream(stream);
                        // The image is copied so the stream can be closed; a GDI+ image read from
                        // a stream needs that stream for its lifetime. Pack bitmaps get no Tag.
                        Bitmap bmp = new Bitmap(img);
                        img.Dispose();
                        stream.Close();
                        return bmp;
                    }
                }
                Bitmap bmp2 = new Bitmap(IVal.BasePath + path);
                bmp2.Tag = path;
                return bmp2;
            }
            catch
            {
                // An empty path still gets the placeholder but is not logged.
                if (path != "")
                    Console.WriteLine("IBitmap: " + IVal.Text["lgt0011"] + " " + path);
                Bitmap bmp = new Bitmap(100, 100);
                bmp.Tag = "NO_IMAGE";
                Graphics g2 = Graphics.FromImage(bmp);
                g2.FillRectangle(Brushes.Black, new Rectangle(0, 0, 100, 100));
                g2.FillRectangle(Brushes.Red, new Rectangle(5, 5, 90, 90));
                g2.DrawString("NO", SystemFonts.DefaultFont, Brushes.White, 20, 40);
                g2.DrawString("IMAGE", SystemFonts.DefaultFont, Brushes.White, 40, 60);
                g2.Dispose();
                return bmp;
            }
        }
    }
}
