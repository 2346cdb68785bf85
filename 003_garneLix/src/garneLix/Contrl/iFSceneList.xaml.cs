/*
 * Edits either a list of scene blocks or a list of Int16 decoration ids inside a ListBox, and the
 * init overload that runs decides which. Both overloads fill Items from the given list and then
 * add one trailing add item. New entries are inserted just before that item, so it stays last and
 * Items keeps the list's order. Any other item opens a context menu above itself on a mouse press,
 * and the menu handlers find that item through PlacementTarget, edit its SceneBlock or the list,
 * then rebuild the item in place. The list is held by reference, so each change lands in the
 * caller's list.
 */
using GarneLix.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFSceneList.xaml 的交互逻辑
    /// </summary>
    public partial class iFSceneList : ListBox
    {
        /// <summary>
        /// Builds the three menus once: aMenu for the add item, iMenu for block items and dMenu for
        /// decoration items. Entries that add or retype a block keep their Int16 key in Tag, so one
        /// shared handler can tell the choices apart.
        /// </summary>
        public iFSceneList()
        {
            InitializeComponent();
            aMenu = new ContextMenu();
            iMenu = new ContextMenu();
            dMenu = new ContextMenu();
            foreach (KeyValuePair<Int16,String> kvp in GarneLix.Root.RI.GAME_BLOCK_TYPE_ACT)
            {
                MenuItem mi = new MenuItem();
                mi.Header =GarneLix.Root.RF.T("post_010_23") + kvp.Value;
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
            // m3 has no Click handler; it only holds the submenu filled below, whose entries
            // retype the targeted block.
            m3.Header = GarneLix.Root.RF.T("post_012_03");

          

            iMenu.Items.Add(m1);
            iMenu.Items.Add(m2);
            iMenu.Items.Add(m3);
            foreach (KeyValuePair<Int16, String> kvp in GarneLix.Root.RI.GAME_BLOCK_TYPE_ACT)
            {
                MenuItem mi = new MenuItem();
                mi.Header =  kvp.Value;
                mi.Click += AddMenu_Click1;
                mi.Tag = kvp.Key;
                m3.Items.Add(mi);
            }

            MenuItem m4 = new MenuItem();
            m4.Header = GarneLix.Root.RF.T("post_012_05");
            m4.Click += Menu4_Click;

            MenuItem m5 = new MenuItem();
            m5.Header = GarneLix.Root.RF.T("post_012_06");
            m5.Click += Menu5_Click;

            dMenu.Items.Add(m4);
            dMenu.Items.Add(m5);
        }

        void Menu5_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem lbi = dMenu.PlacementTarget as ListBoxItem;

            // The index comes from Items and is removed from listDec before the item leaves Items;
            // it matches listDec only while both keep the same order.
            this.listDec.RemoveAt(this.Items.IndexOf(lbi));
            this.Items.Remove(lbi);
        }

        /// <summary>
        /// Swaps the targeted decoration for one picked in the selection window, writing the new id
        /// both into the SceneBlock and into listDec at the same index: item 1 picked as id 7 sets
        /// listDec[1] = 7.
        /// </summary>
        void Menu4_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem lbi = dMenu.PlacementTarget as ListBoxItem;
            Data.DResScene.SceneBlock sb = (Data.DResScene.SceneBlock)lbi.DataContext;
            window.WResSelect win = new window.WResSelect(2, false, -1, "");
            win.Owner = Window.GetWindow(this);
            bool? isClosed = win.ShowDialog();
            if ((bool)isClosed)
            {


                Data.DResDecorate drbb = win.SelectItem as Data.DResDecorate;
                sb.id = drbb.id;
                int i = this.Items.IndexOf(lbi);
                listDec[i] = drbb.id;
                // Removing the item and inserting a fresh one at index i keeps the order and
                // redraws the edited block.
                this.Items.RemoveAt(i);
                this.Items.Insert(i, makerLbiBlock(sb));

            }
        }
        /// <summary>
        /// Tag holds a boxed Int16 taken from the dictionary key, so the unboxing cast must be to
        /// Int16.
        /// </summary>
        void AddMenu_Click1(object sender, RoutedEventArgs e)
        {
            ListBoxItem lbi = iMenu.PlacementTarget as ListBoxItem;
            Data.DResScene.SceneBlock sb = (Data.DResScene.SceneBlock)lbi.DataContext;
            Int16 type = (Int16)((MenuItem)sender).Tag;
            sb.type = type;
            int i = this.Items.IndexOf(lbi);
            this.Items.RemoveAt(i);
            this.Items.Insert(i, makerLbiBlock(sb));
        }

        void Menu2_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem lbi = iMenu.PlacementTarget as ListBoxItem;
            Data.DResScene.SceneBlock sb = (Data.DResScene.SceneBlock)lbi.DataContext;
            this.listBlock.Remove(sb);
            this.Items.Remove(iMenu.PlacementTarget as ListBoxItem);
        }
        /// <summary>
        /// Keeps the block's type and replaces only its id with that of the picked base block; if
        /// the dialog does not return true, nothing changes.
        /// </summary>
        void Menu1_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem lbi = iMenu.PlacementTarget as ListBoxItem;
            Data.DResScene.SceneBlock sb = (Data.DResScene.SceneBlock)lbi.DataContext;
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
        /// Builds a block from the picked base block and the clicked entry's type, then appends it
        /// to the shared list and inserts its item at Count - 1, so both orders still match.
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
                Data.DResScene.SceneBlock sb = new Data.DResScene.SceneBlock(drbb.id, type);
                listBlock.Add(sb);
                this.Items.Insert(this.Items.Count - 1, makerLbiBlock(sb));
                this.SelectedIndex = this.Items.Count - 1;
                this.ScrollIntoView(this.SelectedItem);
            }
        }

        /// <summary>
        /// DataContext and Content are the block itself, so the handlers can get it back. listBlock
        /// stays null when only the decoration overload of init has run, and then the item gets the
        /// decoration menu.
        /// </summary>
        private ListBoxItem makerLbiBlock(Data.DResScene.SceneBlock sb)
        {
            ListBoxItem lbi = new ListBoxItem();
            lbi.DataContext = sb;
            lbi.Content = sb;
            lbi.Style = this.FindResource("SceneBlockStyle") as Style;
            if (listBlock == null)
            {
                lbi.PreviewMouseDown += Lbi_PreviewMouseDown1;
            }
            else
            {
                lbi.PreviewMouseDown += Lbi_PreviewMouseDown;
            }

            return lbi;
        }

        /// <summary>
        /// The lists given to init, kept by reference. The three menus are shared by all items and
        /// learn which item they serve through PlacementTarget.
        /// </summary>
        List<Data.DResScene.SceneBlock> listBlock;
        List<Int16> listDec;
        ContextMenu aMenu,iMenu, dMenu;
        public void init(List<Data.DResScene.SceneBlock> list)
        {
            listBlock = list;
            this.Items.Clear();
            for (int q = 0; q < listBlock.Count; q++)
            {
                Data.DResScene.SceneBlock sb = listBlock[q];
                this.Items.Add(makerLbiBlock(sb));

            }

            // The trailing item is built by hand rather than through makerLbiBlock, so it gets the
            // add handler instead of an edit menu.
            Data.DResScene.SceneBlock sba = new Data.DResScene.SceneBlock(-1, -2);
            ListBoxItem lbia = new ListBoxItem();
            lbia.DataContext = sba;
            lbia.Content = sba;
            lbia.Style = this.FindResource("SceneBlockStyle") as Style;
            lbia.PreviewMouseDown += Add_PreviewMouseDown;
            this.Items.Add(lbia); 
        }

        /// <summary>
        /// A press of any mouse button, not only a right click, opens the menu.
        /// </summary>
        void Lbi_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            iMenu.PlacementTarget = sender as ListBoxItem;
            iMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            iMenu.IsOpen = true;
        }
        void Lbi_PreviewMouseDown1(object sender, MouseButtonEventArgs e)
        {
            dMenu.PlacementTarget = sender as ListBoxItem;
            dMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            dMenu.IsOpen = true;
        }

        void Add_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            aMenu.PlacementTarget = sender as ListBoxItem;
            aMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            aMenu.IsOpen = true;
        }
        /// <summary>
        /// Decoration mode wraps each id in a SceneBlock with type -1 for display, while the Int16
        /// list stays the data that changes.
        /// </summary>
        public void init(List<Int16> list)
        {
            listDec = list;
            this.Items.Clear();
            for (int q = 0; q < listDec.Count; q++)
            {
                Data.DResScene.SceneBlock sb = new Data.DResScene.SceneBlock(listDec[q], -1);
                this.Items.Add(makerLbiBlock(sb));

            }


            Data.DResScene.SceneBlock sba = new Data.DResScene.SceneBlock(-1, -2);
            ListBoxItem lbia = new ListBoxItem();
            lbia.DataContext = sba;
            lbia.Content = sba;
            lbia.Style = this.FindResource("SceneBlockStyle") as Style;
            lbia.PreviewMouseDown += Add_PreviewMouseDown1;
            this.Items.Add(lbia);
        }

        /// <summary>
        /// In decoration mode the trailing item opens the selection window directly, with no menu,
        /// and appends the picked id to listDec and a matching item before the add item.
        /// </summary>
        void Add_PreviewMouseDown1(object sender, MouseButtonEventArgs e)
        {
            window.WResSelect win = new window.WResSelect(2, false, -1, "");
            win.Owner = Window.GetWindow(this);
            bool? isClosed = win.ShowDialog();
            if ((bool)isClosed)
            {
                Data.DResDecorate drd = win.SelectItem as Data.DResDecorate;
                Data.DResScene.SceneBlock sb = new Data.DResScene.SceneBlock(drd.id, -1);
                listDec.Add(drd.id);
                this.Items.Insert(this.Items.Count - 1, makerLbiBlock(sb));
                this.SelectedIndex = this.Items.Count - 1;
                this.ScrollIntoView(this.SelectedItem);
            }
        }
    }
}
