/*
 * Edits actor resources: a tree of actors, each with 12 fixed animation groups and any number of
 * user-added groups, every group backed by one PNG under the work path's res/actor folder.
 * Selecting a tree node loads the actor into initItem, which fills both group lists; selecting a
 * group hands its frame list and bitmap to the anim control, whose selection events come back
 * through ChanegSelect to place the current and previous frame on the canvas and rebuild the
 * bullet point ellipses. The state shared across handlers is nowData, nowAnim, oldIndex (the frame
 * being edited), nowRect and the parallel files/names arrays. A background thread drives playback
 * by calling updateGo on the UI thread while playing is set, and an optional RWActorBigCanvas
 * window is kept in step through updateBigWin. init must run before any tree event, since those
 * handlers use res, win and data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GarneLix.Data;
using GarneLix.Trigger;
using System.Threading;
using GarneLix.Contrl;
using GarneLix.window;
using GarneLix.Root;
using GarneLix.Res;
using System.IO;

namespace GarneLix.Res
{
    /// <summary>
    /// RActro.xaml 的交互逻辑
    /// </summary>
    public partial class RActro : UserControl
    {

        /// <summary>
        /// Actor list passed in by init; new, pasted and dialog-created actors are appended to it
        /// as well as added to the tree.
        /// </summary>
        public List<DResActor> data;

        DRes res;
        WRes win;
        DResActor nowData; //当前选中数据
        TTreeData nowTree; //当前选中树
        bool isInit;
        public BitmapImage nowBitmap;// 当前图片
        public List<DAnimRect> nowAnim;//当前动画组
        public DAnimRect nowRect; //当前的动画
        iFAnimContrl nowCtrl;
        /// <summary>
        /// Playback worker started in the constructor; it keeps running for the control's lifetime
        /// and only does work while playing is true.
        /// </summary>
        Thread thread;
        /// <summary>
        /// 是否播放动作
        /// </summary>
        bool playing;
        /// <summary>
        /// 当前动作位置
        /// </summary>
        public int nowIndex = 0;
        /// <summary>
        ///用于等待，动作速度
        /// </summary>
        public int wait = 0;
        /// <summary>
        /// 上一个编辑的动画的位置
        /// </summary>
        public int oldIndex = 0;

        /// <summary>
        /// Suffix for the selected group's PNG, appended to nowData.file when a replaced image is
        /// saved; set by both list selection handlers.
        /// </summary>
        string endFile;//后缀文件名

        /// <summary>
        /// 动画速度
        /// </summary>
        double[] rate = { 2, 1, 0.5 };


        /// <summary>
        /// Group index: 0 to 11 are the fixed groups in list, 12 and up are the custom groups in
        /// listSelf.
        /// </summary>
        int nowSelect;


        List<Ellipse> ellipses; //子弹的点位置
        /// <summary>
        /// Static, so it outlives this control instance; init uses it to reselect the last actor
        /// shown.
        /// </summary>
        public static object oldTag;

        /// <summary>
        /// Parallel arrays indexed by group index, the same index as nowSelect; they are refetched
        /// whenever custom groups are added, removed or cleared.
        /// </summary>
        string[] files = null; //文件后缀
        string[] names = null; //文件显示名称

        /// <summary>
        /// 粘贴用的他的位置
        /// </summary>
        DAnimRect.APoint tempAPoint = null;


        public RActro()
        {
            nowIndex = 0;
             
            InitializeComponent();
            tree.NeedMenu = true;
            tree.onCreatElement += Tree_onCreatElement;
            tree.onPastItem += Tree_onPastItem;
            tree.onCreatMaker += Tree_onCreatMaker;
            tree.onSelectItem += Tree_onSelectItem;
            tree.onMenus += Tree_onMenus;
            anim.onChangeAnim += Anim1_onChangeAnim;
            anim.onChangeSelect += Anim1_onChangeSelect;
            dx.OnValueChanged += Dx_OnValueChanged;
            dy.OnValueChanged += Dy_OnValueChanged;
            // The loop does nothing until playing turns true, so starting the thread before the UI
            // data exists is harmless.
            thread = new Thread(runAnim);
            thread.IsBackground = true;
            thread.Start();
            playing = false;

            isInit = false;
            nowIndex = 0;

            anim.lockOpen = true;

            list.HaveMenu = false;
            listSelf.setMenuType(2);

        }

        #region 事件消息
        /// <summary>
        /// 整个文件夹粘贴,,这个只可能粘贴文件.不可能粘贴文件夹
        /// </summary>
        /// <param name="path"></param>
        /// <param name="ttd"></param>
        /// <param name="obj"></param>
        private void Tree_onPastItem(string path, TTreeData ttd, object obj)
        {
            // The pasted actor is a copy with a fresh id, and its PNGs are copied from its old
            // folder to one named after that id. Example: path "/hero" and id 7 give a new file of
            // "/hero/7", with each group PNG copied under that prefix.
            DResActor da = RP.Copy(obj) as DResActor;
            da.id = res.getMaxActorId();
            string oldP = RV.WorkPath + "/res/actor" + da.file;
            string nowP = RV.WorkPath + "/res/actor" + path + "/" + da.id.ToString();
            try
            {
                //复制所有文件
                string[] files = da.getActorFiles();
                for (int i = 0; i < files.Length; i++)
                {
                    // Groups that never had an image have no PNG, so only existing files are
                    // copied and the rest are skipped.
                    if (File.Exists(oldP + files[i] + ".png"))
                    {
                        File.Copy(oldP + files[i] + ".png", nowP + files[i] + ".png", true);
                    }
                }
                // da.file is stored relative to the res/actor folder, like the values set in the
                // other create handlers.
                da.file = nowP.Replace(RV.WorkPath + "/res/actor", "");
                ttd.add(tree.makerFile(da.msg, da.name, da));
                data.Add(da);
                // The tree node and data entry are added only when every copy succeeds; any
                // exception leaves both unchanged.
                win.editor();
            }
            catch
            {

            }
            
        }

        /// <summary>
        /// 新建一个
        /// </summary>
        /// <param name="path"></param>
        /// <param name="ttd"></param>
        private void Tree_onCreatElement(string path, TTreeData ttd)
        {
            // Creates an actor with the next free id and a default name; no image files are
            // written here, they appear once a group's image is set.
            DResActor da = new DResActor(res.getMaxActorId());
            da.file = path + "/" + da.id.ToString();
            da.name = RF.T ("角色") + "_" + da.id;
            ttd.add(tree.makerFile(da.msg, da.name, da));
            data.Add(da);
            win.editor();
        }
        /// <summary>
        ///创建一个目录
        /// </summary>
        /// <param name="path"></param>
        /// <param name="ttd"></param>
        private void Tree_onCreatMaker(string path, TTreeData ttd)
        {
            //动作的图片目录,这个目录是角色的目录
            string ml = path.Replace(RV.WorkPath + "/res/actor", "");
            DResActor da = new DResActor(res.getMaxActorId());
            da.file = ml + "/" + da.id.ToString();
            da.name = RF.T ("角色") + "_" + da.id;
            WActor win = new WActor(path, da);
            win.Owner = Window.GetWindow(this);
            bool? bir = win.ShowDialog();
            if (bir == true)
            {
                ttd.add(tree.makerFile(da.msg, da.name, da));
                data.Add(da);
                this.win.editor();
            }
        }


        /// <summary>
        /// 更新大窗口
        /// </summary>
        void updateBigWin()
        {
            // Does nothing unless the big canvas window is open.
            if ( bigWin != null )
            {
                bigWin.updateThis();
            }
        }

        #endregion

        #region 动作调整部分
        /// <summary>
        /// 动作修正位置，y改变
        /// </summary>
        /// <param name="sender"></param>
        private void Dy_OnValueChanged(iFNumberBox sender)
        {
            // isMove is set once a canvas drag of the frame has begun, and it skips this handler
            // while canvas_MouseMove itself sets dy.Value.
            if (nowRect == null||isMove) return;
            nowRect.dy = (int)dy.Value;
            RectCavnas(oldIndex);
            updateBigWin();
        }
        /// <summary>
        /// 动作修正位置，x改变
        /// </summary>
        /// <param name="sender"></param>
        private void Dx_OnValueChanged(iFNumberBox sender)
        {
            // Same as the y handler: writes the box value into the edited frame and redraws it at
            // oldIndex.
            if (nowRect == null || isMove) return;
            nowRect.dx = (int)dx.Value;
            RectCavnas(oldIndex);
            updateBigWin();
        }

        /// <summary>
        /// 加载图片事件
        /// </summary>
        /// <param name="bmp"></param>
        private void Anim1_onChangeAnim(System.Drawing.Bitmap bmp)
        {
            // The bitmap comes from the anim control; ChangeAnimItem saves it over the selected
            // group's PNG.
            ChangeAnimItem(bmp, "res/actor/");
            updateBigWin();
        }
        /// <summary>
        /// 动作设置更改事件
        /// </summary>
        /// <param name="ac"></param>
        /// <param name="aniim"></param>
        /// <param name="index"></param>
        private void Anim1_onChangeSelect(iFAnimContrl ac, DAnimRect aniim, int index)
        {
            ChanegSelect(ac, aniim, index);
            updateBigWin();
        }
        /// <summary>
        /// 动画控制改变事件
        /// </summary>
        /// <param name="ac"></param>
        /// <param name="aniim"></param>
        /// <param name="index"></param>
        public void ChanegSelect(iFAnimContrl ac, DAnimRect aniim, int index)
        {
            // Index -1 means the control has no frame selected, so both canvas images and the
            // current group are cleared.
            if (index == -1)
            {
                nowBitmap = null;
                nowAnim = null;
                (nowImage.Fill as ImageBrush).ImageSource = null;
                (lastImage.Fill as ImageBrush).ImageSource = null;
                oldIndex = -1;
                return;
            }
            // A different control or a different frame list means a new group, so the bitmap is
            // fetched again and the canvas is set up from scratch; otherwise only the view boxes
            // and positions move to the new frame.
            if (ac != nowCtrl || ac.getList() != nowAnim)
            {
                nowCtrl = ac;
                nowBitmap = RF.BitmapToBitmapImage(ac.getBitmap());
                nowAnim = ac.getList();
                oldIndex = index;
                initCanvas(index);
            }
            else
            {
                oldIndex = index;
                RectCavnas(index);
                RectLast(index);
            }

            // The bullet section is enabled only for frames marked effective, and the ellipses are
            // rebuilt from this frame's points.
            gbullet.IsEnabled = nowAnim[index].effective;
            bulletListInit(nowAnim[index]);

            // nowRect is assigned before dx and dy so that any OnValueChanged raised by those
            // assignments writes into the new frame, not the one selected before.
            nowRect = aniim;
            dx.Value = aniim.dx;
            dy.Value = aniim.dy;
        }


        /// <summary>
        /// 动作替换
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="file"></param>
        public void ChangeAnimItem(System.Drawing.Bitmap bmp, string file)
        {
            // With no actor loaded there is no target file. A non-null bitmap overwrites the group
            // PNG, RF.CacheDel is called with the same path, and the previous-frame image is shown
            // only if its check box is ticked.
            if (nowData == null) return;
            win.editor();
            if ( bmp != null )
            {
                string nf = RV.WorkPath + "/res/actor" + nowData.file + endFile;
                bmp.Save(nf);
                nowBitmap = RF.BitmapToBitmapImage(bmp);
                (nowImage.Fill as ImageBrush).ImageSource = nowBitmap;
                RF.CacheDel(nf);
                lastImage.Visibility = lastAnim.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                // A null bitmap leaves the group without an image, so the previous-frame overlay
                // is hidden.
                lastImage.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// 动作线程
        /// </summary>
        public void runAnim()
        {
            // Polls every 1 ms while stopped and ticks about every 17 ms while playing.
            // Dispatcher.Invoke blocks until updateGo finishes on the UI thread, so the playback
            // fields are only changed there.
            try
            {
                while (thread.ThreadState != ThreadState.Aborted)
                {
                    if (playing == false)
                    {
                        Thread.Sleep(1);
                        continue;
                    }
                    update update = new update(updateGo);
                    Dispatcher.Invoke(update);//委托执行，不受线程委托，刷新界面
                    Thread.Sleep(17);
                }
            }
            catch
            {

            }
            finally
            {

            }
        }

        delegate void update();
        public void updateGo()
        {
            if (nowAnim == null) return;
            // A frame stays until wait reaches time × rate. Example: time 3 at speed index 1 gives
            // threshold 3; wait climbs 0→1→2→3 over three ticks and the fourth tick advances, so
            // each frame lasts four ticks, about 68 ms.
            int time = nowAnim[nowIndex].time;
            if (wait >= time * rate[speed.SelectedIndex])
            {
                wait = 0;
                nowIndex++;
                // Playback loops, wrapping from the last frame back to frame 0.
                if (nowIndex >= nowAnim.Count)
                {
                    nowIndex = 0;
                }
                if ( bigWin != null )
                {
                    bigWin.updateAnim();
                }
                RectCavnas(nowIndex);
                
            }
            else
            {
                wait++;
            }
        }

        #endregion
        #region 界面

        /// <summary>
        /// 画布中间部分
        /// </summary>
        /// <param name="index"></param>
        void initCanvas(int index = 0)
        {
            (nowImage.Fill as ImageBrush).ImageSource = nowBitmap;
            (nowImage.Fill as ImageBrush).Viewbox = nowAnim[index].getRect();

            rectPoint(nowAnim[index]);

            (lastImage.Fill as ImageBrush).ImageSource = nowBitmap;
            // The previous frame wraps around: with 5 frames, index 0 shows frame 4 as the
            // previous one.
            int a = index - 1;
            if (a < 0)
            {
                a = nowAnim.Count - 1;
            }
            (lastImage.Fill as ImageBrush).Viewbox = nowAnim[a].getRect();
            rectPoint2(nowAnim[a]);
        }


        /// <summary>
        /// Repositions only the previous-frame image; the bitmap is assumed to be set already by
        /// initCanvas.
        /// </summary>
        void RectLast(int index)
        {
            if (nowAnim == null) return;
            int a = index - 1;
            if (a < 0)
            {
                a = nowAnim.Count - 1;
            }
            (lastImage.Fill as ImageBrush).Viewbox = nowAnim[a].getRect();
            rectPoint2(nowAnim[a]);
        }
        void RectCavnas(int index)
        {
            // Safe to call with no group loaded; it returns before touching the image.
            if (nowAnim == null) return;
            (nowImage.Fill as ImageBrush).Viewbox = nowAnim[index].getRect();
            rectPoint(nowAnim[index]);
        }

        /// <summary>
        /// 位置处理
        /// </summary>
        /// <param name="anim"></param>
        void rectPoint(DAnimRect anim)
        {
            // Centres the frame horizontally and sits its bottom on a baseline 20 px above the
            // canvas bottom, then offsets it by dx and dy. Example: a 400×300 canvas and a 64×80
            // frame with dx 5 and dy -3 give left 168+5=173 and top 300-20-80-3=197.
            nowImage.Width = anim.width;
            nowImage.Height = anim.height;
            Canvas.SetLeft(nowImage, (canvas.Width - anim.width) / 2 + anim.dx);
            Canvas.SetTop(nowImage, canvas.Height - 20 - anim.height + anim.dy);
        }
        /// <summary>
        /// Same placement as rectPoint, applied to the previous-frame image.
        /// </summary>
        void rectPoint2(DAnimRect anim)
        {
            lastImage.Width = anim.width;
            lastImage.Height = anim.height;
            Canvas.SetLeft(lastImage, (canvas.Width - anim.width) / 2 + anim.dx);
            Canvas.SetTop(lastImage, canvas.Height - 20 - anim.height + anim.dy);
        }

        #endregion
        #region 关闭部分
        /// <summary>
        /// 强行退出
        /// </summary>
        public void Close()
        {
            // Stops the playback worker; runAnim's loop and catch end it quietly.
            thread.Abort();
            thread = null;
        }

        #endregion
        #region 动作树的信号
        /// <summary>
        /// 菜单
        /// </summary>
        /// <param name="path"></param>
        /// <param name="ttd"></param>
        private void Tree_onMenus(string path, TTreeData ttd)
        {
            win.editor();
            // win.application() is called only when the menu path equals this fixed marker string;
            // every menu action calls win.editor().
            if (path == "everyおてくてくId")
            {
                win.application();
            }

        }

        /// <summary>
        /// 选中了项目
        /// </summary>
        /// <param name="path"></param>
        /// <param name="ttd"></param>
        private void Tree_onSelectItem(string path, TTreeData ttd)
        {
            // A null node or a node without a tag, such as a folder, clears the editor; a tagged
            // node is remembered in nowTree and oldTag and loaded as an actor.
            if (ttd == null)
            {
                closeItem();
                return;
            }
            if ( ttd.tag == null )
            {
                closeItem();
            }
            else
            {
                nowTree = ttd;
                oldTag = ttd.tag;

                g1.IsEnabled = true;
                initItem(ttd.tag as DResActor);
                
            }
        }

        /// <summary>
        /// 关闭当前项目
        /// </summary>
        private void closeItem()
        {
            // Resets every piece of selection state so later handlers see nowData, nowRect or
            // nowAnim as null and return early.
            nowData = null;
            nowRect = null;
            nowBitmap = null;
            nowAnim = null;
            (nowImage.Fill as ImageBrush).ImageSource = null;
            (lastImage.Fill as ImageBrush).ImageSource = null;
            g1.IsEnabled = false;
            name.Text = "";
            msg.Text = "";
            dx.Value = 0;
            dy.Value = 0;
        }
        #endregion
        #region 改变项目部分
        /// <summary>
        /// 初始化这里是主页的一个树的显示列表
        /// </summary>
        /// <param name="win"></param>
        /// <param name="list"></param>
        /// <param name="res"></param>
        public void init(WRes win,List<DResActor> list, DRes res)
        {
            this.win = win;
            this.res = res;

            data = list;
            // Binds the actor list to the tree; the reselect below relies on findTree locating the
            // node whose tag is the remembered object.
            tree.init(1, list);
            tree.needDraw = true;

            

            // Restores the last selected actor if it is still in the tree, otherwise expands the
            // first branch.
            if ( oldTag != null )
            {
                nowTree = tree.findTree(oldTag);
                if (nowTree != null)
                {
                    nowTree.IsSelected = true;
                    tree.ExpandedItem(nowTree);
                }
                else
                {
                    tree.ExpandeOne();
                }
            }
            else
            {
                tree.ExpandeOne();
            }
            
            
        }

        /// <summary>
        /// 初始化基础数据，不包含项目设置
        /// </summary>
        /// <param name="actor"></param>
        void initItem(DResActor actor)
        {
            nowData = actor;

            // isInit blocks name_TextChanged and msg_TextChanged so that filling the boxes does
            // not write back into the actor or tree node.
            isInit = true;
            name.Text = actor.name;
            msg.Text = actor.msg;
            isInit = false;

            files = nowData.getActorFiles();
            names = nowData.getActorName();

            list.Items.Clear();
            listSelf.Items.Clear();

            // The first 12 names are the fixed groups; a check mark is added to a group that
            // already has frames.
            for (int i = 0; i < 12; i++)
            {
                var item = new ListBoxItem();
                string s = names[i];
                if ( nowData.getAnimForIndex(i).Count > 0 )
                {
                    s += "(√)";
                }
                item.Content = s;
                list.Items.Add(item);
            }
            for (int i = 0; i < nowData.otherAnim.Count; i++)
            {
                var item = new ListBoxItem();
                item.Content = nowData.otherAnim[i].name;
                listSelf.Items.Add(item);
            }

            // The last listSelf entry is always the "add group" item, opened by double-click; the
            // other listSelf handlers rely on it being last.
            ListBoxItem lastOne = new ListBoxItem();
            lastOne.Content = RF.T ("添加动作组");
            lastOne.MouseDoubleClick += Add_MouseDoubleClick;
            listSelf.Items.Add(lastOne);


            // Setting -1 then 0 forces SelectionChanged even when 0 was already selected, so group
            // 0 of the new actor is loaded.
            list.SelectedIndex = -1;
            list.SelectedIndex = 0;
            anim.open(true);
            anim.lockOpen = true;
            anim.setSelect(0);

            selfName.IsEnabled = false;

        }
        /// <summary>
        /// 初始化动作动画
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="list"></param>
        /// <param name="bmp"></param>
        /// <param name="name"></param>
        /// <param name="isEff"></param>
        public void initAnimBitmap( iFAnimContrl ctrl,List<DAnimRect> list, System.Drawing.Bitmap bmp, string name ,bool isEff= false, bool isShowSound=false )
        {
            // An empty frame list gets no bitmap, so the control opens with nothing to show.
            ctrl.init(list, list.Count > 0 ? bmp : null , 0, name,true,isEff, isShowSound,true);
            anim.setSelect(0);
        }
        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Edits reach both the actor data and the tree node's label; isInit blocks this during
            // loading.
            if (nowData == null||isInit) return;
            nowData.name = name.Text;
            nowTree.DisplayName = nowData.name;
        }
        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowData == null|| isInit ) return;
            nowData.msg = msg.Text;
            nowTree.Name = nowData.msg;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Playing needs a loaded group. Starting disables the item panel, anim control and
            // tree so the frame list cannot change while the timer reads it, and restarts from
            // frame 0.
            if (nowBitmap == null || nowAnim == null) return;
            if (playing == true)
            {
                playing = false;
                itemborder.IsEnabled = true;
                anim.IsEnabled = true;
                tree.IsEnabled = true;
                playButton.Content = RF.T ("播放") + "(F2)";
                // On stop the canvas returns to the frame being edited rather than the last frame
                // played.
                RectCavnas(oldIndex);
                lastImage.Visibility = lastAnim.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                playing = true;
                playButton.Content = RF.T ("停止") + "(F2)";
                itemborder.IsEnabled = false;
                anim.IsEnabled = false;
                tree.IsEnabled = false;
                nowIndex = 0;
                lastImage.Visibility = Visibility.Hidden;
                rectPoint(nowAnim[0]);
            }
        }

        private void lastAnim_Click(object sender, RoutedEventArgs e)
        {
            if (nowAnim == null) return;
            // An empty group always hides the previous-frame overlay, whatever the check box says.
            if (nowAnim.Count > 0)
            {
                lastImage.Visibility = lastAnim.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                lastImage.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 子弹列表的初始化
        /// </summary>
        /// <param name="anim"></param>
        void bulletListInit(DAnimRect anim)
        {

            // Old ellipses are removed from the canvas before the list is replaced. Each point
            // then gets a list item and an ellipse, both tagged with the same APoint object, in
            // the same order as anim.points.
            if (ellipses == null)
            {
                ellipses = new List<Ellipse>();
            }
            else
            {
                for (int i = 0; i < ellipses.Count; i++)
                {
                    canvas.Children.Remove(ellipses[i]);
                }
                ellipses = new List<Ellipse>();
            }
            BulletList.Items.Clear();
            for (int i = 0; i < anim.points.Count; i++)
            {
                ListBoxItem item = new ListBoxItem();
                item.Tag = anim.points[i];
                item.Content = anim.points[i].ToString();
                BulletList.Items.Add(item);
                var ep = MakerEllipse(anim.points[i]);
                setEPoint(ep);

                ellipses.Add(ep);
                canvas.Children.Add(ep);
            }
        }
        /// <summary>
        /// The 12×12 red ring is tagged with its point and drawn at Z index 20, above the frame
        /// images; pressing it marks it as the drag target.
        /// </summary>
        Ellipse MakerEllipse(DAnimRect.APoint point)
        {
            Ellipse et = new Ellipse();
            et.Stroke = Brushes.Red;
            et.StrokeThickness = 2;
            et.Width = 12;
            et.Height = 12;
            et.Tag = point;
            et.Fill = Brushes.Transparent;
            et.MouseDown += E_MouseDown;
            Panel.SetZIndex(et, 20);
            return et;
        }
        void setEPoint(Ellipse e)
        {
            DAnimRect.APoint ap = e.Tag as DAnimRect.APoint;
            // Point offsets are measured from an anchor computed by RF.CenterPoint at the
            // horizontal centre and the same baseline, 20 px above the bottom, that rectPoint
            // uses.
            Point topp = RF.CenterPoint((10), (10), canvas.Width / 2, canvas.Height - 20);
            Point p = new Point(topp.X + ap.x, topp.Y + ap.y);
            Canvas.SetLeft(e, p.X);
            Canvas.SetTop(e, p.Y);
        }

        /// <summary>
        /// 复制子弹
        /// </summary>
        /// <param name="index"></param>
        private void BulletList_onCopy(int index)
        {
            // Stores a copy made by RP.Copy, so later edits to the original point do not change
            // the clipboard.
            if (index < 0) return;
            tempAPoint = RP.Copy(nowAnim[oldIndex].points[index]);
        }

        /// <summary>
        /// 删除子弹
        /// </summary>
        /// <param name="index"></param>
        private void BulletList_onDel(int index)
        {
            if (index < 0) return;

            // Removes the point from the edited frame and rebuilds the list and ellipses so their
            // indexes match again.
            nowAnim[oldIndex].points.RemoveAt(index);

            bulletListInit(nowAnim[oldIndex]);
            updateBigWin();
        }

        /// <summary>
        /// 粘贴一个
        /// </summary>
        /// <param name="index"></param>
        private void BulletList_onPast(int index)
        {
            // The clipboard object itself is added, then replaced with a fresh copy; without that,
            // a second paste would add the same object twice and IndexOf in a drag would always
            // find the first one.
            if (tempAPoint == null) return;
            nowAnim[oldIndex].points.Add(tempAPoint);
            ListBoxItem item = new ListBoxItem();
            item.Tag = tempAPoint;
            item.Content = tempAPoint.ToString();
            BulletList.Items.Add(item);

            var ep = MakerEllipse(tempAPoint);
            setEPoint(ep);
            ellipses.Add(ep);
            canvas.Children.Add(ep);
            updateBigWin();
            tempAPoint = RP.Copy(tempAPoint);
        }
        /// <summary>
        /// 增加子弹点
        /// </summary>
        private void bulletAdd_Click(object sender, RoutedEventArgs ee)
        {
            // New points start at offset (0,0), the anchor point.
            DAnimRect.APoint ap = new DAnimRect.APoint(0, 0);
            ListBoxItem item = new ListBoxItem();
            item.Tag = ap;
            item.Content = ap.ToString();
            BulletList.Items.Add(item);
            nowAnim[oldIndex].points.Add(ap);

            var ep = MakerEllipse(ap);
            setEPoint(ep);
            ellipses.Add(ep);
            canvas.Children.Add(ep);
            updateBigWin();
        }
        /// <summary>
        /// 子弹点拖动
        /// </summary>
        Ellipse moveE;
        private void E_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only records the target; canvas_MouseMove does the dragging.
            moveE = sender as Ellipse;
        }
        /// <summary>
        /// 上次点击点
        /// </summary>
        Point plast = new Point() ;
        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Starting point for the drag deltas, updated after every move.
            plast = e.GetPosition(canvas);
        }
        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            // The delta from the last position is added to the target. Example: a move from
            // (100,50) to (104,47) adds 4 to x and -3 to y. A bullet being dragged takes priority
            // over dragging the frame.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var nowP = e.GetPosition(canvas);
                var d1 = nowP.X - plast.X;
                var d2 = nowP.Y - plast.Y;

                if (moveE != null )
                {
                    DAnimRect.APoint ap = moveE.Tag as DAnimRect.APoint;
                    ap.x += (int)d1;
                    ap.y += (int)d2;

                    setEPoint(moveE);
                    //子弹点拖动
                    int index = nowAnim[oldIndex].points.IndexOf(ap);
                    var item = BulletList.Items.GetItemAt(index) as ListBoxItem;
                    item.Content = ap.ToString();

                    if (bigWin != null)
                    {
                        bigWin.updateEllipses();
                    }
                }
                else if (MoveR != null)
                {

                    // Dragging the frame changes its dx and dy directly, then mirrors them into
                    // the number boxes; isMove then blocks those boxes' change handlers from
                    // redrawing again.
                    nowRect.dx += (int)d1;
                    nowRect.dy += (int)d2;
                    dx.Value = nowRect.dx;
                    dy.Value = nowRect.dy;
                    RectCavnas(oldIndex);
                    isMove = true;
                }

                plast = nowP;
            }

        }
        private void canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the mouse ends both kinds of drag.
            moveE = null;
            MoveR = null;
            isMove = false;
        }
        bool isMove;
        private void canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the canvas ends the drag too, so a button released outside it cannot leave a
            // drag active.
            moveE = null;
            MoveR = null;
            isMove = false;
        }



        /// <summary>
        /// 拖动应用
        /// </summary>
        Rectangle MoveR;
        private void nowImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Set when the frame image is pressed, which lets canvas_MouseMove drag the frame.
            MoveR = sender as Rectangle;
        }

        GarneLix.Res.RWActorBigCanvas bigWin;
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Only one big window at a time; a click while it is open does nothing, and onClose
            // clears the field so a new one can be opened.
            if (bigWin != null) return;
                bigWin = new GarneLix.Res.RWActorBigCanvas(this);
            bigWin.onClose += BigWin_onClose;
            bigWin.updateEllipes += BigWin_updateEllipes;
            bigWin.Owner = Window.GetWindow(this);
            bigWin.Show();
        }

        private void BigWin_updateEllipes()
        {
            // Repositions every bullet ellipse when the big window reports that points changed.
            foreach (Ellipse e in ellipses)
            {
                setEPoint(e);
            }
        }

        private void BigWin_onClose()
        {
            bigWin = null;
        }

        public void CloseBigWin()
        {
            // Closes the big window if it is open and forgets it.
            if ( bigWin != null )
            {
                bigWin.Close();
                bigWin = null;
            }
        }



        #endregion

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Resets the offsets through the number boxes, so their change handlers write zero
            // into the edited frame and redraw it.
            dx.Value = 0;
            dy.Value = 0;
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            if (nowAnim == null) return;
            // Copies the current dx and dy into every frame of the loaded group, not only the
            // edited one.
            for (int i = 0; i < nowAnim.Count; i++)
            {
                nowAnim[i].dx = (int)dx.Value;
                nowAnim[i].dy = (int)dy.Value;
            }
        }

        /// <summary>
        /// 选择了动作基本组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing a fixed group clears the custom list's selection so only one list has a
            // selection.
            if (list.SelectedIndex < 0) return;
            listSelf.SelectedIndex = -1;


            // Per fixed group flags, indexed by nowSelect: effs is passed as isEff and showSounds
            // as isShowSound to initAnimBitmap.
            bool[] effs =      { false, false, false, false, false, false, true, true, true, false, false, true };
            bool[] showSounds ={ true , false, false, true , true , false, true, true, true, true , true , true  };
            
            nowIndex = 0;
            nowSelect = list.SelectedIndex;
            // The PNG path is the work path, then res/actor, then the actor's relative file, then
            // the group suffix.
            endFile = files[nowSelect] + ".png";
            initAnimBitmap(anim, nowData.getAnimForIndex(nowSelect),
                RF.LoadBitmap(RV.WorkPath + "/res/actor" + nowData.file + files[nowSelect] + ".png"), names[nowSelect], effs[nowSelect], showSounds[nowSelect]);
        }

        private void listSelf_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listSelf.SelectedIndex < 0) return;
            // Selecting the trailing "add" entry only disables the name box; nothing is loaded.
            if ( listSelf.SelectedIndex >= listSelf.Items.Count-1 )
            {
                selfName.IsEnabled = false;
                return;
            }
            selfName.IsEnabled = true;
            // isInitText blocks selfName_TextChanged while the box is filled.
            isInitText = true;
            selfName.Text = nowData.otherAnim[listSelf.SelectedIndex].name;
            isInitText = false;
            list.SelectedIndex = -1;
            nowIndex = 0;
            // Custom groups follow the 12 fixed ones, so custom entry 2 is group 14 and uses
            // files[14]; custom groups always load with both flags true.
            nowSelect = 12 + listSelf.SelectedIndex;
            endFile = files[nowSelect] + ".png";
            initAnimBitmap(anim, nowData.getAnimForIndex(nowSelect), RF.LoadBitmap(RV.WorkPath + "/res/actor" + nowData.file + files[nowSelect] + ".png")
                , names[nowSelect], true,true);
        }

        /// <summary>
        /// 删除动作自定义
        /// </summary>
        /// <param name="index"></param>
        private void listSelf_onDel(int index)
        {
            // Ignores the trailing "add" entry and out-of-range indexes.
            if (index < 0 || index >= listSelf.Items.Count - 1 ) return;

            if (MessageBox.Show(Window.GetWindow(this), RF.T ("确定要删除这个动作吗"), RF.T ("删除动作"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                // The PNG of the selected custom group is deleted after confirmation.
                int oindex = 12 + listSelf.SelectedIndex;
                
                

                string file = RV.WorkPath + "/res/actor" + nowData.file + files[oindex] + ".png";
                if (File.Exists(file))
                {
                    RP.FileDel(RV.WorkPath + "/res/actor" + nowData.file + files[oindex] + ".png");
                }

                // PNGs of the later custom groups are moved down one slot to follow the shortened
                // list. Example: deleting custom 1 of 4 (groups 12–15) moves files[14] to
                // files[13], then files[15] to files[14]; a move is skipped if the target file
                // already exists.
                for (int i = listSelf.SelectedIndex+1; i < nowData.otherAnim.Count; i++)
                {
                    string oldFile = RV.WorkPath + "/res/actor" + nowData.file + files[i + 12] + ".png";
                    string nowFile = RV.WorkPath + "/res/actor" + nowData.file + files[i + 11] + ".png";

                    if (File.Exists(oldFile)  && !File.Exists(nowFile))
                    {
                        File.Move(oldFile, nowFile);
                    }
                }

                nowData.otherAnim.RemoveAt(index);
                listSelf.Items.RemoveAt(index);
                // The file and name arrays are refetched once otherAnim has shrunk, so they again
                // line up with the groups.
                files = nowData.getActorFiles();
                names = nowData.getActorName();


                // Setting -1 then the same index forces a reload of whatever group now sits at
                // that position.
                int zzindex = index;
                listSelf.SelectedIndex = -1;
                listSelf.SelectedIndex = zzindex;

                win.application();

            }
        }

        /// <summary>
        /// 改名字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        bool isInitText;
        private void selfName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Renames the selected custom group and its list entry; isInitText blocks this while
            // the box is filled.
            if (listSelf.SelectedIndex < 0 || isInitText) return;
            nowData.otherAnim[listSelf.SelectedIndex].name = selfName.Text;
            var item = listSelf.Items[listSelf.SelectedIndex] as ListBoxItem;
            item.Content = selfName.Text;
            win.editor();
        }

        /// <summary>
        /// 增加动画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (nowData == null) return;

            // New groups are numbered from the current count plus one and inserted just before the
            // "add" entry so it stays last.
            string name = RF.T ("新增动作_") + (nowData.otherAnim.Count + 1);
            nowData.otherAnim.Add(new DResActor.OtherAnim(name));
            ListBoxItem item = new ListBoxItem();
            item.Content = name;
            listSelf.Items.Insert(listSelf.Items.Count - 1, item);
            // The arrays are refetched because the group count changed.
            files = nowData.getActorFiles();
            names = nowData.getActorName();

            win.editor();
        }

        /// <summary>
        /// 基本动作删除
        /// </summary>
        /// <param name="index"></param>
        private void list_onDel(int index)
        {
            // Clears the frames of a fixed group after confirmation; the PNG file is left as it
            // is.
            if (index < 0) return;
            if (MessageBox.Show(Window.GetWindow(this), RF.T ("确定要清空当前动作组吗"), RF.T ("清空动作"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                nowData.getAnimForIndex(index).Clear();
                var zindex = list.SelectedIndex;

                files = nowData.getActorFiles();
                names = nowData.getActorName();

                win.editor();
                // Setting -1 then the saved index forces the anim control to reload the now empty
                // group.
                list.SelectedIndex = -1;
                list.SelectedIndex = zindex;
            }
        }
    }
}
