/*
 * Shows a modal picker for animation resources: a tree lists them, and selecting an entry builds a
 * live preview on the canvas, either a frame animation or a particle effect. Loading the window
 * starts a background thread that, about every 17 ms, marshals a call onto the UI thread to
 * advance whichever preview is current. Closing the window aborts that thread. The OK button or a
 * double-click copies the selected entry's id and name into SelectId and SelectName and closes
 * with DialogResult true. Cancel closes with false, and the optional delete button also closes
 * with false but sets isDel, so the caller can tell the two apart.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using System.Threading;
using System.Diagnostics;
using System.ComponentModel;

using GarneLix.Trigger;

using GarneLix.Data;

namespace GarneLix.window
{
    /// <summary>
    /// WAnimSelect.xaml 的交互逻辑
    /// </summary>
    public partial class WAnimSelect : WToolsBase
    {
        /// <summary>
        /// Passed in as the id to start from and overwritten with the chosen entry's id on
        /// confirmation; a value of zero or less makes init expand the tree instead.
        /// </summary>
        public short SelectId = 0;
        public string SelectName;

        /// <summary>
        /// Set only by the delete button; DialogResult false together with isDel true means "remove
        /// the reference", not "cancel".
        /// </summary>
        public bool isDel = false;

        public event iFDel onClose;

        /// <summary>
        /// anim-param
        /// </summary>
        /// <param name="selectId"></param>
        public WAnimSelect(short selectId, bool needDel = false)
        {
            InitializeComponent();

            this.tree.NeedMenu = false;
            this.tree.onDoubleItem += this.Tree_onDoubleItem; ;

            // The delete button appears only when the caller asks for it; Hidden keeps its layout
            // space reserved.
            this.delCof.Visibility = needDel ? Visibility.Visible : Visibility.Hidden;
            SelectId = selectId;
        }

        /// <summary>
        /// Ignores double-clicks on nodes without a tag, which are not resource entries; the chosen
        /// values are then read from the tree's current selection, the same way the OK handler
        /// does.
        /// </summary>
        private void Tree_onDoubleItem(string path, TTreeData ttd)
        {
            if (ttd == null || ttd.tag == null) return;

            TTreeData ttd2 = this.tree.SelectedItem as TTreeData;

            if (ttd2 != null && ttd2.tag != null)
            {
                Data.DResAnimBase m = ttd2.tag as Data.DResAnimBase;
                SelectId = m.id;
                SelectName = m.name;

                DialogResult = true;
            }
            else
                DialogResult = false;
        }

        /// <summary>
        /// 窗体的初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void init()
        {
            // The null check keeps a repeated init call from starting a second preview thread.
            if (m_timer == null)
            {
                m_timer = new Thread(new ThreadStart(runAnim));
                // A background thread cannot keep the process alive once the foreground threads
                // have ended.
                m_timer.IsBackground = true;
                m_timer.Start();
            }

            this.tree.init(AnimTreeMode.TREE_ANIM_PARAM, null, SelectId, "");
            this.tree.AllowDrop = false;

            // With no prior choice (id zero or negative) the tree is expanded by ExpandeOne so
            // that entries are visible.
            if (this.SelectId <= 0)
            {
                this.tree.ExpandeOne();
            }
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            TTreeData ttd = this.tree.SelectedItem as TTreeData;

            if (ttd != null && ttd.tag != null)
            {
                Data.DResAnimBase m = ttd.tag as Data.DResAnimBase;
                this.SelectId = m.id;
                this.SelectName = m.name;

                DialogResult = true;
            }
            else
                DialogResult = false;
        }
        /// <summary>
        /// 选择项更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TTreeData ttd = this.tree.SelectedItem as TTreeData;

            if (ttd != null && ttd.tag != null)
            {
                Data.DResAnimBase dd = ttd.tag as Data.DResAnimBase;

                // The previous preview is disposed before a new one is made, so at most one
                // animation or particle effect draws on the canvas at a time.
                if (this.nowParticle != null)
                    this.nowParticle.dispose();
                this.nowParticle = null;
                if (this.nowAnim != null)
                    this.nowAnim.dispose();
                this.nowAnim = null;

                // Both preview kinds are anchored at the canvas centre, e.g. a 400 by 300 canvas
                // gives (200, 150).
                double x = this.canvas.ActualWidth / 2;
                double y = this.canvas.ActualHeight / 2;

                if (dd is Data.DResAnimFrame)
                {
                    nowAnim = new GarneLix.Game.GAnim(canvas, dd as Data.DResAnimFrame);
                    nowAnim.X = x;
                    nowAnim.Y = y;
                }
                else
                {
                    // Any entry that is not a frame animation is treated as a particle definition,
                    // and each of its image files is loaded through the cache from the work
                    // directory.
                    Data.DResAnimParticle dp = dd as Data.DResAnimParticle;
                    BitmapImage[] bi = new BitmapImage[dp.files.Count];
                    for (int i = 0; i < bi.Length; i++)
                    {
                        bi[i] = Root.RF.CacheGet(Root.RV.WorkPath + "\\" + dp.files[i], false);
                    }

                    this.nowParticle = new Game.GParticle(canvas, bi, dp.number, dp.time, dp.launchType);
                    this.nowParticle.x = x;
                    this.nowParticle.y = y;
                    this.nowParticle.radii = dp.radius;
                    this.nowParticle.line = dp.distance;
                    this.nowParticle.dir = dp.dir;
                    this.nowParticle.isG = dp.isGravity;
                    // The emission rectangle starts at the centre point rather than being centred
                    // on it.
                    this.nowParticle.rect = new Rect(x, y, dp.width, dp.height);
                }


                // g1 is enabled only while a tagged entry is selected.
                this.g1.IsEnabled = true;
            }
            else
            {
                this.g1.IsEnabled = false;
            }
        }
        /// <summary>
        /// 打开目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Process.Start(Root.RV.WorkPath + "\\");
        }
        /// <summary>
        /// 删除引用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            isDel = true;
            DialogResult = false;
        }

        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WToolsBase_Closing(object sender, CancelEventArgs e)
        {
            // Aborting ends the runAnim loop through ThreadAbortException.
            this.m_timer.Abort();
            this.m_timer = null;
        }

        //播放动画线程
        private Thread m_timer;
        private GarneLix.Game.GAnim nowAnim;
        private Game.GParticle nowParticle;

        public delegate void iFDel();
        private delegate void update();
        /// <summary>
        /// Runs on the background thread. Dispatcher.Invoke blocks until updateGo finishes on the
        /// UI thread, so ticks never overlap; with the 17 ms sleep that is at most about 58 ticks
        /// per second (1000 / 17).
        /// </summary>
        public void runAnim()
        {
            try
            {
                while (m_timer.ThreadState != System.Threading.ThreadState.Aborted)
                {
                    update _update = new update(this.updateGo);
                    this.Dispatcher.Invoke(_update);
                    Thread.Sleep(17);
                }
            }
            catch (ThreadAbortException eThreadObj)
            {
                // Abort is how this loop normally ends, so the exception is only logged.
                Root.RF.Log(eThreadObj.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread once per tick and advances the frame animation and the particle
        /// effect, if either exists.
        /// </summary>
        private void updateGo()
        {
            if (this.nowAnim != null)
            {
                this.nowAnim.update();
            }

            if (this.nowParticle != null)
            {
                this.nowParticle.play();
            }
        }

    }
}
