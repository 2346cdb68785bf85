/*
 * Dialog that edits an event's duration and ARGB colour, stored as five strings in data.args:
 * args[0] is the time, and args[1] to args[4] are the A, R, G and B bytes. Window_Loaded paints
 * the swatch and fills the time box from the arguments. Clicking the swatch opens WColor to change
 * the colour, and OK writes both values back before closing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.Trigger._3
{
     public partial class TEFlash : window.WToolsBase
    {
        public DEvent data;

        public TEFlash(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 301;
                data.args = new string[] { RF.T(18287), "255", "255", "0", "0" };
            }
            else
            {
                // The caller's event is edited in place, so its arguments are already changed when
                // OK returns, while Cancel leaves them as they were.
                data = evt;
            }
        }



        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Color.FromArgb takes alpha first, so the default "255", "255", "0", "0" gives opaque
            // red; byte.Parse throws for anything outside 0 to 255.
            color.Background = new SolidColorBrush(Color.FromArgb(byte.Parse(data.args[1]),
                byte.Parse(data.args[2]), byte.Parse(data.args[3]), byte.Parse(data.args[4])));
            time.Value = decimal.Parse(data.args[0]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = time.Value.ToString();
            Color c = (color.Background as SolidColorBrush).Color;
            data.args[1] = c.A.ToString();
            data.args[2] = c.R.ToString();
            data.args[3] = c.G.ToString();
            data.args[4] = c.B.ToString();
            this.DialogResult = true;
        }

        private void color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The picker opens on the swatch's current colour, and the swatch changes only if the
            // picker is confirmed.
            var w = new window.WColor((color.Background as SolidColorBrush).Color);
            w.Owner = this;
            if (w.ShowDialog() == true)
            {
                color.Background = (Brush)w.sColor;
            }
        }
    }
}
