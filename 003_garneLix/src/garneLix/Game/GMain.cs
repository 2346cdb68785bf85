/*
 * Runs the game preview. On load it saves the current project, reserves the HTTP URL and firewall
 * port through elevated netsh calls, and starts an HttpListener on port 40332. A background thread
 * accepts requests from that listener and hands each one to the thread pool. There processRequest
 * answers with a built-in page or script for marker paths, or with a file from the work folder. A
 * one-shot timer then opens the local page in a browser. Closing the form stops the listener,
 * aborts the accept thread and closes the debug window if one is set.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Net;

namespace GarneLix.Game
{
    /// <summary>
    /// 刚窗口
    /// </summary>
    public partial class GMain : Form
    {
        /// <summary>
        /// Accept-loop thread that runs update; it is aborted when the form closes.
        /// </summary>
        private Thread thread;
        /// <summary>
        /// Folder served to the browser, read once from the work path in the constructor, so later
        /// changes to that setting do not move the served folder.
        /// </summary>
        private string localPath;
        private HttpListener listener;
        private string url;
        /// <summary>
        /// Help window reference, set back to null by Help_FormClosed when that window closes.
        /// </summary>
        private GHelp help;
        /// <summary>
        /// Debug window, closed together with this form if it is set.
        /// </summary>
        private GDebug debug;

        /// <summary>
        /// 启动刚窗口
        /// </summary>
        public GMain()
        {
            localPath = Root.RV.WorkPath;
            help = null;
            debug = null;
            InitializeComponent();
            if (Root.RV.DefaultRun)
            {
            }
        }

        /// <summary>
        /// 帮助信息关闭
        /// </summary>
        /// <param name="sender">p1</param>
        /// <param name="e">p2</param>
        private void Help_FormClosed(object sender, FormClosedEventArgs e)
        {
            help = null;
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender">p1</param>
        /// <param name="e">p2</param>
        private void GMain_Load(object sender, EventArgs e)
        {
            Root.RP.saveProject(true);
            this.Text = Root.RV.NowProject.name;
            string localIP = GetIpAddress();
            // Registration runs before Start because a wildcard + prefix needs a URL reservation,
            // or admin rights, for HttpListener.Start to succeed. Each netsh call waits for its
            // process to exit, so Load blocks until all of them finish.
            AddAddress("http://+:40332");
            //开启游戏服务
            listener = new HttpListener();
            listener.AuthenticationSchemes = AuthenticationSchemes.Anonymous;
            // The + host accepts requests for any host name or address on this port, and an
            // HttpListener prefix must end in a slash.
            listener.Prefixes.Add("http://+:40332/");
            url = "http://127.0.0.1:40332/@html";
            listener.Start();
            // GetContext blocks, so accepting runs on its own background thread, which does not
            // keep the process alive once the form exits.
            thread = new Thread(update);
            thread.IsBackground = true;
            thread.Start();
            // Started last, so the browser is opened only after the listener is already accepting.
            timer1.Start();
        }

        /// <summary>
        /// Adds a URL reservation for two accounts, an inbound TCP firewall rule and an IP listen
        /// entry, each through its own netsh process. The runas verb with UseShellExecute requests
        /// elevation for every call. WaitForExit makes the four commands run strictly one after
        /// another. The firewall rule names port 40332 directly and does not use the address
        /// argument.
        /// </summary>
        public static void AddAddress(string address)
        {
            string args = string.Format(@"http add urlacl url={0}/ user=Everyone",address); //requires admin
            string args2 = string.Format(@"http add urlacl url={0}/ user=NT authority\NETWORK SERVICE", address);
            string args3 = @"advfirewall firewall add rule name=现有动漫连接 dir=in protocol=tcp localport=40332 profile=any localip=any remoteip=any edge=yes security=notrequired action=allow";
            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("netsh", args);
            psi.Verb = "runas";
            psi.CreateNoWindow = true;
            psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            psi.UseShellExecute = true;
            System.Diagnostics.Process.Start(psi).WaitForExit();
            psi = new System.Diagnostics.ProcessStartInfo("netsh", args2);
            psi.Verb = "runas";
            psi.CreateNoWindow = true;
            psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            psi.UseShellExecute = true;
            System.Diagnostics.Process.Start(psi).WaitForExit();
            psi = new System.Diagnostics.ProcessStartInfo("netsh", args3);
            psi.Verb = "runas";
            psi.CreateNoWindow = true;
            psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            psi.UseShellExecute = true;
            System.Diagnostics.Process.Start(psi).WaitForExit();
            args = string.Format(@"http add iplisten ipaddress=0.0.0.0:{0}", 605);
            psi = new System.Diagnostics.ProcessStartInfo("netsh", args);
            psi.Verb = "runas";
            psi.CreateNoWindow = true;
            psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            psi.UseShellExecute = true;
            System.Diagnostics.Process.Start(psi).WaitForExit();
        }

        /// <summary>
        /// 开启游戏服务
        /// </summary>
        public void update()
        {
            // Each pass blocks for the next request, queues it to the thread pool so several
            // requests can be served at once, then sleeps 10 ms. Any exception, such as GetContext
            // failing after the listener stops, is logged and the loop continues.
            while (thread.ThreadState != System.Threading.ThreadState.Aborted)
            {
                try
                {
                    HttpListenerContext listenerContext = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(new WaitCallback(processRequest), listenerContext);
                    System.Threading.Thread.Sleep(10);
                }
                catch (System.Exception m)
                {
                    Root.RF.Log(m.Message);
                }
            }
        }

        /// <summary>
        /// 处理游戏请求
        /// </summary>
        /// <param name="listenerContext">p1</param>
        public void processRequest(object listenerContext)
        {
            try
            {
                HttpListenerContext context = (HttpListenerContext)listenerContext;
                // RawUrl keeps any query string. The leading slash is removed and the rest is
                // UTF-8 URL-decoded before being joined to the work folder, so /img/a%20b.png
                // becomes img\a b.png under that folder.
                string filename = context.Request.RawUrl.Remove(0, 1);
                string filePath = Path.Combine(localPath, System.Web.HttpUtility.UrlDecode(filename, System.Text.Encoding.GetEncoding("utf-8")));
                // A path containing undefined skips every branch, so this single zero byte is sent
                // as the body.
                byte[] _responseArray = new byte[1];
                // Markers are matched anywhere in the combined path and tested in this order, so
                // the first hit wins. Their responses keep the listener's default status code.
                if (filePath.IndexOf("@html") >= 0)
                {
                    _responseArray = Root.RF.loadByteFormApp("html/index.html");
                }
                else if (filePath.IndexOf("@css") >= 0)
                {
                    _responseArray = Root.RF.loadByteFormApp("html/css/index.css");
                }
                else if (filePath.IndexOf("@jsM") >= 0)
                {
                    _responseArray = Root.RF.loadByteFormApp("html/js/m.js");
                }
                else if (filePath.IndexOf("@jsU") >= 0)
                {
                    _responseArray = Root.RF.loadByteFormApp("html/js/update.js");
                }
                else if (filePath.IndexOf("@jsL") >= 0)
                {
                    _responseArray = Root.RF.loadByteFormApp("html/js/laya.js");
                }
                else if (filePath.IndexOf("@logo") >= 0)
                {
                    _responseArray = Root.RF.loadByteFormApp("logo.png");
                }
                else if (filePath.IndexOf("undefined") >= 0)
                {
                }
                else
                {
                    // A trailing separator is appended so that a sibling folder whose name begins
                    // with the work folder's name does not pass the StartsWith test.
                    string rootPath = Path.GetFullPath(localPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    // A file is served only when it exists and its full path, after .. segments
                    // are resolved, lies under the work folder. Anything else gets status 404 and
                    // the 404.html page from the work folder's parent.
                    if (!File.Exists(filePath) || !Path.GetFullPath(filePath).StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
                    {
                        Console.WriteLine("出现不存在的请求：" + filePath);
                        context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                        _responseArray = File.ReadAllBytes(localPath + "/../404.html");
                    }
                    else
                    {
                        context.Response.StatusCode = (int)HttpStatusCode.OK;
                        _responseArray = File.ReadAllBytes(filePath);
                    }
                }
                // The length is set before writing, and disposing the output stream ends the
                // response.
                context.Response.ContentLength64 = _responseArray.Length;
                using (Stream _responseStream = context.Response.OutputStream)
                {
                    _responseStream.Write(_responseArray, 0, _responseArray.Length);
                }
            }
            catch (System.Exception m)
            {
                // Errors, including a missing 404.html, are only logged and no body is written.
                Root.RF.Log(m.Message);
            }
        }

        /// <summary>
        /// 刚窗口关闭时
        /// </summary>
        /// <param name="sender">p1</param>
        /// <param name="e">p2</param>
        private void GMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stopping the listener first releases the GetContext call that blocks in update, and
            // then the thread is aborted.
            listener.Stop();
            if (thread != null)
            {
                thread.Abort();
            }
            if (debug != null)
            {
                debug.Close();
            }
        }

        /// <summary>
        /// 计时结束
        /// </summary>
        /// <param name="sender">p1</param>
        /// <param name="e">p2</param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopped at once so that the one-second interval opens the browser a single time.
            timer1.Stop();
            Root.RF.openUrl(url);
        }

        /// <summary>
        /// Returns the first address from a DNS lookup of this machine's name; an empty address
        /// list throws.
        /// </summary>
        private string GetIpAddress()
        {
            string hostName = Dns.GetHostName();
            //获取IPV4集合
            IPHostEntry localhost = Dns.GetHostByName(hostName);
            IPAddress ipAddr = localhost.AddressList[0];
            return ipAddr.ToString();
        }
    }
}
