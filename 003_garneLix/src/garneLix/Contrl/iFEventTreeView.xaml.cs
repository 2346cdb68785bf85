/*
 * Shows a map's triggers in a tree with three fixed roots and tells listeners which one is
 * selected. init reads the map's own trigger list and three block levels, and wraps each trigger
 * it finds in a leaf whose tag holds the trigger, x, y and block; the roots have no tag. Selecting
 * a node raises onSelectMap with the contents of that tag, and double-clicking a leaf opens a
 * modal TMain editor. init must run before the add, update and remove methods, because they use
 * the roots and the lookup that it builds.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Trigger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFEventTreeView.xaml 的交互逻辑
    /// </summary>
    public partial class iFEventTreeView : TreeView
    {
        /// <summary>
        /// Handlers get the trigger, its position and the block that owns it; for a map-level
        /// trigger the block is null, and for a root all four are null or zero.
        /// </summary>
        public delegate void iFDelegate(DTrigger trigger, int x, int y, DBlock block);
        private iFDelegate my;
        public event iFDelegate onSelectMap
        {
            add
            {
                my = (iFDelegate)Delegate.Combine(my, value);
            }
            remove
            {
                my = (iFDelegate)Delegate.Remove(my, value);
            }
        }

        private DMap map;
        private ObservableCollection<TTreeData> itemList;
        private TTreeData nowSelect;
        private TTreeData rt1;
        private TTreeData rt2;
        private TTreeData rt3;
        /// <summary>
        /// Holds only the leaves of the first root, keyed by trigger, so updaeMapRT can find them
        /// again; block triggers are never added here.
        /// </summary>
        private Dictionary<DTrigger, TTreeData> dts;
        public iFEventTreeView()
        {
            itemList = new ObservableCollection<TTreeData>();

            InitializeComponent();
        }

        public void init(DMap map)
        {
            // Each call builds new roots and a new lookup, so nodes from an earlier init no longer
            // appear.
            itemList.Clear();
            dts = new Dictionary<DTrigger, TTreeData>();
            this.map = map;
            rt1 = new TTreeData() { Icon = "system/icons/treeitem.png", DisplayName = RF.T("关卡触发器"), Name = RF.T("1 触发器") };
            rt2 = new TTreeData() { Icon = "system/icons/treeitem.png", DisplayName = RF.T("方块触发器"), Name = RF.T("2 触发器") };
            rt3 = new TTreeData() { Icon = "system/icons/treeitem.png", DisplayName = RF.T("方块内部触发器"), Name = RF.T("3 触发器") };
            rt1.IsSelected = true;
            itemList.Add(rt1);
            itemList.Add(rt2);
            itemList.Add(rt3);
            for (int i=0;i<map.trigger.Count;i++)
            {
                AddRT1(map.trigger[i]);
            }
            // Scans levels 0 to 2. A cell goes under the second root only if its block has type -1
            // and a trigger. It goes under the third root if the block holds an inner block with a
            // trigger, so one cell can add a leaf to both.
            for (int i=0;i<3;i++)
            {
                DBlock[,] blocks = map.getLevel(i);
                for (int p=0;p<map.width;p++)
                {
                    for (int z=0;z<map.height;z++)
                    {
                        if (blocks[p, z] != null&&blocks[p,z].type==-1&&blocks[p, z].trigger!=null)
                        {
                            // Here x and y are the grid indexes p and z, and the level index is
                            // not stored.
                            AddRT2(blocks[p, z].trigger, p, z, blocks[p, z]);
                        }
                        if (blocks[p, z] != null && blocks[p, z].inBlock != null && blocks[p, z].inBlock.trigger != null)
                        {
                            AddRT3(blocks[p, z].inBlock.trigger, p, z, blocks[p, z].inBlock);
                        }
                    }
                }
            }
            this.ItemsSource = itemList;
        }

        public void updateAll()
        {
            init(map);
        }

        public void AddRT1(DTrigger trigger)
        {
            TTreeData zz = makeTrigger(trigger,trigger.x,trigger.y,null);
            rt1.add(zz); 
            // Dictionary.Add throws if the same trigger object is added twice before a rebuild.
            dts.Add(trigger, zz);
        }

        public void AddRT2(DTrigger trigger,int x,int y,DBlock block)
        {
            TTreeData zz = makeTrigger(trigger, x, y, block);
            rt2.add(zz);
        }

        public void AddRT3(DTrigger trigger, int x, int y, DBlock block)
        {
            TTreeData zz = makeTrigger(trigger, x, y, block);
            rt3.add(zz);
        }

        /// <summary>
        /// Writing the new x and y into the shared tag array means that later selection and
        /// double-click events report the moved position; triggers not in dts are ignored.
        /// </summary>
        public void updaeMapRT(DTrigger trigger)
        {
            if (dts.ContainsKey(trigger))
            {
                string pos = trigger.x.ToString() + "," + trigger.y.ToString();
                dts[trigger].DisplayName = "坐标" + pos + "  触发器：" + trigger.name;
                dts[trigger].Name = RF.T("事件数量:") + trigger.pages.Count.ToString();
                object[] mm = dts[trigger].tag as object[];
                mm[1] = trigger.x;
                mm[2] = trigger.y;
            }
        }

        /// <summary>
        /// Both arguments are ignored, and every change rebuilds the whole tree.
        /// </summary>
        public void updateRT(int type,DTrigger trigger)
        {
            updateAll();
        }

        /// <summary>
        /// type 0, 1 and 2 choose the first, second or third root, and any other value does
        /// nothing; a leaf matches when its tag holds this same trigger object.
        /// </summary>
        public void Remove(DTrigger trigger,int type)
        {
            TTreeData root = null;
            if (type == 0) root = rt1;
            else if (type == 1) root = rt2;
            else if (type == 2) root = rt3;
            if (root == null) return;
            for (int i=0;i<root.Children.Count;i++)
            {
                object[] data = root.Children[i].tag as object[];
                if (data != null && data[0] == trigger)
                {
                    root.Children.Remove(root.Children[i]);
                    // Stepping back makes the loop recheck the child that moved into the freed
                    // slot, so every matching leaf is removed.
                    i--;
                }
            }
        }


        private void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectedItem == null) return;
            nowSelect = SelectedItem as TTreeData;
            if (nowSelect.tag != null)
            {
                object[] entry = nowSelect.tag as object[];
                DTrigger dt = entry[0] as DTrigger;
                DBlock block = null;
                int x = (int)entry[1];
                int y = (int)entry[2];
               
                TMain tm=null;
                // A block in the tag opens the editor on that block; otherwise it opens on the map
                // position.
                if (entry[3] != null)
                {
                    block = entry[3] as DBlock;
                    tm = new TMain(map,block);
                }
                else
                {
                    tm = new TMain(map, x, y);
                }
                tm.Owner = Window.GetWindow(this);
                tm.ShowDialog();
            }
        }

        /// <summary>
        /// Every reader of tag relies on this element order: trigger, x, y, block.
        /// </summary>
        private TTreeData makeTrigger(DTrigger trigger, int x, int y, DBlock block)
        {
            return new TTreeData() { Icon = "system/icons/smallreditem.png", DisplayName = "坐标" + x.ToString() + "," + y.ToString() + "  触发器：" + trigger.name, Name =RF.T("事件数量:") + trigger.pages.Count.ToString(), tag = new object[] { trigger, x, y, block } };
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (SelectedItem == null) return;
            nowSelect = SelectedItem as TTreeData;
            // Roots have no tag, so listeners receive a null trigger and a null block at position
            // 0,0.
            if (nowSelect.tag == null)
            {
                if (my != null)
                    my(null, 0, 0, null);
            }
            else
            {
                object[] entry = nowSelect.tag as object[];
                DTrigger dt = entry[0] as DTrigger;
                int x = (int)entry[1];
                int y = (int)entry[2];
                DBlock block = null;
                if (entry[3] != null)
                {
                    block = entry[3] as DBlock;
                }
                if (my != null)
                    my(dt, x, y, block);
            }
        }
    }
}
