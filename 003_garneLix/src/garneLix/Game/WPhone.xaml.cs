/*
 * Serves the current project to a phone over the local network. On load the window saves the
 * project, adds URL and firewall rules through elevated netsh commands, starts an HttpListener on
 * port 2345 of the host's first DNS address, and shows a QR code of the phone page URL. A
 * background thread accepts connections and passes each one to the thread pool. There
 * processRequest answers with a built-in phone asset or a file under the work path. Closing the
 * window stops the listener and aborts the thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GarneLix.window;

namespace GarneLix.Game {
    /// <summary>
    /// WPhone.xaml 的交互逻辑
    /// </summary>
    public partial class GPhone : WToolsBase {
        private HttpListener listener;
        private Thread thread;
        /// <summary>
        /// The path is read once when the window is created.
        /// </summary>
        private string localPath = Root.RV.WorkPath;

        public GPhone() {
            InitializeComponent();
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e) {
            Root.RP.saveProject(true);
            string v = GetIpAddress();
            // The netsh URL reservation is what lets a process without administrator rights listen
            // on a prefix other than localhost.
            AddAddress("http://" + v + ":2345/");
            try {
                listener = new HttpListener();
                // 开始监听http请求
                listener.Start();
                // 添加该前缀的监听
                listener.Prefixes.Add("http://" + v + ":2345/");

                //启动后台线程监听是否有客户端程序请求
                thread = new Thread(update);
                thread.IsBackground = true;
                thread.Start();
            } catch (Exception ex) {
                // A failure here is only shown to the user, and the QR code below is still
                // generated.
                MessageBox.Show(ex.Message);
            }

            string path = "http://" + v + ":2345/" + "phone2.html?r=";
            string url = path;//需要生成二维码的网址
            QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator();
            QRCoder.QRCodeData qrCodeData = qrGenerator.CreateQrCode(url, QRCoder.QRCodeGenerator.ECCLevel.Q);
            QRCoder.QRCode qrCode = new QRCoder.QRCode(qrCodeData);
            System.Drawing.Bitmap bitmap = qrCode.GetGraphic(5);
            image.Source = Root.RF.BitmapToBitmapImage(bitmap);
        }

        // 增加服务地址
        public static void AddAddress(string address) {
            // The address goes into a cmd.exe command line, so an address with shell
            // metacharacters or line breaks is dropped before any command runs.
            if (address != null && address.IndexOfAny(new char[] { '&', '|', '<', '>', '^', '"', '%', '\r', '\n' }) >= 0) {
                return;
            }
            string comm = string.Format("netsh http add urlacl url={0} user=everyone ", address);
            string comm2 = string.Format("netsh advfirewall firewall add rule name=\"port\" dir=in action=allow protocol=TCP localport=2345", address);
            string comm3 = "netsh advfirewall firewall add rule name=\"port\" dir=out action=allow protocol=TCP localport=2345";

            ProcessStartInfo psi = new ProcessStartInfo("cmd.exe", "/c " + comm);
            // The runas verb needs UseShellExecute set to true and makes Windows ask for
            // elevation; WaitForExit keeps the three commands in order.
            psi.Verb = "runas";
            psi.CreateNoWindow = true;
            psi.WindowStyle = ProcessWindowStyle.Hidden;
            psi.UseShellExecute = true;
            Process p = Process.Start(psi);
            p.WaitForExit();

            psi = new ProcessStartInfo("cmd.exe", "/c " + comm2);
            psi.Verb = "runas";
            psi.CreateNoWindow = true;
            psi.WindowStyle = ProcessWindowStyle.Hidden;
            psi.UseShellExecute = true;
            p = Process.Start(psi);
            p.WaitForExit();

            psi = new ProcessStartInfo("cmd.exe", "/c " + comm3);
            psi.Verb = "runas";
            psi.CreateNoWindow = true;
            psi.WindowStyle = ProcessWindowStyle.Hidden;
            psi.UseShellExecute = true;
            p = Process.Start(psi);
            p.WaitForExit();
        }

        public void update() {
            // The loop ends only once the Abort call from the closing handler takes effect. After
            // the listener is stopped, GetContext throws, and that exception is logged before the
            // loop runs again.
            while (thread.ThreadState != System.Threading.ThreadState.Aborted) {
                try {
                    HttpListenerContext listenerContext = listener.GetContext();//等待客户端连接,堵塞线程
                    // Queuing each context lets this loop return to GetContext while earlier
                    // responses are still being written.
                    ThreadPool.QueueUserWorkItem(processRequest, listenerContext);
                    System.Threading.Thread.Sleep(10);
                } catch (System.Exception ex) {
                    Root.RF.Log(ex.Message);
                }
            }
        }

        // 处理http请求
        public void processRequest(object listenerContext) {
            // Every exception is swallowed here, because an unhandled exception on a thread pool
            // thread would end the process.
            try {
                HttpListenerContext context = (HttpListenerContext)listenerContext;
                // This drops the leading slash but keeps the query string, so a request for
                // phone2.html?r= still matches the first check below.
                string download = context.Request.RawUrl.Remove(0,1);
                // Decoding runs on the combined path, so escapes such as %20 become real path
                // characters before the containment check.
                string file = HttpUtility.UrlDecode(System.IO.Path.Combine(localPath, download), System.Text.Encoding.GetEncoding("UTF-8"));

                byte[] buffer = new byte[1];
                // Matching is by substring, in this order, so any path that contains a listed name
                // gets the built-in asset: a request for level5.js returns Asset/Com/Phone/5.js.
                if (file.IndexOf("phone2.html") >= 0) {
                    buffer = Root.RF.loadByteFormApp("Asset/Com/Phone/index.html");
                } else if (file.IndexOf("qrcode.min.js") >= 0) {
                    buffer = Root.RF.loadByteFormApp("Asset/Com/Phone/qrcode.min.js");
                } else if (file.IndexOf("JSZip.js") >= 0) {
                    buffer = Root.RF.loadByteFormApp("Asset/Com/Phone/JSZip.js");
                } else if (file.IndexOf("5.js") >= 0) {
                    buffer = Root.RF.loadByteFormApp("Asset/Com/Phone/5.js");
                } else if (file.IndexOf("6.js") >= 0) {
                    buffer = Root.RF.loadByteFormApp("Asset/Com/Phone/6.js");
                } else if (file.IndexOf("7.js") >= 0) {
                    buffer = Root.RF.loadByteFormApp("Asset/Com/Phone/7.js");
                } else {
                    // A path that contains garnelix (case-sensitive) skips both branches and gets
                    // the one-byte zero buffer with the default status.
                    if (file.IndexOf("garnelix") < 0) {
                        if (!IsInsideWorkPath(file) || !System.IO.File.Exists(file)) {
                            Console.WriteLine("文件未找到：" + file);
                            context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                            // A missing file, or one outside the work path, still gets a body,
                            // read from 7.js in the work path, with status 404.
                            buffer = System.IO.File.ReadAllBytes(localPath + "7.js");
                        } else {
                            context.Response.StatusCode = 200;//指定HTTP响应状态为200
                            buffer = System.IO.File.ReadAllBytes(file);
                        }
                    }
                }
                context.Response.ContentLength64 = buffer.Length;
                using (System.IO.Stream output = context.Response.OutputStream) {
                    output.Write(buffer, 0, buffer.Length);
                }
                Root.RF.Log("响应数据成功");//console输出
            } catch {
                
            }
        }

        // 判断请求的文件是否位于工作目录之内
        private bool IsInsideWorkPath(string file) {
            try {
                // An empty localPath falls back to the current directory, and the trailing
                // separator keeps C:\work from matching C:\workspace\a.png.
                string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(localPath) ? "." : localPath);
                if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) {
                    root += System.IO.Path.DirectorySeparatorChar;
                }
                // GetFullPath resolves .. segments, so work/../x.txt is compared as it resolves,
                // outside the root, and returns false; any exception also returns false.
                string full = System.IO.Path.GetFullPath(file);
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Takes the first address in the host's DNS list, whichever adapter it belongs to; an
        /// empty list makes the index throw IndexOutOfRangeException.
        /// </summary>
        private string GetIpAddress() {
            //获取本机名
            string hostName = Dns.GetHostName();   
            //获取本机dns IP对象
            IPHostEntry ipEntry = Dns.GetHostByName(hostName);  
            //从IP地址列表中获取本机IP,Address[0]，为本机有线网卡IP
            IPAddress ipAddress = ipEntry.AddressList[0];   
            //转换成字符串形式，如：192.168.1.104
            return ipAddress.ToString(); 
        }

        private void WToolsBase_Closing(object sender, CancelEventArgs e) {
            if (listener != null) {
                // Stopping the listener makes the blocked GetContext call throw, so the thread
                // leaves that call; Abort then ends the update loop.
                listener.Stop();
            }
            if (thread != null) {
                thread.Abort();
            }
        }
    }
}
