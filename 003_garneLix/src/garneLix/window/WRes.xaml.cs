using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 资源管理: 场景、图块、装饰、角色、动画、声音
    /// </summary>
    public partial class WRes : Window
    {
        public DRes ERes;
        public static int oldIndex;
        bool isARPG;
        public WRes()
        {
            InitializeComponent();
            ERes = RP.Copy(RV.NowRes);
            isARPG = RV.NowProject.gameType == 1;
            t1.Visibility = t4.Visibility = isARPG ? Visibility.Collapsed : Visibility.Visible;
            t1ARPG.Visibility = t4ARPG.Visibility = isARPG ? Visibility.Visible : Visibility.Collapsed;
        }

        public void application()
        {
            RV.NowRes = RP.Copy(ERes);
            RV.NowRes.write();
            RV.isSave = false;
            aln.IsEnabled = false;
        }

        public void editor()
        {
            aln.IsEnabled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            application();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            application();
            Close();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source != tabControl) return;
            int index = tabControl.SelectedIndex;
            if (index == 0)
            {
                if (isARPG) t1ARPG.init(this, ERes.resSceneARPG, ERes);
                else t1.init(this, ERes.resScene, ERes);
            }
            else if (index == 1)
            { t2.init(this, ERes.resBBlock, ERes); }
            else if (index == 2)
            { t3.init(this, ERes.resDecorate, ERes); }
            else if (index == 3)
            {
                if (isARPG) t4ARPG.init(this, ERes.resActorARPG, ERes);
                else t4.init(this, ERes.resActor, ERes);
            }
            else if (index == 4)
            { t5.init(this, ERes.resAnim, ERes); }
            else if (index == 5)
            { t6.init(this, ERes); }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            t1.Close(); t1ARPG.Close(); t2.Close(); t3.Close();
            t4.Close(); t4ARPG.Close(); t5.Close(); t6.Close();
            if (RV.MainWindow.mainPlane != null)
            {
                RV.MainWindow.mainPlane.res.mustUpdate();
                RV.MainWindow.mainPlane.mapPlane.reDraw();
            }
            if (RV.MainWindow.mainPlaneARPG != null)
            {
                RV.MainWindow.mainPlaneARPG.res.mustUpdate();
                RV.MainWindow.mainPlaneARPG.mapPlane.reDraw();
            }
            oldIndex = tabControl.SelectedIndex;
            System.GC.Collect();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tabControl.SelectedIndex = oldIndex;
            top.title.Text = RF.T("资源");
        }

        private void Button_Click_in(object sender, RoutedEventArgs e)
        {
            if (RF.NoActivity(GetWindow(this), RF.T("导入资源"))) return;
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = "(*.*) " + RF.T("资源包") + "|*.*";
            ofd.Title = RF.T("导入资源");
            if (ofd.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            DOutRes outRes = new DOutRes(ofd.FileName);
            if (outRes.pack.Length == 0) return;
            Window win = isARPG ? (Window)new WInResARPG(outRes, ERes) : new WInRes(outRes, ERes);
            win.Owner = GetWindow(this);
            win.ShowDialog();
            application();
        }

        private void Button_Click_out(object sender, RoutedEventArgs e)
        {
            if (RF.NoSelfProject())
            {
                MessageBox.Show(RF.T("无法导出该工程的资源"));
                return;
            }
            Window win = isARPG ? (Window)new WOutResARPG() : new WOutRes();
            win.Owner = GetWindow(this);
            win.ShowDialog();
        }
    }
}
