/*
 * Edits the skill definitions in the settings window's `ESet.setSkill` list. `init` fills the
 * shared combo boxes through the window's helpers and builds the list. Choosing a list item copies
 * that skill into every control through `initItem`. Each control handler writes its value back to
 * the selected skill (`now`) and calls `win.edit()`. `data` holds the same list reference as
 * `win.ESet.setSkill`, so adding, pasting or deleting changes the window's settings data directly.
 * `isInit` blocks write-back while `initItem` fills the controls, because setting a control's
 * value can raise its change handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace GarneLix.Setting
{
    /// <summary>
    /// SSkill.xaml 的交互逻辑
    /// </summary>
    public partial class SSkill : UserControl
    {
        /// <summary>
        /// Settings window that owns the skill list and the helpers for attributes, bullets, events
        /// and animations. It is null until `init` runs.
        /// </summary>
        private window.WSetting win;
        private List<DSetSkill> data;
        /// <summary>
        /// Skill shown in the editor. It stays null until the first list selection, which is why
        /// most handlers check it first.
        /// </summary>
        private DSetSkill now;
        /// <summary>
        /// True only while `initItem` copies the skill into controls, so the change handlers it
        /// triggers do not write the values back or mark an edit.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// Static, so the last selected index is shared by all instances and the list reopens on
        /// that item the next time `init` runs.
        /// </summary>
        private static int oldIndex = 0;
        public SSkill()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before use. It binds the window and the skill list, then builds the list and
        /// selects the remembered item.
        /// </summary>
        public void init(window.WSetting win)
        {
            this.win = win;
            // When `gameType` is 1, `tt1` and the `fukong` number box are hidden.
            if (RV.NowProject.gameType == 1)
            {
                tt1.Visibility = Visibility.Collapsed;
                fukong.Visibility = Visibility.Collapsed;
            }
            data = win.ESet.setSkill;
            // The combo boxes are filled before `listInit`, because the selection it makes loads
            // the skill through `initItem`, which selects values in these combos.
            win.initAttribute(ma);
            win.initAttribute(oa);
            win.initBullet(zidan);
            win.initEvent(@event);
            listInit(oldIndex);
            list.ScrollIntoView(list.SelectedItem);
            // `ranim` and its label stay at their designer visibility unless `DSet.code` is at
            // least 17.
            if (DSet.code >= 17)
            {
                ranim.Visibility = Visibility.Visible;
                ranim_text.Visibility = Visibility.Visible;
            }
        }

        #region 列表处理
        /// <summary>
        /// Gets a new id from `MakerSkillId`, appends a skill with that id, and rebuilds the list
        /// with the new last item selected, so the new skill opens in the editor.
        /// </summary>
        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            win.edit();
            short  id = win.ESet.MakerSkillId();
            data.Add(new DSetSkill(id ));
            listInit(data.Count - 1);
        }
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // `Items.Clear` in `listInit` leaves no selection, and `win` is null before `init`;
            // both cases return here without loading anything.
            if (list.SelectedItem == null || win == null) return;
            g1.IsEnabled = true;
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            oldIndex = list.SelectedIndex;
            initItem(item.Tag as DSetSkill);
        }

        /// <summary>
        /// Rebuilds every list entry from `data`. Each label is the id padded to three digits plus
        /// the name, so id 7 named "Fire" reads "007. Fire". `Tag` keeps the skill object itself,
        /// so a selection edits the stored instance.
        /// </summary>
        public void listInit(int index = 0)
        {
            list.Items.Clear();

            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = data[i].id.ToString("000") +". "+data[i].name;
                item.Tag = data[i];
                list.Items.Add(item);
            }
            // After `Clear` the list has no selection, so setting a valid index here raises
            // `SelectionChanged`, which loads that skill.
            list.SelectedIndex = index;
        }
        private void list_onCopy(int index)
        {
            if (list.SelectedItem == null) return;
            ListBoxItem listItem = list.SelectedItem as ListBoxItem;
            DSetSkill item = listItem.Tag as DSetSkill;
            // Hands the selected skill to `RF.SaveToClipboard`; with nothing selected, nothing is
            // copied.
            RF.SaveToClipboard(item);
        }
        private void list_onPast(int index)
        {
            // Reads a skill back from the clipboard through `RF` under the "skill" key. A null
            // result means there was nothing to paste, and the list is left as it was.
            DSetSkill data2 = RF.LoadForClipboard<DSetSkill>("skill");
            if (data2 != null)
            {
                // The pasted skill gets a fresh id from `MakerSkillId` instead of the id it was
                // copied with.
                data2.id = win.ESet.MakerSkillId();
                data.Add(data2);

                listInit(data.Count - 1);
                win.edit();
            }
        }
        /// <summary>
        /// Removes the selected skill object from `data` and rebuilds the list with the first entry
        /// selected.
        /// </summary>
        private void list_onDel(int index)
        {
            if (list.SelectedItem == null) return;
            win.edit();
            ListBoxItem listItem = list.SelectedItem as ListBoxItem;
            DSetSkill item = listItem.Tag as DSetSkill;
            data.Remove(item);
            listInit(0);
        }
        #endregion
        /// <summary>
        /// Sets `isInit` before any control is touched and clears it at the end, so the change
        /// events raised by these assignments return early instead of writing back.
        /// </summary>
        private void initItem(DSetSkill data)
        {
            isInit = true;
            now = data;
            name.Text = now.name;
            msg.Text = now.msg;
            win.selectAttribute(ma, now.mainAttribute);
            win.selectAttribute(oa, now.otherAttribute);
            cd.Value = now.cd;
            fw.SelectedIndex = now.userType;
            // Called right after `fw` is set, so the enabled controls match the skill's `userType`
            // before the rest is loaded.
            updateEnabled();
            win.setAnim(uanim, now.userAnim);
            win.selectBullet(zidan, now.bullet);
            ztimes.Value = now.launchTimes;
            ztime.Value = now.launchInterval;

            win.setAnim(ranim, now.rectAnim);
            win.setAnim(canim, now.triggerAnim);
            // `icon` is stored relative to `RV.WorkPath`, so the path is prefixed before the image
            // is loaded.
            icon.initBackground(RF.LoadBitmapImage(RV.WorkPath + now.icon,0,0), 10, 40, 40);
            win.selectEvent(@event, now.eventId);
            usermp.Value = now.useMp;
            jitui.Value = now.repel;
            fukong.Value = now.fly;
            // Action labels come from the lookup that matches `gameType` 0 or 1; any other value
            // leaves both labels unchanged.
            if (RV.NowProject.gameType == 0)
            {
                action1.text.Text = RI.GET_GAME_ACTION_TYPE(now.readyAction);
                action2.text.Text = RI.GET_GAME_ACTION_TYPE(now.doAction);
            }
            else if (RV.NowProject.gameType == 1)
            {
                action1.text.Text = RI.GET_GAME_ACTION_TYPE_ARPG(now.readyAction);
                action2.text.Text = RI.GET_GAME_ACTION_TYPE_ARPG(now.doAction);
            }
            c2.IsChecked = now.lockDirection;
            c3.IsChecked = now.superArmor;
            c5.IsChecked = now.selectRect;
            v1.Value = now.pow;
            v2.Value = now.dispersed;
            v3.Value = now.maxHP;
            v4.Value = now.maxMP;
            v5.Value = now.Hp;
            v6.Value = now.Mp;
            v7.Value = now.watk;
            v8.Value = now.wdef;
            v9.Value = now.matk;
            v10.Value = now.mdef;
            v11.Value = now.speed;
            v12.Value = now.luck;

            longtime.Value = now.moveTime;
            moveX.Value = now.moveX;
            moveY.Value = now.moveY;

            state.init(win.ESet.setState, now.cState, win);
            // The trigger rectangle is shown as "x,y,width,height"; for example, 10, 20, 64 and 32
            // show as "10,20,64,32".
            csize.Content = now.triggerX.ToString() + ","+
                            now.triggerY.ToString() + "," +
                            now.triggerWidth.ToString() + "," +
                            now.triggerHeight.ToString();

            isInit = false;
        }
        /// <summary>
        /// Disables every type-dependent control, then enables the set for `userType`. 0 leaves
        /// them all disabled, 1 enables only `uanim`, and 2 or 9 add `zidan` and `ztimes`. Any
        /// other value of 3 or more enables the area controls. 9 is tested before the `&gt;= 3`
        /// branch, so it gets the bullet controls.
        /// </summary>
        private void updateEnabled()
        {
            uanim.IsEnabled = false;
            zidan.IsEnabled = false;
            ztimes.IsEnabled = false;
            canim.IsEnabled = false;
            csize.IsEnabled = false;
            c5.IsEnabled = false;
            ranim.IsEnabled = false;
            if (now.userType == 1)
            {
                //单体
                uanim.IsEnabled = true;
            }
            else if (now.userType == 2 || now.userType == 9)
            {

                uanim.IsEnabled = true;
                //发射&随机
                zidan.IsEnabled = true;
                ztimes.IsEnabled = true;
            }
            else if (now.userType >= 3)
            {
                //全屏 || 范围
                uanim.IsEnabled = true;
                canim.IsEnabled = true;
                csize.IsEnabled = true;
                ranim.IsEnabled = true;
                c5.IsEnabled = true;
            }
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
            ListBoxItem listItem = list.SelectedItem as ListBoxItem;
            // Updates only the selected list label instead of rebuilding the list, so the
            // selection and scroll position stay as they are.
            if (listItem != null) listItem.Content = now.id.ToString("000") + ". " + now.name;
            win.edit();
        }

        private void ma_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit) return;
            if (ma.SelectedItem == null) return;
            ComboBoxItem item = ma.SelectedItem as ComboBoxItem;
            // The unboxing cast needs each item's `Tag` to hold a boxed `short`; any other boxed
            // type throws here.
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

        private void cd_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            // `cd` is stored as an `int`, while the other number fields in this control are
            // narrowed to `short`.
            now.cd =(int)cd.Value;
            win.edit();
        }

        private void fw_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit) return;
            // `userType` is the position in `fw`, so the order of `fw`'s items defines the type
            // codes checked in `updateEnabled`.
            now.userType = (short)fw.SelectedIndex;
            updateEnabled();
            win.edit();
        }
        private void uanim_Click(object sender, RoutedEventArgs e)
        {
            // `selectAnim` gets the current animation and returns the one to store; the button is
            // then redrawn from it.
            now.userAnim = win.selectAnim(now.userAnim);
            win.setAnim(uanim, now.userAnim);
            win.edit();
        }

        private void zidan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit) return;
            if (zidan.SelectedItem == null) return;
            ComboBoxItem item = zidan.SelectedItem as ComboBoxItem;
            now.bullet = (short)item.Tag;
            win.edit();
        }

        private void ztimes_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.launchTimes = (short)ztimes.Value;
            win.edit();
        }

        private void ztime_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.launchInterval = (short)ztime.Value;
            win.edit();
        }

        private void canim_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            // Same pattern as `uanim_Click`, applied to the trigger animation and the `canim`
            // button.
            now.triggerAnim = win.selectAnim(now.triggerAnim);
            win.setAnim(canim, now.triggerAnim);
            win.edit();
        }


        private void cwidth_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit)
            {
                return;
            }
        }

        private void cheight_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit)
            {
                return;
            }
        }

        private void icon_Click(object sender, RoutedEventArgs e)
        {
        }

        private void event_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit) return;
            if (@event.SelectedItem == null) return;
            ComboBoxItem item = @event.SelectedItem as ComboBoxItem;
            now.eventId = (short)item.Tag;
            win.edit();
        }

        private void usermp_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.useMp = (short)usermp.Value;
            win.edit();
        }

        private void jitui_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.repel = (short)jitui.Value;
            win.edit();
        }

        private void v1_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.pow = (short)v1.Value;
            win.edit();
        }

        private void v2_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.dispersed = (short)v2.Value;
            win.edit();
        }

        private void v3_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.maxHP = (short)v3.Value;
            win.edit();
        }

        private void v4_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.maxMP = (short)v4.Value;
            win.edit();
        }

        private void v5_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.Hp = (short)v5.Value;
            win.edit();
        }

        private void v6_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.Mp = (short)v6.Value;
            win.edit();
        }

        private void v7_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.watk = (short)v7.Value;
            win.edit();
        }

        private void v8_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.wdef = (short)v8.Value;
            win.edit();
        }

        private void v9_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.matk = (short)v9.Value;
            win.edit();
        }

        private void v10_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.mdef = (short)v10.Value;
            win.edit();
        }

        private void v11_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.speed = (short)v11.Value;
            win.edit();
        }

        private void v12_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.luck = (short)v12.Value;
            win.edit();
        }

        private void action1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void c1_Click(object sender, RoutedEventArgs e)
        {

            win.edit();
        }

        private void c2_Click(object sender, RoutedEventArgs e)
        {
            // `IsChecked` is a nullable `bool`, and the cast reads its value before storing it.
            now.lockDirection =(bool) c2.IsChecked;
            win.edit();
        }

        private void c3_Click(object sender, RoutedEventArgs e)
        {
            now.superArmor = (bool)c3.IsChecked;
            win.edit();
        }

        private void c4_Click(object sender, RoutedEventArgs e)
        {
            win.edit();
        }

        private void fukong_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.fly = (short)fukong.Value;
            win.edit();
        }

        private void c5_Click(object sender, RoutedEventArgs e)
        {
            now.selectRect = (bool)c5.IsChecked;
            win.edit();
        }
        private void move_Click(object sender, RoutedEventArgs e)
        {

            // The move editor gets the skill object and the window. The edit is marked after the
            // dialog closes, whatever its result.
            SWSkillMove w = new SWSkillMove(now, win);
            w.Owner = Window.GetWindow(this);
            w.ShowDialog();
            win.edit();
        }

        private void Csize_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            // The dialog starts from the current trigger rectangle. Values are copied back and the
            // label redrawn only when it returns true; cancelling leaves the skill unchanged.
            window.WSelectRect w = new window.WSelectRect(now.triggerX, now.triggerY, now.triggerWidth, now.triggerHeight);
            w.Owner = Window.GetWindow(this);
            var result = w.ShowDialog();
            if (result == true)
            {
                now.triggerX = (short)w.numX;
                now.triggerY = (short)w.numY;
                now.triggerWidth = (short)w.numWidth;
                now.triggerHeight = (short)w.numHeight;
                csize.Content = now.triggerX.ToString() + "," +
                            now.triggerY.ToString() + "," +
                            now.triggerWidth.ToString() + "," +
                            now.triggerHeight.ToString();
                win.edit();
            }
        }

        private void longtime_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.moveTime = (short)longtime.Value;
            win.edit();
        }
        private void moveX_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.moveX = (short)moveX.Value;
            win.edit();
        }
        private void moveY_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            now.moveY = (short)moveY.Value;
            win.edit();
        }
        private void iFPicBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the resource picker, passing whether an icon is set and the current icon path.
            window.WResSelect wdt = new window.WResSelect(8,now.icon !="",-1,now.icon);
            wdt.Owner = Window.GetWindow(this);
            Nullable<Boolean> result = wdt.ShowDialog();
            if (result == true)
            {
                now.icon =  wdt.SelectItem as string;
                // The image is loaded from the full path that was picked. `WorkPath` is then
                // stripped, so the stored path is relative again, matching how `initItem` loads
                // it.
                icon.initBackground(RF.LoadBitmapImage(now.icon, 0, 0),10, -1, -1);
                now.icon = now.icon.Replace(RV.WorkPath, "");
            }
            else
            {
                // Without a confirmed pick, the icon is cleared only when the picker reports a
                // deletion.
                if (wdt.isDel)
                {
                    now.icon = "";
                    icon.none();
                }
            }
            // Marks an edit on every exit from the picker, including a plain cancel.
            win.edit();
        }

        private void action2_onSelect(int index)
        {
            if (now == null || isInit) return;
            // The index chosen in the action picker is stored directly as the `doAction` code.
            now.doAction = (short)index;
            win.edit();
        }

        private void action1_onSelect(int index)
        {
            if (now == null || isInit) return;
            // The index chosen in the action picker is stored directly as the `readyAction` code.
            now.readyAction = (short)index;
            win.edit();
        }

        private void ranim_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            // Same pattern as `canim_Click`, applied to the area animation and the `ranim` button.
            now.rectAnim = win.selectAnim(now.rectAnim);
            win.setAnim(ranim, now.rectAnim);
            win.edit();
        }
    }
}
