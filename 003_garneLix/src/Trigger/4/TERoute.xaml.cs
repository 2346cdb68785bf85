using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// 移动路线（401、411 的子事件）：4101 属性、4102 移动到、4106 外观、4107 方向、4111/4121 启用/禁用动作分类
    /// </summary>
    public partial class TERoute : UserControl
    {
        private DEvent parent;

        public TERoute()
        {
            InitializeComponent();
        }

        public void init(DEvent parent)
        {
            this.parent = parent;
            list.Items.Clear();
            if (parent.events != null)
            {
                foreach (var evt in parent.events) list.Items.Add(evt);
            }
            dir.Items.Clear();
            foreach (var d in RV.NowProject.gameType == 0 ? RI.GAME_DIR_ACT : RI.GAME_DIR_RPG) dir.Items.Add(d);
            dir.Items.Add(RF.T("面向主角"));
            dir.Items.Add(RF.T("背向主角"));
            dir.Items.Add(RF.T("随机方向"));
            dir.Items.Add(RF.T("保持原方向"));
            dir.SelectedIndex = 0;
            actor.Items.Clear();
            if (RV.NowProject.gameType == 0)
            {
                foreach (var a in RV.NowRes.resActor) actor.Items.Add(new ComboBoxItem { Content = a.id.ToString("D3") + "：" + a.name, Tag = a.id });
            }
            else
            {
                foreach (var a in RV.NowRes.resActorARPG) actor.Items.Add(new ComboBoxItem { Content = a.id.ToString("D3") + "：" + a.name, Tag = a.id });
            }
            actor.SelectedIndex = 0;
        }

        public List<DEvent> events()
        {
            var events = new List<DEvent>();
            foreach (DEvent evt in list.Items) events.Add(evt);
            return events;
        }

        private void add(short code, params string[] args)
        {
            var evt = new DEvent(parent, false);
            evt.code = code;
            evt.args = args;
            list.Items.Add(evt);
        }

        private void attr_Click(object sender, RoutedEventArgs e)
        {
            var win = new TEAction1(null) { Owner = Window.GetWindow(this) };
            if (win.ShowDialog() == true)
            {
                win.data.parent = parent;
                list.Items.Add(win.data);
            }
        }

        private void moveTo_Click(object sender, RoutedEventArgs e)
        {
            add(4102, mx.Value.ToString(), my.Value.ToString(), relative.IsChecked == true ? "1" : "0");
        }

        private void dir_Click(object sender, RoutedEventArgs e)
        {
            add(4107, dir.SelectedIndex.ToString());
        }

        private void actor_Click(object sender, RoutedEventArgs e)
        {
            if (actor.SelectedItem == null) return;
            add(4106, ((ComboBoxItem)actor.SelectedItem).Tag.ToString());
        }

        private void action_Click(object sender, RoutedEventArgs e)
        {
            var win = new WActorAction { Owner = Window.GetWindow(this) };
            if (win.ShowDialog() == true)
            {
                add(short.Parse((string)((Button)sender).Tag), win.select.ToString());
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
            var win = new TEAction1(evt.copy()) { Owner = Window.GetWindow(this) };
            if (win.ShowDialog() == true)
            {
                list.Items[list.SelectedIndex] = win.data;
            }
        }
    }
}
