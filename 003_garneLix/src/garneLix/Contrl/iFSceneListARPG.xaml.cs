/*
 * Edits a shared list of scene blocks inside a ListBox. init fills Items from the list and adds
 * one trailing add item whose mouse press opens a menu of block types. Each type entry creates a
 * block from a base block picked in the selection window. Any other item opens iMenu above itself
 * on a mouse press; its handlers find the item through PlacementTarget, change its SceneBlock or
 * the list, and rebuild the item at the same index. New items are inserted before the add item, so
 * Items follows the list's order with the add item last.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFSceneListARPG.xaml 的交互逻辑
    /// </summary>
    public partial class iFSceneListARPG : ListBox
    {
        /// <summary>
        /// Builds the add menu and the item menu once. Submenu entries carry their choice in Tag,
        /// so a single handler serves each submenu.
        /// </summary>
        public iFSceneListARPG()
        {
            InitializeComponent();
            aMenu = new ContextMenu();
            iMenu= new ContextMenu();
            
        
            foreach (KeyValuePair<Int16,String> kvp in GarneLix.Root.RI.GAME_BLOCK_TYPE_ARPG)
            {
                MenuItem mi = new MenuItem();
                mi.Header = GarneLix.Root.RF.T("post_010_23") + kvp.Value;
                mi.Click += AddMenu_Click;
                mi.Tag = kvp.Key;
                aMenu.Items.Add(mi);

            }

            MenuItem m1 = new MenuItem(); 
            m1.Header = GarneLix.Root.RF.T("post_011_02");
            m1.Click+=Menu1_Click;

            MenuItem m2 = new MenuItem();
            m2.Header = GarneLix.Root.RF.T("post_012_02");
            m2.Click += Menu2_Click;

            MenuItem m3 = new MenuItem();
            m3.Header = GarneLix.Root.RF.T("post_012_03");

            MenuItem m4 = new MenuItem();
            // m3 and m4 have no Click handler; they only hold the type submenu and the level
            // submenu filled below.
            m4.Header = GarneLix.Root.RF.T("post_012_04");

            iMenu.Items.Add(m1);
            iMenu.Items.Add(m2);
            iMenu.Items.Add(m3);
            iMenu.Items.Add(m4);

            foreach (KeyValuePair<Int16, String> kvp in GarneLix.Root.RI.GAME_BLOCK_TYPE_ARPG)
            {
                MenuItem mi = new MenuItem();
                mi.Header =  kvp.Value;
                mi.Click += AddMenu_Click1;
                mi.Tag = kvp.Key;
                m3.Items.Add(mi);
            }

            // Three level entries labelled 1 to 3 store q, so their Tag runs from 0 to 2.
            for (int q = 0; q < 3; q++)
            {
                MenuItem mi = new MenuItem();
                mi.Header = (q + 1).ToString();
                mi.Click += AddMenu_Click2;
                mi.Tag = q;
                m4.Items.Add(mi);
            }

        }
        /// <summary>
        /// Tag holds a boxed int, so it is unboxed as int and then narrowed to Int16. Choosing the
        /// entry labelled 2 stores level 1.
        /// </summary>
        void AddMenu_Click2(object sender, RoutedEventArgs e)
        {
           ListBoxItem lbi = iMenu.PlacementTarget as ListBoxItem;
           Data.DResSceneARPG.SceneBlock sb = (Data.DResSceneARPG.SceneBlock)lbi.DataContext;
           int level = (int)((MenuItem)sender).Tag;
           sb.level = (Int16)level;
           int i = this.Items.IndexOf(lbi);
           this.Items.RemoveAt(i);
           this.Items.Insert(i, makerLbiBlock(sb));
        }

        /// <summary>
        /// Sets the block's type from a Tag that holds a boxed Int16 dictionary key, so the cast
        /// unboxes directly to Int16.
        /// </summary>
        void AddMenu_Click1(object sender, RoutedEventArgs e)
        {
            ListBoxItem lbi = iMenu.PlacementTarget as ListBoxItem;
            Data.DResSceneARPG.SceneBlock sb = (Data.DResSceneARPG.SceneBlock)lbi.DataContext;
            Int16 type = (Int16)((MenuItem)sender).Tag;
            sb.type = type;
            int i = this.Items.IndexOf(lbi);
            this.Items.RemoveAt(i);
            this.Items.Insert(i, makerLbiBlock(sb));
        }

        /// <summary>
        /// Removes the targeted block from the shared list and its item from Items, without asking
        /// first.
        /// </summary>
        void Menu2_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem lbi = iMenu.PlacementTarget as ListBoxItem;
            Data.DResSceneARPG.SceneBlock sb = (Data.DResSceneARPG.SceneBlock)lbi.DataContext;
            this.listBlock.Remove(sb);
            this.Items.Remove(iMenu.PlacementTarget as ListBoxItem);
        }
        /// <summary>
        /// Keeps the block's type and level and replaces only its id with the id of the picked base
        /// block. Rebuilding the item at index i redraws it.
        /// </summary>
        void Menu1_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem lbi = iMenu.PlacementTarget as ListBoxItem;
            Data.DResSceneARPG.SceneBlock sb = (Data.DResSceneARPG.SceneBlock)lbi.DataContext;
            window.WResSelect win = new window.WResSelect(0,false,-1,"");
            win.Owner = Window.GetWindow(this);
            bool? isClosed = win.ShowDialog();
            if ((bool)isClosed)
            {
                Data.DResBaseBlock drbb = win.SelectItem as Data.DResBaseBlock;
                sb.id = drbb.id;
                int i = this.Items.IndexOf(lbi);
                this.Items.RemoveAt(i);
                this.Items.Insert(i,makerLbiBlock(sb));
                
            }
        }

        /// <summary>
        /// Appends the new block to the shared list and inserts its item at Count - 1, just before
        /// the add item, so both orders still match.
        /// </summary>
        void AddMenu_Click(object sender, RoutedEventArgs e)
        {
            window.WResSelect win = new window.WResSelect(0, false, -1, "");
            win.Owner = Window.GetWindow(this);
            bool? isClosed = win.ShowDialog();
            if ((bool)isClosed)
            {
                Data.DResBaseBlock drbb = win.SelectItem as Data.DResBaseBlock;
                Int16 type= (Int16)((MenuItem)sender).Tag;
                Data.DResSceneARPG.SceneBlock sb = new Data.DResSceneARPG.SceneBlock(drbb.id, type);
                listBlock.Add(sb);
                this.Items.Insert(this.Items.Count - 1, makerLbiBlock(sb));
                this.SelectedIndex = this.Items.Count - 1;
                this.ScrollIntoView(this.SelectedItem);
            }
        }

        /// <summary>
        /// Every item built here gets the block menu handler.
        /// </summary>
        private ListBoxItem makerLbiBlock(Data.DResSceneARPG.SceneBlock sb)
        {
            ListBoxItem lbi = new ListBoxItem();
            lbi.DataContext = sb;
            lbi.Content = sb;
            lbi.Style = this.FindResource("SceneBlockStyle") as Style;
            lbi.PreviewMouseDown += Lbi_PreviewMouseDown;
            return lbi;
        }

        List<Data.DResSceneARPG.SceneBlock> listBlock;
        List<Int16> listDec;
        ContextMenu aMenu, iMenu;
        /// <summary>
        /// Keeps the caller's list by reference, so later adds and removes change that list
        /// directly.
        /// </summary>
        public void init(List<Data.DResSceneARPG.SceneBlock> list)
        {
            listBlock = list;
            this.Items.Clear();
            for (int q = 0; q < listBlock.Count; q++)
            {
                Data.DResSceneARPG.SceneBlock sb = listBlock[q];
                this.Items.Add(makerLbiBlock(sb));

            }

            // The add item has id -1 and type -2, and it gets Add_PreviewMouseDown instead of the
            // item menu.
            Data.DResSceneARPG.SceneBlock sba = new Data.DResSceneARPG.SceneBlock(-1, -2);
            ListBoxItem lbia = new ListBoxItem();
            lbia.DataContext = sba;
            lbia.Content = sba;
            lbia.Style = this.FindResource("SceneBlockStyle") as Style;
            lbia.PreviewMouseDown += Add_PreviewMouseDown;
            this.Items.Add(lbia);
        }

        /// <summary>
        /// A press of any mouse button opens iMenu above the item, and PlacementTarget is how the
        /// click handlers find that item.
        /// </summary>
        void Lbi_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            iMenu.PlacementTarget = sender as ListBoxItem;
            iMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            iMenu.IsOpen = true;
        }

        void Add_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            aMenu.PlacementTarget = sender as ListBoxItem;
            aMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            aMenu.IsOpen = true;
        }
        void Add_PreviewMouseDown1(object sender, MouseButtonEventArgs e)
        {
            window.WResSelect win = new window.WResSelect(2, false, -1,"");
            win.Owner = Window.GetWindow(this);
            bool? isClosed = win.ShowDialog();
            if ((bool)isClosed)
            {   
                Data.DResDecorate drd = win.SelectItem as Data.DResDecorate;
                GarneLix.Data.DResSceneARPG.SceneBlock sb = new GarneLix.Data.DResSceneARPG.SceneBlock(drd.id, -1);
                listDec.Add(drd.id);
                this.Items.Insert(this.Items.Count - 1, makerLbiBlock(sb));
                this.SelectedIndex = this.Items.Count - 1;
                this.ScrollIntoView(this.SelectedItem);
            }
        }
    }
}
