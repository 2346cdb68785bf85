/*
 * Lists the current user's shop items. `RN.FindSelfShop` is called with the user token on a
 * `BackgroundWorker`, and each JSON entry in the result is mapped into an `SDItem` in a static
 * list. That list is then copied into an `ObservableCollection` bound to `mainData`. Because
 * `reLoad` and `list` are static, pages built later reuse the cached items until an item dialog
 * closes with true, which forces a new fetch. Clicking the text block opens a `WWeb` window whose
 * address ends with the URL-encoded token.
 */
using ICSharpCode.AvalonEdit;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.shop.data;
using GarneLix.window;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace GarneLix.shop.updateLoad
{
    /// <summary>
    /// SUPage0.xaml 的交互逻辑
    /// </summary>
    public partial class SUPage0 : UserControl
    {
        private SUMain main;
        private SWOutRes win;
        /// <summary>
        /// Static so it survives page rebuilds. `SUMain` creates a new `SUPage0` on each selection,
        /// so only the first visit, or a visit after a true dialog result, calls the network.
        /// </summary>
        public static bool reLoad = true;
        /// <summary>
        /// Cache shared by every instance: filled by `Work_RunWorkerCompleted` and read by
        /// `endLoad`.
        /// </summary>
        public static List<SDItem> list = new List<SDItem>();
        /// <summary>
        /// Per-instance copies that are bound to `mainData`.
        /// </summary>
        public ObservableCollection<SDItem> data;


        public SUPage0(SUMain main, SWOutRes win)
        {
            InitializeComponent();
            this.main = main;
            this.win = win;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //加载
            loadThis();
        }

        private void loadThis()
        {
            if (reLoad)
            {
                //获取
                System.ComponentModel.BackgroundWorker giveTask = new System.ComponentModel.BackgroundWorker();
                giveTask.DoWork += new System.ComponentModel.DoWorkEventHandler(Work_DoWork);
                giveTask.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(Work_RunWorkerCompleted);
                // `DoWork` runs on a pool thread. `RunWorkerCompleted` is raised back on the UI
                // thread when started from it, so that handler can touch controls.
                giveTask.RunWorkerAsync();
            }
            else
            {
                endLoad();
            }
        }

        private void Work_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Only the network call runs off the UI thread, and its `DJo` result travels through
            // `e.Result`.
            e.Result = RN.FindSelfShop(RV.TUser.token);
        }
        private void Work_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            DJo data = e.Result as DJo;
            // Only code 1 is treated as success. Any other code shows `LLoadFail` and leaves
            // `reLoad` unchanged, so a true value means the next visit fetches again.
            if (data.code == 1)
            {
                //加载数据
                list = new List<SDItem>();

                // Each array element is read as an object and its fields are taken by the key
                // names held in `RLang`.
                JArray JList = data.json.Value<JArray>(RLang.TItems);
                for (int a = 0; a < JList.Count; a++)
                {
                    JObject Jso = Newtonsoft.Json.Linq.Extensions.Value<JObject>(JList[a]);
                    SDItem now = new SDItem();
                    now.id = Jso.Value<int>(RLang.VId);
                    now.uid = Jso.Value<int>(RLang.PUId);
                    now.type = Jso.Value<int>(RLang.PType);
                    now.name = Jso.Value<string>(RLang.TName);
                    now.msg = Jso.Value<string>(RLang.PMsg);
                    now.price = Jso.Value<float>(RLang.PPrice);
                    now.sole = Jso.Value<int>(RLang.PSole);
                    now.sort1 = Jso.Value<int>(RLang.PSort1);
                    now.sort2 = Jso.Value<int>(RLang.PSort2);
                    now.keywrod = Jso.Value<string>(RLang.PKeywords);
                    now.copyright_ascription = Jso.Value<int>(RLang.PLicense);
                    now.copyright_file = Jso.Value<string>(RLang.PCertificate);
                    now.disclaimer = Jso.Value<string>(RLang.PDisclaimer);
                    now.icon = Jso.Value<string>(RLang.TIcon);
                    now.preview_file = Jso.Value<string>(RLang.PPreviewMedia);
                    now.preview_name = Jso.Value<string>(RLang.PPreviewName);
                    now.file = Jso.Value<string>(RLang.PUrl);
                    now.file_size = Jso.Value<int>(RLang.PSize);
                    now.suffix = Jso.Value<string>(RLang.PFormat);
                    now.status = Jso.Value<int>(RLang.VStatus);
                    now.error = Jso.Value<string>(RLang.PError);
                    list.Add(now);
                }

                // Cleared only after a successful parse, so later pages skip the fetch and go
                // straight to `endLoad`.
                reLoad = false;
                endLoad();
            }
            else
            {
                text.Text = RLang.LLoadFail;
            }
        }

        /// <summary>
        /// Raised by an item's `onButton` event, which `endLoad` subscribes.
        /// </summary>
        private void Item_onButton(SDItem data)
        {
            SWOut win = new SWOut(data);
            win.Owner = this.win;
            // `ShowDialog` returns a nullable bool, and null counts as false. Only true sets
            // `reLoad` and fetches the list again.
            if (win.ShowDialog().GetValueOrDefault() == true)
            {
                reLoad = true;
                loadThis();
            }
        }

        private void endLoad()
        {
            // An empty list shows `LShopNveSell` instead, and `mainG` is not made visible.
            if (list.Count > 0)
            {
                this.data = new ObservableCollection<SDItem>();
                for (int a = 0; a < list.Count; a++)
                {
                    // Each cached item is copied into a new `SDItem`, so the `onButton`
                    // subscription belongs to this page's objects. Subscribing on the shared
                    // static items would stack a handler from every page built.
                    SDItem item = new SDItem();
                    item.id = list[a].id;
                    item.uid = list[a].uid;
                    item.type = list[a].type;
                    item.name = list[a].name;
                    item.msg = list[a].msg;
                    item.price = list[a].price;
                    item.sole = list[a].sole;
                    item.sort1 = list[a].sort1;
                    item.sort2 = list[a].sort2;
                    item.keywrod = list[a].keywrod;
                    item.copyright_ascription = list[a].copyright_ascription;
                    item.copyright_file = list[a].copyright_file;
                    item.disclaimer = list[a].disclaimer;
                    item.icon = list[a].icon;
                    item.preview_file = list[a].preview_file;
                    item.preview_name = list[a].preview_name;
                    item.file = list[a].file;
                    item.file_size = list[a].file_size;
                    item.suffix = list[a].suffix;
                    item.status = list[a].status;
                    item.error = list[a].error;
                    item.onButton += Item_onButton;
                    this.data.Add(item);
                }
                mainData.DataContext = this.data;
                mainG.Visibility = Visibility.Visible;
            }
            else
            {
                text.Text = RLang.LShopNveSell;
            }
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The token is URL-encoded before being appended to the base address, so characters
            // such as `&` or `=` cannot break the query.
            WWeb web = new WWeb(RLang.LShopWModo, RLang.LShopWModoUrl + System.Web.HttpUtility.UrlEncode(RV.TUser.token));
            web.ShowDialog();
        }
    }
}
