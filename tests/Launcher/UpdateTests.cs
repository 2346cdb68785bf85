using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GarneLixLaunch;
using Xunit;

namespace GarneLix.Tests.Launcher
{
    public class UpdateTests : IDisposable
    {
        readonly string folder = Temp(), client = Temp();
        readonly UpdateServer.Server server;

        public UpdateTests()
        {
            File.WriteAllText(Path.Combine(folder, "a.txt"), "アップデート a");
            File.WriteAllBytes(Path.Combine(folder, "b.bin"), new byte[] { 0, 1, 2, 255 });
            File.WriteAllBytes(Path.Combine(folder, "c.dll"), new byte[3000]);
            server = new UpdateServer.Server(folder, "1.2.3", FreePort(), 120);
            server.Start();
            ApiClient.baseUrl = server.Url;
            IVal.BasePath = client + "/";
        }

        public void Dispose() => server.Stop();

        static string Temp() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void GetCofReturnsTheServersConfig()
        {
            ApiResponse dj = ApiClient.getCof();
            Assert.Equal(1, dj.Code);
            Assert.Equal(server.Data.ToString(), dj.json.ToString());
        }

        [Fact]
        public void FileListAndPackGiveBackTheFiles()
        {
            ApiResponse dj = ApiClient.getCof();
            var web = new WebClient();
            web.DownloadFile(dj.json.Value<string>("fileListUrl"), IVal.BasePath + "filelist.dat");
            web.DownloadFile(dj.json.Value<string>("updateUrl"), IVal.BasePath + "update.dat");

            DFileList dfi = new DFileList(new IRWFile("filelist.dat"));
            foreach (DFile df in dfi.ReadFile())
            {
                IRWFile.WriteFile(df.Name, df.bytes);
            }

            Assert.Equal(3, dfi.list.Count);
            foreach (string f in Directory.GetFiles(folder))
            {
                Assert.Equal(File.ReadAllBytes(f), File.ReadAllBytes(Path.Combine(client, Path.GetFileName(f))));
            }
        }

        [Fact]
        public void ReplyThatIsNotJsonGivesCodeMinusOne()
        {
            var http = new HttpListener();
            ApiClient.baseUrl = "http://127.0.0.1:" + FreePort() + "/";
            http.Prefixes.Add(ApiClient.baseUrl);
            http.Start();
            http.BeginGetContext(ar =>
            {
                var c = http.EndGetContext(ar);
                byte[] b = Encoding.UTF8.GetBytes("<html>503</html>");
                c.Response.OutputStream.Write(b, 0, b.Length);
                c.Response.Close();
            }, null);

            ApiResponse dj = ApiClient.getCof();
            http.Close();

            Assert.Equal(-1, dj.Code);
            Assert.Null(dj.json);
        }
    }
}
