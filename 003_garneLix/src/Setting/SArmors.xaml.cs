/*
 * A WPF user control that edits the armor list held by the owning settings window. init binds it
 * to win.ESet.setArmor, fills the type combo and rebuilds the list at the last remembered index.
 * Selecting an entry loads that armor into the form through initItem, which raises isInit so that
 * change handlers ignore the events the form fires while it is being filled. After that, each
 * handler writes one control's value back into the current armor (now) and calls win.edit(). Add,
 * paste and delete change data directly, then rebuild the list with listInit.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GarneLix.Setting
{
    /// <summary>
    /// SArmors.xaml 的交互逻辑
    /// </summary>
    public partial class SArmors : System.Windows.Controls.UserControl
    {

        private WSetting win;
        /// <summary>
        /// The same list object as win.ESet.setArmor, so Add and Remove here change the window's
        /// settings directly.
        /// </summary>
        private List<DSetArmor> data;
        /// <summary>
        /// The armor shown in the form. It is null before the first selection and after a delete,
        /// and most handlers return early while it is null.
        /// </summary>
        private DSetArmor now;
        /// <summary>
        /// True only while initItem copies an armor into the controls.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Static, so it is shared by every instance and outlives a re-created control; init
        /// reopens the list at this index.
        /// </summary>
        private static int oldIndex = 0;

        public SArmors()
        {
            InitializeComponent();
        }

        public void init(WSetting win)
        {
            this.win = win;
            this.data = win.ESet.setArmor;
            win.initAttribute(ma);
            win.initAttribute(oa);
            fw.Items.Clear();

            // Entries are numbered from 1, for example parts ["a","b"] gives "1.a" and "2.b".
            // Position i stands for armor type i, because fw_SelectionChanged stores SelectedIndex
            // as the type.
            if (win.ESet.setAll.parts != null)
            {
                for (int i = 0; i < win.ESet.setAll.parts.Count; i++)
                {
                    string item = win.ESet.setAll.parts[i];
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Content = (i + 1) + "." + item;
                    fw.Items.Add(cbi);
                }
            }
            else
            {
                string[] items = {
                   RF.T("普通"),
                   RF.T("轻盔"),
                   RF.T("重盔"),
                   RF.T("法师")
                };
                for (int i = 0; i < items.Length; i++)
                {
                    string item = items[i];
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Content = (i + 1) + "." + item;
                    fw.Items.Add(cbi);
                }
            }

            // Setting SelectedIndex inside listInit raises list_SelectionChanged, which loads that
            // armor into the form.
            listInit(oldIndex);
            list.ScrollIntoView(list.SelectedItem);
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            win.edit();
            // The new armor gets a fresh id and is appended. Rebuilding at Count - 1 selects it,
            // which loads it into the form.
            short id = win.ESet.MakerArmorId();
            data.Add(new DSetArmor(id));
            listInit(data.Count - 1);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // win is null until init runs, and clearing the items in listInit leaves no selection;
            // both cases return here.
            if (list.SelectedItem == null || win == null) return;
            g1.IsEnabled = true;
            ListBoxItem lbi = list.SelectedItem as ListBoxItem;
            // Remembered so the next init reopens on this entry.
            oldIndex = list.SelectedIndex;
            initItem(lbi.Tag as DSetArmor);
        }

        public void listInit(int index = 0)
        {
            // The list is rebuilt from scratch. Each entry's Tag holds the armor object itself, so
            // handlers get it back without searching. Content reads "id.name", for example id 3
            // with name "Cloak" gives "3.Cloak".
            list.Items.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = data[i].id + "." + data[i].name;
                item.Tag = data[i];
                list.Items.Add(item);
            }
            list.SelectedIndex = index;
        }

        private void list_onCopy(int index)
        {
            if (list.SelectedItem == null)
                return;

            ListBoxItem lbi = list.SelectedItem as ListBoxItem;
            DSetArmor item = lbi.Tag as DSetArmor;
            RF.SaveToClipboard(item);
        }

        private void list_onPast(int index)
        {
            // When the clipboard yields nothing, nothing changes. A pasted armor gets a new id so
            // that it does not share the copied armor's id.
            DSetArmor p = RF.LoadForClipboard<DSetArmor>("iFArmor");
            if (p != null)
            {
                p.id = win.ESet.MakerArmorId();
                data.Add(p);
                listInit(data.Count - 1);
                win.edit();
            }
        }

        private void list_onDel(int index)
        {
            if (list.SelectedItem == null)
                return;

            win.edit();
            ListBoxItem lbi = list.SelectedItem as ListBoxItem;
            DSetArmor item = lbi.Tag as DSetArmor;
            // The armor is removed by reference. now is cleared and g1 disabled so the form cannot
            // write to the removed armor until list_SelectionChanged enables it again.
            data.Remove(item);
            now = null;
            g1.IsEnabled = false;
            listInit(0);

        }

        private void initItem(DSetArmor data)
        {
            // isInit is raised before the controls are set and lowered only after MakerSList.
            // Without it, every assignment below would fire a handler that writes back and marks
            // the settings edited.
            isInit = true;
            now = data;
            name.Text = now.name;
            msg.Text = now.msg;
            win.selectAttribute(ma, now.mainAttribute);
            win.selectAttribute(oa, now.otherAttribute);
            fw.SelectedIndex = now.type;
            c1.IsChecked = now.useMp;
            // The amount boxes are enabled only when their checkbox is on, which matches c1_Click
            // and c2_Click.
            n1.IsEnabled = now.useMp;
            n1.Value = now.useMpValue;
            c2.IsChecked = now.useMoney;
            n2.IsEnabled = now.useMoney;
            n2.Value = now.useMoneyValue;
            // An empty icon string shows the default-icon label instead.
            icon.Content = now.icon == "" ? RF.T("默认图标") : now.icon;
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
            // States with no entry in cState start at 0.
            MakerSList(state, now.cState, 0, true);
            isInit = false;
        }

        /// <summary>
        /// Adds one iFSetContrl1 for each entry in setState. Each control starts at the value
        /// stored under that state's id in hash, or at the fallback value otherwise. For example,
        /// hash {2:5} with state ids 1 and 2 gives controls at 0 and 5.
        /// </summary>
        private void MakerSList(StackPanel panel, Dictionary<short, short> hash, short value, bool tag)
        {
            state.Children.Clear();
            for (int i = 0; i < win.ESet.setState.Count; i++)
            {
                iFSetContrl1 ctrl = null;
                DSetState item = win.ESet.setState[i];

                if (hash.ContainsKey(item.id))
                { ctrl = new iFSetContrl1(item.name, hash[item.id], item.id); }
                else
                { ctrl = new iFSetContrl1(item.name, value, item.id); }
                ctrl.onSelect += new iFSetContrl1.iFDelegate(Ctrl_onSelect);
                panel.Children.Add(ctrl);
            }
        }

        private void Ctrl_onSelect(short num, short id, bool tag)
        {
            // Inserts or overwrites, so a state gets a cState entry only after its control reports
            // a value.
            if (now.cState.ContainsKey(id))
            {
                now.cState[id] = num;
            }
            else
            {
                now.cState.Add(id, num);
            }
            win.edit();
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.msg = msg.Text;
            win.edit();
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.name = name.Text;
            // The selected entry's text is updated in place rather than rebuilding the list, which
            // keeps the selection and avoids reloading the form.
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            item.Content = now.id + "." + now.name;
            win.edit();
        }

        private void ma_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit) return;
            if (ma.SelectedItem == null) return;
            ComboBoxItem item = ma.SelectedItem as ComboBoxItem;
            // Unboxing requires the item's Tag to hold a boxed short; any other type makes the
            // cast throw.
            now.mainAttribute = (short)item.Tag;
            win.edit();
        }

        private void oa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit) return;
            if (oa.SelectedItem == null) return;
            ComboBoxItem item = oa.SelectedItem as ComboBoxItem;
            now.otherAttribute = (short)item.Tag;
            win.edit();
        }

        private void icon_Click(object sender, RoutedEventArgs e)
        {
            // On OK, the chosen path is stored relative to the icon folder, for example WorkPath +
            // "/Picture/icon/a.png" becomes "a.png". On cancel, isDel clears the icon. The label
            // refresh and win.edit() run in both cases.
            WResSelect wrs = new WResSelect(8, now.icon != "", -1, now.icon);
            wrs.Owner = Window.GetWindow(this);
            if (wrs.ShowDialog() == true)
            {
                now.icon = wrs.SelectItem as string;
                now.icon = now.icon.Replace(RV.WorkPath + "/Picture/icon/", "");
            }
            else
            {
                if (wrs.isDel)
                {
                    now.icon = "";
                }
            }
            icon.Content = now.icon == "" ? RF.T("默认图标") : now.icon;
            win.edit();
        }

        private void usermp_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            // This handler stores the price box, not an MP value.
            now.price = (short)price.Value;
            win.edit();
        }

        private void v1_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            // The stat boxes map in order: v1 to maxHP through v9 to repel. repel and price are
            // cast to short, the rest to int.
            now.maxHP = (int)v1.Value;
            win.edit();
        }

        private void v2_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.maxMP = (int)v2.Value;
            win.edit();
        }

        private void v3_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.watk = (int)v3.Value;
            win.edit();
        }

        private void v4_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.wdef = (int)v4.Value;
            win.edit();
        }

        private void v5_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.matk = (int)v5.Value;
            win.edit();
        }

        private void v6_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.mdef = (int)v6.Value;
            win.edit();
        }

        private void v7_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.speed = (int)v7.Value;
            win.edit();
        }

        private void v8_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.luck = (int)v8.Value;
            win.edit();
        }

        private void v9_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.repel = (short)v9.Value;
            win.edit();
        }

        private void c1_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the value handlers, this has no now or isInit guard; it stores the flag and
            // toggles n1 to match.
            now.useMp = c1.IsChecked.Value;
            n1.IsEnabled = now.useMp;
            win.edit();
        }

        private void c2_Click(object sender, RoutedEventArgs e)
        {
            now.useMoney = c2.IsChecked.Value;
            n2.IsEnabled = now.useMoney;
            win.edit();
        }

        private void c3_Click(object sender, RoutedEventArgs e)
        {
            // Marks the settings edited without storing any field; n3 and n4 below do the same.
            win.edit();
        }

        private void n1_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.useMpValue = (short)n1.Value;
            win.edit();
        }

        private void n2_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.useMoneyValue = (short)n2.Value;
            win.edit();
        }

        private void n3_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            win.edit();
        }

        private void n4_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            win.edit();
        }

        private void fw_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit) return;
            // A cleared combo reports -1, which is skipped so the type is never set to -1.
            if (fw.SelectedIndex < 0) return;
            now.type = (short)fw.SelectedIndex;
            win.edit();
        }
    }
}
