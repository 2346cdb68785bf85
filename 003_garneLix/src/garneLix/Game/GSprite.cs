/*
 * Wraps a WPF Rectangle on a Canvas as a sprite whose X and Y are its center, painting it with an
 * image region, a whole image or a solid color, and scaling and rotating it around the rectangle's
 * midpoint. Frame-based tweens for opacity, position, scale and angle are started by fade, slide,
 * scale and rotate, or by their To variants, which start from the current value. Each tween
 * advances one step per update call, so the caller must invoke update once per frame. Each tween
 * keeps its own frame counter, target, per-frame step and running value. A mouse press on the
 * rectangle sets isMove until closeMove clears it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace GarneLix.Game
{
    public class GSprite
    {
        private Rectangle rect;
        private ImageBrush ib;
        private ScaleTransform st;
        private RotateTransform rt;

        private Rect view;

        /// <summary>
        /// Center position of the sprite in canvas coordinates, kept even when the rectangle is not
        /// placed.
        /// </summary>
        private double x, y;
        //图片缩放
        private double zoomX = 1, zoomY = 1;
        //图片透明度
        private double opacity = 1;

        private double angle;

        public Object Tag;

        public bool isCanMove = false;

        /// <summary>
        /// Setting Width or Height does not move the transform centers or re-place the rectangle;
        /// setView does both.
        /// </summary>
        public int Width { get { return (int)rect.Width; } set { rect.Width = value; } }
        public int Height { get { return (int)rect.Height; } set { rect.Height = value; } }

        /// <summary>
        /// Converts the center to the rectangle's top-left, e.g. X = 100 with width 40 puts the
        /// left edge at 80. Values outside ±99999999 (and NaN, whose comparisons are false) are
        /// stored but not applied to the canvas.
        /// </summary>
        public double X { get { return x; } set { x = value; if (x < 99999999 && x > -99999999)Canvas.SetLeft(rect, x - rect.Width / 2); } }
        public double Y { get { return y; } set { y = value; if (y < 99999999 && y > -99999999)Canvas.SetTop(rect, y - rect.Height / 2); } }

        //水平缩放 100%
        public double ZoomX { get { return zoomX; } set { zoomX = value; st.ScaleX = ZoomX; } }
        //垂直缩放 100%
        public double ZoomY { get { return zoomY; } set { zoomY = value; st.ScaleY = ZoomY; } }

        public double Opacity { get { return opacity; } set { opacity = value; rect.Opacity = opacity; } }

        public double Angle { get { return angle; } set { angle = value; rt.Angle = angle; } }

        /// <summary>
        /// Hiding uses Collapsed, so the rectangle takes no layout space while invisible.
        /// </summary>
        public bool Visible { get { return rect.Visibility == Visibility.Visible; } set { rect.Visibility = value ? Visibility.Visible : Visibility.Collapsed; } }

        private Canvas canvas;

        #region 各种Move变量

        //--------- 渐显渐现
        private int fadeFrames = 0;
        //渐显渐现到的目标值
        private double endOpactiy = 0;
        //每帧差值
        private double diffO = 0;
        //暂存值
        private double tmpOpacity = 0;

        //--------- 缩放
        private int scaleFrames = 0;
        //目标
        private double endZoomX = 0;
        //目标
        private double endZoomY = 0;
        //每帧差值
        private double diffZoomX = 0;
        //每帧差值
        private double diffZoomY = 0;
        //暂存值
        private double tmpZoomX = 0;
        //暂存值
        private double tmpZoomY = 0;

        //------------ 移动
        private int slideFrames = 0;
        //目标
        private double endX = 0;
        //目标
        private double endY = 0;
        //每帧差值
        private double diffX = 0;
        //每帧差值
        private double diffY = 0;
        //暂存
        private double tmpX = 0;
        //暂存
        private double tmpY = 0;

        //---------- 旋转
        //旋转速度
        private int tmpRotateSpeed = 0;

        //历时
        private double tempAngel = 0;
        //到达
        private double endAngel = 0;
        //每天差值
        private double diffAngel = 0;

        /// <summary>
        /// Stored as a double, although rotate assigns it an int frame count.
        /// </summary>
        private double rotateFrames = 0;
        #endregion

        /// <summary>
        /// Set by a mouse press on the rectangle and only cleared by closeMove.
        /// </summary>
        public bool isMove = false;

        /// <summary>
        /// An all-zero view (the default) means the whole image, sized from bmp.Width and
        /// bmp.Height. The brush is absolute, so view is in image units, and the rectangle takes
        /// the view's size.
        /// </summary>
        public GSprite(Canvas canvas, BitmapImage bmp, Rect view = default(Rect))
        {
            this.canvas = canvas;
            this.view = view;

            rect = new Rectangle();

            ib = new ImageBrush();
            ib.ViewboxUnits = BrushMappingMode.Absolute;
            ib.ImageSource = bmp;

            // Only width and height are tested, so a view with a non-zero origin but zero size
            // still falls back to the full image.
            if (view.Width == 0 && view.Height == 0)
            {
                view.X = 0;
                view.Y = 0;
                view.Width = bmp.Width;
                view.Height = bmp.Height;
            }
            ib.Viewbox = view;

            rect.Fill = ib;
            rect.Width = view.Width;
            rect.Height = view.Height;

            // Must run after the size is set, because the transform centers are taken from
            // rect.Width and rect.Height.
            initTransform();

            canvas.Children.Add(rect);
        }

        /// <summary>
        /// Creates an empty brush that is not assigned as the fill; a later setBitmap gives the
        /// sprite its image and size.
        /// </summary>
        public GSprite(Canvas canvas)
        {
            this.canvas = canvas;

            rect = new Rectangle();

            ib = new ImageBrush();

            initTransform();

            canvas.Children.Add(rect);
        }

        public GSprite(Canvas canvas,Color color,int width,int height)
        {
            this.canvas = canvas;

            rect = new Rectangle();
            rect.Fill = new SolidColorBrush(color);
            rect.Width = width;
            rect.Height = height;

            initTransform();

            canvas.Children.Add(rect);
        }

        public void setColor(Color color)
        {
            rect.Fill = new SolidColorBrush(color);
        }


        /// <summary>
        /// Scale is applied before rotation, both centered on the rectangle's current midpoint, and
        /// the group replaces any earlier RenderTransform. It also attaches the mouse handler that
        /// sets isMove.
        /// </summary>
        private void initTransform()
        {
            //设置变换
            st = new ScaleTransform();
            rt = new RotateTransform();

            //设置变换中心
            rt.CenterX = st.CenterX = rect.Width / 2;
            rt.CenterY = st.CenterY = rect.Height / 2;

            //将变换加进一个变换组
            TransformGroup tg = new TransformGroup();
            tg.Children.Add(st);
            tg.Children.Add(rt);

            //将变换赋予Rectangle
            rect.RenderTransform = tg;

            rect.MouseDown += new MouseButtonEventHandler(Rect_MouseDown);
        }

        private void Rect_MouseDown(object sender, MouseButtonEventArgs e)
        {
            isMove = true;
        }
        public void closeMove()
        {
            isMove = false;
        }

        /// <summary>
        /// Here an all-zero view falls back to the image's pixel size, PixelWidth and PixelHeight.
        /// The transforms are rebuilt for the new size, and X and Y are reassigned so the center
        /// stays put.
        /// </summary>
        public void setBitmap(BitmapImage bmp, Rect view = default(Rect))
        {
            ib.ViewboxUnits = BrushMappingMode.Absolute;
            ib.ImageSource = bmp;

            this.view = view;

            if (view.Width == 0 && view.Height == 0)
            {
                view.X = 0;
                view.Y = 0;
                view.Width = bmp.PixelWidth;
                view.Height = bmp.PixelHeight;
            }
            ib.Viewbox = view;

            rect.Fill = ib;
            rect.Width = view.Width;
            rect.Height = view.Height;

            initTransform();

            X = x;
            Y = y;
        }

        /// <summary>
        /// Shows another region of the current image. It resizes the rectangle, recenters the
        /// existing transforms and re-places the rectangle so its center is unchanged.
        /// </summary>
        public void setView(Rect view)
        {
            this.view = view;
            ib.Viewbox = view;
            rect.Width = view.Width;
            rect.Height = view.Height;

            rt.CenterX = st.CenterX = rect.Width / 2;
            rt.CenterY = st.CenterY = rect.Height / 2;

            X = x;
            Y = y;
        }

        /// <summary>
        /// Only removes the rectangle from the canvas; the sprite object and its state remain.
        /// </summary>
        public void dispose()
        {
            canvas.Children.Remove(rect);
        }

        public void clearBitmap()
        {
            ib.ImageSource = null;
        }


        #region An

        /// <summary>
        /// 是否有动作正在执行
        /// </summary>
        public bool isAnim()
        {
            // Continuous spin from startRotate is not counted here.
            return fadeFrames > 0 || slideFrames > 0 || scaleFrames > 0 || rotateFrames > 0;
        }

        /// <summary>
        /// Order matters for rotation: the continuous spin changes Angle first, then an active
        /// rotate tween overwrites it. While a tween runs, the spin has no visible effect.
        /// </summary>
        public void update()
        {
            updateFade();
            updateScale();
            updateSlide();
            updateRotate();

            rotateUpdate();
        }

        //----------------------------------
        /// <summary>
        /// 渐显 渐隐
        /// </summary>
        /// <param name="bOpacity">起始透明度</param>
        /// <param name="eOpacity">截止透明度</param>
        /// <param name="frames">持续帧数</param>
        public void fade(double bOpacity, double eOpacity, int frames)
        {
            // Zero or negative frames jumps straight to the end value without starting a tween.
            if (frames <= 0)
            {
                //已经超出时间则终止动作直接设置到结尾状态(eOpacity)
                Opacity = eOpacity;
                return;
            }

            fadeFrames = frames;

            endOpactiy = eOpacity;

            //计算每帧间隔
            diffO = (eOpacity - bOpacity) / (frames * 1.0f);

            tmpOpacity = bOpacity;
            
            Opacity = bOpacity;
        }

        /// <summary>
        /// 渐隐 渐隐
        /// </summary>
        /// <param name="eOpacity">截止透明度</param>
        /// <param name="frames">帧数</param>
        public void fadeTo(double eOpacity, int frames)
        {
            fade(Opacity, eOpacity, frames);
        }

        private void updateFade()
        {
            if (fadeFrames <= 0)
                return;

            fadeFrames--;

            // The last frame assigns the stored target instead of adding a final step, so rounding
            // error in the step never leaves the value short of the target.
            if (fadeFrames <= 0)
            {
                Opacity = endOpactiy;
                return;
            }

            tmpOpacity += diffO;
            Opacity = tmpOpacity;
        }

        //----------------------------------
        /// <summary>
        /// 滑动(相对于父元素,貌似是画布点(0,0))
        /// </summary>
        /// <param name="bX">起始X</param>
        /// <param name="bY">起始Y</param>
        /// <param name="eX">结束X</param>
        /// <param name="eY">结束Y</param>
        /// <param name="frames">帧数</param>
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

            // Per-frame step; for example, moving from 0 to 30 over 3 frames gives 10, shown as
            // 10, 20, then exactly 30.
            diffX = (endX - bX) / (frames * 1.0f);
            diffY = (endY - bY) / (frames * 1.0f);

            tmpX = bX;
            tmpY = bY;

            X = bX;
            Y = bY;
            
        }

        /// <summary>
        /// 滑动(相对于父元素,貌似是画布点(0,0))
        /// </summary>
        /// <param name="eX">结束X</param>
        /// <param name="eY">结束Y</param>
        /// <param name="frames">帧数</param>
        public void slideTo(double eX, double eY, int frames)
        {
            // Starts from the current center held in x and y.
            slide(x, y, eX, eY, frames);
        }

        private void updateSlide()
        {
            if (slideFrames <= 0)
                return;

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

        //---------------------------
        /// <summary>
        /// 缩放
        /// </summary>
        /// <param name="bzx">起始水平百分比</param>
        /// <param name="bzy">起始垂直百分比</param>
        /// <param name="ezx">结束水平百分比</param>
        /// <param name="ezy">结束垂直百分比</param>
        /// <param name="frames">帧数</param>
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

            // Same scheme as fade: a linear step per frame, and the final frame sets the exact
            // target.
            diffZoomX = (endZoomX - bzx) / (frames * 1.0f);
            diffZoomY = (endZoomY - bzy) / (frames * 1.0f);

            tmpZoomX = bzx;
            tmpZoomY = bzy;

            ZoomX = bzx;
            ZoomY = bzy;
            
        }

        public void scaleTo(double ezx, double ezy, int frames)
        {
            scale(ZoomX, ZoomY, ezx, ezy, frames);
        }

        private void updateScale()
        {
            if (scaleFrames <= 0)
                return;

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

        //-----------------------------

        /// <summary>
        /// 持续旋转
        /// </summary>
        /// <param name="speed">速度</param>
        public void startRotate(int speed)
        {
            // Degrees added to Angle on every update until stopRotate sets the speed back to 0; a
            // negative speed spins the other way.
            tmpRotateSpeed = speed;
        }

        /// <summary>
        /// 停止持续旋转
        /// </summary>
        public void stopRotate()
        {
            tmpRotateSpeed = 0;
        }

        private void updateRotate()
        {
            if (tmpRotateSpeed == 0)
                return;

            // The C# remainder keeps the sign of the dividend, so Angle stays between -720 and
            // 720; e.g. 715 + 10 gives 725 % 720 = 5.
            Angle = (Angle + tmpRotateSpeed) % 720;

        }

        //-----------------------------
        public void rotate(double bAngle, double eAngle,int frames)
        {
           

            if (frames <= 0)
            {
                Angle = eAngle;
                return;
            }

            rotateFrames = frames;
            endAngel = eAngle;
            diffAngel = ((eAngle - bAngle) / (frames * 1.0f));

            // When the start and end angles are equal, the tween is cancelled and Angle is simply
            // set to bAngle.
            if (diffAngel == 0)
            {
                diffAngel = 1;
                rotateFrames = 0;
            }

            tempAngel = bAngle;
            Angle = bAngle;
        }

        public void rotateTo(double eAngle, int frames)
        {
            // Starts from the current Angle, which may include turns added by a continuous spin.
            rotate(Angle, eAngle, frames);

        }

        private void rotateUpdate()
        {
            if (rotateFrames <= 0)
                return;
            rotateFrames--;

            if (rotateFrames <= 0)
            {
                Angle = endAngel;
                return;
            }

            tempAngel += diffAngel;
            Angle = tempAngel;
        }
        #endregion


    }
}
