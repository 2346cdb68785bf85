/*
 * Publishes the project at Root.RV.WorkPath either as a PC package (packType 0) or as an H5 web
 * folder (packType 1). cancelBtn_Click checks the chosen folder, locks the controls, derives
 * endPath from the project folder name and starts packDo on a background thread. packDo copies
 * project and player files and reports progress through Dispatcher.Invoke with the update
 * delegate. When it finishes it calls updateGo, or updateFail if an exception was thrown, and both
 * re-enable the controls. outPath, endPath, isJM and mods are the state handed from the UI thread
 * to the worker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarneLix.window;
using GarneLix.Data;
using GarneLix.pack;
using Ionic.Zip;

namespace GarneLix.pack
{
    /// <summary>
    /// PWindows.xaml 的交互逻辑
    /// </summary>
    public partial class PWindows : WToolsBase
    {
        /// <summary>
        /// The chosen folder, ending in a backslash; it is set when publishing starts, and updateGo
        /// opens it after a PC export.
        /// </summary>
        private string outPath;
        /// <summary>
        /// Holds outPath plus the project folder name plus a backslash. The H5 branch removes that
        /// trailing backslash before it builds paths.
        /// </summary>
        private string endPath;
        /// <summary>
        /// 0 selects PC and 1 selects H5; any other value makes packDo skip both branches but still
        /// report completion.
        /// </summary>
        private int packType;
        /// <summary>
        /// Read from the jiami checkbox on the UI thread, because WPF controls can't be read from
        /// the worker thread.
        /// </summary>
        private bool isJM;
        /// <summary>
        /// Set by modToJs only when mod.mods exists; while it is null the H5 index.html gets UseJs
        /// false and no js.js is written.
        /// </summary>
        private DMods mods;

        public PWindows(int type = 0)
        {
            outPath = "";
            endPath = "";
            packType = 0;
            isJM = false;
            InitializeComponent();
            packType = type;
        }

        /// <summary>
        /// Marked as a background thread below, so an unfinished publish doesn't keep the process
        /// alive.
        /// </summary>
        Thread m_timer;

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the PC mode makes the jiami checkbox visible; H5 leaves it as the XAML sets it.
            if (packType == 0)
            {
                this.MTitle = Root.RF.T("pc发布");
                path.Text = Root.RV.PInfo.pack.pathPC;
                jiami.Visibility = Visibility.Visible;
            }
            else if (packType == 1)
            {
                this.MTitle = Root.RF.T("H5发布");
                path.Text = Root.RV.PInfo.pack.pathWeb;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fb = new System.Windows.Forms.FolderBrowserDialog();
            fb.SelectedPath = Root.RF.GetMyDocumentsPath();
            if (fb.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Appends a backslash unless the first backslash is also the last character, e.g.
                // "D:\out" becomes "D:\out\" while "C:\" stays unchanged.
                if (fb.SelectedPath.IndexOf("\\") != fb.SelectedPath.Length - 1)
                {
                    path.Text = fb.SelectedPath + "\\";
                }
                else
                {
                    path.Text = fb.SelectedPath;
                }
                if (packType == 0)
                {
                    Root.RV.PInfo.pack.pathPC = path.Text;
                }
                else if (packType == 1)
                {
                    Root.RV.PInfo.pack.pathWeb = path.Text;
                }
                // The path is stored per mode so that Loaded restores it the next time the dialog
                // opens.
                Root.RV.PInfo.Save();
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Rejects any path that contains WorkPath anywhere in it, which includes folders
            // inside the project.
            if (path.Text.IndexOf(Root.RV.WorkPath) >= 0)
            {
                MessageBox.Show(this, Root.RF.T("导出目录不能是工程目录"), Root.RF.T("错误"));
                return;
            }
            if (!System.IO.Directory.Exists(path.Text))
            {
                MessageBox.Show(this, Root.RF.T("请选择正确的导出目录"), Root.RF.T("错误"));
                return;
            }
            // These controls stay disabled until updateFail or updateGo runs on the UI thread.
            pathButton.IsEnabled = false;
            path.IsEnabled = false;
            cancelBtn.IsEnabled = false;
            cancelBtn.Content = Root.RF.T("正在发布");
            outPath = path.Text;
            // Example: WorkPath "D:\games\demo\" minus its last character is "D:\games\demo", and
            // the text after the last separator is "demo", so endPath becomes outPath + "demo\".
            // This needs WorkPath to end with a separator.
            string zipname = Root.RV.WorkPath.Substring(0, Root.RV.WorkPath.Length - 1);
            zipname = zipname.Substring(zipname.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            endPath = outPath + zipname + "\\";
            isJM = jiami.IsChecked == true;
            m_timer = new Thread(packDo);
            m_timer.IsBackground = true;
            m_timer.Start();
        }

        private void packDo()
        {
            // Every Dispatcher.Invoke call below blocks the worker until the UI update has run.
            update ss = new update(updateText);
            try
            {
            // An exception in either branch goes to updateFail, and updateGo is then skipped.
            if (packType == 0)
            {
                this.Dispatcher.Invoke(ss, new object[] { Root.RF.T("正在创建目录"), 10 });
                Root.RP.DirCreat(endPath);

                //复制文件到制定目录
                if (isJM==true)
                {
                    if (System.IO.Directory.Exists(Root.RV.WorkPath + "_log"))
                    {
                        Root.RP.DirCop(Root.RV.WorkPath + "_log", endPath + "_log", true, null);
                    }

                    DPack dpack = new DPack();
                    // Paths containing NowProject.key are skipped. Files in any subfolder other
                    // than _log go into dpack, top-level .prg and .data files are copied loose,
                    // and all other top-level files also go into dpack. For example,
                    // "Graphics\a.png" is packed and "Game.prg" is copied.
                    foreach (String f in Root.RP.DirEach(Root.RV.WorkPath))
                    {
                        if (f.IndexOf(Root.RV.NowProject.key) >= 0) continue;
                        // f1 is the path relative to WorkPath; if it contains a backslash, its
                        // first segment is the top-level folder name.
                        String f1 = f.Replace(Root.RV.WorkPath, "");
                        if (f1.IndexOf("\\") >= 0)
                        {
                            String sfile = f1.Substring(0, f1.IndexOf("\\"));
                            if (sfile == "_log") continue;
                            dpack.addFile(f);
                            continue;
                        }
                        if (Root.RP.FileExtensionName(f1) == "prg" || Root.RP.FileExtensionName(f1) == "data")
                        {
                            Root.RP.FileCopy(f, endPath + "\\" + f.Substring(f.LastIndexOf("\\") + 1));
                            continue;
                        }
                        dpack.addFile(f);
                    }
                    // All collected files end up in a single filePackage.data inside endPath.
                    dpack.write(endPath + "filePackage.data");
                }
                else
                {
                    this.Dispatcher.Invoke(ss, new object[] { Root.RF.T("正复制工程目录"), 10 });
                    Root.RP.DirCop(Root.RV.WorkPath, endPath, true, null);
                }
                this.Dispatcher.Invoke(ss, new object[] { Root.RF.T("正在复制player内核"), 40 });
                Thread.Sleep(1000);
                String baseDir = AppDomain.CurrentDomain.BaseDirectory;
                // Player files come from player\pc under the application's base directory;
                // _zoomableplayer.bin from the project is saved under the name
                // _zoomableplayer.bin1.
                Root.RP.FileCopy(baseDir + "\\player\\pc\\assets\\animal.bin", endPath + "\\assets\\animal.bin");
                Root.RP.FileCopy(baseDir + "\\player\\pc\\cacerts", endPath + "\\cacerts");
                Root.RP.FileCopy(baseDir + "\\player\\pc\\jre_64", endPath + "\\jre_64");
                Root.RP.FileCopy(baseDir + "\\player\\pc\\lib", endPath + "\\lib");
                Root.RP.FileCopy(baseDir + "\\player\\pc\\logging.properties", endPath + "\\logging.properties");
                Root.RP.FileCopy(baseDir + "\\player\\pc\\management", endPath + "\\management");
                Root.RP.FileCopy(baseDir + "\\player\\pc\\messages", endPath + "\\messages");
                Root.RP.FileCopy(baseDir + "\\player\\pc\\net.properties", endPath + "\\net.properties");
                Root.RP.FileCopy(baseDir + "\\player\\pc\\RES.dll", endPath + "\\RES.dll");
                Root.RP.FileCopy(baseDir + "\\player\\pc\\resources.jar", endPath + "\\resources.jar");
                Root.RP.FileCopy(baseDir + "\\player\\pc\\START.exe", endPath + "\\START.exe");
                Root.RP.FileCopy(baseDir + "\\player\\pc\\START.ini", endPath + "\\START.ini");
                Root.RP.FileCopy(baseDir + "\\player\\pc\\WINPLAYER.exe", endPath + "\\WINPLAYER.exe");
                Root.RP.FileCopy(Root.RV.WorkPath + "_zoomableplayer.bin", endPath + "\\_zoomableplayer.bin1");
                Root.WriteData.writeFile(Root.RF.loadByteFormApp("/player/pc/WINPLAYER.db"), endPath + "\\_log\\WINPLAYER.db");

                this.Dispatcher.Invoke(ss, new object[] { Root.RF.T("正在创建压缩包"), 80 });
                // The zip is built from endPath with UTF-8 entry names and saved next to that
                // folder, e.g. D:\out\demo.zip.
                ZipFile zip = new ZipFile(Encoding.UTF8);
                zip.AddDirectory(endPath + "\\");
                zip.Save(endPath.Substring(0, endPath.Length - 1) + ".zip");
                //删除临时文件夹
                Root.RP.DirDel(endPath + "\\");

            }
            else if (packType == 1)
            {
                // Must run before index.html is built, because it sets mods, which the template
                // placeholders depend on.
                this.modToJs();
                // From here on endPath has no trailing backslash, e.g. "D:\out\demo". updateGo
                // also uses this value to open index.html.
                endPath = endPath.Substring(0, endPath.Length - 1);

                this.Dispatcher.Invoke(ss, new object[] { Root.RF.T("正在复制工程目录"), 10 });
                // The whole project is copied into a data subfolder of the web output.
                Root.RP.DirCop(Root.RV.WorkPath, endPath+"\\data\\", true, null);

                //修改配置文件
                Byte[] dbyte = Root.RF.loadByteFormApp("/player/html/assets/index.html");
                String str = Encoding.UTF8.GetString(dbyte);
                // The template's {NOST} and {NOSH} placeholders get the game width and height;
                // {UseJs} and {JS} are filled below.
                str = str.Replace("{NOST}", Root.RV.NowProject.gameWidth + "");
                str = str.Replace("{NOSH}", Root.RV.NowProject.gameHeight + "");

                if (mods != null)
                {
                    str = str.Replace("{UseJs}", "true");
                    // The initJs of each mod is joined in list order with no separator.
                    StringBuilder sb = new StringBuilder();
                    for(int i=0;i< mods.mods.Count;i++)
                    {
                        sb.Append(mods.mods[i].project.js.initJs);
                    }
                    str = str.Replace("{JS}", sb.ToString());
                }
                else
                {
                    str = str.Replace("{UseJs}", "false");
                    str = str.Replace("{JS}", "");
                }

                dbyte = Encoding.UTF8.GetBytes(str);
                Root.WriteData.writeFile(dbyte, endPath + "\\index.html");

                if (mods != null)
                {
                    // Every mod's scripts are joined in list order into one js.js.
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < mods.mods.Count; i++)
                    {
                        if (mods.mods[i].script.list.Count > 0)
                        {
                            for (int j = 0; j < mods.mods[i].script.list.Count; j++)
                            {
                                sb.Append(mods.mods[i].script.list[j].script);
                            }
                        }
                    }
                    dbyte = Encoding.UTF8.GetBytes(sb.ToString());
                    Root.WriteData.writeFile(dbyte, endPath + "\\js.js");
                }

                this.Dispatcher.Invoke(ss, new object[] { Root.RF.T("正在复制player内核"), 40 });
                Thread.Sleep(1000);

                //复制player包
                Root.RP.FileCopy(Root.RV.WorkPath + "_zoomableplayer.bin", endPath + "\\assets\\_zoomableplayer.bin1");
                Root.RP.DirCreat(endPath + "\\data\\_log");
                Root.WriteData.writeFile(Root.RF.loadByteFormApp("/player/html/assets/WINPLAYER.db1"), endPath + "\\data\\_log\\WINPLAYER.db1");
                Root.WriteData.writeFile(Root.RF.loadByteFormApp("/player/html/assets/WebPlayer.min.js1"), endPath + "\\WebPlayer.min.js1");
                Root.WriteData.writeFile(Root.RF.loadByteFormApp("/player/html/assets/loading.png"), endPath + "\\assets\\loading.png");
                Root.WriteData.writeFile(Root.RF.loadByteFormApp("/player/html/assets/loading.css"), endPath + "\\loading.css");
                this.Dispatcher.Invoke(ss, new object[] { Root.RF.T("正在创建资源包"), 90 });
                Thread.Sleep(1000);

                // The _data file is read as an int count, then per entry a string that is
                // discarded and an int length followed by that many bytes. Only the bytes are
                // kept, e.g. lengths 10 and 5 give a 15-byte data.iffile.
                if (System.IO.File.Exists(Root.RV.WorkPath + "_data"))
                {
                    List<Byte> b2 = new List<Byte>();
                    Root.ReadData rd = new Root.ReadData(Root.RV.WorkPath + "_data");
                    int length2 = rd.ReadInt();
                    for (int i = 0; i < length2; i++)
                    {
                        String strz4 = rd.ReadString();
                        int lengthz4 = rd.ReadInt();
                        b2.AddRange(rd.ReadByte(lengthz4));
                    }
                    byte[] bb = b2.ToArray();
                    Root.WriteData.writeFile(bb, endPath + "\\assets\\data.iffile");
                }
                Root.RP.FileDel(endPath + "\\data\\.gitignore");

            }
            }
            catch (Exception ex)
            {
                // Only the exception message reaches the user; updateFail resets the bar and
                // unlocks the controls.
                this.Dispatcher.Invoke(new update(updateFail), new object[] { ex.Message, 0 });
                return;
            }

            update sz = new update(updateGo);
            // Reached only when packDo threw no exception.
            this.Dispatcher.Invoke(sz, new object[] { "", 0 });
        }

        private void modToJs()
        {
            // With no mod.mods in the project root, mods keeps its current value.
            if (System.IO.File.Exists(Root.RV.WorkPath + "mod.mods"))
            {
                mods = new DMods();
                mods.load(Root.RV.WorkPath + "mod.mods");
            }
        }

        /// <summary>
        /// One signature is shared by all three UI callbacks; updateFail ignores num, and updateGo
        /// ignores both arguments.
        /// </summary>
        private delegate void update(string text, int num);
        private void updateText(String text, int num)
        {
            test.Text = text;
            bar.Value = num;
        }

        private void updateFail(String text, int num)
        {
            bar.Value = 0;
            pathButton.IsEnabled = true;
            path.IsEnabled = true;
            cancelBtn.IsEnabled = true;
            cancelBtn.Content = Root.RF.T("发布");
            test.Text = Root.RF.T("填写导出路径，点击发布");
            MessageBox.Show(this, text, Root.RF.T("错误"));
        }

        private void updateGo(String text, int num)
        {
            bar.Value = 100;
            pathButton.IsEnabled = true;
            path.IsEnabled = true;
            cancelBtn.IsEnabled = true;

            test.Text = Root.RF.T("发布完成");
            cancelBtn.Content = Root.RF.T("发布");
            MessageBox.Show(this, Root.RF.T("发布完成"), Root.RF.T("提示"));
            if (packType == 0)
            {
                // The PC result is the zip inside outPath, so the folder is opened; H5 opens the
                // generated index.html.
                System.Diagnostics.Process.Start(outPath);
            }
            else if (packType == 1)
            {
                System.Diagnostics.Process.Start(endPath + "\\index.html");
            }
            // MessageBox.Show is modal, so the reset happens only after the user closes the
            // message.
            bar.Value = 0;
            test.Text = Root.RF.T("填写导出路径，点击发布");
        }
    }
}
