/*
 * Edits an event with code 303 whose five string arguments hold a duration followed by the alpha,
 * red, green and blue channels of a color. The constructor either builds a new event with default
 * arguments or adopts the caller's event, so a passed-in event is edited in place. On load the
 * arguments fill the duration box and the swatch's brush. Clicking the swatch opens a WColor
 * picker. OK writes the duration and the swatch's four channels back into the same args array,
 * while Cancel leaves data untouched.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEInColor.xaml 的交互逻辑
    /// </summary>
    public partial class TEInColor : WToolsBase
    {
        public DEvent data; // 情境渐变

        public TEInColor(DEvent evt = null)
        {
            InitializeComponent();
            if (null == evt)
            {
                data = new DEvent(null, false);
                // 303 情境渐变
                data.code = 303;
                // 时间,A,R,G,B
                data.args = new string[] { DV.GTT(18592), DV.GTT(19514), DV.GTT(19514), DV.GTT(12582), DV.GTT(12582) };
            }
            else
            {
                data = evt;
            }
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each of args[1] to args[4] must parse as a byte (0–255) or byte.Parse throws; the
            // array order A, R, G, B matches the parameter order of Color.FromArgb.
            color.Background = new SolidColorBrush(Color.FromArgb(byte.Parse(data.args[1]), byte.Parse(data.args[2]), byte.Parse(data.args[3]), byte.Parse(data.args[4])));
            time.Value = decimal.Parse(data.args[0]);
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The channels are stored as decimal text, so a fully opaque color puts "255" in
            // args[1].
            data.args[0] = time.Value.ToString();
            Color q = (color.Background as SolidColorBrush).Color;
            data.args[1] = q.A.ToString();
            data.args[2] = q.R.ToString();
            data.args[3] = q.G.ToString();
            data.args[4] = q.B.ToString();
            DialogResult = true;
        }

        /// <summary>
        /// 颜色选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The picker opens on the current swatch color, and the swatch changes only when the
            // picker returns true.
            WColor wind = new WColor((color.Background as SolidColorBrush).Color);
            wind.Owner = this;
            if (wind.ShowDialog() == true)
            {
                color.Background = wind.sColor;
            }
        }
    }
}
