/*
 * Holds a bitmap together with an x, y position and a width and height, all public fields. dispose
 * hands the bitmap to ISprite.removeTexture and only then disposes it.
 */
using System.Drawing;
namespace belroLor
{
    /// <summary>
    /// 画像ユニット
    /// </summary>
    public class IBCof
    {
        public Bitmap bitmap;
        public int x;
        public int y;
        public int width;
        public int height;
        /// <summary>
        /// 格納
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IBCof(Bitmap bitmap, int x, int y, int width, int height)
        {
            // Each field is reset and then overwritten with the arguments, so the stored values
            // are exactly those passed in. A null bitmap is accepted here.
            this.bitmap = null;
            this.x = 0;
            this.y = 0;
            this.width = 0;
            this.height = 0;

            this.bitmap = bitmap;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
        /// <summary>
        /// 解放
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void dispose()
        {
            // The bitmap is passed to ISprite.removeTexture while it is still undisposed. A null
            // bitmap makes the Dispose call throw NullReferenceException.
            ISprite.removeTexture(bitmap);
            bitmap.Dispose();
        }
    }
}
