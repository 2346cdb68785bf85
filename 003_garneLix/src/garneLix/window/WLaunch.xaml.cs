/*
 * Start-up window for creating a project, browsing to open one, or reopening one from the recent
 * list. On load it drops recent entries whose folder has no ifa.pj file, saves the list and binds
 * it to rmList. Either way of opening moves the project's entry to the front, saves, shows the
 * main plane and closes this window.
 */
using GarneLix.Contrl;
using GarneLix.Root;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace GarneLix.window
{
    /// <summary>
    /// WLaunch.xaml 的交互逻辑
    /// </summary>
    public partial class WLaunch : Window
    {
        /// <summary>
        /// Main window from the constructor, which owns the new-project dialog and has its main
        /// plane shown after a project opens.
        /// </summary>
        MainWindow wMain;

        public WLaunch(MainWindow win)
        {
            InitializeComponent();
            wMain = win;
        }

        private void newPorject_Click(object sender, RoutedEventArgs e)
        {
            WNewProject wnProject = new WNewProject(wMain, true);
            wnProject.Owner = wMain;
            wnProject.ShowDialog();
        }

        private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RW.MoveTheWinDown(this); 
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Icon paths are swapped only when language is not 2, otherwise the XAML defaults
            // remain.
            if(RV.TInfo.language != 2)
            {
                newPorject.ImgPath = "inner://icon/launch-NewProject";
                openPorject.ImgPath = "inner://icon/launch-openPorject";
                bbs.ImgPath = "inner://icon/launch-bbs";
            }
            RW.DialogWinBack(this);

            // Walks backwards so RemoveAt never shifts unchecked entries; with 3 entries, removing
            // index 2 leaves 0 and 1 where they were.
            for(int i = RV.TInfo.oldpj.Count - 1; i >= 0; i--)
            {
                if(!RF.IsExistFile(RV.TInfo.oldpj[i].workPath + "ifa.pj"))
                {
                    RV.TInfo.oldpj.RemoveAt(i);
                }
            }

            RV.TInfo.save();
            rmList.ItemsSource = RV.TInfo.oldpj;
        }

        private void openPorject_Click(object sender, RoutedEventArgs e)
        {
            if (RP.openProject(null))
            {
                int index = -1;
                // Finds the recent entry whose key matches the opened project; if keys repeat, the
                // last match wins.
                for(int i = 0; i < RV.TInfo.oldpj.Count; i++)
                {
                    var t = RV.TInfo.oldpj[i];
                    if (t.projectKey == RV.NowProject.key)
                    {
                        index = i;
                    }
                }

                // An unlisted project gets a new entry at the front, and a listed one is moved
                // there, keeping most-recent-first order.
                if(index == -1)
                {
                    var t = new Data.DTools.pjmin();
                    t.Name = RV.NowProject.name;
                    t.setTime();
                    t.projectKey = RV.NowProject.key;
                    t.workPath = RV.WorkPath;
                    RV.TInfo.oldpj.Insert(0, t);
                    RV.TInfo.save();
                }
                else
                {
                    var t = RV.TInfo.oldpj[index];
                    RV.TInfo.oldpj.RemoveAt(index);
                    RV.TInfo.oldpj.Insert(0, t);
                    RV.TInfo.save();
                }

                wMain.VisibleMainPlane(true);
                Close();
            }
        }

        private void rmList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = rmList.SelectedItem as Data.DTools.pjmin;
            if(item != null)
            {
                // Picking an item opens it at once, and the list is reordered only if that open
                // succeeds.
                if (RP.openProject(item.workPath + "ifa.pj"))
                {
                    RV.TInfo.oldpj.Remove(item);
                    RV.TInfo.oldpj.Insert(0, item);
                    RV.TInfo.save();
                    wMain.VisibleMainPlane(true);
                    Close();
                }
            }
        }

        private void bbs_Click(object sender, RoutedEventArgs e)
        {
            RF.openUrl("https://forum.example/thread");
        }
    }
}
