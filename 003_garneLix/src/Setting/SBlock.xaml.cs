/*
 * Edits the interactive block definitions held in the settings window's data. init binds the panel
 * to the window, fills the event combo box and the block list, and selecting a list entry loads
 * that block into now and copies its fields into the controls. Each control handler then writes
 * its value straight back into now and calls win.edit(). The handlers return early while now is
 * null, so nothing is written before the first selection. Add, paste and delete change the shared
 * list and then rebuild the ListBox.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using static GarneLix.Data.DSet;
using GarneLix.Root;
using GarneLix.window;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace GarneLix.Setting {
    /// <summary>
    /// SBlock.xaml 的互動邏輯
    /// </summary>
    public partial class SBlock : UserControl {
        /// <summary>
        /// Owning settings window: source of ESet data, edit(), selectAnim and setAnim; it stays
        /// unset until init runs.
        /// </summary>
        private WSetting win;
        /// <summary>
        /// The same List object as win.ESet.setBlock, so Add and Remove here change the window's
        /// settings directly.
        /// </summary>
        private List<DSetInteractionBlock> data;
        /// <summary>
        /// Static, so the last selected row is shared by every SBlock instance and restored by init
        /// when a new panel opens.
        /// </summary>
        public static int oldIndex = 0;
        /// <summary>
        /// Block currently shown in the editor; null until the list first raises a selection.
        /// </summary>
        private DSetInteractionBlock now = null;
        public SBlock(){
            InitializeComponent();

            // Each numeric box handler casts its box's Value to int and stores it in one field of
            // now.
            v1.OnValueChanged += V1_OnValueChanged;
            v2.OnValueChanged += V2_OnValueChanged;
            v3.OnValueChanged += V3_OnValueChanged;
            v4.OnValueChanged += V4_OnValueChanged;
            v5.OnValueChanged += V5_OnValueChanged;
            v11.OnValueChanged += V11_OnValueChanged;
        }

        private void V11_OnValueChanged(iFNumberBox sender) {
            if (now == null) return;
            now.money = (int)v11.Value;
            win.edit();
        }

        private void V5_OnValueChanged(iFNumberBox sender) {
            if (now == null) return;
            now.leftValue = (int)v5.Value;
            win.edit();
        }

        private void V4_OnValueChanged(iFNumberBox sender) {
            if (now == null) return;
            now.maxMpValue = (int)v4.Value;
            win.edit();
        }

        private void V3_OnValueChanged(iFNumberBox sender) {
            if (now == null) return;
            now.maxHpValue = (int)v3.Value;
            win.edit();
        }

        private void V2_OnValueChanged(iFNumberBox sender) {
            if (now == null) return;
            now.mpValue = (int)v2.Value;
            win.edit();
        }

        private void V1_OnValueChanged(iFNumberBox sender) {
            if (now == null) return;
            now.hpValue = (int)v1.Value;
            win.edit();
        }

        public void init(WSetting win) {
            this.win = win;
            if (RV.NowProject.gameType == 1) { //領土遊戲隱藏重力選項
                cgrav.Visibility = Visibility.Collapsed;
            }
            data = win.ESet.setBlock;
            eventInit();
            // Setting SelectedIndex inside listInit raises list_SelectionChanged, which loads that
            // block into the controls.
            listInit(oldIndex);
            // Runs after the selection so the restored row is scrolled into view.
            list.ScrollIntoView(list.SelectedItem);
        }

        public void eventInit() {
            eventList.Items.Clear();
            ComboBoxItem item = new ComboBoxItem();
            item.Content = RF.T("<none>");
            // Placeholder entry at index 0 whose tag carries id -1; selecting it stores -1 as the
            // block's EventId.
            item.Tag = new GarneLix.Data.DSet.DSetEvent(-1);
            eventList.Items.Add(item);
            for (int i = 0; i < win.ESet.setEvent.Count; i++) {
                ComboBoxItem item2 = new ComboBoxItem();
                item2.Content = win.ESet.setEvent[i].name;
                item2.Tag = win.ESet.setEvent[i];
                eventList.Items.Add(item2);
            }
        }

        /// <summary>
        /// Rebuilds the list from data; each item's Tag holds the block object that selection, copy
        /// and delete read back.
        /// </summary>
        public void listInit(int index=0) {
            list.Items.Clear();
            for (int i = 0; i < data.Count; i++) {
                ListBoxItem item = new ListBoxItem();
                // The "00" format pads ids to two digits, e.g. id 5 shows as "05 : name"; ids of
                // 100 or more show all their digits.
                item.Content = data[i].id.ToString("00") + " : " + data[i].name;
                item.Tag = data[i];
                list.Items.Add(item);
            }
            list.SelectedIndex = index;
        }

        private void initItem(DSetInteractionBlock data) {
            // now is assigned before any control is set, so TextChanged, Checked and
            // SelectionChanged handlers raised by these assignments write into this block, not the
            // previous one.
            now = data;
            name.Text = now.name;
            cStatus.IsChecked = now.isStatus;
            setPicbox(pic1, now.BlockId);
            // The second image is only editable while isStatus is set; otherwise the box is
            // disabled and shown empty.
            if (now.isStatus) {
                cStatus.IsChecked = now.isStatus;
                setPicbox(pic2, now.BlockId2);

                pic2.IsEnabled = true;
            } else {
                cStatus.IsChecked = now.isStatus;
                pic2.IsEnabled = false;
                pic2.none();
            }
            cgrav.IsChecked = now.isGravity;
            cpenter.IsChecked = now.isPenetrate;
            setEvent(now.EventId);
            // The radio pair also raises r1_Checked or r2_Checked when one becomes checked, which
            // switches b1 and b2 on or off.
            r1.IsChecked = !now.isItem;
            r2.IsChecked = now.isItem;
            cIn.IsChecked = now.isImplant;
            cDie.IsChecked = now.isDie;
            cPok.IsChecked = now.isDestroy;
            cOptic.IsChecked = now.isVanish;
            cJump.IsChecked = now.isJump;

            v1.Value = now.hpValue;
            v2.Value = now.mpValue;
            v3.Value = now.maxHpValue;
            v4.Value = now.maxMpValue;
            v5.Value = now.leftValue;

            v11.Value = now.money;
            win.setAnim(anim, now.animId);
            win.setAnim(anim2, now.actorAnimId);
            // The state control gets the full state list, this block's cState and the window.
            state.init(win.ESet.setState, now.cState, win);
        }

        /// <summary>
        /// Linear search for the combo entry whose event id matches. An unmatched id falls back to
        /// the placeholder at index 0, and if that changes the selection,
        /// eventList_SelectionChanged stores -1 in the block.
        /// </summary>
        private void setEvent(short id) {
            for (int i = 0; i < eventList.Items.Count; i++) {
                var item = eventList.Items[i] as ComboBoxItem;
                DSetEvent it = item.Tag as DSetEvent;
                if (it.id == id) {
                    eventList.SelectedIndex = i;
                    return;
                }
            }
            eventList.SelectedIndex = 0;
        }

        private void setPicbox(iFPicBox pic, short id) {
            // Ids of 0 or below, and ids not found in the resources, both show an empty box.
            if (id > 0) {
                var it = RV.NowRes.FindResBlock(id);
                if (it == null) {
                    pic.none();
                } else {
                    pic.init(it.drawType, it.getBitmapImage(), it.anim);
                }
            } else {
                pic.none();
            }
        }

        private void addBtn_Click(object sender, RoutedEventArgs e){
            win.edit();
            // A fresh id comes from MakerBlockId; rebuilding with the last index selects and loads
            // the new block.
            short id = win.ESet.MakerBlockId();
            data.Add(new DSetInteractionBlock(id));
            listInit(data.Count-1);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e){
            // Null occurs while listInit clears and refills the items.
            if (list.SelectedItem == null) {
                return;
            }
            // g1 becomes usable on the first selection.
            g1.IsEnabled = true;
            var item = list.SelectedItem as ListBoxItem;
            oldIndex = list.SelectedIndex;
            initItem(item.Tag as DSetInteractionBlock);
        }

        private void r1_Checked(object sender, RoutedEventArgs e){
            if (now == null) return;
            now.isItem = false;
            b2.IsEnabled = false;
            b1.IsEnabled = true;
            win.edit();
        }
        private void r2_Checked(object sender, RoutedEventArgs e){
            if (now == null) return;
            now.isItem = true;
            b1.IsEnabled = false;
            b2.IsEnabled = true;
            win.edit();
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e){
            if (now == null)
                return;
            now.name = name.Text;
            var item = list.SelectedItem as ListBoxItem;
            // Keeps the list label in step with the name, using the same format as listInit.
            if (item != null) item.Content = now.id.ToString("00") + " : " + now.name;
            win.edit();
        }

        private void cStatus_Click(object sender, RoutedEventArgs e){
            if (now==null) return;
            // IsChecked is a nullable bool, so only an explicit true enables the second image.
            if (cStatus.IsChecked==true) {
                pic2.IsEnabled = true;
                now.isStatus = true;
            } else {
                now.isStatus = false;
                pic2.IsEnabled = false;
                pic2.none();
            }
            win.edit();
        }

        /// <summary>
        /// Opens the resource picker as a modal dialog on a left press. It returns the chosen
        /// block, or null on cancel, on delete (which also empties the box) or on any other button.
        /// </summary>
        private DResBaseBlock setPic(iFPicBox picbox, MouseButtonEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                WResSelect win2 = new WResSelect(0, picbox.isNone);
                var win = Window.GetWindow(this);
                win2.Owner = win;
                bool? Res = win2.ShowDialog();
                if (Res == true) {
                    DResBaseBlock block = win2.SelectItem as DResBaseBlock;
                    picbox.init(block.drawType, block.getBitmapImage(), block.anim);
                    return block;
                } else {
                    if (win2.isDel) {
                        picbox.none();
                        return null;
                    }
                }
            }
            return null;
        }
        private void pic1_MouseDown(object sender, MouseButtonEventArgs e){
            if (now == null) return;
            var block = setPic(pic1, e);
            // Continues only when a block was chosen, or when a left press ended with the box
            // empty. Delete stores -1; a right press or a cancel that leaves an image in place
            // changes nothing. A cancel on an already empty box also stores -1.
            if (block == null && (e.LeftButton != MouseButtonState.Pressed || !pic1.isNone)) return;
            now.BlockId = block!=null ? block.id:(short)-1;
            win.edit();
        }
        
        private void pic2_MouseDown(object sender, MouseButtonEventArgs e){
            if (now == null) return;
            // The second image is locked while isStatus is off.
            if (pic2.IsEnabled == false) return;
            var block = setPic(pic2, e);
            if (block == null && (e.LeftButton != MouseButtonState.Pressed || !pic2.isNone)) return;
            now.BlockId2 = block != null ? block.id : (short)-1;
            win.edit();
        }

        private void cgrav_Click(object sender, RoutedEventArgs e){
            if (now == null) return;
            now.isGravity = (bool)cgrav.IsChecked;
            win.edit();
        }

        private void cpenter_Click(object sender, RoutedEventArgs e){
            if (now == null) return;
            now.isPenetrate = (bool)cpenter.IsChecked;
            win.edit();
        }
        
        private void eventList_SelectionChanged(object sender, SelectionChangedEventArgs e){
            if (now == null || eventList.SelectedItem == null) return;
            ComboBoxItem item = eventList.SelectedItem as ComboBoxItem;
            GarneLix.Data.DSet.DSetEvent IE = item.Tag as GarneLix.Data.DSet.DSetEvent;
            // The placeholder entry yields -1 here.
            now.EventId = (short)(IE.id);
            win.edit();
        }

        private void cIn_Click(object sender, RoutedEventArgs e){
            if (now == null) return;
            now.isImplant = (bool)cIn.IsChecked;
            win.edit();
        }

        private void cDie_Click(object sender, RoutedEventArgs e){
            if (now == null) return;
            now.isDie = (bool)cDie.IsChecked;
            win.edit();
        }

        private void cPok_Click(object sender, RoutedEventArgs e){
            if (now == null) return;
            now.isDestroy = (bool)cPok.IsChecked;
            win.edit();
        }

        private void cOptic_Click(object sender, RoutedEventArgs e){
            if (now == null) return;
            now.isVanish = (bool)cOptic.IsChecked;
            win.edit();
        }

        private void cJump_Click(object sender, RoutedEventArgs e){
            if (now == null) return;
            now.isJump = (bool)cJump.IsChecked;
            win.edit();
        }

        private void list_onCopy(int index){
            if (list.SelectedItem == null) {
                return;
            }
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            DSetInteractionBlock E = item.Tag as DSetInteractionBlock;
            // Copies the selected block, not necessarily the row given by index.
            RF.SaveToClipboard(E);
        }

        private void list_onPast(int index){
            // Returns null when the clipboard holds no block under that key.
            var get = RF.LoadForClipboard<DSetInteractionBlock>("DSetInteractionBlock");
            if (get != null) {
                // The pasted block gets a new id so it does not share the copied block's id.
                get.id = win.ESet.MakerBlockId();
                data.Add(get);
                listInit(data.Count-1);
                win.edit();
            }
        }

        private void list_onDel(int index){
            if (list.SelectedItem == null) {
                return;
            }
            win.edit();
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            DSetInteractionBlock E = item.Tag as DSetInteractionBlock;
            data.Remove(E);
            // Rebuilds with the default index, so the first remaining block is selected and
            // loaded.
            listInit();
        }

        /// <summary>
        /// Forwards Close to both picture boxes.
        /// </summary>
        public void Close() {
            pic1.Close();
            pic2.Close();
        }

        private void anim_Click(object sender, RoutedEventArgs e) {
            // selectAnim receives the current id and returns the id to store, which setAnim then
            // shows on the button.
            now.animId = win.selectAnim(now.animId);
            win.setAnim(anim, now.animId);
            win.edit();
        }

        private void anim2_Click(object sender, RoutedEventArgs e){
            // Same flow as anim_Click, for the actor animation.
            now.actorAnimId = win.selectAnim(now.actorAnimId);
            win.setAnim(anim2, now.actorAnimId);
            win.edit();
        }
    }
}
