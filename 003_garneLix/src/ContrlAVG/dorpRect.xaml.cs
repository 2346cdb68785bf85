/*
 * A drop target that shows an image with a caption, switches to the drop colors and the right half
 * of the image while a drag is over it, and passes each drag event on to subscribers along with
 * its tag. setBaseColor applies its colors at once, while setDropColor only stores the colors used
 * on DragEnter; DragLeave and Drop restore the base look.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// dorpRect.xaml 的交互逻辑
    /// </summary>
    public partial class dorpRect : UserControl
    {
        public delegate void iFDelegate(int tag, DragEventArgs e);
        public virtual event iFDelegate onDrop;
        public virtual event iFDelegate onOver;
        public virtual event iFDelegate onEnter;
        public virtual event iFDelegate onlevel;

        /// <summary>
        /// Identifier handed unchanged to every event, so one handler can serve several of these
        /// panels and tell them apart.
        /// </summary>
        public int tag;

        Color b1, t1;
        Color b2, t2;

        public dorpRect()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter uses as, so a source that is not a BitmapImage reads back as null.
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                return img.ImageSource as BitmapImage;
            }
            set
            {
                img.ImageSource = value;
                // Without an image the caption is centered; with one it is bottom-aligned 20 units
                // up, below the picture.
                if (img.ImageSource == null)
                {
                    msg.VerticalAlignment = VerticalAlignment.Center;
                    msg.Margin = new Thickness(0);
                }
                else
                {
                    msg.VerticalAlignment = VerticalAlignment.Bottom;
                    msg.Margin = new Thickness(0, 0, 0, 20);
                }
            }
        }

        public string Text
        {
            get
            {
                return msg.Text;
            }
            set
            {
                msg.Text = value;
            }
        }

        public void setBaseColor(Color bColor, Color tColor)
        {
            b1 = bColor;
            t1 = tColor;
            border.Background = new SolidColorBrush(b1);
            msg.Foreground = new SolidColorBrush(t1);
        }

        public void setDropColor(Color bColor, Color tColor)
        {
            b2 = bColor;
            t2 = tColor;
        }

        private void border_DragEnter(object sender, DragEventArgs e)
        {
            border.Background = new SolidColorBrush(b2);
            msg.Foreground = new SolidColorBrush(t2);
            // The brush shows the right half of the source in relative units, while the normal
            // state shows the left half, so one image holds both looks.
            img.Viewbox = new Rect(0.5, 0, 0.5, 1);
            onEnter?.Invoke(tag, e);
        }

        private void border_DragLeave(object sender, DragEventArgs e)
        {
            border.Background = new SolidColorBrush(b1);
            msg.Foreground = new SolidColorBrush(t1);
            img.Viewbox = new Rect(0, 0, 0.5, 1);
            onlevel?.Invoke(tag, e);
        }

        private void border_DragOver(object sender, DragEventArgs e)
        {
            onOver?.Invoke(tag, e);
        }

        private void border_Drop(object sender, DragEventArgs e)
        {
            // Drop resets the look itself, as DragLeave does, so the panel does not stay
            // highlighted after a drop.
            border.Background = new SolidColorBrush(b1);
            msg.Foreground = new SolidColorBrush(t1);
            img.Viewbox = new Rect(0, 0, 0.5, 1);
            onDrop?.Invoke(tag, e);
        }
    }
}
