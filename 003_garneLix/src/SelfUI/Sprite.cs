/*
 * Wraps a WPF Rectangle on a ZoomableCanvas as an animatable sprite whose fill is a GDI+ bitmap, a
 * WPF image or a solid colour. Position, zoom, angle and opacity setters write straight through to
 * the rectangle and to its ScaleTransform and RotateTransform. Yx/Yy act as a fractional anchor:
 * they offset the canvas position and set the centre of both transforms. Timed fades, slides,
 * scales and rotations store a per-frame step, and update() advances them once per call. For
 * drawing, init() makes a GDI+ Bitmap share the pixel memory of a WriteableBitmap, so text, digits
 * and mirrored copies are painted with GDI+ and appear once the buffer is marked dirty.
 */
using GarneLix.Root;
using GarneLix.SelfUI;
using GarneLix.SelfUI.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Windows.Shapes;
using System.Windows.Input;
using GarneLix.DataAvg;

namespace GarneLix.SelfUI.ctrl
{
    public class USprite : UBase
    {
        //文本控制字符
        private const int K_RETURN = 60000;
        /// <summary>
        /// Control characters are compared against each char of the marked-up text; this one starts
        /// a colour run, whose parameter drawText splits on commas into R, G and B with alpha fixed
        /// at 255.
        /// </summary>
        private const int K_COLOR = 60001;
        /// <summary>
        /// Starts a font-size run; the parameter is parsed as an integer pixel size that stays in
        /// effect for the rest of the text.
        /// </summary>
        private const int K_SIZE = 60002;
        /// <summary>
        /// Starts an inline image; the parameter is used as a file path for a new Bitmap, and the
        /// text advances by that image's width.
        /// </summary>
        private const int K_IMG = 60003;
        /// <summary>
        /// Starts a value reference; the parameter is parsed as an integer for RF.FindValue, and
        /// its string value is spliced back into the text so that it is measured and drawn like
        /// ordinary characters.
        /// </summary>
        private const int K_VALUE = 60004;

        /// <summary>
        /// The visible element added to the canvas; every display property below writes through to
        /// it or to its transforms.
        /// </summary>
        private System.Windows.Shapes.Rectangle rect;
        /// <summary>
        /// Brush that shows the image; it stays null after the colour constructor until setBitmap
        /// creates one.
        /// </summary>
        private ImageBrush ib;
        /// <summary>
        /// Scale and rotation are rebuilt by initTransform, so these references change whenever
        /// setBitmap runs.
        /// </summary>
        private ScaleTransform st;
        private RotateTransform rt;
        public object Tag;

        /// <summary>
        /// Backing values are kept apart from the WPF objects so that setBitmap can reapply them to
        /// freshly created transforms.
        /// </summary>
        private double x;
        private double y;
        private int z;
        private double zoomX = 1;
        private double zoomY = 1;
        private double opacity = 1;
        private double angle;

        public bool isCanMove;//是否可以移动

        /// <summary>
        /// Canvas the rectangle was added to; disposeMin removes it from this same canvas.
        /// </summary>
        ZoomableCanvas canvas;

        //fade
        private int fadeFrames;
        /// <summary>
        /// Fade state: target opacity, per-frame step and the running value that the step is added
        /// to.
        /// </summary>
        private double endOpactiy;
        private double diffO;
        private double tmpOpacity;

        //scale
        private int scaleFrames;

        /// <summary>
        /// Scale state, laid out like the fade state but separately for each axis.
        /// </summary>
        private double endZoomX;
        private double endZoomY;
        private double diffZoomX;
        private double diffZoomY;
        private double tmpZoomX;
        private double tmpZoomY;

        //slide
        private int slideFrames;
        /// <summary>
        /// Slide state for the anchor position, with the same end, step and running-value layout.
        /// </summary>
        private double endX;
        private double endY;
        private double diffX;
        private double diffY;
        private double tmpX;
        private double tmpY;

        //keeprotate
        private int tmpRotateSpeed;//记录旋转速度

        //rotate
        private double tempAngel;
        /// <summary>
        /// Tween rotation state, separate from the continuous rotation speed; rotateFrames is a
        /// double but is counted down like the others.
        /// </summary>
        private double endAngel;
        private double diffAngel;
        private double rotateFrames;

        //名片旋转动画参数
        private double yx;
        /// <summary>
        /// Anchor fractions from 0 to 1 of the rectangle's size; both default to 0, which puts the
        /// anchor at the top-left corner.
        /// </summary>
        private double yy;

        /// <summary>
        /// Moves the anchor horizontally: it sets both transform centres to that fraction of the
        /// unscaled width, then reapplies X so the canvas offset uses the new fraction. The
        /// transforms and the rectangle must already exist.
        /// </summary>
        public double Yx
        {
            get { return yx; }
            set
            {
                yx = value;
                rt.CenterX = st.CenterX = rect.Width * yx;
                X = x;
            }
        }

        /// <summary>
        /// Vertical counterpart of Yx, using the unscaled height for the transform centres and
        /// reapplying Y.
        /// </summary>
        public double Yy
        {
            get { return yy; }
            set
            {
                yy = value;
                rt.CenterY = st.CenterY = rect.Height * yy;
                Y = y;
            }
        }

        //名片镜子参数
        private bool mirror;

        //绘图对象
        private WriteableBitmap wBitmap;
        //绘图图层
        public Bitmap bitmapBuff;
        //外部图层
        public Bitmap rBitmap;

        /***************************************************事件部分********************************************/

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public override event iFDelegate onDown;

        /***************************************************基础属性部分********************************************/

        public double Width
        {
            // Sets the unscaled rectangle width; the getter returns the zoomed width.
            set
            {
                rect.Width = value;
            }
            get
            {
                // The product is truncated, so rect.Width 100.6 with ZoomX 1.5 gives 150.9 and
                // then 150.
                return (int)(rect.Width * ZoomX);
            }
        }

        public double Height
        {
            set
            {
                rect.Height = value;
            }
            get
            {
                // Here the height is truncated before zooming, so 100.6 with ZoomY 1.5 gives 100 ×
                // 1.5 = 150.0, and fractional zoom results survive.
                return ((int)rect.Height) * ZoomY;
            }
        }

        public override double X
        {
            // x is the anchor point; the left edge is placed at x minus the zoomed width times Yx,
            // so width 200, zoom 1, Yx 0.5 and x 300 put the left edge at 200.
            set
            {
                x = value;
                Canvas.SetLeft(rect, x - Width * Yx);
            }
            get
            {
                return x;
            }
        }

        public override double Y
        {
            // Same anchor rule vertically, using the zoomed height and Yy.
            set
            {
                y = value;
                Canvas.SetTop(rect, y - Height * Yy);
            }
            get
            {
                return y;
            }
        }

        public override int Z
        {
            set
            {
                // Higher Z draws above lower Z among the canvas's children.
                z = value;
                Canvas.SetZIndex(rect, z);
            }
            get
            {
                return z;
            }
        }

        public override double ZoomX
        {
            set
            {
                // Only the ScaleTransform changes; the rectangle's own Width stays unscaled.
                // Because Width and Height include the zoom, X and Y must be set again for the
                // anchor offset to follow a new zoom.
                zoomX = value;
                st.ScaleX = zoomX;
            }
            get
            {
                return zoomX;
            }
        }

        public override double ZoomY
        {
            set
            {
                zoomY = value;
                st.ScaleY = zoomY;
            }
            get
            {
                return zoomY;
            }
        }

        public override double Opacity
        {
            set
            {
                // Besides fading the rectangle, this value gates clicks: Rect_MouseDown1 ignores
                // the press when opacity is 0.
                opacity = value;
                rect.Opacity = opacity;
            }
            get
            {
                return opacity;
            }
        }

        public override double Angle
        {
            set
            {
                // In degrees, applied by the RotateTransform around the anchor centre after
                // scaling.
                angle = value;
                rt.Angle = angle;
            }
            get { return angle; }
        }

        public override bool Visible
        {
            set
            {
                // False collapses the rectangle, and the getter reports true only for Visible, so
                // a Hidden state set elsewhere would read as false.
                rect.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;
            }
            get
            {
                return rect.Visibility == Visibility.Visible;
            }
        }

        public bool Focusable
        {
            set
            {
                rect.Focusable = value;
            }
            get
            {
                return rect.Focusable;
            }
        }

        public bool isEnable
        {
            set
            {
                // Enabling also makes the rectangle focusable, and disabling clears both.
                rect.IsEnabled = value;
                rect.Focusable = value;
            }
            get
            {
                return rect.IsEnabled;
            }
        }

        public override System.Windows.Size Size
        {
            get
            {
                return new System.Windows.Size(this.Width, this.Height);
            }
        }

        public override System.Windows.Rect Rect
        {
            get
            {
                // Top-left corner computed the same way as in the X and Y setters, with the zoomed
                // size, so this is the unrotated on-canvas bounds.
                double cx = (X - Width * Yx);
                double cy = (Y - Height * Yy);
                return new System.Windows.Rect(cx, cy, Width, Height);
            }
        }

        public bool Mirror
        {
            get { return mirror; }
            set
            {
                // Redraws the buffer at once, so this needs the GDI+ buffer that init creates; the
                // BitmapImage and colour constructors do not create it.
                mirror = value;
                doMirror();
            }
        }

        /// <summary>
        /// Sets up a sprite from a GDI+ bitmap with an optional pixel sub-rectangle; a null bitmap
        /// falls back to the shared error image.
        /// </summary>
        public USprite(ZoomableCanvas canvas, System.Drawing.Bitmap bmp, System.Windows.Rect view = new System.Windows.Rect())
        {
            this.canvas = canvas;

            rect = new System.Windows.Shapes.Rectangle();
            rect.MouseDown += Rect_MouseDown1;
            ib = new System.Windows.Media.ImageBrush();
            // Absolute units mean the viewbox is measured in source pixels.
            ib.ViewboxUnits = BrushMappingMode.Absolute;
            if (bmp == null)
            {
                rBitmap = CUIUI.errorImage;
            }
            else
            {
                rBitmap = bmp;
            }
            // An empty view (zero width and height) selects the whole bitmap; otherwise the
            // rectangle is sized to the chosen region.
            if (view.Width == 0 && view.Height == 0)
            {
                view.X = 0;
                view.Y = 0;
                view.Width = rBitmap.Width;
                view.Height = rBitmap.Height;
            }

            ib.Viewbox = view;
            rect.Fill = ib;
            rect.Width = view.Width;
            rect.Height = view.Height;

            // init must run before ImageSource is used, and initTransform before the rectangle is
            // shown so it has scale and rotate centres.
            init();
            initTransform();
            // Add the rectangle to the Canvas
            canvas.Children.Add(rect);
        }

        /// <summary>
        /// Sets up a sprite from a WPF image. No GDI+ buffer or rBitmap is created, so the drawing,
        /// mirroring and dispose-bitmap paths have nothing to work on for this sprite.
        /// </summary>
        public USprite(ZoomableCanvas canvas, BitmapImage bmp)
        {
            this.canvas = canvas;

            rect = new System.Windows.Shapes.Rectangle();
            rect.MouseDown += Rect_MouseDown1;
            ib = new System.Windows.Media.ImageBrush();
            // Relative units with a 0,0,1,1 viewbox plus Stretch.Fill show the whole image scaled
            // to the rectangle, which is sized to the image's pixel dimensions.
            ib.ViewboxUnits = BrushMappingMode.RelativeToBoundingBox;
            Rect view = new Rect();
            view.X = 0;
            view.Y = 0;
            view.Width = 1;
            view.Height = 1;

            ib.Viewbox = view;
            ib.ImageSource = bmp;
            ib.Stretch = Stretch.Fill;
            rect.Fill = ib;
            rect.Width = bmp.PixelWidth;
            rect.Height = bmp.PixelHeight;

            initTransform();
            // Add the rectangle to the Canvas
            canvas.Children.Add(rect);
        }

        /// <summary>
        /// Bare sprite with no fill or size; ib exists but is not attached until setBitmap assigns
        /// it to the fill.
        /// </summary>
        public USprite(ZoomableCanvas canvas)
        {
            this.canvas = canvas;

            rect = new System.Windows.Shapes.Rectangle();
            // An opacity mask reads only the alpha channel, and an opaque solid brush leaves every
            // pixel fully visible.
            rect.OpacityMask = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(Colors.Red);
            rect.MouseDown += Rect_MouseDown1;
            ib = new System.Windows.Media.ImageBrush();

            initTransform();
            // Add the rectangle to the Canvas
            canvas.Children.Add(rect);

        }

        /// <summary>
        /// Solid colour block of the given size; ib is left null here, which is why setBitmap
        /// creates one on demand.
        /// </summary>
        public USprite(ZoomableCanvas canvas, System.Windows.Media.Color color, int width, int height)
        {
            this.canvas = canvas;

            rect = new System.Windows.Shapes.Rectangle();
            rect.OpacityMask = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(Colors.Red);
            rect.MouseDown += Rect_MouseDown1;
            rect.Fill = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(color);
            rect.Width = width;
            rect.Height = height;

            initTransform();
            // Add the rectangle to the Canvas
            canvas.Children.Add(rect);

        }

        /// <summary>
        /// 设置视图，用于任意图层视图移动部分设置
        /// </summary>
        /// <param name="view"></param>
        public void setView(Rect view)
        {
            // The rectangle is interpreted in the brush's current ViewboxUnits: pixels after the
            // Bitmap constructor or setBitmap, 0 to 1 fractions after the BitmapImage constructor.
            ib.Viewbox = view;
        }

        /***************************************************方法部分********************************************/

        /// <summary>
        /// 初始化生成绘图对象图层，使用与名片中点缀图层初始化
        /// </summary>
        private void init()
        {
            // Releases any previous buffer first, since setBitmap can call this again on the same
            // sprite.
            disposeBuff();
            wBitmap = new WriteableBitmap(rBitmap.Width, rBitmap.Height, 96d, 96d, System.Windows.Media.PixelFormats.Bgra32, null);
            // The GDI+ bitmap wraps the WriteableBitmap's back buffer with the same stride, so
            // GDI+ drawing writes directly into the pixels WPF displays.
            bitmapBuff = new Bitmap(rBitmap.Width, rBitmap.Height, wBitmap.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, wBitmap.BackBuffer);

            Graphics g = Graphics.FromImage(bitmapBuff);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

            // Drawing happens between Lock and Unlock, and AddDirtyRect over the full size tells
            // WPF to re-read the changed pixels.
            wBitmap.Lock();
            g.Clear(System.Drawing.Color.Transparent);
            g.DrawImage(rBitmap, 0, 0, rBitmap.Width, rBitmap.Height);
            wBitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, rBitmap.Width, rBitmap.Height));
            wBitmap.Unlock();
            ib.ImageSource = wBitmap;
        }

        /// <summary>
        /// 镜子，用于照镜子
        /// </summary>
        private void doMirror()
        {
            // Repaints the buffer from rBitmap with no other drawing, so text or digits drawn
            // earlier are lost.
            Graphics g = Graphics.FromImage(bitmapBuff);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

            wBitmap.Lock();
            g.Clear(System.Drawing.Color.Transparent);
            if (mirror)
            {
                // The source is flipped in place, drawn, and then flipped back, so rBitmap ends
                // unchanged and the mirror lives only in the buffer.
                rBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }

            g.DrawImage(rBitmap, 0, 0, rBitmap.Width, rBitmap.Height);

            if (mirror)
            {
                rBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            wBitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, rBitmap.Width, rBitmap.Height));
            wBitmap.Unlock();
            ib.ImageSource = wBitmap;
        }

        /// <summary>
        /// 最简对象设置颜色方法
        /// </summary>
        /// <param name="color"></param>
        public void setColor(System.Windows.Media.Color color)
        {
            // Replaces the fill with a solid colour; the image brush is kept for later reuse but
            // no longer shown.
            rect.Fill = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(color);
        }

        /// <summary>
        /// 转换属性初始化
        /// </summary>
        private void initTransform()
        {
            // Builds new transform objects, which resets both centres to 0; callers that had an
            // anchor must reassign Yx and Yy, as setBitmap does.
            st = new ScaleTransform();
            rt = new RotateTransform();
            //centerX与centerY官方意思似乎是用于整个对象变换的中心点，默认左上顶点
            //centerX与centerY两个官方的解释是相对坐标点，比例坐标点
            //可以理解为控制这个对象的centerX/Widht等的*Widht的值确定坐标
            rt.CenterX = st.CenterX = 0;
            rt.CenterY = st.CenterY = 0;
            //以上就是涉及到坐标值给出中心标为0

            TransformGroup tg = new TransformGroup();
            // Children apply in order, so scaling happens in local space first and the rotation is
            // then applied around the same centre.
            tg.Children.Add(st);
            tg.Children.Add(rt);
            rect.RenderTransform = tg;
        }

        public void setKImage(System.Windows.Media.Color color, int width, int height)
        {
            // Only the fill and unscaled size change; the canvas position and transform centres
            // are not recomputed, so X, Y, Yx and Yy need reassigning if they depend on the size.
            rect.Fill = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(color);
            rect.Width = width;
            rect.Height = height;
        }


        /// <summary>
        /// 设置对象的图片
        /// </summary>
        /// <param name="bmp"></param>
        public void setBitmap(Bitmap bmp)
        {
            // The colour constructor leaves ib null, so one is created here before use.
            if (ib == null) ib = new System.Windows.Media.ImageBrush();

            ib.ViewboxUnits = BrushMappingMode.Absolute;
            if (bmp == null)
            {
                rBitmap = CUIUI.errorImage;
            }
            else
            {
                rBitmap = bmp;
            }
            // Builds the shared GDI+/WPF buffer for the new source before the brush and rectangle
            // are sized to it.
            init();
            ib.Viewbox = new Rect(0, 0, rBitmap.Width, rBitmap.Height);
            rect.Fill = ib;
            rect.Width = rBitmap.Width;
            rect.Height = rBitmap.Height;

            // New transforms start at identity, so the stored zoom, angle, anchor and position are
            // reapplied. Zoom and size come before X and Y because the anchor offset reads the
            // zoomed Width and Height.
            initTransform();
            ZoomX = zoomX;
            ZoomY = zoomY;
            Angle = angle;
            Yx = yx;
            Yy = yy;
            X = x;
            Y = y;
        }

        /// <summary>
        /// 彻底删除对象，清除对象数据
        /// </summary>
        public override void dispose()
        {
            // Order matters: the buffer is released before the source bitmap, then the rectangle
            // leaves the canvas.
            disposeBuff();
            disposeBitmap();
            disposeMin();
        }

        /// <summary>
        /// 只清除对象，不清除对象数据，主要是c图对象用的，因为c图对象可能会多次重现出来
        /// </summary>
        public void disposeMin()
        {
            // Removes the rectangle from the canvas but keeps the bitmaps and state, so the same
            // sprite's data stays intact while it is off the canvas.
            canvas.Children.Remove(rect);
        }

        public void disposeBitmap()
        {
            // The shared error and script images are skipped because other sprites may point at
            // the same instances; any other source is disposed.
            if (rBitmap != CUIUI.errorImage && rBitmap != CUIUI.scriptImage && rBitmap != null)
            {
                rBitmap.Dispose();
            }
            rBitmap = null;
        }

        public void disposeBuff()
        {
            // Only the GDI+ wrapper is disposed; the pixel memory belongs to the WriteableBitmap,
            // which is simply dropped.
            wBitmap = null;
            if (bitmapBuff != null)
            {
                bitmapBuff.Dispose();
            }
            bitmapBuff = null;
        }

        /// <summary>
        /// 清除ImageBrush中的图像数据
        /// </summary>
        public void clearBitmap()
        {
            // Leaves the brush without an image until init or a draw method assigns the buffer
            // again.
            ib.ImageSource = null;
        }

        /// <summary>
        /// 是否在动作控制中
        /// </summary>
        /// <returns></returns>
        public bool isAnim()
        {
            // True while any fade, slide, scale or tween rotation still has frames left;
            // continuous rotation from startRotate is not counted.
            return !(fadeFrames <= 0 && slideFrames <= 0 && scaleFrames <= 0) || rotateFrames > 0;
        }

        /// <summary>
        /// 系统循环中调用，一般不调用
        /// </summary>
        public void update()
        {
            // Each call advances every active effect by one frame. The continuous spin runs before
            // the rotation tween, so when both change Angle in the same frame the tween's value is
            // the one left.
            updateFade();
            updateScale();
            updateSlide();
            updateRotate();
            rotateUpdate();
        }

        /// <summary>
        /// 淡入淡出效果，用于保持绚丽的效果
        /// </summary>
        /// <param name="bOpacity"></param>
        /// <param name="eOpacity"></param>
        /// <param name="frames"></param>
        public void fade(double bOpacity, double eOpacity, int frames)
        {
            // Zero or negative frames jump straight to the end value with no animation.
            if (frames <= 0)
            {
                Opacity = eOpacity;
                return;
            }
            fadeFrames = frames;
            endOpactiy = eOpacity;
            // Worked case: fade(0, 1, 4) gives a step of 0.25; successive updates show 0.25, 0.5
            // and 0.75, and the fourth update snaps to exactly 1.
            diffO = (eOpacity - bOpacity) / (frames * 1.0f);
            tmpOpacity = bOpacity;
            Opacity = bOpacity;
        }

        /// <summary>
        /// 淡入淡出效果，用于保持绚丽的效果
        /// </summary>
        /// <param name="eOpacity"></param>
        /// <param name="frames"></param>
        public void fadeTo(double eOpacity, int frames)
        {
            // Starts from the current opacity, so calling this again mid-fade continues smoothly
            // from wherever the running fade has reached.
            fade(Opacity, eOpacity, frames);
        }

        private void updateFade()
        {
            if (fadeFrames <= 0)
                return;
            // On the last frame the end value is assigned directly instead of adding the step, so
            // accumulated rounding cannot leave the value off target.
            fadeFrames--;
            if (fadeFrames <= 0)
            {
                Opacity = endOpactiy;
                return;
            }
            tmpOpacity += diffO;
            Opacity = tmpOpacity;

        }

        /// <summary>
        /// 对象滑行效果，用于保持绚丽的效果
        /// </summary>
        /// <param name="bX"></param>
        /// <param name="bY"></param>
        /// <param name="eX"></param>
        /// <param name="eY"></param>
        /// <param name="frames"></param>
        public void slide(double bX, double bY, double eX, double eY, int frames)
        {
            if (frames <= 0)
            {
                X = eX;
                Y = eY;
                return;
            }
            slideFrames = frames;
            endX = eX;
            endY = eY;
            // The step is the same for every frame, so the anchor moves in a straight line at
            // constant speed; frames of 10 from x 0 to 100 moves 10 per update.
            diffX = (endX - bX) / (frames * 1.0f);
            diffY = (endY - bY) / (frames * 1.0f);
            tmpX = bX;
            tmpY = bY;
            X = bX;
            Y = bY;
        }

        /// <summary>
        /// 对象滑行效果，用于保持绚丽的效果
        /// </summary>
        /// <param name="eX"></param>
        /// <param name="eY"></param>
        /// <param name="frames"></param>
        public void slideTo(double eX, double eY, int frames)
        {
            // Uses the anchor fields x and y, not the top-left corner, as the start point.
            slide(x, y, eX, eY, frames);
        }

        private void updateSlide()
        {
            if (slideFrames <= 0)
                return;
            // Mirrors updateFade: count down, snap to the end values on the final frame, otherwise
            // add the step to the running position.
            slideFrames--;
            if (slideFrames <= 0)
            {
                X = endX;
                Y = endY;
                return;
            }
            tmpX += diffX;
            tmpY += diffY;
            X = tmpX;
            Y = tmpY;

        }

        /// <summary>
        /// 对象缩放效果，用于保持绚丽的效果
        /// </summary>
        /// <param name="bzx"></param>
        /// <param name="bzy"></param>
        /// <param name="ezx"></param>
        /// <param name="ezy"></param>
        /// <param name="frames"></param>
        public void scale(double bzx, double bzy, double ezx, double ezy, int frames)
        {
            if (frames <= 0)
            {
                ZoomX = ezx;
                ZoomY = ezy;
                return;
            }
            scaleFrames = frames;
            endZoomX = ezx;
            endZoomY = ezy;
            // Each axis gets its own step, so non-uniform scaling such as 1 to 2 in X and 1 to 0.5
            // in Y over 10 frames adds 0.1 and -0.05 per update.
            diffZoomX = (endZoomX - bzx) / (frames * 1.0f);
            diffZoomY = (endZoomY - bzy) / (frames * 1.0f);
            tmpZoomX = bzx;
            tmpZoomY = bzy;
            ZoomX = bzx;
            ZoomY = bzy;
        }

        /// <summary>
        /// 对象缩放效果，用于保持绚丽的效果
        /// </summary>
        /// <param name="ezx"></param>
        /// <param name="ezy"></param>
        /// <param name="frames"></param>
        public void scaleTo(double ezx, double ezy, int frames)
        {
            // Starts from the current zoom, so a running scale is picked up from its present
            // value.
            scale(ZoomX, ZoomY, ezx, ezy, frames);
        }

        private void updateScale()
        {
            if (scaleFrames <= 0)
                return;
            // Zoom changes do not reposition the anchor here, because X and Y are not reassigned.
            scaleFrames--;
            if (scaleFrames <= 0)
            {
                ZoomX = endZoomX;
                ZoomY = endZoomY;
                return;
            }
            tmpZoomX += diffZoomX;
            tmpZoomY += diffZoomY;
            ZoomX = tmpZoomX;
            ZoomY = tmpZoomY;
        }

        /// <summary>
        /// 持续旋转效果
        /// </summary>
        /// <param name="speed"></param>
        public void startRotate(int speed)
        {
            // The speed is added to Angle on every update; 0 means no spin, and a negative speed
            // turns the other way.
            tmpRotateSpeed = speed;
        }

        /// <summary>
        /// 取消持续旋转效果
        /// </summary>
        public void stopRotate()
        {
            tmpRotateSpeed = 0;
        }

        private void updateRotate()
        {
            if (tmpRotateSpeed == 0)
            {
                return;
            }
            // The angle wraps at 720: at 715 with speed 10 it becomes 5. With a negative speed the
            // remainder keeps its sign, so the angle stays between -720 and 0.
            Angle = ((Angle + tmpRotateSpeed)) % 720;
        }

        /// <summary>
        /// 旋转效果
        /// </summary>
        /// <param name="bAngle"></param>
        /// <param name="eAngle"></param>
        /// <param name="frames"></param>
        public void rotate(double bAngle, double eAngle, int frames)
        {
            if (frames <= 0)
            {
                Angle = eAngle;
                return;
            }
            // The per-frame step is the total change over the frame count, as in fade and slide.
            rotateFrames = frames;
            endAngel = eAngle;
            diffAngel = (eAngle - bAngle) / (frames * 1.0f);
            // When start and end are equal the step is 0, and the frame count is zeroed so no
            // tween runs; Angle is left at bAngle, which already equals the end.
            if (diffAngel == 0)
            {
                diffAngel = 1;
                rotateFrames = 0;
            }
            tempAngel = bAngle;
            Angle = bAngle;
        }

        /// <summary>
        /// 旋转效果
        /// </summary>
        /// <param name="eAngle"></param>
        /// <param name="frames"></param>
        public void rotateTo(double eAngle, int frames)
        {
            // Starts from the current angle, which continuous rotation may also be changing.
            rotate(Angle, eAngle, frames);
        }

        private void rotateUpdate()
        {
            if (rotateFrames <= 0)
                return;
            // Final frame snaps to endAngel; earlier frames add the step to the running angle.
            rotateFrames--;
            if (rotateFrames <= 0)
            {
                Angle = endAngel;
                return;
            }
            tempAngel += diffAngel;
            Angle = tempAngel;

        }

        /// <summary>
        /// 设置是否能接受鼠标事件
        /// </summary>
        /// <param name="enable"></param>
        public override void setEnable(bool enable)
        {
            // Goes through isEnable, so the rectangle's focusability follows its enabled state.
            this.isEnable = enable;
        }

        /// <summary>
        /// 鼠标事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rect_MouseDown1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only left-button presses on a sprite that is not fully transparent are reported.
            // Without a subscriber the event is marked unhandled so it keeps routing to elements
            // underneath; with one, the handler decides.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && opacity > 0)
            {
                if (onDown != null)
                {
                    onDown(this, e);
                }
                else
                {
                    e.Handled = false;
                }
            }
        }

        #region 汉字绘制部分

        /// <summary>
        /// 绘制多行文本，保持原始数据，简单绘制
        /// </summary>
        /// <param name="text"></param>
        public void drawMinText(Data.DUIMText text)
        {
            // Prefixes the text with its colour and size markup before measuring. The size is
            // measured without wrapping using the current lineHight, then HPoint and VPoint align
            // the block inside the rectangle before drawing.
            string drawStr = text.fontColor.TColor() + "f" + text.fontSize.ToString() + "f" + text.getDrawText();
            System.Windows.Size size = drawSize(drawStr, false, 0, lineHight);
            int x = HPoint(text.x, text.HAlign, size);
            int y = VPoint(text.y, text.VAlign, size);
            drawText(drawStr, x, y, text.textStyle, text.textStyleColor, false, 0);
        }

        /// <summary>
        /// 绘制多行文本，保持原始数据，简单绘制
        /// </summary>
        /// <param name="text"></param>
        public void drawUIText(Data.DUIText text)
        {
            // lineHeight arrives as a percentage, so 120 becomes 1.2. The text is drawn at the
            // origin and wraps at lineSize pixels when isAutoNewLine is set.
            lineHight = text.lineHeight * 1d / 100d;
            string drawStr = text.fontColor.TColor() + "f" + text.fontSize.ToString() + "f" + text.getDrawText();
            drawText(drawStr, 0, 0, text.textStyle, text.textStyleColor, text.isAutoNewLine, text.lineSize);
        }

        /// <summary>
        /// Line spacing multiplier applied to the font height for each new line; drawUIText
        /// overwrites it from its data before drawing.
        /// </summary>
        public double lineHight = 1.2;//行高

        /// <summary>
        /// 0 keeps tx as given, 1 centres and any other value right-aligns, each with tx as an
        /// offset. Rectangle width 300 with text width 100 and tx 5 gives 105 when centred and 205
        /// when right-aligned; the unscaled rectangle width is used.
        /// </summary>
        public int HPoint(int tx, int HAlign, System.Windows.Size size)
        {
            int x = 0;
            int tempx = 0;
            tempx = tx;
            if (HAlign == 0)
            {
                x = tempx;
            }
            else if (HAlign == 1)
            {
                x = (int)((rect.Width - size.Width) / 2 + tempx);
            }
            else
            {
                x = (int)(rect.Width - size.Width + tempx);
            }
            return x;
        }

        /// <summary>
        /// Vertical version of HPoint with the same codes: 0 top, 1 middle, any other value bottom,
        /// offset by ty.
        /// </summary>
        public int VPoint(int ty, int VAlign, System.Windows.Size size)
        {
            int y = 0;
            int tempy = 0;
            tempy = ty;
            if (VAlign == 0)
            {
                y = tempy;
            }
            else if (VAlign == 1)
            {
                y = (int)((rect.Height - size.Height) / 2 + tempy);
            }
            else
            {
                y = (int)(rect.Height - size.Height + tempy);
            }
            return y;
        }

        /// <summary>
        /// 计算绘图范围，用于和自动换行使用
        /// </summary>
        /// <param name="text"></param>
        /// <param name="isAutoL"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static System.Windows.Size drawSize(string text, bool isAutoL, int size, double lineHight)
        {
            // Walks the marked-up text one character at a time and returns the widest line and the
            // lowest bottom reached, with a minimum of 1 by 1.
            System.Windows.Size _size = new System.Windows.Size();
            text = RF.textAnalysis(text);

            int w = 0;
            int h = 0;
            int f = 16;
            int mw = 0;
            int mh = 0;

            // The height starts at one line of the default 16-pixel size, so even empty text
            // measures one line high.
            int cache = (int)getHeight("", f);
            mh += cache;

            // Pixel size converts to points as size × 72 / 96, rounded up: 16 gives 12 pt and 18
            // gives 13.5, rounded to 14.
            System.Drawing.Font ft = new System.Drawing.Font(RV.Font, (float)Math.Ceiling(((f * 1f / 96f) * 72)), System.Drawing.FontStyle.Regular);
            while (text.Length > 0)
            {
                string temp = text.Substring(0, 1);
                text = text.Substring(1);
                char c = temp.ToCharArray()[0];
                // A line break resets the running width and moves down by the line height at the
                // current size times lineHight.
                if (c == K_RETURN)
                {
                    w = 0;
                    cache = (int)(getHeight("", f) * lineHight);
                    h += cache;
                    mh += cache;
                    continue;
                }
                else if (c == K_COLOR)
                {
                    // Colour markup does not affect size; its parameter is only consumed from the
                    // text.
                    string[] tps = RF.textTotemp(text, iFData.KEND, iFData.KDAT, iFData.KCOOR);
                    string[] cs = tps[0].Split(',');
                    text = tps[1];
                    continue;
                }
                else if (c == K_SIZE)
                {
                    // Later characters are measured at this new pixel size until the next size
                    // marker.
                    string[] tps = RF.textTotemp(text, iFData.KEND, iFData.KDAT, iFData.KSIZ);
                    f = int.Parse(tps[0]);
                    ft = new System.Drawing.Font(RV.Font, (float)Math.Ceiling(((f * 1f / 96f) * 72)), System.Drawing.FontStyle.Regular);
                    text = tps[1];
                    continue;
                }
                else if (c == K_IMG)
                {
                    // The image file is opened only to read its width, then released.
                    string[] tps = RF.textTotemp(text, iFData.KEND, iFData.KDAT, iFData.KIMAG);
                    Bitmap img = new Bitmap(tps[0]);
                    w += img.Width;
                    img.Dispose();
                    text = tps[1];
                    continue;
                }
                else if (c == K_VALUE)
                {
                    // The referenced value's text is put in front of the remaining text, so it is
                    // measured by the same loop.
                    string[] tps = RF.textTotemp(text, iFData.KEND, iFData.KDAT, iFData.KOVER);
                    text = RF.FindValue(int.Parse(tps[0])).getStringValue() + tps[1];
                    continue;
                }
                int temp1 = h;
                // The width comes from getWidth at the current size; the lowest bottom is tracked
                // separately because different sizes on one line can differ in height.
                w += (int)getWidth(temp, f);
                if (mw < w)
                {
                    mw = w;
                }
                if (mh < (h + getHeight(temp, f)))
                {
                    mh = (int)(h + getHeight(temp, f));
                }
                if (isAutoL)
                {
                    // Once the running width reaches the wrap width, a line-break character is
                    // inserted before the rest of the text, so the next loop pass starts a new
                    // line.
                    if (w >= size)
                    {
                        text = RF.intToCharToASCII(K_RETURN) + text;
                    }
                }
            }
            // The 1-pixel minimum keeps callers from getting a zero-sized area.
            if (mw < 1) mw = 1;
            if (mh < 1) mh = 1;
            _size.Width = mw;
            _size.Height = mh;
            return _size;
        }

        /// <summary>
        /// 绘制统一文本,用于ui对象中的文本，和系统文本
        /// </summary>
        /// <param name="text"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void drawTextQ(string text, int x, int y, DColor color, int fontsize)
        {
            // Draws onto the existing buffer contents without clearing them and without marking
            // the WriteableBitmap dirty, so reImage or another redraw is needed before the text
            // appears.
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(this.bitmapBuff);

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            g.TextRenderingHint = TextRenderingHint.AntiAlias;

            // Same pixel-to-point conversion as drawSize; the colour comes from the DColor
            // argument with its own alpha.
            System.Drawing.Font ft = new System.Drawing.Font(RV.Font, (float)Math.Ceiling(((fontsize * 1f / 96f) * 72)), System.Drawing.FontStyle.Regular);
            System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 255, 255, 255));
            StringFormat format = StringFormat.GenericTypographic;
            g.DrawString(text, ft, new SolidBrush(System.Drawing.Color.FromArgb((byte)color.A, (byte)color.R, (byte)color.G, (byte)color.B)), x, y);

        }

        /// <summary>
        /// 清理图表图层，主要用于c图使用，也能用于其它对象使用
        /// </summary>
        public void clearImage()
        {
            // Clears only the GDI+ buffer; the visible image updates when reImage or a draw method
            // marks it dirty.
            Graphics g = Graphics.FromImage(this.bitmapBuff);
            g.Clear(System.Drawing.Color.Transparent);
        }

        /// <summary>
        /// 根据序号图绘制数字到图层上，主要用于c图中编号图绘制内容，也能用于其它对象使用
        /// </summary>
        /// <param name="numBmp"></param>
        /// <param name="num"></param>
        public void drawNumImage(Bitmap numBmp, int num)
        {
            // Starts from a clean copy of the source image, so earlier digits are not left behind.
            Graphics g = Graphics.FromImage(this.bitmapBuff);
            g.Clear(System.Drawing.Color.Transparent);
            g.DrawImage(rBitmap, 0, 0, rBitmap.Width, rBitmap.Height);

            string cnum = num.ToString();
            // numBmp is read as a strip of ten equal cells for digits 0 to 9. With width 200 each
            // cell is 20 pixels, and 42 copies cell 4 (x 80) to x 0 and cell 2 (x 40) to x 20. A
            // negative num puts '-' in the string, which int.Parse rejects with an exception.
            int dt = numBmp.Width / 10;
            for (int i = 0; i < cnum.Length; i++)
            {
                int inum = int.Parse(cnum.Substring(i, 1));
                g.DrawImage(numBmp, new System.Drawing.RectangleF(dt * i, 0, dt, numBmp.Height), new System.Drawing.RectangleF(dt * inum, 0, dt, numBmp.Height), GraphicsUnit.Pixel);
            }

            wBitmap.Lock();
            wBitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, rBitmap.Width, rBitmap.Height));
            wBitmap.Unlock();
            ib.ImageSource = wBitmap;
        }

        /// <summary>
        /// 根据对象底层图像刷新对象外层图像,用于ui对象中的文本
        /// </summary>
        public void reImage()
        {
            // Marks the whole buffer changed so GDI+ drawing done without a refresh, such as
            // drawTextQ or clearImage, becomes visible.
            wBitmap.Lock();
            wBitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, rBitmap.Width, rBitmap.Height));
            wBitmap.Unlock();
            ib.ImageSource = wBitmap;
        }

        /// <summary>
        /// 绘制文本,用于ui对象中的文本，主要分两类，一类是重新绘制，另外一类是空白绘制，目前不清楚是否有用
        /// </summary>
        /// <param name="text"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="type"></param>
        /// <param name="color"></param>
        public void drawText(string text, int x, int y, int type, DColor color, bool isAutoL, int size)
        {
            // With wrapping on, the text is split into groups by IFont.toGroups, so each group can
            // be moved to a new line as a whole before it is drawn.
            string[] tts = null;
            if (isAutoL)
            {
                tts = IFont.toGroups(text);
            }
            else
            {
                tts = new string[] { text };
            }
            // tempX and tempY are the pen position; x is kept as the left margin that line breaks
            // return to.
            int tempX = x;
            int tempY = y;

            Graphics g = Graphics.FromImage(this.bitmapBuff);
            // The buffer is cleared and the source image redrawn, so each call replaces earlier
            // text instead of adding to it.
            g.Clear(System.Drawing.Color.Transparent);

            g.DrawImage(rBitmap, 0, 0, rBitmap.Width, rBitmap.Height);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
            // The font starts at 16 pixels and the brush at opaque white on every call; size and
            // colour markers then stay in effect across later groups.
            int f = 16;
            System.Drawing.Font ft = new System.Drawing.Font(RV.Font, (float)Math.Ceiling(((f * 1f / 96f) * 72)), System.Drawing.FontStyle.Regular);
            System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 255, 255, 255));
            StringFormat format = StringFormat.GenericTypographic;
            // Trailing spaces are measured, so a space counts toward positioning instead of
            // collapsing to zero width.
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            for (int t = 0; t < tts.Length; t++)
            {
                text = RF.textAnalysis(tts[t]);
                if (isAutoL)
                {
                    // If the whole group would cross the wrap width from the current pen position,
                    // the pen moves to a new line before the group is drawn.
                    ISprite.JSize textSize = ISprite.getDrawTextSizeMin(text, f, lineHight);
                    if ((tempX + textSize.width - x) >= size)
                    {
                        tempX = x;
                        tempY += (int)(IFont.getHeight("", f) * lineHight);
                    }
                }
                // Same character loop and markup handling as drawSize, but the pen position moves
                // as characters are painted.
                while (text.Length > 0)
                {
                    string temp = text.Substring(0, 1);
                    text = text.Substring(1);
                    char c = temp.ToCharArray()[0];
                    // Line breaks return to the left margin x and move down by the line height
                    // times lineHight.
                    if (c == K_RETURN)
                    {
                        tempX = x;
                        tempY += (int)(IFont.getHeight(" ", f) * lineHight);
                        continue;
                    }
                    else if (c == K_COLOR)
                    {
                        string[] tps = RF.textTotemp(text, iFData.KEND, iFData.KDAT, iFData.KCOOR);
                        string[] cs = tps[0].Split(',');
                        // The colour parameter must hold at least three comma-separated integers;
                        // alpha is always 255 here.
                        sb = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, int.Parse(cs[0]), int.Parse(cs[1]), int.Parse(cs[2])));
                        text = tps[1];
                        continue;
                    }
                    else if (c == K_SIZE)
                    {
                        string[] tps = RF.textTotemp(text, iFData.KEND, iFData.KDAT, iFData.KSIZ);
                        f = int.Parse(tps[0]);
                        ft = new System.Drawing.Font(RV.Font, (float)Math.Ceiling(((f * 1f / 96f) * 72)), System.Drawing.FontStyle.Regular);
                        text = tps[1];
                        continue;
                    }
                    else if (c == K_IMG)
                    {
                        // The inline image is drawn at the pen position with its top at the line
                        // top, and the pen advances by its width.
                        string[] tps = RF.textTotemp(text, iFData.KEND, iFData.KDAT, iFData.KIMAG);
                        Bitmap img = new Bitmap(tps[0]);
                        g.DrawImage(img, tempX, tempY, img.Width, img.Height);
                        tempX += img.Width;
                        img.Dispose();
                        text = tps[1];
                        continue;
                    }
                    else if (c == K_VALUE)
                    {
                        // The referenced value's text is put back into the stream, so it is drawn
                        // with the current font and colour.
                        string[] tps = RF.textTotemp(text, iFData.KEND, iFData.KDAT, iFData.KOVER);
                        text = RF.FindValue(int.Parse(tps[0])).getStringValue() + tps[1];
                        continue;
                    }
                    int temp1 = tempY;
                    // Style 1 draws a shadow one pixel down and right in the style colour. Style 2
                    // draws the glyph at all eight neighbouring offsets to form an outline. Any
                    // other value draws only the main text.
                    if (type == 1)
                    {
                        System.Drawing.SolidBrush sb1 = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
                        g.DrawString(temp, ft, sb1, new System.Drawing.Point(tempX + 1, temp1 + 1), format);
                    }
                    else if (type == 2)
                    {
                        System.Drawing.SolidBrush sb1 = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));

                        #region 外发光
                        g.DrawString(temp, ft, sb1, new System.Drawing.Point(tempX + 1, temp1), format);
                        g.DrawString(temp, ft, sb1, new System.Drawing.Point(tempX + 1, temp1 + 1), format);
                        g.DrawString(temp, ft, sb1, new System.Drawing.Point(tempX, temp1 + 1), format);
                        g.DrawString(temp, ft, sb1, new System.Drawing.Point(tempX - 1, temp1 + 1), format);
                        g.DrawString(temp, ft, sb1, new System.Drawing.Point(tempX - 1, temp1), format);
                        g.DrawString(temp, ft, sb1, new System.Drawing.Point(tempX - 1, temp1 - 1), format);
                        g.DrawString(temp, ft, sb1, new System.Drawing.Point(tempX, temp1 - 1), format);
                        g.DrawString(temp, ft, sb1, new System.Drawing.Point(tempX + 1, temp1 - 1), format);
                        #endregion
                    }
                    // The main glyph is drawn last so it sits on top of any shadow or outline.
                    g.DrawString(temp, ft, sb, new System.Drawing.Point(tempX, temp1), format);
                    // Each character advances by its own measured width at the current size, so
                    // mixed sizes stay in step.
                    tempX += (int)IFont.getWidth(temp, f);
                    // Once the pen passes the wrap width, a line break is inserted before the
                    // remaining characters of the group.
                    if (isAutoL)
                    {
                        if ((tempX - x) >= size)
                        {
                            text = RF.intToCharToASCII(K_RETURN) + text;
                        }
                    }
                }
            }
            // One dirty-rect update after all drawing publishes the finished text in a single
            // refresh.
            wBitmap.Lock();
            wBitmap.AddDirtyRect(new System.Windows.Int32Rect(0, 0, rBitmap.Width, rBitmap.Height));
            wBitmap.Unlock();
            ib.ImageSource = wBitmap;
        }

        /// <summary>
        /// 绘制c图对象图像数据，主要用于展示显示对象
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="ui"></param>
        /// <param name="cui"></param>
        /// <returns></returns>
        public static Bitmap getCtrlsPic(GarneLix.SelfUI.Data.DUICtrlItem ctrl, GarneLix.SelfUI.Data.DUI ui, CUIUI cui)
        {
            // Looks up the control with a matching id; if none matches, nctrl stays null and a
            // placeholder message is drawn.
            GarneLix.SelfUI.Data.DUISelfCtrl nctrl = null;

            for (int i = 0; i < ui.ctrls.Count; i++)
            {
                if (ui.ctrls[i].id == ctrl.id)
                {
                    nctrl = ui.ctrls[i];
                    break;
                }
            }

            // The preview always has the item's pwidth by pheight size, with a translucent purple
            // background (alpha 100) under whatever is drawn.
            Bitmap sbmp = new Bitmap(ctrl.pwidth, ctrl.pheight);

            Graphics sg = Graphics.FromImage(sbmp);
            sg.TextRenderingHint = TextRenderingHint.AntiAlias;
            sg.FillRectangle(new SolidBrush(System.Drawing.Color.FromArgb(100, 128, 0, 128)), 0, 0, ctrl.pwidth, ctrl.pheight);
            System.Drawing.Font ft = new System.Drawing.Font(RV.Font, 12f);
            if (nctrl == null)
            {
                // The offsets of 100 and 20 roughly centre the not-found message in the preview.
                sg.DrawString("无法找到该对象", ft, System.Drawing.Brushes.White, (ctrl.pwidth - 100) / 2, (ctrl.pheight - 20) / 2 + 10);
            }
            else
            {
                // The CUIUI control is populated with the found item, measured at the preview size
                // and rendered into a 96 dpi bitmap.
                cui.initItem(nctrl);
                cui.canvas.Measure(new System.Windows.Size(ctrl.pwidth, ctrl.pheight));
                RenderTargetBitmap bmps = new RenderTargetBitmap(ctrl.pwidth, ctrl.pheight, 96, 96, PixelFormats.Pbgra32);
                bmps.Render(cui);
                PngBitmapEncoder pngImage = new PngBitmapEncoder();
                pngImage.Frames.Add(BitmapFrame.Create(bmps));
                // The WPF render goes through a PNG in memory because GDI+ cannot draw WPF bitmaps
                // directly; the decoded image is then painted over the background.
                MemoryStream ms = new MemoryStream();
                pngImage.Save(ms);
                ms.Position = 0;
                System.Drawing.Image img = System.Drawing.Image.FromStream(ms);
                sg.DrawImage(img, 0, 0, img.Width, img.Height);

                // The same render is also written as a PNG to a fixed relative path in the working
                // directory, replacing any earlier file there.
                FileStream stream = new FileStream("1988.png", FileMode.Create);
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmps));
                encoder.Save(stream);
                stream.Close();
            }
            return sbmp;
        }

        /// <summary>
        /// 分组对象展示
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="ui"></param>
        /// <returns></returns>
        public static Bitmap getCtrlsPic(GarneLix.SelfUI.Data.DUIGroup ctrl, GarneLix.SelfUI.Data.DUI ui)
        {
            // Groups get only the translucent background at their preview size; nothing from the
            // group is drawn on it.
            Bitmap sbmp = new Bitmap(ctrl.pwidth, ctrl.pheight);
            Graphics sg = Graphics.FromImage(sbmp);
            sg.TextRenderingHint = TextRenderingHint.AntiAlias;
            sg.FillRectangle(new SolidBrush(System.Drawing.Color.FromArgb(100, 128, 0, 128)), 0, 0, ctrl.pwidth, ctrl.pheight);
            System.Drawing.Font ft = new System.Drawing.Font(RV.Font, 12f);

            return sbmp;
        }

        /// <summary>
        /// 八方向图对象绘制，自动处理图像八方向按比例绘制
        /// </summary>
        /// <param name="autopic"></param>
        /// <returns></returns>
        public static Bitmap getAutoPic(DUIAutoPic autopic)
        {
            Bitmap sbmp = null;
            // Nine-slice stretch: corners are copied at their original size, edges stretch along
            // one axis, and the centre stretches both ways. The source is loaded from the work
            // path joined with autopic.pic.
            sbmp = RF.LoadBitmap(RV.WorkPath + "\\" + autopic.pic);
            Bitmap output = new Bitmap(autopic.width, autopic.height);
            Graphics g = Graphics.FromImage(output);
            // Mode 0 uses one border size, zsize, on every side; any other mode uses x1 left, x2
            // right, y1 top and y2 bottom.
            if (autopic.fuc == 0)
            {
                g.DrawImage(sbmp, new RectangleF(0, 0, autopic.zsize, autopic.zsize), new RectangleF(0, 0, autopic.zsize, autopic.zsize), GraphicsUnit.Pixel);
                // Example: a 60×60 source with zsize 20 and a 200×100 output stretches the
                // 20-pixel-wide top edge to 160 pixels, and the 20×20 centre to 160×60. The output
                // and source must each be at least twice zsize for the middle strips to have
                // positive size.
                g.DrawImage(sbmp, new RectangleF(autopic.zsize, 0, output.Width - autopic.zsize * 2, autopic.zsize), new RectangleF(autopic.zsize, 0, sbmp.Width - autopic.zsize * 2, autopic.zsize), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(output.Width - autopic.zsize, 0, autopic.zsize, autopic.zsize), new RectangleF(sbmp.Width - autopic.zsize, 0, autopic.zsize, autopic.zsize), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(0, autopic.zsize, autopic.zsize, output.Height - autopic.zsize * 2), new RectangleF(0, autopic.zsize, autopic.zsize, sbmp.Height - autopic.zsize * 2), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(output.Width - autopic.zsize, autopic.zsize, autopic.zsize, output.Height - autopic.zsize * 2), new RectangleF(sbmp.Width - autopic.zsize, autopic.zsize, autopic.zsize, sbmp.Height - autopic.zsize * 2), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(0, output.Height - autopic.zsize, autopic.zsize, autopic.zsize), new RectangleF(0, sbmp.Height - autopic.zsize, autopic.zsize, autopic.zsize), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(output.Width - autopic.zsize, output.Height - autopic.zsize, autopic.zsize, autopic.zsize), new RectangleF(sbmp.Width - autopic.zsize, sbmp.Height - autopic.zsize, autopic.zsize, autopic.zsize), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(autopic.zsize, output.Height - autopic.zsize, output.Width - autopic.zsize * 2, autopic.zsize), new RectangleF(autopic.zsize, sbmp.Height - autopic.zsize, sbmp.Width - autopic.zsize * 2, autopic.zsize), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(autopic.zsize, autopic.zsize, output.Width - autopic.zsize * 2, output.Height - autopic.zsize * 2), new RectangleF(autopic.zsize, autopic.zsize, sbmp.Width - autopic.zsize * 2, sbmp.Height - autopic.zsize * 2), GraphicsUnit.Pixel);
            }
            else
            {
                g.DrawImage(sbmp, new RectangleF(0, 0, autopic.x1, autopic.y1), new RectangleF(0, 0, autopic.x1, autopic.y1), GraphicsUnit.Pixel);
                // Same layout with separate margins; the output's middle width is the output width
                // minus x1 and x2, and the same rule applies to heights with y1 and y2.
                g.DrawImage(sbmp, new RectangleF(autopic.x1, 0, output.Width - (autopic.x1 + autopic.x2), autopic.y1), new RectangleF(autopic.x1, 0, sbmp.Width - (autopic.x1 + autopic.x2), autopic.y1), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(output.Width - autopic.x2, 0, autopic.x2, autopic.y1), new RectangleF(sbmp.Width - autopic.x2, 0, autopic.x2, autopic.y1), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(0, autopic.y1, autopic.x1, output.Height - (autopic.y1 + autopic.y2)), new RectangleF(0, autopic.y1, autopic.x1, sbmp.Height - (autopic.y1 + autopic.y2)), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(output.Width - autopic.x2, autopic.y1, autopic.x2, output.Height - (autopic.y1 + autopic.y2)), new RectangleF(sbmp.Width - autopic.x2, autopic.y1, autopic.x2, sbmp.Height - (autopic.y1 + autopic.y2)), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(0, output.Height - autopic.y2, autopic.x1, autopic.y2), new RectangleF(0, sbmp.Height - autopic.y2, autopic.x1, autopic.y2), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(output.Width - autopic.x2, output.Height - autopic.y2, autopic.x2, autopic.y2), new RectangleF(sbmp.Width - autopic.x2, sbmp.Height - autopic.y2, autopic.x2, autopic.y2), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(autopic.x1, output.Height - autopic.y2, output.Width - (autopic.x1 + autopic.x2), autopic.y2), new RectangleF(autopic.x1, sbmp.Height - autopic.y2, sbmp.Width - (autopic.x1 + autopic.x2), autopic.y2), GraphicsUnit.Pixel);
                g.DrawImage(sbmp, new RectangleF(autopic.x1, autopic.y1, output.Width - (autopic.x1 + autopic.x2), output.Height - (autopic.y1 + autopic.y2)), new RectangleF(autopic.x1, autopic.y1, sbmp.Width - (autopic.x1 + autopic.x2), sbmp.Height - (autopic.y1 + autopic.y2)), GraphicsUnit.Pixel);
            }
            // The loaded source is disposed once copied; the caller owns the returned bitmap.
            sbmp.Dispose();
            g.Dispose();
            return output;
        }

        /// <summary>
        /// Shared measuring surface for all sprites, created on the first getWidth or getHeight
        /// call; its 96 dpi resolution makes measurements come out in 96 dpi pixels.
        /// </summary>
        private static Bitmap fbmp;
        private static Graphics fg;
        private static StringFormat sf;

        /// <summary>
        /// 获取对象中的绘制范围
        /// </summary>
        /// <param name="str"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static float getWidth(string str, int size)
        {
            if (fbmp == null)
            {
                fbmp = new System.Drawing.Bitmap(10, 10);
                fbmp.SetResolution(96, 96);
                fg = System.Drawing.Graphics.FromImage(fbmp);
                fg.TextRenderingHint = TextRenderingHint.AntiAlias;
                sf = StringFormat.GenericTypographic;
                sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            }
            // Returns the typographic width of str at the given pixel size; a new Font is built
            // for each call.
            var size2 = fg.MeasureString(str, new System.Drawing.Font(RV.Font, (float)Math.Ceiling(((size * 1f / 96f) * 72)), System.Drawing.FontStyle.Regular), 0, sf);
            return size2.Width;
        }

        /// <summary>
        /// 获得文本所占有绘图高度
        /// </summary>
        /// <param name="str"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static float getHeight(string str, int size)
        {
            if (fbmp == null)
            {
                fbmp = new System.Drawing.Bitmap(10, 10);
                fbmp.SetResolution(96, 96);
                fg = System.Drawing.Graphics.FromImage(fbmp);
                fg.TextRenderingHint = TextRenderingHint.AntiAlias;
                sf = StringFormat.GenericTypographic;
                sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            }
            // The string argument is ignored and a single space is measured, so the result depends
            // only on the pixel size; drawSize relies on this when it passes an empty string to
            // get the line height.
            var size2 = fg.MeasureString(" ", new System.Drawing.Font(RV.Font, (float)Math.Ceiling(((size * 1f / 96f) * 72)), System.Drawing.FontStyle.Regular), 0, sf);
            return size2.Height;
        }
        #endregion
    }

}
