/*
 * Draws a percentage bar from two stacked sprites on a ZoomableCanvas. The back sprite shows bmp1
 * whole, and the top sprite, one Z step above, shows only the part of bmp2 that matches num
 * percent. Position, Z, opacity, visibility and enable state are passed on to both sprites, so
 * they move and show as one control. Changing type, num or bmp2 rebuilds the top image through
 * updateBitmap. bmp2 is disposed on replacement unless it is one of the shared CUIUI images.
 */
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Windows.Input;
using System.Drawing.Drawing2D;
using System.Windows.Interop;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// スクロールバー类
    /// </summary>
    public class UScrollBar : UBase
    {
        /// <summary>
        /// Raised with this bar as sender when the top sprite is pressed, because the constructor
        /// wires only top.onDown to Back_onDown.
        /// </summary>
        public override event iFDelegate onDown;

        #region field

        /// <summary>
        /// x坐标
        /// </summary>
        private double x;
        /// <summary>
        /// y坐标
        /// </summary>
        private double y;
        /// <summary>
        /// z坐标
        /// </summary>
        private int z;
        /// <summary>
        /// 透明度
        /// </summary>
        private double opacity;
        /// <summary>
        /// 是否显示
        /// </summary>
        private bool visible;
        /// <summary>
        /// 类型
        /// </summary>
        private int type;
        /// <summary>
        /// 数字,进度条显示的百分比
        /// </summary>
        private int num;
        #endregion

        #region property
        /// <summary>
        /// 基础背景图片
        /// </summary>
        private Bitmap bmp1;
        /// <summary>
        /// 显示图片
        /// </summary>
        private Bitmap bmp2;
        /// <summary>
        /// 背景图扑面
        /// </summary>
        private USprite back;
        /// <summary>
        /// 待裁剪图片
        /// </summary>
        private USprite top;
        /// <summary>
        /// 所在Canvas
        /// </summary>
        private ZoomableCanvas canvas;
        /// <summary>
        /// 宽
        /// </summary>
        public double Width
        {
            get
            {
                // Size comes from the back sprite, so it follows bmp1 and not the clipped top
                // image.
                return back.Width;
            }
        }
        /// <summary>
        /// 高
        /// </summary>
        public double Height
        {
            get
            {
                return back.Height;
            }
        }


        #endregion

        #region function
        /// <summary>
        /// x坐标
        /// </summary>
        public override double X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;

                back.X = x;
                top.X = x;
            }
        }
        /// <summary>
        /// y坐标
        /// </summary>
        public override double Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
                back.Y = y;
                top.Y = y;
            }
        }
        /// <summary>
        /// z坐标
        /// </summary>
        public override int Z
        {
            get
            {
                return z;
            }
            set
            {
                z = value;
                back.Z = z;
                // Top is kept one Z step above back so the filled part draws over the background.
                top.Z = z + 1;
            }
        }
        /// <summary>
        /// 透明度
        /// </summary>
        public override double Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                opacity = value;
                top.Opacity = opacity;
                back.Opacity = opacity;
            }
        }

        /// <summary>
        /// 是否可见
        /// </summary>
        public override bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
                top.Visible = visible;
                back.Visible = visible;
            }
        }
        /// <summary>
        /// 大小
        /// </summary>
        public override System.Windows.Size Size
        {
            get
            {
                return new System.Windows.Size(Width,Height);
            }
        }

        public override System.Windows.Rect Rect
        {
            get
            {
                return new System.Windows.Rect(X,Y,Width,Height);
            }

            set
            {
                
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// bmp1 and bmp2 must be non-null, because updateBitmap reads them before the constructor
        /// returns.
        /// </summary>
        public UScrollBar(System.Windows.Controls.ZoomableCanvas zc,Bitmap bmp1, Bitmap bmp2,int type,int num)
        {

            this.bmp1 = bmp1;
            this.bmp2 = bmp2;
            canvas = zc;
            this.type = type;
            this.num = num;
            back = new USprite(zc, bmp1, new System.Windows.Rect());
            // A 1x1 placeholder is replaced at once by the updateBitmap call below.
            top = new USprite(zc, new System.Drawing.Bitmap(1, 1), new System.Windows.Rect());
            top.onDown += new iFDelegate(Back_onDown);
            updateBitmap();
        }

        /// <summary>
        /// 重写图片
        /// </summary>
        /// <param name="bmp1"></param>
        /// <param name="bmp2"></param>
        public void setBitmap(Bitmap bmp1, Bitmap bmp2)
        {
            this.bmp1 = bmp1;
            this.bmp2 = bmp2;
            // The previous bitmaps are not disposed here, unlike in setBitamp1 and setBitamp2.
            back.setBitmap(bmp1);
            updateBitmap();
        }

        /// <summary>
        /// 设置图片
        /// </summary>
        public void setBitamp1(Bitmap bmp1)
        {
            this.bmp1 = bmp1;
            // Only the back sprite changes and updateBitmap is not called, so the top image keeps
            // the size of the previous bmp1 until the next rebuild.
            back.disposeBitmap();
            back.setBitmap(bmp1);
        }
        /// <summary>
        /// 设置图片
        /// </summary>
        public void setBitamp2(Bitmap bmp)
        {
            // CUIUI.errorImage and CUIUI.scriptImage are shared, so they are left undisposed and
            // only a privately held bmp2 is freed.
            if (bmp2 != CUIUI.errorImage && bmp2 != CUIUI.scriptImage && bmp2!=null)
            {
                bmp2.Dispose();
            }
            bmp2 = null;
            bmp2 = bmp;
            updateBitmap();
        }



        #endregion



        #region event
        /// <summary>
        /// 点击
        /// </summary>
        /// <param name="uCtrl"></param>
        /// <param name="e"></param>
        private void Back_onDown(UBase uCtrl, MouseButtonEventArgs e)
        {
            // Re-raises the sprite's press as this bar's own onDown, so handlers see the bar and
            // not its inner sprite.
            if (onDown != null)
            {
                onDown(this, e);
            }
        }
        #endregion

        #region function

        /// <summary>
        /// 设置类型
        /// </summary>
        /// <param name="type"></param>
        public void setType(int type)
        {
            // The image is rebuilt only when the value actually changes, which avoids redrawing on
            // repeated equal calls.
            if (this.type != type)
            {
                this.type = type;
                updateBitmap();
            }
        }
        /// <summary>
        /// 设置数字
        /// </summary>
        /// <param name="num"></param>
        public void setNum(int num)
        {
            if (this.num != num)
            {
                this.num = num;
                updateBitmap();
            }
        }
        /// <summary>
        /// 创建当前的图片
        /// </summary>
        public void updateBitmap()
        {
            // Types 0 and 1 fill horizontally and types 2 and 3 fill vertically. For any other
            // type both sizes stay 0 and the top image is fully transparent.
            int width = 0;
            int height = 0;
            if (type == 0 || type == 1)
            {
                // Example: num 50 with a bmp1 200 pixels wide gives width 100 and height
                // bmp1.Height. num 0 gives an empty fill.
                width = (int)(num * 1.0 / 100.0 * (bmp1.Width * 1.0));
                height = bmp1.Height;
            }
            else if (type == 2 || type == 3)
            {
                width = bmp1.Width;
                height = (int)(num * 1.0 / 100.0 * (bmp1.Height * 1.0));
            }
            // The canvas is sized from bmp1 and the same rectangle is used as source and
            // destination, so bmp2 is drawn pixel-aligned with the background.
            Bitmap tempBmp = new Bitmap(bmp1.Width, bmp1.Height);
            Graphics graphics = Graphics.FromImage(tempBmp);
            if (type == 0 || type == 2)
            {
                graphics.DrawImage(bmp2, new RectangleF(0, 0, width, height), new RectangleF(0, 0, width, height), GraphicsUnit.Pixel);
            }
            else if (type == 1)
            {
                // Type 1 fills from the right edge. With a width of 200 and a fill of 100, pixels
                // 100 to 199 are copied.
                graphics.DrawImage(bmp2, new RectangleF(bmp1.Width - width, 0, width, height), new RectangleF(bmp1.Width - width, 0, width, height), GraphicsUnit.Pixel);
            }
            else if (type == 3)
            {
                // Type 3 fills from the bottom. With a height of 80 and num 25, the fill height is
                // 20, and rows 60 to 79 are copied.
                graphics.DrawImage(bmp2, new RectangleF(0, bmp1.Height - height, width, height), new RectangleF(0, bmp1.Height - height, width, height), GraphicsUnit.Pixel);
            }
            // The sprite's old bitmap is released before the new one is handed over, so each
            // rebuild does not leave the previous image behind.
            top.disposeBitmap();

            top.setBitmap(tempBmp);
            graphics.Dispose();
        }

        #endregion

        #region function

        /// <summary>
        /// 设置可用状态
        /// </summary>
        /// <param name="enable"></param>
        public override void setEnable(bool enable)
        {
            // Enable state goes to both sprites so the bar reacts as a single control.
            back.setEnable(enable);
            top.setEnable(enable);
        }
        public void disposeBackBitmap()
        {
            back.disposeBitmap();
        }
        public void disposeTopBitmap()
        {
            // The same shared-image guard as setBitamp2 applies, after which the top sprite's own
            // image is released too.
            if (bmp2 != CUIUI.errorImage && bmp2 != CUIUI.scriptImage && bmp2 != null)
            {
                bmp2.Dispose();
            }
            bmp2 = null;
            top.disposeBitmap();
        }
        /// <summary>
        /// 销毁
        /// </summary>
        public override void dispose()
        {
            // Disposes both sprites. The bar should not be used after this.
            back.dispose();
            top.dispose();
        }
        #endregion
    }
}
