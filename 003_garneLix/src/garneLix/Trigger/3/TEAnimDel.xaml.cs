using System.Windows;
using GarneLix.Data;
using GarneLix.window;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEAnimDel.xaml 的交互逻辑：删除动画（312），参数：编号
    /// </summary>
    public partial class TEAnimDel : WToolsBase
    {
        public DEvent data;

        public TEAnimDel(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 312;
                data.args = new string[] {"1"};
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            id.Value = int.Parse(data.args[0]);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = id.Value.ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
