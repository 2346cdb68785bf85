using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows.Controls;

namespace GarneLix.Trigger._6
{
    /// <summary>
    /// TEMainUI.xaml 的交互逻辑：主界面显示（608），参数：九个部件各一（0 显示、1 不显示）
    /// </summary>
    public partial class TEMainUI : WToolsBase
    {
        public DEvent data;

        public TEMainUI(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 608;
                data.args = new string[] { "0", "0", "0", "0", "0", "0", "0", "0", "0" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < items.Children.Count; i++)
            {
                ((CheckBox)items.Children[i]).IsChecked = data.args[i] == "0";
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < items.Children.Count; i++)
            {
                data.args[i] = ((CheckBox)items.Children[i]).IsChecked == true ? "0" : "1";
            }
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
