using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEState.xaml 的交互逻辑：状态（405），参数：对象（0 触发器、1 主角）、触发器编号、附加/解除（0/1）、状态
    /// </summary>
    public partial class TEState : WToolsBase
    {
        public DEvent data;

        private DMapBase map;

        public TEState(DMapBase map, DEvent evt = null)
        {
            InitializeComponent();
            this.map = map;
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 405;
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
            RV.NowSetting.stateForCtlr(state);
            state.SelectedIndex = 0;
            r1.IsChecked = data.args[0] != "0";
            r2.IsChecked = data.args[0] == "0";
            if (data.args[0] == "0") RV.NowSetting.setForCtrl(trigger, short.Parse(data.args[1]));
            add.IsChecked = data.args[2] == "0";
            del.IsChecked = data.args[2] != "0";
            RV.NowSetting.setForCtrl(state, short.Parse(data.args[3]));
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = r2.IsChecked == true ? "0" : "1";
            data.args[1] = RV.NowSetting.selelctForCtrl(trigger).ToString();
            data.args[2] = add.IsChecked == true ? "0" : "1";
            data.args[3] = RV.NowSetting.selelctForCtrl(state).ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
