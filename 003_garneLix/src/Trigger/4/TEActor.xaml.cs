using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEActor.xaml 的交互逻辑：更换角色（406），参数：角色、恢复全部状态（1）
    /// </summary>
    public partial class TEActor : WToolsBase
    {
        public DEvent data;

        public TEActor(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 406;
                data.args = new string[] { "0", "0" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            RV.NowSetting.actorForCtlr(actor);
            actor.SelectedIndex = 0;
            RV.NowSetting.setForCtrl(actor, short.Parse(data.args[0]));
            init.IsChecked = data.args[1] == "1";
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = RV.NowSetting.selelctForCtrl(actor).ToString();
            data.args[1] = init.IsChecked == true ? "1" : "0";
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
