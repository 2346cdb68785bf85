using System.Collections.Generic;
using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEBlock.xaml 的交互逻辑：通行设置（411），参数：方块、重复、跳过、等待；子事件为移动路线
    /// </summary>
    public partial class TEBlock : WToolsBase
    {
        public DEvent data;

        private DMapBase map;

        public TEBlock(DMapBase map, DEvent evt = null)
        {
            this.map = map;
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 411;
                data.args = new string[] { "0", "0", "0", "0" };
                data.events = new List<DEvent>();
            }
            else
            {
                data = evt.copy();
                if (data.events == null) data.events = new List<DEvent>();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            RV.NowSetting.blockForCtrl(block);
            block.SelectedIndex = 0;
            RV.NowSetting.setForCtrl(block, short.Parse(data.args[0]));
            f1.IsChecked = data.args[1] == "1";
            f2.IsChecked = data.args[2] == "1";
            f3.IsChecked = data.args[3] == "1";
            route.init(data);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = RV.NowSetting.selelctForCtrl(block).ToString();
            data.args[1] = f1.IsChecked == true ? "1" : "0";
            data.args[2] = f2.IsChecked == true ? "1" : "0";
            data.args[3] = f3.IsChecked == true ? "1" : "0";
            data.events = route.events();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
