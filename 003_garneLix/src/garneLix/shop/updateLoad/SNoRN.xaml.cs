/*
 * Code-behind for a control whose only logic is that its button raises the toNext event so the
 * hosting UI can move on.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.shop.updateLoad
{
    /// <summary>
    /// SNoRN.xaml 的交互逻辑
    /// </summary>
    public partial class SNoRN : UserControl
    {
        public delegate void iFDel();
        public event iFDel toNext;//UI类里绑定事件
        public SNoRN()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The null check skips the call when nothing has subscribed to toNext.
            if (toNext != null)
            {
                toNext.Invoke();
            }
        }
    }
}
