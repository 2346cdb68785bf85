using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEBossBar.xaml 的交互逻辑：首领血条（413），参数：显示血条的敌人序号
    /// </summary>
    public partial class TEBossBar : WToolsBase
    {
        public DEvent data;

        private DMapBase map;

        public TEBossBar(DMapBase map, DEvent evt = null)
        {
            InitializeComponent();
            this.map = map;
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 413;
                data.args = new string[] { "0" };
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
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = RV.NowSetting.selelctForCtrl(enemy).ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
