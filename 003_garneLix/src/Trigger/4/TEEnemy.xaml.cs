using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEEnemy.xaml 的交互逻辑：敌人设置（412），参数：敌人序号、启用AI（1）、无敌（1）
    /// </summary>
    public partial class TEEnemy : WToolsBase
    {
        public DEvent data;

        private DMapBase map;

        public TEEnemy(DMapBase map, DEvent evt = null)
        {
            InitializeComponent();
            this.map = map;
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 412;
                data.args = new string[] { "0", "1", "0" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            map.EnemyForCtrl(enemy);
            enemy.SelectedIndex = 0;
            RV.NowSetting.setForCtrl(enemy, short.Parse(data.args[0]));
            f1.IsChecked = data.args[1] == "1";
            f2.IsChecked = data.args[2] == "1";
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = RV.NowSetting.selelctForCtrl(enemy).ToString();
            data.args[1] = f1.IsChecked == true ? "1" : "0";
            data.args[2] = f2.IsChecked == true ? "1" : "0";
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
