/*
 * Shows the current project's maps as a tree under one project node and keeps that tree in step
 * with the project's flat map list. Each map points to its parent through fid, with -1 meaning top
 * level, and its place among siblings comes from order. init builds the nodes recursively, and
 * selection changes raise onSelectMap. The create, edit, copy, paste, delete and drag-move actions
 * each change both the shared maps list and the TTreeData nodes. nowSelect and the drag fields
 * carry state between handlers, and init must run before any other action because it sets maps.
 */
using GarneLix.Trigger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace GarneLix.Contrl
{
    public partial class iFMapTreeView : TreeView
    {
        /// <summary>
        /// Handlers get the selected map, or null when the project node or nothing is selected.
        /// </summary>
        public delegate void iFDelegate(Data.DMap map);
        public event iFDelegate onSelectMap;        
        /// <summary>
        /// Holds the same list object as the project's maps, so every Add and Remove here changes
        /// the project itself; it is null until init runs.
        /// </summary>
        private List<Data.DMap> maps;
        /// <summary>
        /// Bound as ItemsSource; it holds only the project node, and the maps hang below that node.
        /// </summary>
        private ObservableCollection<TTreeData> itemList;
        /// <summary>
        /// Last selected node; create and paste use itemList[0] when it is null.
        /// </summary>
        private TTreeData nowSelect;

        public iFMapTreeView()
        {
            itemList = new ObservableCollection<TTreeData>();
            InitializeComponent();
            // Drag stays disarmed until a left press lands on an item.
            fristDown = false;
        }

        /// <summary>
        /// close empties itemList, so calling init after close rebuilds the tree instead of adding
        /// a second project node.
        /// </summary>
        public void init()
        {
            maps = Root.RV.NowProject.maps;
            TTreeData td = new TTreeData()
            {
                Icon = "GAME_ICON.png",
                DisplayName = Root.RV.NowProject.name,
                Name = Root.RV.NowProject.name,

            };
            // A node whose id matches LAST_MAP_ID is also set selected later, in addTree.
            td.IsSelected = true;

            itemList.Add(td);
            // -1 is the fid of top-level maps, so this attaches them and, through recursion,
            // everything below them.
            addTree(td, -1);

            this.ItemsSource = itemList;
        }

        public void close()
        {
            itemList.Clear();
        }

        /// <summary>
        /// Depth-first: collects the maps whose fid equals fid, sorts them by order, and adds each
        /// under rt before adding its own children. Example: A(id 1, fid -1, order 1), B(id 2, fid
        /// -1, order 0) and C(id 3, fid 1) give root → B, A, with C under A. The fid links must
        /// form a tree; a cycle would recurse without end.
        /// </summary>
        public void addTree(TTreeData rt,short fid)
        {
            List<Data.DMap> nmaps = new List<Data.DMap>();
            for (int i = 0; i < maps.Count; i++) {
                if (maps[i].fid == fid) {
                    nmaps.Add(maps[i]);
                }
            }

            //按排序批量加入
            for (int i = 0; i < nmaps.Count - 1; i++) {
                for (int j = i + 1; j < nmaps.Count; j++) {
                    if (nmaps[i].order > nmaps[j].order) {
                        Data.DMap mt = nmaps[i];
                        nmaps[i] = nmaps[j];
                        nmaps[j] = mt;
                    }
                }
            }

            // Nodes are added in sorted order, so the display order follows order and not the
            // order of the list.
            for (int i = 0; i < nmaps.Count;i++) {
                TTreeData td = makeScene(nmaps[i]);
                rt.add(td);
                // Reselects the map that was last opened.
                if (nmaps[i].id == Root.RV.PInfo.LAST_MAP_ID) {
                    td.IsSelected = true;
                }
                addTree(td, nmaps[i].id);
            }
        }

        /// <summary>
        /// The tag links a node back to its map; only the project node has a null tag, and the
        /// other methods use that to tell it apart.
        /// </summary>
        private TTreeData makeScene(Data.DMap map)
        {
            TTreeData treeData = new TTreeData()
            {
                Icon = "MAP_ICON.png",
                DisplayName = map.name,//显示的名称，就是文件夹名字或者文件名字
                Name = map.NameShow,//数据的名称，就是系统确定这是什么，比如："地图.项目.子父.单位类型.单位配置"
                tag = map,//地图数据关联
            };
            return treeData;
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            nowSelect = (SelectedItem as TTreeData);

            // Short-circuiting keeps nowSelect.tag from being read when nothing is selected.
            if (SelectedItem == null || nowSelect.tag == null) {
                onSelectMap?.Invoke(null);
            } else {
                onSelectMap?.Invoke(nowSelect.tag as Data.DMap);
            }                       
        }

        //制作同一级目录下应该有的显示序号
        private short makeOrder(int fid)
        {
            // Returns one more than the highest sibling order, or 0 when there are no siblings;
            // sibling orders 0 and 3 give 4.
            short order = 0;
            for (int i = 0; i < maps.Count; i++) {
                if (maps[i].fid == fid) {
                    if (maps[i].order >= order) {
                        order = (short)(maps[i].order + 1);
                    }
                }
            }
            return order;
        }

        //重排序号
        private void reOrder(int fid)
        {
            // Renumbers the siblings under fid to 0..n-1 in their current order, so orders 0, 3
            // and 4 become 0, 1 and 2.
            List<Data.DMap> nmaps = new List<Data.DMap>();
            for (int i = 0; i < maps.Count; i++) {
                if (maps[i].fid == fid) {
                    nmaps.Add(maps[i]);
                }
            }

            //按排序批量加入
            for (int i = 0; i < nmaps.Count - 1; i++) {
                for (int j = i + 1; j < nmaps.Count; j++) {
                    if (nmaps[i].order > nmaps[j].order) {
                        Data.DMap mt = nmaps[i];
                        nmaps[i] = nmaps[j];
                        nmaps[j] = mt;
                    }
                }
            }

            for (int i = 0; i < nmaps.Count; i++) {
                nmaps[i].order = (short)i;
            }
        }

        public void CreatMap()
        {
            // Once two or more maps exist, creation stops if this check returns true.
            if (maps.Count >= 2 && (Root.RF.NoActivity(Window.GetWindow(this), Root.RF.T("免费！"))))
            {
                return;
            }

            // With no selection the new map goes under the project node and becomes top level.
            if (nowSelect == null) nowSelect = itemList[0];
            window.WMap wMap = new window.WMap(null);
            wMap.Owner = Window.GetWindow(this);
            // WMap is opened with null to create a map; nothing changes unless the dialog returns
            // true.
            if (wMap.ShowDialog() == true) {
                Data.DMap map = wMap.map;

                // A null tag means the project node was chosen, so the map becomes top level and
                // goes last among those maps.
                if (nowSelect.tag == null) {
                    map.fid = -1;
                    map.order = makeOrder(-1);
                } else {
                    Data.DMap pMap = nowSelect.tag as Data.DMap;
                    map.fid = pMap.id;
                    map.order = makeOrder(map.fid);
                }                
                maps.Add(map);

                TTreeData td = makeScene(map);
                // Only the one new node is added; the existing tree is not rebuilt.
                nowSelect.add(td);
            }
        }

        public void SetMap()
        {
            // The project node has no map, so there is nothing to edit.
            if (nowSelect != null && nowSelect.tag != null) {
                Data.DMap map = nowSelect.tag as Data.DMap;
                window.WMap wMap = new window.WMap(map);
                wMap.Owner = Window.GetWindow(this);
                if (wMap.ShowDialog() == true) {
                    // Only the labels are refreshed, because the node's tag is the map object
                    // being edited.
                    nowSelect.DisplayName = wMap.map.name;
                    nowSelect.Name = wMap.map.NameShow;
                }

                // Raised even when the dialog is cancelled, so listeners reload the selected map.
                onSelectMap?.Invoke(map);
            }           
        }

        public void Copy()
        {
            if (nowSelect != null && nowSelect.tag != null) {
                Data.DMap map = nowSelect.tag as Data.DMap;
                Root.RF.SaveToClipboard<Data.DMap>(map);
            }
        }

        /// <summary>
        /// Pastes a copy under the selected node, or under the project node, with a new id and a
        /// name suffix. Only a node for the pasted map is built; no child nodes are created for it.
        /// </summary>
        public void Past()
        {
            Data.DMap map = Root.RF.LoadForClipboard<Data.DMap>("MAP_CLIPBOARD");
            if (map != null) {
                if (nowSelect == null) nowSelect = itemList[0];
                map.id = Root.RV.NowProject.makerMapMaxId();
                map.name = map.name + "_复制";

                if (nowSelect.tag == null) {
                    map.fid = -1;
                    map.order = makeOrder(-1);
                } else {
                    Data.DMap pMap = nowSelect.tag as Data.DMap;
                    map.fid = pMap.id;
                    map.order = makeOrder(map.fid);
                }
                maps.Add(map);

                TTreeData td = makeScene(map);
                nowSelect.add(td);
            }
        }

        public void Del()
        {
            // The tag check means the project node can never be deleted.
            if (nowSelect != null && nowSelect.tag != null) {
                Data.DMap map = nowSelect.tag as Data.DMap;
                if (MessageBox.Show(Window.GetWindow(this), Root.RF.T("确定要删除 ") + map.name + " 吗?", Root.RF.T("确认"), MessageBoxButton.OKCancel) == MessageBoxResult.OK) {
                    removeMaps(map);
                    // Detaches the node from its parent's Children after the maps and their
                    // descendants have left the flat list.
                    nowSelect.fTD.Children.Remove(nowSelect);
                }
            }
        }

        private void removeMaps(Data.DMap map)
        {
            // Direct children are found before this map is removed, and each child then recurses.
            // Deleting A with child C and grandchild D removes A, C and D.
            List<Data.DMap> children = maps.FindAll(m => m.fid == map.id);
            maps.Remove(map);
            foreach (Data.DMap c in children) {
                removeMaps(c);
            }
        }

        /// <summary>
        /// The command bindings call the same actions as the context-menu clicks.
        /// </summary>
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

        /// <summary>
        /// treeCreatDir opens the edit dialog through SetMap.
        /// </summary>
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

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Edit, copy and delete are enabled only when a real map is selected; paste is enabled
            // when Clipboard.GetText() is not null.
            ContextMenu cm = sender as ContextMenu;
            for (int i = 0; i < cm.Items.Count; i++) {
                if (cm.Items[i] is MenuItem) {
                    MenuItem mi = cm.Items[i] as MenuItem;
                    if (mi.Name == "treeCreatDir" || mi.Name == "treeCopy" || mi.Name == "treeDel") {
                        mi.IsEnabled = nowSelect != null && nowSelect.tag != null;
                    } else if (mi.Name == "treePast") {
                        mi.IsEnabled = Clipboard.GetText() != null;
                    }
                }
            }
        }

        #region DragOn
        /// <summary>
        /// Point of the left press; it sets the threshold for starting a drag.
        /// </summary>
        private Point lastMouseDown;
        /// <summary>
        /// Set by TreeView_Drop and read after DoDragDrop returns in TreeView_MouseMove, where it
        /// is the node that actually received the drop.
        /// </summary>
        private TTreeData targetTd;
        /// <summary>
        /// True from a left press on an item until mouse-up; a drag can start only while it is set.
        /// </summary>
        private bool fristDown;
        private void TreeView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed) {
                lastMouseDown = e.GetPosition(this);
                fristDown = true;
            }
        }

        private void TreeView_MouseMove(object sender, MouseEventArgs e)
        {
            if (SelectedItem == null) return;

            // A drag starts once the pointer moves more than 2 units on X or Y from the press
            // point.
            if (fristDown && e.LeftButton == MouseButtonState.Pressed) { 
                //现在鼠标的位置
                Point currentPosition = e.GetPosition(this);
                if ((Math.Abs(currentPosition.X - lastMouseDown.X) > 2.0) || (Math.Abs(currentPosition.Y - lastMouseDown.Y) > 2.0)) {
                    TTreeData td = SelectedItem as TTreeData;

                    // The project node has a null tag and cannot be dragged.
                    if (td.tag != null) {
                        TreeViewItem tviToMove = GetContainerFromStuff(td);
                        if (tviToMove != null) {
                            // DoDragDrop returns the effect set by the drop handler, which is Move
                            // only when TreeView_Drop found both a dragged node and a target node.
                            DragDropEffects sDrag = DragDrop.DoDragDrop(tviToMove, td, DragDropEffects.Move);
                            if (sDrag == DragDropEffects.Move) {
                                if (targetTd != null && targetTd != td) {
                                    Data.DMap map = td.tag as Data.DMap;//这个就是被拖拽项目

                                    // Walks up from the target through fTD. For example, dropping
                                    // A onto its child C reaches A, so up is not null and the move
                                    // is refused.
                                    TTreeData up = targetTd;
                                    while (up != null && up != td) up = up.fTD;
                                    if (up != null) return;//如果目标地图是被拖拽 map 的子地图或更深的后代地图，那么就直接返回了，不干扰

                                    int fId;
                                    // Dropping on the project node makes the map top level.
                                    if (targetTd.tag == null) {
                                        fId = -1;
                                    } else {
                                        fId = (targetTd.tag as Data.DMap).id;
                                    }

                                    map.fid = (short)fId;
                                    // The map goes last among its new siblings and then all of
                                    // them are renumbered; siblings at 0 and 2 plus the moved map
                                    // give 0, 1 and 2.
                                    map.order = makeOrder(map.fid);
                                    reOrder(map.fid);

                                    // The node is detached from its old parent before it is added
                                    // under the target, so it never sits in two parents.
                                    td.fTD.Children.Remove(td);
                                    targetTd.add(td);
                                    // Cleared so a later drag does not reuse this target.
                                    targetTd = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void TreeView_DragEnter(object sender, DragEventArgs e)
        {
            // True only for items whose node has no fTD; for them the event is marked handled with
            // no effect.
            if (IsValidDropTarget(e.OriginalSource as UIElement)) {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void TreeView_DragLeave(object sender, DragEventArgs e)
        {
            if (IsValidDropTarget(e.OriginalSource as UIElement)) {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void TreeView_Drop(object sender, DragEventArgs e)
        {
            // Starts with no effect, so a drop outside any item makes DoDragDrop return None.
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            // The drop may land on text or an icon inside the item, so the search walks up to its
            // TreeViewItem.
            TreeViewItem ti = GetNearestContainer(e.OriginalSource as UIElement);
            if (ti != null) {
                TTreeData sourceItem = e.Data.GetData(typeof(TTreeData)) as TTreeData;
                TTreeData target = ti.Header as TTreeData;
                if (sourceItem != null && target != null) {
                    targetTd = target;//记录目标元素，这样在DoDragDrop之后的方法内知道移动信息，以此知道实际意义上的 drop 目的地
                    e.Effects = DragDropEffects.Move;
                }
            }
        }

        /// <summary>
        /// Pushes the node and its ancestors onto a stack, then pops from the root down through
        /// each ItemContainerGenerator. Returns null if a level has no container yet, for example
        /// under a collapsed parent.
        /// </summary>
        private TreeViewItem GetContainerFromStuff(TTreeData td)
        {
            Stack<TTreeData> su = new Stack<TTreeData>();
            su.Push(td);

            TTreeData f = td.fTD;
            while (f != null) {
                su.Push(f);
                f = f.fTD;
            }

            ItemsControl parentContainer = this;

            while (su.Count > 0 && parentContainer != null) {
                TTreeData p = su.Pop();
                parentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(p) as ItemsControl;
            }

            return parentContainer as TreeViewItem;
        }

        /// <summary>
        /// Walks up the visual parents until a TreeViewItem is found; returns null if none is
        /// found.
        /// </summary>
        private TreeViewItem GetNearestContainer(UIElement element)
        {
            TreeViewItem container = element as TreeViewItem;
            while ((container == null) && (element != null)) {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }
            return container;
        }

        private bool IsValidDropTarget(UIElement target)
        {
            if (target == null) {
                return false;
            }

            TreeViewItem targetItem = this.GetNearestContainer(target);
            if (targetItem == null) {
                return false;
            }

            // Only a node with no fTD counts here; deeper items return false.
            TTreeData parent = (targetItem.Header as TTreeData).fTD;
            if (parent != null) {
                return false;
            }

            return true;
        }
        #endregion

        private void TreeView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Selecting on right-press updates nowSelect through TreeView_SelectedItemChanged
            // before the context menu reads it.
            TreeViewItem tv = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (tv != null) {
                tv.IsSelected = true;
            }
        }

        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Compares exact types, so subclasses of T do not match; returns null when no ancestor
            // matches.
            while (source != null && source.GetType() != typeof(T)) {
                source = VisualTreeHelper.GetParent(source);
            }

            return source;
        }

        /// <summary>
        /// A left press on an item selects it and arms a drag; a press outside any item disarms it.
        /// </summary>
        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem tv = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (tv != null) {
                tv.IsSelected = true;

                if (e.LeftButton == MouseButtonState.Pressed) {
                    lastMouseDown = e.GetPosition(this);
                    fristDown = true;
                }
            } else {
                fristDown = false;
            }
        }

        /// <summary>
        /// Releasing the button disarms the drag, so a later move with no new press starts none.
        /// </summary>
        private void TreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            fristDown = false;
        }
    }
}
