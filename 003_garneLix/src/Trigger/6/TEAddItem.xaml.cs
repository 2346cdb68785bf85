using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._6
{
    /// <summary>
    /// TEAddItem.xaml 的交互逻辑：增减物品（607），参数：种类（0 道具、1 武器、2 防具）、编号、数量
    /// </summary>
    public partial class TEAddItem : WToolsBase
    {
        public DEvent data;

        public TEAddItem(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 607;
                data.args = new string[] { "0", "0", "1" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            RV.NowSetting.itemForCtrl(c1);
            RV.NowSetting.ArmsForCtrl(c2);
            RV.NowSetting.ArmorForCtlr(c3);
            var cs = new[] { c1, c2, c3 };
            var rs = new[] { r1, r2, r3 };
            int type = int.Parse(data.args[0]);
            for (int i = 0; i < 3; i++) cs[i].SelectedIndex = 0;
            rs[type].IsChecked = true;
            RV.NowSetting.setForCtrl(cs[type], short.Parse(data.args[1]));
            num.Value = int.Parse(data.args[2]);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            int type = r1.IsChecked == true ? 0 : r2.IsChecked == true ? 1 : 2;
            data.args[0] = type.ToString();
            data.args[1] = RV.NowSetting.selelctForCtrl(new[] { c1, c2, c3 }[type]).ToString();
            data.args[2] = num.Value.ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
