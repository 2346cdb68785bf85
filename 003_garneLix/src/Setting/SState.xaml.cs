/*
 * A WPF user control that edits the list of DSetState records held in the settings window's
 * ESet.setState. init binds the control to the window, fills both attribute combo boxes and
 * rebuilds the list box, selecting the index stored in the static oldIndex. Selecting an entry
 * runs initItem, which copies every field of that record into the inputs while isInit is raised,
 * so change handlers fired by that filling neither write back nor mark the window edited.
 * Afterwards each handler copies its input into the current record now and calls win.edit(). Add,
 * paste and delete change the shared list, rebuild the list box and re-run state.init with the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using GarneLix.Contrl;

namespace GarneLix.Setting
{
    /// <summary>
    /// 设定-全局状态
    /// </summary>
    public partial class SState : UserControl
    {
        /// <summary>
        /// Owning settings window, assigned in init; list_SelectionChanged ignores selections until
        /// it is set.
        /// </summary>
        private WSetting win;
        /// <summary>
        /// Same list object as win.ESet.setState, so Add and Remove here change the window's data
        /// directly.
        /// </summary>
        private List<DSetState> data;
        /// <summary>
        /// Record currently shown in the inputs; null until a list entry has been selected, and
        /// handlers return while it is null.
        /// </summary>
        private DSetState now;
        /// <summary>
        /// True only while initItem fills the inputs; handlers that check it skip the value changes
        /// that filling raises.
        /// </summary>
        private bool isInit;

        /// <summary>
        /// Static, so the last selected index is shared by every instance and is reselected when a
        /// new control is initialised.
        /// </summary>
        private static int oldIndex;

        public SState()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the list is used: it stores the window, which the selection handler
        /// needs before it will load a record.
        /// </summary>
        public void init(WSetting win)
        {
            this.win = win;
            win.initAttribute(mainAtt);
            win.initAttribute(otherAtt);

            data = win.ESet.setState;

            // Setting SelectedIndex inside listInit raises list_SelectionChanged, which now loads
            // the record because win is already set.
            listInit(oldIndex);
            list.ScrollIntoView(list.SelectedItem);
        }

        /// <summary>
        /// Shows the animation name for id in the anim label; id 0 or below, or an id the current
        /// resource set cannot find, shows the "none" text and leaves now.animID unchanged.
        /// </summary>
        private void setAnim(short id)
        {
            if (now == null) return;
            if (id <= 0) anim.Content = RF.T("无");
            else
            {
                DResAnimBase rab = RV.NowRes.FindResAnim(id);
                if (rab == null)
                {
                    anim.Content = RF.T("无");
                }
                else
                {
                    // Only a found animation writes its id back into the record; this write does
                    // not check isInit.
                    now.animID = rab.id;
                    anim.Content = rab.name;
                }
            }
        }

        /// <summary>
        /// Loads one record into every input; isInit is raised first and lowered last so the
        /// value-changed handlers fired by these assignments return early.
        /// </summary>
        private void initItem(DSetState data)
        {
            isInit = true;
            now = data;
            name.Text = now.name;
            msg.Text = now.msg;
            // An empty picture path is shown as the localized "none" text rather than a blank
            // label.
            pic.Content = now.pic == "" ? RF.T("无") : now.pic;
            setAnim(now.animID);
            win.selectAttribute(mainAtt, now.mainAttribute);
            win.selectAttribute(otherAtt, now.otherAttribute);
            limit.init(now.limit);

            dikang.IsChecked = now.cantResist;
            wudi.IsChecked = now.invincible;
            bati.IsChecked = now.superArmor;
            hp.IsChecked = now.cHpBool;
            // Each optional value box is enabled only when its checkbox is on, matching what the
            // click handlers do later.
            hpValue.IsEnabled = now.cHpBool;
            hpValue.Value = now.cHP;

            mp.IsChecked = now.cMpBool;
            mpValue.IsEnabled = now.cMpBool;
            mpValue.Value = now.cMP;

            speedF.IsChecked = now.cSpeedBool;
            speedFValue.IsEnabled = now.cSpeedBool;
            speedFValue.Value = now.cSpeed;

            time.Value = now.cTimes;

            r1.IsChecked = now.RelieveOutOfCombat;
            r2.IsChecked = now.RelieveTime;
            ctime.IsEnabled = now.RelieveTime;
            ctime.Value = now.RTime;

            r3.IsChecked = now.RelieveHP;
            chp.IsEnabled = now.RelieveHP;
            chp.Value = now.RHP;

            r4.IsChecked = now.RelieveMove;
            cbushu.IsEnabled = now.RelieveMove;
            cbushu.Value = now.RMove;

            maxhp.Value = now.maxHP;
            maxmp.Value = now.maxMP;

            watk.Value = now.watk;
            wdef.Value = now.wdef;

            matk.Value = now.matk;
            mdef.Value = now.mdef;

            speed.Value = now.speed;
            luck.Value = now.luck;

            crit.Value = now.crit;
            critF.Value = now.critF;
            dodge.Value = now.dodge;

            // Here the parameter data (the record) shadows the field, so this.data is the whole
            // list and data.cState is the record's own state setting.
            state.init(this.data,data.cState, win);

            isInit = false;
        }

        /// <summary>
        /// Creates a blank record with a fresh id from ESet, appends it and selects it.
        /// </summary>
        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            win.edit();

            short id = win.ESet.MakerStateId();

            data.Add(new DSetState(id));

            // Selecting the last index loads the new record through initItem, so now is the new
            // record when the next line runs.
            listInit(data.Count - 1);

            if (now != null) state.init(data,now.cState, win);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Items.Clear in listInit raises this event with no selection, and it also fires
            // before init sets win; both cases return here.
            if (list.SelectedItem == null || win == null) return;

            g1.IsEnabled = true;

            // The Tag holds the record itself, so edits made through now change the entry in the
            // shared list.
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            oldIndex = list.SelectedIndex;
            initItem(item.Tag as DSetState);
        }

        /// <summary>
        /// Rebuilds every list entry from data and then selects index, which loads that record
        /// through the selection handler.
        /// </summary>
        public void listInit(int index = 0)
        {
            list.Items.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem lb = new ListBoxItem();

                // Labels read id, a dot, then the name, for example id 3 named Poison gives
                // "3.Poison"; name_TextChanged keeps this format.
                lb.Content = data[i].id + "." + data[i].name;
                lb.Tag = data[i];
                list.Items.Add(lb);
            }
            list.SelectedIndex = index;
        }

        /// <summary>
        /// The index argument is not used; the currently selected record is what goes to the
        /// clipboard.
        /// </summary>
        private void list_onCopy(int index)
        {
            if (list.SelectedItem == null) return;

            ListBoxItem lb = list.SelectedItem as ListBoxItem;

            DSetState dt = (lb.Tag) as DSetState;

            RF.SaveToClipboard(dt);
        }

        private void list_onPast(int index)
        {
            // Reads a DSetState stored under the "SetState" clipboard key; nothing happens when it
            // returns null.
            DSetState dt = RF.LoadForClipboard<DSetState>("SetState");

            if (dt != null)
            {
                // The pasted record gets a newly made id so it does not share the id of the record
                // it was copied from.
                dt.id = win.ESet.MakerStateId();

                data.Add(dt);

                listInit(data.Count - 1);

                win.edit();

                if (now != null) state.init(data,now.cState, win);
            }
        }

        /// <summary>
        /// Removes the selected record by reference, then rebuilds the list and selects the first
        /// entry.
        /// </summary>
        private void list_onDel(int index)
        {
            if (list.SelectedItem == null) return;

            win.edit();

            ListBoxItem lb = list.SelectedItem as ListBoxItem;

            DSetState dt = (lb.Tag) as DSetState;

            data.Remove(dt);

            listInit(0);

            if (now != null) state.init(data,now.cState, win);
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.msg = msg.Text;
        }

        /// <summary>
        /// Besides storing the name, it refreshes the list label in the "id.name" format and passes
        /// the new name to the state control through changeText.
        /// </summary>
        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.name = name.Text;

            ListBoxItem lb = list.SelectedItem as ListBoxItem;
            if (lb != null) lb.Content = now.id + "." + now.name;
            win.edit();

            state.changeText(now.id, now.name);
           
        }

        private void dikang_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            now.cantResist = dikang.IsChecked.Value;
            win.edit();
        }

        private void wudi_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            now.invincible = wudi.IsChecked.Value;
            win.edit();
        }

        /// <summary>
        /// Turning the checkbox on or off also enables or disables hpValue, the box holding the
        /// value it controls.
        /// </summary>
        private void hp_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            now.cHpBool = hp.IsChecked.Value;
            hpValue.IsEnabled = now.cHpBool;
            win.edit();
        }

        private void mp_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            now.cMpBool = mp.IsChecked.Value;
            mpValue.IsEnabled = now.cMpBool;
            win.edit();
        }

        private void speedF_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            now.cSpeedBool = speedF.IsChecked.Value;
            speedFValue.IsEnabled = now.cSpeedBool;
            win.edit();
        }

        /// <summary>
        /// The number box value is narrowed to short before being stored in the record.
        /// </summary>
        private void hpValue_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.cHP = (short)hpValue.Value;
            win.edit();
        }

        private void mpValue_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.cMP = (short)mpValue.Value;
            win.edit();
        }

        private void speedFValue_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.cSpeed = (short)speedFValue.Value;
            win.edit();
        }

        private void time_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.cTimes = (short)time.Value;
            win.edit();
        }

        private void r1_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            now.RelieveOutOfCombat = r1.IsChecked.Value;
            win.edit();
        }

        /// <summary>
        /// The relieve-by-time checkbox gates the ctime box the same way r3 gates chp and r4 gates
        /// cbushu.
        /// </summary>
        private void r2_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            now.RelieveTime = r2.IsChecked.Value;
            ctime.IsEnabled = now.RelieveTime;
            
            win.edit();
        }

        private void r3_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            now.RelieveHP = r3.IsChecked.Value;
            chp.IsEnabled = now.RelieveHP;
            win.edit();
        }

        private void r4_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            now.RelieveMove = r4.IsChecked.Value;
            cbushu.IsEnabled = now.RelieveMove;
            win.edit();
        }

        private void ctime_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.RTime = (short)ctime.Value;
            win.edit();
        }

        private void chp_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.RHP = (short)chp.Value;
            win.edit();
        }

        private void cbushu_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.RMove = (short)cbushu.Value;
            win.edit();
        }

        private void maxhp_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.maxHP = (short)maxhp.Value;
            win.edit();
        }

        private void maxmp_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.maxMP = (short)maxmp.Value;
            win.edit();
        }

        private void dodge_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.dodge = (short)dodge.Value;
            win.edit();
        }

        private void watk_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.watk = (short)watk.Value;
            win.edit();
        }

        private void wdef_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.wdef = (short)wdef.Value;
            win.edit();
        }

        private void crit_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.crit = (short)crit.Value;
            win.edit();
        }

        private void matk_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.matk = (short)matk.Value;
            win.edit();
        }

        private void mdef_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.mdef = (short)mdef.Value;
            win.edit();
        }

        private void critF_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.critF = (short)critF.Value;
            win.edit();
        }

        private void speed_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.speed = (short)speed.Value;
            win.edit();
        }

        private void luck_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.luck = (short)luck.Value;
            win.edit();
        }

        /// <summary>
        /// Opens the animation picker with the current id and whether one is set; OK stores the
        /// chosen id, a non-OK close with isDel clears it to 0, and any other close keeps it.
        /// </summary>
        private void anim_Click(object sender, RoutedEventArgs e)
        {
            if (now == null) return;
            WAnimSelect ws = new WAnimSelect(now.animID, now.animID > 0);
            ws.Owner = Window.GetWindow(this);
            if (ws.ShowDialog() == true)
            {
                now.animID = ws.SelectId;
            }
            else
            {
                if (ws.isDel)
                {
                    now.animID = 0;
                }
            }
            // The label is refreshed and the window marked edited whichever way the dialog closed.
            setAnim(now.animID);
            win.edit();
        }

        private void mainAtt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit) return;
            if (mainAtt.SelectedItem == null) return;
            ComboBoxItem cb = mainAtt.SelectedItem as ComboBoxItem;
            // The unboxing cast needs the item's Tag to be a boxed short; any other Tag type
            // throws InvalidCastException.
            now.mainAttribute = (short)cb.Tag;

            win.edit();
        }

        private void otherAtt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit) return;
            if (otherAtt.SelectedItem == null) return;
            ComboBoxItem cb = otherAtt.SelectedItem as ComboBoxItem;
            now.otherAttribute = (short)cb.Tag;

            win.edit();
        }

        private void limit_onSelect(object obj)
        {
            if (now == null || isInit) return;
            // The limit control passes the chosen value as object, which is cast back to
            // DSetState.DSetStateLimit.
            now.limit = (DSetState.DSetStateLimit)obj;
            win.edit();
        }

        /// <summary>
        /// Click is raised by user interaction, so setting IsChecked inside initItem does not run
        /// this handler.
        /// </summary>
        private void bati_Click(object sender, RoutedEventArgs e)
        {
            now.superArmor = bati.IsChecked.Value;
            win.edit();
        }

        /// <summary>
        /// Opens the resource picker on the current picture; the second argument tells it whether a
        /// picture is already set.
        /// </summary>
        private void pic_Click(object sender, RoutedEventArgs e)
        {
            WResSelect sel = new WResSelect(8, now.pic != "", -1, now.pic);
            sel.Owner = Window.GetWindow(this);
            if (sel.ShowDialog() == true)
            {
                now.pic = sel.SelectItem as string;
                // Every occurrence of the work path plus a backslash is removed, so for WorkPath
                // C:\Game the choice C:\Game\Pics\a.png is stored as Pics\a.png.
                now.pic = now.pic.Replace(RV.WorkPath + @"\", "");
            }
            else
            {
                if (sel.isDel)
                {
                    // A non-OK close with isDel clears the picture, and the label then falls back
                    // to the "none" text.
                    now.pic = "";
                }
            }
            pic.Content = now.pic == "" ? RF.T("无") : now.pic;
            win.edit();
        }
    }
}
