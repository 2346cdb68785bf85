/*
 * Shows one image in the imageRect rectangle through an ImageBrush, either as a plain or tiled
 * background or as a sprite cut from a sheet by a list of DAnimRect frames. init stores the frame
 * layout (type) and frames, and computes the first viewbox with getRect. When more than one frame
 * is given and NoAnim is false, it starts a DispatcherTimer whose ticks run updateGo to step
 * through the frames. The unzoomed size is kept in nowW/nowH, and initBackground, changeBackground
 * and setSize multiply it by the stored zoom. none and Close stop the timer; isNone is cleared by
 * the init methods and set again by none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFPicBox.xaml 的交互逻辑
    /// </summary>
    public partial class iFPicBox : UserControl
    {
        /// <summary>
        /// Selects how getRect maps a frame to the sheet: 0 uses the frame's own rectangle, and 1
        /// and 2 use a blockSize square at an offset from it.
        /// </summary>
        private int type;

        /// <summary>
        /// Frames of the current sprite; updateGo and getRect index it with animIndex, so it must
        /// hold more than animIndex entries while the timer runs.
        /// </summary>
        public List<Data.DAnimRect> anims;
        private DispatcherTimer m_timer;
        /// <summary>
        /// Index of the frame that updateGo shows on its next call; it wraps to 0 after the last
        /// frame.
        /// </summary>
        private int animIndex;
        private Rect viewbox;
        /// <summary>
        /// Unzoomed display size; imageRect is sized to these values times zoom.
        /// </summary>
        private double nowW, nowH;
        private double zoom;
        public bool isNone;
        private bool mirror;
        private int dir;
        public bool NoAnim;
        public bool InMap;
        /// <summary>
        /// Opacity on a 0–255 scale, kept in step with imageRect through the opacity property.
        /// </summary>
        private int opac;
        private int wait;
        private bool isChar;
        /// <summary>
        /// Character placement: the y of the frame bottom and the x of the horizontal centre inside
        /// the control, recomputed from ActualHeight and ActualWidth.
        /// </summary>
        private double bottom;
        private double center;

        public bool Mirror
        {
            get
            {
                return mirror;
            }

            set
            {
                mirror = value;

                // Flips imageRect about its own vertical centre line; CenterX uses imageRect.Width
                // at the moment of setting, and the new transform replaces any earlier
                // RenderTransform.
                ScaleTransform scaleTransform = new ScaleTransform();

                scaleTransform.CenterX = imageRect.Width / 2;
                scaleTransform.ScaleX = mirror ? -1 : 1;

                imageRect.RenderTransform = scaleTransform;
            }
        }

        public int Dir
        {
            get
            {
                return dir;
            }

            set
            {
                dir = value;
            }
        }

        public int opacity
        {
            get
            {
                return opac;
            }

            set
            {
                opac = value;

                // Maps 0–255 to WPF's 0–1 opacity, e.g. 255 gives 1.0 and 51 gives 0.2.
                imageRect.Opacity = value / 255.0;
            }
        }

        public iFPicBox()
        {
            mirror = false;
            dir = 0;
            NoAnim = false;
            InMap = false;
            opac = 255;
            isChar = false;
            InitializeComponent();
            zoom = 1.0;
            isNone = true;
        }

        public void Close()
        {
            if (m_timer != null)
            {
                m_timer.Stop();
                m_timer = null;
            }
            // Stops the animation and forces a garbage collection, but unlike none it leaves the
            // brush and isNone unchanged.
            GC.Collect();
        }

        public void none()
        {
            isNone = true;
            if (imageRect.Fill != null)
            {
                imageRect.Fill = null;
            }
            if(m_timer!=null)
            {
                m_timer.Stop();
                m_timer = null;
            }
        }

        /// <summary>
        /// background selects the layout: 10 stretches the whole image uniformly into the control's
        /// size, or into w×h when they are given; 1 fills at the image's pixel size; any other
        /// value tiles the image at pixel size across the control.
        /// </summary>
        public void initBackground(BitmapImage image, int background = 10, int w = -1, int h = -1)
        {
            if (imageRect.Fill != null)
            {
                imageRect.Fill = null;
            }
            // The old brush is cleared first, so a null image leaves the control empty while
            // isNone keeps its previous value.
            if (image == null) return;

            ImageBrush brush = new ImageBrush();
            brush.ImageSource = image;

            if(background == 10)
            {
                brush.TileMode = TileMode.None;
                brush.Stretch = Stretch.Uniform;

                if (w == -1 && h == -1)
                {
                    imageRect.Width = ActualWidth;
                    imageRect.Height = ActualHeight;
                }
                else
                {
                    imageRect.Width = w;
                    imageRect.Height = h;
                }
            }
            else if (background == 1)
            {
                brush.TileMode = TileMode.None;
                brush.Stretch = Stretch.UniformToFill;

                imageRect.Width = image.PixelWidth;
                imageRect.Height = image.PixelHeight;
            }
            else
            {
                brush.TileMode = TileMode.Tile;
                brush.ViewportUnits = BrushMappingMode.Absolute;
                // An absolute viewport of one image size keeps each tile at its natural pixel
                // size, e.g. a 64×32 image repeats every 64 px across and every 32 px down.
                brush.Viewport = new Rect(0, 0, image.PixelWidth, image.PixelHeight);

                imageRect.Width = ActualWidth;
                imageRect.Height = ActualHeight;
            }

            // nowW/nowH keep the unzoomed size so setSize can rescale later.
            nowW = imageRect.Width;
            nowH = imageRect.Height;

            imageRect.Width = nowW * zoom;
            imageRect.Height = nowH * zoom;

            imageRect.Fill = brush;

            isNone = false;
        }

        /// <summary>
        /// Reworks the brush already shown: 1 switches to UniformToFill over the whole rectangle
        /// and any other value tiles at pixel size. Both size imageRect to the control before zoom,
        /// and tiling expects an ImageBrush with a BitmapImage source.
        /// </summary>
        public void changeBackground(int background)
        {
            if (imageRect.Fill == null) return;
            ImageBrush brush = imageRect.Fill as ImageBrush;

            if (background == 1)
            {
                brush.TileMode = TileMode.None;
                brush.Stretch = Stretch.UniformToFill;

                // Resetting to the relative unit viewport undoes the absolute tile viewport that
                // tiling mode leaves behind.
                brush.ViewportUnits = BrushMappingMode.RelativeToBoundingBox;
                brush.Viewport = new Rect(0, 0, 1, 1);

                imageRect.Width = ActualWidth;
                imageRect.Height = ActualHeight;
            }
            else
            {
                brush.TileMode = TileMode.Tile;
                brush.ViewportUnits = BrushMappingMode.Absolute;
                BitmapImage image = brush.ImageSource as BitmapImage;

                brush.Viewport = new Rect(0, 0, image.PixelWidth, image.PixelHeight);

                imageRect.Width = ActualWidth;
                imageRect.Height = ActualHeight;
            }
            nowW = imageRect.Width;
            nowH = imageRect.Height;

            imageRect.Width = nowW * zoom;
            imageRect.Height = nowH * zoom;

            imageRect.Fill = brush;

            isNone = false;
        }

        public void runAnim()
        {

        }

        private delegate void update();

        private void M_timer_Tick(object sender, EventArgs e)
        {
            updateGo();
        }

        /// <summary>
        /// Shows frame animIndex and then advances the index. It runs on each timer tick and is
        /// also public, so anims must be non-null when it is called.
        /// </summary>
        public void updateGo()
        {
            if (anims.Count <= 0 || imageRect.Fill == null) return;

            Data.DAnimRect rect = anims[animIndex];
            // The current frame's time sets the delay before the next tick as time×17 ms, e.g.
            // time 4 waits 68 ms.
            m_timer.Interval = TimeSpan.FromMilliseconds(rect.time * 17);

            ImageBrush brush = imageRect.Fill as ImageBrush;

            BitmapImage bmp = brush.ImageSource as BitmapImage;

            // getRect reads anims[animIndex], so this viewbox belongs to the frame being shown
            // now.
            viewbox = getRect(bmp);
            nowW = viewbox.Width * bmp.PixelWidth;
            nowH = viewbox.Height * bmp.PixelHeight;

            imageRect.Width = rect.width;
            imageRect.Height = rect.height;

            if (imageRect.Fill != null)
            {
                brush.Viewbox = viewbox;

                if (isChar)
                {
                    // Places the bottom line so the first frame sits vertically centred: with
                    // ActualHeight 100 and a 48-high first frame, bottom is 74. A frame taller
                    // than the control would push it past the edge, so it is clamped to 10 above
                    // the bottom.
                    bottom = (ActualHeight + anims[0].height) / 2;
                    if (bottom > ActualHeight)
                    {
                        bottom = ActualHeight - 10;
                    }
                    center = ActualWidth / 2;

                    // Each frame is centred horizontally and stands on that bottom line, shifted
                    // by dx/dy; e.g. width 200, a 40×48 frame, dx 2 and dy 0 give x 82 and y 26.
                    double x = center - rect.width / 2 + rect.dx;
                    double y = bottom - rect.height + rect.dy;

                    imageRect.Margin = new Thickness(x, y, 0, 0);
                }
                else
                {
                    // Non-character frames are offset by dx/dy scaled with zoom, and setSize then
                    // sizes imageRect from nowW/nowH instead of the frame width set above.
                    imageRect.Margin = new Thickness(rect.dx * zoom, rect.dy * zoom, 0, 0);
                    setSize(zoom);
                }

                
            }

            animIndex++;
            if (animIndex >= anims.Count)
            {
                animIndex = 0;
            }
        }
        
        /// <summary>
        /// Loads a sprite sheet: the frame count decides between an animated, single-frame or
        /// whole-image brush, and the control is then sized and placed for the mode set by NoAnim,
        /// InMap and isChar. type and anims are stored before the null-image check because getRect
        /// and updateGo rely on them.
        /// </summary>
        public void init(int type, BitmapImage image, List<Data.DAnimRect> anims, bool isChar = false)
        {
            this.isChar = isChar;
            this.type = type;
            this.anims = anims;
            if (imageRect.Fill != null)
            {
                imageRect.Fill = null;
            }
            if (image == null) return;

            ImageBrush brush = new ImageBrush();

            int w = 0, h = 0;

            // With several frames, frame 0 is shown now and the timer animates the rest; an
            // existing timer is kept and reused, so its Tick handler is not attached twice.
            if (anims != null && anims.Count > 1)
            {
                animIndex = 0;

                viewbox = getRect(image);

                brush.ViewboxUnits = BrushMappingMode.RelativeToBoundingBox;

                // The display size is the viewbox's share of the sheet in pixels, e.g. a width of
                // 0.25 on a 128 px sheet gives 32.
                w = (int)(viewbox.Width * image.PixelWidth);
                h = (int)(viewbox.Height * image.PixelHeight);

                //更改:截屏不启动动画(图块排版器截图除外)
                if (m_timer == null && NoAnim == false)
                {
                    m_timer = new DispatcherTimer();
                    m_timer.Interval = TimeSpan.FromMilliseconds(17);
                    m_timer.Tick += M_timer_Tick;
                    m_timer.Start();
                }

            }
            else if (anims != null && anims.Count == 1)
            {
                // A single frame is a static cut, so any running timer is stopped.
                animIndex = 0;

                viewbox = getRect(image);

                w = (int)(viewbox.Width * image.PixelWidth);
                h = (int)(viewbox.Height * image.PixelHeight);

                brush.ViewboxUnits = BrushMappingMode.RelativeToBoundingBox;

                if (m_timer != null)
                {
                    m_timer.Stop();
                    m_timer = null;
                }
            }
            else if (anims == null)
            {
                // Without a frame list, the unit viewbox shows the whole image.
                animIndex = 0;

                brush.ViewboxUnits = BrushMappingMode.RelativeToBoundingBox;

                viewbox = new Rect(0, 0, 1, 1);

                w = (int)(viewbox.Width * image.PixelWidth);
                h = (int)(viewbox.Height * image.PixelHeight);

                if (m_timer != null)
                {
                    m_timer.Stop();
                    m_timer = null;
                }
            }

            // With an empty anims list none of the branches above runs, so w and h stay 0 and the
            // brush reuses the previous viewbox.
            brush.ImageSource = image;
            brush.Viewbox = viewbox;
            imageRect.Fill = brush;

            nowW = w;
            nowH = h;

            // The default is centred with no margin; the NoAnim and character branches below
            // override this.
            setSize(zoom);
            imageRect.VerticalAlignment = VerticalAlignment.Center;
            imageRect.HorizontalAlignment = HorizontalAlignment.Center;
            imageRect.Margin = new Thickness(0);

            if (NoAnim)
            {
                imageRect.VerticalAlignment = VerticalAlignment.Top;

                if (InMap)
                {
                    grid.Style = null;
                    grid.Background = new SolidColorBrush(Color.FromArgb(120, 255, 255, 255));
                    select.Visibility = Visibility.Visible;

                    // The selection marker is 8 px smaller than one block of Root.RV.NowProject.
                    select.Width = Root.RV.NowProject.blockSize - 8;
                    select.Height = Root.RV.NowProject.blockSize - 8;

                    // The control itself takes the pixel size of one frame.
                    Width = w;
                    Height = h;
                }
                else
                {
                    imageRect.Margin = new Thickness(0, 5, 0, 0);
                }
                
            }else if(isChar && anims != null && anims.Count > 1)
            {
                // Clipping hides parts of later frames that extend past the control.
                grid.ClipToBounds = true;
                imageRect.VerticalAlignment = VerticalAlignment.Top;
                imageRect.HorizontalAlignment = HorizontalAlignment.Left;

                // Same first-frame placement as in updateGo, using frame 0's size without dx/dy.
                bottom = (ActualHeight + h) / 2;
                if (bottom > ActualHeight)
                {
                    bottom = ActualHeight - 10;
                }
                center = ActualWidth / 2;

                double x = center - (w / 2);
                double y = bottom - h;

                imageRect.Margin = new Thickness(x, y, 0, 0);
            }

            isNone = false;
        }

        public void noInit()
        {
            grid.Style = null;
            imageRect.Fill = null;
            select.Visibility = Visibility.Hidden;
            grid.Background = new SolidColorBrush(Color.FromArgb(160, 255, 255, 255));
        }

        /// <summary>
        /// Stores zoom for initBackground, changeBackground and updateGo to reuse; e.g. nowW 32 at
        /// zoom 2 gives a width of 64.
        /// </summary>
        public void setSize(double zoom)
        {
            this.zoom = zoom;
            imageRect.Width = nowW * zoom;
            imageRect.Height = nowH * zoom;
        }

        /// <summary>
        /// Returns the frame rectangle as fractions of the sheet, to match RelativeToBoundingBox
        /// viewbox units; for type 0, a frame at x 32 with width 32 on a 128 px sheet gives X 0.25
        /// and Width 0.25.
        /// </summary>
        private Rect getRect(BitmapImage bmp)
        {
            if (type == 0)
            {
                return new Rect((double)anims[animIndex].x / bmp.PixelWidth, (double)anims[animIndex].y / bmp.PixelHeight,
                    (double)anims[animIndex].width / bmp.PixelWidth, (double)anims[animIndex].height / bmp.PixelHeight);
            }
            else if (type == 1)
            {
                // Type 1 takes one block square offset 4 blocks right and 2 down for gameType 0,
                // or 7 and 5 for gameType 1; e.g. blockSize 32 and x 0 on a 256 px sheet give X
                // 0.5.
                if (Root.RV.NowProject.gameType == 0)
                {
                    return new Rect((double)(anims[animIndex].x + Root.RV.NowProject.blockSize * 4) / bmp.PixelWidth, (double)(anims[animIndex].y + Root.RV.NowProject.blockSize * 2) / bmp.PixelHeight,
                    (double)Root.RV.NowProject.blockSize / bmp.PixelWidth, (double)Root.RV.NowProject.blockSize / bmp.PixelHeight);
                }
                else if (Root.RV.NowProject.gameType == 1)
                {
                    return new Rect((double)(anims[animIndex].x + Root.RV.NowProject.blockSize * 7) / bmp.PixelWidth, (double)(anims[animIndex].y + Root.RV.NowProject.blockSize * 5) / bmp.PixelHeight,
                   (double)Root.RV.NowProject.blockSize / bmp.PixelWidth, (double)Root.RV.NowProject.blockSize / bmp.PixelHeight);
                }
            }else if(type == 2)
            {
                // Type 2 takes one block square, one block to the right of the frame's x.
                return new Rect((double)(anims[animIndex].x + Root.RV.NowProject.blockSize) / bmp.PixelWidth, (double)anims[animIndex].y / bmp.PixelHeight,
                   (double)Root.RV.NowProject.blockSize / bmp.PixelWidth, (double)Root.RV.NowProject.blockSize / bmp.PixelHeight);
            }

            // Any other type, or type 1 with another gameType, yields an empty Rect, so nothing of
            // the sheet is shown.
            return new Rect();
        }
    }
}
