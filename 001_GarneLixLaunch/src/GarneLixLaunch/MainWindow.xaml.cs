/*
 * Runs as a launcher. On load it checks that the main executable sits in the application folder
 * and fetches a configuration record through ApiClient on a background worker. It then either
 * starts the executable at once or walks through an update. A higher integer "ver" than now_ver
 * sends the user to mainUrl. Otherwise, a higher dotted "info" than the executable's file version
 * downloads a file list and an update file, checks each against its MD5, and rewrites the listed
 * files. Progress is shared through nowMax and nowMin, which HttpDownload writes off the UI thread
 * and runAnim pushes to the progress bar.
 */
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace GarneLixLaunch
{
    /// <summary>
    /// MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The base directory is used as a plain string prefix elsewhere, e.g. BasePath +
            // "garneLix.exe", so every file path in this class is built from it.
            IVal.BasePath = AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Launcher build number compared against the server's integer "ver"; a server value above
        /// 120 means the launcher itself must be replaced through mainUrl.
        /// </summary>
        int now_ver = 120;
        /// <summary>
        /// These flags pick which ApiClient call the loader makes: isDeubg is checked first, then
        /// isSteam, and with both false getCof is used.
        /// </summary>
        bool isDeubg = false;
        bool isSteam = false;

        /// <summary>
        /// Used only by start() so the launch of the executable happens on a later dispatcher tick
        /// instead of inside the caller.
        /// </summary>
        private DispatcherTimer timer2 = new DispatcherTimer();

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Topmost = true;

            FileVersionInfo info = null;
            // Without the executable there is nothing to launch or version-check, so the app shuts
            // down before any network call.
            if (File.Exists(IVal.BasePath + "garneLix.exe"))
            {
                info = FileVersionInfo.GetVersionInfo(IVal.BasePath + "garneLix.exe");
            }
            else
            {
                Application.Current.Shutdown();
                return;
            }
            // ver_tool is the local side of the dotted comparison in compareVer.
            ver_tool = info.FileVersion;

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += delegate (object o, DoWorkEventArgs ea)
            {
                // The two-second wait runs on the worker thread, so the window stays responsive
                // while it passes.
                Thread.Sleep(2000);

                if (isDeubg)
                {
                    ea.Result = ApiClient.getCofDebug();
                }
                else if (isSteam)
                {
                    ea.Result = ApiClient.getCofSteam();
                }
                else
                {
                    ea.Result = ApiClient.getCof();
                }
            };

            bw.RunWorkerCompleted += delegate (object o, RunWorkerCompletedEventArgs ea)
            {
                // Reading Result when Error is set would rethrow the worker's exception, so Error
                // is checked first; any failure or Code other than 1 skips updating and launches
                // directly.
                ApiResponse dj = ea.Error == null ? ea.Result as ApiResponse : null;
                if (dj != null && dj.Code == 1)
                {
                    server_ver = dj.json.Value<int>("ver");
                    server_info = dj.json.Value<string>("info");
                    mainUrl = dj.json.Value<string>("mainUrl");
                    mainMD5 = dj.json.Value<string>("mainMD5");
                    fileListUrl = dj.json.Value<string>("fileListUrl");
                    fileListMD5 = dj.json.Value<string>("fileListMD5");
                    updateUrl = dj.json.Value<string>("updateUrl");
                    updateMD5 = dj.json.Value<string>("updateMD5");
                    msg = dj.json.Value<string>("msg");
                    // The server sends line breaks as a literal backslash-n, which is turned into
                    // a real newline for the message boxes.
                    msg = msg.Replace(@"\n", "\n");
                    next();
                }
                else
                {
                    start();
                }
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Fields 94 to 107 are filled from the server JSON in the loader's completion handler and
        /// read later by next and compareVer.
        /// </summary>
        private int server_ver = 0;
        private string server_info = "";

        private string mainUrl = "";
        private string mainMD5 = "";

        private string fileListUrl = "";
        private string fileListMD5 = "";

        private string updateUrl = "";
        private string updateMD5 = "";


        private string msg = "";



        /// <summary>
        /// Decides the update path on the UI thread. Declining either prompt ends in start().
        /// Accepting the file update chains three stages: download and MD5-check the list, download
        /// and MD5-check update.dat, then write each list entry to disk.
        /// </summary>
        private void next()
        {
            bool bNo = false;
            if (server_ver > now_ver)
            {
                // bNo is set before the prompt, so cancelling the launcher update also skips the
                // file update and falls through to start().
                bNo = true;
                if (MessageBox.Show(this, "新しいバージョンが入っています\n" + msg, "アプデート", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    openUrl(mainUrl);
                    Application.Current.Shutdown();
                    return;
                }
            }
            if (!bNo && compareVer())
            {
                if (MessageBox.Show(this, "アップデートがあります。\n\n" + msg, "アプデート", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    label.Content = @"アップデートデータの取得中";
                    bar.IsIndeterminate = true;
                    bar.Visibility = Visibility.Visible;

                    BackgroundWorker bw2 = new BackgroundWorker();
                    bw2.DoWork += delegate (object oo, DoWorkEventArgs ee)
                    {
                        Thread.Sleep(2000);

                        if (HttpDownload(fileListUrl, IVal.BasePath + "filelist.dat"))
                        {
                            ee.Result = "";
                        }
                        else
                        {
                            ee.Result = "Error";
                        }
                    };
                    bw2.RunWorkerCompleted += delegate (object oo, RunWorkerCompletedEventArgs ee)
                    {
                        // The worker stores "" for success and "Error" for failure, so an empty
                        // string here means the list reached disk.
                        if ((string)ee.Result == "")
                        {
                            //リストダウンロード完了
                            if (GetMD5HashFromFile(IVal.BasePath + "filelist.dat") == fileListMD5)
                            {
                                bar.IsIndeterminate = false;
                                // The animation thread starts only after the bar leaves
                                // indeterminate mode, because it drives Maximum and Value from the
                                // byte counters.
                                m_timer = new Thread(new ThreadStart(runAnim));
                                m_timer.IsBackground = true;
                                m_timer.Start();

                                BackgroundWorker bw3 = new BackgroundWorker();
                                bw3.DoWork += delegate (object ooo, DoWorkEventArgs eee)
                                {
                                    eee.Result = (HttpDownload(updateUrl, IVal.BasePath + "update.dat")) ? "" : "Error";
                                };
                                bw3.RunWorkerCompleted += delegate (object ooo, RunWorkerCompletedEventArgs eee)
                                {
                                    if ((string)eee.Result == "Error")
                                    {
                                        MessageBox.Show(this, "アップデートファイルの取得に失敗しました", "アプデート");
                                        Application.Current.Shutdown();
                                        return;
                                    }
                                    //アップデートデータダウンロード完了
                                    //md5確認
                                    if (GetMD5HashFromFile(IVal.BasePath + "update.dat") == updateMD5)
                                    {
                                        //正解なのでリストに記載されてるファイルを更新する

                                        IRWFile rf = new IRWFile("filelist.dat");
                                        // Each DFile yielded by DFileList.ReadFile is written
                                        // under its Name with its bytes.
                                        DFileList dfi = new DFileList(rf);

                                        foreach (DFile df in dfi.ReadFile())
                                        {
                                            IRWFile.WriteFile(df.Name, df.bytes);
                                        }

                                        // The animation thread is aborted before the label is set,
                                        // otherwise its next updateGo call would overwrite the
                                        // completion text.
                                        m_timer.Abort();
                                        label.Content = "完了しました。次回から正常に機能します。";
                                        bar.Visibility = Visibility.Hidden;
                                        MessageBox.Show(this, "正常にアップデートされました", "アプデート");


                                        start();
                                    }
                                    else
                                    {
                                        m_timer.Abort();
                                        //MD5不一致
                                        MessageBox.Show(this, "アップデートファイルが不正です", "アプデート");
                                        Application.Current.Shutdown();
                                    }
                                };
                                bw3.RunWorkerAsync();
                            }
                            else
                            {
                                MessageBox.Show(this, "アップデートファイルが不正です", "アプデート");
                                Application.Current.Shutdown();
                            }
                        }
                        else
                        {
                            //リストダウンロード失敗
                            MessageBox.Show(this, "アップデートファイルの取得に失敗しました", "アプデート");
                            Application.Current.Shutdown();
                        }
                    };
                    bw2.RunWorkerAsync();

                    // Returning here keeps the trailing start() from launching the executable
                    // while the download workers are still running.
                    return;
                }
            }

            start();
        }



        string ver_tool = "";

        private Thread m_timer;
        /// <summary>
        /// Polls every 30 ms, invoking updateGo synchronously on the UI thread, until the thread is
        /// aborted. The ThreadAbortException raised by Abort is caught so it ends quietly.
        /// </summary>
        public void runAnim()
        {
            try
            {
                while (m_timer.ThreadState != System.Threading.ThreadState.Aborted)
                {
                    update d = new update(updateGo);
                    this.Dispatcher.Invoke(d, null);
                    Thread.Sleep(30);
                }
            }
            catch (ThreadAbortException)
            {

            }
            finally
            {

            }
        }

        int wait = 0;
        long nowMax = 0;
        long nowMin = 0;
        private delegate void update();

        /// <summary>
        /// Copies the shared counters into the bar and label. A ContentLength of -1, sent when the
        /// server omits it, shows as the maximum.
        /// </summary>
        public void updateGo()
        {
            bar.Maximum = nowMax;
            bar.Value = nowMin;
            label.Content = "アップデートデータの取得中 " + nowMin + "byte / " + nowMax;
        }

        private bool compareVer()
        {
            string[] ss = server_info.Split('.');
            string[] ss2 = ver_tool.Split('.');
            if (int.Parse(ss[0]) < int.Parse(ss2[0]))
            {
                return false;
            }
            if (int.Parse(ss[0]) > int.Parse(ss2[0]))
            {
                return true;
            }

            if (int.Parse(ss[1]) < int.Parse(ss2[1]))
            {
                return false;
            }
            if (int.Parse(ss[1]) > int.Parse(ss2[1]))
            {
                return true;
            }

            if (int.Parse(ss[2]) < int.Parse(ss2[2]))
            {
                return false;
            }
            if (int.Parse(ss[2]) > int.Parse(ss2[2]))
            {
                return true;
            }
            return false;
        }

        private void start()
        {
            // Ten ticks is one microsecond, so the tick fires as soon as the dispatcher gets to
            // it.
            timer2.Interval = new TimeSpan(10);
            timer2.Tick += new EventHandler(Timer2_Tick);
            timer2.Start();
        }

        /// <summary>
        /// Passes "start", plus IVal.StartPath when it is non-empty, as arguments to the
        /// executable, then stops the timer so it cannot launch twice, and exits the launcher.
        /// </summary>
        private void Timer2_Tick(object sender, EventArgs e)
        {
            Process p = new Process();
            if (IVal.StartPath == "")
            {
                p.StartInfo.Arguments = " start";
            }
            else
            {
                p.StartInfo.Arguments = " start " + IVal.StartPath;
            }
            p.StartInfo.UseShellExecute = true;
            p.StartInfo.FileName = IVal.BasePath + "garneLix.exe";
            p.Start();
            timer2.Stop();
            Application.Current.Shutdown();
        }



        /// <summary>
        /// Splits a count of seconds into days, hours, minutes and seconds. Example: 90061 gives 1日
        /// 1時間 1分 1秒, since 90061 % 86400 = 3661, and 3661 / 3600 = 1, and 61 / 60 = 1.
        /// </summary>
        public string timeForDate(int time)
        {
            string tiOut = "";

            tiOut = (time / 3600 / 24) + "日 " +
                    (time % 86400 / 3600) + "時間 " +
                    (time % 3600 / 60) + "分 " +
                    (time % 60) + "秒";
            return tiOut;
        }

        /// <summary>
        /// Keeps the MAC of the last IP-enabled adapter WMI returns, an empty string if none is
        /// enabled, and "unavailable" if the WMI query throws.
        /// </summary>
        public string GetMacAddress()
        {
            try
            {
                string macAddress = string.Empty;

                var mc = new ManagementClass("Win32_NetworkAdapterConfiguration");

                var moc = mc.GetInstances();

                foreach (var mo in moc)
                {
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        macAddress = mo["MacAddress"].ToString();
                    }
                }

                moc = null;
                mc = null;
                return macAddress;
            }
            catch
            {
                return "unavailable";
            }
        }

        /// <summary>
        /// Hands the URL to Process.Start as the file name, so the shell's registered handler opens
        /// it.
        /// </summary>
        public void openUrl(string url)
        {
            Process p = new Process();
            p.StartInfo.FileName = url;
            p.Start();
        }

        /// <summary>
        /// Downloads into a "temp" folder beside the target as name + ".temps", deleting any old
        /// temp file and the old target first. On success it moves the temp file into place and
        /// returns true; any exception returns false, leaving no target file.
        /// </summary>
        public bool HttpDownload(string url, string path)
        {
            string tempPath = System.IO.Path.GetDirectoryName(path) + @"\temp";
            System.IO.Directory.CreateDirectory(tempPath);
            string tempFile = tempPath + @"\" + System.IO.Path.GetFileName(path) + ".temps";

            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);
            }
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            try
            {
                FileStream fs = new FileStream(tempFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;

                HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;
                // nowMax and nowMin are written here off the UI thread and read by updateGo
                // through runAnim.
                nowMax = webResponse.ContentLength;
                Stream st = webResponse.GetResponseStream();
                byte[] by = new byte[1024];
                nowMin = 0;
                int osize = st.Read(by, 0, (int)by.Length);
                // Counts bytes received so far; the final zero-length read adds nothing.
                nowMin += osize;
                while (osize > 0)
                {
                    fs.Write(by, 0, osize);
                    osize = st.Read(by, 0, (int)by.Length);
                    nowMin += osize;
                }
                fs.Close();
                st.Close();

                // The target appears only after the whole body is written, so a finished path
                // never holds a partial download.
                File.Move(tempFile, path);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the file's MD5 as 32 lowercase hex digits, which next compares by exact string
        /// equality with the server's fileListMD5 and updateMD5. Failures are rethrown with the
        /// original message appended.
        /// </summary>
        public string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("GetMD5HashFromFile() fail, error:" + ex.Message);
            }
        }
    }
}
