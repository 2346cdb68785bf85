using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._6
{
    /// <summary>
    /// TEUI.xaml 的交互逻辑：打开系统界面（602），参数：界面序号
    /// </summary>
    public partial class TEUI : WToolsBase
    {
        public DEvent data;

        public TEUI(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 602;
                data.args = new string[] { "0" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            ui.SelectedIndex = int.Parse(data.args[0]);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = ui.SelectedIndex.ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
