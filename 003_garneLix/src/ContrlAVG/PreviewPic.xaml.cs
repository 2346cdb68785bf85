/*
 * Shows a preview of either a still image or an animation. setImage fits a bitmap to at most 400
 * pixels tall and hides the canvas. setAnim switches to a 480x270 canvas and builds a frame
 * animation or a particle emitter centered in it. The first setAnim starts a background thread
 * that, about every 17 ms, runs updateGo on the UI thread through the Dispatcher, and updateGo
 * advances whichever animation is current. nowAnim and nowParticle are the state that setAnim and
 * that loop share.
 */
using GarneLix.Data;
using GarneLix.Game;
using GarneLix.Game;
using GarneLix.Root;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// PreviewPic.xaml 的互動邏輯
    /// </summary>
    public partial class PreviewPic : UserControl
    {
        /// <summary>
        /// Largest height, in pixels, that a still image is shown at.
        /// </summary>
        int max;

        public PreviewPic()
        {
            max = 400;
            InitializeComponent();
        }

        public void setImage(BitmapImage bitmap)
        {
            canvas.Visibility = Visibility.Hidden;
            image.Visibility = Visibility.Visible;

            double d = 1;
            if (max < bitmap.PixelHeight)
            {
                // Only the height is limited. An 800x1000 bitmap gives d = 0.4 and is shown at
                // 320x400; shorter bitmaps keep their size.
                d = max*1d / (bitmap.PixelHeight*1d );
            }
            image.Width = bitmap.PixelWidth *d;
            image.Height = bitmap.PixelHeight * d;
            image.Source = bitmap;
            // Fill does not distort here, since both sides were scaled by the same factor.
            image.Stretch = System.Windows.Media.Stretch.Fill;
            Width = image.Width;
            Height = image.Height;
        }

        //timer
        private Thread m_timer;
        delegate void update();

        //运行动画
        public void runAnim()
        {
            try
            {
                // The loop ends only when the thread is aborted; the abort arrives as
                // ThreadAbortException, which is logged below.
                while (m_timer.ThreadState != ThreadState.Aborted)
                {
                    update drawStage = new update(updateGo);
                    // Invoke waits until updateGo has finished on the UI thread, so ticks never
                    // pile up.
                    Dispatcher.Invoke(drawStage, new object[] { });
                    // 17 ms gives about 60 updates a second.
                    Thread.Sleep(17);
                }
            }
            catch (ThreadAbortException f)
            {
                RF.Log(f.Message);
            }
            finally
            {
                
            }
        }

        GAnim nowAnim;
        GParticle nowParticle;

        //游戏整体更新
        private void updateGo()
        {
            // Updates are skipped only when the canvas is showing but the popup is closed.
            if (!pop.IsOpen && canvas.Visibility == Visibility.Visible) return;
            if (nowAnim != null)
            {
                nowAnim.update();
            }
            if (nowParticle != null)
            {
                nowParticle.play();
            }
        }

        public Popup pop;
        public void setAnim(DResAnimBase anim)
        {
            // The thread is made once and serves every later animation.
            if (m_timer == null)
            { 
                m_timer = new Thread(runAnim);
                m_timer.IsBackground = true;
                m_timer.Start();//启动动画
            }

            Width = 480;
            Height = 270;
            canvas.Visibility = Visibility.Visible;
            image.Visibility = Visibility.Hidden;

            canvas.Children.Clear();
            // The canvas and the old objects are cleared so that only the new animation is
            // updated.
            nowAnim = null; nowParticle = null;
            double x = Width / 2;
            double y = Height / 2;
            if (anim is DResAnimFrame)
            {
                nowAnim = new GAnim(canvas, anim as DResAnimFrame);
                nowAnim.X = x;
                nowAnim.Y = y;
            }
            else if (anim is DResAnimParticle)
            {
                DResAnimParticle am = anim as DResAnimParticle;

                BitmapImage[] nowImages = new BitmapImage[am.files.Count];
                for (int f = 0; f < nowImages.Length; f++)
                {
                    // Particle images come from the cache, under the work path, with "64_" put
                    // before each file name.
                    nowImages[f] = RF.CacheGet(RV.WorkPath  + "64_" + am.files[f]);
                }
                nowParticle = new GParticle(canvas, nowImages, am.number, am.time,  am.launchType);
                nowParticle.radii = am.radius;
                nowParticle.line = am.distance;
                nowParticle.dir = am.dir;
                nowParticle.isG = am.isGravity;

                nowParticle.x = x;
                nowParticle.y = y;
                nowParticle.rect = new Rect(x,x,am.width,am.height);
                // These lines replace the rect's X and Y with values that center it in 480x270; a
                // 200x100 rect gets X 140 and Y 85.
                nowParticle.rect.X = (480 - am.width)/2;
                nowParticle.rect.Y = (270 - am.height) / 2;
            }
        }
    }
}
