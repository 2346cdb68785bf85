/*
 * Shows one page of shop items in the twelve buttons r1 to r12 and reloads that page whenever the
 * language, category, sub-category or page number changes. Each change clears the current items,
 * disables the control and starts the BackgroundWorker, whose DoWork calls Root.RN.LookShop and
 * turns the "datas" array into SDItem objects. When the worker finishes, the completion handler
 * fills the buttons, sets up the pager on the first load of a query and then starts a separate
 * thread that loads cover images and passes them to the UI thread through the Dispatcher. The
 * items list is shared by the worker, the UI thread and the cover thread, and the control stays
 * disabled while a load runs.
 */
using GarneLix.shop.data;
using GarneLix;
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;

namespace GarneLix.shop
{
    /// <summary>
    /// SWView.xaml 的交互逻辑
    /// </summary>
    public partial class SWView : UserControl
    {
        /// <summary>
        /// Items of the current page. DoWork appends to this list rather than replacing it, so
        /// disposeItems must empty it before each new load.
        /// </summary>
        private List<SDItem> items;
        private SWMain win;

        /// <summary>
        /// Language index sent to LookShop. It is taken from Root.RV.TInfo.language on the first
        /// load and from c0 after that.
        /// </summary>
        private int language = 0;
        /// <summary>
        /// With action 4 or more, LookShop gets only page and key. Action 1 shows sxq and action 4
        /// shows back_button.
        /// </summary>
        private int action = 0;
        private int type = 0;
        /// <summary>
        /// sort1 and sort2 are the combo box index minus one, so the "所有" entry at index 0 gives
        /// -1. For example, c1 index 3 gives sort1 = 2.
        /// </summary>
        private int sort1 = -1;
        private int sort2 = -1;
        private string key = "";
        /// <summary>
        /// Page index sent to LookShop. It is reset to 0 whenever a filter changes.
        /// </summary>
        private int nowPage = 0;

        private BackgroundWorker work;
        /// <summary>
        /// While true, the next successful result calls page.init(count), so the pager is rebuilt
        /// only for a new query and not for a plain page switch.
        /// </summary>
        private bool initPage = true;

        /// <summary>
        /// True only while UserControl_Loaded runs, so setting c0.SelectedIndex there does not
        /// start a second load through c0_SelectionChanged.
        /// </summary>
        private bool init;

        /// <summary>
        /// Only stores the arguments and wires the worker. Nothing loads until the Loaded event.
        /// </summary>
        public SWView( SWMain main, int action, int type, string key ) 
        {
            InitializeComponent();
            win = main;
            this.action = action;
            this.type = type;
            this.key = key;
            items = new List<SDItem>();
            work = new BackgroundWorker();
            work.DoWork += Work_DoWork;
            work.RunWorkerCompleted += Work_RunWorkerCompleted;
            initPage = true;
        }

        private void UserControl_Loaded( object sender, RoutedEventArgs e )
        {
            init = true;
            // The combo boxes are filled and the first load started only while items is empty, so
            // a repeated Loaded event on a filled page neither reloads nor adds duplicate entries.
            if ( items.Count <= 0 )
            {
                c0.SelectedIndex = Root.RV.TInfo.language;
                language = Root.RV.TInfo.language;
                loadThis();
                page.onSelect += Page_onSelect;
                //装填类型和标签
                c1.Items.Add( Root.RF.T( "所有" ) );
                // type picks the source of the first-level categories: 0 uses tree1, 1 uses tree2,
                // 2 uses tree3. Any other type gets only "所有".
                if ( type == 0 && SWIndex.tree1 != null )
                {
                    for ( int i = 0; i < SWIndex.tree1.children.Count; i++ )
                    {
                        c1.Items.Add( SWIndex.tree1.children[i] );
                    }
                }
                if ( type == 1 && SWIndex.tree2 != null )
                {
                    for ( int i = 0; i < SWIndex.tree2.children.Count; i++ )
                    {
                        c1.Items.Add( SWIndex.tree2.children[i] );
                    }
                }
                if ( type == 2 && SWIndex.tree3 != null )
                {
                    for ( int i = 0; i < SWIndex.tree3.children.Count; i++ )
                    {
                        c1.Items.Add( SWIndex.tree3.children[i] );
                    }
                }
            }
            if ( action == 1 )
            {
                sxq.Visibility = Visibility.Visible;
            }
            if ( action == 4 )
            {
                back_button.Visibility = Visibility.Visible;
            }
            this.init = false;
        }

        /// <summary>
        /// Reloads only when the selected page differs from nowPage. initPage stays false here, so
        /// the pager keeps its page count.
        /// </summary>
        private void Page_onSelect( int index )
        {
            if ( work.IsBusy )
            {
                work.CancelAsync();
            }
            Root.RF.Log( index.ToString() );
            if ( nowPage != index )
            {
                disposeItems();
                nowPage = index;
                this.IsEnabled = false;
                work.RunWorkerAsync();
            }
        }

        private void loadThis()
        {
            this.IsEnabled = false;//禁操作啦
            work.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread and touches no controls. e.Result always receives the DJo from
        /// LookShop.
        /// </summary>
        private void Work_DoWork( object sender, DoWorkEventArgs e )
        {
            GarneLix.Data.DJo json = null;
            if ( action >= 4 )
            {
                json = Root.RN.LookShop( action, nowPage, key );
            }else
            {
                json = Root.RN.LookShop( action, nowPage, type, sort1, sort2, key, Root.RV.TUser.uid, Root.RV.NowProject.gameType + 1, language );
            }
            // A code of -1 skips parsing. The completion handler treats any code other than 1 as a
            // failure.
            if ( json.code != -1 )
            {
                //开始读取资料
                Newtonsoft.Json.Linq.JArray jarray = json.json.Value<Newtonsoft.Json.Linq.JArray>( "datas" );
                // When "datas" is missing, items stays empty.
                if ( jarray == null )
                {
                    e.Result = json;
                    return;
                }
                for ( int i = 0; i < jarray.Count; i++ )
                {
                    // LoadShopItem results that are null are skipped, so items can hold fewer
                    // entries than "datas".
                    SDItem item = Root.RF.LoadShopItem( jarray[i].Value<Newtonsoft.Json.Linq.JObject>() );
                    if ( item != null )
                    {
                        items.Add( item );
                    }
                }
            }
            e.Result = json;
        }

        private void Work_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            // Stops the cover thread of the previous load before the buttons get new items.
            if ( loadImage != null && loadImage.IsAlive )
            {
                loadImage.Abort();
                loadImage = null;
            }
            GarneLix.Data.DJo json = e.Result as GarneLix.Data.DJo;
            // On failure the pager is reset to one page, json.msg is shown as a tip and all twelve
            // buttons are hidden.
            if ( json.code != 1 )
            {
                page.init( 1 );
                Root.RF.ShowTips( json.msg );
                for ( int i = 0; i < 12; i++ )
                {
                    Contrl.iFImageButton button = (Contrl.iFImageButton) this.FindName( string.Format( "r{0}", (i + 1) ) );
                    button.Visibility = Visibility.Hidden;
                }
                this.IsEnabled = true;
            }else
            {
                int count = json.json.Value<int>( "count" );
                if ( initPage )
                {
                    initPage = false;
                    page.init( count );
                }
                for ( int i = 0; i < 12; i++ )
                {
                    Contrl.iFImageButton button = (Contrl.iFImageButton) this.FindName( string.Format( "r{0}", (i + 1) ) );
                    // Buttons beyond items.Count are hidden. Tag keeps the SDItem for r1_Click.
                    if ( button != null && items.Count > i )
                    {
                        button.Content = items[i].name;
                        button.Str1 = items[i].TypeName;
                        button.Str2 = items[i].getPrice;
                        button.Tag = items[i];
                        button.Visibility = Visibility.Visible;
                    }else
                    {
                        //按钮没找到到 隐藏
                        button.Visibility = Visibility.Hidden;
                    }
                }
                page.Visibility = Visibility.Visible;
                //清空加载线
                loadImage = new System.Threading.Thread( loadImageDo );
                loadImage.IsBackground = true;
                loadImage.Start();
                this.IsEnabled = true;
            }
        }

        System.Threading.Thread loadImage = null;
        delegate void update( string button, BitmapImage image );
        /// <summary>
        /// Loads the cover of each of the first twelve items and sets it on the UI thread through
        /// Dispatcher.Invoke, because controls may only be changed there. With fewer than twelve
        /// items, indexing past the end throws and the empty catch ends the loop.
        /// </summary>
        private void loadImageDo()
        {
            try
            {
                update up = new update( updateImage );
                for ( int i = 0; i < 12; i++ )
                {
                    BitmapImage bitmap = items[i].loadCover();
                    this.Dispatcher.Invoke( up, string.Format( "r{0}", (i + 1) ), bitmap );
                }
            }catch { }
        }

        private void updateImage( string button, BitmapImage image )
        {
            Contrl.iFImageButton but = (Contrl.iFImageButton) this.FindName( button );
            if ( but != null ) but.Image = image;
        }

        /// <summary>
        /// Clears the button images first and then disposes every SDItem and empties the list.
        /// </summary>
        private void disposeItems()
        {
            for ( int i = 0; i < 12; i++ )
            {
                Contrl.iFImageButton button = (Contrl.iFImageButton) this.FindName( string.Format( "r{0}", (i + 1) ) );
                if ( button != null )
                {
                    button.Image = null;
                }
            }
            for ( int i = 0; i < items.Count; i++ )
            {
                items[i].dispose();
                items[i] = null;
            }
            items.Clear();
        }

        private void updateThis()
        {

        }


        private void r1_Click( object sender, RoutedEventArgs e )
        {
            //查看项目
            Button button = sender as Button;
            // Buttons whose Tag is not an SDItem do nothing when clicked.
            SDItem item = button.Tag as SDItem;
            if ( item != null )
            {
                win.InDefPage( item );
            }
        }

        private void c1_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            // A new first-level choice refills c2 with "所有" plus the children of the chosen tree
            // node. It then restarts the query at page 0 with a rebuilt pager.
            if ( sort1 != (c1.SelectedIndex - 1) )
            {
                sort1 = c1.SelectedIndex - 1;
                c2.Items.Clear();
                c2.Items.Add( Root.RF.T( "所有" ) );
                if ( c1.SelectedIndex > 0 )
                {
                    //装填 2级菜单
                    Data.DTreeBase tree = c1.SelectedItem as Data.DTreeBase;
                    for ( int i = 0; i < tree.children.Count; i++ )
                    {
                        c2.Items.Add( tree.children[i] );
                    }
                }
                initPage = true;
                nowPage = 0;
                disposeItems();
                this.IsEnabled = false;
                work.RunWorkerAsync();
            }
        }

        private void c2_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            // Reloads from page 0 only when the sub-category really changes.
            if ( sort2 != (c2.SelectedIndex - 1) )
            {
                sort2 = c2.SelectedIndex - 1;
                initPage = true;
                nowPage = 0;
                disposeItems();
                this.IsEnabled = false;
                work.RunWorkerAsync();
            }
        }

        private void c0_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            // Skips the change made during Loaded. Otherwise every selection reloads, even if the
            // index is unchanged.
            if ( init ) return;
            language = c0.SelectedIndex;
            initPage = true;
            nowPage = 0;
            disposeItems();
            this.IsEnabled = false;
            work.RunWorkerAsync();
        }

        private void back_button_Click( object sender, RoutedEventArgs e )
        {
            // Leaves this list through win.reIndex.
            win.reIndex();
        }
    }
}
