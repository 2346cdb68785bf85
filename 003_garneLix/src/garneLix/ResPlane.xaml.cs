using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using GarneLix.Root;
using GarneLix.Root;
using GarneLix.Data;
using GarneLix.WindowAVG;
using GarneLix.Contrl;
using System.Threading;

namespace GarneLix.ContrlAVG
{
    public partial class ResPlane : UserControl
    {

        string[] basePath;

        public string musicPath;
        Dictionary<string, int[]> loadImage;
        Thread m_timer;
        RadioButton nowRadio;

        /// <summary>
        /// Runs on the background loader thread. Each queued image gets an RC cached in RV.CB under
        /// its path plus "updateEvent", so a path is built once and later only refreshed. The
        /// button itself is built through Dispatcher.Invoke, because UI elements must be created on
        /// the UI thread.
        /// </summary>
        public void runAnim()
        {
            try
            {
                
                foreach(var v in loadImage)
                {
                    double dis = 0.2;
                    if (RV.CB.ContainsKey(v.Key + "updateEvent"))
                    {
                        var obj = RV.CB[v.Key + "updateEvent"];
                        // Refresh the cached entry only when checkFile reports a change; otherwise
                        // the cached bitmap is used as it is.
                        if (obj.checkFile(v.Key))
                        {
                            obj.updateFile(v.Key, 0, 400, 0);
                        }
                        updateE ue = updateGo;
                        this.Dispatcher.Invoke(ue, new object[] { v.Key, obj.bi, v.Value[0], v.Value[1] });
                    }
                    else
                    {
                        RC ep = new RC(v.Key, 0, 400, 0);
                        RV.CB[v.Key + "updateEvent"] = ep;
                        updateE ue = updateGo;
                        this.Dispatcher.Invoke(ue, new object[] { v.Key, ep.bi, v.Value[0], v.Value[1] });
                    }
                }
                
            }catch(ThreadAbortException ex)
            {
                RF.Log(ex.Message);
            }
            finally
            {
                
            }
        }

        /// <summary>
        /// Called on the UI thread with a bitmap the loader thread produced.
        /// </summary>
        private delegate void updateE(string path, BitmapImage bi,int w,int h);
        private void updateGo(string path, BitmapImage bi, int w, int h)
        {
            // The width decides the type: initBackGround queues 133, initHalf queues 80. Changing
            // either size without changing this test gives the wrong type. The label is the file
            // name after the last backslash.
            makeButton(bi, path, w, h, false, path.Substring(path.LastIndexOf("\\") + 1), w == 133 ? 0 : 1);
        }

        /// <summary>
        /// Stops the previous loader before the dictionary is replaced. Otherwise buttons from the
        /// old folder could still be added after resMain was cleared.
        /// </summary>
        private void reLoad()
        {
            if (m_timer != null)
            {
                m_timer.Abort();
                m_timer = null;
            }
            loadImage = new Dictionary<string, int[]>();
        }

        private void startLoad()
        {
            m_timer = new Thread(runAnim);
            // Background thread, so an unfinished load does not keep the process alive on exit.
            m_timer.IsBackground = true;
            m_timer.Start();
        }


        public ResPlane()
        {
            // Indices 0 to 5 match the type codes and res1 to res6. Each entry is appended to
            // RV.WorkPath to form that category's root.
            basePath = new string[] { "", "", "\\ResFile\\", "", "", "" };
            InitializeComponent();
            loadImage = new Dictionary<string, int[]>();
            
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Checking the first radio raises res1_Checked, which fills the first view.
            res1.IsChecked = true;
        }

        /// <summary>
        /// Builds the breadcrumb bar. The part of path after b is put behind the label bname and
        /// split on backslashes, and empty pieces are dropped. For example, with b "W\" and path
        /// "W\a\b", the crumbs are bname, "a", "b".
        /// </summary>
        private void updateDir(string path,string b,string bname,int type)
        {
            dir.Children.Clear();
            var aa = bname + "\\" + path.Replace(b, "");
            var bb = aa.Split('\\');
            List<string> c = new List<string>();
            for (int i = 0; i < bb.Length; i++)
            {
                if (bb[i].Length > 0)
                    c.Add(bb[i]);
            }
            for (int i = 0; i < c.Count; i++)
            {
                TextBlock tb = new TextBlock();
                tb.Text = c[i];
                // The last crumb is the folder being shown, so it gets no click handler. A
                // separator still follows every crumb, including the last.
                if (i == c.Count - 1) { }
                else
                {
                    tb.Foreground = Brushes.Blue;
                    tb.Cursor = Cursors.Hand;
                    tb.MouseDown += Tb_MouseDown;
                    // The tag holds the category type and the folder that this crumb leads to.
                    tb.Tag = new object[] { type,makePath(b,c,i,bname)};
                }
                dir.Children.Add(tb);
                TextBlock l1 = new TextBlock();
                l1.Text = "\\";
                l1.Margin = new Thickness(3, 0, 3, 0);
                dir.Children.Add(l1);
            }
        }

        /// <summary>
        /// Joins baseP with crumbs 0 to max, each followed by a backslash. Every crumb equal to
        /// bname is left out, not only the first. Example: baseP "X\ResFile\", crumbs [bname, "a",
        /// "b"], max 1 gives "X\ResFile\a\".
        /// </summary>
        private string makePath(string baseP,List<string> path,int max,string bname)
        {
            string c = "";
            c += baseP;
            for(int i = 0; i <= max; i++)
            {
                if(path[i] != bname)
                {
                    c += path[i] + "\\";
                }
            }
            return c;
        }

        private void Tb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            object[] c = tb.Tag as object[];
            int type = (int)c[0];
            string path = (string)c[1];
            resMain.Children.Clear();
            // Type 2 crumbs never get a handler, because the animation list is a single level
            // whose only crumb is also the last one.
            if (type == 0)
            {
                initBackGround(path);
            }
            else if(type == 1)
            {
                initHalf(path);
            }else if(type == 2)
            {
                return;
            }else if(type == 3)
            {
                initMusic(path, 3);
            }
            else if (type == 4)
            {
                initMusic(path, 4);
            }
            else if (type == 5)
            {
                initMusic(path, 5);
            }
        }


        /// <summary>
        /// Shared handler for all six radios. updateNow also calls it with null event args; this
        /// always rebuilds the category root, not the current subfolder.
        /// </summary>
        private void res1_Checked(object sender, RoutedEventArgs e)
        {

            resMain.Children.Clear();
            RadioButton rb = sender as RadioButton;
            nowRadio = rb;
            if(rb == res1)
            {
                initBackGround(RV.WorkPath + basePath[0]);
            }
            else if(rb == res2)
            {
                initHalf(RV.WorkPath + basePath[1]);
            }
            else if(rb == res3)
            {
                initAnim();
            }
            else if(rb == res4)
            {
                initMusic(RV.WorkPath + basePath[3],3);
            }
            else if (rb == res5)
            {
                initMusic(RV.WorkPath + basePath[4],4);
            }
            else if (rb == res6)
            {
                initMusic(RV.WorkPath + basePath[5],5);
            }

        }


        /// <summary>
        /// Built synchronously, so nothing is queued for the loader. reLoad is still needed to stop
        /// a loader left from an image folder.
        /// </summary>
        private void initAnim()
        {
            reLoad();
            
            for (int i = 0; i < RV.NowSettingAVG.setAnim.Count; i++)
            {
                DResAnimBase obj = RV.NowSettingAVG.setAnim[i];
                if(obj is DResAnimParticle)
                {
                    DResAnimParticle anp = obj as DResAnimParticle;
                    // A particle shows its first file whole. A frame animation shows the rect of
                    // its first frame. Entries whose file is not on disk, or which have no files
                    // or frames, are skipped.
                    if(anp.files.Count > 0)
                    {
                        string path = RV.WorkPath + "\\ResFile\\" + anp.files[0];
                        if (File.Exists(path))
                        {
                            BitmapImage bii = RF.CacheGet(path, false);
                            makeAnim(bii, anp, anp.name, new Rect(0, 0, bii.Width, bii.Height));
                        }
                    }
                }
                else if(obj is DResAnimFrame)
                {
                    DResAnimFrame anp = obj as DResAnimFrame;
                    string path = RV.WorkPath + "\\ResFile\\" + anp.file;
                    if (File.Exists(path))
                    {
                        BitmapImage bii = RF.CacheGet(path, false);
                        if (anp.anims.Count > 0)
                        {
                            
                            makeAnim(bii, anp, anp.name, anp.anims[0].getRect());
                        }
                    }
                }
            }
            //show dir
            updateDir(RV.WorkPath + basePath[2], RV.WorkPath + basePath[2],RF.T("主菜单"),2);
        }

        private void initBackGround(string path)
        {

            reLoad();
            DirectoryInfo root = new DirectoryInfo(path);
            // 列出下一下级的目录和文件
            var infos = root.GetFileSystemInfos();
            // Folders are added first and straight away. Images go to the loader queue, so folders
            // always come before images.
            foreach (FileSystemInfo f in infos)
            {
                BitmapImage bi = null;
                string fpath;
                bool isDir = false;
                if (f is DirectoryInfo)     //判断是否文件夹
                {
                    bi = RF.loadBitmapFormApp("fd.png");
                    fpath = f.FullName;
                    isDir = true;
                    makeButton(bi, fpath, 133, 80,isDir, f.Name,0);
                    continue;
                }
            }
            foreach (FileSystemInfo f in infos)
            {
                if (f is DirectoryInfo)     //判断是否文件夹
                {
                    continue;
                }
                else
                {
                    var name = RP.FileExtensionName(f.FullName);
                    if (name == ".jpg" || name == ".png" || name == ".gif" || name == ".jpeg")
                    {
                        // Full names are unique within one listing, so Add cannot hit a duplicate
                        // key.
                        loadImage.Add(f.FullName, new int[] { 133, 80 });
                        
                        continue;
                    }
                }
            }
            //show dir
            updateDir(path, RV.WorkPath + basePath[0],RF.T("POT ANIM"),0);
            // The loader starts only after the queue is complete, so it never enumerates a
            // dictionary that is still growing.
            startLoad();
        }

        private void initHalf(string path)
        {
            reLoad();
            DirectoryInfo root = new DirectoryInfo(path);
            // 列出下一下级的目录和文件
            var infos = root.GetFileSystemInfos();
            foreach (FileSystemInfo f in infos)
            {
                BitmapImage bi = null;
                string fpath;
                bool isDir = false;
                if (f is DirectoryInfo)     //判断是否文件夹
                {
                    bi = RF.CacheLoadApp("fd.png");
                    fpath = f.FullName;
                    isDir = true;
                    makeButton(bi, fpath, 80, 80,isDir, f.Name,1);
                    continue;
                }
            }
            foreach (FileSystemInfo f in infos)
            {
                if (f is DirectoryInfo)     //判断是否文件夹
                {
                    continue;
                }
                else
                {
                    var name = RP.FileExtensionName(f.FullName);
                    if (name == ".jpg" || name == ".png" || name == ".gif" || name == ".jpeg")
                    {
                        // The 80 width is what updateGo reads as the half-body type.
                        loadImage.Add(f.FullName, new int[] { 80, 80 });
                        continue;
                    }
                }
            }
            //show dir
            updateDir(path, RV.WorkPath + basePath[1],RF.T("半身图"), 1);
            startLoad();
        }

        /// <summary>
        /// Animation tiles are a fixed 75 by 75 and use type 2. This makes the hover popup show the
        /// animation instead of a still image.
        /// </summary>
        private void makeAnim(BitmapImage bitmap, DResAnimBase obj, string name, Rect rect)
        {
            iFImageRadio iim = new iFImageRadio();
            iim.Image = bitmap;
            var r = this.FindResource("ima_style") as Style;
            iim.Style = r;
            double temp = 1.0;
            temp = 75 / bitmap.Height;
            iim.Msg = name;
            iim.Width = 75;
            iim.Height = 75;
            iim.Tag = obj;
            iim.type = 2;
            resMain.Children.Add(iim);
            iim.Units = BrushMappingMode.Absolute;
            iim.Rect = rect;
            iim.Margin = new Thickness(3);
            iim.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
            iim.MouseEnter += Iim_MouseEnter;
            iim.MouseLeave += Iim_MouseLeave;
            iim.PreviewMouseLeftButtonDown += Iim_PreviewMouseLeftButtonDown;
        }

        /// <summary>
        /// index must be 3, 4 or 5. It picks the icon, the root in basePath and the label key, so
        /// index 3 gives "音乐4". Files are listed synchronously, and only .mp3, .ogg, .mid and .wav
        /// are shown.
        /// </summary>
        private void initMusic(string path,int index)
        {
            reLoad();
            DirectoryInfo root = new DirectoryInfo(path);
            // 列出下一下级的目录和文件
            var infos = root.GetFileSystemInfos();
            foreach (FileSystemInfo f in infos)
            {
                BitmapImage bi = null;
                string fpath;
                bool isDir = false;
                if (f is DirectoryInfo)     //判断是否文件夹
                {
                    bi = RF.CacheLoadApp("fd.png");
                    fpath = f.FullName;
                    isDir = true;
                    makeMusic(bi, fpath, isDir, f.Name,index);
                    continue;
                }
            }
            foreach (FileSystemInfo f in infos)
            {
                BitmapImage bi = null;
                string fpath;
                bool isDir = false;
                if (f is DirectoryInfo)     //判断是否文件夹
                { 
                    continue;
                }
                else
                {
                    var name = RP.FileExtensionName(f.FullName);
                    if (name == ".mp3" || name == ".ogg" || name == ".mid" || name == ".wav")
                    {
                        if (index == 3)
                        {
                            bi = RF.loadBitmapFormApp("bofang1.png");
                        }
                        else if (index == 4)
                        {
                            bi = RF.loadBitmapFormApp("bofang2.png");
                        }
                        else if (index == 5)
                        {
                            bi = RF.loadBitmapFormApp("bofang3.png");
                        }
                        fpath = f.FullName;
                        makeMusic(bi, fpath, isDir, f.Name, index);
                        continue;
                    }
                }
            }
            //show dir
            updateDir(path, RV.WorkPath + basePath[index],RF.T("音乐" + (index+1)), index);
        }

        /// <summary>
        /// Scales the tile to height maxH and keeps the aspect ratio. A 266 by 160 image with maxH
        /// 80 gives factor 0.5, so the tile is 133 by 80. The brush rect covers the whole bitmap in
        /// pixels.
        /// </summary>
        private iFImageRadio makeButton(BitmapImage bitmap,object obj,double maxW,double maxH, bool isDir,string name,int type)
        {
            iFImageRadio iim = new iFImageRadio();
            iim.Image = bitmap;
            var r = this.FindResource("ima_style") as Style;
            iim.Style = r;
            double temp = 1.0;
            temp = maxH / bitmap.Height;
            iim.Msg = name;
            iim.Width = bitmap.Width * temp;
            iim.Height = bitmap.Height * temp;
            iim.Tag = obj;
            iim.type = type;
            resMain.Children.Add(iim);
            iim.Units = BrushMappingMode.Absolute;
            iim.Rect = new Rect(0, 0, bitmap.Width, bitmap.Height);
            iim.Margin = new Thickness(3);
            // Folders open on double-click. Files get a hover preview and can be dragged onto the
            // canvas.
            if (isDir)
                iim.MouseDoubleClick += Iim_MouseDoubleClick;
            else
            {
                iim.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
                iim.MouseEnter += Iim_MouseEnter;
                iim.MouseLeave += Iim_MouseLeave;
                iim.PreviewMouseLeftButtonDown += Iim_PreviewMouseLeftButtonDown;
            }
            return iim;
        }

        /// <summary>
        /// Drag payload. type is the tile's category code, and data is its Tag: a file path, or the
        /// DResAnimBase for an animation.
        /// </summary>
        public class DropAVGData
        {
            public int type;
            public object data;
        }

        private void Iim_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging only starts while the canvas has a type 0 region or an event selected;
            // otherwise a press does nothing here.
            if ((RV.MainWindow.mainPlaneAVG.canvas.regionNow != null && RV.MainWindow.mainPlaneAVG.canvas.regionNow.type == 0)
                || RV.MainWindow.mainPlaneAVG.canvas.eventNow != null)
            {
                var v = sender as iFImageRadio;
                DropAVGData data = new DropAVGData();
                data.type = v.type;
                data.data = v.Tag;
                RV.isDropAvg = true;
                RV.MainWindow.mainPlaneAVG.canvas.showDrop(data);
                // DoDragDrop blocks until the drop ends, so isDropAvg and showDrop must be set
                // before it.
                DragDrop.DoDragDrop(sender as iFImageRadio, data, DragDropEffects.Move);
            }

        }

        /// <summary>
        /// Audio tiles are 80 high. Double-clicking a file plays it instead of showing a preview.
        /// </summary>
        private void makeMusic(BitmapImage bitmap, object obj, bool isDir, string name, int type)
        {
            iFImageRadio iim = new iFImageRadio();
            iim.Image = bitmap;
            var r = this.FindResource("ima_style") as Style;
            iim.Style = r;
            double temp = 1.0;
            temp = 80 / bitmap.Height;
            iim.Msg = name;
            iim.Width = bitmap.Width * temp;
            iim.Height = bitmap.Height * temp;
            iim.Tag = obj;
            iim.type = type;
            resMain.Children.Add(iim);
            iim.Units = BrushMappingMode.Absolute;
            iim.Rect = new Rect(0, 0, bitmap.Width, bitmap.Height);
            iim.Margin = new Thickness(3);
            if (isDir)
                iim.MouseDoubleClick += Iim_MouseDoubleClick;
            else
            {
                iim.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
                iim.MouseDoubleClick += Iim_MouseDoubleClick1;
                iim.PreviewMouseLeftButtonDown += Iim_PreviewMouseLeftButtonDown;
            }
        }

        private void Iim_MouseDoubleClick1(object sender, MouseButtonEventArgs e)
        {
            var v = sender as iFImageRadio;
            var vv = v.Tag as string;
            // A second double-click on the track that is playing stops it.
            if(vv == musicPath)
            {
                RV.MPlayer.Stop();
                musicPath = null;
            }
            else
            {
                RV.MPlayer.Open(new Uri(v.Tag as string));
                RV.MPlayer.Volume = 80;
                RV.MPlayer.Play();
                // The handler removes itself when the track ends and clears musicPath.
                // Double-clicking the same item after that plays it again instead of stopping.
                RV.MPlayer.MediaEnded += MPlayer_MediaEnded1;
                musicPath = vv;
            }
        }
        private void MPlayer_MediaEnded1(object sender, EventArgs e)
        {
            musicPath = null;
            RV.MPlayer.MediaEnded -= MPlayer_MediaEnded1;
        }


        private void MPlayer_MediaEnded(object sender, EventArgs e)
        {
            musicPath = null;
        }

        private void Iim_MouseLeave(object sender, MouseEventArgs e)
        {
            var pp = this.Resources["pp"] as System.Windows.Controls.Primitives.Popup;
            if (pp.IsOpen)
            {
                pp.IsOpen = false;
            }
        }

        private void Iim_MouseEnter(object sender, MouseEventArgs e)
        {
            var iim = sender as iFImageRadio;
            var pp = this.Resources["pp"] as System.Windows.Controls.Primitives.Popup;
            pp.Tag = iim;
            // Closing the popup first makes it reopen for the new tile instead of staying on the
            // previous one.
            if (pp.IsOpen)
            {
                pp.IsOpen = false;
            }
            pp.PlacementTarget = this;
            PreviewPic pic = pp.Child as PreviewPic;
            // If the popup's child is not a PreviewPic, the popup is not opened.
            if (pic != null)
            {
                pic.pop = pp;
                if (iim.type == 2)
                {
                    pic.setAnim(iim.Tag as DResAnimBase);
                }
                else
                {
                    pic.setImage(iim.Image);
                }
                pp.IsOpen = true;
            }
        }

        private void Iim_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            resMain.Children.Clear();
            var iim = sender as iFImageRadio;
            // Tag holds the folder's full path. The type keeps navigation inside the same
            // category, as in the breadcrumb handler.
            if (iim.type == 0)
            {
                initBackGround(iim.Tag as string);
            }
            else if (iim.type == 1)
            {
                initHalf(iim.Tag as string);
            }
            else if (iim.type == 2)
            {
                return;
            }
            else if (iim.type == 3)
            {
                initMusic(iim.Tag as string,3);
            }
            else if (iim.type == 4)
            {
                initMusic(iim.Tag as string,4);
            }
            else if (iim.type == 5)
            {
                initMusic(iim.Tag as string,5);
            }
        }

        private void in_Click(object sender, RoutedEventArgs e)
        {
            if (nowRadio == null)
                return;
            RadioButton rb = nowRadio;
            if (rb == res1)
            {
                // Opens the category folder with the system shell.
                System.Diagnostics.Process.Start(RV.WorkPath + basePath[0]);
            }
            else if (rb == res2)
            {
                System.Diagnostics.Process.Start(RV.WorkPath + basePath[1]);
            }
            else if (rb == res3)
            {
                WSettingAVG wa = new WSettingAVG();
                // The animation category has no folder to open, so the settings window is shown
                // instead. oldIndex is set before ShowDialog.
                WSettingAVG.oldIndex = 3;
                wa.Owner = Window.GetWindow(this);
                wa.ShowDialog();
            }
            else if (rb == res4)
            {
                System.Diagnostics.Process.Start(RV.WorkPath + basePath[3]);
            }
            else if (rb == res5)
            {
                System.Diagnostics.Process.Start(RV.WorkPath + basePath[4]);
            }
            else if (rb == res6)
            {
                System.Diagnostics.Process.Start(RV.WorkPath + basePath[5]);
            }
        }

        private void update_Click(object sender, RoutedEventArgs e)
        {
            updateNow();
        }

        public void updateNow()
        {
            if (nowRadio == null)
                return;
            res1_Checked(nowRadio, null);
        }
    }
}
