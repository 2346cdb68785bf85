// Stand-in for GarneLix's update server (the launcher's ApiClient.baseUrl). From a folder of files it computes the
// "Dextra" file list, the update pack (the files' bytes at the offsets the list names) and their MD5s, and answers
// game/main.php with the version and their URLs. Listens on 127.0.0.1 only.
// Usage: UpdateServer.exe <folder> <version a.b.c> [port=8080] [main version=120]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace UpdateServer
{
    public class Server
    {
        public readonly string Url;
        public readonly JObject Data;
        readonly byte[] list, pack;
        readonly HttpListener http = new HttpListener();

        public Server(string folder, string info, int port, int ver)
        {
            Url = "http://127.0.0.1:" + port + "/";
            folder = Path.GetFullPath(folder).TrimEnd('/', '\\');
            var names = Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(folder.Length + 1).Replace('\\', '/')).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            var lm = new MemoryStream(); var lw = new BinaryWriter(lm); var pm = new MemoryStream();
            lw.Write(Encoding.ASCII.GetBytes("Dextra")); lw.Write(ver); lw.Write(names.Length);
            foreach (string n in names)
            {
                byte[] b = File.ReadAllBytes(Path.Combine(folder, n)), nb = Encoding.UTF8.GetBytes(n);
                lw.Write(0); lw.Write((int)pm.Length); lw.Write(b.Length); lw.Write(nb.Length); lw.Write(nb);
                pm.Write(b, 0, b.Length);
            }
            lw.Flush(); list = lm.ToArray(); pack = pm.ToArray();
            Data = new JObject { ["ver"] = ver, ["info"] = info, ["msg"] = "GarneLix " + info + ": " + names.Length + " files",
                ["mainUrl"] = Url + "update.dat", ["mainMD5"] = Md5(pack), ["fileListUrl"] = Url + "filelist.dat",
                ["fileListMD5"] = Md5(list), ["updateUrl"] = Url + "update.dat", ["updateMD5"] = Md5(pack) };
            http.Prefixes.Add(Url);
        }

        static string Md5(byte[] b) => string.Concat(MD5.Create().ComputeHash(b).Select(x => x.ToString("x2")));

        public void Start()
        {
            http.Start();
            new Thread(() =>
            {
                try { while (true) Answer(http.GetContext()); }
                catch (Exception) when (!http.IsListening) { }
            }) { IsBackground = true }.Start();
        }

        public void Stop() => http.Close();

        void Answer(HttpListenerContext c)
        {
            string p = c.Request.Url.AbsolutePath;
            long time = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            byte[] b = p == "/game/main.php" ? Encoding.UTF8.GetBytes(new JObject { ["code"] = 1, ["msg"] = "ok", ["time"] = time, ["data"] = Data }.ToString())
                : p == "/filelist.dat" ? list : p == "/update.dat" ? pack : null;
            if (b == null) c.Response.StatusCode = 404;
            else { c.Response.ContentLength64 = b.Length; c.Response.OutputStream.Write(b, 0, b.Length); }
            c.Response.Close();
        }

        static void Main(string[] a)
        {
            var s = new Server(a[0], a[1], a.Length > 2 ? int.Parse(a[2]) : 8080, a.Length > 3 ? int.Parse(a[3]) : 120);
            s.Start();
            Console.WriteLine("Update server for " + a[0] + " (version " + a[1] + ") on " + s.Url + "; Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
