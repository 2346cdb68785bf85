using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEValue.xaml 的交互逻辑：增减属性（402），参数：属性序号、数值
    /// </summary>
    public partial class TEValue : WToolsBase
    {
        public DEvent data;

        public TEValue(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 402;
                data.args = new string[] { "0", "0" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            type.SelectedIndex = int.Parse(data.args[0]);
            num.Value = int.Parse(data.args[1]);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = type.SelectedIndex.ToString();
            data.args[1] = num.Value.ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
