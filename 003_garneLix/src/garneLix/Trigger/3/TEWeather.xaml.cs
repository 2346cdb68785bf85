/*
 * Edits an event with code 305 that has a single argument: the selected index of combo c1, stored
 * as text. The constructor either builds a default event or adopts the caller's event, which is
 * then edited in place. Load selects the stored index, and OK writes the current selection back.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEWeather.xaml 的交互逻辑
    /// </summary>
    public partial class TEWeather : WToolsBase
    {
        public DEvent data; // 天气

        public TEWeather(DEvent evt = null)
        {
            InitializeComponent();
            if (null == evt)
            {
                data = new DEvent(null, false);
                // 305 天气
                data.code = 305;
                data.args = new string[] { DV.GTT(12582) };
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
            // args[0] must parse as an int and is used directly as the combo index.
            c1.SelectedIndex = int.Parse(data.args[0]);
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
            // If nothing is selected, SelectedIndex is -1, so "-1" is stored.
            data.args[0] = c1.SelectedIndex.ToString();
            DialogResult = true;
        }
    }
}
