using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._6
{
    /// <summary>
    /// TEScript.xaml 的交互逻辑：执行脚本（606），参数：脚本
    /// </summary>
    public partial class TEScript : WToolsBase
    {
        public DEvent data;

        public TEScript(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 606;
                data.args = new string[] { "" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            code.Text = data.args[0];
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = code.Text;
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
