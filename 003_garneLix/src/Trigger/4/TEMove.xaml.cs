using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEMove.xaml 的交互逻辑：设置移动路线（401），参数：对象（-10 主角、-20 本触发器、触发器编号）、重复、跳过、等待；子事件为移动路线
    /// </summary>
    public partial class TEMove : WToolsBase
    {
        public DEvent data;

        private DMapBase map;

        public TEMove(DMapBase map, DEvent evt = null)
        {
            this.map = map;
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 401;
                data.args = new string[] { "-10", "0", "0", "0" };
                data.events = new List<DEvent>();
            }
            else
            {
                data = evt.copy();
                if (data.events == null) data.events = new List<DEvent>();
            }
        }

        /// <summary>
        /// 主角、本触发器与地图触发器的下拉菜单
        /// </summary>
        public static void TargetForCtrl(DMapBase map, ComboBox cb, string value)
        {
            map.TirggerForCtrl(cb, false);
            cb.Items.Insert(0, new ComboBoxItem { Content = RF.T("本触发器"), Tag = "-20" });
            cb.Items.Insert(0, new ComboBoxItem { Content = RF.T("主角"), Tag = "-10" });
            cb.SelectedIndex = 0;
            foreach (ComboBoxItem cbi in cb.Items)
            {
                if (cbi.Tag.ToString() == value) cbi.IsSelected = true;
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            TargetForCtrl(map, target, data.args[0]);
            f1.IsChecked = data.args[1] == "1";
            f2.IsChecked = data.args[2] == "1";
            f3.IsChecked = data.args[3] == "1";
            route.init(data);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = ((ComboBoxItem)target.SelectedItem).Tag.ToString();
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
