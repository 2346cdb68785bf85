/*
 * Shows a tree of trigger instructions (DEvent objects, each possibly holding child events in
 * events) as a flat ListBox, with one row per event in depth-first order and a placeholder row of
 * code -77 closing each list that accepts new entries. Every edit changes the model list first,
 * either the root list given to init or a parent's events, and then splices matching rows in or
 * clears and rebuilds all rows from the root. Double-clicking a row opens an event picker that
 * inserts a new event before that row. The editor button or the edit command opens a per-code
 * dialog, and copy, cut, paste and delete move events through the clipboard format "IFEvents".
 * Selecting a row pulls its descendant rows into the selection, Ctrl state is tracked by hand to
 * keep a selection snapshot while clicking, and listeners hear of model changes through onChange
 * and of selection changes through onSelect.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace GarneLix.Trigger {
    public partial class TList : ListBox {
        /// <summary>
        /// 修改事件变化
        /// </summary>
        public event iFDelegate onChange;
        /// <summary>
        /// 选中事件变化
        /// </summary>
        public event iFDelegate onSelect;
        /// <summary>
        /// Shared by onChange and onSelect; it carries no arguments, so listeners must read what
        /// they need back from this control.
        /// </summary>
        public delegate void iFDelegate();
        /// <summary>
        /// Row whose editor button was last made visible, so updateVisibleBtn can hide it again
        /// when the selection moves; null when no row is selected.
        /// </summary>
        private ListBoxItem lastItem;
        /// <summary>
        /// Root instruction list: the same List object passed to init, so inserts and removals here
        /// change the caller's data directly, and every full rebuild of the rows starts from it.
        /// </summary>
        private List<DEvent> evets;
        /// <summary>
        /// Map context handed to the event picker and to most editing dialogs.
        /// </summary>
        private DMapBase map;
        public TList() {
            // -1 means no row index has been saved yet for reSelection.
            oldIndex = -1;
            InitializeComponent();
            ctrlItems = new List<object>();
        }
        /// <summary>
        /// Must run before any editing, since evets and map are null until then. It replaces every
        /// row with a fresh depth-first build of list, and the root level always ends with a
        /// placeholder row because addEvent keeps needAdd at its default of true.
        /// </summary>
        public void init(DMapBase map, List<DEvent> list) {
            this.map = map;
            evets = list;
            Items.Clear();
            InsterEvent(-1, addEvent(evets, null));
        }
        /// <summary>
        /// Moves the single visible editor button, the element named "editor" in the item template,
        /// from the previously highlighted row to the selected row.
        /// </summary>
        private void updateVisibleBtn() {
            if (lastItem != null) {
                Button ib = (Button)lastItem.Template.FindName("editor", lastItem);
                if (ib != null) ib.Visibility = Visibility.Hidden;
            }
            // With nothing selected there is no row to show the button on.
            if (SelectedItem == null) {
                lastItem = null;
            } else {
                var lbi = (ListBoxItem)SelectedItem;
                var evt = (DEvent)lbi.Content;
                var ib = (Button)lbi.Template.FindName("editor", lbi);
                // The button stays hidden on the -77 placeholder, on codes of 1000 and above, and
                // on codes 106 and 107, which isEditItem excludes.
                if (ib != null) ib.Visibility = evt != null && evt.code != -77 && evt.code < 1000 && isEditItem(evt) ? Visibility.Visible : Visibility.Hidden;
                lastItem = lbi;
            }
        }
        /// <summary>
        /// Edits the primary selected event in place through editorEvent, which may itself rebuild
        /// all rows when the event's children change.
        /// </summary>
        private void editor_Click(object sender, RoutedEventArgs e) {
            if (SelectedItem != null) {
                var lbi = (ListBoxItem)SelectedItem;
                var evt = (DEvent)lbi.Content;
                Window rwin = Window.GetWindow(this);
                editorEvent(evt, rwin);
                // Assigning the same object to Content again would not notify the template, so it
                // is cleared and set back to make the row redraw the edited arguments.
                lbi.Content = null;
                lbi.Content = evt;
            }
        }
        /// <summary>
        /// 强制更新当前选中的数据
        /// </summary>
        public void updateNowSelect() {
            // Requires a selected row; with none, lbi is null and reading its Content throws.
            var lbi = (ListBoxItem)SelectedItem;
            var evt = (DEvent)lbi.Content;
            lbi.Content = null;
            lbi.Content = evt;
        }
        /// <summary>
        /// Runs on every selection change, including the changes that selectEvent causes when it
        /// adds descendant rows.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (SelectedItem != null) {
                var lbi = (ListBoxItem)SelectedItem;
                var evt = (DEvent)lbi.Content;
                // Each extra selected row also pulls its descendants into the selection, so a
                // selected container carries its children along to copy, cut and delete.
                for (int i = 0; i < SelectedItems.Count; i++) {
                    if (SelectedItems[i] == SelectedItem) continue;
                    var lbiT = (ListBoxItem)SelectedItems[i];
                    var evtT = (DEvent)lbiT.Content;
                    selectEvent(evtT, lbiT);
                }
                // The primary row is expanded last, then the editor button follows it and onSelect
                // is raised; when the selection becomes empty none of this runs.
                selectEvent(evt, lbi);
                updateVisibleBtn();
                onSelect?.Invoke();
            }
        }
        /// <summary>
        /// 获取至当前位置的已经指令数据 返回指令预览数据
        /// </summary>
        /// <param name="evt">指定的节点</param>
        /// <param name="updateNow">是否直接进行刷新</param>
        /// <returns></returns>
        public GarneLix.DataAvg.DShowData makeShowNow(DEvent evt, bool updateNow = true) {
            if (evt == null) return null;
            List<DEvent> parents = new List<DEvent>();
            List<DEvent> now = new List<DEvent>();
            List<DEvent> exe = new List<DEvent>();
            // parents becomes the chain from the top-level ancestor down to evt, with the earlier
            // siblings at each level; for a top-level evt it is just [evt].
            findTop(parents, evt);
            if (parents.Count > 0) {
                var top = parents[0];
                // now collects the top-level events ahead of the ancestor. Example: with root [A,
                // B, C] and evt a child of C, now is [A, B] and exe is [A, B, C, C's earlier
                // children, evt]. A top-level placeholder is never found in evets, so in that case
                // now takes the whole root list.
                for (int i = 0; i < evets.Count; i++) {
                    if (evets[i] == top) {
                        break;
                    }
                    now.Add(evets[i]);
                }
                exe.AddRange(now);
                exe.AddRange(parents);
                GarneLix.DataAvg.DShowData dsd = new GarneLix.DataAvg.DShowData(exe);
                // With updateNow false the data is only built and returned; with true,
                // mainPlaneAVG's canvas is also redrawn with evt as the current event.
                if (updateNow) {
                    RV.MainWindow.mainPlaneAVG.canvas.updateDrawEvent(dsd, evt);
                }
                return dsd;
            }
            return null;
        }
        /// <summary>
        /// Walks up from evet. At each level it inserts at the front of list the siblings from the
        /// first up to and including the one on the path, then recurses on the parent. At the root
        /// it inserts the top-level ancestor itself at position 0.
        /// </summary>
        private void findTop(List<DEvent> list, DEvent evet) {
            if (evet.parent == null) {
                list.Insert(0, evet);
            } else {
                int index = 0;
                // index counts up so this level's siblings keep their order while landing ahead of
                // the deeper levels already in list. If evet is not in its parent's events, as
                // with a -77 placeholder, all siblings are inserted and evet itself is not.
                for (int i = 0; i < evet.parent.events.Count; i++) {
                    list.Insert(index, evet.parent.events[i]);
                    index++;
                    if (evet.parent.events[i] == evet) {
                        break;
                    }
                }
                // Example: root T holds [t0, P] and P holds [p0, evet]; the first call gives [p0,
                // evet], the next gives [t0, P, p0, evet], and the last gives [T, t0, P, p0,
                // evet].
                findTop(list, evet.parent);
            }
        }
        private void ListBox_Loaded(object sender, RoutedEventArgs e) {
        }
        /// <summary>
        /// Creates one row per event, depth-first, each followed by its descendants' rows. Child
        /// lists are built with needAdd taken from isAddItem of their container, so only lists that
        /// accept direct insertions end with a -77 placeholder. The placeholder's parent is set,
        /// but it is never added to any events list, which is why IndexOf on it returns -1
        /// elsewhere and inserting there appends.
        /// </summary>
        private List<ListBoxItem> addEvent(List<DEvent> evts, DEvent parent, bool needAdd = true) {
            List<ListBoxItem> list = new List<ListBoxItem>();
            for (int i = 0; i < evts.Count; i++) {
                ListBoxItem lbi = new ListBoxItem();
                lbi.Content = evts[i];
                // Every row, placeholders included, opens the insert picker on double-click.
                lbi.PreviewMouseDoubleClick += Ll_PreviewMouseDoubleClick;
                list.Add(lbi);
                // getEvent mirrors this recursion, so it can count how many rows belong under one
                // event.
                if (evts[i].events != null) {
                    list.AddRange(addEvent(evts[i].events, evts[i], isAddItem(evts[i])));
                }
            }
            if (needAdd) {
                DEvent edit = new DEvent(null, false);
                edit.code = -77;
                edit.parent = parent;
                ListBoxItem lbi2 = new ListBoxItem();
                lbi2.PreviewMouseDoubleClick += Ll_PreviewMouseDoubleClick;
                lbi2.Content = edit;
                list.Add(lbi2);
            }
            return list;
        }
        /// <summary>
        /// Double-clicks on the list itself are forwarded to the selected row as a synthetic
        /// PreviewMouseDoubleClick, so they open the insert picker for that row.
        /// </summary>
        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (SelectedItem != null) {
                ListBoxItem lbi = (ListBoxItem)SelectedItem;
                MouseButtonEventArgs newEvent = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
                newEvent.RoutedEvent = PreviewMouseDoubleClickEvent;
                lbi.RaiseEvent(newEvent);
            }
        }
        /// <summary>
        /// Adds rows at index, or at the end for -1. Once the list holds 50 or more rows,
        /// RF.NoActivity is called with the TRIGGER_INSERT_MAX text, and a true result skips the
        /// insert entirely; Ll_PreviewMouseDoubleClick detects this by checking whether its rows
        /// arrived.
        /// </summary>
        private void InsterEvent(int index, List<ListBoxItem> list) {
            if(this.Items.Count >= 50) {
                if (RF.NoActivity(Window.GetWindow(this), RF.T("TRIGGER_INSERT_MAX"))) return;
            }
            if (index == -1) {
                for (int i = 0; i < list.Count; i++) {
                    this.Items.Add(list[i]);
                }
            } else {
                // Inserting from the last row backwards at one fixed index leaves the rows in
                // their original order starting at index. Example: inserting [x, y] at 3 puts y at
                // 3 and then x at 3, so x ends at 3 and y at 4.
                for (int i = list.Count - 1; i >= 0; i--) {
                    this.Items.Insert(index, list[i]);
                }
            }
        }
        /// <summary>
        /// Inserts one event chosen in TEventSelect just before the clicked event, in both the
        /// model and the rows. Codes of 1000 and above are ignored, and so are clicks made while
        /// Ctrl is held.
        /// </summary>
        private void Ll_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
            var lbi = ((ListBoxItem)sender);
            var evt = (DEvent)lbi.Content;
            if (evt.code >= 1000 || isCtrl) return;
            List<DEvent> evtl = null;
            if (evt.parent == null) {
                evtl = evets;
            } else {
                evtl = evt.parent.events;
            }
            // Both positions are taken before the dialog opens. indexE is the place among siblings
            // and is -1 for a placeholder, which means append; indexl is the row position, and the
            // new rows go there, pushing the clicked row down.
            var indexE = evtl.IndexOf(evt);
            var indexl = this.Items.IndexOf(lbi);
            Window rwin = Window.GetWindow(this);
            var win = new TEventSelect(map, null) { Owner = rwin };
            // Cancelling the picker leaves the model and the rows unchanged.
            if (win.ShowDialog() == true) {
                var evtf = win.RData;
                // The new event takes the clicked event's parent, so it becomes a sibling of that
                // event.
                evtf.parent = evt.parent;
                if (evtf.parent == null) {
                    if (indexE == -1) evets.Add(evtf);
                    else evets.Insert(indexE, evtf);
                } else {
                    // Nested insertion is handed to the event's addParent together with the
                    // sibling index.
                    evtf.addParent(indexE);
                }
                // needAdd is false because this level already has its placeholder; the new event's
                // own children still get one when isAddItem allows it.
                var added = addEvent(new List<DEvent>() { evtf }, evtf.parent, false);
                InsterEvent(indexl, added);
                // If the 50-row check cancelled the row insert, the model insert is undone so the
                // model and the rows stay in step, and onChange is not raised.
                if (!this.Items.Contains(added[0])) {
                    if (evtf.parent == null) {
                        evets.Remove(evtf);
                    } else {
                        evtf.parent.events.Remove(evtf);
                    }
                    return;
                }
                onChange?.Invoke();
                this.ScrollIntoView(this.SelectedItem);
            }
        }
        /// <summary>
        /// Selects and scrolls to the row showing et. The loop does not stop at a match, so if
        /// several rows held the same object the last one would win; with no match the selection is
        /// left as it is.
        /// </summary>
        public void selectEvent(DEvent et) {
            for (int i = 0; i < Items.Count; i++) {
                var lbii = (ListBoxItem)Items[i];
                var evttt = (DEvent)lbii.Content;
                if (evttt == et) {
                    this.SelectedItem = lbii;
                    this.ScrollIntoView(lbii);
                }
            }
        }
        /// <summary>
        /// Adds the rows of all of evt's descendants, placeholders included, to the selection. They
        /// start right after lbi, and their count comes from walking getEvent. Example: a container
        /// with two childless children whose code passes isAddItem yields three items, so the rows
        /// from lbi+1 to lbi+3 are added.
        /// </summary>
        private void selectEvent(DEvent evt, ListBoxItem lbi) {
            if (evt.events != null) {
                var index = this.Items.IndexOf(lbi) + 1;
                var indexEnd = index;
                foreach (var ets in getEvent(evt, isAddItem(evt))) {
                    indexEnd++;
                }
                indexEnd--;
                for (int i = index; i <= indexEnd; i++) {
                    // The IndexOf check keeps rows that are already selected from being added
                    // twice.
                    if (this.SelectedItems.IndexOf(this.Items[i]) == -1) this.SelectedItems.Add(this.Items[i]);
                }
            }
        }
        /// <summary>
        /// Lazily yields the same sequence that addEvent builds rows for: each child, then that
        /// child's descendants, with a null standing for every placeholder row. It yields nothing
        /// when et has no child list.
        /// </summary>
        private IEnumerable<DEvent> getEvent(DEvent et, bool isAdd) {
            if (et.events != null) {
                foreach (var item in et.events) {
                    yield return item;
                    foreach (var ets in getEvent(item, isAddItem(item))) {
                        yield return ets;
                    }
                }
                if (isAdd) yield return null;
            }
        }
        /// <summary>
        /// Edit, insert, copy, cut, paste and delete all require a primary selected row.
        /// </summary>
        private bool canCtrl() {
            return this.SelectedItem != null;
        }
        /// <summary>
        /// 获取复制/剪切/删除获得的指令集合
        /// </summary>
        /// <returns></returns>
        private List<DEvent> getCtrlList() {
            // Returns only the selected rows at the shallowest selected Deep, in row order,
            // skipping placeholders. Children travel inside their parents' events, so selecting a
            // container and its children returns just the container.
            var list = new List<DEvent>();
            // Large starting values so the first selected row always replaces them; at least one
            // row must be selected, which canCtrl checks before the commands get here.
            var fs = 999999999;
            var fsDeep = 999999999;
            for (int i = 0; i < SelectedItems.Count; i++) {
                var index = this.Items.IndexOf(SelectedItems[i]);
                if (index < fs) fs = index;

                var lbii = (ListBoxItem)SelectedItems[i];
                var evttt = (DEvent)lbii.Content;
                if (evttt.Deep < fsDeep) fsDeep = evttt.Deep;
            }
            var lbi = (ListBoxItem)this.Items[fs];
            var evt = (DEvent)lbi.Content;
            // When the topmost selected row is a placeholder or has code 1000 or above, null is
            // returned and the command does nothing.
            if (evt.code >= 1000 || evt.code == -77) return null;
            for (int i = fs; i < Items.Count; i++) {
                var lbii = (ListBoxItem)this.Items[i];
                var evttt = (DEvent)lbii.Content;
                // Deep is compared with the minimum over the whole selection, so a selected row
                // nested deeper than another selected row is left out even when its own parent is
                // not selected.
                if (evttt.Deep == fsDeep && evttt.code != -77 && SelectedItems.Contains(this.Items[i])) {
                    list.Add(evttt);
                }
            }
            return list;
        }
        /// <summary>
        /// Enables the editing items only when a row is selected, and paste only when the clipboard
        /// holds data in the "IFEvents" format that the paste path reads.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e) {
            var lstBox = (ContextMenu)sender;
            for (int i = 0; i < lstBox.Items.Count; i++) {
                if (lstBox.Items[i] is MenuItem) {
                    var mi = (MenuItem)lstBox.Items[i];
                    if (mi.Name == "sIns" || mi.Name == "sEditor" || mi.Name == "sCopy" || mi.Name == "sCut" || mi.Name == "sDel") {
                        mi.IsEnabled = canCtrl();
                    } else if (mi.Name == "sPast") {
                        mi.IsEnabled = Clipboard.ContainsData("IFEvents");
                    }
                }
            }
        }
        /// <summary>
        /// Keyboard commands go to the same handlers as the context menu. All of them except
        /// select-all need a selected row, paste included, because InsertEvent places events
        /// relative to the selection.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!canCtrl()) return;
            sEditor_Click(null, null);
        }
        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e) {
            if (!canCtrl()) return;
            sCopy_Click(null, null);
        }
        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e) {
            if (!canCtrl()) return;
            sPast_Click(null, null);
        }
        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e) {
            if (!canCtrl()) return;
            sDel_Click(null, null);
        }
        /// <summary>
        /// Select-all runs even when nothing is selected.
        /// </summary>
        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e) {
            SelectAll();
        }
        private void CommandBinding_Executed_5(object sender, ExecutedRoutedEventArgs e) {
            if (!canCtrl()) return;
            sCut_Click(null, null);
        }
        /// <summary>
        /// Reuses the double-click path, treating the selected row as the clicked one.
        /// </summary>
        private void sIns_Click(object sender, RoutedEventArgs e) {
            Ll_PreviewMouseDoubleClick(this.SelectedItem, null);
        }
        private void sEditor_Click(object sender, RoutedEventArgs e) {
            editor_Click(null, null);
        }
        /// <summary>
        /// Copy writes the shallowest selected events to the clipboard without touching the model.
        /// </summary>
        private void sCopy_Click(object sender, RoutedEventArgs e) {
            var evls = getCtrlList();
            if (evls != null) RF.SaveToClipboard(evls);
        }
        /// <summary>
        /// Cut is a copy followed by the same removal and full rebuild as delete.
        /// </summary>
        private void sCut_Click(object sender, RoutedEventArgs e) {
            var evls = getCtrlList();
            if (evls != null) {
                RF.SaveToClipboard(evls);
                // Each event is removed from the list it lives in; its children go with it, which
                // is why getCtrlList returns only the shallowest level.
                for (int i = 0; i < evls.Count; i++) {
                    if (evls[i].parent == null) {
                        evets.Remove(evls[i]);
                    } else {
                        evls[i].parent.events.Remove(evls[i]);
                    }
                }
                // The row index is saved before the rows are cleared, so reSelection can restore
                // the selection to the same position; after a removal that position may show a
                // different event.
                oldIndex = this.SelectedIndex;
                Items.Clear();
                InsterEvent(-1, addEvent(evets, null));
                reSelection();
                onChange?.Invoke();
            }
        }
        /// <summary>
        /// Inserts dec into the selected event's sibling list, gives each inserted event that same
        /// parent, then rebuilds every row. A dIndex of 0 places them before the selected event and
        /// 1 places them after it. A selected event with code 1000 or above blocks the insert.
        /// </summary>
        public void InsertEvent(List<DEvent> dec, int dIndex = 0) {
            if (dec == null) return;//粘贴板为空
            var evls = dec as List<DEvent>;
            if (evls == null) {
                return;
            }
            var lbi = (ListBoxItem)this.SelectedItem;
            var evt = (DEvent)lbi.Content;
            if (evt.code >= 1000) return;
            List<DEvent> evtl = null;
            DEvent pe = null;
            if (evt.parent == null) {
                evtl = evets;
            } else {
                pe = evt.parent;
                evtl = evt.parent.events;
            }
            var index = evtl.IndexOf(evt);
            // -1 comes up for any row that is missing from its sibling list, such as a -77
            // placeholder; in that case the events are appended to that list in order.
            if (index == -1) {//当前选中了if节点
                for (int i = 0; i < evls.Count; i++) {
                    evls[i].parent = pe;
                    evtl.Add(evls[i]);
                }
            } else {
                // Inserting in reverse at one fixed index keeps dec's order in the result.
                for (int i = evls.Count - 1; i >= 0; i--) {
                    evls[i].parent = pe;
                    evtl.Insert(index + dIndex, evls[i]);
                }
            }
            oldIndex = this.SelectedIndex;
            Items.Clear();
            InsterEvent(-1, addEvent(evets, null));
            reSelection();
            onChange?.Invoke();
        }
        /// <summary>
        /// The 50-row limit is checked here up front, because the full rebuild in InsertEvent
        /// starts from an empty list and so never reaches the check in InsterEvent.
        /// </summary>
        private void sPast_Click(object sender, RoutedEventArgs e) {
            if (this.Items.Count >= 50) {
                if (RF.NoActivity(Window.GetWindow(this), RF.T("TRIGGER_INSERT_MAX"))) return;
            }
            // A null clipboard result is ignored by InsertEvent.
            var dec = RF.LoadForClipboard<List<DEvent>>("IFEvents");
            InsertEvent(dec);
        }
        /// <summary>
        /// Removes the chosen events from the model, rebuilds every row and restores the selection
        /// by index.
        /// </summary>
        private void sDel_Click(object sender, RoutedEventArgs e) {
            var evls = getCtrlList();
            if (evls != null) {
                for (int i = 0; i < evls.Count; i++) {
                    if (evls[i].parent == null) {
                        evets.Remove(evls[i]);
                    } else {
                        evls[i].parent.events.Remove(evls[i]);
                    }
                }
                oldIndex = this.SelectedIndex;
                Items.Clear();
                InsterEvent(-1, addEvent(evets, null));
                reSelection();
                onChange?.Invoke();
            }
        }
        private void sAll_Click(object sender, RoutedEventArgs e) {
            SelectAll();
        }
        /// <summary>
        /// Row index saved before a rebuild for reSelection; it stays -1 until the first cut, paste
        /// or delete.
        /// </summary>
        private int oldIndex;
        /// <summary>
        /// 重新定位到原始选择的地方
        /// </summary>
        private void reSelection() {
            // Restores the selection by position, not by event, so the restored row may now show a
            // different event.
            this.SelectedIndex = oldIndex;
        }
        /// <summary>
        /// True from a Ctrl press, as seen by PreviewKeyDown, until the next key release; while set
        /// it blocks the insert picker and changes mouse handling.
        /// </summary>
        private bool isCtrl;
        /// <summary>
        /// Guards the snapshot so that repeated PreviewKeyDown events while Ctrl is held do not add
        /// the selection again.
        /// </summary>
        private bool isAdd;
        /// <summary>
        /// Selection snapshot taken when Ctrl is first pressed and re-added on each mouse-up while
        /// Ctrl is held.
        /// </summary>
        private List<object> ctrlItems;
        private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl) {
                isCtrl = true;
                if (!isAdd) {
                    for (int i = 0; i < SelectedItems.Count; i++) {
                        ctrlItems.Add(SelectedItems[i]);
                    }
                    isAdd = true;
                }
            }
        }
        /// <summary>
        /// With Ctrl held, the primary selection is dropped before the click lands. Without Ctrl,
        /// an empty selection falls back to the last row, which is the root placeholder that every
        /// build ends with.
        /// </summary>
        private void ListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            if (isCtrl) {
                SelectedItem = null;
            } else {
                if (SelectedItem == null) {
                    SelectedIndex = Items.Count - 1;
                }
            }
        }
        /// <summary>
        /// While Ctrl is held, clears the selection and re-adds the snapshot taken when Ctrl was
        /// first pressed.
        /// </summary>
        private void ListBox_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            if (isCtrl) {
                SelectedItem = null;
                for (int i = 0; i < ctrlItems.Count; i++) {
                    SelectedItems.Add(ctrlItems[i]);
                }
            }
        }
        /// <summary>
        /// Releasing any key ends Ctrl mode and allows a new snapshot on the next Ctrl press.
        /// </summary>
        private void ListBox_PreviewKeyUp(object sender, KeyEventArgs e) {
            isCtrl = false;
            isAdd = false;
        }
        /// <summary>
        /// Containers with these codes get no placeholder after their child rows in addEvent, and
        /// getEvent yields no null for them either, so the two stay aligned.
        /// </summary>
        private bool isAddItem(DEvent et) {
            return et.code != 203
                && et.code != 103
                && et.code != 105
                && et.code != 401
                && et.code != 411
                && et.code != 113;
        }
        /// <summary>
        /// Codes 106 and 107 never show the editor button.
        /// </summary>
        private bool isEditItem(DEvent et) {
            return et.code != 106
                && et.code != 107;
        }
        /// <summary>
        /// Opens the dialog that matches evt.code and, when it closes with true, copies its result
        /// into evt. For codes whose events own child lists (103, 105, 203, 401, 411, 113) it also
        /// replaces the children and rebuilds every row, since the number of rows can change. A
        /// code with no branch here leaves evt untouched.
        /// </summary>
        private void editorEvent(DEvent evt, Window rwin) {
            //角色
            if (evt.code == 101) {//设置对话角色
                var win = new _1.TMTalk(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //词条
            } else if (evt.code == 102) {//词条对话
                var win = new _1.TMMsg(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
            } else if (evt.code == 103) {//选项分歧
                var win = new _1.TMDif(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                    evt.updateEvents(win.data);
                    // Unlike cut, paste and delete, this rebuild does not call reSelection.
                    this.Items.Clear();
                    InsterEvent(-1, addEvent(evets, null));
                }
                //快捷提示
            } else if (evt.code == 104) {
                var win = new _1.TMTip(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //提示框
            } else if (evt.code == 105) {
                var win = new _1.TMBox(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                    evt.updateEvents(win.data);
                    this.Items.Clear();
                    InsterEvent(-1, addEvent(evets, null));
                }
            } else if (evt.code == 201) {//等待
                var win = new _2.TLWait(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
            } else if (evt.code == 202) {//变量操作
                var win = new _2.TLValue(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
            } else if (evt.code == 203) {//如果
                var win = new TIf(evt, map) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    // The dialog's data is converted by TIf.DIf2DEvent, given evt, into an event
                    // whose arguments and children are then copied back into evt.
                    var dEvt = TIf.DIf2DEvent(win.data, evt);
                    evt.updateArgs(dEvt);
                    evt.updateEvents(dEvt);
                    this.Items.Clear();
                    InsterEvent(-1, addEvent(evets, null));
                }
            } else if (evt.code == 206) {
                var win = new _2.TLEvent(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
            } else if (evt.code == 207) {//移动镜头
                var win = new _2.TLMapMove(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
            } else if (evt.code == 210) {
                var win = new _2.TLTriggerMove(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
            } else if (evt.code == 211) {//触发器开关
                var win = new _2.TLSwitch(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
            } else if (evt.code == 301) {//地图闪烁
                var win = new _3.TEFlash(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
            } else if (evt.code == 302) {//地图抖动
                var win = new _3.TEShock(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
            } else if (evt.code == 303) {//原色
                var win = new _3.TEInColor(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
            } else if (evt.code == 304) {//屏幕色
                var win = new _3.TEOutColor(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
            } else if (evt.code == 305) {//地图天气
                var win = new _3.TEWeather(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //图片显示
            } else if (evt.code == 306) {
                var win = new _3.TEPicShow(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //图片移动
            } else if (evt.code == 307) {
                var win = new _3.TEPicMove(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //图片删除
            } else if (evt.code == 308) {
                var win = new _3.TEPicDel(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //动画显示
            } else if (evt.code == 311) {
                var win = new _3.TEAnim(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //动画清除
            } else if (evt.code == 312) {
                var win = new _3.TEAnimDel(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //特效镜头
            } else if (evt.code == 309) {
                var win = new _3.TEViewMove(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //动画显示 AVG
            } else if (evt.code == 314) {
                var win = new avg.TAAnim(null, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //移动事件 MoveEvent
            } else if (evt.code == 401) {
                var win = new _4.TEMove(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                    evt.updateEvents(win.data);
                    this.Items.Clear();
                    InsterEvent(-1, addEvent(evets, null));
                }
                //修改变量 EditValue
            } else if (evt.code == 402) {
                var win = new _4.TEValue(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //修改生命 ChangeHPMP
            } else if (evt.code == 403) {
                var win = new _4.TEHPMP(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //修改技能 ChangeSkill
            } else if (evt.code == 404) {
                var win = new _4.TESkill(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //修改状态 ChangeState
            } else if (evt.code == 405) {
                var win = new _4.TEState(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //修改角色 ChangeActor
            } else if (evt.code == 406) {
                var win = new _4.TEActor(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //修改装备 ChangeEquip
            } else if (evt.code == 407) {
                var win = new _4.TEEquip(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //修改跳跃 jumpMaxTimes
            } else if (evt.code == 408) {
                // TENum serves codes 408, 409, 410 and 603 with different text keys and numeric
                // arguments; here the starting value comes from the project's jump setting.
                var win = new _4.TENum(RF.T("E_408_MIN"), RF.T("E_408_MAX"), -1, 99, 408, RV.NowSetting.setAll.jumpTimes, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //修改重力 globalGravity
            } else if (evt.code == 409) {
                var win = new _4.TENum(RF.T("E_409_MIN"), RF.T("E_409_MAX"), 0, 999, 409, RV.NowSetting.setAll.gravityNum, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //修改高度 jumpSpeed
            } else if (evt.code == 410) {
                var win = new _4.TENum(RF.T("E_410_MIN"), RF.T("E_410_MAX"), 0, 999, 410, RV.NowSetting.setAll.jumpSpeed, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //地块功能 customBlock
            } else if (evt.code == 411) {
                var win = new _4.TEBlock(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                    evt.updateEvents(win.data);
                    this.Items.Clear();
                    InsterEvent(-1, addEvent(evets, null));
                }
                //修改属性 ChangeEnemy
            } else if (evt.code == 412) {
                var win = new _4.TEEnemy(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //敌人状态 BossBar
            } else if (evt.code == 413) {
                var win = new _4.TEBossBar(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //放置敌人 AddEnemy
            } else if (evt.code == 414) {
                var win = new _4.TEAddEnemy(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //升级等级
            } else if (evt.code == 415) {
                var win = new _4.TELevel(map, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //背景音乐
            } else if (evt.code == 501) {
                // Expects evt.args to hold at least two entries, the second an integer written as
                // text, or int.Parse throws.
                var win = new WMusicSelect(evt.args[0], int.Parse(evt.args[1]), false) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    DEvent ets = new DEvent(null, false);
                    ets.code = 501;
                    // The work path's Music folder prefix is stripped from the chosen file, and
                    // the volume is stored as text; a fresh DEvent carries both values into
                    // updateArgs.
                    ets.args = new string[] { win.SelectItem.Replace(RV.WorkPath + "Music/", ""), win.SelectVolume.ToString() };
                    evt.updateArgs(ets);
                }
                //背景环境
            } else if (evt.code == 502) {
                var win = new WMusicSelect(evt.args[0], int.Parse(evt.args[1]), false) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    DEvent ets = new DEvent(null, false);
                    ets.code = 502;
                    ets.args = new string[] { win.SelectItem.Replace(RV.WorkPath + "Music/", ""), win.SelectVolume.ToString() };
                    evt.updateArgs(ets);
                }
                //战斗背景
            } else if (evt.code == 503) {
                var win = new WMusicSelect(evt.args[0], int.Parse(evt.args[1]), false) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    DEvent ets = new DEvent(null, false);
                    ets.code = 503;
                    ets.args = new string[] { win.SelectItem.Replace(RV.WorkPath + "Music/", ""), win.SelectVolume.ToString() };
                    evt.updateArgs(ets);
                }
                //音乐效果-淡入
            } else if (evt.code == 504) {
                var win = new _5.TEMusicFade(504, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //音乐效果-淡出
            } else if (evt.code == 505) {
                var win = new _5.TEMusicFade(505, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //音效播放
            } else if (evt.code == 507) {
                var win = new WMusicSelect(evt.args[0], int.Parse(evt.args[1]), false) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    DEvent ets = new DEvent(null, false);
                    ets.code = 507;
                    ets.args = new string[] { win.SelectItem.Replace(RV.WorkPath + "Music/", ""), win.SelectVolume.ToString() };
                    evt.updateArgs(ets);
                }
                //提示节点
            } else if (evt.code == 600) {
                var win = new _6.TENode(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //打开商店
            } else if (evt.code == 601) {
                var win = new _6.TEShop(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //打开界面
            } else if (evt.code == 602) {
                var win = new _6.TEUI(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //打开循环
            } else if (evt.code == 603) {
                var win = new _4.TENum(RF.T("E_603_MIN"), RF.T("E_603_MAX"), -9999999, 99999999, 603, 100, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //属性设置 ScriptSet
            } else if (evt.code == 606) {
                var win = new _6.TEScript(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //发放物品 PutItem
            } else if (evt.code == 607) {
                var win = new _6.TEAddItem(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //打开系统界面
            } else if (evt.code == 608) {
                var win = new _6.TEMainUI(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //打开个人菜单
            } else if (evt.code == 609) {
                var win = new _6.TESelfUI(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //移动UI ChangeUIMove
            } else if (evt.code == 701) {
                var win = new _7.TUMove(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //释放UI ChangeUIDispose
            } else if (evt.code == 702) {
                var win = new _7.TUDispose(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //检测UI ChangeUICheckIndex
            } else if (evt.code == 704) {
                var win = new _7.TUCheckIndex(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //图片 ChangeUIPictrue
            } else if (evt.code == 705) {
                var win = new _7.TUPictrue(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //尺寸 ChangeUISize
            } else if (evt.code == 706) {
                var win = new _7.TUSize(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //文字 ChangeUIText
            } else if (evt.code == 707) {
                var win = new _7.TUText(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //隐藏显示 ChangeUIIf
            } else if (evt.code == 708) {
                var win = new _7.TUIf(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //角度 ChangeUIAngle
            } else if (evt.code == 710) {
                var win = new _7.TUAngle(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //常规文字 GUI_NormalMsg
            } else if (evt.code == 110) {
                var win = new avg.TAMMsg(null, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    // Code 110 replaces the argument array directly instead of going through
                    // updateArgs.
                    evt.args = win.data.args;
                }
                //GUI 选项分岐
            } else if (evt.code == 113) {
                var win = new avg.TADif(null, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                    evt.updateEvents(win.data);
                    this.Items.Clear();
                    InsterEvent(-1, addEvent(evets, null));
                }
                //CG显示 GUI_CG。
            } else if (evt.code == 220) {
                var win = new avg.TACG(null, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //背景音乐 GUI_BGM。
            } else if (evt.code == 221) {
                var win = new avg.TABGM(null, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //移动 GUI_storyMove。
            } else if (evt.code == 222) {
                var win = new avg.TAStoryMove(null, evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
                //移动 GUI_TalkShock。
            } else if (evt.code == 313) {
                var win = new avg.TATalkShock(evt) { Owner = rwin };
                if (win.ShowDialog() == true) {
                    evt.updateArgs(win.data);
                }
            }
            else if (evt.code == -32286) {//打开MOD触发器
                // args[0] holds a mod key and a trigger name joined by 'Φ'. The dialog opens only
                // when both the mod and its trigger are found; otherwise nothing is edited.
                var ars = evt.args[0].Split('Φ');
                var mods = RV.Mods.findMod(ars[0]);
                if (mods != null) {
                    var trigger = mods.project.FindTrigger(ars[1]);
                    if (trigger != null) {
                        var win = new GarneLix.Trigger.TWMod(mods.key, trigger, evt) { Owner = rwin };
                        if (win.ShowDialog() == true) {
                            evt.updateArgs(win.data);
                        }
                    }
                }
            }
            // onChange is raised after every call, including a cancelled dialog or a code with no
            // branch.
            onChange?.Invoke();
        }
    }
}
