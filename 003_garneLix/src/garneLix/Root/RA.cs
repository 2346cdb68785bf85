using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace GarneLix.Root
{
    /// <summary>
    /// 商店文件的上传与下载任务
    /// </summary>
    public class RA
    {
        /// <summary>
        /// 下载任务
        /// </summary>
        public class downTask
        {
            public int id;
            public string file;
            public string url;
            //已下载字节数
            public long now;
        }

        private static List<downTask> tasks = new List<downTask>();

        /// <summary>
        /// 上传文件到文件服务器 (baseUrl/oss/key)
        /// </summary>
        public static bool UpFile(string key, string file)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.UploadData(RN.baseUrl + "oss/" + key, "PUT", File.ReadAllBytes(file));
                }
                return true;
            }
            catch (Exception e)
            {
                RF.Log(e.Message);
                return false;
            }
        }

        /// <summary>
        /// 下载文件到本地
        /// </summary>
        public static bool DownFile(string url, string file)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.DownloadFile(url, file);
                }
                return true;
            }
            catch (Exception e)
            {
                RF.Log(e.Message);
                if (File.Exists(file)) File.Delete(file);
                return false;
            }
        }

        /// <summary>
        /// 查找正在进行的下载任务
        /// </summary>
        public static downTask FindDownTask(int id)
        {
            lock (tasks)
            {
                return tasks.Find(t => t.id == id);
            }
        }

        /// <summary>
        /// 开始下载任务，完成后记入已下载的商品
        /// </summary>
        public static void DoDownTask(int id, string file, string url)
        {
            downTask task = new downTask() { id = id, file = file, url = url, now = 0 };
            lock (tasks)
            {
                tasks.Add(task);
            }
            Thread thread = new Thread(() =>
            {
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    using (WebResponse response = request.GetResponse())
                    using (Stream input = response.GetResponseStream())
                    using (FileStream output = File.Create(file))
                    {
                        byte[] buffer = new byte[8192];
                        int n;
                        while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, n);
                            task.now += n;
                        }
                    }
                    RV.TInfo.downPack[id] = file;
                    RV.TInfo.save();
                }
                catch (Exception e)
                {
                    RF.Log(e.Message);
                }
                lock (tasks)
                {
                    tasks.Remove(task);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
