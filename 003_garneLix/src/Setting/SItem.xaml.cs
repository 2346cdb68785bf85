/*
 * Edits the list of DSetItem records taken from win.ESet.setItem: it lists them, loads the
 * selected one into the form fields, and writes each field change back to that record before
 * calling win.edit(). init must run first, because it binds the window, fills the attribute,
 * bullet and event combo boxes, and builds the list. Selecting a row calls initItem, which sets
 * isInit so that the change handlers fired by its own assignments neither write back nor mark the
 * data edited. Add, paste and delete change the list and then rebuild it through listInit, passing
 * the row to select.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace GarneLix.Setting
{
    /// <summary>
    /// SItem.xaml 的交互逻辑
    /// </summary>
    public partial class SItem : UserControl
    {
        /// <summary>
        /// Owning settings window; it supplies the record list, the combo and animation helpers,
        /// and edit(), which every change handler calls after writing a value.
        /// </summary>
        private WSetting win;
        /// <summary>
        /// List obtained from win.ESet.setItem in init; add, paste and delete modify this list.
        /// </summary>
        private List<DSetItem> data;
        /// <summary>
        /// Record currently shown in the form; null until the first selection, so most handlers
        /// return early while it is null.
        /// </summary>
        private DSetItem now;
        /// <summary>
        /// True only while initItem is filling controls, so the change events raised by those
        /// assignments are ignored.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// Static, so it is shared by every SItem instance; list_onCopy sets it and init reselects
        /// that row when the panel is set up again.
        /// </summary>
        private static int oldIndex;
        public SItem()
        {
            
            InitializeComponent();
        }
        /// <summary>
        /// Sets win and data before listInit, since list_SelectionChanged returns early while win
        /// is null. The combo boxes are filled before the first selection calls initItem, which
        /// selects values in them.
        /// </summary>
        public void init(WSetting win)
        {
            this.win = win;
            this.data = win.ESet.setItem;
            win.initAttribute(ma);
            win.initAttribute(oa);
            win.initBullet(zidan);
            win.initEvent(@event);
            listInit(oldIndex);
            list.ScrollIntoView(list.SelectedItem);
        }

        /// <summary>
        /// Marks the data edited, appends a record with a fresh id from MakerItemId, and rebuilds
        /// the list with the new last row selected, which loads it into the form.
        /// </summary>
        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            this.win.edit();
            var id = this.win.ESet.MakerItemId();
            this.data.Add(new DSetItem(id));
            this.listInit(this.data.Count - 1);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the list in listInit raises this event with no selected item, so that case
            // is skipped.
            if (this.list.SelectedItem == null||this.win==null)
                return;
            // The editing group becomes usable once a record is selected.
            this.g1.IsEnabled = true;
            ListBoxItem item = this.list.SelectedItem as ListBoxItem;
            this.initItem(item.Tag as DSetItem);
        }
        /// <summary>
        /// Rebuilds every row from data, then sets the selection, which loads that record through
        /// list_SelectionChanged.
        /// </summary>
        public void listInit(int index=0)
        {
            this.list.Items.Clear();
            for (int i = 0; i < this.data.Count; i++)
            {
                ListBoxItem item = new ListBoxItem();
                // Row text is the id padded to three digits plus the name, e.g. id 7 named
                // "Potion" gives "007:Potion"; name_TextChanged builds the same format.
                item.Content = this.data[i].id.ToString("000") + ":" + this.data[i].name;
                // Tag keeps the record itself, so selection, copy and delete work from the row
                // rather than from an index into data.
                item.Tag = this.data[i];
                list.Items.Add(item);
            }
            list.SelectedIndex = index;
        }
        private void list_onCopy(int index)
        {
            if (this.list.SelectedItem == null)
                return;
            ListBoxItem item = this.list.SelectedItem as ListBoxItem;
            DSetItem data = item.Tag as DSetItem;
            // Remembers the copied row so a later init reselects it.
            oldIndex = this.list.SelectedIndex;
            RF.SaveToClipboard(data);
            
        }
        private void list_onPast(int index)
        {
            // The "struct.DSetItem" key is passed to LoadForClipboard; a null result skips the
            // paste.
            var data = RF.LoadForClipboard<DSetItem>("struct.DSetItem");
            if (data != null)
            {
                // The pasted record gets a new id so it does not share the id of the record it was
                // copied from.
                data.id = this.win.ESet.MakerItemId();
                this.data.Add(data);
                this.listInit(this.data.Count - 1);
                this.win.edit();
            }
        }
        private void list_onDel(int index)
        {
            if (this.list.SelectedItem == null)
                return;
            this.win.edit();

            ListBoxItem item = this.list.SelectedItem as ListBoxItem;
            DSetItem data = item.Tag as DSetItem;
            this.data.Remove(data);
            // After removal the list is rebuilt with the first row selected.
            this.listInit();
        }

        private void initItem(DSetItem data)
        {
            // The guard is raised before any control is assigned and lowered on the last line, so
            // none of the handlers below write back during the load.
            this.isInit = true;
            this.now = data;
            this.name.Text = this.now.name;
            this.msg.Text = this.now.msg;
            this.win.selectAttribute(this.ma,this.now.mainAttribute);
            this.win.selectAttribute(this.oa, this.now.otherAttribute);
            this.cd.Value = this.now.cd;
            this.fw.SelectedIndex = this.now.userType;
            this.updateEnabled();
            // gameType 0 and 1 use different action name lookups; for any other value the action
            // text keeps whatever it showed before.
            if (RV.NowProject.gameType == 0)
            {
                this.action.text.Text = RI.GET_GAME_ACTION_TYPE(this.now.userAction);
            }
            else if(RV.NowProject.gameType == 1)
            {
                this.action.text.Text = RI.GET_GAME_ACTION_TYPE_ARPG(this.now.userAction);
            }
            this.win.setAnim(this.uanim, this.now.userAnim);
            this.win.selectBullet(this.zidan, this.now.bullet);
            this.win.setAnim(this.canim, this.now.triggerAnim);
            // An empty icon string shows the translated placeholder text instead of a blank label.
            this.icon.Content=this.now.icon == ""?RF.T("未选择"):this.now.icon;
            this.price.Value = this.now.price;
            this.win.selectEvent(this.@event, this.now.eventId);
            this.se.Content = this.now.se.file == "" ? RF.T("未选择") : this.now.se.file;
            this.c1.IsChecked = this.now.noExpend;
            this.c2.IsChecked = this.now.afterDeath;
            this.at.SelectedIndex = this.now.upType;
            this.anum.Value = this.now.upValue;
            this.hnum1.Value = this.now.HpNum1;
            this.hnum2.Value = this.now.HpNum2;
            this.mnum1.Value = this.now.MpNum1;
            this.mnum2.Value = this.now.MpNum2;
            this.fs.Value = this.now.dispersed;
            // The state editor gets the full state list, this record's cState and the window.
            this.state.init(this.win.ESet.setState, this.now.cState,this.win);
            // Shows the trigger rectangle as "x,y,width,height", e.g. 0,0,32,48; csize_Click
            // writes the same format.
            this.csize.Content = this.now.triggerX.ToString() + "," + this.now.triggerY.ToString() + "," + this.now.triggerWidth.ToString() + "," + this.now.triggerHeight.ToString();
            this.isInit = false;
        }
        /// <summary>
        /// Enables controls by userType: 1 enables only the user animation; 2 or 9 add the bullet
        /// choice (9 is caught here before the &gt;= 3 branch); 3 and above except 9 add the
        /// trigger animation and trigger rectangle; 0 or below leaves all four disabled.
        /// </summary>
        private void updateEnabled()
        {
            uanim.IsEnabled = false;
            zidan.IsEnabled = false;
            canim.IsEnabled = false;
            csize.IsEnabled = false;
            if (now.userType == 1)
            {
                uanim.IsEnabled = true;
            }
            else if (now.userType == 2||now.userType == 9)
            {
                uanim.IsEnabled = true;
                zidan.IsEnabled = true;
            }
            else if (now.userType >= 3)
            {
                uanim.IsEnabled = true;
                canim.IsEnabled = true;
                csize.IsEnabled = true;
            }
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.now == null||this.isInit)
                return;
            this.now.msg = this.msg.Text;
            this.win.edit();
        }

        /// <summary>
        /// Updates the selected row's text in place instead of calling listInit, so the selection
        /// and focus stay where they are.
        /// </summary>
        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.now == null || this.isInit)
                return;
            this.now.name = this.name.Text;
            ListBoxItem item = this.list.SelectedItem as ListBoxItem;
            if (item != null) item.Content = this.now.id.ToString("000") + ":" + this.now.name;
            this.win.edit();
        }

        private void ma_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.now == null || this.isInit)
                return;
            if (this.ma.SelectedItem == null)
                return;
            ComboBoxItem item = this.ma.SelectedItem as ComboBoxItem;
            // The unboxing cast needs the item's Tag to hold a boxed short; any other boxed type
            // throws InvalidCastException.
            this.now.mainAttribute = (short)item.Tag;
            this.win.edit();
        }

        private void oa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.now == null || this.isInit)
                return;
            if (this.oa.SelectedItem == null)
                return;
            ComboBoxItem item = this.oa.SelectedItem as ComboBoxItem;
            this.now.otherAttribute = (short)item.Tag;
            this.win.edit();
        }

        private void cd_OnValueChanged(iFNumberBox sender)
        {
            if (this.now == null || this.isInit)
                return;
            // The box value is truncated to an int.
            this.now.cd = (int)this.cd.Value;
            this.win.edit();
        }

        private void fw_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.now == null || this.isInit)
                return;
            // The chosen index is stored as userType, and the dependent controls are re-enabled to
            // match it at once.
            this.now.userType = (short)this.fw.SelectedIndex;
            this.updateEnabled();
            this.win.edit();
        }

        private void uanim_Click(object sender, RoutedEventArgs e)
        {
            // selectAnim receives the current animation and its return value replaces it; the
            // button label is then refreshed.
            this.now.userAnim = this.win.selectAnim(this.now.userAnim);
            this.win.setAnim(this.uanim, this.now.userAnim);
            this.win.edit();
        }

        private void zidan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.now == null || this.isInit)
                return;
            if (this.zidan.SelectedItem == null)
                return;
            ComboBoxItem item = this.zidan.SelectedItem as ComboBoxItem;
            this.now.bullet = (short)item.Tag;
            this.win.edit();
        }
        private void canim_Click(object sender, RoutedEventArgs e)
        {
            if (this.now == null || this.isInit)
                return;
            this.now.triggerAnim = this.win.selectAnim(this.now.triggerAnim);
            this.win.setAnim(this.canim, this.now.triggerAnim);
            this.win.edit();
        }

        private void icon_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens on the current icon; the second argument is true only when an icon
            // is already set.
            WResSelect w = new WResSelect(8, this.now.icon != "", -1, this.now.icon);
            w.Owner = Window.GetWindow(this);
            var r = w.ShowDialog();
            if(r==true)
            {
                this.now.icon = w.SelectItem as string;
                // Removes the RV.WorkPath + "name/" prefix, so only the part after it is stored.
                this.now.icon = this.now.icon.Replace(RV.WorkPath + "name/",  "");
            }
            else
            {
               // A cancelled dialog clears the icon only when its isDel flag is set; otherwise the
               // icon stays as it was.
               if (w.isDel)
                {
                    this.now.icon = "";
                }
            }
           this.icon.Content=this.now.icon == ""?RF.T("未选择"):this.now.icon;
           // The label refresh and edit() run whatever the dialog result was.
           this.win.edit();
        }

        private void price_OnValueChanged(iFNumberBox sender)
        {
            if (this.now == null || this.isInit)
                return;
            this.now.price = (int)this.price.Value;
            this.win.edit();
        }

        private void event_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.now == null || this.isInit)
                return;
            if (this.@event.SelectedItem == null)
                return;
            ComboBoxItem item = this.@event.SelectedItem as ComboBoxItem;
            this.now.eventId = (short)item.Tag;
            this.win.edit();
        }

        private void se_Click(object sender, RoutedEventArgs e)
        {
            // setMusic is given the record's se value, and the label is then refreshed from
            // se.file.
            this.win.setMusic(this.now.se);
            this.se.Content = this.now.se.file == "" ? RF.T("未选择") : this.now.se.file;
            this.win.edit();
        }

        private void c1_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; the cast reads its value.
            this.now.noExpend = (bool)this.c1.IsChecked;
            this.win.edit();
        }

        private void c2_Click(object sender, RoutedEventArgs e)
        {
            this.now.afterDeath = (bool)this.c2.IsChecked;
            this.win.edit();
        }

        private void at_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.now == null || this.isInit)
                return;
            // An index of -1 means nothing is selected, so no value is written.
            if (this.at.SelectedIndex < 0)
                return;
            this.now.upType = (short)this.at.SelectedIndex;
            this.win.edit();
        }

        private void anum_OnValueChanged(iFNumberBox sender)
        {
            if (this.now == null || this.isInit)
                return;
            // The numeric value is truncated to a short here, as are hnum1, mnum1 and fs; hnum2
            // and mnum2 are truncated to int.
            this.now.upValue = (short)this.anum.Value;
            this.win.edit();
        }

        private void hnum1_OnValueChanged(iFNumberBox sender)
        {
            if (this.now == null || this.isInit)
                return;
            this.now.HpNum1 = (short)this.hnum1.Value;
            this.win.edit();
        }

        private void hnum2_OnValueChanged(iFNumberBox sender)
        {
            if (this.now == null || this.isInit)
                return;
            this.now.HpNum2 =(int) this.hnum2.Value;
            this.win.edit();
        }

        private void mnum1_OnValueChanged(iFNumberBox sender)
        {
            if (this.now == null || this.isInit)
                return;
            this.now.MpNum1 = (short)this.mnum1.Value;
            this.win.edit();
        }

        private void mnum2_OnValueChanged(iFNumberBox sender)
        {
            if (this.now == null || this.isInit)
                return;
            this.now.MpNum2 = (int)this.mnum2.Value;
            this.win.edit();
        }

        private void fs_OnValueChanged(iFNumberBox sender)
        {
            if (this.now == null || this.isInit)
                return;
            this.now.dispersed = (short)this.fs.Value;
            this.win.edit();
        }

        private void csize_Click(object sender, RoutedEventArgs e)
        {
            if (this.now == null || this.isInit)
                return;
            // The dialog opens on the current trigger rectangle; the values are written back,
            // shown and marked edited only when it returns true.
            WSelectRect w = new WSelectRect(this.now.triggerX, this.now.triggerY, this.now.triggerWidth, this.now.triggerHeight);
            w.Owner = Window.GetWindow(this);
            var r = w.ShowDialog();
            if (r == true)
            {
                this.now.triggerX = (short)w.numX;
                this.now.triggerY = (short)w.numY;
                this.now.triggerWidth =(short) w.numWidth;
                this.now.triggerHeight = (short)w.numHeight;
                this.csize.Content = this.now.triggerX.ToString() + "," + this.now.triggerY.ToString() + "," + this.now.triggerWidth.ToString() + "," + this.now.triggerHeight.ToString();
                this.win.edit();
            }
        }

        private void action_onSelect(int index)
        {
            if (this.now == null || this.isInit)
                return;
            // The index from the action picker is stored as userAction; initItem shows it through
            // the game-type lookup.
            this.now.userAction = (short)index;
            this.win.edit();
        }
    }
}
