using System.Collections.Generic;
using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEBlock.xaml 的交互逻辑：地块功能（411），参数：地块、重复、跳过、等待；子事件为移动指令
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
            if (RV.NowProject.gameType == 0) dir.ItemsSource = RI.GAME_DIR_ACT;
            else dir.ItemsSource = RI.GAME_DIR_RPG;
            dir.SelectedIndex = 0;
            foreach (var evt in data.events) list.Items.Add(evt);
        }

        private void move_Click(object sender, RoutedEventArgs e)
        {
            var win = new TEAction1(null) { Owner = this };
            if (win.ShowDialog() == true)
            {
                win.data.parent = data;
                list.Items.Add(win.data);
            }
        }

        private void dir_Click(object sender, RoutedEventArgs e)
        {
            var evt = new DEvent(data, false);
            evt.code = 4107;
            evt.args = new string[] { dir.SelectedIndex.ToString() };
            list.Items.Add(evt);
        }

        private void del_Click(object sender, RoutedEventArgs e)
        {
            if (list.SelectedItem != null) list.Items.Remove(list.SelectedItem);
        }

        private void list_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var evt = list.SelectedItem as DEvent;
            if (evt == null || evt.code != 4101) return;
            var win = new TEAction1(evt.copy()) { Owner = this };
            if (win.ShowDialog() == true)
            {
                list.Items[list.SelectedIndex] = win.data;
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = RV.NowSetting.selelctForCtrl(block).ToString();
            data.args[1] = f1.IsChecked == true ? "1" : "0";
            data.args[2] = f2.IsChecked == true ? "1" : "0";
            data.args[3] = f3.IsChecked == true ? "1" : "0";
            data.events = new List<DEvent>();
            foreach (DEvent evt in list.Items) data.events.Add(evt);
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
