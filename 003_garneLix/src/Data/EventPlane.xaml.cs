/*
 * Shows and edits the ordered event list of one region, where each event is a DEvent with a
 * numeric code and string args. setData binds the region and initEventList rebuilds the ListBox
 * from data.events, adding one extra trailing item with code -78 that is never stored. Add-menu
 * handlers open an editor dialog or build an event directly, and addItems inserts the result at
 * the selected position in both the ListBox and data.events. sEdit picks an editor dialog by code
 * and writes accepted changes back into the same DEvent object. Copy, cut, paste and delete use
 * the clipboard and data.events, then rebuild the list and restore the selected index.
 */
using GarneLix;
using GarneLix.Data;
using GarneLix.Trigger;
using GarneLix.Trigger._1;
using GarneLix.Trigger._2;
using GarneLix.Trigger._3;
using GarneLix.Trigger._5;
using GarneLix.Trigger._6;
using GarneLix.Trigger.avg;
using GarneLix.window;
using GarneLix.Trigger;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// EventPlane.xaml 的交互逻辑
    /// </summary>
    public partial class EventPlane : UserControl
    {
        /// <summary>
        /// Host popup that holds this control. Handlers set StaysOpen to true while a menu or modal
        /// dialog takes focus, so the popup does not close under it, and set it back to false
        /// afterwards. It is dereferenced without a null check, so the owner must assign it before
        /// any button or menu handler runs.
        /// </summary>
        public Popup pop;
        /// <summary>
        /// Region whose events list is edited in place. The ListBox items line up index for index
        /// with data.events, with one extra trailing item.
        /// </summary>
        public GarneLix.DataAvg.DRegion data;
        public EventPlane()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before any add, paste or delete handler, because those write into
        /// this.data.events.
        /// </summary>
        public void setData(GarneLix.DataAvg.DRegion data)
        {
            this.data = data;
            initEventList(data.events);
        }
        /// <summary>
        /// Each ListBoxItem holds the DEvent object itself as Content, not a copy. getNowEvent,
        /// getList and the Remove and IndexOf calls therefore work on the same references that
        /// data.events holds.
        /// </summary>
        private void initEventList(List<DEvent> data)
        {
            list.Items.Clear();
            for (int x = 0; x < data.Count; x++)
            {
                var li = new ListBoxItem();
                li.Content = data[x];
                li.ToolTip = data[x].ToString();
                list.Items.Add(li);
            }
            // Trailing item with code -78 that is added to the ListBox but never to data.events.
            // Selecting it lets addItems insert at index events.Count, which appends. Example: 3
            // events give 4 list items, and selecting item 3 inserts a new event after the last
            // one. getList filters this item out, so it cannot be copied or deleted.
            var lastEvt = new DEvent(null, false);
            lastEvt.code = -78;
            var lastLI = new ListBoxItem();
            lastLI.Content = lastEvt;
            list.Items.Add(lastLI);

            // The trailing item was just added, so Count is at least 1 and the first item is
            // always selected after a rebuild.
            if (list.Items.Count > 0)
                list.SelectedIndex = 0;
        }

        /// <summary>
        /// Inserts at the same index in the ListBox and in data.events, so the two stay aligned and
        /// the new event lands directly before the selected item. The trailing -78 item is the last
        /// list slot, so the index is at most events.Count and stays valid for List.Insert. With no
        /// selection the index is -1 and falls back to 0, so the event goes to the front. With
        /// several items selected, SelectedIndex is the first selected one.
        /// </summary>
        private void addItems(DEvent evt)
        {
            var li = new ListBoxItem();
            li.Content = evt;
            li.ToolTip = evt.ToString();
            int index = list.SelectedIndex;
            if (index < 0)
                index = 0;
            list.Items.Insert(index, li);
            this.data.events.Insert(index, evt);
        }

        /// <summary>
        /// Opens the button's own context menu anchored below the button. StaysOpen is raised while
        /// IsOpen is set so the host popup survives the menu taking focus, then lowered so clicks
        /// outside close it again. The b2, b3 and b4 handlers repeat this for their own buttons.
        /// </summary>
        private void b1_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            b1.ContextMenu.PlacementTarget = b1;
            b1.ContextMenu.IsOpen = true;
            pop.StaysOpen = false;
        }

        private void b2_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            b2.ContextMenu.PlacementTarget = b2;
            b2.ContextMenu.IsOpen = true;
            pop.StaysOpen = false;
        }

        private void b3_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            b3.ContextMenu.PlacementTarget = b3;
            b3.ContextMenu.IsOpen = true;
            pop.StaysOpen = false;
        }

        private void b4_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            b4.ContextMenu.PlacementTarget = b4;
            b4.ContextMenu.IsOpen = true;
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Rebuilds the extension menu on every click from Root.RV.Mods. Each mod with at least one
        /// trigger gets a submenu titled with its project name and one entry per trigger. Mods
        /// without triggers are skipped.
        /// </summary>
        private void b5_Click(object sender, RoutedEventArgs e)
        {
            mod_menu.Items.Clear();
            bool flag = false;
            if (Root.RV.Mods != null)
            {
                for (int a = 0; a < Root.RV.Mods.mods.Count; a++)
                {
                    if (Root.RV.Mods.mods[a].project.triggers.Count > 0)
                    {
                        flag = true;
                        var mod = Root.RV.Mods.mods[a];
                        MenuItem mi = new MenuItem();
                        mi.Header = mod.project.name;
                        for (int b = 0; b < mod.project.triggers.Count; b++)
                        {
                            MenuItem mi2 = new MenuItem();
                            mi2.Header = mod.project.triggers[b].name;
                            mi2.Click += Mi2_Click;
                            // The Tag pairs the trigger with its mod key so Mi2_Click can build or
                            // edit the event without searching the mods again.
                            mi2.Tag = new object[]{
                                    mod.project.triggers[b], mod.key
                                };
                            mi.Items.Add(mi2);
                        }
                        mod_menu.Items.Add(mi);
                    }
                }
            }
            // Shown when Mods is null or no mod has a trigger. This entry has no Click handler, so
            // choosing it does nothing.
            if (!flag)
            {
                MenuItem mi = new MenuItem();
                mi.Header = Root.RF.T("无扩展剧情");
                mod_menu.Items.Add(mi);
            }
            pop.StaysOpen = true;
            b5.ContextMenu.PlacementTarget = b5;
            b5.ContextMenu.IsOpen = true;
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Unpacks the Tag set in b5_Click. A trigger that declares args opens TWMod to fill them,
        /// and the dialog's event is inserted on OK. A trigger with no args gets its event built
        /// directly, with no dialog.
        /// </summary>
        private void Mi2_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            MenuItem mi2 = sender as MenuItem;
            var objs = mi2.Tag as object[];
            var dt = objs[0] as mod.DModTrigger;
            string key1 = objs[1] as string;
            if (dt.args.Count > 0)
            {
                var win = new TWMod(key1, dt, null);
                win.Owner = Window.GetWindow(this);
                var result = win.ShowDialog();
                if (result == true)
                {
                    this.addItems(win.data);
                }
            }
            else
            {
                var evt = new DEvent(null, false);
                // A code of -32286 marks an extension event. Its single arg joins the mod key and
                // trigger key with 'Φ'. Example: mod key "m1" and trigger key "t2" give args
                // {"m1Φt2"}, which sEdit later splits back into "m1" and "t2".
                evt.code = -32286;
                evt.args = new string[] { key1 + "Φ" + dt.key };
                this.addItems(evt);
            }
            pop.StaysOpen = false;
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        /// <summary>
        /// Returns the selected item's DEvent, or null when nothing is selected. The result can be
        /// the trailing -78 item, which matches no branch in sEdit.
        /// </summary>
        private DEvent getNowEvent()
        {
            if (this.list.SelectedItem == null)
                return null;
            var item = this.list.SelectedItem as ListBoxItem;
            var evt = item.Content as DEvent;
            return evt;
        }
        /// <summary>
        /// Opens the editor dialog that matches the selected event's code, passing the event so the
        /// dialog starts from its current args. On OK, most branches call updateArgs so the
        /// existing DEvent, which data.events also references, changes in place and list order is
        /// kept. Codes with no branch, such as 107, 205, 223, 310, 506, 508 and -78, open nothing
        /// and only refresh the item. The Space key calls this with null sender and args, which are
        /// not read.
        /// </summary>
        private void sEdit_Click(object sender, RoutedEventArgs e)
        {
            DEvent evt = this.getNowEvent();
            if (evt == null)
                return;
            pop.StaysOpen = true;
            // map is never assigned, so the dialogs that take a map parameter always get null
            // here.
            DMapBase map = null;
            var win = Window.GetWindow(this);
            if (evt.code == 110)
            {
                var w = new TAMMsg(null, evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    // Unlike the other branches, code 110 replaces the args array directly instead
                    // of going through updateArgs.
                    evt.args = w.data.args;
                }
            }
            else if (evt.code == 104)
            {
                var w = new TMTip(map, evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 201)
            {
                var w = new TLWait(map, evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 202)
            {
                var w = new TLValue(map, evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 206)
            {
                var w = new TLEvent(map, evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 301)
            {
                // The effect dialogs from 301 to 309, and 312, take only the event and no map.
                var w = new TEFlash(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 302)
            {
                var w = new TEShock(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 303)
            {
                var w = new TEInColor(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 304)
            {
                var w = new TEOutColor(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 305)
            {
                var w = new TEWeather(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 306)
            {
                var w = new TEPicShow(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 307)
            {
                var w = new TEPicMove(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 308)
            {
                var w = new TEPicDel(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 309)
            {
                var w = new TEViewMove(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 311)
            {
                var w = new TEAnim(map, evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 312)
            {
                var w = new TEAnimDel(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 501)
            {
                // Codes 501, 502, 503 and 507 share the music picker. args[0] is the stored path
                // and args[1] is a volume that int.Parse requires to be an integer, so the event
                // must carry at least two args or this throws.
                var w = new WMusicSelect(
                    evt.args[0],
                    int.Parse(evt.args[1]),
                    false);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    // The temporary event only carries the new args into updateArgs. Replace
                    // removes every occurrence of WorkPath + "/assets/audio/play" to store a
                    // relative path. Example: WorkPath "C:/w" and selection
                    // "C:/w/assets/audio/play/bgm/a.ogg" give "/bgm/a.ogg". The volume is stored
                    // as a string.
                    var evt1 = new DEvent(null, false);
                    evt1.code = 501;
                    evt1.args = new string[] {
                                w.SelectItem.Replace( Root.RV.WorkPath + "/assets/audio/play",""),
                            w.SelectVolume+""
                        };

                    evt.updateArgs(evt1);
                }
            }
            else if (evt.code == 502)
            {
                // Same flow as 501, but the written event keeps code 502.
                var w = new WMusicSelect(
                    evt.args[0],
                    int.Parse(evt.args[1]),
                    false);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    var evt1 = new DEvent(null, false);
                    evt1.code = 502;
                    evt1.args = new string[] {
                                w.SelectItem.Replace( Root.RV.WorkPath + "/assets/audio/play",""),
                            w.SelectVolume+""
                        };

                    evt.updateArgs(evt1);
                }
            }
            else if (evt.code == 503)
            {
                // Same flow as 501, with code 503.
                var w = new WMusicSelect(
                    evt.args[0],
                    int.Parse(evt.args[1]),
                    false);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    var evt1 = new DEvent(null, false);
                    evt1.code = 503;
                    evt1.args = new string[] {
                                w.SelectItem.Replace( Root.RV.WorkPath + "/assets/audio/play",""),
                            w.SelectVolume+""
                        };

                    evt.updateArgs(evt1);
                }
            }
            else if (evt.code == 504)
            {
                // TEMusicFade takes the code as its first argument, so one dialog serves both 504
                // and 505.
                var w = new TEMusicFade(504, evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 505)
            {
                var w = new TEMusicFade(505, evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 507)
            {
                // Same flow as 501, with code 507.
                var w = new WMusicSelect(
                    evt.args[0],
                    int.Parse(evt.args[1]),
                    false);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    var evt1 = new DEvent(null, false);
                    evt1.code = 507;
                    evt1.args = new string[] {
                                w.SelectItem.Replace( Root.RV.WorkPath + "/assets/audio/play",""),
                            w.SelectVolume+""
                        };

                    evt.updateArgs(evt1);
                }
            }
            //进入结点
            else if (evt.code == 600)
            {
                // Codes 600 to 609 each open a single-event dialog and copy its data back with
                // updateArgs.
                var w = new TENode(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            //购物
            else if (evt.code == 601)
            {
                var w = new TEShop(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            //打开UI
            else if (evt.code == 602)
            {
                var w = new TEUI(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            //执行脚本
            else if (evt.code == 606)
            {
                var w = new TEScript(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 607)
            {
                var w = new TEAddItem(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 608)
            {
                var w = new TEMainUI(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 609)
            {
                var w = new TESelfUI(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 220)
            {
                // The story dialogs for codes 220, 221 and 222 take a null map plus the event.
                var w = new GarneLix.Trigger.avg.TACG(null, evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 221)
            {
                var w = new GarneLix.Trigger.avg.TABGM(null, evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 222)
            {
                var w = new GarneLix.Trigger.avg.TAStoryMove(null, evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 313)
            {
                var w = new GarneLix.Trigger.avg.TATalkShock(evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            else if (evt.code == 314)
            {
                var w = new TAAnim(null, evt);
                w.Owner = win;
                var br = w.ShowDialog();
                if (br == true)
                {
                    evt.updateArgs(w.data);
                }
            }
            //扩展剧情
            else if (evt.code == -32286)
            {
                // Splits the arg built in Mi2_Click into mod key (sp[0]) and trigger key (sp[1]).
                // If the mod or trigger can no longer be found, no dialog opens and the event
                // stays unchanged.
                string[] sp = evt.args[0].Split('Φ');
                var mod1 = Root.RV.Mods.findMod(sp[0]);
                if (mod1 != null)
                {
                    var dt = mod1.project.FindTrigger(sp[1]);
                    if (dt != null)
                    {
                        // Passing the existing event, where Mi2_Click passes null, lets TWMod
                        // start from the current args.
                        var win1 = new TWMod(mod1.key, dt, evt);
                        win1.Owner = Window.GetWindow(this);
                        var result = win1.ShowDialog();
                        if (result == true)
                        {
                            evt.updateArgs(win1.data);
                        }
                    }
                }
            }
            // Setting Content to null and then back to the same object makes the ListBoxItem show
            // the updated event. Assigning the same reference alone would not count as a change.
            // Every code path reaches this point, including codes that opened no dialog.
            var li = this.list.SelectedItem as ListBoxItem;
            li.Content = null;
            li.Content = evt;
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Copies the selected events, without the trailing -78 item, through
        /// Root.RF.SaveToClipboard. getList returns an empty list rather than null, so an empty
        /// selection still saves an empty list.
        /// </summary>
        private void sCopy_Click(object sender, RoutedEventArgs e)
        {
            var objl = this.getList();
            if (objl != null)
            {
                Root.RF.SaveToClipboard(objl);
            }
        }

        /// <summary>
        /// Loads a List&lt;DEvent&gt; from the clipboard under the given label. The selected item
        /// is used as the insert anchor, so something must be selected, because li is dereferenced.
        /// </summary>
        private void sPast_Click(object sender, RoutedEventArgs e)
        {
            var obj = Root.RF.LoadForClipboard<List<GarneLix.Data.DEvent>>("事件列表");
            if (obj != null)
            {
                var objl = obj as List<GarneLix.Data.DEvent>;
                if (objl != null)
                {
                    var li = this.list.SelectedItem as ListBoxItem;
                    var now = li.Content as GarneLix.Data.DEvent;
                    var dl = this.data.events;
                    // The trailing -78 item is not in data.events, so IndexOf returns -1 when it
                    // is selected and the pasted events are appended at the end.
                    int index = dl.IndexOf(now);
                    if (index == -1)
                    {
                        for (int a = 0; a < objl.Count; a++)
                        {
                            dl.Add(objl[a]);
                        }
                    }
                    else
                    {
                        // Inserting in reverse at a fixed index keeps the clipboard order.
                        // Example: events [A,B], anchor B at index 1, paste [X,Y]. Inserting Y
                        // gives [A,Y,B], then inserting X gives [A,X,Y,B].
                        for (int a = objl.Count - 1; a >= 0; a--)
                        {
                            dl.Insert(index, objl[a]);
                        }
                    }
                    // initEventList resets the selection to 0, so the previous index is saved and
                    // restored. After a paste, that index holds the first pasted event.
                    this.oldIndex = this.list.SelectedIndex;
                    initEventList(this.data.events);
                    this.list.SelectedIndex = this.oldIndex;
                }
            }
        }
        /// <summary>
        /// Scratch value that carries the selected index across a rebuild in paste, delete and cut.
        /// </summary>
        private int oldIndex;
        /// <summary>
        /// Removes each selected event from data.events with List.Remove, which removes only the
        /// first match, then rebuilds the list. The restored index stays in range because the
        /// trailing item remains. Example: deleting C from [A,B,C,-78] at index 2 gives [A,B,-78],
        /// so index 2 now selects the trailing item.
        /// </summary>
        private void sDel_Click(object sender, RoutedEventArgs e)
        {
            var objl = this.getList();
            if (objl != null)
            {
                for (int a = 0; a < objl.Count; a++)
                {
                    this.data.events.Remove(objl[a]);
                }
                this.oldIndex = this.list.SelectedIndex;
                initEventList(this.data.events);
                this.list.SelectedIndex = this.oldIndex;
            }
        }

        /// <summary>
        /// Same removal as sDel_Click, after first saving the removed events to the clipboard.
        /// </summary>
        private void sCut_Click(object sender, RoutedEventArgs e)
        {
            var objl = this.getList();
            if (objl != null)
            {
                Root.RF.SaveToClipboard(objl);
                for (int a = 0; a < objl.Count; a++)
                {
                    this.data.events.Remove(objl[a]);
                }
                this.oldIndex = this.list.SelectedIndex;
                initEventList(this.data.events);
                this.list.SelectedIndex = this.oldIndex;
            }
        }

        /// <summary>
        /// The keyboard command bindings call the same click handlers with null arguments. Those
        /// handlers ignore sender and args, so the behaviour matches the menu entries.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            sCopy_Click(null, null);
        }

        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            sPast_Click(null, null);
        }

        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            sDel_Click(null, null);
        }

        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e)
        {
            sCut_Click(null, null);
        }

        private void list_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space opens the editor for the selected event, the same as the edit menu entry.
            if (e.Key == Key.Space)
            {
                sEdit_Click(null, null);
            }
        }

        /// <summary>
        /// Collects the DEvent behind each selected ListBoxItem and skips the -78 trailing item. It
        /// always returns a new list, empty when nothing usable is selected.
        /// </summary>
        private List<DEvent> getList()
        {
            var li1 = new List<DEvent>();
            for (int a = 0; a < this.list.SelectedItems.Count; a++)
            {
                var li = this.list.SelectedItems[a] as ListBoxItem;
                var evt = li.Content as DEvent;
                if (evt.code != -78)
                {
                    li1.Add(evt);
                }
            }
            return li1;
        }

        /// <summary>
        /// Add handlers share one pattern: construct the dialog with a null event to start a new
        /// one, and on OK insert its data with addItems. This one uses TAMMsg, the dialog sEdit
        /// opens for code 110.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TAMMsg(null, null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TMTip, the dialog sEdit opens for code 104.
        /// </summary>
        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TMTip(null, null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Code 107 needs no args, so the event is built and inserted directly. No dialog takes
        /// focus, so StaysOpen is left alone. sEdit has no branch for 107.
        /// </summary>
        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            var evt1 = new DEvent(null, false);
            evt1.code = 107;
            evt1.args = new string[] {    };

            this.addItems(evt1);
        }

        /// <summary>
        /// Uses TLWait, the dialog sEdit opens for code 201.
        /// </summary>
        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TLWait(null, null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TLValue, the dialog sEdit opens for code 202.
        /// </summary>
        private void MenuItem_Click_4(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TLValue(null, null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Code 205 is inserted with empty args and no dialog. sEdit has no branch for it.
        /// </summary>
        private void MenuItem_Click_5(object sender, RoutedEventArgs e)
        {
            var evt1 = new DEvent(null, false);
            evt1.code = 205;
            evt1.args = new string[] {    };

            this.addItems(evt1);
        }

        /// <summary>
        /// Uses TLEvent, the dialog sEdit opens for code 206.
        /// </summary>
        private void MenuItem_Click_6(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TLEvent(null, null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TESelfUI, the dialog sEdit opens for code 609.
        /// </summary>
        private void MenuItem_Click_7(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TESelfUI(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TEScript, the dialog sEdit opens for code 606.
        /// </summary>
        private void MenuItem_Click_8(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEScript(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TAStoryMove, the dialog sEdit opens for code 222.
        /// </summary>
        private void MenuItem_Click_9(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new GarneLix.Trigger.avg.TAStoryMove(null, null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TACG, the dialog sEdit opens for code 220.
        /// </summary>
        private void MenuItem_Click_10(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new GarneLix.Trigger.avg.TACG(null, null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TABGM, the dialog sEdit opens for code 221.
        /// </summary>
        private void MenuItem_Click_11(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new GarneLix.Trigger.avg.TABGM(null, null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Code 223 is inserted with empty args and no dialog. sEdit has no branch for it.
        /// </summary>
        private void MenuItem_Click_33(object sender, RoutedEventArgs e)
        {
            var evt1 = new DEvent(null, false);
            evt1.code = 223;
            evt1.args = new string[] {    };

            this.addItems(evt1);
        }

        /// <summary>
        /// Uses TEFlash, the dialog sEdit opens for code 301.
        /// </summary>
        private void MenuItem_Click_12(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEFlash(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TEShock, the dialog sEdit opens for code 302.
        /// </summary>
        private void MenuItem_Click_13(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEShock(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TATalkShock, the dialog sEdit opens for code 313.
        /// </summary>
        private void MenuItem_Click_14(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new GarneLix.Trigger.avg.TATalkShock(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TEInColor, the dialog sEdit opens for code 303.
        /// </summary>
        private void MenuItem_Click_15(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEInColor(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TEOutColor, the dialog sEdit opens for code 304.
        /// </summary>
        private void MenuItem_Click_16(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEOutColor(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TEWeather, the dialog sEdit opens for code 305.
        /// </summary>
        private void MenuItem_Click_17(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEWeather(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TEPicShow, the dialog sEdit opens for code 306.
        /// </summary>
        private void MenuItem_Click_18(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEPicShow(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TEPicMove, the dialog sEdit opens for code 307.
        /// </summary>
        private void MenuItem_Click_19(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEPicMove(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TEPicDel, the dialog sEdit opens for code 308.
        /// </summary>
        private void MenuItem_Click_20(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEPicDel(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TAAnim, the dialog sEdit opens for code 314.
        /// </summary>
        private void MenuItem_Click_21(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new GarneLix.Trigger.avg.TAAnim(null, null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TEAnimDel, the dialog sEdit opens for code 312.
        /// </summary>
        private void MenuItem_Click_22(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEAnimDel(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses TEViewMove, the dialog sEdit opens for code 309.
        /// </summary>
        private void MenuItem_Click_23(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEViewMove(null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Code 310 is inserted with empty args and no dialog. sEdit has no branch for it.
        /// </summary>
        private void MenuItem_Click_24(object sender, RoutedEventArgs e)
        {
            var evt1 = new DEvent(null, false);
            evt1.code = 310;
            evt1.args = new string[] {    };

            this.addItems(evt1);
        }
        /// <summary>
        /// New music events start the picker with an empty path and volume 80. On OK they store the
        /// same two args as sEdit's code 501 branch: the path relative to WorkPath +
        /// "/assets/audio/play", and the volume as text.
        /// </summary>
        private void MenuItem_Click_25(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new WMusicSelect(
                "",
                80,
                false);
            win.Owner = Window.GetWindow(this);
            var br = win.ShowDialog();
            if (br == true)
            {
                var evt1 = new DEvent(null, false);
                evt1.code = 501;
                evt1.args = new string[] {
                                win.SelectItem.Replace( Root.RV.WorkPath + "/assets/audio/play",""),
                            win.SelectVolume+""
                        };

                this.addItems(evt1);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Same as the code 501 handler above, but the event gets code 502.
        /// </summary>
        private void MenuItem_Click_26(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new WMusicSelect(
                "",
                80,
                false);
            win.Owner = Window.GetWindow(this);
            var br = win.ShowDialog();
            if (br == true)
            {
                var evt1 = new DEvent(null, false);
                evt1.code = 502;
                evt1.args = new string[] {
                                win.SelectItem.Replace( Root.RV.WorkPath + "/assets/audio/play",""),
                            win.SelectVolume+""
                        };

                this.addItems(evt1);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Same as the code 501 handler above, but the event gets code 503.
        /// </summary>
        private void MenuItem_Click_27(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new WMusicSelect(
                "",
                80,
                false);
            win.Owner = Window.GetWindow(this);
            var br = win.ShowDialog();
            if (br == true)
            {
                var evt1 = new DEvent(null, false);
                evt1.code = 503;
                evt1.args = new string[] {
                                win.SelectItem.Replace( Root.RV.WorkPath + "/assets/audio/play",""),
                            win.SelectVolume+""
                        };

                this.addItems(evt1);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Same as the code 501 handler above, but the event gets code 507.
        /// </summary>
        private void MenuItem_Click_28(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new WMusicSelect(
                "",
                80,
                false);
            win.Owner = Window.GetWindow(this);
            var br = win.ShowDialog();
            if (br == true)
            {
                var evt1 = new DEvent(null, false);
                evt1.code = 507;
                evt1.args = new string[] {
                                win.SelectItem.Replace( Root.RV.WorkPath + "/assets/audio/play",""),
                            win.SelectVolume+""
                        };

                this.addItems(evt1);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// The code passed into TEMusicFade selects the 504 variant of the shared fade dialog.
        /// </summary>
        private void MenuItem_Click_29(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEMusicFade(504, null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// The code passed into TEMusicFade selects the 505 variant of the shared fade dialog.
        /// </summary>
        private void MenuItem_Click_30(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;
            var win = new TEMusicFade(505, null);
            win.Owner = Window.GetWindow(this);
            var result = win.ShowDialog();
            if (result == true)
            {
                this.addItems(win.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Code 506 is inserted with empty args and no dialog. sEdit has no branch for it.
        /// </summary>
        private void MenuItem_Click_31(object sender, RoutedEventArgs e)
        {
            var evt1 = new DEvent(null, false);
            evt1.code = 506;
            evt1.args = new string[] {    };

            this.addItems(evt1);
        }

        /// <summary>
        /// Code 508 is inserted with empty args and no dialog. sEdit has no branch for it.
        /// </summary>
        private void MenuItem_Click_32(object sender, RoutedEventArgs e)
        {
            var evt1 = new DEvent(null, false);
            evt1.code = 508;
            evt1.args = new string[] {    };

            this.addItems(evt1);
        }
    }
}
