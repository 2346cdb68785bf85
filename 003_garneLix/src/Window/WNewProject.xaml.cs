/*
 * Dialog window that creates a new game project: the user picks a type with three radio buttons, a
 * name and a parent folder, and the create button fills the shared RV state with a new DProject
 * and work path. The files are then built off the UI thread: Work runs creatProject in a task,
 * which copies the kit folders and files for the chosen type from the application directory, adds
 * the project to the recent list and writes project, plugin and UI data. Results return to the UI
 * thread through the Dispatcher, either to close the dialog or to show the error and re-enable the
 * form. When opened from the launch window with no project open, the launch window is closed on
 * load and reopened if this dialog is cancelled.
 */
using GarneLix.pinfo;
using GarneLix.Root;
using GarneLix.SelfUI.Data;
using System;
using System.IO;
using GarneLix.Data;
using GarneLix.Data;
using static GarneLix.Data.DTools;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.window
{
    /// <summary>
    /// WNewProject.xaml 的交互逻辑
    /// </summary>
    public partial class WNewProject : Window
    {
        MainWindow mWin;
        /// <summary>
        /// When true, setPath leaves the path box untouched so typing a name no longer rewrites it.
        /// </summary>
        bool isEdit = false;
        /// <summary>
        /// Set from the constructor; together with RV.NowProject being null it decides whether the
        /// launch window is closed on load and reopened on cancel.
        /// </summary>
        bool showLaunch=false;
        /// <summary>
        /// Holds the parent folder, ending in a backslash, that the project name is appended to;
        /// creatProject later reuses it as the application base directory that the kit files are
        /// copied from.
        /// </summary>
        string bp = "";

        /// <summary>
        /// Copies of the path and name boxes taken on the UI thread, so the background creatProject
        /// reads them instead of touching WPF controls from another thread.
        /// </summary>
        string pathMain="", nameMain="";
        public WNewProject(MainWindow win,bool isLaunch)
        {
            InitializeComponent();
            mWin = win;
            showLaunch = isLaunch;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The default parent folder is the garneLix folder under My Documents; MakeTestName
            // checks the same folder, so the suggested name is free there.
            bp = RF.GetMyDocumentsPath() + "\\garneLix\\";
            top.title.Text = RF.T("建立新专案");
            pName.Text = MakeTestName();
            // Closes the launch window only when this dialog was opened from it and no project is
            // loaded; closeThis reopens it under the same condition.
            if(RV.NowProject==null&&showLaunch)
            {
                mWin.wLaunch.Close();
            }
            setPath();
            RW.DialogWinBack(this);
        }
       
        private void iFWindowTop_closeEvent()
        {
            closeThis();
        }
        private void setPath()
        {
            // pathName may not exist yet when the name box raises TextChanged during
            // InitializeComponent, hence the null check.
            if (!isEdit&&pathName!=null)
            {
                // Example: a bp of Documents\garneLix\ and a name of Game gives
                // Documents\garneLix\Game as the project folder.
                pathName.Text = bp + pName.Text;
            }
        }

        private void pName_TextChanged(object sender, TextChangedEventArgs e)
        {
            setPath();
        }
        /// <summary>
        /// 选择路径
        /// </summary>
        private void pathButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog p = new System.Windows.Forms.FolderBrowserDialog();
            // The dialog starts at My Documents, not at the current bp.
            p.SelectedPath = RF.GetMyDocumentsPath();
            if (p.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (p.SelectedPath.IndexOf(@"\") != p.SelectedPath.Length - 1)
                {
                    bp = p.SelectedPath + @"\";
                }
                else
                {
                    bp = p.SelectedPath;
                }
                setPath();
            }
        }

        /// <summary>
        /// Counts up from 1 and returns the localized base name plus the first number whose folder
        /// does not exist; if folders ending in 1 and 2 exist, it returns the name ending in 3.
        /// </summary>
        private string MakeTestName()
        {
            int not = 1;
            while (true)
            {
                string path = RF.GetMyDocumentsPath() + "\\garneLix\\" + RF.T("无标题") + not.ToString();
                if (!RF.IsExistDir(path))
                {
                    return RF.T("无标题") + not.ToString();
                }
                not++;
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            closeThis();
            this.Close();
        }
        /// <summary>
        /// Shows a fresh WLaunch modally, owned by the main window, so the user returns to the
        /// launch screen instead of an empty editor.
        /// </summary>
        public void closeThis()
        {
            if (RV.NowProject == null&&showLaunch)
            {
                mWin.wLaunch = null;
                mWin.wLaunch = new WLaunch(mWin);
                mWin.wLaunch.Owner = mWin;
                mWin.wLaunch.ShowDialog();
            }
        }
        private void creatButton_Click(object sender, RoutedEventArgs e)
        {
            // The form stays disabled and the wait text and bar stay visible until Work reports
            // back through end or through the error path.
            mainPanel.IsEnabled = false;
            waitText.Visibility = Visibility.Visible;
            waitBar.Visibility = Visibility.Visible;
            // The name and path are read here on the UI thread, before any background work starts.
            pathMain = pathName.Text;
            nameMain = pName.Text;
            // The previous project and work path are kept so they can be put back if the
            // resolution dialog is cancelled.
            DProject oldProject = RV.NowProject;
            string oldWorkPath = RV.WorkPath;
            RV.NowProject = new DProject(null, getSelectType());
            RV.NowProject.name = nameMain;
            // The same key is written to the recent-list entry and to the UI data in creatProject.
            RV.NowProject.key = MakerKey();
            RV.NowProject.gameType = getSelectType();
            // The work path gets a trailing backslash, so the copy helpers can append file names
            // to it.
            RV.WorkPath = pathMain + @"\";
            RV.NowProject.owner = RV.TUser.uid.ToString() ?? "";
            RF.CreateDir(pathMain);
            // Type 2 needs a width and height from WResolution before anything is built; its
            // result is read only when ShowDialog returns true.
            if(RV.NowProject.gameType==2)
            {
                // 启动设置播放器窗口
                GarneLix.WindowAVG.WResolution r = new GarneLix.WindowAVG.WResolution();
                r.Owner = this;
                var x=r.ShowDialog();
                if (x == true)
                {
                    RV.NowProject.gameWidth = r.w;
                    RV.NowProject.gameHeight = r.h;
                    // 建立项目
                    System.Threading.Tasks.Task.Factory.StartNew(Work);
                }
                else
                {
                    RV.NowProject = oldProject;
                    RV.WorkPath = oldWorkPath;
                    waitText.Visibility = Visibility.Collapsed;
                    waitBar.Visibility = Visibility.Collapsed;
                    mainPanel.IsEnabled = true;
                }
            }
            else
            {
                // Types 0 and 1 get a block size of 48 and 32; for type -1, when no button is
                // checked, none is set and creatProject runs no kit branch.
                if (RV.NowProject.gameType == 0)
                {
                    RV.NowProject.blockSize = 48;
                }
                else if (RV.NowProject.gameType == 1)
                {
                    RV.NowProject.blockSize = 32;
                }
                System.Threading.Tasks.Task.Factory.StartNew(Work);
            }
        }
        
        /// <summary>
        /// _________________构建工程
        /// </summary>
        private void creatProject()
        {
            Directory.CreateDirectory(RV.WorkPath);
            // From here bp points at the application directory, so the copy helpers below must run
            // after this line.
            bp = AppDomain.CurrentDomain.BaseDirectory;
            if (RV.NowProject.gameType == 0)
            {
                copyAct();
            }
            else if (RV.NowProject.gameType == 1)
            {
                copyARPG();
            }
            else if (RV.NowProject.gameType == 2)
            {
                // The resolution text, for example 1280x720, names the subfolder of the AVG script
                // kit to copy.
                copyAVG(RV.NowProject.gameWidth.ToString() + "x" + RV.NowProject.gameHeight.ToString());
            }
            // 更新项目信息文件
            pjmin m = new pjmin();
            m.Name = nameMain;
            m.setTime();
            m.projectKey = RV.NowProject.key;
            m.workPath = RV.WorkPath;
            // Inserting at index 0 puts the new project first in the saved recent list.
            RV.TInfo.oldpj.Insert(0, m);
            RV.TInfo.save();
            RV.NowProject.write();

            RV.Mods = new DMods();
            RV.PInfo = new PMain();
            RV.PInfo.Save();
            // uis.if has just been copied into the work path by copyRes, so DUI is read from it
            // and then saved with the new project key.
            RV.UIs = new DUI(new ReadData(RV.WorkPath+"/uis.if"));
            RV.UIs.key = RV.NowProject.key;
            RV.UIs.save();

        }
        private void copyAct()
        {
            RP.DirCop(bp + "/kit/act/", RV.WorkPath + "/.info/", true, null);
            RP.DirCop(bp + "/kit/act-scripts/", RV.WorkPath + "/scripts/", true, null);
            copyRes(@"/kit/act", true);
            RV.NowRes = new DRes(RV.WorkPath + "/edit.res");
            RV.NowSetting = new DSet(RV.WorkPath + "/setting.if");
            RV.NowScript = new DScript(RV.WorkPath + "/script.lua");
        }
        private void copyARPG()
        {
            RP.DirCop(bp + "/kit/act/", RV.WorkPath + "/.info/", true, null);
            RP.DirCop(bp + "/kit/arpg-scripts/", RV.WorkPath + "/scripts/", true, null);
            copyRes(@"/kit/arpg", true);
            RV.NowRes = new DRes(RV.WorkPath + "/edit.res");
            RV.NowSetting = new DSet(RV.WorkPath + "/setting.if");
            RV.NowScript = new DScript(RV.WorkPath + "/script.lua");
        }

        private void copyAVG(string fbl)
        {
            RP.DirCop(bp + "/kit/avg/", RV.WorkPath + "/.info/", true, null);
            RP.DirCop(bp + "/kit/avg_scripts/"+ fbl, RV.WorkPath + "/scripts/", true, null);
            copyRes(@"/kit/avg", false);
            DSet.code = 18;
            RV.NowSettingAVG = new GarneLix.DataAvg.DSetAVG(RV.WorkPath + "/setting.if");
            RV.NowScript = new DScript(RV.WorkPath + "/script.lua");
        }
        /// <summary>
        /// Language 2 takes the jp files; language 1 and every other value take the msc files. With
        /// isRes false, used for AVG, resource.if is not copied to edit.res.
        /// </summary>
        private void copyRes(string b,bool isRes=true)
        {
            if (RV.TInfo.language == 1)
            {
                if (isRes) RP.FileCopy(bp + b + @"\src\msc\resource.if", RV.WorkPath + "/edit.res");
                RP.FileCopy(bp + b + @"\src\msc\script.lua", RV.WorkPath + "/script.lua");
                RP.FileCopy(bp + b + @"\src\msc\setting.if", RV.WorkPath + "/setting.if");
                RP.FileCopy(bp + b + @"\src\msc\info.if", RV.WorkPath + "/uis.if");
            }
            else if (RV.TInfo.language == 2)
            {
                if (isRes) RP.FileCopy(bp + b + @"\src\jp\resource.if", RV.WorkPath + "/edit.res");
                RP.FileCopy(bp + b + @"\src\jp\script.lua", RV.WorkPath + "/script.lua");
                RP.FileCopy(bp + b + @"\src\jp\setting.if", RV.WorkPath + "/setting.if");
                RP.FileCopy(bp + b + @"\src\jp\info.if", RV.WorkPath + "/uis.if");
            }
            else
            {
                if (isRes) RP.FileCopy(bp + b + @"\src\msc\resource.if", RV.WorkPath + "/edit.res");
                RP.FileCopy(bp + b + @"\src\msc\script.lua", RV.WorkPath + "/script.lua");
                RP.FileCopy(bp + b + @"\src\msc\setting.if", RV.WorkPath + "/setting.if");
                RP.FileCopy(bp + b + @"\src\msc\info.if", RV.WorkPath + "/uis.if");
            }
        }
        /// <summary>
        /// Runs on the UI thread through the Dispatcher once creatProject has finished without
        /// error.
        /// </summary>
        private void end()
        {
            RV.MainWindow.mainTitle.Content = "新.if工具 - " + RV.NowProject.name;
            mWin.VisibleMainPlane(true);
            this.Close();
        }

        /// <summary>
        /// Runs on a pool thread and blocks on a second task so that any exception from
        /// creatProject surfaces as an AggregateException from Wait.
        /// </summary>
        private void Work()
        {
            System.Threading.Tasks.Task tk = new System.Threading.Tasks.Task(creatProject);
            tk.Start();
            try
            {
                tk.Wait();
            }
            catch (AggregateException ex)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The inner exception carries the message thrown by creatProject; the form is
                    // then re-enabled so the user can try again.
                    MessageBox.Show(ex.InnerException != null ? ex.InnerException.Message : ex.Message);
                    waitText.Visibility = Visibility.Collapsed;
                    waitBar.Visibility = Visibility.Collapsed;
                    mainPanel.IsEnabled = true;
                }));
                return;
            }
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                end();
            }));
        }
        /// <summary>
        /// Builds KEY_, then the milliseconds since 1970-01-01 taken as local time, then an
        /// underscore and four entries drawn at random from the 36-entry table, for example KEY_
        /// followed by digits, an underscore and four characters.
        /// </summary>
        private string MakerKey()
        {
            string[] x = { "呆", "毛", "省", "味", "只", "物", "衬", "满", "版", "助", "广", "及", "觉", "克", "医", "免", "严", "却", "冲", "镜", "山", "限", "午", "端", "格", "泥", "角", "考", "易", "互", "泳", "族", "示", "露", "足", "敲" };
            Random rd = new Random();
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            long timeStampFromOldTime = (long)(DateTime.Now - startTime).TotalMilliseconds;
            return "KEY_" + timeStampFromOldTime.ToString() + "_" + x[rd.Next(x.Length)] + x[rd.Next(x.Length)] + x[rd.Next(x.Length)] + x[rd.Next(x.Length)];
        }
        /// <summary>
        /// Checks t1, t2 and t3 in order and returns 0, 1 or 2 for the first one checked, or -1
        /// when none is.
        /// </summary>
        private int getSelectType()
        {
            if(t1.IsChecked==true)
            {
                return 0;
            }
            else
            {
                if (t2.IsChecked == true)
                {
                    return 1;
                }
                else
                {
                    if (t3.IsChecked == true)
                    {
                        return 2;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
        }
    }
}
