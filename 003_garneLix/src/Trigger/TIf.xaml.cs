/*
 * Edits one conditional block in a modal dialog, keeping the working block in data until OK or
 * Cancel decides whether the caller gets it or null. A block starts empty, from the result of
 * Root.RP.Copy on a DIf, or from a code-203 event parsed by DEvent2DIf, and DIf2DEvent writes it
 * back into an event with the same argument layout. On load the radio buttons and checkbox are set
 * from data. Each change to the condition list goes to data.items first, and then initList
 * rebuilds the list, so list positions match item positions plus one trailing entry for adding.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.window;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.Trigger {
    public partial class TIf : WToolsBase {
        /// <summary>
        /// Working block edited by the dialog; Cancel sets it to null so callers can tell the edit
        /// was dropped.
        /// </summary>
        public DIf data;
        /// <summary>
        /// Passed only to the TIfItem editor; the AVG editor is built without it.
        /// </summary>
        public DMapBase map;

        public TIf(DIf data, bool haveElse, DMapBase map) {
            this.map = map;
            InitializeComponent();
            list.setMenuType(1);
            if (data == null) {
                this.data = new DIf();
            } else {
                // Edits are made on what Root.RP.Copy returns, not on the argument itself.
                this.data = Root.RP.Copy<DIf>(data);
            }
            // Hidden rather than Collapsed, so the checkbox keeps its layout space when no else is
            // offered.
            checkBox.Visibility = haveElse ? Visibility.Visible : Visibility.Hidden;
        }

        public TIf(DEvent evt, DMapBase map) {
            this.map = map;
            InitializeComponent();
            list.setMenuType(1);
            checkBox.Visibility = Visibility.Visible;
            if (evt == null) {
                data = new DIf();
            } else {
                // DEvent2DIf returns null for any event whose code is not 203.
                data = DEvent2DIf(evt);
            }
        }

        public static DIf DEvent2DIf(DEvent evt) {
            if (evt.code != 203) return null;
            DIf dIf = new DIf();
            // args[0] is the block type and args[1] is "1" when there is an else. Each later
            // argument is one condition with six 'Φ'-separated fields in a fixed order.
            dIf.type = int.Parse(evt.args[0]);
            dIf.haveElse = evt.args[1] == "1";
            // For example, "0Φ3Φ1Φ0Φ5Φ-1" gives type 0, num1Index 3, fuc 1, type2 0, num2 "5" and
            // num2Index -1. num2 stays a string, and int.Parse throws if any other field is not an
            // integer.
            for (int i = 2; i < evt.args.Length; i++) {
                string[] split = evt.args[i].Split('Φ');
                DIfItem item = new DIfItem();
                item.type = int.Parse(split[0]);
                item.num1Index = int.Parse(split[1]);
                item.fuc = int.Parse(split[2]);
                item.type2 = int.Parse(split[3]);
                item.num2 = split[4];
                item.num2Index = int.Parse(split[5]);
                dIf.items.Add(item);
            }
            return dIf;
        }
        /// <summary>
        /// Writes args in the order and with the separator that DEvent2DIf reads. Without revt,
        /// children with code 2031 are created against evt, plus 2032 when haveElse is set.
        /// </summary>
        public static DEvent DIf2DEvent(DIf dif, DEvent revt = null) {
            DEvent evt = new DEvent(null, false);
            evt.code = 203;
            List<string> strs = new List<string>();
            strs.Add(dif.type + "");
            strs.Add(dif.haveElse ? "1" : "0");
            for (int i = 0; i < dif.items.Count; i++) {
                DIfItem item = dif.items[i];
                strs.Add(item.type + "Φ" + item.num1Index + "Φ" + item.fuc + "Φ" + item.type2 + "Φ" + item.num2 + "Φ" + item.num2Index);
            }
            evt.args = strs.ToArray();
            if (revt != null) {
                evt.parent = revt.parent;
                // This shares revt's child list instead of copying it, so the removal below also
                // changes revt's children.
                evt.events = revt.events;
                // Brings the child count in line with the else flag: one child plus an else
                // creates a code-2032 child against evt, and two children without an else drop the
                // second.
                if (dif.haveElse && evt.events.Count == 1) {
                    DEvent d = new DEvent(evt, true);
                    d.code = 2032;
                    d.events = new List<DEvent>();
                } else if (!dif.haveElse && evt.events.Count == 2) {
                    evt.events.RemoveAt(1);
                }
            } else {
                evt.events = new List<DEvent>();
                DEvent d = new DEvent(evt, true);
                d.code = 2031;
                d.events = new List<DEvent>();
                if (dif.haveElse) {
                    d = new DEvent(evt, true);
                    d.code = 2032;
                    d.events = new List<DEvent>();
                }

            }
            return evt;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            radioButton.IsChecked = data.type == 0;
            radioButton_Copy.IsChecked = data.type == 1;
            checkBox.IsChecked = data.haveElse;
            initList();
        }

        private void checkBox_Click(object sender, RoutedEventArgs e) {
            data.haveElse = (bool)checkBox.IsChecked;
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
            Close();
        }
        private void Button_Click_1(object sender, RoutedEventArgs e) {
            DialogResult = false;
            // Clearing data is how the caller learns that the edit was cancelled.
            data = null;
            Close();
        }
        private void initList() {
            list.Items.Clear();
            for (int i = 0; i < data.items.Count; i++) {
                ListBoxItem item = new ListBoxItem();
                item.Content = data.items[i].getShowText();

                item.Tag = data.items[i];
                list.Items.Add(item);
            }
            // This trailing entry has no Tag and is not a condition. A double-click on it opens
            // the add dialog, which is why the menu handlers reject the last index.
            var ite = new ListBoxItem();
            ite.Content = Root.RF.T("新增条件");
            ite.IsSelected = true;
            ite.PreviewMouseDoubleClick += Add_PreviewMouseDoubleClick;
            list.Items.Add(ite);
        }

        /// <summary>
        /// Projects with gameType 2 use TIfItemAVG, and all others use TIfItem with the map. A
        /// condition is appended only when the dialog returns true with a non-null item.
        /// </summary>
        private void Add_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (Root.RV.NowProject.gameType == 2) {
                TIfItemAVG t = new TIfItemAVG(null);
                t.Owner = this;
                if (t.ShowDialog() == true) {
                    if (t.item != null) {
                        data.items.Add(t.item);
                        initList();
                    }
                }
            } else {
                TIfItem t = new TIfItem(null, map);
                t.Owner = this;
                if (t.ShowDialog() == true) {
                    if (t.item != null) {
                        data.items.Add(t.item);
                        initList();
                    }
                }
            }

        }
        private void list_onCopy(int index) {
            // Valid indices leave out the trailing add entry: with two conditions Count is 3, so
            // only 0 and 1 pass.
            if (index < 0 || index >= list.Items.Count - 1) return;
            ListBoxItem i = list.Items[index] as ListBoxItem;
            Root.RF.SaveToClipboard(i.Tag as DIfItem);
        }
        private void list_onDel(int index) {
            if (index < 0 || index >= list.Items.Count - 1) return;
            // initList builds the list in data.items order, so the list index removes the matching
            // condition.
            data.items.RemoveAt(index);
            initList();
        }
        private void list_onPast(int index) {
            if (index < 0 || index >= list.Items.Count - 1) return;
            // The pasted condition is appended at the end, not at index, and only while an
            // existing condition is selected. A null load changes nothing.
            DIfItem item = Root.RF.LoadForClipboard<DIfItem>("DIfItem");
            if (item != null) {
                data.items.Add(item);
                initList();
            }
        }
        private void radioButton_Click(object sender, RoutedEventArgs e) {
            // Does nothing once data has been cleared.
            if (data == null) return;
            data.type = 0;
        }
        private void radioButton_Copy_Click(object sender, RoutedEventArgs e) {
            if (data == null) return;
            data.type = 1;
        }
        /// <summary>
        /// Opens the selected condition in the editor that matches the project type. OK with a
        /// returned item replaces it in place, OK with no item deletes it, and any other result
        /// changes nothing.
        /// </summary>
        private void list_onEdit(int index) {
            if (index < 0 || index >= list.Items.Count - 1) return;
            ListBoxItem i = list.Items[index] as ListBoxItem;
            if (Root.RV.NowProject.gameType == 2) {
                TIfItemAVG t = new TIfItemAVG(i.Tag as DIfItem);
                t.Owner = this;
                if (t.ShowDialog() == true) {
                    if (t.item != null) {
                        // The slot is found by looking up the tagged object in data.items.
                        int dex = data.items.IndexOf(i.Tag as DIfItem);
                        data.items[dex] = t.item;
                        initList();
                    } else {
                        data.items.Remove(i.Tag as DIfItem);
                        initList();
                    }
                }
            } else {
                TIfItem t = new TIfItem(i.Tag as DIfItem, map);
                t.Owner = this;
                if (t.ShowDialog() == true) {
                    if (t.item != null) {
                        int dex = data.items.IndexOf(i.Tag as DIfItem);
                        data.items[dex] = t.item;
                        initList();
                    } else {
                        data.items.Remove(i.Tag as DIfItem);
                        initList();
                    }
                }
            }

        }
    }
}
