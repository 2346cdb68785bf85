using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._6
{
    /// <summary>
    /// TENode.xaml 的交互逻辑：记录（600），参数：文字
    /// </summary>
    public partial class TENode : WToolsBase
    {
        public DEvent data;

        public TENode(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 600;
                data.args = new string[] { "" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            text.Text = data.args[0];
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = text.Text;
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
