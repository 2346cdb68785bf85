using System.Windows;
using GarneLix.Data;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TENum.xaml 的交互逻辑：一个数值的事件（跳跃次数 408、重力 409、跳力 410、金钱 603），参数：数值
    /// </summary>
    public partial class TENum : WToolsBase
    {
        public DEvent data;

        public TENum(string name, string msg, int min, int max, short code, int def, DEvent evt = null)
        {
            InitializeComponent();
            Title = name;
            this.msg.Text = msg;
            num.MinValue = min;
            num.MaxValue = max;
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = code;
                data.args = new string[] { def.ToString() };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            num.Value = int.Parse(data.args[0]);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = num.Value.ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
