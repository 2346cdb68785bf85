/*
 * Fetches the shop front page once, keeps the parsed data in static lists and trees, and then
 * fills named buttons and their images. When the control loads, loadThis either starts a
 * BackgroundWorker that calls RN.ShopIndex and parses the response (Worker_DoWork), or reuses the
 * cached data if an earlier fetch succeeded. updateThis binds text and Tag values to buttons
 * looked up by name. It then starts a background thread that downloads the images and hands each
 * one back to the UI thread through Dispatcher.Invoke. Click handlers read the bound Tag and
 * forward it to the owning SWMain.
 */
using GarneLix;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.shop.ctrl;
using GarneLix.shop.data;
using GarneLix.Data;
using GarneLix.Root;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace GarneLix.shop
{
    /// <summary>
    /// SWIndex.xaml 的交互逻辑
    /// </summary>
    public partial class SWIndex : UserControl
    {
        /// <summary>
        /// Shared by all instances; Worker_DoWork clears it only after a successful fetch, so later
        /// loads skip the network call and reuse the static caches.
        /// </summary>
        public static bool reLoad = true;

        /// <summary>
        /// Raised once the data is ready. On a fresh fetch it fires after the buttons are bound; on
        /// the cached path it fires before updateThis runs.
        /// </summary>
        public delegate void iFDelegate();
        public event iFDelegate onLoadOver;
        private void OnLoadOver()
        {
            if (onLoadOver != null)
            {
                onLoadOver();
            }
        }

        /// <summary>
        /// Static caches shared across instances. The constructor creates them only when null, so a
        /// new SWIndex sees the items an earlier instance fetched.
        /// </summary>
        private static List<SDItem> pisItems;
        private static List<SDItem> iconItems;
        private static List<SDItem> recommendItems;
        private static List<ztClass> zts_act;
        private static List<ztClass> zts_arpg;
        private static List<ztClass> zts_avg;

        /// <summary>
        /// Built from the "functions", "actors" and "scenes" arrays; trees holds them in that
        /// order.
        /// </summary>
        public static DTreeBase tree1;
        public static DTreeBase tree2;
        public static DTreeBase tree3;
        public static DTreeBase[] trees;


        SWMain win;
        /// <summary>
        /// main is kept so the click handlers can navigate through it.
        /// </summary>
        public SWIndex(SWMain main)
        {
            loadImage = null;
            InitializeComponent();
            if (pisItems == null)
            {
                pisItems = new List<SDItem>();
            }
            if (iconItems == null)
            {
                iconItems = new List<SDItem>();
            }
            if (recommendItems == null)
            {
                recommendItems = new List<SDItem>();
            }
            if (zts_act == null)
            {
                zts_act = new List<ztClass>();
            }
            if (zts_arpg == null)
            {
                zts_arpg = new List<ztClass>();
            }
            if (zts_avg == null)
            {
                zts_avg = new List<ztClass>();
            }
            win = main;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            loadThis();
        }

        /// <summary>
        /// Must run on the UI thread, because RunWorkerCompleted and updateThis touch named
        /// controls.
        /// </summary>
        public void loadThis()
        {
            if (reLoad)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += Worker_DoWork;
                worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
                worker.RunWorkerAsync();
            }
            else
            {
                OnLoadOver();
                updateThis();
            }
        }

        /// <summary>
        /// Expects key to hold an array of objects, each with a "name" and an "items" string array.
        /// This yields a two-level tree under tb: one child per object and one grandchild per
        /// string.
        /// </summary>
        private void addTree(DJo json, string key, DTreeBase tb)
        {
            JArray j = json.json.Value<JArray>(key);

            for (int i = 0; i < j.Count; i++)
            {
                DTreeBase d = new DTreeBase(j[i].Value<string>("name"));
                tb.children.Add(d);
                JArray j1 = j[i].Value<JArray>("items");
                for (int a = 0; a < j1.Count; a++)
                {
                    DTreeBase d1 = new DTreeBase(j1[a].ToObject<string>());
                    d.children.Add(d1);
                }
            }
        }

        private void updateThis()
        {
            // Stops an image thread left running by an earlier updateThis, so two threads do not
            // write images to the same buttons.
            if (loadImage != null)
            {
                if (loadImage.IsAlive)
                {
                    loadImage.Abort();
                    loadImage = null;
                }
            }

            picCtrl.init(pisItems, win);

            // Buttons are found by 1-based name, so item 0 goes to "icon1". If there are more
            // items than buttons, FindName returns null and the extra items are skipped.
            for (int i = 0; i < iconItems.Count; i++)
            {
                iFImageButton b = (iFImageButton)FindName("icon" + (i + 1));
                if (b != null)
                {
                    b.Content = iconItems[i].name;
                    b.Tag = iconItems[i];
                }
            }

            for (int i = 0; i < recommendItems.Count; i++)
            {
                iFImageButton b = (iFImageButton)FindName("recommend" + (i + 1));
                if (b != null)
                {
                    b.Content = recommendItems[i].name;
                    b.Str1 = recommendItems[i].TypeName;
                    b.Str2 = recommendItems[i].getPrice;
                    b.Tag = recommendItems[i];
                }
            }

            // gameType 1 uses the "arpg" list and 2 the "avg" list; any other value, such as 0 or
            // 3, falls back to the list read from the "特效" key.
            List<ztClass> zts = null;
            if (RV.NowProject.gameType == 1)
            {
                zts = zts_arpg;
            }
            else if (RV.NowProject.gameType == 2)
            {
                zts = zts_avg;
            }
            else
            {
                zts = zts_act;
            }

            for (int i = 0; i < zts.Count; i++)
            {
                iFImageButton b = (iFImageButton)FindName("zt" + (i + 1));
                if (b != null)
                {
                    b.Content = zts[i].name;
                    b.Tag = zts[i];
                }
            }
            // IsBackground keeps this thread from holding the process open at exit.
            loadImage = new Thread(loadImageDo);
            loadImage.IsBackground = true;
            loadImage.Start();
        }
        Thread loadImage;
        /// <summary>
        /// Runs off the UI thread. Image loading can block here, while each finished image is
        /// passed to updateImage through Dispatcher.Invoke, which waits until the UI thread has
        /// applied it.
        /// </summary>
        private void loadImageDo()
        {
            try
            {
                update up = new update(updateImage);
                for (int i = 0; i < iconItems.Count; i++)
                {
                    BitmapImage im = iconItems[i].Icon;
                    Dispatcher.Invoke(up, "icon" + (i + 1), im);
                }
                List<ztClass> zts = null;
                if (RV.NowProject.gameType == 1)
                {
                    zts = zts_arpg;
                }
                else if (RV.NowProject.gameType == 2)
                {
                    zts = zts_avg;
                }
                else
                {
                    zts = zts_act;
                }
                // When the first entry's name equals this literal, the whole themed section is
                // hidden instead of loading its pictures.
                if (zts[0].name == "基础示例")
                {
                    updateBase up1 = new updateBase(updateBaseDo);
                    Dispatcher.Invoke(up1);
                }
                else
                {
                    for (int i = 0; i < zts.Count; i++)
                    {
                        zts[i].loadPic();
                        BitmapImage im = zts[i].image;
                        Dispatcher.Invoke(up, "zt" + (i + 1), im);
                    }
                }
                
                for (int i = 0; i < recommendItems.Count; i++)
                {
                    BitmapImage im = recommendItems[i].loadCover();
                    Dispatcher.Invoke(up, "recommend" + (i + 1), im);
                }
            }
            catch (Exception ex)
            {
                RF.Log(ex.Message);
            }
        }
        private delegate void update(string button, BitmapImage image);
        private void updateImage(string button,BitmapImage image)
        {
            iFImageButton b = (iFImageButton)FindName(button);
            if (b != null)
                b.Image = image;
        }

        private delegate void updateBase();
        /// <summary>
        /// Hides both the heading and the grid of the themed section.
        /// </summary>
        private void updateBaseDo()
        {
            zt_Title.Visibility = Visibility.Collapsed;
            zt_Grid.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// One themed entry parsed from a JSON object. items is handed unchanged to
        /// SWMain.SpecialShow when the entry is clicked.
        /// </summary>
        public class ztClass
        {
            public string name;
            public string pic;
            public string items;
            public BitmapImage image;
            public ztClass(JObject jo)
            {
                name = jo.Value<string>("name");
                pic = jo.Value<string>("pic");
                items = jo.Value<string>("items");
            }
            /// <summary>
            /// Called from the image thread, so image is set off the UI thread.
            /// </summary>
            public void loadPic()
            {
                image = RF.LoadWebImage(pic);
            }
        }
        /// <summary>
        /// Runs on a worker thread and only fills the static caches; no controls are touched here.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            DJo dj = RN.ShopIndex();
            // On code -1 nothing is stored and reLoad stays true, so the next load tries the fetch
            // again.
            if (dj.code != -1)
            {
                JArray items = dj.json.Value<JArray>("pis");
                for (int i = 0; i < items.Count; i++)
                {
                    // Entries that RF.LoadShopItem returns as null are dropped, so list indexes
                    // and button numbers follow only the surviving items.
                    SDItem tempi = RF.LoadShopItem(items[i].Value<JObject>());
                    if (tempi != null)
                        pisItems.Add(tempi);
                }
                items = dj.json.Value<JArray>("icons");
                for (int i = 0; i < items.Count; i++)
                {
                    SDItem tempi = RF.LoadShopItem(items[i].Value<JObject>());
                    if (tempi != null)
                    {
                        iconItems.Add(tempi);
                    }
                }
                items = dj.json.Value<JArray>("recommend");
                for (int i = 0; i < items.Count; i++)
                {
                    SDItem tempi = RF.LoadShopItem(items[i].Value<JObject>());
                    if (tempi != null)
                    {
                        recommendItems.Add(tempi);
                    }
                }
               

                tree1 = new DTreeBase(RF.T("功能"));
                tree2 = new DTreeBase(RF.T("角色"));
                tree3 = new DTreeBase(RF.T("场景"));

                addTree(dj, "functions", tree1);
                addTree(dj, "actors", tree2);
                addTree(dj, "scenes", tree3);

                trees = new DTreeBase[] { tree1, tree2, tree3 };

                // Cleared before the themed lists below are filled. All of this happens inside the
                // same DoWork, and updateThis runs only after completion.
                reLoad = false;

                items = dj.json.Value<JArray>("特效");
                for (int i = 0; i < items.Count; i++)
                {
                    zts_act.Add(new ztClass(items[i].Value<JObject>()));
                }
                items = dj.json.Value<JArray>("arpg");
                for (int i = 0; i < items.Count; i++)
                {
                    zts_arpg.Add(new ztClass(items[i].Value<JObject>()));
                }
                items = dj.json.Value<JArray>("avg");
                for (int i = 0; i < items.Count; i++)
                {
                    zts_avg.Add(new ztClass(items[i].Value<JObject>()));
                }
            }
        }

        /// <summary>
        /// Binding comes first, then listeners are told loading is over.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            updateThis();
            OnLoadOver();
        }

        /// <summary>
        /// Works for any button whose Tag holds an SDItem; a button updateThis never bound has no
        /// such Tag and does nothing.
        /// </summary>
        private void icon1_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            SDItem d = b.Tag as SDItem;
            if (d != null)
            {
                win.InDefPage(d);
            }
        }

        /// <summary>
        /// Buttons without a ztClass in Tag are ignored.
        /// </summary>
        private void zt1_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            ztClass d = b.Tag as ztClass;
            if (d != null)
            {
                win.SpecialShow(d.items);
            }
        }

    }
}
