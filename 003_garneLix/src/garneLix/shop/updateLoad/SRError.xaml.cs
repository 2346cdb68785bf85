/*
 * User control that shows a failure message followed by the detail passed to the constructor; its
 * button raises toNext for the host.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix;

namespace GarneLix.shop.updateLoad
{
    /// <summary>
    /// SRError.xaml 的交互逻辑
    /// </summary>
    public partial class SRError : UserControl
    {
        public delegate void ifDel();
        public event ifDel toNext;//UI类里绑定事件
        public SRError(string msg)
        {
            InitializeComponent();
            // Only the prefix goes through Root.RF.T; msg is appended unchanged.
            error.Text = Root.RF.T("入驻失败,错误信息:") + msg;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (toNext != null)
            {
                toNext.Invoke();
            }
        }
    }
}
