/*
 * Holds one image resource, loaded either as a WPF BitmapImage (type 0) or as a
 * System.Drawing.Bitmap (any other type). For files on disk it keeps the file information so
 * updateFile reloads only when the file's length has changed. Images loaded from application
 * resources are marked so they are never reloaded.
 */
using GarneLix.Root;
using System.Windows.Media.Imaging;

namespace GarneLix.Root
{
    //资源容器 Resource Container
    public class RC
    {
        public System.Drawing.Bitmap b;
        public BitmapImage bi;
        public System.IO.FileInfo info; //加载时保存资源文件信息
        public bool noInto; //构造时指定 noInto参数后， 后续的更新无法对既有bg进行更新
        public bool reUpdate;
        public RC(string path,int type,int h = 0 ,int w = 0)
        {
            noInto = false;
            reUpdate = false;
            if (System.IO.File.Exists(path))
            {
                info = new System.IO.FileInfo(path);
                if (type == 0) //加载
                {
                    bi = RF.LoadBitmapImage(path, h, w);
                }
                else
                {
                    //图片缩小用 C#自身的加载可以优化内存占用空间
                    b = RF.LoadBitmap(path);
                }
            }
            else
            {
                RF.Log(string.Format(RF.T(LO.SysEorro_NoResFile), path));
            }
        }
        public RC(string path)
        {
            // Images from application resources have no file on disk, so updates are turned off
            // for them.
            noInto = true;
            bi = RF.loadBitmapFormApp(path);
        }
        public RC(BitmapImage bi)
        {
            // With no file information stored, checkFile returns true, so any later updateFile
            // always reloads from the given path.
            this.bi = bi;
        }
        public bool checkFile(string path)
        {
            // A missing record (file absent at construction, or an in-memory image) counts as
            // changed, so the file is reloaded without any comparison.
            if (info == null) return true;
            if (!System.IO.File.Exists(path)) return false;
            System.IO.FileInfo p = new System.IO.FileInfo(path);
            // Only the length is compared: a file going from 1024 to 2048 bytes is reloaded, but
            // an edit that keeps the same size is not detected. The new info becomes the baseline
            // for the next check.
            if (p.Length != info.Length)
            {
                info = p;
                return true;
            }
            return false;
        }
        public void updateFile(string path, int type = 0, int h = 0, int w = 0)
        {
            // Images from application resources are never reloaded.
            if (noInto) return;
            if (checkFile(path))
            {
                if (type == 0) //加载
                {
                    bi = RF.LoadBitmapImage(path, h, w);
                }
                else
                {
                    //图片缩小用 C#自身的加载可以优化内存占用空间
                    b = RF.LoadBitmap(path);
                }
            }

        }
    }
}
