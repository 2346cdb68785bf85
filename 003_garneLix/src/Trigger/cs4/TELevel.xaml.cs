using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TELevel.xaml 的交互逻辑：层级（415），参数：对象（玩家/本事件/触发器编号）、层级（0 上层、1 中层、2 下层）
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
                data.args = new string[] { btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(20592), "0" };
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
