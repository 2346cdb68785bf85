/*
 * Shows a map's triggers in a tree with three roots: map-level triggers, triggers on blocks whose
 * type is -1, and triggers held by a block's inner block. init rebuilds everything from the map.
 * It must run before any Add, update or Remove call, because it creates the roots and the trigger
 * lookup. Each leaf carries an object array of trigger, x, y and block. Selection reads that array
 * to raise onSelectMap, and a double-click reads it to open a TMain dialog. Only map-level
 * triggers can be refreshed in place; every other change goes through a full rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Trigger;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFEventTreeViewARPG.xaml 的交互逻辑
    /// </summary>
    public partial class iFEventTreeViewARPG : TreeView
    {
        /// <summary>
        /// Receives the selected trigger, its x and y, and its block; when a root node is selected
        /// these are null, zero, zero and null.
        /// </summary>
        public delegate void iFDelegate(DTrigger trigger, int x, int y,DBlockARPG block);
        public event iFDelegate onSelectMap;
        DMapARPG map;
        /// <summary>
        /// A single collection serves as ItemsSource; init clears and refills it instead of
        /// replacing it.
        /// </summary>
        ObservableCollection<TTreeData> itemList;
        TTreeData nowSelect;
        public iFEventTreeViewARPG()
        {
            itemList = new ObservableCollection<TTreeData>();
            InitializeComponent();
        }

        public void init(DMapARPG map)
        {
            itemList.Clear();
            // The lookup is replaced on every rebuild, so entries from a previous map do not
            // linger.
            dts = new Dictionary<DTrigger, TTreeData>();
            this.map = map;
            rt1 = new TTreeData { Icon = "302", DisplayName = RF.T("地图触发器"), Name = RF.T("RootTrigger1") };
            rt2 = new TTreeData { Icon = "302", DisplayName = RF.T("方块触发器"), Name = RF.T("RootTrigger2") };
            rt3 = new TTreeData { Icon = "302", DisplayName = RF.T("方块内部触发器"), Name = RF.T("RootTrigger3") };
            // Preselects the first root so the tree starts with a selection.
            rt1.IsSelected = true;
            itemList.Add(rt1);
            itemList.Add(rt2);
            itemList.Add(rt3);
            if (map != null)
            {
                for (int i = 0; i < map.trigger.Count; i++)
                    AddRT1(map.trigger[i]);
                // Walks three levels, and each must hold at least three layer arrays of width by
                // height. Leaves therefore appear ordered by level, then x, then y, then layer.
                for (int z = 0; z < 3; z++)
                {
                    List<DBlockARPG[,]> blockLevel = map.getLevel(z);
                    for (int x = 0; x < map.width; x++)
                        for (int y = 0; y < map.height; y++)
                            for (int sz = 0; sz < 3; sz++)
                            {
                                // A block of type -1 adds its own trigger to the second root. Any
                                // non-null block, whatever its type, can also add its inner
                                // block's trigger to the third root.
                                if (blockLevel[sz][x, y] != null)
                                    if (blockLevel[sz][x, y].type == -1)
                                    {
                                        if (blockLevel[sz][x, y].trigger != null)
                                            AddRT2(blockLevel[sz][x, y].trigger, x, y,blockLevel[sz][x,y]);
                                    }
                                if (blockLevel[sz][x, y] != null)
                                    if(blockLevel[sz][x, y].inBlock != null)
                                        if (blockLevel[sz][x, y].inBlock.trigger != null)
                                            AddRT3(blockLevel[sz][x, y].inBlock.trigger, x, y, blockLevel[sz][x, y].inBlock);
                            }
                }
            }
                

            this.ItemsSource = itemList;
        }

        public void updateAll()
        {
            // Rebuilds from the stored map; with no map set, only the three empty roots remain.
            init(map);
        }

        /// <summary>
        /// Map-level triggers take their position from the trigger itself and have no block. Only
        /// this path fills the lookup, and adding the same trigger twice throws from
        /// Dictionary.Add.
        /// </summary>
        public void AddRT1(DTrigger trigger)
        {
            TTreeData t = makeTrigger(trigger,trigger.x,trigger.y,null);
            rt1.add(t);
            dts.Add(trigger, t);
        }

        /// <summary>
        /// Block triggers are not put in the lookup, so updaeMapRT cannot refresh them; they change
        /// only through a rebuild.
        /// </summary>
        public void AddRT2(DTrigger trigger,int x,int y,DBlockARPG block)
        {
            TTreeData t = makeTrigger(trigger,x,y,block);
            rt2.add(t);
        }

        public void AddRT3(DTrigger trigger, int x, int y,DBlockARPG block)
        {
            TTreeData t = makeTrigger(trigger,x,y, block);
            rt3.add(t);
        }

        /// <summary>
        /// Refreshes a map-level leaf in place after its name, page count or position changed. It
        /// rewrites the tag's x and y so later selection reports the new position; triggers missing
        /// from the lookup are ignored.
        /// </summary>
        public void updaeMapRT(DTrigger trigger) //更新触发器名称及触发器页面个数
        {
            if (dts.ContainsKey(trigger))
            {
                String xy = trigger.x.ToString() + "," + trigger.y.ToString();
                dts[trigger].DisplayName = "方块:" + xy + "  名称:" + trigger.name;
                dts[trigger].Name = RF.T("页面") + trigger.pages.Count.ToString();
                var parm = dts[trigger].tag as object[];
                parm[1] = trigger.x;
                parm[2] = trigger.y;
            }
        }

        /// <summary>
        /// Rebuilds the entire tree from the map.
        /// </summary>
        public void updateRT(int type, DTrigger trigger)
        {
            updateAll();
        }

        /// <summary>
        /// A type of 0, 1 or 2 selects the first, second or third root; any other value does
        /// nothing. Leaves are matched by reference on the tag's first slot.
        /// </summary>
        public void Remove(DTrigger trigger,int type)  //删除指定触发器
        {
            TTreeData remove = null;
            if (type == 0) remove = rt1;
            else if (type == 1) remove = rt2;
            else if (type == 2) remove = rt3;
            if (remove == null) return;
            for (int i = 0; i < remove.Children.Count; i++)
            {
                var parm = remove.Children[i].tag as object[];
                if(parm != null && parm[0] == trigger)
                {
                    remove.Children.Remove(remove.Children[i]);
                    // Steps back so the child that shifted into the removed slot is checked too;
                    // with matching children at 0 and 1, both are removed.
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
                var parm = nowSelect.tag as object[];
                DTrigger trigger = parm[0] as DTrigger;
                DBlockARPG block = null;
                int x = (int)parm[1];
                int y = (int)parm[2];
                TMain tec = null;
                // A stored block opens the dialog on that block; without one, as for map-level
                // triggers, it opens on the x, y position.
                if (parm[3]!=null)
                {
                    block = parm[3] as DBlockARPG;
                    tec = new TMain(map, block);
                }
                else
                    tec = new TMain(map, x, y);
                // The dialog is owned by the tree's window and shown modally, so the caller waits
                // until it closes.
                tec.Owner = Window.GetWindow(this);
                tec.ShowDialog();
            }
        }

        /// <summary>
        /// Roots for map, block and inner-block triggers, created anew by each init.
        /// </summary>
        TTreeData rt1;
        TTreeData rt2;
        TTreeData rt3;
        /// <summary>
        /// Maps each map-level trigger to its leaf so updaeMapRT can find it.
        /// </summary>
        Dictionary<DTrigger, TTreeData> dts;
        /// <summary>
        /// Builds a leaf whose label shows the position and trigger name and whose second text
        /// shows the page count. The tag slots are fixed as trigger, x, y, block, and every reader
        /// indexes them in that order.
        /// </summary>
        private TTreeData makeTrigger(DTrigger trigger,int x,int y,DBlockARPG block) //制作树形图子项
        {
            TTreeData dd = new TTreeData
            {
                Icon = "301",
                DisplayName = "方块:" + x.ToString() + "," + y.ToString() + "  名称:" + trigger.name,
                Name = RF.T("页面")+ trigger.pages.Count.ToString(),
                tag = new object[]{trigger,x,y,block}
            };
            return dd;
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (SelectedItem == null) return;
            nowSelect = SelectedItem as TTreeData;

            // Root nodes have no tag, so selecting one reports a null trigger at 0,0.
            if (nowSelect.tag == null) { onSelectMap?.Invoke(null, 0, 0,null); return; } //不是触发器

            var parm = nowSelect.tag as object[];
            DTrigger trigger = parm[0] as DTrigger;
            int x = (int)parm[1];
            int y = (int)parm[2];
            DBlockARPG block = null;
            if (parm[3]!=null)
            {
                block = parm[3] as DBlockARPG;
            }
            onSelectMap?.Invoke(trigger, x, y, block);
        }
    }
}
