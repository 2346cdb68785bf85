/*
 * Lets the user browse and edit the weapon entries held in win.ESet.setArms. The entries are shown
 * as a list, and the selected one is loaded into form controls. The handlers write each control
 * change back into the selected entry and call win.edit(). init must run first, because it stores
 * the window and the shared list. Changing the list selection goes through list_SelectionChanged
 * to initItem, which sets `now`. While isInit is true, the control handlers ignore the change
 * events fired during loading.
 */
using GarneLix.window;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Setting
{
    /// <summary>
    /// SArms.xaml 的交互逻辑
    /// </summary>
    public partial class SArms : UserControl
    {
        WSetting win;
        /// <summary>
        /// Holds the same List instance as win.ESet.setArms, so adding or removing here changes the
        /// window's data directly.
        /// </summary>
        List<Data.DSetArms> data;
        /// <summary>
        /// The entry being edited, or null when none is selected. Every change handler returns
        /// early while it is null.
        /// </summary>
        Data.DSetArms now;
        /// <summary>
        /// True only while initItem copies an entry into the controls. This stops the value-changed
        /// handlers from writing those values straight back and marking the data edited.
        /// </summary>
        bool isInit;
        /// <summary>
        /// Static, so the last selected position is shared by all instances and restored the next
        /// time init runs.
        /// </summary>
        static int oldIndex;

        public SArms()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window must be stored before listInit is called. Setting list.SelectedIndex fires
        /// list_SelectionChanged, and that handler returns early when win is null.
        /// </summary>
        public void init(WSetting win)
        {
            this.win = win;
            data = win.ESet.setArms;
            win.initAttribute(ma);
            win.initAttribute(oa);
            win.initBullet(zidan);
            listInit(oldIndex);
            list.ScrollIntoView(list.SelectedItem);
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            win.edit();
            // The new entry takes a fresh id from ESet and is appended. Selecting data.Count - 1
            // then loads it into the form.
            short id = win.ESet.MakerArmsId();
            data.Add(new Data.DSetArms(id));
            listInit(data.Count - 1);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list.SelectedItem == null || win == null)
                return;
            g1.IsEnabled = true;
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            oldIndex = list.SelectedIndex;
            initItem(lb.Tag as Data.DSetArms);
        }

        public void listInit(int index = 0)
        {
            // Clearing may raise SelectionChanged with no selected item. The handler returns early
            // in that case.
            list.Items.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem lb = new ListBoxItem();
                // The label is the id padded to four digits plus the name. For example, id 7 with
                // name "Axe" gives "0007：Axe".
                lb.Content = data[i].id.ToString("d4") + "：" + data[i].name;
                // The Tag keeps a reference to the entry itself, and later handlers read it back
                // from there.
                lb.Tag = data[i];
                list.Items.Add(lb);
            }
            list.SelectedIndex = index;
        }

        private void list_onCopy(int index)
        {
            if (list.SelectedItem == null)
                return;
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            Data.DSetArms t = lb.Tag as Data.DSetArms;
            Root.RF.SaveToClipboard(t);
        }

        private void list_onPast(int index)
        {
            Data.DSetArms t = Root.RF.LoadForClipboard<Data.DSetArms>("武器");
            if (t != null)
            {
                // The pasted copy gets a new id, so it does not share the id of the entry it was
                // copied from.
                t.id = win.ESet.MakerArmsId();
                data.Add(t);
                listInit(data.Count - 1);
                win.edit();
            }
        }

        private void list_onDel(int index)
        {
            if (list.SelectedItem == null)
                return;
            win.edit();
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            Data.DSetArms t = lb.Tag as Data.DSetArms;
            // The entry is removed by reference, and the list is rebuilt with the first item
            // selected.
            data.Remove(t);
            listInit(0);
            if (data.Count == 0)
            {
                // With nothing left to select, clearing `now` makes every change handler ignore
                // input.
                now = null;
                g1.IsEnabled = false;
            }
        }

        void initItem(Data.DSetArms data)
        {
            isInit = true;
            now = data;
            name.Text = now.name;
            msg.Text = now.msg;
            win.selectAttribute(ma, now.mainAttribute);
            win.selectAttribute(oa, now.otherAttribute);
            // updateEnabled reads now.type, so it runs after `now` is assigned.
            fw.SelectedIndex = now.type;
            updateEnabled();
            ztime.Value = now.atkInterval;
            win.selectBullet(zidan, now.bulletId);
            // The stored distance is an integer in hundredths. For example, 250 is shown as 2.50,
            // and cwidth_OnValueChanged multiplies by 100 to reverse this.
            dif.Value = (decimal)(now.atkDistance / 100d);
            win.setAnim(canim, now.atkAnimId);
            icon.Content = now.icon == "" ? Root.RF.T("[无图标]") : now.icon;
            price.Value = now.price;

            v1.Value = now.maxHP;
            v2.Value = now.maxMP;
            v3.Value = now.watk;
            v4.Value = now.wdef;
            v5.Value = now.matk;
            v6.Value = now.mdef;
            v7.Value = now.speed;
            v8.Value = now.luck;
            v9.Value = now.repel;
            v10.Value = now.bloodSucking;

            state.init(win.ESet.setState, now.cState, win);
            isInit = false;
        }

        /// <summary>
        /// All three controls start disabled. Type 0 enables dif and canim, type 1 enables zidan,
        /// and any other type leaves all three off.
        /// </summary>
        void updateEnabled()
        {
            zidan.IsEnabled = false;
            canim.IsEnabled = false;
            dif.IsEnabled = false;
            if (now.type == 0)
            {
                dif.IsEnabled = true;
                canim.IsEnabled = true;
            }
            else if (now.type == 1)
            {
                zidan.IsEnabled = true;
            }
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit)
                return;
            now.msg = msg.Text;
            win.edit();
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit)
                return;
            now.name = name.Text;
            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            // The selected item's label is updated in place instead of calling listInit, which
            // would rebuild the list and reset the selection.
            lb.Content = now.id.ToString("d4") + "：" + now.name;
            win.edit();
        }

        private void ma_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit)
                return;
            if (ma.SelectedItem == null)
                return;
            ComboBoxItem cb = ma.SelectedItem as ComboBoxItem;
            // The Tag of each item is unboxed as a short, so it must hold a boxed short.
            now.mainAttribute = (short)cb.Tag;
            win.edit();
        }

        private void oa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit)
                return;
            if (oa.SelectedItem == null)
                return;
            ComboBoxItem cb = oa.SelectedItem as ComboBoxItem;
            now.otherAttribute = (short)cb.Tag;
            win.edit();
        }

        private void fw_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit)
                return;
            // The selected position is stored as the type, so the item order must match the type
            // numbers that updateEnabled tests.
            now.type = (short)fw.SelectedIndex;
            updateEnabled();
            win.edit();
        }

        private void ztime_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            now.atkInterval = (short)ztime.Value;
            win.edit();
        }

        private void zidan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit)
                return;
            if (zidan.SelectedItem == null)
                return;
            ComboBoxItem cb = zidan.SelectedItem as ComboBoxItem;
            now.bulletId = (short)cb.Tag;
            win.edit();
        }

        private void cwidth_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            // Converting the decimal to short truncates. For example, 2.555 becomes 255.5, which
            // is stored as 255.
            now.atkDistance = (short)(dif.Value * 100);
            win.edit();
        }

        private void canim_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit)
                return;
            // The stored id is passed in and the returned id is saved. The button is then
            // refreshed to show it.
            now.atkAnimId = win.selectAnim(now.atkAnimId);
            win.setAnim(canim, now.atkAnimId);
            win.edit();
        }

        private void icon_Click(object sender, RoutedEventArgs e)
        {
            // This local `win` hides the field, which is why the end of the method uses this.win.
            WResSelect win = new WResSelect(8, now.icon != "", -1, now.icon);
            win.Owner = Window.GetWindow(this);
            if (win.ShowDialog() == true)
            {
                now.icon = win.SelectItem as string;
                // Removing the work-folder prefix keeps the path relative. For example, with
                // WorkPath "W", the path "W\icons\a.png" is stored as "icons\a.png".
                now.icon = now.icon.Replace(Root.RV.WorkPath + @"\", "");
            }
            else
            {
                // A cancelled dialog changes the icon only when isDel is set. Otherwise the old
                // icon is kept.
                if (win.isDel)
                {
                    now.icon = "";
                }
            }
            // An empty icon shows the fixed placeholder label rather than an empty button. The
            // edit flag is set whether or not the icon changed.
            icon.Content = now.icon == "" ? Root.RF.T("[无图标]") : now.icon;
            this.win.edit();
        }

        private void usermp_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            now.price = (short)price.Value;
            win.edit();
        }

        private void v1_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            // v1 through v8 are stored as int, while v9 and v10 below are cast to short.
            now.maxHP = (int)v1.Value;
            win.edit();
        }

        private void v2_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            now.maxMP = (int)v2.Value;
            win.edit();
        }

        private void v3_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            now.watk = (int)v3.Value;
            win.edit();
        }

        private void v4_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            now.wdef = (int)v4.Value;
            win.edit();
        }

        private void v5_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            now.matk = (int)v5.Value;
            win.edit();
        }

        private void v6_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            now.mdef = (int)v6.Value;
            win.edit();
        }

        private void v7_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            now.speed = (int)v7.Value;
            win.edit();
        }

        private void v8_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            now.luck = (int)v8.Value;
            win.edit();
        }

        private void v9_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            now.repel = (short)v9.Value;
            win.edit();
        }

        private void v10_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            now.bloodSucking = (short)v10.Value;
            win.edit();
        }
    }
}
