/*
 * Shows one map block as a small control on a canvas, with its image, an event marker, a collapse
 * toggle and delete, select and double-click events passed on to subscribers. Call init before the
 * control is used: it stores the block, map and anchor point, then draws the control through
 * update and places it. update takes the image and its sub-rectangle from the block's resource for
 * the given map. toSatus switches between the full 62x80 layout and a collapsed 20x20 one, always
 * placing the control from the stored anchor point.
 */
using GarneLix.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarneLix.Block
{
    /// <summary>
    /// BInBlock.xaml 的交互逻辑
    /// </summary>
    public partial class BInBlock : UserControl
    {
        public DBlock data;
        /// <summary>
        /// True means the full layout is shown. init sets it to true and toSatus flips it.
        /// </summary>
        private bool status;



        public delegate void iFDelegate(BInBlock data);
        public event iFDelegate onDel;
        public event iFDelegate onSelect;
        public event iFDelegate onEvent;

        public BitmapImage Image { get => image; set => image = value; }

        private BitmapImage image;

        private DMap map;
        public DBlock FB;

        /// <summary>
        /// The anchor from init. toSatus places the control from this point each time, so repeated
        /// toggling never drifts.
        /// </summary>
        private Point point;

        /// <summary>
        /// 下方继承的其他方块列表
        /// </summary>
        public System.Collections.Generic.Dictionary<DBlock, BInBlock> other;

        /// <summary>
        /// 标记 当前是否被选择
        /// </summary>
        public bool isSelect;

        public BInBlock()
        {
            isSelect = false;
            InitializeComponent();
        }
        /// <summary>
        /// bb must not be null, because update reads data at once. others is stored only after that
        /// first draw.
        /// </summary>
        public void init(DBlock bb, DBlock fb, DMap map, Point p, System.Collections.Generic.Dictionary<DBlock, BInBlock> others)
        {
            this.data = bb;

            this.map = map;
            this.FB = fb;
            this.point = p;
            status = true;
            update();
            Canvas.SetLeft(this, p.X);
            Canvas.SetTop(this, p.Y);
            // This is one above the z-index of the collapsed layout, so a full control is drawn
            // over collapsed ones.
            Panel.SetZIndex(this, 100000001);
            this.other = others;
        }
        public void update()
        {

            // The marker is hidden only when both parts hold. Example: with no trigger but an ARPG
            // plane whose pen is 5, the second part is false, so the marker is shown.
            if ((data.trigger == null || Root.RV.MainWindow.mainPlane == null || Root.RV.MainWindow.mainPlane.mapPlane.SetPen != 4)
                && (Root.RV.MainWindow.mainPlaneARPG == null || Root.RV.MainWindow.mainPlaneARPG.mapPlane.SetPen < 4))
            {

                blockEvent.Visibility = Visibility.Hidden;
            }
            else
            {
                blockEvent.Visibility = Visibility.Visible;
            }



            // The brush is created on the first call only and reused on later ones.
            if (Object.Equals(blockImage.Fill, null))
            {

                blockImage.Fill = new ImageBrush();
            }
            var fill = blockImage.Fill as ImageBrush;

            fill.ImageSource = data.GetResBlock(map).getBitmapImage();
            fill.ViewboxUnits = BrushMappingMode.Absolute;
            // drawType indexes AutoRectU. With Absolute units, the rectangle is in pixels of the
            // source image.
            fill.Viewbox = DBlock.AutoRectU[data.GetResBlock(map).drawType];

        }
        /// <summary>
        /// 转换状态
        /// true 为正常显示
        /// false 按钮收起的状态
        /// </summary>
        public void toSatus()
        {
            // The flag is flipped first and then applied, so the first call after init collapses
            // the control.
            status = !status;
            if (status)
            {
                b1.Visibility = Visibility.Visible;
                b2.Visibility = Visibility.Visible;
                Width = 62;
                Height = 80;
                zoom.Margin = new Thickness(0, 0, 3, 0);
                Canvas.SetLeft(this, point.X);
                Canvas.SetTop(this, point.Y);
                zoom.Content = "缩";
                Panel.SetZIndex(this, 100000001);
            }
            else
            {
                b1.Visibility = Visibility.Hidden;
                b2.Visibility = Visibility.Hidden;
                Height = 20;
                Width = 20;
                zoom.Margin = new Thickness(0, 0, 0, 0);
                // The full layout spans 80 high, so the collapsed button sits just below it. The
                // +20 nearly centres a 20-wide button in the 62-wide area.
                Canvas.SetLeft(this, point.X + 20);
                Canvas.SetTop(this, point.Y + 80);
                zoom.Content = "展";
                Panel.SetZIndex(this, 100000000);
            }

        }
        private void zoom_Click(object sender, RoutedEventArgs e)
        {
            toSatus();
        }
        private void del_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber, the click does nothing.
            if (onDel != null)
            {
                onDel(this);
            }

        }

        private void blockImage_Click(object sender, RoutedEventArgs e)
        {
            if (onSelect != null)
            {
                onSelect(this);
            }
        }

        private void Button_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (onEvent != null)
            {
                onEvent(this);
            }
        }
    }
}
