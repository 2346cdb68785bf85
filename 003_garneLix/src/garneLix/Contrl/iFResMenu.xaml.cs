/*
 * Shows a pop-up picker over a map. On load it fills five panels with clickable tiles: the scene's
 * blocks, the configured blocks, background and other decorations, and enemies. Each tile's Tag
 * holds an array of the resource, a category number and an index or id. Hovering a menu button
 * swaps in its panel, and leaving that panel brings the button back. A tile click copies the Tag
 * array into the public selection fields and closes the window, so callers read selectData,
 * selectType and baseType after it closes. A window-message hook can also close it through a
 * one-shot timer.
 */
using GarneLix.Data;
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace GarneLix.Contrl
{
    public partial class iFResMenu : Window
    {
        /// <summary>
        /// Created in the constructor but never started there; MainWindowProc starts it, and
        /// Timer_Tick stops it before closing the window.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer;

        /// <summary>
        /// These three fields are set only by Iim_Click; if the window closes any other way they
        /// keep their defaults of null, 0 and 0.
        /// </summary>
        public DResBase selectData;
        public int selectType;
        public int baseType;

        /// <summary>
        /// The map whose backgroundId picks the scene used by the base, background and decoration
        /// panels.
        /// </summary>
        DMap data;

        public iFResMenu(GarneLix.Data.DMap map)
        {
            // 初始化当前窗口
            InitializeComponent();
            data = map;
            timer = new System.Windows.Threading.DispatcherTimer();
            // A 1 ms interval makes the close happen on the next dispatcher tick rather than
            // inside the message hook.
            timer.Interval = new TimeSpan(0, 0, 0, 0, 1);
            timer.Tick += Timer_Tick;
        }

        private void Timer_Tick(object sender, EventArgs e) 
        {
            // Stopping first keeps the timer from ticking again while the window is closing.
            timer.Stop();
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each Maker call fills one panel, and the window handle is hooked after that; by
            // Loaded the handle exists, so FromHwnd can find its source.
            MakerBasePlane();
            MakerBlockPlane();
            MakerDecoratePlane();
            MakerBackgroudPlane();
            MakerEnemyPlane();
            HwndSource HwndSource; 
            WindowInteropHelper wndHelper = new WindowInteropHelper(this);
            IntPtr hwnd = wndHelper.Handle; HwndSource = HwndSource.FromHwnd(hwnd); HwndSource.AddHook(new HwndSourceHook(MainWindowProc)); 
        }
        void MakerBasePlane()
        {
            // Tiles are 48 wide on a 56 step, so x runs 5, 61, 117 and wraps on reaching 173,
            // giving three per row; each wrap adds 56 to the height, so three tiles give 112.
            int x = 5, y = 5;
            pbase.Height = 56;
            var scene = Root.RV.NowRes.FindResMap(data.backgroundId);

            for (int i = 0; i < scene.blocks.Count; i++)
            {
                var block = Root.RV.NowRes.FindResBlock(scene.blocks[i].id);
                if (block != null)
                {
                    // The label comes from GAME_BLOCK_TYPE_ACT indexed by the scene block's type,
                    // and tag2 is the index into scene.blocks rather than a block id.
                    pbase.Children.Add(MakerBlock(x, y, block,
                        Root.RI.GAME_BLOCK_TYPE_ACT[scene.blocks[i].type],
                        48, 1, i));
                    // 调整坐标，准备添加下一个积木
                    x += 56;
                    if (x >= 56 * 3+5)
                    {
                        x = 5;
                        y += 56;
                        pbase.Height += 56;
                    }
                }
            }
        }
        void MakerBlockPlane()
        {
            // Starting at 15 with a 40 step, x runs 15, 55, 95, 135 and wraps at 175, so four
            // 32-pixel tiles fit per row.
            int x = 15, y = 5;
            pc.Height = 40;
            for (int i = 0; i < Root.RV.NowSetting.setBlock.Count; i++)
            {
                var block = Root.RV.NowSetting.setBlock[i];
                var at = Root.RV.NowRes.FindResBlock(block.BlockId);
                if (at != null)
                {
                    // Here tag2 is the configured block's own id, not its position in setBlock.
                    pc.Children.Add(MakerBlock(x, y, at, block.name, 32, 2, block.id)); 
                    // 调整坐标，准备添加下一个积木
                    x += 40;
                    if (x >= 173)
                    {
                        x = 15;
                        y += 40;
                        pc.Height += 40;
                    }
                }
            }
        }
        void MakerBackgroudPlane() 
        {
            // The background and decoration panels walk the same scene.decorates list and split it
            // on isBack; x runs 5, 45, 85, 125 and wraps at 165, so four per row.
            int x = 5, y = 5;
            pb.Height = 40;
            var scene = Root.RV.NowRes.FindResMap(data.backgroundId);

            for (int i = 0; i < scene.decorates.Count; i++)
            {
                var block = Root.RV.NowRes.FindResDecorate(scene.decorates[i]);
                if (block != null && block.isBack)
                {
                    // tag2 is the index into scene.decorates, shared across both decoration
                    // panels, so it stays unique between them.
                    pb.Children.Add(MakerDecirare(x, y, block, 
                        block.name, 3, i));
                    // 调整坐标，准备添加下一个积木
                    x += 40;
                    if (x >= 40 * 4)
                    {
                        x = 5;
                        y += 40;
                        pb.Height += 40;
                    }
                }
            }
        }
        void MakerDecoratePlane() 
        {
            int x = 5, y = 5;
            pdec.Height = 40;
            var scene = Root.RV.NowRes.FindResMap(data.backgroundId);

            for (int i = 0; i < scene.decorates.Count; i++)
            {
                var block = Root.RV.NowRes.FindResDecorate(scene.decorates[i]);
                if (block != null && !block.isBack)
                {
                    pdec.Children.Add(MakerDecirare(x, y, block,
                        block.name, 4, i));
                    // 调整坐标，准备添加下一个积木
                    x += 40;
                    // The 143 limit still wraps after four tiles, because the fifth x (165) is the
                    // first one past it, the same as the background panel.
                    if (x >= 143)
                    {
                        x = 5;
                        y += 40;
                        pdec.Height += 40;
                    }
                }
            }
        }
        void MakerEnemyPlane() 
        {
            int x = 5, y = 5;
            pdiren.Height = 56;
            for (int i = 0; i < Root.RV.NowSetting.sEnemy.Count; i++)
            {
                var block = Root.RV.NowSetting.sEnemy[i];
                // Enemies without a bitmap are skipped and leave no gap, because x only advances
                // when a tile is added.
                if (block.GetBitmap()!=null)
                {
                    // Uses the same three-per-row spacing as the base panel, with category 5 and
                    // the enemy's id as tag2.
                    pdiren.Children.Add(MakerActor(x, y, block, block.name, 5, block.id));
                    // 调整坐标，准备添加下一个积木
                    x += 56;
                    if (x >= 56 * 3+5)
                    {
                        x = 5;
                        y += 56;
                        pdiren.Height += 56;
                    }
                }
            }
        }

        /// <summary>
        /// The image comes from the enemy, but the crop rectangle and the Tag resource come from
        /// the actor found by the enemy's picId.
        /// </summary>
        iFImageMenu MakerActor(int x, int y, DSEnemy data, string name, int tag, int tag2)
        {
            iFImageMenu block = new iFImageMenu();
            block.Image = data.GetBitmap();
            block.Template = this.FindResource("TemplateDelegateItem") as ControlTemplate; // 设置样式
            block.Width = 48;
            block.Height = 48;
            block.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
            var act = Root.RV.NowRes.FindResActor(data.picId);
            block.Tag = new object[] { act, tag, tag2 }; 
            block.Click += Iim_Click;

            // 设置图像素材的坐标
            if (act.standA.Count > 0)
            {
                // Crops to the first frame of standA in pixel units; the fallback (0,0,1,1) below
                // is set without switching Units to Absolute.
                block.Units = BrushMappingMode.Absolute;
                block.Rect = new Rect(act.standA[0].x, act.standA[0].y,
                    act.standA[0].width, act.standA[0].height);
            }
            else
            {
                block.Rect = new Rect(0, 0, 1, 1);
            }

            // 转换文字
            block.ShowName = name;

            // 设置容器内的坐标
            Canvas.SetLeft(block, x);
            Canvas.SetTop(block, y);
            Panel.SetZIndex(block, 1);

            return block;
        }
        /// <summary>
        /// Size is passed in (48 for scene blocks, 32 for configured ones), and the crop rectangle
        /// is looked up in DBlock.AutoRectU by the block's drawType.
        /// </summary>
        iFImageMenu MakerBlock(int x, int y, DResBaseBlock data, string name, int size, int tag, int tag2 = -1)
        {
            iFImageMenu block = new iFImageMenu();
            block.Image = data.getBitmapImage();
            block.Template = this.FindResource("TemplateDelegateItem") as ControlTemplate; // 设置样式
            block.Width = size;
            block.Height = size;
            block.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
            block.Tag = new object[] { data, tag, tag2 }; 
            block.Click += Iim_Click;
            block.Units = BrushMappingMode.Absolute;
            // 设置图像素材的坐标
            block.Rect = DBlock.AutoRectU[(int)data.drawType];

            // 转换文字
            block.ShowName = name;

            // 设置容器内的坐标
            Canvas.SetLeft(block, x);
            Canvas.SetTop(block, y);
            Panel.SetZIndex(block, 1);

            return block;
        }

        /// <summary>
        /// Decoration tiles are fixed at 32 pixels and show the first anim frame when there is one.
        /// </summary>
        iFImageMenu MakerDecirare(int x, int y, DResDecorate data, string name, int tag, int tag2)
        {
            iFImageMenu block = new iFImageMenu();
            block.Image = data.getBitmapImage();
            block.Template = this.FindResource("TemplateDelegateItem") as ControlTemplate; // 设置样式
            block.Width = 32;
            block.Height = 32;
            block.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
            block.Tag = new object[] { data, tag, tag2 }; 
            block.Click += Iim_Click;

            // 设置图像素材的坐标
            if (data.anim.Count > 0)
            {
                block.Units = BrushMappingMode.Absolute;
                block.Rect = new Rect(data.anim[0].x, data.anim[0].y,
                    data.anim[0].width, data.anim[0].height);
            }
            else
            {
                block.Rect = new Rect(0, 0, 1, 1);
            }

            // 转换文字
            block.ShowName = name;

            // 设置容器内的坐标
            Canvas.SetLeft(block, x);
            Canvas.SetTop(block, y);
            Panel.SetZIndex(block, 1);

            return block;
        }

        private void Iim_Click(object sender, RoutedEventArgs e)
        {
            // The Tag layout is {resource, category 1 to 5, index or id}, as built by the three
            // Maker item methods.
            var arr = (sender as iFImageMenu).Tag as object[];
            selectData = arr[0] as DResBase;
            selectType = (int)arr[1];
            baseType = (int)arr[2];
            this.Close();
        }

        private IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Every message except 0x84 is written to the console.
            if (msg != 0x84)
            {
                Console.WriteLine(msg);
            }
            // The first 0x0086 only marks the window by setting its Tag to itself; each later one
            // starts the timer, which closes the window on its next tick.
            if (msg == 0x0086)
            {
                var th = (this as Window);
                if (th.Tag == null)
                {
                    th.Tag = this;
                    return IntPtr.Zero;
                }
                timer.Start();
            }
            return IntPtr.Zero;
        }

        void setAnim(iFImageButton ifbtn, Thickness tk1, Thickness tk2)
        {
            // Animates the button's Margin from tk1 to tk2 over a quarter second.
            System.Windows.Media.Animation.ThicknessAnimation animation = new System.Windows.Media.Animation.ThicknessAnimation();
            animation.From = tk1;
            animation.To = tk2;
            animation.Duration = TimeSpan.FromSeconds(.25);
            ifbtn.BeginAnimation(FrameworkElement.MarginProperty, animation);
        }
        void visibleThePlane(bool visisble, System.Windows.Controls.Grid plane, iFImageButton button)
        {
            // When showing, all six buttons are made visible and all six panels hidden first; the
            // chosen button is hidden and the chosen panel shown afterwards, so these two settings
            // override the loops.
            if (visisble)
            {
                m1.Visibility = Visibility.Visible;
                m2.Visibility = Visibility.Visible;
                m3.Visibility = Visibility.Visible;
                m4.Visibility = Visibility.Visible;
                m5.Visibility = Visibility.Visible;
                m6.Visibility = Visibility.Visible;
                button.Visibility = Visibility.Hidden;
                backgroundP.Visibility = Visibility.Hidden;
                baseP.Visibility = Visibility.Hidden;
                blockP.Visibility = Visibility.Hidden;
                oftenP.Visibility = Visibility.Hidden;
                decP.Visibility = Visibility.Hidden;
                direnP.Visibility = Visibility.Hidden;
                plane.Visibility = Visibility.Visible;
            }
            else
            {
                // Hiding only touches this panel and its button; the other panels stay as they
                // are.
                plane.Visibility = Visibility.Hidden;
                button.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Buttons and panels pair as m1 with baseP, m2 with blockP, m3 with backgroundP, m4 with
        /// decP, m5 with direnP and m6 with oftenP.
        /// </summary>
        private void m2_MouseEnter(object sender, MouseEventArgs e)
        {
            visibleThePlane(true, blockP, m2);
        }

        private void blockP_MouseLeave(object sender, MouseEventArgs e)
        {
            visibleThePlane(false, blockP, m2);
        }

        private void m3_MouseEnter(object sender, MouseEventArgs e)
        {
            visibleThePlane(true, backgroundP, m3);
        }

        private void backgroundP_MouseLeave(object sender, MouseEventArgs e)
        {
            visibleThePlane(false, backgroundP, m3);
        }

        private void m1_MouseEnter(object sender, MouseEventArgs e)
        {
            visibleThePlane(true, baseP, m1);
        }

        private void baseP_MouseLeave(object sender, MouseEventArgs e)
        {
            visibleThePlane(false, baseP, m1);
        }

        private void m4_MouseEnter(object sender, MouseEventArgs e)
        {
            visibleThePlane(true, decP, m4);
        }

        private void decP_MouseLeave(object sender, MouseEventArgs e)
        {
            visibleThePlane(false, decP, m4);
        }

        private void m5_MouseEnter(object sender, MouseEventArgs e)
        {
            visibleThePlane(true, direnP, m5);
        }

        private void direnP_MouseLeave(object sender, MouseEventArgs e)
        {
            visibleThePlane(false, direnP, m5);
        }

        private void m6_MouseEnter(object sender, MouseEventArgs e)
        {
            visibleThePlane(true, oftenP, m6);
        }

        private void oftenP_MouseLeave(object sender, MouseEventArgs e)
        {
            visibleThePlane(false, oftenP, m6);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The timer is stopped and released so a pending tick cannot call Close again on a
            // window that has already closed.
            timer.Stop();
            timer = null;
        }

        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
