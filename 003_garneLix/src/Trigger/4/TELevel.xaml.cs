using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TELevel.xaml 的交互逻辑：等级操作（415），参数：对象（-10 主角、-20 本触发器、触发器编号）、方式（0 提升一级、1 降低一级、2 恢复初始等级）
    /// </summary>
    public partial class TELevel : WToolsBase
    {
        public DEvent data;

        private DMapBase map;

        public TELevel(DMapBase map, DEvent evt = null)
        {
            InitializeComponent();
            this.map = map;
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 415;
                data.args = new string[] { "-10", "0" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            TEMove.TargetForCtrl(map, target, data.args[0]);
            level.SelectedIndex = int.Parse(data.args[1]);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = ((System.Windows.Controls.ComboBoxItem)target.SelectedItem).Tag.ToString();
            data.args[1] = level.SelectedIndex.ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
