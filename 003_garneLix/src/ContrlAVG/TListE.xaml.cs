/*
 * Shows a tree of DRegion objects as a flat WPF ListBox and edits that tree in place. addEvent
 * walks the regions depth-first and gives each region one ListBoxItem, followed by its children's
 * rows. Where a region has a child list and isAddItem allows it, a trailing placeholder row is
 * added, holding a new DRegion with code -77; getEvent walks the same order, so row counts taken
 * from it line up with the list. Inserting, cutting, pasting and deleting call RevokeSave(map)
 * before changing evets or a parent's regions list; these edits and the type-specific editors then
 * rebuild or insert rows and raise onChange. A selection change widens the selection over each
 * selected row's subtree and hands the canvas a DShowData built by makeShowNow. Several steps are
 * deferred by one-shot DispatcherTimers, and the isUpdate flag lets the selection redraw run once
 * until a preview mouse or key event, or an edit, clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GarneLix.Root;
using GarneLix.DataAvg;
using GarneLix.WindowAVG;
using GarneLix.Data;
using GarneLix.Trigger._1;
using GarneLix.pinfo;
using GarneLix.Trigger;
using GarneLix.Trigger.avg;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// TListE.xaml 的交互逻辑
    /// </summary>
    public partial class TListE : ListBox
    {
        /// <summary>
        /// Row whose delete button and name text updateVisibleE made visible, so the next call can
        /// collapse them again; null when nothing is selected.
        /// </summary>
        ListBoxItem lastItem;
        /// <summary>
        /// Top-level region list given to init; edits change this list or a parent's regions list,
        /// and full rebuilds read from it.
        /// </summary>
        List<DRegion> evets;
        /// <summary>
        /// Passed to RevokeSave before edits and to the TMDif and TADif dialogs.
        /// </summary>
        public DStory map;
        public delegate void iFDelegate();
        /// <summary>
        /// Backing delegate for onChange; it is invoked directly after each edit, and only when a
        /// handler is attached.
        /// </summary>
        iFDelegate sl;
        public event iFDelegate onChange
        {
            // Lock-free add: Delegate.Combine builds a new delegate and CompareExchange stores it
            // only if sl still holds the value read; otherwise the loop retries with the value
            // another thread stored.
            add
            {
                iFDelegate sli;
                iFDelegate current = this.sl;
                do
                {
                    sli = current;
                    iFDelegate tmp = (iFDelegate)Delegate.Combine(sli, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.sl, tmp, sli);
                }
                while (sli != current);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that was never
            // added leaves the delegate unchanged.
            remove
            {
                iFDelegate sli;
                iFDelegate current = this.sl;
                do
                {
                    sli = current;
                    iFDelegate tmp = (iFDelegate)Delegate.Remove(sli, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.sl, tmp, sli);
                }
                while (sli != current);
            }
        }
        /// <summary>
        /// Row index to restore after a rebuild; reSelection applies it on a later dispatcher tick,
        /// since Items.Clear drops the selection.
        /// </summary>
        public int oldIndex;
        public TListE()
        {
            oldIndex = -1;
            isUpdate = false;
            isUpdateList = false;
            InitializeComponent();
            ctrlItems = new List<Object>();
        }
        private void ImageTime_Tick(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// Set on the first Ctrl key-down and cleared on any key-up, so the selection is copied
        /// into ctrlItems once per press.
        /// </summary>
        bool isAdd;
        List<object> ctrlItems;
        /// <summary>
        /// True once a selection change has updated the row buttons and the canvas; preview mouse
        /// and key handlers and edits reset it so the next selection change redraws.
        /// </summary>
        public bool isUpdate;
        /// <summary>
        /// When set, the next preview mouse-down regenerates every region image and clears the
        /// flag.
        /// </summary>
        public bool isUpdateList;
        /// <summary>
        /// Replaces all rows with rows for list; the InsterEvent row limit cannot block this,
        /// because the list was just cleared. With isSelect0, the first row is selected and the
        /// images are built on a timer tick 10 ms later.
        /// </summary>
        public void init(DStory map,List<DRegion> list,bool isSelect0)
        {
            this.map = map;
            evets = list;
            Items.Clear();
            InsterEvent(-1, addEvent( evets,null));
            isUpdate = false;
            if (isSelect0)
            {
                DispatcherTimer Timer = new DispatcherTimer();
                Timer.Interval = TimeSpan.FromMilliseconds(10);
                Timer.Tick += new EventHandler(Timer_Tick);
                Timer.Start();
            }
        }
        /// <summary>
        /// Rebuilds images for the top-level regions from index to the end; updateImageRegion
        /// recurses into each child list, so every nested region is covered.
        /// </summary>
        public void updateImage(int index = 0)
        {
            for (int i = index; i < evets.Count; i++)
            {
                updateImageRegion(evets[i]);
            }
        }
        void updateImageRegion(DRegion region)
        {
            // makeShowNow never returns null for a non-null region, because findTop always adds at
            // least the top ancestor; passing false builds the state without drawing it on the
            // canvas.
            DShowData data = makeShowNow(region, false);
            // A region without an image gets a new one from makerImage; an existing one is
            // refreshed by updateImage.
            if (region.image == null)
            {
                data.makerImage(region);
            }
            else
            {
                data.updateImage(region);
            }
            region.Image = region.image;
            if (region.regions != null && region.regions.Count > 0)
            {
                for (int i = 0; i < region.regions.Count; i++)
                {
                    updateImageRegion(region.regions[i]);
                }
            }
        }
        /// <summary>
        /// One-shot tick started by init: the timer stops itself after the first run, so selection
        /// and image building happen once.
        /// </summary>
        void Timer_Tick(object sender, EventArgs e)
        {
            SelectedIndex = 0;
            updateImage(0);
            DispatcherTimer timer = sender as DispatcherTimer;
            timer.Stop();
        }
        /// <summary>
        /// Moves the row decorations to the current selection: it collapses the delete button and
        /// name text on lastItem and stops its margin animation, then shows them on the selected
        /// row under the rules below.
        /// </summary>
        void updateVisibleE()
        {
            
            if (lastItem != null)
            {
                DRegion lastData = lastItem.Content as DRegion;
                Button la = (Button)lastItem.Template.FindName("btDel", lastItem);
                if (la != null)
                {
                    la.Visibility = Visibility.Collapsed;
                }
                TextBlock lastt = (TextBlock)lastItem.Template.FindName("tbLstName", lastItem);
                if (lastt != null)
                {
                    lastt.Visibility = Visibility.Collapsed;
                    // Passing null to BeginAnimation removes the running margin animation, so the
                    // collapsed text keeps its base margin.
                    lastt.BeginAnimation(TextBlock.MarginProperty, null);
                }
            }
            if (SelectedItem == null)
            {
                lastItem = null;
                return;
            }
            ListBoxItem item = SelectedItem as ListBoxItem;
            DRegion data = item.Content as DRegion;
            Button del = (Button)item.Template.FindName("btDel", item);

            if (del != null)
            {
                // The delete button shows only for codes 0 to 999; rows with code 1000 or more and
                // placeholder rows (code -77) hide it.
                if (data.code >= 0 && data.code < 1000)
                {
                    del.Visibility = Visibility.Visible;
                }
                else
                {
                    del.Visibility = Visibility.Collapsed;
                }
                TextBlock t = (TextBlock)item.Template.FindName("tbLstName", item);
                if (t != null)
                {
                    
                    // The name text is shown only on a code-0 row while PInfo.blocks has fewer
                    // than two entries; editor_Click adds an entry the first time a type-0 popup
                    // opens, so later selections stop showing it.
                    if (data.code == 0 && Root.RV.PInfo.blocks.Count < 2)
                        t.Visibility = Visibility.Visible;
                    if (Root.RV.PInfo.blocks.Count == 1)
                    {
                        t.Text = Root.RF.T(PT.title);
                    }
                    // Key frames move the right margin 75 to 55 to 75 over 1.6 seconds, repeated
                    // forever, so the name text moves back and forth.
                    ThicknessAnimationUsingKeyFrames ra = new ThicknessAnimationUsingKeyFrames();
                    ra.KeyFrames.Add(new LinearThicknessKeyFrame(new Thickness(0, 5, 75, 0), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
                    {
                        ra.KeyFrames.Add(new LinearThicknessKeyFrame(new Thickness(0, 5, 55, 0), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.8))));
                    }
                    ra.KeyFrames.Add(new LinearThicknessKeyFrame(new Thickness(0, 5, 75, 0), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1.6))));
                    ra.RepeatBehavior = RepeatBehavior.Forever;
                    t.BeginAnimation(TextBlock.MarginProperty, ra);
                }
            }
            lastItem = item;
        }
        /// <summary>
        /// Runs the type-specific editor on the selected region and then re-renders the row. For
        /// type-0 regions it opens the main_user popup anchored to the row, with the region in Tag,
        /// where main_user_Opened reads it.
        /// </summary>
        private void editor_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedItem != null)
            {
                ListBoxItem item = SelectedItem as ListBoxItem;
                DRegion data = item.Content as DRegion;

                Window wi = Window.GetWindow(this);

                editorEvent(data, wi);

                // Assigning the same Content again would not re-render the row, so it is cleared
                // first and then set back, which makes the template show the edited data.
                item.Content = null;
                item.Content = data;
                if (data.type == 0)
                {
                    System.Windows.Controls.Primitives.Popup pop = Resources["main_user"] as System.Windows.Controls.Primitives.Popup;
                    // Closing an open popup first lets it reopen at the new PlacementTarget.
                    if (pop.IsOpen)
                    {
                        pop.IsOpen = false;
                    }
                    pop.PlacementTarget = item;
                    EventPlane uc = pop.Child as EventPlane;
                    if (uc != null)
                    {
                        uc.pop = pop;
                        pop.Tag = data;
                        pop.StaysOpen = false;
                        pop.IsOpen = true;
                        // Keeps PInfo.blocks at two or more entries after the first popup opens
                        // and saves PInfo; updateVisibleE reads this count.
                        if (Root.RV.PInfo.blocks.Count < 2)
                        {
                            Root.RV.PInfo.blocks.Add(new PClassify());
                            Root.RV.PInfo.Save();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Widens the selection so that each selected row also selects its whole subtree, including
        /// placeholder rows; the canvas update runs only while isUpdate is false.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (this.SelectedItem != null)
            {
                ListBoxItem item = this.SelectedItem as ListBoxItem;
                DRegion data = item.Content as DRegion;

                // The loop reads SelectedItems.Count on every pass, so rows that selectEvent adds
                // during the loop are visited too, and their own subtrees are added as well.
                for (int i = 0; i < SelectedItems.Count; i++)
                {
                    if (SelectedItems[i] != SelectedItem)
                    {
                        ListBoxItem item_t = SelectedItems[i] as ListBoxItem;
                        DRegion data_t = item_t.Content as DRegion;
                        selectEvent(data_t,item_t);
                    }
                }
                selectEvent(data, item);

                if (!isUpdate)
                {
                    updateVisibleE();
                    makeShowNow(data, true);
                }
                isUpdate = true;
            }
        }
        /// <summary>
        /// Builds a DShowData from the top-level regions before the selected region's top ancestor,
        /// plus the ancestor path from findTop. Example: evets [X, Y, T] with T.regions [a (type
        /// 0), b (type 1), c]; for c, topList is [T, a, c] and upList is [X, Y]. With updateNow the
        /// result is also drawn on the main canvas.
        /// </summary>
        public DShowData makeShowNow(DRegion evt, bool updateNow = true)
        {
            if (evt == null)
                return null;
            List<DRegion> topList = new List<DRegion>();
            List<DRegion> upList = new List<DRegion>();
            List<DEvent> events = new List<DEvent>();
            findTop(topList, evt);
            if (topList.Count > 0)
            {
                DRegion tdata = topList[0];
                // Collects the top-level regions that come before the top ancestor, stopping at
                // the first one that is the same object.
                for (int i = 0; i < evets.Count; i++)
                {
                    if (evets[i] == tdata)
                    {
                        break;
                    }
                    upList.Add(evets[i]);
                }
                events.AddRange(DRegion.regionsToEvents(upList, true));
                events.AddRange(DRegion.regionsToEventsSp(topList));
                DShowData sdata = new DShowData(events);
                if (updateNow)
                {
                    Root.RV.MainWindow.mainPlaneAVG.canvas.updateDraw(sdata, evt);
                }
                return sdata;
            }
            return null;
        }
        /// <summary>
        /// Prepends, level by level, the type-0 siblings that come before region, then region
        /// itself, then recurses to the parent; the top-level ancestor (parent null) ends up at
        /// index 0.
        /// </summary>
        private void findTop(List<DRegion> list, DRegion region)
        {
            if (region.parent == null)
            {
                list.Insert(0, region);
            }
            else
            {
                // Inserting at a growing index keeps the siblings in their list order, ahead of
                // whatever earlier deeper levels placed in the list.
                int index = 0;
                for (int i = 0; i < region.parent.regions.Count; i++)
                {
                    if (region.parent.regions[i].type == 0 || region.parent.regions[i] == region)
                    {
                        list.Insert(index, region.parent.regions[i]);
                        index++;
                    }
                    if (region.parent.regions[i] == region)
                    {
                        break;
                    }
                }
                findTop(list, region.parent);
            }
        }
        private void ListBox_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Flattens evts depth-first into rows. Example: [A{B}, C] at top level gives A, B,
        /// placeholder(parent A), C, placeholder(parent null), where A's placeholder is added only
        /// if isAddItem(A) is true. Regions with a null regions list get no child rows and no
        /// placeholder.
        /// </summary>
        List<ListBoxItem> addEvent(List<DRegion> evts,DRegion parent, bool needAdd = true)
        {
            List<ListBoxItem> items = new List<ListBoxItem>();
            for (int i = 0; i < evts.Count; i++)
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = evts[i];
                item.PreviewMouseDoubleClick += Ll_PreviewMouseDoubleClick;
                // Style is picked by type: 1000 or more gets the minimal style, 0 gets the text
                // style, and any other type gets the normal style.
                if (evts[i].type >= 1000)
                {
                    item.Style = FindResource("LisBoxItemMinStyle") as Style;
                }
                else if (evts[i].type != 0)
                {
                    item.Style = FindResource("ListBoxItemStyle") as Style;
                }
                else
                {
                    item.Style = FindResource("TextListBoxItemStyle") as Style;
                }
                items.Add(item);
                if (evts[i].regions != null)
                {
                    // Recursion passes isAddItem of the parent as needAdd; getEvent uses the same
                    // test, so row counts from getEvent match.
                    items.AddRange(addEvent(evts[i].regions,evts[i],isAddItem(evts[i])));
                }
            }
            if (needAdd)
            {
                // The placeholder region is not in any data list; its parent tells the insert and
                // paste handlers which list a new region goes into, and code -77 marks it as a
                // placeholder in getCtrlList.
                DRegion dd = new DRegion();
                dd.type = -77;
                dd.code = -77;
                dd.parent = parent;
                ListBoxItem item_insert = new ListBoxItem();
                item_insert.Style = FindResource("LisBoxItemMinStyle") as Style;
                item_insert.PreviewMouseDoubleClick += Ll_PreviewMouseDoubleClick;
                item_insert.Content = dd;
                items.Add(item_insert);
            }
            return items;
        }


        void addLine(ListBoxItem item,int deep)
        {
            ContentPresenter term= (ContentPresenter)item.Template.FindName("term", item);
            Grid lineGrid = term.FindName("lineGrid") as Grid;
            // Nothing is drawn when the template has no lineGrid.
            if (lineGrid!=null)
            {
                for (int i = 0; i < deep; i++)
                {
                    Line line = new Line();
                    line.X1 = 5 + deep * 10;
                    line.X2 = 5 + deep * 10;
                    line.Y1 = 0;
                    line.Y2 = lineGrid.Height;
                    line.StrokeThickness = 1;
                    line.Stroke = Brushes.Black;
                    lineGrid.Children.Add(line);
                }
            }
        }
        /// <summary>
        /// Raises a synthetic PreviewMouseDoubleClick on the selected item so
        /// Ll_PreviewMouseDoubleClick runs for it; the handler uses only the sender.
        /// </summary>
        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectedItem != null)
            {
                ListBoxItem item = SelectedItem as ListBoxItem;
                MouseButtonEventArgs arg = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
                arg.RoutedEvent = PreviewMouseDoubleClickEvent;

                item.RaiseEvent(arg);
            }
        }
        /// <summary>
        /// 插入事件
        /// </summary>
        /// <param name="index"></param>
        /// <param name="list"></param>
        void InsterEvent(int index ,List<ListBoxItem> list)
        {
            // With 50 or more rows, RF.NoActivity is asked; when it returns true, nothing is
            // inserted, and callers detect this by checking Items.Contains and undo their data
            // change.
            if (Items.Count >= 50)
                if(RF.NoActivity(Window.GetWindow(this), RF.T(AvgText.titleMore50))) 
                return;
            if (index == -1)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    Items.Add(list[i]);
                }
            }
            else
            {
                // Inserting from the last row backwards at the same index keeps the block's order:
                // [p, q] at index 3 becomes p at 3 and q at 4.
                for (int i = list.Count-1; i >=0 ; i--)
                {
                    Items.Insert(index, list[i]);
                }
            }
        }

        /// <summary>
        /// Opens WEventCreat and inserts its region in front of the clicked region in the same
        /// list. Clicking a placeholder gives IndexOf -1, so the new region is appended to that
        /// level. Rows with code 1000 or more are ignored.
        /// </summary>
        private void Ll_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = sender as ListBoxItem;
            DRegion data = item.Content as DRegion;
            if (data.code >= 1000) return;
            List<DRegion> list = null;
            if (data.parent == null)
            {
                list = evets;
            }
            else
            {
                list = data.parent.regions;
            }
            // regionIndex indexes the data list, while index indexes the flat rows; the two differ
            // whenever nested rows or placeholders come earlier.
            int regionIndex = list.IndexOf(data);
            int index = Items.IndexOf(item);

            Window rwin = Window.GetWindow(this);
            WEventCreat weditor = new WEventCreat();
            weditor.Owner = rwin;
            if (weditor.ShowDialog() == true)
            {
                Root.RV.MainWindow.mainPlaneAVG.RevokeSave(map);
                DRegion reData = weditor.RData;
                reData.parent = data.parent;
                if(reData.parent==null)
                {
                    if (regionIndex == -1)
                    {
                        evets.Add(reData);
                    }
                    else
                    {
                        evets.Insert(regionIndex, reData);
                    }
                }
                else
                {
                    reData.addParent(regionIndex);
                }
                isUpdate = false;
                // needAdd is false, so no placeholder follows the new region itself, which matches
                // a region that sits inside an existing level; its own children still get their
                // rows.
                List<ListBoxItem> added = addEvent(new List<DRegion>() { reData }, reData.parent,false);
                InsterEvent(index, added);
                // The row limit refused the insert, so the region just added to the data is
                // removed again to keep rows and data in step.
                if (!Items.Contains(added[0]))
                {
                    list.Remove(reData);
                    return;
                }
                oldIndex = this.SelectedIndex - 1;
                reSelection();
                updateImage(0);
                if (sl != null) sl();
            }
        }
        /// <summary>
        /// Wraps e in a new type-0 region and places it directly after the selected region, or at
        /// the end of the level when a placeholder is selected. It requires a selected row, and
        /// e.args to have at least two entries, because args[1] is set to an empty string in the
        /// caller's event.
        /// </summary>
        public void InsertRegion(DEvent e)
        {
            ListBoxItem item = SelectedItem as ListBoxItem;
            DRegion data = item.Content as DRegion;
            if (data.code >= 1000) return;
            Root.RV.MainWindow.mainPlaneAVG.RevokeSave(map);
            List<DRegion> list = null;
            if (data.parent == null)
            {
                list = evets;
            }
            else
            {
                list = data.parent.regions;
            }
            int regionIndex = list.IndexOf(data);
            int index = Items.IndexOf(item);
            DRegion renewR = new DRegion();
            renewR.type = 0;
            e.args[1] = "";
            renewR.events.Add(e);
            renewR.parent = data.parent;
            if(renewR.parent==null)
            {
                if (regionIndex == -1)
                {
                    evets.Add(renewR);
                }
                else
                {
                    evets.Insert(regionIndex + 1, renewR);
                }
            }
            else
            {
                renewR.addParent(regionIndex+1);
            }
            isUpdate = false;
            // The new row goes after the selected row's whole subtree. Example: A at row 0 with
            // one child and a placeholder gives getEvent a count of 2, so the insert lands at row
            // 3.
            int insertIndex = index + 1 + getEvent(data, isAddItem(data)).Count();
            List<ListBoxItem> added = addEvent(new List<DRegion>() { renewR }, renewR.parent, false);
            InsterEvent(insertIndex, added);
            if (!Items.Contains(added[0]))
            {
                list.Remove(renewR);
                return;
            }
            SelectedIndex = insertIndex;
            updateImage(0);
            if (sl != null) sl();
        }
        /// <summary>
        /// Clears and resets the selected row's Content so its template re-renders after the region
        /// was changed elsewhere; it requires a selection.
        /// </summary>
        public void updateNowSelect()
        {
            ListBoxItem item = SelectedItem as ListBoxItem;
            DRegion data = item.Content as DRegion;
            item.Content = null;
            item.Content = data;
        }

        /// <summary>
        /// Adds the rows of evt's subtree to SelectedItems. The range starts after lbi and spans
        /// one row per item getEvent yields, nulls for placeholders included; for lbi at row 0 with
        /// two yielded items, rows 1 and 2 are selected.
        /// </summary>
        void selectEvent(DRegion evt, ListBoxItem lbi)
        {
            if (evt.regions != null)
            {
                int OldIndex =Items.IndexOf(lbi) + 1;
                int Index = OldIndex;
                foreach (DRegion item in getEvent(evt, isAddItem(evt)))
                {
                    Index += 1;
                }
                Index = Index - 1;
                for (int i = OldIndex; i <= Index; i++)
                {
                    if (SelectedItems.IndexOf(Items[i]) == -1)
                    {
                        SelectedItems.Add(Items[i]);
                    }
                }

            }
        }
        
        /// <summary>
        /// Lazily yields every descendant in the same order addEvent makes rows, with null where a
        /// placeholder row exists; the count of yielded items equals the number of rows under et.
        /// </summary>
        IEnumerable<DRegion> getEvent(DRegion et,bool isAdd)
        {
            if (et.regions != null)
            {
                for (int i = 0; i < et.regions.Count; i++)
                {
                    yield return et.regions[i];
                    foreach (DRegion tag in getEvent(et.regions[i],isAddItem(et.regions[i])))
                    {
                        yield return tag;
                    }
                }
                if (isAdd)
                {
                    yield return null;
                }
            }
        }
        /// <summary>
        /// 检测是否可以激活Ctrl
        /// </summary>
        bool canCtrl()
        {
            return (this.SelectedItem != null);
        }

        /// <summary>
        /// Returns the selected regions at the shallowest Deep, in row order and without
        /// placeholders, so children of a selected region travel inside it. The result is null when
        /// the topmost selected row has code 1000 or more or is a placeholder, which cancels copy,
        /// cut and delete.
        /// </summary>
        List<DRegion> getCtrlList()
        {
            List<DRegion> list = new List<DRegion>();
            // Large start values make the first selected row set both minimums.
            int minIndex = 999999999;
            int minDeep = 999999999;
            for (int i = 0; i < SelectedItems.Count; i++)
            {
                int indexTemp = Items.IndexOf(SelectedItems[i]);
                if (indexTemp < minIndex)
                {
                    minIndex = indexTemp;
                }
                DRegion et = (SelectedItems[i] as ListBoxItem).Content as DRegion;
                if (et.Deep < minDeep)
                {
                    minDeep = et.Deep;
                }
            }
            DRegion checkIf = (this.Items[minIndex] as ListBoxItem).Content as DRegion;
            if (checkIf.code >= 1000 || checkIf.code == -77)
            {
                return null;
            }
            for (int i = minIndex; i < Items.Count; i++)
            {
                DRegion temp = (this.Items[i] as ListBoxItem).Content as DRegion;
                if (temp.Deep == minDeep&&temp.code!=-77&&SelectedItems.Contains(this.Items[i]))
                {
                    list.Add(temp);
                }
            }
            return list;
        }
        
        #region 菜单
        /// <summary>
        /// Enables the editing menu items only while a row is selected, and enables paste only when
        /// the clipboard holds "ple" data.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            ContextMenu tmp = sender as ContextMenu;
            for (int i = 0; i < tmp.Items.Count; i++)
            {
                if (tmp.Items[i] is MenuItem)
                {
                    MenuItem item = tmp.Items[i] as MenuItem;
                    if (item.Name == "sIns" ||
                        item.Name == "sEditor" ||
                        item.Name == "sCopy" ||
                        item.Name == "sCut" ||
                        item.Name == "sDel"
                        )
                    {
                        item.IsEnabled = canCtrl();
                    }
                    else if (item.Name == "sPast")
                    {
                        item.IsEnabled = Clipboard.ContainsData("ple");
                    }
                }
            }
        }

        /// <summary>
        /// Keyboard command handlers share the selection check with the menu and then call the same
        /// click handlers.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!canCtrl())
                return;
            sEditor_Click(null, null);
        }


        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            if (!canCtrl())
                return;
            sCopy_Click(null, null);
        }

        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            if (!canCtrl())
                return;
            sPast_Click(null, null);
        }

        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
            if (!canCtrl())
                return;

            sDel_Click(null, null);
        }

        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e)
        {
            SelectAll();
        }
        private void CommandBinding_Executed_5(object sender, ExecutedRoutedEventArgs e)
        {
            if (!canCtrl())
                return;

            sCut_Click(null, null);
        }

        private void sIns_Click(object sender, RoutedEventArgs e)
        {
            Ll_PreviewMouseDoubleClick(SelectedItem, null);
        }

        private void sEditor_Click(object sender, RoutedEventArgs e)
        {
            editor_Click(null, null);
        }

        /// <summary>
        /// Serializes each region from getCtrlList with write() and stores the list of byte arrays
        /// through SaveToClipboard; sPast_Click loads the same "ple" data back.
        /// </summary>
        private void sCopy_Click(object sender, RoutedEventArgs e)
        {
            List<DRegion> list = getCtrlList();
            if (list != null)
            {
                List<byte[]> byses = new List<byte[]>();
                for (int i = 0; i < list.Count; i++)
                {
                    byses.Add(list[i].write());
                }
                Root.RF.SaveToClipboard(byses);
            }
        }

        private void sCut_Click(object sender, RoutedEventArgs e)
        {
            List<DRegion> list = getCtrlList();
            if (list != null)
            {
                List<byte[]> byses = new List<byte[]>();
                for (int i = 0; i < list.Count; i++)
                {
                    byses.Add(list[i].write());
                }
                Root.RF.SaveToClipboard(byses);
                Root.RV.MainWindow.mainPlaneAVG.RevokeSave(map);
                // Each region is removed from the list that holds it; nested descendants go with
                // their ancestor, since getCtrlList returns only the shallowest level.
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].parent==null)
                    {
                        evets.Remove(list[i]);
                    }
                    else
                    {
                        list[i].parent.regions.Remove(list[i]);
                    }
                }
                // oldIndex is saved before Items.Clear drops the selection; reSelection restores
                // it on a later tick.
                oldIndex = this.SelectedIndex;
                Items.Clear();
                InsterEvent(-1, addEvent(evets,null));
                reSelection();
                if (sl != null) sl();
            }
        }

        /// <summary>
        /// Rebuilds DRegion objects from the "ple" clipboard bytes and inserts them, in order, in
        /// front of the selected region in its level, or appends them when a placeholder is
        /// selected. The row limit is checked before anything is read; an empty selection or a row
        /// with code 1000 or more stops before the data changes, though RevokeSave has already run.
        /// </summary>
        private void sPast_Click(object sender, RoutedEventArgs e)
        {
            if (Items.Count >= 50)
                if (RF.NoActivity(Window.GetWindow(this), RF.T(AvgText.titleMore50)))
                    return;

            List<byte[]> byses = RF.LoadForClipboard<List<byte[]>>("ple");
            List<DRegion> list = null;
            if (byses!=null)
            {
                list = new List<DRegion>();
                for (int i = 0; i < byses.Count; i++)
                {
                    list.Add(new DRegion(new Root.ReadData(byses[i])));
                }
            }
            if (list!=null)
            {
                Root.RV.MainWindow.mainPlaneAVG.RevokeSave(map);

                List<DRegion> pastList = list;
                if (pastList!=null)
                {
                    ListBoxItem item = this.SelectedItem as ListBoxItem;
                    if (item == null) return;
                    DRegion data = item.Content as DRegion;
                    if (data.code >= 1000) return;
                    List<DRegion> list_t = null;
                    DRegion parent_t = null;
                    if (data.parent==null)
                    {
                        list_t = evets;
                    }
                    else
                    {
                        parent_t = data.parent;
                        list_t = data.parent.regions;
                    }
                    int index = list_t.IndexOf(data);
                    if (index==-1)
                    {
                        for (int i = 0; i < pastList.Count; i++)
                        {
                            pastList[i].parent = parent_t;
                            list_t.Add(pastList[i]);
                        }
                    }
                    else
                    {
                        // Inserting backwards at one index keeps the pasted order, as in
                        // InsterEvent.
                        for (int i = pastList.Count-1; i>=0; i--)
                        {
                            pastList[i].parent = parent_t;
                            list_t.Insert(index, pastList[i]);
                        }
                    }
                    oldIndex = this.SelectedIndex;
                    Items.Clear();
                    InsterEvent(-1, addEvent(evets,null));
                    reSelection();
                    updateImage(0);
                    if (sl != null) sl();
                }
            }
        }

        /// <summary>
        /// Removes the shallowest selected regions from their lists, rebuilds all rows, restores
        /// the selection index and rebuilds images.
        /// </summary>
        private void sDel_Click(object sender, RoutedEventArgs e)
        {
            List<DRegion> list = getCtrlList();
            if (list != null)
            {
                Root.RV.MainWindow.mainPlaneAVG.RevokeSave(map);
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].parent == null)
                    {
                        evets.Remove(list[i]);
                    }
                    else
                    {
                        list[i].parent.regions.Remove(list[i]);
                    }
                }
                isUpdate = false;
                oldIndex = this.SelectedIndex;
                Items.Clear();
                InsterEvent(-1, addEvent(evets,null));
                reSelection();
                updateImage(0);
                if (sl != null) sl();
            }
        }

        private void sAll_Click(object sender, RoutedEventArgs e)
        {
            SelectAll();
        }
        /// <summary>
        /// Applies oldIndex after 10 ms through a one-shot timer, so the selection is set after the
        /// rebuilt rows were added.
        /// </summary>
        public void reSelection()
        {
            DispatcherTimer Timer = new DispatcherTimer();
            Timer.Interval = TimeSpan.FromMilliseconds(10);
            Timer.Tick += new EventHandler(Timer_Tick1);
            Timer.Start();
        }
        private void Timer_Tick1(object sender, EventArgs e)
        {
            SelectedIndex = oldIndex;
            DispatcherTimer timer = sender as DispatcherTimer;
            timer.Stop();
        }
        #endregion

        /// <summary>
        /// Any key-down clears isUpdate so the next selection change redraws; on the first Ctrl
        /// press the current selection is also appended to ctrlItems.
        /// </summary>
        private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl||e.Key == Key.RightCtrl)
            {
                if (!isAdd)
                {
                    for (int i = 0; i < SelectedItems.Count; i++)
                    {
                        ctrlItems.Add(SelectedItems[i]);
                    }
                    isAdd = true;
                }
            }
            isUpdate = false;
        }

        private void ListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            isUpdate = false;
            if (isUpdateList)
            {
                isUpdateList = false;
                updateImage(0);
            }
        }

        private void ListBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            isUpdate = false;
        }

        private void ListBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            isAdd = false;
        }
        /// <summary>
        /// False for the listed codes, which get no trailing placeholder row after their children;
        /// addEvent and getEvent both use it, so their counts stay equal.
        /// </summary>
        bool isAddItem(DRegion et)
        {
                return !(
                et.code == 203 ||
                et.code == 103 ||
                et.code == 105 ||
                et.code == 401 ||
                et.code == 411 ||
                et.code == 113);
        }
        bool isEditItem(DRegion et)
        {
            return !(
            et.code == 106 ||
            et.code == 107);
        }
        /// <summary>
        /// Edits evt in a dialog chosen by its type and brings its child regions in line with the
        /// result. New children get type 1000 and the dialog's code and args, children beyond the
        /// new count are removed from the end, and all rows are rebuilt. Types other than 0 are
        /// redrawn, and onChange fires for every type, even when a dialog is cancelled.
        /// </summary>
        void editorEvent(DRegion evt, Window rwin)
        {
            if (evt.type == 0)//AVG参数，暂时不予编辑
            {

            }
            else if (evt.type == 1)//TEvent触发器
            {
                // The dialog works on a new DEvent holding the same args array reference.
                DEvent data = new DEvent();
                data.code = evt.code;
                data.args = evt.args;
                data.events = new List<DEvent>();
                TMDif tiftemp = new TMDif(map,data);
                tiftemp.Owner = rwin;
                if (tiftemp.ShowDialog() == true)
                {
                    // When the dialog returns fewer args, children at or past the new args length
                    // are removed last-first, so the indices still to be removed stay valid.
                    if (tiftemp.data.args.Length < evt.args.Length) {
                        for (int i = evt.regions.Count - 1; i >= tiftemp.data.args.Length; i--)
                        {
                            evt.regions.RemoveAt(i);
                        }
                    }
                   
                    evt.args = tiftemp.data.args;
                    for (int i=0;i<tiftemp.data.events.Count;i++)
                    {
                        if (evt.regions.Count-1<i)
                        {
                            DRegion region = new DRegion(evt);
                            region.type = 1000;
                            region.code = tiftemp.data.events[i].code;
                            region.args = tiftemp.data.events[i].args;
                            region.regions = new List<DRegion>();
                            evt.regions.Add(region);
                        }
                        else
                        {
                            // An existing child gets a new one-element args array taken from the
                            // dialog's args at the same index.
                            evt.regions[i].args = new string[] { tiftemp.data.args[i] };
                        }
                    }
                    Items.Clear();
                    InsterEvent(-1, addEvent(evets,null));
                }
            }
            else if (evt.type == 2)//if
            {
                DEvent data = new DEvent();
                data.code = evt.code;
                data.args = evt.args;
                data.events = new List<DEvent>();
                TIf tiftemp = new TIf(data,null);
                tiftemp.Owner = rwin;
                if (tiftemp.ShowDialog() == true)
                {
                    DEvent temp = TIf.DIf2DEvent(tiftemp.data, data);
                    evt.args = temp.args;
                    // Turning the else branch off with two children drops the second one; turning
                    // it on with one child appends a type-1000 child with code 2032; any other
                    // combination leaves the children and rows as they are.
                    if (!tiftemp.data.haveElse&& evt.regions.Count ==2)
                    {
                        evt.regions.RemoveAt(1);
                        Items.Clear();
                        InsterEvent(-1, addEvent(evets,null));
                    }
                    else if (tiftemp.data.haveElse && evt.regions.Count == 1)
                    {
                        DRegion region = new DRegion(evt);
                        region.type = 1000;
                        region.code = 2032;
                        region.regions = new List<DRegion>();
                        evt.regions.Add(region);
                        Items.Clear();
                        InsterEvent(-1, addEvent(evets,null));
                    }
                }
            }
            else if (evt.type == 4)//Box
            {
                DEvent data = new DEvent();
                data.code = evt.code;
                data.args = evt.args;
                data.events = new List<DEvent>();
                TMBox tiftemp = new TMBox(null,data);
                tiftemp.Owner = rwin;
                if (tiftemp.ShowDialog() == true)
                {
                    // Children beyond the dialog's event count are removed last-first before the
                    // remaining ones are updated in place.
                    if (tiftemp.data.events.Count < evt.regions.Count)
                    {
                        for (int i = evt.regions.Count - 1; i >= tiftemp.data.events.Count; i--)
                        {
                            evt.regions.RemoveAt(i);
                        }
                    }

                    evt.args = tiftemp.data.args;
                    for (int i = 0; i < tiftemp.data.events.Count; i++)
                    {
                        if (evt.regions.Count - 1 < i)
                        {
                            DRegion region = new DRegion(evt);
                            region.type = 1000;
                            region.code = tiftemp.data.events[i].code;
                            region.args = tiftemp.data.events[i].args;
                            region.regions = new List<DRegion>();
                            evt.regions.Add(region);
                        }
                        else
                        {
                            evt.regions[i].args = tiftemp.data.events[i].args;
                        }
                    }
                    Items.Clear();
                    InsterEvent(-1, addEvent(evets,null));
                }
            }
            else if (evt.type == 5)//TA
            {
                DEvent data = new DEvent();
                data.code = evt.code;
                data.args = evt.args;
                data.events = new List<DEvent>();
                // Unlike the other types, the dialog is given a template DEvent for each existing
                // child, so it starts from the current children.
                for (int i = 0; i < evt.regions.Count; i++)
                {
                    DEvent template = new DEvent();
                    template.code = evt.regions[i].code;
                    template.args = evt.regions[i].args;
                    template.events = new List<DEvent>();
                    data.events.Add(template);
                }

                TADif tiftemp = new TADif(map,data);
                tiftemp.Owner = rwin;
                if (tiftemp.ShowDialog() == true)
                {
                    if (tiftemp.data.events.Count < data.events.Count)
                    {
                        for (int i = evt.regions.Count - 1; i >= tiftemp.data.events.Count; i--)
                        {
                            evt.regions.RemoveAt(i);
                        }
                    }

                    evt.args = tiftemp.data.args;
                    for (int i = 0; i < tiftemp.data.events.Count; i++)
                    {
                        if (evt.regions.Count - 1 < i)
                        {
                            DRegion region = new DRegion(evt);
                            region.type = 1000;
                            region.code = tiftemp.data.events[i].code;
                            region.args = tiftemp.data.events[i].args;
                            region.regions = new List<DRegion>();
                            evt.regions.Add(region);
                        }
                        else
                        {
                            // Existing children get a copy of the dialog's args made by RP.Copy
                            // rather than the dialog's own array.
                            evt.regions[i].args = Root.RP.Copy(tiftemp.data.events[i].args);
                        }
                    }
                    Items.Clear();
                    InsterEvent(-1, addEvent(evets,null));
                }
            }
            if (evt.type != 0)
            {
                makeShowNow(evt, true);
            }
            if (sl != null) sl();
        }

        /// <summary>
        /// Puts keyboard focus on the popup's b1 control once the popup has loaded.
        /// </summary>
        private void main_user_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.Popup pop = sender as System.Windows.Controls.Primitives.Popup;
            EventPlane UC = pop.Child as EventPlane;
            UC.b1.Focus();
        }

        /// <summary>
        /// Hands the region stored in pop.Tag by editor_Click to the popup's content.
        /// </summary>
        private void main_user_Opened(object sender, EventArgs e)
        {
            System.Windows.Controls.Primitives.Popup pop = sender as System.Windows.Controls.Primitives.Popup;
            EventPlane UC = pop.Child as EventPlane;
            UC.setData(pop.Tag as DRegion);

        }

        /// <summary>
        /// After the popup closes, the selected row is re-rendered, its decorations, the images and
        /// the canvas are refreshed; this does nothing when no row or no region is selected.
        /// </summary>
        private void main_user_Closed(object sender, EventArgs e)
        {
            ListBoxItem item = this.SelectedItem as ListBoxItem;
            if (item == null) return;
            DRegion data = item.Content as DRegion;
            if (data == null) return;
            updateNowSelect();
            updateVisibleE();
            updateImage(0);
            makeShowNow(data, true);
        }

        #region 入口触发器

        private void editor_Click_1(object sender, RoutedEventArgs e)
        {
            if (!canCtrl())
                return;
            editor_Click(null, null);
        }

        private void ListBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Mouse movement clears isUpdate, so a selection change made by dragging redraws the
        /// canvas.
        /// </summary>
        private void ListBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            isUpdate = false;
        }
        /// <summary>
        /// Selects the row whose Content is region after 20 ms, using the timer's Tag to carry the
        /// region to the tick handler.
        /// </summary>
        public void selectRegion(DRegion region)
        {
            DispatcherTimer Timer = new DispatcherTimer();
            Timer.Interval = TimeSpan.FromMilliseconds(20);
            Timer.Tick += new EventHandler(Timer_Tick2);
            Timer.Tag = region;
            Timer.Start();
        }
        void Timer_Tick2(object sender, EventArgs e)
        {
            DispatcherTimer timer = sender as DispatcherTimer;
            for (int i = 0; i < Items.Count; i++)
            {
                ListBoxItem item = Items[i] as ListBoxItem;

                DRegion data = item.Content as DRegion;
                // Matches by reference; each matching row is selected and scrolled into view, so
                // the last match wins, and no match leaves the selection unchanged.
                if(data == timer.Tag)
                {
                    this.SelectedItem = item;
                    ScrollIntoView(item);

                }
            }
            timer.Stop();
        }
        #endregion
    }
}
