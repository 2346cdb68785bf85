/*
 * Shows the detail page of one shop item and runs its buy, download and install flow. On load, a
 * BackgroundWorker either loads preview pictures for an item already marked complete or fetches
 * its details from the server. The completion handler then fills the labels, builds thumbnail
 * placeholders or a music panel, and starts a background thread that fetches each preview and
 * hands it to the UI thread. The flags isBuyOver and isDownOver are the state that ChangeButton
 * turns into the main button's look, and Button_Click_1 reads the same flags to choose between
 * installing or opening, downloading and buying. Purchase and download requests run on workers
 * whose handlers update the flags, and a 100 ms DispatcherTimer polls the download task list until
 * this item's task is gone.
 */
using Ionic.Zip;
using GarneLix;
using GarneLix.AVGMakerActor.data;
using GarneLix.Data;
using GarneLix.mod;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace GarneLix.shop
{
    /// <summary>
    /// SWDetails.xaml 的交互逻辑
    /// </summary>
    public partial class SWDetails : UserControl
    {
        /// <summary>
        /// Carries one fetched preview image and its position from the loader thread to the UI
        /// thread.
        /// </summary>
        delegate void update(int index,BitmapImage image);
        /// <summary>
        /// Carries one music preview's display name and url from the loader thread to the UI
        /// thread.
        /// </summary>
        delegate void update2(string name, string url);
        private SWMain main;
        private data.SDItem data;
        /// <summary>
        /// Becomes true once the user's buy list contains this item's id, either at load or after a
        /// successful purchase.
        /// </summary>
        private bool isBuyOver;
        /// <summary>
        /// True only when downPack holds a path for this id and that file exists on disk; selfFile
        /// then holds the same path.
        /// </summary>
        private bool isDownOver;
        private string selfFile;
        /// <summary>
        /// Thumbnails are kept in the order of the preview_file entries, so index i from the loader
        /// thread addresses images[i].
        /// </summary>
        private List<Image> images;
        private Thread loadImage = null;
        /// <summary>
        /// Created at load if a download is already running, or on the first download started here,
        /// and reused after that.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Both flags start false, so the page is treated as not bought until loading decides
        /// otherwise.
        /// </summary>
        public SWDetails(data.SDItem data,SWMain main)
        {
            InitializeComponent();
            this.data = data;
            this.main = main;
            isBuyOver = false;
            isDownOver = false;
            images = new List<Image>();
        }

        /// <summary>
        /// Releases the preview pictures before asking the shop window to go back.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.data.disposePrePic();
            main.reLast();
        }

        /// <summary>
        /// Loading runs on a worker so the network call in Woker_DoWork does not block the UI; its
        /// result code is read by Woker_RunWorkerCompleted.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            BackgroundWorker pro = new BackgroundWorker();
            pro.DoWork += Woker_DoWork;
            pro.RunWorkerCompleted += Woker_RunWorkerCompleted;
            pro.RunWorkerAsync();
        }

        private void Woker_DoWork(object sender, DoWorkEventArgs e)
        {            
            // An item already marked complete has its details, so only its preview pictures are
            // loaded and the result is set to 1.
            if (this.data.isComplete)
            {
                this.data.loadPreviewPics();
                e.Result = 1;
            }
            else
            {
                // Otherwise details are fetched by id, and only code 1 fills the item through
                // DefShopItem; any other code is passed on unchanged.
                GarneLix.Data.DJo dj = Root.RN.ShopDetails(this.data.id);
                if (dj.code == 1)
                {
                    Root.RF.DefShopItem(this.data, dj.json);
                    e.Result = dj.code;
                }
                else
                {
                    e.Result = dj.code;
                }
            }
        }

        private void Woker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only result 1 builds the page; every other code ends in the error text at the
            // bottom.
            if ((int)e.Result == 1)
            {
                // A loader thread left from an earlier run is aborted before a new one is started
                // at the end of this method.
                if (loadImage != null && loadImage.IsAlive)
                {
                    loadImage.Abort();
                    loadImage = null;
                }
                // Builds a category path: the tree picked by type, its child picked by sort1, that
                // child's child picked by sort2, then the item name, giving "A/B/name".
                name.Text = SWIndex.trees[this.data.type].children[this.data.sort1].path + "/" + SWIndex.trees[this.data.type].children[this.data.sort1].children[this.data.sort2].path + "/" + this.data.name;
                user.Text = Root.RF.T("由以下用户上传:") + this.data.username;
                // These labels append with += to text already set on them; the upload stamp is
                // converted and shown as a short date.
                time1.Text += Root.RF.StampToDateTime(this.data.time_upload.ToString()).ToShortDateString();
                // An update time of zero or less counts as none, so the label is collapsed and the
                // scroll viewer grows by 15 to use the space.
                if (this.data.time_update > 0)
                {
                    time2.Text += Root.RF.StampToDateTime(this.data.time_update.ToString()).ToShortDateString();
                }
                else
                {
                    time2.Visibility = Visibility.Collapsed;
                    sv.Height += 15;
                }
                times1.Text += this.data.times_browse.ToString();
                userType.Text += this.data.TypeName;
                // file_size is treated as bytes and shown in MB to three places, e.g. 1572864 /
                // 1024 / 1024 = 1.5, shown as "1.5MB".
                fileSize.Text += Math.Round(this.data.file_size * 1d / 1024 / 1024, 3).ToString() + "MB";
                suffix.Text += this.data.suffix;
                text.Text = this.data.msg;
                price.Text = Root.RF.T("售价:") + this.data.price.ToString() + "F币(" + Root.RF.T("注意:购买后可免费重新下载) ");
                // Types 0 and 2 show picture previews; any other type shows the music panel.
                if (this.data.type == 0 || this.data.type == 2)
                {
                    picG.Visibility = Visibility.Visible;
                    mimage.Source = Root.RF.CacheLoadApp("resources/images/nothing.png");
                    // One placeholder is made per '|'-separated preview entry, e.g. "a.png|b.jpeg"
                    // gives two; an empty string still splits into one entry.
                    for (int i = 0; i < this.data.preview_file.Split('|').Length; i++)
                    {
                        Image im = new Image();
                        im.Source = Root.RF.CacheLoadApp("resources/images/nothing.png");
                        im.Height = 108;
                        im.Width = 192;
                        im.VerticalAlignment = VerticalAlignment.Center;
                        im.Margin = new Thickness(5,0,0,5);
                        // Hovering over a thumbnail copies its picture into the large image.
                        im.MouseEnter += Image_MouseEnter;
                        images.Add(im);
                        pics.Children.Add(im);
                    }
                }
                else
                {
                    musicG.Visibility = Visibility.Visible;
                }
                // A running download for this id takes priority; otherwise a bought item is
                // checked on disk; failing both, the flags stay false.
                if (Root.RA.FindDownTask(this.data.id) != null)
                {
                    // The main button stays disabled while the timer tracks the download already
                    // in progress.
                    buy.IsEnabled = false;
                    timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromMilliseconds(100);
                    timer.Tick += Timer_Tick;
                    timer.Start();
                }
                else if (Root.RV.TUser.buyItems.IndexOf(this.data.id) >= 0)
                {
                    isBuyOver = true;
                    // A bought item counts as downloaded only if its stored path still exists, so
                    // a deleted file brings back the download button.
                    isDownOver = Root.RV.TInfo.downPack.ContainsKey(this.data.id) && File.Exists(Root.RV.TInfo.downPack[this.data.id]);
                    if (isDownOver)
                    {
                        selfFile = Root.RV.TInfo.downPack[this.data.id];
                    }
                }
                this.ChangeButton();
                // mainGrid takes the control's own visibility, so the content appears only after
                // every field above is filled.
                mainGrid.Visibility = this.Visibility;
                // Previews are fetched on a background thread, which does not keep the process
                // alive at exit.
                loadImage = new Thread(new ThreadStart(loadImageDo));
                loadImage.IsBackground = true;
                loadImage.Start();
            }
            else
            {
                // With any code other than 1 the page is never built, and this message is written
                // to the loading text.
                load.Text = Root.RF.T("无法加载该作品详细信息，请联系管理员。");
            }
        }

        /// <summary>
        /// Runs off the UI thread and passes each preview to the UI through Dispatcher.Invoke,
        /// which waits until the handler has run. Any exception ends the loop silently, and the
        /// remaining placeholders keep the nothing.png picture.
        /// </summary>
        private void loadImageDo()
        {
            try
            {
                if (this.data.type == 0 || this.data.type == 2)
                {
                    update up = new update(updateImage);
                    string[] prePics = this.data.preview_file.Split('|');
                    for (int i = 0; i < prePics.Length; i++)
                    {
                        // Only png and jpeg entries are loaded, but i still counts every entry, so
                        // a skipped entry's placeholder keeps the default picture and the later
                        // ones stay aligned.
                        if (Root.RP.FileExtensionName(prePics[i]) == "png" || Root.RP.FileExtensionName(prePics[i]) == "jpeg")
                        {
                            BitmapImage bi = Root.RF.LoadWebImage(prePics[i]);
                            this.Dispatcher.Invoke(up, new object[] { i, bi });
                        }
                    }
                }
                else
                {
                    update2 up = new update2(updateMusic);
                    string[] prePics = this.data.preview_file.Split('|');
                    string[] prePicNames = this.data.preview_name.Split('|');
                    for (int i = 0; i < prePics.Length; i++)
                    {
                        // Only mp3 and wav entries become music bars; other entries are skipped.
                        if(Root.RP.FileExtensionName(prePics[i]) == "mp3" || Root.RP.FileExtensionName(prePics[i]) == "wav")
                        {
                            string name = "";
                            // The display name comes from preview_name at the same position; if
                            // that list is shorter, the part of previewMusic[i] after its last
                            // backslash is used.
                            if(prePicNames.Length > i)
                            {
                                name = prePicNames[i];
                            }
                            else
                            {
                                name = this.data.previewMusic[i].Substring(this.data.previewMusic[i].LastIndexOf(@"\") + 1);
                            }
                            // The string returned by LoadWebMusic is handed to SCMusicBar as its
                            // url.
                            string url = Root.RF.LoadWebMusic(prePics[i]);
                            this.Dispatcher.Invoke(up, new object[] { name, url });
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The first preview also fills the large image, so something shows before any hover; the
        /// bounds check ignores indexes without a placeholder.
        /// </summary>
        private void updateImage(int index, BitmapImage image)
        {
            if (index == 0)
            {
                mimage.Source = image;
            }
            if(index < images.Count) images[index].Source = image;
        }

        /// <summary>
        /// Music bars are appended in the order the loader delivers them.
        /// </summary>
        private void updateMusic(string name,string url)
        {
            ctrl.SCMusicBar sc = new ctrl.SCMusicBar(name,url);
            musicP.Children.Add(sc);
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            mimage.Source = (sender as Image).Source;
        }

        /// <summary>
        /// Turns the vertical wheel into horizontal scrolling of the thumbnail strip: a positive
        /// Delta scrolls left, and marking the event handled keeps outer scrolling from reacting.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer sv = sender as ScrollViewer;
            if (e.Delta > 0)
                sv.LineLeft();
            else sv.LineRight();
            e.Handled = true;
        }

        /// <summary>
        /// The main button acts on the flags in a fixed order: downloaded, then bought, then
        /// purchase, matching the labels ChangeButton sets.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            //根据类别不同进行不同处理
            if (isDownOver)
            {
                // A withdrawn item can still be viewed, but it is not installed or opened even
                // when it is on disk.
                if (!this.data.isCanUse)
                {
                    MessageBox.Show(main, Root.RF.T("作者已经撤下该作品，您现在只能查看而不能使用。"), Root.RF.T("提示"));
                }
                else if (this.data.suffix == ".if")
                {
                    //如果是安装包
                    string path = this.selfFile;
                    // DShowPack reads the downloaded package, and a copy is written under the AVG
                    // folder of the program's base directory, named by the package key plus ".iF".
                    DShowPack show = new DShowPack(path);
                    string localPath = System.AppDomain.CurrentDomain.BaseDirectory;
                    Directory.CreateDirectory(localPath + "AVG\\");
                    show.write(localPath + "AVG\\" + show.key + ".iF");
                    MessageBox.Show(main, Root.RF.T("已安装为AVG脚本。如果你想在游戏中体验该游戏，可以打开AVGMaker Actor，读取对应的AVG文件，点击游戏开始按钮就可以使用。"), Root.RF.T("提示"));
                    buy.IsEnabled = false;
                    buy.Content = Root.RF.T("已安裝");
                }
                else if (this.data.suffix == ".ifres")
                {
                    //如果是人物包
                    string path = this.selfFile;
                    DOutRes outs = new DOutRes(path);
                    // A resource pack goes on only if it holds entries; the import window is
                    // chosen by the project's gameType 0, 1 or 2, and any other value does
                    // nothing.
                    if (outs.pack.Length > 0)
                    {
                        if (Root.RV.NowProject.gameType == 0)
                        {
                            GarneLix.window.WInRes win = new GarneLix.window.WInRes(outs, Root.RV.NowRes);
                            win.Owner = main;
                            // The button becomes "installed" only when the import dialog reports
                            // true.
                            if ((bool)win.ShowDialog())
                            {
                                MessageBox.Show(main, Root.RF.T("请关闭该窗口并查看是否添加成功。"), Root.RF.T("提示"));
                                buy.IsEnabled = false;
                                buy.Content = Root.RF.T("已安裝");
                            }
                        }
                        else if (Root.RV.NowProject.gameType == 1)
                        {
                            GarneLix.window.WInResARPG win = new GarneLix.window.WInResARPG(outs, Root.RV.NowRes);
                            win.Owner = main;
                            if ((bool)win.ShowDialog())
                            {
                                MessageBox.Show(main, Root.RF.T("请关闭该窗口并查看是否添加成功。"), Root.RF.T("提示"));
                                buy.IsEnabled = false;
                                buy.Content = Root.RF.T("已安裝");
                            }
                        }
                        else if (Root.RV.NowProject.gameType == 2)
                        {
                            GarneLix.window.WInResAVG win = new GarneLix.window.WInResAVG(outs, Root.RV.NowSettingAVG);
                            win.Owner = main;
                            if ((bool)win.ShowDialog())
                            {
                                MessageBox.Show(main, Root.RF.T("请关闭该窗口并查看是否添加成功。"), Root.RF.T("提示"));
                                buy.IsEnabled = false;
                                buy.Content = Root.RF.T("已安裝");
                            }
                        }
                    }
                }
                else if (this.data.suffix == ".mod")
                {
                    //如果是mod
                    string path = this.selfFile;
                    // The mod list is created on first use, and the mod is looked up by its
                    // project key to detect one already installed.
                    DModOut outs = new DModOut(path);
                    if (Root.RV.Mods == null)
                    {
                        Root.RV.Mods = new Data.DMods();
                    }
                    Data.DMods.Mod mod = Root.RV.Mods.findMod(outs.project.key);
                    if (mod == null)
                    {
                        // A mod that carries resource output files needs confirmation first; a mod
                        // without them installs at once. Every install saves the list to mod.mods
                        // in WorkPath.
                        if (outs.project.res.outFile.Count > 0)
                        {
                            if (MessageBox.Show(Window.GetWindow(this), Root.RF.T("该MOD中包含素材包，在安装该MOD后将无法使用该素材包。是否继续安装该MOD。安装后，需重启该软件。"), Root.RF.T("提示"), MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                            {
                                Root.RV.Mods.addMod(outs, path);
                                Root.RV.Mods.save(Root.RV.WorkPath + "mod.mods");
                                MessageBox.Show(main, Root.RF.T("已成功安装该MOD。现在需要重启该程序才能生效。"), Root.RF.T("提示"));
                                buy.IsEnabled = false;
                                buy.Content = Root.RF.T("已添加");
                            }
                        }
                        else
                        {
                            Root.RV.Mods.addMod(outs, path);
                            Root.RV.Mods.save(Root.RV.WorkPath + "mod.mods");
                            MessageBox.Show(main, Root.RF.T("已成功安装该MOD。现在需要重启该程序才能生效。"), Root.RF.T("提示"));
                            buy.IsEnabled = false;
                            buy.Content = Root.RF.T("已添加");
                        }
                    }
                    else
                    {
                        // A mod with the same key is replaced only after confirmation: the old
                        // entry is removed, the new one added, and the list saved.
                        if(MessageBox.Show(Window.GetWindow(this), Root.RF.T("该MOD已存在，是否配置为最新MOD。如果想双MOD共存，需要将其中一个MOD改名并重新上传。"), Root.RF.T("提示"), MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                        {
                            Root.RV.Mods.mods.Remove(mod);
                            Root.RV.Mods.addMod(outs, path);
                            Root.RV.Mods.save(Root.RV.WorkPath + "mod.mods");
                            MessageBox.Show(main, Root.RF.T("已成功安装该MOD。现在需要重启该程序才能生效。"), Root.RF.T("提示"));
                            buy.IsEnabled = false;
                            buy.Content = Root.RF.T("已添加");
                        }
                    }
                }
                else
                {
                    //普通素材
                    selfFile = selfFile.Replace("/", @"\");
                    // Any other file type opens its folder: slashes become backslashes and the
                    // path is cut after the last one, e.g. "C:/d/x.png" gives "C:\d\" for
                    // Process.Start.
                    string url = selfFile.Substring(0, selfFile.LastIndexOf(@"\") + 1);
                    Process.Start(url);
                }
            }
            else if (isBuyOver)
            {
                //下载文件
                BackgroundWorker pro = new BackgroundWorker();
                pro.RunWorkerCompleted += DownWork_RunWorkerCompleted;
                pro.DoWork += DownWork_DoWork;
                pro.RunWorkerAsync();
            }
            else
            {
                //提示价格,然后购买文件
                if (!this.data.isCanUse)
                {
                    // A withdrawn item needs an extra yes before the price prompt.
                    if (MessageBox.Show(main, Root.RF.T("作者已经撤下该作品，是否确定购买？"), Root.RF.T("提示"), MessageBoxButton.YesNo, MessageBoxImage.Asterisk) != MessageBoxResult.Yes)
                        return;
                }
                if (MessageBox.Show(main, Root.RF.T("该作品价格为:") + this.data.price.ToString() + "F币 \n" + Root.RF.T("F币一经购买无法退回。是否购买:") + this.data.name + "?", Root.RF.T("提示"), MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                {
                    //buy 获取文件id 扣钱 都在线程内 完成后进行更新
                    buy.IsEnabled = false;
                    // The button stays disabled with a progress label while the worker contacts
                    // the server; BuyWork_RunWorkerCompleted enables it again.
                    buy.Content = Root.RF.T("购买中..");
                    BackgroundWorker pro = new BackgroundWorker();
                    pro.RunWorkerCompleted += BuyWork_RunWorkerCompleted;
                    pro.DoWork += BuyWork_DoWork;
                    pro.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Runs off the UI thread and passes the whole response on, so the completion handler can
        /// read both the code and the url.
        /// </summary>
        private void DownWork_DoWork(object sender, DoWorkEventArgs e)
        {
            GarneLix.Data.DJo dj = Root.RN.DownItem(Root.RV.TUser.token, this.data.id);
            e.Result = dj;
        }

        private void DownWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            GarneLix.Data.DJo dj = (GarneLix.Data.DJo)e.Result;
            // Codes -1 to -4 only show a message; any other code besides 1 does nothing.
            switch (dj.code)
            {
                case -1:
                    MessageBox.Show(main, Root.RF.T("该号码从未在我国登录过，不存在的用户。"), Root.RF.T("提示"));
                    break;
                case -2:
                    MessageBox.Show(main, Root.RF.T("该号码处于冻结状态，请联系管理员。"), Root.RF.T("提示"), MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case -3:
                    MessageBox.Show(main, Root.RF.T("今日可用F币不足。请明天再来。"), Root.RF.T("提示"));
                    break;
                case -4:
                    MessageBox.Show(main, Root.RF.T("文件已被管理员删除，无法获知其下载地址。"), Root.RF.T("提示"));
                    break;
                case 1:
                    //获取下载地址
                    string downUrl = dj.json.Value<string>("url");
                    // The target is downPath plus the part of the name after its last slash or
                    // backslash, then "." and the suffix, e.g. name "x/y" gives downPath + "y." +
                    // suffix.
                    string file = Root.RV.TInfo.downPath + this.data.name.Substring(this.data.name.LastIndexOfAny(new[] { '\\', '/' }) + 1) + "." + this.data.suffix;
                    Root.RP.DirCreat(Root.RV.TInfo.downPath);
                    //调用 下载器 下载
                    Root.RA.DoDownTask(this.data.id, file, downUrl);
                    buy.IsEnabled = false;
                    reDown.IsEnabled = false;
                    // The timer is built once and reused, so repeated downloads do not attach
                    // extra Tick handlers.
                    if (timer == null)
                    {
                        timer = new DispatcherTimer();
                        timer.Interval = TimeSpan.FromMilliseconds(100);
                        timer.Tick += Timer_Tick;
                    }
                    timer.Start();
                    break;
                
            }
        }

        /// <summary>
        /// Polls every 100 ms. While the task exists, progress is bytes received over file_size,
        /// e.g. 512000 of 1024000 gives 50 and the button shows "50%". Once the task is gone, the
        /// file is checked on disk again, the buttons are enabled and refreshed, and the timer
        /// stops.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            Root.RA.downTask down = Root.RA.FindDownTask(this.data.id);
            if (down == null)
            {
                bar.Visibility = Visibility.Hidden;
                isDownOver = Root.RV.TInfo.downPack.ContainsKey(this.data.id) && File.Exists(Root.RV.TInfo.downPack[this.data.id]);
                if (isDownOver)
                {
                    selfFile = Root.RV.TInfo.downPack[this.data.id];
                }
                buy.IsEnabled = true;
                reDown.IsEnabled = true;
                ChangeButton();
                timer.Stop();
            }
            else
            {
                bar.Visibility = Visibility.Visible;
                bar.Value = (double)(down.now * 100 / this.data.file_size);
                buy.Content = bar.Value.ToString() + "%";
            }
        }

        /// <summary>
        /// Runs on a worker. On code 1 it stores the new balance and, if buyList is present,
        /// rebuilds the bought ids from its comma-separated string; an empty string leaves the list
        /// empty. isBuyOver is set only if this id is then in the list.
        /// </summary>
        private void BuyWork_DoWork(object sender, DoWorkEventArgs e)
        {
            GarneLix.Data.DJo dj = Root.RN.BuyItem(Root.RV.TUser.token,data.id);
            if(dj.code == 1)
            {
                Root.RV.TUser.fb = dj.json.Value<int>("total");
                Newtonsoft.Json.Linq.JToken jt = dj.json.GetValue("buyList");
                if (jt != null)
                {
                    Root.RV.TUser.buyItems.Clear();
                    string[] sa = dj.json.Value<string>("buyList").Split(',');
                    if (sa[0].Length > 0)
                    {
                        for (int i = 0; i < sa.Length; i++)
                        {
                            Root.RV.TUser.buyItems.Add(int.Parse(sa[i]));
                        }
                    }
                }
                if (Root.RV.TUser.buyItems.IndexOf(data.id) >= 0)
                {
                    isBuyOver = true;
                }
            }
            e.Result = dj.code;
        }

        /// <summary>
        /// The button is enabled again for every code, but only code 1 refreshes the balance in the
        /// shop window and main window; ChangeButton then shows download if the purchase was
        /// recorded.
        /// </summary>
        private void BuyWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {            
            int code = (int)e.Result;
            buy.IsEnabled = true;
            switch (code)
            {
                case 1:
                    MessageBox.Show(main, Root.RF.T("成功购买该资源。你可以点击下载获取该文件。"), Root.RF.T("提示"));
                    main.updateFB();
                    Root.RV.MainWindow.updateUser();
                    break;
                case -1:
                    //该用户不存在
                    MessageBox.Show(main,Root.RF.T("您尚未登录，请登录后再操作。"),Root.RF.T("提示"),MessageBoxButton.OK,MessageBoxImage.Error);
                    break;
                case -2:
                    //该用户被冻结
                    MessageBox.Show(main, Root.RF.T("您的账号被冻结，该操作无法完成。请联系管理员。"), Root.RF.T("提示"), MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case -3:
                    //该用户已经被购买
                    MessageBox.Show(main, Root.RF.T("您已经购买该资源，如果无法下载，请联系管理员。"), Root.RF.T("提示"));
                    break;
                case -4:
                    //该用户F币不足
                    MessageBox.Show(main, Root.RF.T("您的F币数量不足，请通过其他方式获取F币。"), Root.RF.T("提示"));
                    break;
            }
            ChangeButton();
        }

        /// <summary>
        /// Asks for the download address again even when the file is on disk, ending in the same
        /// completion handler as a first download.
        /// </summary>
        private void reDown_Click(object sender, RoutedEventArgs e)
        {
            BackgroundWorker pro = new BackgroundWorker();
            pro.RunWorkerCompleted += DownWork_RunWorkerCompleted;
            pro.DoWork += DownWork_DoWork;
            pro.RunWorkerAsync();
        }

        /// <summary>
        /// Maps the flags to the main button's style and label, and shows the re-download button
        /// only for downloaded items; it leaves IsEnabled unchanged.
        /// </summary>
        private void ChangeButton()
        {
            if (isDownOver)
            {
                buy.Style = FindResource("Button_选中") as Style;
                if (this.data.suffix == ".ifres" || this.data.suffix == ".if")
                {
                    buy.Content = Root.RF.T("安装");
                }
                else if (this.data.suffix == ".mod")
                {
                    buy.Content = Root.RF.T("安装");
                }
                else
                {
                    buy.Content = Root.RF.T("打开所在目录");
                }
                reDown.Visibility = Visibility.Visible;
            }
            else if (isBuyOver)
            {
                buy.Style = FindResource("Button_选中") as Style;
                buy.Content = Root.RF.T("下载");
                reDown.Visibility = Visibility.Hidden;
            }
            else
            {
                buy.Style = FindResource("Button_A") as Style;
                buy.Content = Root.RF.T("购买");
                reDown.Visibility = Visibility.Hidden;
            }
        }
    }
}
