/*
 * Runs the UI editor window, which works on EUI, a deep copy of either the global RV.UIs or a DUI
 * passed in by the caller, so nothing outside changes until application() copies EUI back. For the
 * global set it also loads OLDUI from a bundled UI.ifu file chosen by game type and language. The
 * tab choice, zoom level and canvas background are static, so they carry over to the next editor
 * window in the same process and are restored when that window loads.
 */
using GarneLix.Root;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarneLix.SelfUI.Data;
using GarneLix.Contrl;

namespace GarneLix.SelfUI
{
    /// <summary>
    /// UIMain.xaml 的交互逻辑
    /// </summary>
    public partial class WUIMain : GarneLix.window.WToolsBase
    {
        public DUI EUI;
        static int oldIndex = 0;
        static int zoomIndex = 0;
        static Brush pColor = null;
        private bool isInit;
        private bool otherUI;
        public DUI OUI = null;
        public DUI OLDUI = null;

        public WUIMain()
        {
            InitializeComponent();
            this.Style = (Style)Application.Current.Resources["WindowStyle"];
            if (GarneLix.Root.RV.UIs==null)
            {
                GarneLix.Root.RV.UIs = new DUI(GarneLix.Root.RV.NowProject.key);
            }
            // Editing a copy leaves RV.UIs untouched if the window is cancelled.
            EUI = RP.Copy(RV.UIs);
            if (pColor == null)
            {
                pColor = new SolidColorBrush(Color.FromArgb(50, 0, 0,0));
            }
            isInit = false;
            otherUI = false;

            // Builds the bundled file path; for example, game type 2 with language 1 gives the
            // base directory + "/assets/EN/UI.ifu". A game type other than 0, 1 or 2 adds no
            // folder.
            string s = AppDomain.CurrentDomain.BaseDirectory;
            if (RV.NowProject.gameType == 0)
            {
                s += "/resource/";
            }
            else if (RV.NowProject.gameType == 1)
            {
                s += "/data/mobile/";
            }
            else if (RV.NowProject.gameType == 2)
            {
                s += "/assets/";
            }
            if(RV.TInfo.language == 1)
            {
                s += "EN";
            }
            s += "/UI.ifu";
            OLDUI = new DUI(new GarneLix.Root.ReadData(s));
        }

        public WUIMain(DUI ui)
        {
            InitializeComponent();
            this.Style = (Style)Application.Current.Resources["WindowStyle"];
            OUI = ui;
            EUI = RP.Copy(OUI);
            if (pColor == null)
            {
                pColor = new SolidColorBrush(Color.FromArgb(50, 0, 0, 0));
            }
            isInit = false;
            // With otherUI set, applying updates OUI instead of saving the global UI set, and
            // OLDUI stays null.
            otherUI = true;
        }
        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            zoom.SelectedIndex = zoomIndex;
            tabControl.SelectedIndex = oldIndex;
            t1.zoomIndex = zoomIndex;
            t1.canvas.Background = color.Background = pColor;
            // Set only after the zoom index has been restored, so ComboBox_SelectionChanged
            // ignores the selection change that this assignment raises.
            isInit = true;
        }
        /// <summary>
        /// Stores a fresh copy each time, so later edits to EUI do not leak into the applied
        /// result. For the global set, the copy is also saved to disk and RV.isSave is cleared. The
        /// apply button stays disabled until edit() is called.
        /// </summary>
        public void application()
        {
            if (otherUI)
            {
                OUI = RP.Copy(EUI);
            }
            else
            {
                RV.UIs = RP.Copy(EUI);
                RV.UIs.save();
                RV.isSave = false;
            }
            aln.IsEnabled = false;
        }
        public void edit()
        {
            aln.IsEnabled = true;
        }
        private void aln_Click(object sender, RoutedEventArgs e)
        {
            application();
        }
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            application();
            Close();
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors, so only events raised by the tab
            // control itself re-initialise t1; tab 0 passes false and tab 1 passes true.
            if (e.Source is TabControl)
            {
                int i = tabControl.SelectedIndex;
                oldIndex = i;
                if (i == 0)
                {
                    t1.init(this, false);
                }
                else if (i == 1)
                {
                    t1.init(this, true);
                }
            }
        }
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isInit) return;
            t1.zoomIndex = zoomIndex = zoom.SelectedIndex;
            t1.zoomCanvas();
        }
        private void color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GarneLix.window.WColor w = new GarneLix.window.WColor((color.Background as SolidColorBrush).Color);
            w.Owner = this;
            var re = w.ShowDialog();
            if (re == true)
            {
                // The chosen brush goes into the static pColor, so the next editor window starts
                // with the same background.
                t1.canvas.Background = color.Background = pColor = w.sColor;
            }
        }

        private void studyBtn_Click(object sender, RoutedEventArgs e)
        {
            GarneLix.Root.RF.openUrl("https://forum.example/index.php?/topic/416-ui/");
        }
    }
}
