/*
 * Shows the project's ARPG maps as a tree under a single project root node and edits that
 * hierarchy. The maps live in a flat list shared with the project. Each map points to its parent
 * through fid, which is -1 for top-level maps, and its place among siblings is set by order. init
 * builds TTreeData nodes from that list recursively and must run before any edit. Create, paste,
 * edit, delete and drag-move each change the flat list and the matching node together. The current
 * selection is kept in nowSelect and passed on through onSelectMap, and a drag reads its target
 * from targetTd, which the Drop handler fills while DoDragDrop runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using GarneLix.Data;
using GarneLix.Trigger;
using GarneLix.window;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFMapTreeViewARPG.xaml 的交互逻辑
    /// </summary>
    public partial class iFMapTreeViewARPG : TreeView
    {
        /// <summary>
        /// Raised with the selected map, or with null when the project root or nothing is selected.
        /// </summary>
        public delegate void iFDelegate(DMapARPG map);
        public event iFDelegate onSelectMap;

        /// <summary>
        /// Same list object as the project's mapsARPG, so adds, removes and fid/order changes made
        /// here edit project data directly.
        /// </summary>
        List<DMapARPG> maps;
        /// <summary>
        /// Holds only the one root node created in init; every map node hangs below it.
        /// </summary>
        ObservableCollection<TTreeData> itemList;
        /// <summary>
        /// Last selected node, null until a selection happens; create and paste fall back to the
        /// root node while it is null.
        /// </summary>
        TTreeData nowSelect;

        /// <summary>
        /// Position of the last left press, compared in MouseMove to decide when a drag starts.
        /// </summary>
        Point lastMouseDown;
        /// <summary>
        /// Drop target recorded by TreeView_Drop during DoDragDrop and cleared after a successful
        /// move.
        /// </summary>
        TTreeData targetTd;
        public iFMapTreeViewARPG()
        {
            itemList = new ObservableCollection<TTreeData>();
            InitializeComponent();
            // fristDown starts false so mouse moves before any press start no drag.
            fristDown = false;
        }
        public void init()
        {
            this.maps = Root.RV.NowProject.mapsARPG;


            // The root node has no tag; the code throughout uses a null tag to recognise it and
            // treats it as fid -1.
            TTreeData td = new TTreeData {Icon = Root.RF.INC("folder.png"), DisplayName = Root.RV.NowProject.name, Name = Root.RV.NowProject.name };
            td.IsSelected = true;
            itemList.Add(td);
            // -1 is the fid of top-level maps, so this one call fills the whole tree recursively.
            addTree(td, -1);

            this.ItemsSource = itemList;
        }
        public void close()
        {
            itemList.Clear();
        }
        /// <summary>
        /// Adds under rt one node for every map whose fid equals fid, sorted by order ascending,
        /// then recurses with each map's id so that map's children follow below it.
        /// </summary>
        public void addTree(TTreeData rt,short fid)
        {
            List<DMapARPG> tmpMap = new List<DMapARPG>();
            for (int i = 0; i < maps.Count; i++)
            {
                if (maps[i].fid == fid)
                {
                    tmpMap.Add(maps[i]);
                }
            }
            // Pairwise swap sort by order; e.g. orders 4,1,3 become 1,4,3 after the first pass and
            // 1,3,4 after the second.
            for (int i = 0; i < tmpMap.Count - 1; i++)
            {
                for (int j = i + 1; j < tmpMap.Count; j++)
                {
                    if (tmpMap[i].order > tmpMap[j].order)
                    {
                        DMapARPG t = tmpMap[i];
                        tmpMap[i] = tmpMap[j];
                        tmpMap[j] = t;
                    }
                }
            }
            for (int i = 0; i < tmpMap.Count; i++)
            {
                TTreeData newrt = makeScene(tmpMap[i]);
                rt.add(newrt);
                // A map whose id matches LAST_MAP_ID is also marked selected, besides the root set
                // in init.
                if(tmpMap[i].id == Root.RV.PInfo.LAST_MAP_ID)
                {
                    newrt.IsSelected = true;
                }
                addTree(newrt,tmpMap[i].id);
            }
        }
        /// <summary>
        /// Wraps a map in a node; the map itself goes in tag, which is how every other method gets
        /// from a node back to its data.
        /// </summary>
        private TTreeData makeScene(DMapARPG map)
        {
            TTreeData td = new TTreeData { Icon = Root.RF.INC("map.png"), DisplayName = map.name, Name = map.NameShow, tag = map };
            return td;
        }
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Stored even when null so the commands see the current selection.
            nowSelect = (SelectedItem as TTreeData);

            // The root node and an empty selection both report null to listeners.
            if(SelectedItem == null || nowSelect.tag == null)
            {
                onSelectMap?.Invoke(null);
                return;
            }
            onSelectMap?.Invoke(nowSelect.tag as DMapARPG);
        }
        /// <summary>
        /// Walks the maps under fid; whenever a sibling's order exceeds the running value, the
        /// value becomes that order plus one. With no siblings the result is 0.
        /// </summary>
        private short makeOrder(int fid)
        {
            short order = 0;
            for (int i = 0; i < maps.Count; i++)
            {
                if (maps[i].fid == fid)
                {
                    if (maps[i].order > order)
                    {
                        order = (short)(maps[i].order + 1);
                    }
                }
            }
            return order;
        }
        /// <summary>
        /// Renumbers the children of fid to 0,1,2,... in their current order; e.g. orders 3,7,5
        /// sort to 3,5,7 and so become 0,2,1.
        /// </summary>
        private void reOrder(int fid)
        {
            List<DMapARPG> tmpMap = new List<DMapARPG>();
            for (int i = 0; i < maps.Count; i++)
            {
                if (maps[i].fid == fid)
                {
                    tmpMap.Add(maps[i]);
                }
            }
            for (int i = 0; i < tmpMap.Count - 1; i++)
            {
                for (int j = i + 1; j < tmpMap.Count; j++)
                {
                    if (tmpMap[i].order > tmpMap[j].order)
                    {
                        DMapARPG t = tmpMap[i];
                        tmpMap[i] = tmpMap[j];
                        tmpMap[j] = t;
                    }
                }
            }
            for (int i = 0; i < tmpMap.Count; i++)
            {
                tmpMap[i].order = (short)i;
            }
        }
        /// <summary>
        /// Opens the map dialog with null and, on OK, adds the new map under the selected map, or
        /// at top level when the root or nothing is selected.
        /// </summary>
        public void CreatMap()
        {
            // With two or more maps present, Root.RF.NoActivity may stop creation; with fewer maps
            // the check is skipped.
            if (maps.Count >= 2 && Root.RF.NoActivity(Window.GetWindow(this), Root.RF.T("注册"))) { return; }
            WMapARPG windoew = new WMapARPG(null);
            windoew.Owner = Window.GetWindow(this);
            if (windoew.ShowDialog() == true)
            {
                DMapARPG data = windoew.map;
                // With no selection yet, the new map goes under the root node.
                if (nowSelect == null) nowSelect = itemList[0];
                if (nowSelect.tag == null)
                {
                    data.fid = -1;
                    data.order = makeOrder(-1); 
                }
                else
                {
                    DMapARPG td = nowSelect.tag as DMapARPG;
                    data.fid = td.id;
                    data.order = makeOrder(data.fid);
                }
                // The list and the tree are updated together; changing only one leaves them out of
                // step until the next init.
                maps.Add(data);
                TTreeData add = makeScene(data);
                nowSelect.add(add);
            }
        }
        /// <summary>
        /// Edits the selected map in place through the dialog; on OK only the node labels are
        /// refreshed, and listeners are notified again either way.
        /// </summary>
        public void SetMap()
        {
            if (nowSelect != null && nowSelect.tag != null)
            {
                DMapARPG data = nowSelect.tag as DMapARPG;
                WMapARPG windoew = new WMapARPG(data);
                windoew.Owner = Window.GetWindow(this);
                if (windoew.ShowDialog() == true)
                {
                    nowSelect.DisplayName = windoew.map.name;
                    nowSelect.Name = windoew.map.NameShow;
                }
                onSelectMap?.Invoke(data);
            }
        }
        /// <summary>
        /// The root node has no map, so copying it is skipped.
        /// </summary>
        public void Copy()
        {
            if (nowSelect != null && nowSelect.tag != null)
            {
                DMapARPG data = nowSelect.tag as DMapARPG;
                Root.RF.SaveToClipboard(data);
            }
        }
        public void Past()
        {
            // A null result leaves everything unchanged.
            DMapARPG data = Root.RF.LoadForClipboard<DMapARPG>( "RMap");
            if (data != null)
            {
                // A fresh id keeps the pasted map from sharing the copied map's id, which children
                // would use as their fid.
                data.id = Root.RV.NowProject.makerMapMaxId();
                data.name = data.name + "_复制";
                if (nowSelect == null) nowSelect = itemList[0];
                if (nowSelect.tag == null)
                {
                    data.fid = -1;
                    data.order = makeOrder(-1);
                }
                else
                {
                    DMapARPG td = nowSelect.tag as DMapARPG;
                    data.fid = td.id;
                    data.order = makeOrder(data.fid);
                }
                maps.Add(data);
                TTreeData add = makeScene(data);
                nowSelect.add(add);
            }
        }
        /// <summary>
        /// Asks for confirmation, then drops the map and, recursively, every map below it from the
        /// list before detaching the node from its parent.
        /// </summary>
        public void Del()
        {
            if (nowSelect != null && nowSelect.tag != null)
            {
                DMapARPG data = nowSelect.tag as DMapARPG;
                if (MessageBox.Show(Window.GetWindow(this), Root.RF.T("确定要删除该地图吗？\n") + data.name + "\n", Root.RF.T("删除"), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    maps.Remove(data);
                    removeChildren(data.id);
                    // Removing the node from its parent's Children also takes its child nodes out
                    // of the tree.
                    nowSelect.fTD.Children.Remove(nowSelect);
                }
            }
        }
        /// <summary>
        /// FindAll returns a new list, so removing from maps inside the loop does not disturb the
        /// iteration; it works depth first, so grandchildren go before the next sibling.
        /// </summary>
        private void removeChildren(short id)
        {
            List<DMapARPG> children = maps.FindAll(m => m.fid == id);
            foreach (DMapARPG c in children)
            {
                maps.Remove(c);
                removeChildren(c.id);
            }
        }
        /// <summary>
        /// True when ancestor appears on node's chain of fTD parents; node itself does not count.
        /// </summary>
        private bool isUnder(TTreeData node, TTreeData ancestor)
        {
            for (TTreeData p = node.fTD; p != null; p = p.fTD)
            {
                if (p == ancestor) return true;
            }
            return false;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreatMap();
        }

        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            Copy();
        }

        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            Past();
        }

        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e)
        {
            Del();
        }

        private void CommandBinding_Executed_5(object sender, ExecutedRoutedEventArgs e)
        {
            SetMap();
        }

        private void treeCreatDir_Click(object sender, RoutedEventArgs e)
        {
            SetMap();
        }

        private void treeCreatEle_Click(object sender, RoutedEventArgs e)
        {
            CreatMap();
        }

        private void treeCopy_Click(object sender, RoutedEventArgs e)
        {
            Copy();
        }

        private void treePast_Click(object sender, RoutedEventArgs e)
        {
            Past();
        }

        private void treeDel_Click(object sender, RoutedEventArgs e)
        {
            Del();
        }

        /// <summary>
        /// Copy, delete and the treeCreatDir item (which opens the edit dialog) need a real map
        /// selected; paste depends on the clipboard text check.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            for (int i = 0; i < cm.Items.Count; i++)
            {
                if (cm.Items[i] is MenuItem)
                {
                    MenuItem mi = cm.Items[i] as MenuItem;
                    if (mi.Name == "treeCopy" || mi.Name == "treeDel" || mi.Name == "treeCreatDir")
                    {
                        mi.IsEnabled = nowSelect != null && nowSelect.tag != null;
                    }
                    else if (mi.Name == "treePast")
                    {
                        mi.IsEnabled = Clipboard.GetText() != null;
                    }
                }
            }
        }

        bool fristDown;
        /// <summary>
        /// Records a left press anywhere on the tree as a possible drag start.
        /// </summary>
        private void TreeView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                lastMouseDown = e.GetPosition(this);
                fristDown = true;
            }
        }

        /// <summary>
        /// Starts a drag once the pointer moves more than 2 units on either axis from the press,
        /// e.g. from (10,10) to (13,10).
        /// </summary>
        private void TreeView_MouseMove(object sender, MouseEventArgs e)
        {
            if (SelectedItem == null) return;
            if (fristDown && e.LeftButton == MouseButtonState.Pressed)
            {
                Point currentPosition = e.GetPosition(this);

                if ((Math.Abs(currentPosition.X - lastMouseDown.X) > 2.0) || (Math.Abs(currentPosition.Y - lastMouseDown.Y) > 2.0))
                {
                    TTreeData td = SelectedItem as TTreeData;
                    // The root node is never dragged.
                    if (td.tag != null)
                    {
                        TreeViewItem tvi = GetContainerFromStuff(td);
                        if (tvi != null)
                        {
                            // DoDragDrop blocks until the drop ends; Move comes back only when
                            // TreeView_Drop accepted the drop and set targetTd.
                            DragDropEffects de = DragDrop.DoDragDrop(tvi, td, DragDropEffects.Move);
                            if (de == DragDropEffects.Move)
                            {
                                if (targetTd != null && targetTd != td)
                                {
                                    DMapARPG tdData = td.tag as DMapARPG;
                                    // A map dropped onto one of its own descendants is refused,
                                    // since the map would become its own ancestor.
                                    if (targetTd.tag != null && isUnder(targetTd, td)) return;

                                    int fid = 0;
                                    // Dropping on the root makes the map top level.
                                    if (targetTd.tag == null)
                                    {
                                        fid = -1;
                                    }
                                    else
                                    {
                                        DMapARPG ttdData = targetTd.tag as DMapARPG;
                                        fid = ttdData.id;
                                    }
                                    tdData.fid = (short)fid;
                                    // A new order is chosen under the new parent, then reOrder
                                    // compacts that parent's children to 0..n-1.
                                    tdData.order = makeOrder(tdData.fid);

                                    reOrder(tdData.fid);

                                    // The node is moved in the tree to match the new fid, keeping
                                    // the tree in step with the list.
                                    td.fTD.Children.Remove(td);
                                    targetTd.add(td);
                                    targetTd = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only over the root node is the event marked handled, with no drop effect.
        /// </summary>
        private void TreeView_DragEnter(object sender, DragEventArgs e)
        {
            if (IsValidDropTarget(e.OriginalSource as UIElement))
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
            }
        }

        private void TreeView_DragLeave(object sender, DragEventArgs e)
        {
            if (IsValidDropTarget(e.OriginalSource as UIElement))
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Accepts the drop only when it lands on a TreeViewItem and carries a TTreeData; the
        /// target is handed back to MouseMove through targetTd.
        /// </summary>
        private void TreeView_Drop(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            TreeViewItem nearestContainer = GetNearestContainer(e.OriginalSource as UIElement);
            if (nearestContainer != null)
            {
                // 得到拖拽的数据
                TTreeData dragData = (TTreeData)e.Data.GetData(typeof(TTreeData));
                // 获取目标节点数据
                TTreeData target = (TTreeData)nearestContainer.Header;
                if (dragData != null && target != null)
                {
                    targetTd = target;
                    e.Effects = DragDropEffects.Move;
                }
            }
        }

        /// <summary>
        /// Finds a node's generated container by stacking the node and its fTD ancestors, then
        /// resolving them top down through each level's ItemContainerGenerator. Returns null when
        /// any level has no container yet, such as under a collapsed item.
        /// </summary>
        private TreeViewItem GetContainerFromStuff(TTreeData td)
        {
            Stack<TTreeData> stuffStack = new Stack<TTreeData>();
            stuffStack.Push(td);
            TTreeData tmpStuf = td.fTD;
            while (tmpStuf != null)
            {
                stuffStack.Push(tmpStuf);
                tmpStuf = tmpStuf.fTD;
            }
            ItemsControl container = this;
            while (stuffStack.Count > 0 && container != null)
            {
                TTreeData tmp = stuffStack.Pop();
                container = (ItemsControl)container.ItemContainerGenerator.ContainerFromItem(tmp);
            }
            return container as TreeViewItem;
        }
        /// <summary>
        /// Climbs the visual tree from element to the first TreeViewItem, or returns null at the
        /// top.
        /// </summary>
        private TreeViewItem GetNearestContainer(UIElement element)
        {
            TreeViewItem container = element as TreeViewItem;
            while (container == null && element != null)
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }
            return container;
        }
        /// <summary>
        /// True only over the root node, the one whose fTD is null.
        /// </summary>
        private bool IsValidDropTarget(UIElement target)
        {
            if(target != null)
            {
                TreeViewItem targetItem = GetNearestContainer(target);
                return targetItem != null && ((TTreeData)targetItem.Header).fTD == null;
            }
            return false;
        }

        /// <summary>
        /// 当右键被按下时，我们寻找数据绑定到的TreeViewItem，并选中它。
        /// TreeView_ContextMenuOpening会在这个事件之后被触发（如果菜单打开了）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;

            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
            }
        }

        /// <summary>
        /// Matches the exact type T only, so subclasses of T are passed over; returns null when
        /// none is found.
        /// </summary>
        static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {

            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }

        /// <summary>
        /// Selecting on press makes SelectedItem the item under the pointer before MouseMove starts
        /// a drag; a press outside any item cancels the pending drag.
        /// </summary>
        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            var treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    lastMouseDown = e.GetPosition(this);
                    fristDown = true;
                }
            }
            else
            {
                fristDown = false;
            }
        }

        /// <summary>
        /// Ends the pending drag so that later moves without a press do nothing.
        /// </summary>
        private void TreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            fristDown = false;
        }
    }
}
