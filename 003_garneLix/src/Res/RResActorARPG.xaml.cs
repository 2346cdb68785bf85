/*
 * Edits ARPG actor resources: a tree lists the actors, and selecting one fills the name,
 * description and mode fields plus two action lists, seven fixed actions and any number of custom
 * ones. Choosing an action loads its animation lists and the bitmap stored in the actor folder
 * under nowData.file plus the action's file suffix. It then hands them to the anim control, whose
 * selection events drive the preview canvas. The preview shows the current frame, optionally the
 * previous frame, and draggable red markers for the frame's points. A background thread ticks
 * playback on the UI dispatcher, and an optional pop-up window is kept in step through
 * updateBigWin.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Trigger;
using GarneLix.window;
using static GarneLix.Contrl.iFAnimContrlARPG;
using static GarneLix.Contrl.iFAnimContrlARPGItem;
using static GarneLix.Data.DAnimRect;
using static GarneLix.Data.DResActorARPG;
using GarneLix.Res;


namespace GarneLix.Res {
    /// <summary>
    /// RActro.xaml 的交互逻辑
    /// </summary>
    public partial class RActroARPG : UserControl {
        /// <summary>
        /// 加载数据后存储数据
        /// </summary>
        public List<DResActorARPG> data;
        /// <summary>
        /// Resource container, used here to hand out the next free actor id.
        /// </summary>
        private DRes res;
        /// <summary>
        /// Owning window; editor() is called after each data change and application() after some
        /// structural ones.
        /// </summary>
        private WRes win;

        /// <summary>
        /// 当前数据
        /// </summary>
        private DResActorARPG nowData;
        /// <summary>
        /// Tree node of the actor being edited; name and description edits are mirrored onto it.
        /// </summary>
        private TTreeData nowTree;
        /// <summary>
        /// True while initItem fills the fields, so their change handlers do not write the values
        /// back into the actor.
        /// </summary>
        private bool isInit;

        /// <summary>
        /// 当前bitmap
        /// </summary>
        public BitmapImage nowBitmap;
        /// <summary>
        /// 当前动画
        /// </summary>
        public List<DAnimRect> nowAnim;
        /// <summary>
        /// 当前选定项目
        /// </summary>
        public DAnimRect nowRect;
        /// <summary>
        /// Item control that owns nowAnim; ChanegSelect compares against it to tell a new action
        /// from a new frame of the same action.
        /// </summary>
        private iFAnimContrlARPGItem nowCtrl;

        /// <summary>
        /// Background playback thread, started in the constructor and stopped only by Close.
        /// </summary>
        private Thread thread;
        private bool playing = false;
        /// <summary>
        /// 当前播放的Index
        /// </summary>
        public int nowIndex = 0;
        /// <summary>
        /// 播放中等待帧时间
        /// </summary>
        public int wait = 0;
        /// <summary>
        /// 上一个选择的动作
        /// </summary>
        public int oldIndex = 0;

        /// <summary>
        /// File suffix plus ".iar" for the selected action; ChangeAnimItem appends it to the actor
        /// path when saving the edited bitmap.
        /// </summary>
        private string  endFile;

        /// <summary>
        /// Frame-time multipliers picked by the speed combo's SelectedIndex; index 0 doubles each
        /// frame's duration and index 2 halves it.
        /// </summary>
        private double[]  rate = new double[] { 2.0, 1.0, 0.5 };

        /// <summary>
        /// Point markers currently on the canvas, kept so the next bulletListInit can remove them.
        /// </summary>
        private List<Ellipse> ellipses;
        /// <summary>
        /// Suppresses selfName_TextChanged while listSelf_SelectionChanged fills the name box.
        /// </summary>
        private bool isInitText;

        //定义线程委托
        private delegate void update();

        /// <summary>
        /// Wires the tree, anim control and offset boxes to their handlers, then starts the
        /// playback thread in its idle state.
        /// </summary>
        public RActroARPG() {
            InitializeComponent();

            this.tree.NeedMenu = true;
            this.tree.onCreatElement += Tree_onCreatElement;
            this.tree.onPastItem += Tree_onPastItem;
            this.tree.onSelectItem += Tree_onSelectItem;
            this.tree.onMenus += Tree_onMenus;

            this.anim.onChangeAnim += Anim1_onChangeAnim;
            this.anim.onChangeSelect += Anim1_onChangeSelect;

            this.dx.OnValueChanged += Dx_OnValueChanged;
            this.dy.OnValueChanged += Dy_OnValueChanged;

            // Marked as background so the thread does not keep the process alive; with playing
            // false it only sleeps in 1 ms steps.
            thread = new Thread(runAnim);
            thread.IsBackground = true;
            thread.Start();
            this.playing = false;
            this.isInit = false;

            this.nowIndex = 0;
            this.list.HaveMenu= false;
            listSelf.setMenuType(2);
            
        }


        /// <summary>
        /// Pastes a copy of an actor: the copy gets a new id, and each per-action .iar file that
        /// exists under the source's file base is copied to the new base. Example: path "a" and id
        /// 12 give the base WorkPath\Project\Actor\a/12, and rr.file becomes "a/12".
        /// </summary>
        private void Tree_onPastItem(string path, TTreeData ttd, object obj) {
            DResActorARPG rr = RP.Copy(obj) as DResActorARPG;
            rr.id = res.getMaxActorARPGId();
            string p1 = RV.WorkPath + "\\Project\\Actor\\";
            string newFile = p1 + path + "/" + rr.id.ToString();
            try {
                string[] makers = rr.getActorFiles();
                for (int i = 0; i < makers.Length; i++) {
                    if (File.Exists(p1 + rr.file + makers[i] + ".iar")) {
                        File.Copy(p1 + rr.file + makers[i] + ".iar", newFile + makers[i] + ".iar", true);
                    }
                }
                // Stores the file base relative to the actor folder, the same form
                // Tree_onCreatElement uses.
                rr.file = newFile.Replace(RV.WorkPath + "\\Project\\Actor\\", "");
                ttd.add(tree.makerFile(rr.msg, rr.name, rr));
                data.Add(rr);

                win.editor();

            } catch {

            }

        }

        /// <summary>
        /// 通知更新弹出窗口
        /// </summary>
        private void updateBigWin() {
            // The pop-up window is optional, so every change notification goes through this null
            // check.
            if (bigWin != null) {
                bigWin.updateThis();
            }
        }


        /// <summary>
        /// Writes the number box into the selected frame's vertical offset and redraws that frame.
        /// Edits are skipped while a drag is in progress, because the drag already moves nowRect
        /// and sets this box.
        /// </summary>
        private void Dy_OnValueChanged(iFNumberBox sender) {
            if (nowRect == null || isMove) return;
            nowRect.dy = (int)dy.Value;
            RectCavnas(oldIndex);
            updateBigWin();
        }

        /// <summary>
        /// Horizontal counterpart of Dy_OnValueChanged.
        /// </summary>
        private void Dx_OnValueChanged(iFNumberBox sender) {
            if (nowRect == null || isMove) return;
            nowRect.dx = (int)dx.Value;
            RectCavnas(oldIndex);
            updateBigWin();
        }

        /// <summary>
        /// 动画更改
        /// </summary>
        /// <param name="bmp"></param>
        private void Anim1_onChangeAnim(System.Drawing.Bitmap bmp) {
            // The second argument is not read by ChangeAnimItem.
            ChangeAnimItem(bmp, "xxxx");
            updateBigWin();
        }

        /// <summary>
        /// 动画更改选择的
        /// </summary>
        /// <param name="ac"></param>
        /// <param name="aniim"></param>
        /// <param name="index"></param>
        private void Anim1_onChangeSelect(iFAnimContrlARPGItem ac, DAnimRect aniim, int index) {
            ChanegSelect(ac, aniim, index);
            updateBigWin();
        }


        /// <summary>
        /// 更改动作
        /// </summary>
        /// <param name="ac"></param>
        /// <param name="aniim"></param>
        /// <param name="index"></param>
        public void ChanegSelect(iFAnimContrlARPGItem ac, DAnimRect aniim, int index) {
            // Index -1 means nothing is selected, so both preview images are cleared and oldIndex
            // is set to -1.
            if (index == -1) {
                nowBitmap = null;
                nowAnim = null;
                (this.nowImage.Fill as ImageBrush).ImageSource = null;
                (this.lastImage.Fill as ImageBrush).ImageSource = null;
                oldIndex = -1;
            } else {
                // A different item control or a different list means a new action, so the bitmap
                // is rebuilt from the anim control and both images are set up again. Otherwise
                // only the viewboxes of the current and previous frame move.
                if (ac != nowCtrl || ac.getList() != nowAnim) {
                    nowCtrl = ac;
                    nowBitmap = RF.BitmapToBitmapImage(this.anim.getBitmap());
                    nowAnim = ac.getList();
                    oldIndex = index;
                    initCanvas(index);
                } else {
                    oldIndex = index;
                    RectCavnas(index);
                    RectLast(index);
                }
                // The bullet group is enabled only for frames flagged effective, and the markers
                // are rebuilt for the newly selected frame.
                gbullet.IsEnabled = nowAnim[index].effective;
                bulletListInit(nowAnim[index]);
                nowRect = aniim;
                // Setting these boxes fires the value-changed handlers, which write the same
                // offsets back into nowRect.
                dx.Value = aniim.dx;
                dy.Value = aniim.dy;
            }
        }

        /// <summary>
        /// 动画更改设置
        /// </summary>
        /// <param name="bmp"></param>
        public void ChangeAnimItem(System.Drawing.Bitmap bmp, string file) {
            // Saves an edited bitmap over the current action's .iar file and shows it. A null
            // bitmap only hides the previous-frame image.
            if (nowData == null) return;
           

            win.editor();
            if (bmp != null) {
                // endFile comes from the last action selection, so the file written belongs to the
                // action currently shown.
                string p = RV.WorkPath + "\\Project\\Actor\\" + nowData.file + endFile;
                bmp.Save(p);
                nowBitmap = RF.BitmapToBitmapImage(bmp);

                (this.nowImage.Fill as ImageBrush).ImageSource = nowBitmap;
                RF.CacheDel(p);
                this.lastImage.Visibility = lastAnim.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
            } else {
                this.lastImage.Visibility = Visibility.Hidden;
            }
        }


        // 执行的函数
        public void runAnim() {
            try {
                // Polls until the thread is aborted. Each playing tick runs updateGo synchronously
                // on the UI thread and then sleeps 17 ms, which gives roughly 60 ticks a second.
                while (thread.ThreadState != ThreadState.Aborted) {
                    if (playing == false) {
                        Thread.Sleep(1);
                    } else {
                        update refersh = updateGo;
                        this.Dispatcher.Invoke(refersh);
                        Thread.Sleep(17);
                    }
                }
            } catch (ThreadAbortException) {

            } finally {
            }
        }


        /// <summary>
        /// One playback tick: a frame stays until wait reaches its time multiplied by the speed
        /// rate, and then playback moves to the next frame, wrapping to 0. Example: time 5 with
        /// speed index 0 (rate 2.0) shows the frame for 10 ticks; with index 2 (rate 0.5) it shows
        /// for 3 ticks, since wait 3 is the first value not below 2.5.
        /// </summary>
        public void updateGo() {
            if (nowAnim == null) return;
            DAnimRect item = nowAnim[nowIndex];
            if (wait >= item.time * rate[this.speed.SelectedIndex]) {
                wait = 0;
                nowIndex++;
                if (nowIndex >= nowAnim.Count) {
                    nowIndex = 0;
                }

              

                // The pop-up window advances its own animation on each frame change.
                if (bigWin != null) {
                    bigWin.updateAnim();
                }
     
                RectCavnas(nowIndex);
            } else {
                wait++;
            }
        }


        /// <summary>
        /// 展示图片
        /// </summary>
        /// <param name="index"></param>
        private void initCanvas(int index = 0) {
            (this.nowImage.Fill as ImageBrush).ImageSource = nowBitmap;
            (this.nowImage.Fill as ImageBrush).Viewbox = nowAnim[index].getRect();
            // Shows the given frame and the frame before it, wrapping round. Example: with 4
            // frames and index 0, the previous frame is 3.
            this.rectPoint(nowAnim[index]);

            (this.lastImage.Fill as ImageBrush).ImageSource = nowBitmap;
            int index2 = index - 1;
            if (index2 < 0) {
                index2 = this.nowAnim.Count - 1;
            }
            (this.lastImage.Fill as ImageBrush).Viewbox = nowAnim[index2].getRect();
            this.rectPoint2(nowAnim[index2]);
        }

        /// <summary>
        /// Moves only the previous-frame viewbox, using the same wraparound as initCanvas.
        /// </summary>
        private void RectLast(int index) {
            if (nowAnim == null) return;
            int index2 = index - 1;
            if (index2 < 0) {
                index2 = this.nowAnim.Count - 1;
            }
            (this.lastImage.Fill as ImageBrush).Viewbox = nowAnim[index2].getRect();
            this.rectPoint2(nowAnim[index2]);
        }

        private void RectCavnas(int index) {
            if (nowAnim == null) return;
            (this.nowImage.Fill as ImageBrush).Viewbox = nowAnim[index].getRect();
            this.rectPoint(nowAnim[index]);
        }

        private void rectPoint(DAnimRect anim) {
            this.nowImage.Width = anim.width;
            this.nowImage.Height = anim.height;
            Canvas.SetLeft(this.nowImage, (canvas.Width - anim.width) / 2 + anim.dx);
            Canvas.SetTop(this.nowImage, canvas.Height - 20 - anim.height + anim.dy);
        }

        /// <summary>
        /// Same placement as rectPoint, applied to the previous-frame image.
        /// </summary>
        private void rectPoint2(DAnimRect anim) {
            this.lastImage.Width = anim.width;
            this.lastImage.Height = anim.height;
            Canvas.SetLeft(this.lastImage, (canvas.Width - anim.width) / 2 + anim.dx);
            Canvas.SetTop(this.lastImage, canvas.Height - 20 - anim.height + anim.dy);
        }




        /// <summary>
        /// 停止播放线程
        /// </summary>
        public void Close() {
            // Aborting the thread makes runAnim's loop exit through the ThreadAbortException
            // handler.
            this.thread.Abort();
            this.thread = null;
        }

        /// <summary>
        /// Every tree menu action marks the project edited. "add" also triggers win.application().
        /// </summary>
        private void Tree_onMenus(string path, TTreeData ttd) {
            win.editor();
            if (path == "add") {
                win.application();
            }
        }

        /// <summary>
        /// A null node or a node without a tag (a folder) clears the editor. Only tagged nodes are
        /// remembered in oldTag and loaded.
        /// </summary>
        private void Tree_onSelectItem(string path, TTreeData ttd) {
            if (ttd == null) {
                closeItem();
                return;
            } else if (ttd.tag == null) {
                closeItem();
            }
            if (ttd.tag != null) {
                this.nowTree = ttd;
                oldTag = ttd.tag;
                g1.IsEnabled = true;
                initItem(ttd.tag as DResActorARPG);
            }
        }


        /// <summary>
        /// Static, so the last selected actor survives re-creation of this control; init uses it to
        /// reselect and expand that node.
        /// </summary>
        public static object oldTag = null;


        /// <summary>
        /// 关闭
        /// </summary>
        private void closeItem() {
            // Clears the edit state and disables the edit group. Resetting dx/dy to 0 runs their
            // handlers, but those return early because nowRect is already null.
            nowData = null;
            this.nowRect = null;

            nowBitmap = null;
            nowAnim = null;

            (this.nowImage.Fill as ImageBrush).ImageSource = null;
            (this.lastImage.Fill as ImageBrush).ImageSource = null;
            g1.IsEnabled = false;
            name.Text = "";
            msg.Text = "";
            this.dx.Value = 0;
            this.dy.Value = 0;
        }

        /// <summary>
        /// Binds the window, resource container and actor list, builds the tree, then restores the
        /// previous selection if it is still in the tree and otherwise expands the first node.
        /// </summary>
        public void init(WRes win, List<DResActorARPG> list, DRes res) {
            this.win = win;
            this.res = res;
            this.data = list;

            this.tree.init(11, list);
            this.tree.needDraw = true;
            if (oldTag != null) {
                this.nowTree = this.tree.findTree(oldTag);
                if (this.nowTree != null) {
                    this.nowTree.IsSelected = true;
                    this.tree.ExpandedItem(this.nowTree);
                } else {
                    this.tree.ExpandeOne();
                }
            } else {
                this.tree.ExpandeOne();
            }
        }

        private void Tree_onCreatElement(string path, TTreeData ttd) {
            // New actor with the next free id; its file base is the tree path plus the id, and its
            // default name is the translated prefix, " 00", and the id.
            DResActorARPG rr = new DResActorARPG(res.getMaxActorARPGId());
            rr.file = path + "/" + rr.id.ToString();
            rr.name = RF.T("地图") + " 00" + rr.id.ToString();
            ttd.add(tree.makerFile(rr.msg, rr.name, rr));
            data.Add(rr);
            win.editor();
        }

        /// <summary>
        /// Loads an actor into the editor. The name, description and mode controls are set under
        /// isInit so their handlers do not fire edits.
        /// </summary>
        private void initItem(DResActorARPG actor) {
            this.nowData = actor;
            isInit = true;
            this.name.Text = actor.name;
            this.msg.Text = actor.msg;
            this.c1.IsChecked = actor.norms == 0;
            this.c2.IsChecked = actor.norms == 1;
            isInit = false;
            // files and names cover the seven fixed actions followed by the custom actions, so a
            // custom action at position k uses slot 7+k.
            this.files = this.nowData.getActorFiles();
            this.names = this.nowData.getActorName();

            list.Items.Clear();
            listSelf.Items.Clear();
            //共7个
            for (int i = 0; i < 7; i++) {
                ListBoxItem item = new ListBoxItem();
                string ri = names[i];
                List<DAnimRect>[] ls = this.nowData.getAnimForIndex(i);
                for (int j = 0; j < ls.Length; j++) {
                    // A fixed action is labelled configured as soon as any of its direction lists
                    // has at least one frame.
                    if (ls[j].Count > 0) {
                        ri += " (已配置)";
                        break;
                    }
                }
                item.Content = ri;
                this.list.Items.Add(item);
            }
            //共N+1个
            for (int i = 0; i < this.nowData.otherAnim.Count; i++) {
                ListBoxItem item = new ListBoxItem();
                item.Content = this.nowData.otherAnim[i].name;
                this.listSelf.Items.Add(item);
            }
            // The last listSelf entry is a placeholder whose double-click adds a custom action;
            // the selection and delete handlers exclude it by comparing against Items.Count - 1.
            ListBoxItem item2 = new ListBoxItem();
            item2.Content = RF.T("双击添加");
            item2.MouseDoubleClick += Add_MouseDoubleClick;
            this.listSelf.Items.Add(item2);

            // Setting -1 first forces SelectionChanged even when index 0 was already selected, so
            // the first action is always loaded.
            this.list.SelectedIndex = -1;
            this.list.SelectedIndex = 0;

        }

        /// <summary>
        /// Mirrors the name onto the tree node's display name; ignored while initItem is filling
        /// the fields.
        /// </summary>
        private void name_TextChanged(object sender, TextChangedEventArgs e) {
            if (nowData == null || isInit) return;
            nowData.name = this.name.Text;
            this.nowTree.DisplayName = nowData.name;
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e) {
            if (nowData == null || isInit) return;
            nowData.msg = this.msg.Text;
            this.nowTree.Name = nowData.msg;
        }


        /// <summary>
        /// Toggles playback. While playing, the item border, anim items and tree are disabled so
        /// the data the timer reads cannot change under it; stopping shows the selected frame
        /// oldIndex again.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e) {
            if (nowBitmap == null || nowAnim == null) return;
            if (playing) {
                playing = false;
                this.itemborder.IsEnabled = true;
                this.anim.setItemEnable(true);
                this.tree.IsEnabled = true;
                this.playButton.Content = RF.T("播放") + "(F6)";

                this.RectCavnas(this.oldIndex);

                lastImage.Visibility = lastAnim.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
            } else {
                playing = true;
                this.playButton.Content = RF.T("暂停") + "(Space)";
                this.itemborder.IsEnabled = false;
                this.anim.setItemEnable(false);
                this.tree.IsEnabled = false;

                // Playback always restarts from frame 0 with the previous-frame image hidden.
                nowIndex = 0;
                this.lastImage.Visibility = Visibility.Hidden;
                this.rectPoint(this.nowAnim[0]);
            }
        }

        /// <summary>
        /// 前一个动画开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lastAnim_Click(object sender, RoutedEventArgs e) {
            // With no frames there is nothing to show as the previous frame, whatever the checkbox
            // says.
            if (nowAnim == null || nowAnim.Count <= 0) {
                lastImage.Visibility = Visibility.Hidden;
            } else
                lastImage.Visibility = lastAnim.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Rebuilds the point list and canvas markers for one frame, first removing the markers of
        /// the last frame shown.
        /// </summary>
        private void bulletListInit(DAnimRect anim) {
            if (ellipses == null) {
                ellipses = new List<Ellipse>();
            } else {
                for (int i = 0; i < ellipses.Count; i++) {
                    this.canvas.Children.Remove(ellipses[i]);
                }
                ellipses = new List<Ellipse>();
            }
            BulletList.Items.Clear();
            for (int i = 0; i < anim.points.Count; i++) {
                ListBoxItem list = new ListBoxItem();
                // The list row and the marker share the same APoint through their Tag, so dragging
                // a marker edits the frame's data directly.
                list.Tag = anim.points[i];
                list.Content = anim.points[i].ToString();
                BulletList.Items.Add(list);

                Ellipse e = MakerEllipse(anim.points[i]);
                setEPoint(e);
                ellipses.Add(e);
                this.canvas.Children.Add(e);
            }
        }

        /// <summary>
        /// 12 px red ring above the frame image (z-index 20); the transparent fill lets the whole
        /// circle take mouse clicks for dragging.
        /// </summary>
        private Ellipse MakerEllipse(APoint point) {
            Ellipse e = new Ellipse();
            e.Stroke = Brushes.Red;
            e.StrokeThickness = 2;
            e.Width = 12;
            e.Height = 12;
            e.Tag = point;
            e.Fill = Brushes.Transparent;
            e.MouseDown += E_MouseDown;
            Panel.SetZIndex(e, 20);
            return e;
        }
        private void setEPoint(Ellipse e) {
            APoint point = e.Tag as APoint;
            Point center = RF.CenterPoint(10, 10, this.canvas.Width / 2, this.canvas.Height - 20);
            Point thiss = new Point(center.X + point.x, center.Y + point.y);

            Canvas.SetLeft(e, thiss.X);
            Canvas.SetTop(e, thiss.Y);
        }

        /// <summary>
        /// 临时复制变量
        /// </summary>
        APoint tempAPoint = null;
        /// <summary>
        /// Copies the chosen point of the selected frame for a later paste.
        /// </summary>
        private void BulletList_onCopy(int index) {
            if (index < 0) return;
            tempAPoint = RP.Copy(nowAnim[oldIndex].points[index]);
        }

        /// <summary>
        /// Removes a point from the selected frame and rebuilds all its markers.
        /// </summary>
        private void BulletList_onDel(int index) {
            if (index < 0) return;
            nowAnim[oldIndex].points.RemoveAt(index);
            this.bulletListInit(nowAnim[oldIndex]);
            updateBigWin();
        }
        /// <summary>
        /// Appends the copied point to the selected frame and adds its row and marker.
        /// </summary>
        private void BulletList_onPast(int index) {
            if (tempAPoint == null) return;
            nowAnim[oldIndex].points.Add(tempAPoint);
            ListBoxItem list = new ListBoxItem();
            list.Tag = tempAPoint;
            list.Content = tempAPoint.ToString();
            BulletList.Items.Add(list);

            Ellipse e = MakerEllipse(tempAPoint);
            setEPoint(e);
            ellipses.Add(e);
            this.canvas.Children.Add(e);
            updateBigWin();
            // The clipboard is replaced by a fresh copy so the next paste adds a separate object
            // rather than the same one again.
            tempAPoint = RP.Copy(tempAPoint);
        }
        /// <summary>
        /// Adds a point at the anchor (0, 0) to the selected frame.
        /// </summary>
        private void bulletAdd_Click(object sender, RoutedEventArgs ee) {
            APoint point = new APoint(0, 0);
            ListBoxItem list = new ListBoxItem();
            list.Tag = point;
            list.Content = point.ToString();
            BulletList.Items.Add(list);
            nowAnim[oldIndex].points.Add(point);

            Ellipse e = MakerEllipse(point);
            setEPoint(e);
            ellipses.Add(e);
            this.canvas.Children.Add(e);
            updateBigWin();
        }



        /// <summary>
        /// Marker being dragged, set on mouse down and cleared on mouse up or leave.
        /// </summary>
        Ellipse moveE = null;

        private void E_MouseDown(object sender, MouseButtonEventArgs e) {
            moveE = sender as Ellipse;
        }

        /// <summary>
        /// Records the drag start; plast is updated on each move, so every move applies only the
        /// delta since the previous event.
        /// </summary>
        private void canvas_MouseDown(object sender, MouseButtonEventArgs e) {
            plast = e.GetPosition(canvas);
        }
        Point plast;
        Rectangle MoveR = null;
        bool isMove = false;

        /// <summary>
        /// While the left button is held, drags a marker if one was pressed, otherwise the frame
        /// image. Example: moving from (100, 50) to (103, 48) adds 3 to x and -2 to y.
        /// </summary>
        private void canvas_MouseMove(object sender, MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                Point p2 = e.GetPosition(canvas);
                double distanceX = p2.X - plast.X;
                double distanceY = p2.Y - plast.Y;




                if (moveE != null) {
                    APoint point = moveE.Tag as APoint;
                    point.x += (int)distanceX;
                    point.y += (int)distanceY;
                    setEPoint(moveE);
                    // The list row is found by the point's position in the frame, which relies on
                    // BulletList keeping the same order as points.
                    int ix = nowAnim[oldIndex].points.IndexOf(point);
                    ListBoxItem list = this.BulletList.Items.GetItemAt(ix) as ListBoxItem;
                    list.Content = point.ToString();

                    if (bigWin != null) {
                        bigWin.updateEllipses();
                    }

                } else if (MoveR != null) {
                    this.nowRect.dx += (int)distanceX;
                    this.nowRect.dy += (int)distanceY;

                    this.dx.Value = this.nowRect.dx;
                    this.dy.Value = this.nowRect.dy;
                    RectCavnas(oldIndex);

                    // Once set, this makes the dx/dy handlers return early, so the drag's own
                    // updates to those boxes are not applied a second time.
                    isMove = true;
                }
                plast = p2;
            }
        }

        /// <summary>
        /// Releasing the button or leaving the canvas ends every drag.
        /// </summary>
        private void canvas_MouseUp(object sender, MouseButtonEventArgs e) {
            moveE = null;
            MoveR = null;
            isMove = false;
        }
        private void canvas_MouseLeave(object sender, MouseEventArgs e) {
            moveE = null;
            MoveR = null;
            isMove = false;
        }
        private void nowImage_MouseDown(object sender, MouseButtonEventArgs e) {
            MoveR = sender as Rectangle;
        }
        /// <summary>
        /// 初始化配置
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="list"></param>
        /// <param name="bmp"></param>
        public void initAnimBitmap(iFAnimContrlARPG ctrl, List<DAnimRect>[] list, System.Drawing.Bitmap bmp, string name, bool isEff = false, bool isShowSound = false) {
            // The bitmap is passed only if at least one of the action's lists has frames,
            // otherwise null is passed. The first item is then selected.
            ctrl.init(list, isNullBitmap(list) ? bmp : null, 0, true, isEff, isShowSound, true);
            this.anim.setSelect(0, 0);
        }

        /// <summary>
        /// 检测是否已配置动画
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool isNullBitmap(List<DAnimRect>[] list) {
            // Returns true as soon as any list has frames, and false for an empty array or
            // all-empty lists.
            bool isHave = false;
            for (int i = 0; i < list.Length; i++) {
                if (list[i].Count > 0) return true;
            }
            return isHave;
        }

        /// <summary>
        /// 动画弹出窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        RWActorBigCanvasARPG bigWin;
        /// <summary>
        /// Opens at most one pop-up; its close event clears bigWin, so another one can be opened
        /// afterwards.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e) {
            if (bigWin != null) return;
            bigWin = new RWActorBigCanvasARPG(this);
            bigWin.onClose += BigWin_onClose;
            bigWin.updateEllipes += BigWin_updateEllipes;
            bigWin.Owner = Window.GetWindow(this);
            bigWin.Show();
        }

        /// <summary>
        /// Called by the pop-up after it changes points, so the markers on this canvas move too.
        /// </summary>
        private void BigWin_updateEllipes() {
            foreach (Ellipse e in ellipses) {
                setEPoint(e);
            }
        }

        private void BigWin_onClose() {
            bigWin = null;
        }

        public void CloseBigWin() {
            if (bigWin != null) {
                bigWin.Close();
                bigWin = null;
            }
        }

        /// <summary>
        /// Handles both mode radio buttons (c1 sets norms 0, c2 sets norms 1). Switching to 0 asks
        /// for confirmation, and refusing checks c2 again.
        /// </summary>
        private void c1_Checked(object sender, RoutedEventArgs e) {
            if (nowData == null || isInit) return;
            RadioButton r = sender as RadioButton;
            if (r == c1) {
                if (MessageBox.Show(Window.GetWindow(this), RF.T("改成主角将会导致其他模式下这个AutoID的改变,确定吗?"), RF.T("警告"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes) {
                    nowData.changeNorms(0);
                    // Reselecting the first action reloads the animation lists after changeNorms.
                    this.list.SelectedIndex = -1;
                    this.list.SelectedIndex = 0;
                } else {
                    this.c2.IsChecked = true;
                }
            } else {
                nowData.changeNorms(1);
                this.list.SelectedIndex = -1;
                this.list.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Zeroing the boxes writes 0 into the selected frame's offsets through their value-changed
        /// handlers.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e) {
            this.dx.Value = 0;
            this.dy.Value = 0;
        }

        /// <summary>
        /// Copies the current offsets into every frame of the action, though the canvas is not
        /// redrawn here.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e) {
            if (nowAnim == null) return;
            for (int i = 0; i < nowAnim.Count; i++) {
                nowAnim[i].dx = (int)this.dx.Value;
                nowAnim[i].dy = (int)this.dy.Value;
            }
        }


        /// <summary>
        /// 双击添加选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // New custom action named with the translated prefix and count+1, and inserted just
            // before the add placeholder.
            if (nowData == null) return;
            string name = RF.T("动作") + (nowData.otherAnim.Count + 1);
            this.nowData.otherAnim.Add(new OtherAnim(name,nowData.norms));
            ListBoxItem item = new ListBoxItem();
            item.Content = name;
            this.listSelf.Items.Insert(this.listSelf.Items.Count - 1, item);
            // files and names are rebuilt because their length depends on the number of custom
            // actions.
            this.files = this.nowData.getActorFiles();
            this.names = this.nowData.getActorName();
            win.editor();
        }

        private string[] files;
        private string[] names;

        /// <summary>
        /// Loads a fixed action and clears the custom-list selection, so only one list shows a
        /// selection at a time.
        /// </summary>
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (this.list.SelectedIndex < 0) return;
            this.listSelf.SelectedIndex = -1;
            // Effect flag per fixed action: only slots 3 and 4 show effect settings.
            bool[] cc = { false, false, false, true, true, false, false };
            nowIndex = 0;
            nowSelect = this.list.SelectedIndex;
            endFile = files[nowSelect]+".iar";
            this.initAnimBitmap(this.anim, this.nowData.getAnimForIndex(nowSelect),
                RF.LoadBitmap(RV.WorkPath + "\\Project\\Actor\\" + this.nowData.file + files[nowSelect] + ".iar")
                , this.names[nowSelect], cc[nowSelect], true);
        }


        /// <summary>
        /// Deleting a fixed action only empties its direction lists; the slot and its bitmap file
        /// stay. Reselecting the same index reloads the view.
        /// </summary>
        private void list_onDel(int index) {
            if (index < 0) return;
            if (MessageBox.Show(Window.GetWindow(this), RF.T("您确定删除吗?"), RF.T("提示"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes) {
                var ss = nowData.getAnimForIndex(index);
                for (int i = 0; i < ss.Length; i++) {
                    ss[i].Clear();
                }
                int ic = list.SelectedIndex;
                this.files = this.nowData.getActorFiles();
                this.names = this.nowData.getActorName();
                win.editor();

                this.list.SelectedIndex = -1;
                this.list.SelectedIndex = ic;

                
            }
        }




        int nowSelect;

        /// <summary>
        /// Loads the custom action at slot 7 + index. Selecting the placeholder only disables the
        /// name box.
        /// </summary>
        private void listSelf_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (this.listSelf.SelectedIndex < 0) return;
            if (this.listSelf.SelectedIndex >= this.listSelf.Items.Count - 1) {
                this.selfName.IsEnabled = false;
            } else {
                this.selfName.IsEnabled = true;
                isInitText = true;
                this.selfName.Text = this.nowData.otherAnim[this.listSelf.SelectedIndex].name;
                isInitText = false;
                this.list.SelectedIndex = -1;
                nowIndex = 0;
                nowSelect = 7 + this.listSelf.SelectedIndex;
                endFile =  files[nowSelect] + ".iar";
                string str = RV.WorkPath + "\\Project\\Actor\\" + this.nowData.file + files[nowSelect] + ".iar";
                this.initAnimBitmap(this.anim, this.nowData.getAnimForIndex(nowSelect),
                    RF.LoadBitmap(str)
                    , this.names[nowSelect], true, true);
            }
        }


        /// <summary>
        /// Deletes a custom action and its bitmap file, then renames the files of later actions
        /// down one slot so they match their new positions. Example: with three custom actions and
        /// the second removed, i runs only over 2, moving the file of slot 9 to slot 8.
        /// </summary>
        private void listSelf_onDel(int index) {
            if (index < 0 || index >= this.listSelf.Items.Count - 1) return;
            if (MessageBox.Show(Window.GetWindow(this), RF.T("您确定删除吗?"), RF.T("提示"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes) {
                int ii = 7 + this.listSelf.SelectedIndex;
                string fromde = RV.WorkPath + "\\Project\\Actor\\" + this.nowData.file + files[ii] + ".iar";
                if (File.Exists(fromde)) {
                    GarneLix.Root.RP.FileDel(RV.WorkPath + "\\Project\\Actor\\" + this.nowData.file + files[ii] + ".iar");
                }

                for (int i = listSelf.SelectedIndex + 1; i < this.nowData.otherAnim.Count; i++) {
                    string from = RV.WorkPath + "\\Project\\Actor\\" + this.nowData.file + files[i + 7] + ".iar";
                    string to = RV.WorkPath + "\\Project\\Actor\\" + this.nowData.file + files[i + 6] + ".iar";
                    // A move happens only when the target name is free, so an existing file is
                    // never overwritten.
                    if (File.Exists(from) && !File.Exists(to)) {
                        File.Move(from, to);
                    }
                }




                this.nowData.otherAnim.RemoveAt(index);
                this.listSelf.Items.RemoveAt(index);

                this.files = this.nowData.getActorFiles();
                this.names = this.nowData.getActorName();


                // Reselecting the same position shows the action that has moved into it, or the
                // placeholder if the last one was removed.
                int oldIndex = index;
                this.listSelf.SelectedIndex = -1;
                this.listSelf.SelectedIndex = oldIndex;
                win.application();
            }
        }

        /// <summary>
        /// Renames the selected custom action and its list row; ignored while the box is filled
        /// programmatically.
        /// </summary>
        private void selfName_TextChanged(object sender, TextChangedEventArgs e) {
            if (this.listSelf.SelectedIndex < 0 ||isInitText) return;
            this.nowData.otherAnim[this.listSelf.SelectedIndex].name = selfName.Text;
            ListBoxItem list = this.listSelf.Items[this.listSelf.SelectedIndex] as ListBoxItem;
            list.Content = selfName.Text;
            win.editor();
        }
    }
}
