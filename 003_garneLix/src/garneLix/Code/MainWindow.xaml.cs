using System.Collections.Generic;
using System.Drawing.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GarneLix.Contrl;
using GarneLix.ContrlAVG;
using GarneLix.Data;
using GarneLix.Game;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>ACT主面板</summary>
        public iFMainPlane mainPlane = null;
        /// <summary>ARPG主面板</summary>
        public iFMainPlaneARPG mainPlaneARPG = null;
        /// <summary>AVG主面板</summary>
        public MainPlane mainPlaneAVG = null;
        /// <summary>启动窗口</summary>
        public WLaunch wLaunch = null;

        public MainWindow()
        {
            InitializeComponent();
            RV.MainWindow = this;
            RV.TInfo = DTools.load();
            RV.TUser = new DUser();
            RV.MPlayer = new MediaPlayer();
            RV.CB = new Dictionary<string, RC>();
            RV.CBB = new Dictionary<string, RC>();
            RV.ShopItems = new Dictionary<int, shop.data.SDItem>();
            RV.MapCut = new List<byte[]>();
            RV.fonts = new PrivateFontCollection();
            RV.FontIndex = new Dictionary<string, string>();
            RP.infoLoad();
            RF.InitFonts();
            if (RV.TInfo.isMaxWin)
            {
                WindowState = WindowState.Maximized;
            }
            RW.RepairWpfWindowFullScreenBehavior(this);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RV.Tips = new WTips();
            RV.Tips.Owner = this;
            RV.Tips.Show();
            RV.Talks = new WTalk();
            RV.Talks.Owner = this;
            RV.Talks.Show();

            //载入立绘资源
            WLoadRes loadRes = new WLoadRes();
            loadRes.Owner = this;
            loadRes.ShowDialog();

            //登录（自动登录）
            updateUser();
            WLogo logo = new WLogo(true);
            logo.Owner = this;
            logo.ShowDialog();

            //启动路径直接打开项目，否则打开启动窗口
            if (RV.startPath != "" && RP.openProject(RV.startPath))
            {
                VisibleMainPlane(true);
            }
            else
            {
                openProject_Click(null, null);
            }
        }

        /// <summary>刷新用户信息</summary>
        public void updateUser()
        {
            user.updateMsg();
        }

        /// <summary>显示当前项目类型的主面板</summary>
        public void VisibleMainPlane(bool isShow)
        {
            if (mainPlane != null) mainPlane.close();
            if (mainPlaneARPG != null) mainPlaneARPG.close();
            if (mainPlaneAVG != null) mainPlaneAVG.close();
            planeGrid.Children.Clear();
            mainPlane = null;
            mainPlaneARPG = null;
            mainPlaneAVG = null;

            int type = isShow && RV.NowProject != null ? RV.NowProject.gameType : -1;
            if (type == 0)
            {
                mainPlane = new iFMainPlane();
                planeGrid.Children.Add(mainPlane);
                mainPlane.init();
            }
            else if (type == 1)
            {
                mainPlaneARPG = new iFMainPlaneARPG();
                planeGrid.Children.Add(mainPlaneARPG);
                mainPlaneARPG.init();
            }
            else if (type == 2)
            {
                mainPlaneAVG = new MainPlane();
                planeGrid.Children.Add(mainPlaneAVG);
                mainPlaneAVG.init();
            }

            projectMenu.IsEnabled = gameMenu.IsEnabled = mShop.IsEnabled = type >= 0;
            mapTools.Visibility = type == 0 || type == 1 ? Visibility.Visible : Visibility.Collapsed;
            penPass.Visibility = type == 1 ? Visibility.Visible : Visibility.Collapsed;
            mSetting.Visibility = mRes.Visibility = type == 0 || type == 1 ? Visibility.Visible : Visibility.Collapsed;
            mSettingAVG.Visibility = mReplace.Visibility = mFind.Visibility = mActorMaker.Visibility = type == 2 ? Visibility.Visible : Visibility.Collapsed;
            mOutRes.Visibility = type == 0 ? Visibility.Visible : Visibility.Collapsed;
            mOutResARPG.Visibility = type == 1 ? Visibility.Visible : Visibility.Collapsed;
            levelMode.SelectedIndex = 0;
            penMode.Content = RF.T("点");
        }

        //AVG文本事件：上一条
        public void CommandBinding_Executed_15(object sender, ExecutedRoutedEventArgs e)
        {
            if (mainPlaneAVG != null) mainPlaneAVG.eventList.SelectMoveUp();
        }

        //AVG文本事件：下一条
        public void CommandBinding_Executed_16(object sender, ExecutedRoutedEventArgs e)
        {
            if (mainPlaneAVG != null) mainPlaneAVG.eventList.SelectMoveDown();
        }

        //地图笔：0选择 1画笔 2橡皮 4事件 5通行(ARPG)，mode 切换点/矩形
        private void pen_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = mainPlaneARPG != null || (mainPlane != null && (string)e.Parameter != "5");
        }

        private void pen_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string p = (string)e.Parameter;
            if (p == "mode")
            {
                int mode = mainPlane != null ? mainPlane.mapPlane.PenMode : mainPlaneARPG.mapPlane.PenMode;
                mode = 1 - mode;
                if (mainPlane != null) mainPlane.mapPlane.PenMode = mode;
                else mainPlaneARPG.mapPlane.PenMode = mode;
                penMode.Content = RF.T(mode == 0 ? "点" : "矩形");
            }
            else if (mainPlane != null)
            {
                mainPlane.mapPlane.SetPen = int.Parse(p);
            }
            else
            {
                mainPlaneARPG.mapPlane.SetPen = int.Parse(p);
            }
        }

        private void levelMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (mainPlane != null) mainPlane.mapPlane.PenLevel = levelMode.SelectedIndex;
            else if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.PenLevel = levelMode.SelectedIndex;
        }

        private void project_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RV.NowProject != null;
        }

        private void save_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RP.saveProject();
        }

        //撤销：当前地图或故事
        private void undo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (mainPlane != null) mainPlane.mapPlane.RevokeMap();
            else if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.RevokeMap();
            else if (mainPlaneAVG != null) mainPlaneAVG.RevokeStory();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (RV.NowProject != null && !RV.isSave)
            {
                MessageBoxResult r = MessageBox.Show(this, RF.T("项目尚未保存，是否保存？"), RF.T("保存"), MessageBoxButton.YesNoCancel);
                if (r == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (r == MessageBoxResult.Yes)
                {
                    RP.saveProject(false);
                }
            }
            RV.TInfo.isMaxWin = WindowState == WindowState.Maximized;
            RV.TInfo.save();
        }

        private void top_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                max_Click(null, null);
            }
            else if (e.LeftButton == MouseButtonState.Pressed)
            {
                RW.MoveTheWinDown(this);
            }
        }

        private void close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void max_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        private void min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void showWin(Window win)
        {
            win.Owner = this;
            win.ShowDialog();
        }

        private void newProject_Click(object sender, RoutedEventArgs e)
        {
            showWin(new WNewProject(this, false));
        }

        private void openProject_Click(object sender, RoutedEventArgs e)
        {
            wLaunch = new WLaunch(this);
            showWin(wLaunch);
        }

        private void setting_Click(object sender, RoutedEventArgs e)
        {
            showWin(new WSetting());
        }

        private void settingAVG_Click(object sender, RoutedEventArgs e)
        {
            showWin(new WindowAVG.WSettingAVG());
        }

        private void replace_Click(object sender, RoutedEventArgs e)
        {
            showWin(new WindowAVG.WReplace());
        }

        private void res_Click(object sender, RoutedEventArgs e)
        {
            showWin(new WRes());
        }

        private void find_Click(object sender, RoutedEventArgs e)
        {
            showWin(new WindowAVG.WFind());
        }

        //立绘制作：选身体，再编辑部件
        private void actorMaker_Click(object sender, RoutedEventArgs e)
        {
            AVGMakerActor.data.DBody bd = new AVGMakerActor.data.DBody();
            bd.read(System.AppDomain.CurrentDomain.BaseDirectory + @"AVGMaker\save.vnbs");
            AVGMakerActor.WActorMakerAVGBody wb = new AVGMakerActor.WActorMakerAVGBody(bd);
            showWin(wb);
            if (wb.DialogResult == true) showWin(new AVGMakerActor.WActorMakerAVGEditor(wb.body, new AVGMakerActor.data.DShowProject { bodyKey = wb.body.key }));
        }

        private void script_Click(object sender, RoutedEventArgs e)
        {
            showWin(new WScript());
        }

        private void ui_Click(object sender, RoutedEventArgs e)
        {
            showWin(new SelfUI.WUIMain());
        }

        private void outRes_Click(object sender, RoutedEventArgs e)
        {
            showWin(new WOutRes());
        }

        private void outResARPG_Click(object sender, RoutedEventArgs e)
        {
            showWin(new WOutResARPG());
        }

        private void mods_Click(object sender, RoutedEventArgs e)
        {
            showWin(new mod.MMain());
        }

        private void makeMod_Click(object sender, RoutedEventArgs e)
        {
            showWin(new mod.MWMake(null));
        }

        private void test_Click(object sender, RoutedEventArgs e)
        {
            new GMain().Show();
        }

        private void phone_Click(object sender, RoutedEventArgs e)
        {
            showWin(new GPhone());
        }

        private void packPC_Click(object sender, RoutedEventArgs e)
        {
            showWin(new pack.PWindows(0));
        }

        private void packH5_Click(object sender, RoutedEventArgs e)
        {
            showWin(new pack.PWindows(1));
        }

        private void packAndroid_Click(object sender, RoutedEventArgs e)
        {
            showWin(new pack.PAndroid());
        }

        private void pack_Click(object sender, RoutedEventArgs e)
        {
            showWin(new WPack());
        }

        private void shop_Click(object sender, RoutedEventArgs e)
        {
            showWin(new shop.SWMain());
        }

        private void about_Click(object sender, RoutedEventArgs e)
        {
            showWin(new WAbout());
        }
    }
}
