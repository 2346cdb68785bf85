using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEOutColor.xaml 的交互逻辑
    /// </summary>
    public partial class TEOutColor : WToolsBase
    {
        public DEvent data; // 外界渐变

        public TEOutColor(DEvent evt = null)
        {
            InitializeComponent();
            if (null == evt)
            {
                data = new DEvent(null, false);
                // 304 外界渐变
                data.code = 304;
                // 时长
                data.args = new string[] { DV.GTT(18592) };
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
            data.args[0] = time.Value.ToString();
            DialogResult = true;
        }
    }
}
