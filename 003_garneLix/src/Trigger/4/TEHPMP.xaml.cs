using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEHPMP.xaml 的交互逻辑：增减生命魔法（403），参数：对象（0 触发器、1 主角）、触发器编号、HP/MP（0/1）、数值
    /// </summary>
    public partial class TEHPMP : WToolsBase
    {
        public DEvent data;

        private DMapBase map;

        public TEHPMP(DMapBase map, DEvent evt = null)
        {
            InitializeComponent();
            this.map = map;
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 403;
                data.args = new string[] { "1", "0", "0", "0" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            map.TirggerForCtrl(trigger, false);
            trigger.SelectedIndex = 0;
            r1.IsChecked = data.args[0] != "0";
            r2.IsChecked = data.args[0] == "0";
            if (data.args[0] == "0") RV.NowSetting.setForCtrl(trigger, short.Parse(data.args[1]));
            hp.IsChecked = data.args[2] == "0";
            mp.IsChecked = data.args[2] != "0";
            num.Value = int.Parse(data.args[3]);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = r2.IsChecked == true ? "0" : "1";
            data.args[1] = RV.NowSetting.selelctForCtrl(trigger).ToString();
            data.args[2] = hp.IsChecked == true ? "0" : "1";
            data.args[3] = num.Value.ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
