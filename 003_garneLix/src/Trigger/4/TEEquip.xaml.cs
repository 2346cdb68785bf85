using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEEquip.xaml 的交互逻辑：更换装备（407），参数：武器/防具（0/1）、装备
    /// </summary>
    public partial class TEEquip : WToolsBase
    {
        public DEvent data;

        public TEEquip(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 407;
                data.args = new string[] { "0", "0" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            RV.NowSetting.ArmsForCtrl(arms);
            RV.NowSetting.ArmorForCtlr(armor);
            arms.SelectedIndex = 0;
            armor.SelectedIndex = 0;
            r1.IsChecked = data.args[0] == "0";
            r2.IsChecked = data.args[0] != "0";
            RV.NowSetting.setForCtrl(data.args[0] == "0" ? arms : armor, short.Parse(data.args[1]));
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = r1.IsChecked == true ? "0" : "1";
            data.args[1] = RV.NowSetting.selelctForCtrl(r1.IsChecked == true ? arms : armor).ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
