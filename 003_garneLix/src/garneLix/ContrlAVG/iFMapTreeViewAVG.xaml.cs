/*
 * Shows the current project's stories as a tree, with a root node for the project and each story
 * nested under the story whose id matches its fid, ordered by order. The tree is built from
 * RV.NowProject.storys, and the same list is changed when stories are created, pasted, deleted or
 * dragged, so the tree nodes and the list are kept in step by hand. Selecting a node raises
 * onSelectMap with that node's story, or null for the root. Context-menu items and command
 * bindings lead to the create, edit, copy, paste and delete methods. Dragging runs from
 * TreeView_MouseMove, which reads the target that TreeView_Drop stored in targetTd.
 */
using GarneLix.DataAvg;
using GarneLix.Trigger;
using GarneLix.WindowAVG;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// iFMapTreeViewAVG.xaml 的交互逻辑
    /// </summary>
    public partial class iFMapTreeViewAVG : TreeView
    {
        /// <summary>
        /// The same list object as RV.NowProject.storys, so adding or removing here changes the
        /// project itself.
        /// </summary>
        List<DStory> maps;
        /// <summary>
        /// Root collection bound as ItemsSource; its first entry is the project root node, which
        /// has a null tag.
        /// </summary>
        ObservableCollection<TTreeData> itemList;
        /// <summary>
        /// Kept current by TreeView_SelectedItemChanged; a null tag on it means the project root is
        /// selected.
        /// </summary>
        TTreeData nowSelect = null;
        /// <summary>
        /// Point where the left button went down; a drag starts only once the pointer has moved
        /// away from it.
        /// </summary>
        Point lastMouseDown;
        /// <summary>
        /// Set by TreeView_Drop while DoDragDrop is running and read in TreeView_MouseMove once
        /// DoDragDrop returns.
        /// </summary>
        TTreeData targetTd = null;
        public delegate void iFDelegate(DStory map);
        /// <summary>
        /// Receives the selected story, or null when nothing or the root is selected.
        /// </summary>
        public event iFDelegate onSelectMap;
        public iFMapTreeViewAVG()
        {
            // The collection is created before InitializeComponent so it already exists when the
            // XAML loads.
            itemList = new ObservableCollection<TTreeData>();
            InitializeComponent();
            fristDown = false;
        }
        public void init()
        {
            // maps must be set before addTree, because addTree reads it.
            maps = RV.NowProject.storys;
            // The root node gets no tag; the rest of the class uses that null tag to tell the root
            // apart from stories.
            TTreeData itemRootMap = new TTreeData() { Icon = Properties.Resources.Book, DisplayName = RV.NowProject.name, Name = RV.NowProject.name };
            itemRootMap.IsSelected = true;
            itemList.Add(itemRootMap);
            addTree(itemRootMap,-1);
            this.ItemsSource = itemList;
        }
        public void close()
        {
            itemList.Clear();
        }
        /// <summary>
        /// Adds to rt every story whose fid equals fid, sorted by order, and then recurses with
        /// each story's id to build its subtree; -1 selects the top-level stories.
        /// </summary>
        public void addTree(TTreeData rt,short fid)
        {
            List<DStory> list = new List<DStory>();
            for(int i=0;i< maps.Count;i++)
            {
                if(maps[i].fid == fid)
                {
                    list.Add(maps[i]);
                }
            }
            // Swaps entries in place to sort ascending by order; for example, orders 2, 0, 1 end
            // up as 0, 1, 2.
            for (int m = 0; m < list.Count - 1; m++)
            {
                for (int f = m + 1; f < list.Count; f++)
                {
                    if (list[m].order > list[f].order)
                    {
                        DStory t = list[m];
                        list[m] = list[f];
                        list[f] = t;
                    }
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                TTreeData map = makeScene(list[i]);
                rt.add(map);
                // Marks the story saved in RV.PInfo.LAST_MAP_ID as selected, which raises the
                // selection event for it.
                if(list[i].id == RV.PInfo.LAST_MAP_ID)
                {
                    map.IsSelected = true;
                }
                addTree(map, list[i].id);
            }
        }
        /// <summary>
        /// Searches depth-first from the project root for the node whose tag is this story object,
        /// compared by reference, and selects it.
        /// </summary>
        public void selectStory(DStory story)
        {
            TTreeData rt = this.Items[0] as TTreeData;
            selectItem(rt, story);
        }
        void selectItem(TTreeData td,DStory story)
        {
            for (int i = 0; i < td.Children.Count; i++)
            {
                if (td.Children[i].tag == story)
                {
                    td.Children[i].IsSelected = true;
                    return;
                }
                else if (td.Children[i].Children.Count > 0)
                {
                    selectItem(td.Children[i], story);
                }
            }
        }
        TTreeData makeScene(DStory map)
        {
            // The project's start story gets the BookStar icon and every other story gets Page;
            // the node keeps the story in tag.
            TTreeData td = new TTreeData() { Icon = RV.NowProject.startId == map.id ? Properties.Resources.BookStar : Properties.Resources.Page, DisplayName = map.name, Name = map.name,tag = map };
            return td;
        }
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            nowSelect = SelectedItem as TTreeData;
            // The root node has no tag, so selecting it reports null, the same as having no
            // selection.
            if (SelectedItem == null || nowSelect.tag == null)
            {
                onSelectMap?.Invoke(null);
                
            }
            else
            {
                onSelectMap?.Invoke(nowSelect.tag as DStory);
            }
            

        }
        /// <summary>
        /// Returns one more than the highest order among stories with this fid, or 0 if there are
        /// none. For example, siblings with orders 0 and 3 give 4.
        /// </summary>
        short makeOrder(int fid)
        {
            short order = 0;
            for (int i = 0; i < maps.Count; i++)
            {
                if(maps[i].fid == fid)
                {
                    if(maps[i].order >= order)
                    {
                        order = (short)(maps[i].order + 1);
                    }
                }
            }
            return order;
        }
        /// <summary>
        /// Sorts the stories with this fid by order and renumbers them 0, 1, 2 and so on, closing
        /// gaps; orders 0, 4, 7 become 0, 1, 2.
        /// </summary>
        void reOrder(int fid)
        {
            List<DStory> list = new List<DStory>();
            for (int i = 0; i < maps.Count; i++)
            {
                if (maps[i].fid == fid)
                {
                    list.Add(maps[i]);
                }
            }
            for (int m = 0; m < list.Count - 1; m++)
            {
                for (int f = m + 1; f < list.Count; f++)
                {
                    if (list[m].order > list[f].order)
                    {
                        DStory t = list[m];
                        list[m] = list[f];
                        list[f] = t;
                    }
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                list[i].order = (short)i;
            }
        }

        public void CreatMap()
        {
            // When there are two or more stories, RF.NoActivity decides whether creation stops
            // here.
            if (maps.Count >= 2 && RF.NoActivity(Window.GetWindow(this), RF.T("storyLimit")))
                return;
            WMapAVG wMap = new WMapAVG(null);
            wMap.Owner = Window.GetWindow(this);
            bool? re = wMap.ShowDialog();
            if (re == true)
            {
                DStory map = wMap.data;

                // With no selection the new story goes under the root.
                if (nowSelect == null) nowSelect = itemList[0];
                if (nowSelect.tag == null)
                {
                    map.fid = -1;
                    // makeOrder places the new story after its existing siblings, so appending the
                    // node at the end of the tree matches the stored order.
                    map.order = makeOrder(-1);
                }
                else
                {
                    DStory rt = nowSelect.tag as DStory;
                    map.fid = rt.id;
                    map.order = makeOrder(map.fid);
                }
                // The story goes into the project list as well as the tree; both have to change
                // together.
                maps.Add(map);

                TTreeData td = makeScene(map);
                nowSelect.add(td);
            }
        }
        public void SetMap()
        {
            if (nowSelect != null && nowSelect.tag != null)
            {
                DStory story = nowSelect.tag as DStory;
                WMapAVG wMap = new WMapAVG(story);
                wMap.Owner = Window.GetWindow(this);
                bool? re = wMap.ShowDialog();
                if (re == true)
                {
                    nowSelect.DisplayName = wMap.data.name;
                    nowSelect.Name = wMap.data.name;
                }
                // Raised even when the dialog is cancelled, so listeners show the story again.
                onSelectMap?.Invoke(story);
            }
        }
        public void Copy()
        {
            if (nowSelect != null && nowSelect.tag != null)
            {
                DStory story = nowSelect.tag as DStory;
                RF.SaveToClipboard(story);
            }
        }
        public void Past()
        {
            // Reads a story stored under the "copyStory" key; nothing happens if none comes back.
            DStory story = RF.LoadForClipboard<DStory>("copyStory");
            if (story != null)
            {
                // Gets a fresh id from the project so it does not clash with the story it was
                // copied from. Only this one story is added; stories nested under the original are
                // not copied.
                story.id = RV.NowProject.makerMapMaxId();
                story.name = story.name + "_copy";
                if (nowSelect == null) nowSelect = itemList[0];
                if (nowSelect.tag == null)
                {
                    story.fid = -1;
                    story.order = makeOrder(-1);
                }
                else
                {
                    DStory map = nowSelect.tag as DStory;

                    story.fid = map.id;
                    story.order = makeOrder(story.fid);
                }
                // As in CreatMap, the story is added to the project list and then to the tree
                // under the selected node.
                maps.Add(story);
                TTreeData td = makeScene(story);
                nowSelect.add(td);
            }
        }
        public void Del()
        {
            if (nowSelect != null && nowSelect.tag != null)
            {
                DStory map = nowSelect.tag as DStory;
                if (MessageBox.Show(Window.GetWindow(this), RF.T("confirmDeleteStory") + map.name + "?", RF.T("tip"), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // Removes the story and, recursively, every story nested under it from the
                    // project list.
                    removeStory(map);
                    // fTD is the node's parent, so this removes the node together with its subtree
                    // from the tree.
                    nowSelect.fTD.Children.Remove(nowSelect);
                }
            }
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

        /// <summary>
        /// Opens the edit dialog for the selected story.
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
            ContextMenu menu = sender as ContextMenu;
            for(int i = 0; i < menu.Items.Count; i++)
            {
                if (menu.Items[i] is MenuItem)
                {
                    var item = menu.Items[i] as MenuItem;
                    // These items act on a story, so they are disabled when nothing or only the
                    // root is selected.
                    if (item.Name == "treeCopy" || item.Name == "treeDel" || item.Name == "treeCreatDir")
                    {
                        item.IsEnabled=  nowSelect != null && nowSelect.tag != null;
                    }
                    else if(item.Name == "treePast")
                    {
                        item.IsEnabled = Clipboard.GetText() != null;
                    }
                }
                
               
            }
        }
        bool fristDown;
        /// <summary>
        /// Records the start point for a possible drag.
        /// </summary>
        private void TreeView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                lastMouseDown = e.GetPosition(this);
                fristDown = true;
            }
        }

        private void TreeView_MouseMove(object sender, MouseEventArgs e)
        {
            if (SelectedItem == null)
                return;
            if (fristDown && e.LeftButton == MouseButtonState.Pressed)
            {
                Point currentPosition = e.GetPosition(this);

                // A drag starts only after the pointer moves more than 2 units on either axis;
                // pressing at (10,10) and moving to (13,10) starts it.
                if ((Math.Abs(currentPosition.X - lastMouseDown.X) > 2.0) ||
                    (Math.Abs(currentPosition.Y - lastMouseDown.Y) > 2.0))
                {

                    TTreeData td = (TTreeData)this.SelectedItem;
                    // The root node has no tag and cannot be dragged.
                    if (td.tag != null)
                    {
                        // A null result means the node's container has not been generated, and no
                        // drag starts.
                        var treeViewItem = this.GetContainerFromStuff(td);
                        if (treeViewItem != null)
                        {
                            // DoDragDrop blocks until the drop ends, so TreeView_Drop has already
                            // set targetTd and the effect by the time it returns.
                            DragDropEffects de = DragDrop.DoDragDrop(
                                treeViewItem, td, DragDropEffects.Move);

                            if (de == DragDropEffects.Move && targetTd != null && targetTd != td)
                            {
                                DStory story = td.tag as DStory;
                                // Does not let a story be dropped onto its own child or any deeper
                                // descendant, since that would make it its own ancestor.
                                if(targetTd.tag != null && ((targetTd.tag as DStory).fid == story.id || isDescendant(targetTd, td)))
                                    return;
                                int fid = 0;
                                if (targetTd.tag == null)
                                {
                                    fid = -1;
                                }
                                else
                                {
                                    fid = (targetTd.tag as DStory).id;
                                }
                                // The moved story gets the new parent's id, or -1 under the root.
                                // makeOrder puts it after its new siblings and reOrder then closes
                                // gaps. For example, moving a story with order 5 under siblings 0
                                // and 1 gives 6, which is renumbered to 2.
                                story.fid = (short)fid;
                                story.order = makeOrder(story.fid);
                                reOrder(story.fid);

                                // Moves the node in the tree to match the new fid.
                                td.fTD.Children.Remove(td);
                                targetTd.add(td);

                                // Cleared so that a later drag cannot use this target again.
                                targetTd = null;
                            }
                        }



                    }
                }
            }
        }




        /// <summary>
        /// IsValidDropTarget is true only over the root node's item, and here the event is marked
        /// handled with no effect.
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

        private void TreeView_Drop(object sender, DragEventArgs e)
        {
            // Starts with no effect; it becomes Move only when the drop lands on a tree item and
            // the data holds a tree node.
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            // Verify that this is a valid drop and then store the drop target 
            var TargetItem = this.GetNearestContainer(e.OriginalSource as UIElement);
            if (TargetItem != null)
            {
                TTreeData targetData = e.Data.GetData(typeof(TTreeData)) as TTreeData;
                TTreeData target = TargetItem.Header as TTreeData;
                if (targetData != null && target != null)
                {
                    targetTd = target;
                    e.Effects = DragDropEffects.Move;
                }
            }
        }
        /// <summary>
        /// Builds the chain from the root down to td by pushing td and then each fTD ancestor, and
        /// resolves one container per level from the previous container. It returns null if any
        /// level has no generated container, for example under a collapsed parent.
        /// </summary>
        private TreeViewItem GetContainerFromStuff(TTreeData td)
        {
            Stack<TTreeData> stack = new Stack<TTreeData>();


            stack.Push(td);
            TTreeData tempPath = td.fTD;
            while (tempPath != null)
            {
                stack.Push(tempPath);
                tempPath = tempPath.fTD;
            }

            ItemsControl container = this;
            while (stack.Count > 0 && container != null)
            {
                var temp = stack.Pop();
                container = (ItemsControl)container.ItemContainerGenerator.ContainerFromItem(temp);
            }

            return container as TreeViewItem;
        }
        /// <summary>
        /// Walks up the visual tree from element until it reaches a TreeViewItem; it returns null
        /// if the walk runs out of UIElement parents.
        /// </summary>
        private TreeViewItem GetNearestContainer(UIElement element)
        {
            // Walk up the element tree to the nearest tree view item. 
            TreeViewItem container = element as TreeViewItem;
            while ((container == null) && (element != null))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }
            return container;
        }
        private bool IsValidDropTarget(UIElement target)
        {
            if (target != null)
            {
                TreeViewItem container = this.GetNearestContainer(target);
                // True only when the item under the pointer holds the root node, the only node
                // without a parent.
                return (container != null) && ((TTreeData)container.Header).fTD == null;
            }
            return false;
        }
        private void TreeView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Selects the item under the pointer before the context menu opens, so the menu
            // commands act on that item.
            TreeViewItem treeViewItem =
               VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;

            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
            }
        }
        static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Needs an exact type match, so a subclass of T is not matched; returns null if no
            // ancestor matches.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }
        /// <summary>
        /// Selects the clicked item and records the drag start point.
        /// </summary>
        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem =
               VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;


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
                // A press outside any item clears the flag, so moving the mouse afterwards does
                // not start a drag.
                fristDown = false;
            }
        }

        private void TreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button ends any pending drag start.
            fristDown = false;
        }

        private void treeStrat_Click(object sender, RoutedEventArgs e)
        {
            if (nowSelect != null && nowSelect.tag != null)
            {
                DStory story = nowSelect.tag as DStory;
                if (story != null)
                {
                    // Makes the selected story the project's start story.
                    RV.NowProject.startId = story.id;
                }
                TTreeData rt = this.Items[0] as TTreeData;
                // Resets every story icon to Page first, so only the node set on the next line
                // keeps BookStar.
                changeIcon(rt);
                nowSelect.Icon = Properties.Resources.BookStar;
            }
        }
        /// <summary>
        /// Removes the story from the project list, then finds its children by fid and removes them
        /// recursively. FindAll returns a separate list, so the removals do not disturb the loop.
        /// </summary>
        private void removeStory(DStory story)
        {
            maps.Remove(story);
            List<DStory> children = maps.FindAll(s => s.fid == story.id);
            foreach (DStory c in children)
                removeStory(c);
        }
        private bool isDescendant(TTreeData target, TTreeData td)
        {
            // Walks up from target through its parents and returns true if td is one of them.
            for (TTreeData p = target.fTD; p != null; p = p.fTD)
                if (p == td)
                    return true;
            return false;
        }
        /// <summary>
        /// Recursively sets the icon of every node below td to Page; td itself is left unchanged,
        /// so the root keeps its Book icon.
        /// </summary>
        void changeIcon(TTreeData td)
        {
            for (int i = 0; i < td.Children.Count; i++)
            {
                td.Children[i].Icon = Properties.Resources.Page;
                if (td.Children[i].Children.Count > 0)
                {
                    changeIcon(td.Children[i]);
                }
            }
        }
    }
}
