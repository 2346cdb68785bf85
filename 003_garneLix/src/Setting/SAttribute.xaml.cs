using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Setting
{
    /// <summary>
    /// 设定-攻防均衡表
    /// </summary>
    public partial class SAttribute : UserControl
    {
        private WSetting win;
        private List<DSetAttribute> data;
        private DSetAttribute now;
        private bool isInit;
        private static int oldIndex;

        public SAttribute()
        {
            InitializeComponent();
        }

        public void init(WSetting win)
        {
            this.win = win;
            data = win.ESet.setAttribute;
            listInit(oldIndex);
            list.ScrollIntoView(list.SelectedItem);
        }

        public void listInit(int index = 0)
        {
            list.Items.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem lb = new ListBoxItem();
                lb.Content = data[i].id.ToString("d4") + "：" + data[i].name;
                lb.Tag = data[i];
                list.Items.Add(lb);
            }
            list.SelectedIndex = index;
        }

        private void initItem(DSetAttribute data)
        {
            isInit = true;
            now = data;
            name.Text = now.name;
            msg.Text = now.msg;
            MakerList(atk, now.atk, false);
            MakerList(def, now.def, true);
            isInit = false;
        }

        //每个属性一行，未设定的按100%
        private void MakerList(StackPanel panel, Dictionary<short, short> hash, bool tag)
        {
            panel.Children.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                DSetAttribute item = data[i];
                iFSetContrl1 ctrl = new iFSetContrl1(item.name, hash.ContainsKey(item.id) ? hash[item.id] : (short)100, item.id);
                ctrl.tag = tag;
                ctrl.onSelect += Ctrl_onSelect;
                panel.Children.Add(ctrl);
            }
        }

        private void Ctrl_onSelect(short num, short id, bool tag)
        {
            if (now == null || isInit) return;
            Dictionary<short, short> hash = tag ? now.def : now.atk;
            hash[id] = num;
            win.edit();
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            win.edit();
            data.Add(new DSetAttribute(win.ESet.MakerAttributeId()));
            listInit(data.Count - 1);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list.SelectedItem == null || win == null) return;
            g1.IsEnabled = true;
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            oldIndex = list.SelectedIndex;
            initItem(lb.Tag as DSetAttribute);
        }

        private void list_onCopy(int index)
        {
            if (list.SelectedItem == null) return;
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            RF.SaveToClipboard(lb.Tag as DSetAttribute);
        }

        private void list_onPast(int index)
        {
            DSetAttribute t = RF.LoadForClipboard<DSetAttribute>("属性");
            if (t != null)
            {
                t.id = win.ESet.MakerAttributeId();
                data.Add(t);
                listInit(data.Count - 1);
                win.edit();
            }
        }

        private void list_onDel(int index)
        {
            if (list.SelectedItem == null) return;
            win.edit();
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            data.Remove(lb.Tag as DSetAttribute);
            listInit(0);
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.name = name.Text;
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            if (lb != null) lb.Content = now.id.ToString("d4") + "：" + now.name;
            win.edit();
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.msg = msg.Text;
            win.edit();
        }
    }
}
