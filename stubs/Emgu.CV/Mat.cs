// Replaces Emgu.CV.Mat of Emgu.CV (not served here): an image matrix over OpenCvSharp's Mat, seen as a Bitmap.
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Emgu.CV
{
    public class Mat
    {
        internal readonly OpenCvSharp.Mat mat = new OpenCvSharp.Mat();

        /// <summary>A new 32bpp copy of the (8-bit, 1/3/4-channel) image.</summary>
        public Bitmap Bitmap
        {
            get
            {
                using (var bgra = new OpenCvSharp.Mat())
                {
                    var code = mat.Channels() == 1 ? OpenCvSharp.ColorConversionCodes.GRAY2BGRA
                        : mat.Channels() == 3 ? OpenCvSharp.ColorConversionCodes.BGR2BGRA : (OpenCvSharp.ColorConversionCodes?)null;
                    if (code.HasValue) OpenCvSharp.Cv2.CvtColor(mat, bgra, code.Value); else mat.CopyTo(bgra);
                    var bmp = new Bitmap(bgra.Width, bgra.Height, PixelFormat.Format32bppArgb);
                    var data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, bmp.PixelFormat);
                    var row = new byte[bmp.Width * 4];
                    for (int y = 0; y < bmp.Height; y++)
                    {
                        Marshal.Copy(bgra.Ptr(y), row, 0, row.Length);
                        Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                    }
                    bmp.UnlockBits(data);
                    return bmp;
                }
            }
        }
    }
}
