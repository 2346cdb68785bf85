/*
 * Builds a marker for one map enemy on the editor canvas: the sprite frame, its index text, and
 * two check boxes that write straight back into the enemy's isActivity and isVisible flags. init
 * resolves the enemy definition and its actor image, falls back to placeholder images loaded
 * through RF, then sizes the control and stands it on the enemy's tile. Hovering raises the
 * control above others and shows the detail box, but only while showMsg is true.
 */
using static GarneLix.Data.DMap;
using GarneLix.Root;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFEnemyMsg.xaml 的交互逻辑
    /// </summary>
    public partial class iFEnemyMsg : UserControl
    {
        /// <summary>
        /// The map entry shown here; the check box handlers change it in place.
        /// </summary>
        DMapEnemy data;

        public iFEnemyMsg()
        {
            InitializeComponent();

            showMsg = false;
        }

        /// <summary>
        /// Set false in the constructor, so hovering does nothing until a caller turns it on.
        /// </summary>
        public bool showMsg;
        public void init(DMapEnemy data)
        {
            this.data = data;

            var eid = data.eid;
            bool dir = data.dir == 1;

            // A null result means there is no definition for eid and shows find.png; a found enemy
            // with no actor for this gameType, which includes any gameType other than 0 or 1,
            // shows enemy.png.
            var e = RV.NowSetting.FindEnemy(eid);

            msg.Text = "序号:" + data.index;

            c1.IsChecked = data.isActivity;
            c2.IsChecked = data.isVisible;

            // Fallback size used by the placeholder images, and for placement when no frame is
            // found.
            double imgH = 70;
            double imgW = 36;

            if (e != null)
            {
                // Held as dynamic so either lookup's result fits; getImage and getFrameRectByIndex
                // bind at run time, and the ARPG form takes the facing as a frame index.
                dynamic act = null;

                if (RV.NowProject.gameType == 0)
                {
                    act = RV.NowRes.FindResActor(e.picId);
                }
                else if (RV.NowProject.gameType == 1)
                {
                    act = RV.NowRes.FindResActorARPG(e.picId);
                }

                if (act != null)
                {
                    BitmapImage image = act.getImage();

                    if (image != null)
                    {
                        Rect pr = new Rect();

                        if (RV.NowProject.gameType == 0)
                        {
                            pr = act.getFrameRectByIndex();
                        }
                        else if (RV.NowProject.gameType == 1)
                        {
                            pr = act.getFrameRectByIndex((short)data.dir);
                        }

                        ImageBrush ib = new ImageBrush();

                        // An absolute viewbox crops the image to the frame rectangle pr, measured
                        // in pixels.
                        ib.ViewboxUnits = BrushMappingMode.Absolute;
                        ib.Viewbox = pr;

                        ib.ImageSource = image;

                        imageRect.Fill = ib;

                        imageRect.Width = pr.Width;
                        imageRect.Height = pr.Height;

                        if (RV.NowProject.gameType == 0)
                        {
                            // For gameType 0 the sprite is mirrored around its own centre when dir
                            // is 1, so it faces the other way without moving.
                            ScaleTransform st = new ScaleTransform();
                            st.CenterX = pr.Width / 2;
                            st.ScaleX = -1;

                            if (dir)
                            {
                                imageRect.RenderTransform = st;
                            }
                        }

                        imgH = pr.Height;
                        imgW = pr.Width;
                    }
                }
                else
                {
                    ImageBrush ib = new ImageBrush();
                    RF.CacheLoadApp("enemy.png");
                    ib.ImageSource = RF.CacheGet("enemy.png", false);

                    imageRect.Fill = ib;
                    imageRect.Width = imgW;
                    imageRect.Height = imgH;
                }
            }
            else
            {
                ImageBrush ib = new ImageBrush();
                RF.CacheLoadApp("find.png");
                ib.ImageSource = RF.CacheGet("find.png", false);

                imageRect.Fill = ib;
                imageRect.Width = imgW;
                imageRect.Height = imgH;
            }

            Height = imgH + 80;

            // Centres the sprite horizontally on its tile and puts the control's bottom on the
            // tile's bottom edge; the cast happens before the integer halving. E.g. blockSize 32,
            // x=3, imgW 48 give 96 - 16/2 = 88, and y=5 with Height 150 gives 6*32 - 150 = 42.
            int xx = data.x * RV.NowProject.blockSize;

            xx -= (int)(imgW - RV.NowProject.blockSize) / 2;

            int yy = (data.y + 1) * RV.NowProject.blockSize;

            yy = (int)(yy - Height);

            Canvas.SetLeft(this, xx);
            Canvas.SetTop(this, yy);

            // 800 is the resting layer; Grid_MouseEnter lifts the control above other markers and
            // Grid_MouseLeave puts it back.
            Panel.SetZIndex(this, 800);

            // Hidden enemies are drawn at 0.6 opacity, the same as after c2_Click hides one.
            if (!data.isVisible)
            {
                imageRect.Opacity = 0.6;
            }
        }

        private void c1_Click(object sender, RoutedEventArgs e)
        {
            data.isActivity = c1.IsChecked.Value;

        }

        private void c2_Click(object sender, RoutedEventArgs e)
        {
            data.isVisible = c2.IsChecked.Value;

            // Hiding an enemy also deactivates it and unchecks c1; showing it again does not
            // reactivate it.
            if (!data.isVisible)
            {
                imageRect.Opacity = 0.6;
                c1.IsChecked = false;

                data.isActivity = false;
            }
            else
            {
                imageRect.Opacity = 1;
            }
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (showMsg)
            {
                Panel.SetZIndex(this, 99999999);
                box.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (showMsg)
            {
                Panel.SetZIndex(this, 800);

                box.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
