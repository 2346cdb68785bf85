using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using btFy13pd5uf4WC4h18;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEMove.xaml 的交互逻辑：移动事件（401），参数：对象（玩家/本事件/触发器编号）、重复、跳过、等待；子事件为移动指令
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
                data.args = new string[] { kgbOBx7BanbFa22Hp9.ol99ukmDA(20592), "0", "0", "0" };
                data.events = new List<DEvent>();
            }
            else
            {
                data = evt.copy();
                if (data.events == null) data.events = new List<DEvent>();
            }
        }

        /// <summary>
        /// 玩家、本事件与地图触发器的下拉菜单
        /// </summary>
        public static void TargetForCtrl(DMapBase map, ComboBox cb, string value)
        {
            map.TirggerForCtrl(cb, false);
            cb.Items.Insert(0, new ComboBoxItem { Content = RF.T("本事件"), Tag = kgbOBx7BanbFa22Hp9.ol99ukmDA(18064) });
            cb.Items.Insert(0, new ComboBoxItem { Content = RF.T("玩家"), Tag = kgbOBx7BanbFa22Hp9.ol99ukmDA(20592) });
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
            if (RV.NowProject.gameType == 0) dir.ItemsSource = RI.GAME_DIR_ACT;
            else dir.ItemsSource = RI.GAME_DIR_RPG;
            dir.SelectedIndex = 0;
            foreach (var evt in data.events) list.Items.Add(evt);
        }

        private void add(short code, params string[] args)
        {
            var evt = new DEvent(data, false);
            evt.code = code;
            evt.args = args;
            list.Items.Add(evt);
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

        private void jump_Click(object sender, RoutedEventArgs e)
        {
            add(4102, jx.Value.ToString(), jy.Value.ToString(), "0");
        }

        private void dir_Click(object sender, RoutedEventArgs e)
        {
            add(4107, dir.SelectedIndex.ToString());
        }

        private void action_Click(object sender, RoutedEventArgs e)
        {
            var win = new WActorAction { Owner = this };
            if (win.ShowDialog() == true)
            {
                add(4111, win.select.ToString());
            }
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
            data.args[0] = ((ComboBoxItem)target.SelectedItem).Tag.ToString();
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
