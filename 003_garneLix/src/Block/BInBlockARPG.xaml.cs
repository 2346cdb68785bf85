/*
 * Draws one ARPG map block as a small WPF control on a canvas and reports clicks back to its owner
 * through three events. init stores the block, map and canvas point, calls update, then places the
 * control at that point above most other children. update shows the event marker only when the
 * block has a trigger and the main plane's pen value is 4 or more, and paints the block's resource
 * image through a viewbox picked by its draw type. The zoom button flips between an expanded 48×60
 * view and a collapsed 20×20 view.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.Block
{
    /// <summary>
    /// BInBlockARPG.xaml 的交互逻辑
    /// </summary>
    public partial class BInBlockARPG : UserControl
    {
        /// <summary>
        /// Handlers receive the control itself, so a listener can read its data and FB fields.
        /// </summary>
        public delegate void iFDelegate(BInBlockARPG data);

        public event iFDelegate onDel;
        public event iFDelegate onSelect;
        public event iFDelegate onEvent;

        public DBlockARPG data;
        public DBlockARPG FB = null;
        public bool isSelect = false;
        bool status;
        private System.Windows.Media.Imaging.BitmapImage image;

        private DMapARPG map;

        /// <summary>
        /// Lookup from block data to its control, handed in by init and shared with the caller.
        /// </summary>
        public Dictionary<DBlockARPG, BInBlockARPG> other;

        Point point;

        public System.Windows.Media.Imaging.BitmapImage Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }

        public BInBlockARPG()
        {
            this.InitializeComponent();
        }


        public void init(DBlockARPG bb, DBlockARPG fb, DMapARPG map, Point p, Dictionary<DBlockARPG, BInBlockARPG> others)
        {
            this.data = bb;
            this.map = map;
            this.FB = fb;
            this.point = p;

            // True means the expanded view; the first zoom click therefore collapses the control.
            this.status = true;
            this.update();
            Canvas.SetLeft(this, p.X);
            Canvas.SetTop(this, p.Y);
            // This z-index is one above the value used for the collapsed view, so expanded
            // controls draw over collapsed ones.
            Panel.SetZIndex(this, 100000001);
            this.other = others;
        }

        public new void update()
        {
            // SetPen is only read when the main ARPG plane exists; otherwise the marker stays
            // hidden.
            if (data.trigger != null && RV.MainWindow.mainPlaneARPG != null && RV.MainWindow.mainPlaneARPG.mapPlane.SetPen >= 4)
            {
                this.blockEvent.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.blockEvent.Visibility = System.Windows.Visibility.Hidden;
            }

            // The brush is created once and reused, so later calls only swap its image and
            // viewbox.
            if (this.blockImage.Fill == null)
                this.blockImage.Fill = new System.Windows.Media.ImageBrush();
            System.Windows.Media.ImageBrush b = this.blockImage.Fill as System.Windows.Media.ImageBrush;
            b.ImageSource = data.GetResBlock(map).getBitmapImage();
            // Absolute units make the viewbox rectangle from AutoRectU count in image pixels.
            b.ViewboxUnits = System.Windows.Media.BrushMappingMode.Absolute;
            b.Viewbox = DBlockARPG.AutoRectU[data.GetResBlock(map).drawType];
        }

        public void toSatus()
        {
            this.status = !status;

            if (this.status)
            {
                this.b1.Visibility = System.Windows.Visibility.Visible;
                this.b2.Visibility = System.Windows.Visibility.Visible;
                this.Width = 48;
                this.Height = 60;
                this.zoom.Margin = new Thickness(0, 0, 3, 0);
                // Expanding returns the control to the point stored by init.
                Canvas.SetLeft(this, this.point.X);
                Canvas.SetTop(this, this.point.Y);
                this.zoom.Content = "W";
                Panel.SetZIndex(this, 100000001);
            }
            else
            {
                this.b1.Visibility = System.Windows.Visibility.Hidden;
                this.b2.Visibility = System.Windows.Visibility.Hidden;
                this.Height = 20;
                this.Width = 20;
                this.zoom.Margin = new Thickness(0, 0, 0, 0);
                // Collapsing moves the small control down and right of the stored point, e.g.
                // point (100, 200) places it at (112, 250).
                Canvas.SetLeft(this, (this.point).X + 12);
                Canvas.SetTop(this, (this.point).Y + 50);
                this.zoom.Content = "U";
                Panel.SetZIndex(this, 100000000);
            }
        }
        private void zoom_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.toSatus();
        }

        private void del_Click(object sender, RoutedEventArgs e)
        {
            this.onDel?.Invoke(this);
        }

        private void blockImage_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.onSelect?.Invoke(this);
        }

        /// <summary>
        /// A double click raises onEvent rather than onSelect.
        /// </summary>
        private void Button_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.onEvent?.Invoke(this);
        }
    }
}
