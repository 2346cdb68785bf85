/*
 * Draws and edits the preview of one scene step on a zoomable canvas. updateDraw takes a region
 * and updateDrawEvent a single event; each clears the canvas, rebuilds the overlay of drop
 * targets, turns the DShowData pictures and animations into UBase controls, and restarts a
 * background thread that ticks the animations on the UI thread. Resources dropped onto the targets
 * become new or rewritten events in the current scope through addEvent, followed by updateSelf and
 * selection of the matching control. Selecting a control dims the others and opens its events in
 * the editor panel. Mouse drags and arrow keys then move it and write the position back through
 * canvasToData. regionNow and eventNow hold the shared scope, and at most one of them is set at a
 * time.
 */
using GarneLix.DataAvg;
using GarneLix.SelfUI;
using GarneLix.SelfUI.ctrl;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Game;
using GarneLix.Game;
using System.Windows.Shapes;
using System.Windows.Input;
using GarneLix.WindowAVG;
using GarneLix;
using GarneLix.Data;
using System.Windows.Media;
using Bitmap = System.Drawing.Bitmap;

namespace GarneLix.ContrlAVG
{
    public partial class MainCanvas : ZoomableCanvas
    {
        /// <summary>
        /// Signature used to hand updateGo to the Dispatcher from the timer thread.
        /// </summary>
        private delegate void update();
        /// <summary>
        /// Current scope when a whole region is previewed; updateDraw sets it and clears eventNow,
        /// updateDrawEvent does the reverse.
        /// </summary>
        public DRegion regionNow;
        public GarneLix.Data.DEvent eventNow;
        /// <summary>
        /// DShowData last passed to updateDraw or updateDrawEvent.
        /// </summary>
        private DShowData showdata = null;
        /// <summary>
        /// Preview controls built by updatePicShow. Each one's tag holds its base opacity, which
        /// selection dims and a canvas click restores. Its Tag holds a "Pic-" or "Anim-" key that
        /// findPic, findAnim and ctrlSelect parse back into an index.
        /// </summary>
        private List<UBase> ctrls = null;
        /// <summary>
        /// Drop targets keyed by the string constants in makeDropImge; showDrop looks them up by
        /// the same literals, so a key must match in both places or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, dorpRect> dorps = null;
        /// <summary>
        /// Small image square shown with the background targets; its ImageBrush viewbox is switched
        /// by Back1_onEnter.
        /// </summary>
        private Rectangle backRect = null;
        /// <summary>
        /// Half-transparent black cover over the whole game area, shown while a drag is in
        /// progress.
        /// </summary>
        private Rectangle rect = null;

        /// <summary>
        /// Animation thread running runAnim; replaced on every redraw.
        /// </summary>
        private Thread m_timer = null;
        public int dropType = 0;
        /// <summary>
        /// Set by Sprite_onDown so the canvas MouseDown that follows keeps the selection instead of
        /// clearing it.
        /// </summary>
        private bool isMouseDownCtrl = false;
        /// <summary>
        /// True between a canvas mouse-down and mouse-up; drags only move the selection while it is
        /// set.
        /// </summary>
        private bool isMouseDownCanvas = false;
        /// <summary>
        /// Set while Shift is held; MouseMove uses it to lock a drag to one axis.
        /// </summary>
        private bool isKeyDownShift = false;
        /// <summary>
        /// dx/dy hold the last pointer position for incremental moves, downx/downy the press point
        /// for the Shift axis test, and oldX/oldY the selected control's position at selection or
        /// at the last mouse-up.
        /// </summary>
        private double dx, dy, downx, downy, oldX, oldY;
        public UBase dropImage;
        private UBase selectBase;
        /// <summary>
        /// Dialogue box built from the scope's code 110 event; updateTalk refills it.
        /// </summary>
        private UMessage mes;
        /// <summary>
        /// Placeholder strip shown when the scope has no code 110 event; double-clicking it creates
        /// one.
        /// </summary>
        private dorpRect mesSet;
        public MainCanvas()
        {
            InitializeComponent();

            ctrls = new List<UBase>();
            dorps = new Dictionary<string, dorpRect>();

            // The error and script images live in static CUIUI fields, so only the first canvas
            // loads them and later instances reuse them.
            if(CUIUI.errorImage == null){
                CUIUI.errorImage = Properties.Resources.ui_error_pic;
            }

            if(CUIUI.scriptImage == null)
            {
                CUIUI.scriptImage = Properties.Resources.ui_script_pic;
            }
        }

        public void init()
        {

        }

        /// <summary>
        /// Last drag position over the full-size target, recorded by Anim_onOver and used as the
        /// position of a dropped animation.
        /// </summary>
        private int adx = 0;
        private int ady = 0;
        /// <summary>
        /// 动画定时器
        /// </summary>
        public void runAnim()
        {
            try
            {
                // Ends through the ThreadAbortException raised when updateDraw or updateDrawEvent
                // aborts this thread before building a new one.
                while (m_timer.ThreadState != ThreadState.Aborted)
                {
                    //绘图
                    update updateCall = new update(updateGo);
                    // Invoke blocks until updateGo has run on the UI thread. ctrls is cleared and
                    // refilled on that same thread, so the list is never walked during a rebuild.
                    this.Dispatcher.Invoke(updateCall);
                    // A 17 ms pause gives roughly 1000 / 17 ≈ 59 ticks per second.
                    Thread.Sleep(17);
                }
            }
            catch (ThreadAbortException ex)
            {
                // The abort that ends the loop is only logged.
                Root.RF.Log(ex.Message);
            }
            finally
            {
            }
        }

        private void updateGo()
        {
            // Advances animations each tick: UAnim controls get update and UParticle controls get
            // play; USprite controls are static and skipped.
            for (int i = 0; i < ctrls.Count; i++)
            {
                if (ctrls[i] is UAnim)
                {
                    (ctrls[i] as UAnim).update();
                }
                else if(ctrls[i] is UParticle)
                {
                    (ctrls[i] as UParticle).play();
                }
            }
        }





        /// <summary>
        /// Shows the dimming cover and the targets that fit the dragged resource type; hideDrop
        /// undoes this. For example, type 1 shows the three targets with tags 0 to 2. A type
        /// outside 0–5 shows only the cover.
        /// </summary>
        public void showDrop(ResPlane.DropAVGData data)
        {
            rect.Visibility = System.Windows.Visibility.Visible;
            // backRect is hidden first and shown again only for type 0, so it appears only
            // together with the background targets.
            this.backRect.Visibility = System.Windows.Visibility.Hidden;
            if (data.type == 0)
            {
                this.dorps["背景色"].Visibility = System.Windows.Visibility.Visible;
                this.dorps["背景"].Visibility = System.Windows.Visibility.Visible;
                this.dorps["特效"].Visibility = System.Windows.Visibility.Visible;
                this.backRect.Visibility = System.Windows.Visibility.Visible;
            }
            else if (data.type == 1)
            {
                this.dorps["左方位半身"].Visibility = System.Windows.Visibility.Visible;
                this.dorps["中方位半身"].Visibility = System.Windows.Visibility.Visible;
                this.dorps["右方位半身"].Visibility = System.Windows.Visibility.Visible;
            }
            else if (data.type == 2)
            {
                this.dorps["全身"].Visibility = System.Windows.Visibility.Visible;
            }
            else if (data.type == 3)
            {
                this.dorps["BGM"].Visibility = System.Windows.Visibility.Visible;
                this.dorps["Sound"].Visibility = System.Windows.Visibility.Visible;
            }
            else if(data.type == 4)
            {
                this.dorps["Voice"].Visibility = System.Windows.Visibility.Visible;
            }else if(data.type == 5)
            {
                this.dorps["切换背景"].Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Hides the cover, backRect and every drop target, whichever type showDrop used.
        /// </summary>
        public void hideDrop()
        {
            this.rect.Visibility = System.Windows.Visibility.Hidden;
            this.backRect.Visibility = System.Windows.Visibility.Hidden;
            foreach(var d in this.dorps)
            {
                d.Value.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Builds the cover and every drop target for the current game size. Each target carries a
        /// tag that its shared onDrop handler uses to pick the event code or layer. Callers clear
        /// Children and dorps first, because dorps.Add throws on a key that already exists.
        /// </summary>
        public void makeDropImge()
        {
            rect = null;
            rect = new Rectangle();
            rect.Width = Root.RV.NowProject.gameWidth;
            rect.Height = Root.RV.NowProject.gameHeight;
            rect.Fill = Brushes.Black;
            rect.Opacity = 0.6;
            rect.Visibility = System.Windows.Visibility.Hidden;
            // The cover's z-index is just below the targets' 999999999, so the targets stay
            // clickable above it while the preview stays underneath.
            Panel.SetZIndex(rect, 999999990);
            this.Children.Add(rect);

            const string 左方位半身 = "左方位半身";
            const string 中方位半身 = "中方位半身";
            const string 右方位半身 = "右方位半身";
            const string 全身 = "全身";
            const string 背景 = "背景";
            const string 背景色 = "背景色";
            const string 特效 = "特效";
            const string BGMKey = "BGM";
            const string SoundKey = "Sound";
            const string VoiceKey = "Voice";
            const string 背景音乐 = "背景音乐";
            const string 音效 = "音效";
            const string 语音 = "语音";
            const string 切换背景 = "切换背景";
            // Three equal columns with 30 px margins: with a 1280 x 720 game, w = 1280 / 3 - 60 =
            // 366 and h = 720 - 100 = 620.
            int w = Root.RV.NowProject.gameWidth / 3 - 60;
            int h = Root.RV.NowProject.gameHeight - 100;
            Color c = Color.FromArgb(100, 0, 0, 0);
            Color dc = Color.FromArgb(100, 151, 151, 160);
            //半身和方位半身位置
            dorpRect Half1 = new dorpRect();
            Half1.Text = Root.RF.T(左方位半身);
            Half1.Image = Root.RF.CacheLoadApp(@"Res\ui_zDown.png");
            Half1.setBaseColor(c, Color.FromArgb(255, 131, 131, 131));
            Half1.setDropColor(dc, Colors.Black);
            Half1.Width = w;
            Half1.Height = h;
            Half1.Visibility = System.Windows.Visibility.Hidden;
            // Half1, Half2 and Half3 share one handler and differ only in tag 0, 1 or 2, which
            // Half1_onDrop maps to a column and layer.
            Half1.onDrop += Half1_onDrop;
            Half1.tag = 0;
            this.dorps.Add(左方位半身, Half1);
            this.Children.Add(Half1);
            int ww = Root.RV.NowProject.gameWidth / 3;
            // Centres each target in its third: ww = 426, so the lefts are 30, 456 and 882, and
            // the tops are (720 - 620) / 2 = 50.
            Canvas.SetLeft(Half1, (ww - w) / 2);
            Canvas.SetTop(Half1, (Root.RV.NowProject.gameHeight - h) / 2);
            Panel.SetZIndex(Half1, 999999999);

            dorpRect Half2 = new dorpRect();
            Half2.Text = Root.RF.T(中方位半身);
            Half2.Image = Root.RF.CacheLoadApp(@"Res\ui_zCenter.png");
            Half2.setBaseColor(c, Color.FromArgb(255, 131, 131, 131));
            Half2.setDropColor(dc, Colors.Black);
            Half2.Width = w;
            Half2.Height = h;
            Half2.Visibility = System.Windows.Visibility.Hidden;
            Half2.onDrop += Half1_onDrop;
            Half2.tag = 1;
            this.dorps.Add(中方位半身, Half2);
            this.Children.Add(Half2);
            Canvas.SetLeft(Half2, ww + (ww - w) / 2);
            Canvas.SetTop(Half2, (Root.RV.NowProject.gameHeight - h) / 2);
            Panel.SetZIndex(Half2, 999999999);

            dorpRect Half3 = new dorpRect();
            Half3.Text = Root.RF.T(右方位半身);
            Half3.Image = Root.RF.CacheLoadApp(@"Res\ui_zUp.png");
            Half3.setBaseColor(c, Color.FromArgb(255, 131, 131, 131));
            Half3.setDropColor(dc, Colors.Black);
            Half3.Width = w;
            Half3.Height = h;
            Half3.Visibility = System.Windows.Visibility.Hidden;
            Half3.onDrop += Half1_onDrop;
            Half3.tag = 2;
            this.dorps.Add(右方位半身, Half3);
            this.Children.Add(Half3);
            Canvas.SetLeft(Half3, ww * 2 + (ww - w) / 2);
            Canvas.SetTop(Half3, (Root.RV.NowProject.gameHeight - h) / 2);
            Panel.SetZIndex(Half3, 999999999);



            // Background targets are wide strips: with 1280 x 720, w = 1080 and h = 720 / 5 - 40 =
            // 104.
            w = Root.RV.NowProject.gameWidth - 200;
            h = Root.RV.NowProject.gameHeight / 5 - 40;
            dorpRect Back1 = new dorpRect();
            Back1.Text = Root.RF.T(背景色);
            Back1.Image = null;
            Back1.setBaseColor(c, Color.FromArgb(255, 131, 131, 131));
            Back1.setDropColor(dc, Colors.Black);
            Back1.Width = w;
            Back1.Height = h;
            Back1.Visibility = System.Windows.Visibility.Hidden;
            // Back1, Back2 and Back3 share the drop, enter and leave handlers; the tags 3, 5 and 4
            // choose the layer in Back1_onDrop and the brush quarter in Back1_onEnter.
            Back1.onDrop += Back1_onDrop;
            Back1.onEnter += Back1_onEnter;
            Back1.onlevel += Back1_onlevel;
            Back1.tag = 3;
            this.dorps.Add(背景色, Back1);
            this.Children.Add(Back1);

            dorpRect Back2 = new dorpRect();
            Back2.Text = Root.RF.T(特效);
            Back2.Image = null;
            Back2.setBaseColor(c, Color.FromArgb(255, 131, 131, 131));
            Back2.setDropColor(dc, Colors.Black);
            Back2.Width = w;
            Back2.Height = h;
            Back2.Visibility = System.Windows.Visibility.Hidden;
            Back2.onDrop += Back1_onDrop;
            Back2.onEnter += Back1_onEnter;
            Back2.onlevel += Back1_onlevel;
            Back2.tag = 5;
            this.dorps.Add(特效, Back2);
            this.Children.Add(Back2);


            dorpRect Back3 = new dorpRect();
            Back3.Text = Root.RF.T(背景);
            Back3.Image = Root.RF.CacheLoadApp(@"Res\ui_zback.png");
            Back3.setBaseColor(c, Color.FromArgb(255, 131, 131, 131));
            Back3.setDropColor(dc, Colors.Black);
            Back3.Width = w;
            Back3.Height = Root.RV.NowProject.gameHeight / 2 - 60;
            Back3.Visibility = System.Windows.Visibility.Hidden;
            Back3.onDrop += Back1_onDrop;
            Back3.onEnter += Back1_onEnter;
            Back3.onlevel += Back1_onlevel;
            Back3.tag = 4;
            this.dorps.Add(背景, Back3);
            this.Children.Add(Back3);
            // Back3 is centred in the area right of a 100 px left band: left = 100 + (1280 - 100 -
            // 1080) / 2 = 150, top = (720 - 300) / 2 = 210, where its height is 720 / 2 - 60 =
            // 300.
            Canvas.SetLeft(Back3, 100 + (Root.RV.NowProject.gameWidth - 100 - w) / 2);
            Canvas.SetTop(Back3, (Root.RV.NowProject.gameHeight - Back3.Height) / 2);
            Panel.SetZIndex(Back3, 999999999);
            Canvas.SetLeft(Back1, 100 + (Root.RV.NowProject.gameWidth - 100 - w) / 2);
            // Back1 sits 30 px above Back3 (210 - 104 - 30 = 76) and Back2 30 px below it (210 +
            // 300 + 30 = 540). Back3 must be positioned first because both read its top.
            Canvas.SetTop(Back1, (Canvas.GetTop(Back3) - Back1.Height - 30));
            Panel.SetZIndex(Back1, 999999999);
            Canvas.SetLeft(Back2, 100 + (Root.RV.NowProject.gameWidth - 100 - w) / 2);
            Canvas.SetTop(Back2, (Canvas.GetTop(Back3) + Back3.Height + 30));
            Panel.SetZIndex(Back2, 999999999);

            // backRect shows one quarter-width column of its image, chosen through the brush
            // Viewbox.
            backRect = null;
            backRect = new Rectangle();
            ImageBrush ib = new ImageBrush();
            ib.ImageSource = Root.RF.CacheLoadApp(@"Res\ui_zback2.png");
            ib.Stretch = Stretch.UniformToFill;
            // Relative viewbox starting at x = 0.75: the fourth quarter is shown until a
            // background target is entered.
            ib.Viewbox = new Rect(0.75, 0, 0.25, 1);
            this.backRect.Fill = ib;
            this.backRect.Width = 52;
            this.backRect.Height = 52;
            this.backRect.Visibility = System.Windows.Visibility.Hidden;
            this.Children.Add(backRect);
            // Centred in the left band: (150 - 52) / 2 = 49 from the left and 720 - 52 - 100 = 568
            // from the top.
            Canvas.SetLeft(backRect, (100 + (Root.RV.NowProject.gameWidth - 100 - w) / 2 - 52) / 2);
            Canvas.SetTop(backRect, Root.RV.NowProject.gameHeight - backRect.Height - 100);
            Panel.SetZIndex(backRect, 999999999);


            // The full-body target covers the whole game area, so the drop position inside it
            // becomes the animation position.
            dorpRect full = new dorpRect();
            full.Text = Root.RF.T(全身);
            full.Image = Root.RF.CacheLoadApp(@"Res\ui_zfull.png");
            full.setBaseColor(c, Color.FromArgb(255, 131, 131, 131));
            full.setDropColor(dc, Colors.Black);
            full.Width = Root.RV.NowProject.gameWidth;
            full.Height = Root.RV.NowProject.gameHeight;
            full.Visibility = System.Windows.Visibility.Hidden;
            // Anim_onOver keeps adx/ady current during the drag, so Anim_onDrop uses the last
            // hover point.
            full.onDrop += Anim_onDrop;
            full.onOver += Anim_onOver;
            full.tag = 5;
            this.dorps.Add(全身, full);
            this.Children.Add(full);
            Canvas.SetLeft(full, 0);
            Canvas.SetTop(full, 0);
            Panel.SetZIndex(full, 999999999);

            // Both sides use gameWidth, so the audio targets are square: 1280 / 2 - 100 = 540 on
            // each side.
            w = Root.RV.NowProject.gameWidth / 2 - 100;
            h = Root.RV.NowProject.gameWidth / 2 - 100;
            dorpRect BGM = new dorpRect();
            BGM.Text = Root.RF.T(背景音乐);
            BGM.Image = Root.RF.CacheLoadApp(@"Res\Sound.png");
            BGM.setBaseColor(c, Colors.Black);
            BGM.setDropColor(dc, Colors.Black);
            BGM.Width = w;
            BGM.Height = h;
            BGM.Visibility = System.Windows.Visibility.Hidden;
            BGM.onDrop += Bgm_onDrop;
            BGM.tag = 6;
            this.dorps.Add(BGMKey, BGM);
            this.Children.Add(BGM);
            ww = Root.RV.NowProject.gameWidth / 2;
            // BGM and Sound each sit centred in one half: lefts 50 and 690, top (720 - 540) / 2 =
            // 90.
            Canvas.SetLeft(BGM, (ww - w) / 2);
            Canvas.SetTop(BGM, (Root.RV.NowProject.gameHeight - h) / 2);
            Panel.SetZIndex(BGM, 999999999);

            dorpRect Sound = new dorpRect();
            Sound.Text = Root.RF.T(音效);
            Sound.Image = Root.RF.CacheLoadApp(@"Res\sound2.png");
            Sound.setBaseColor(c, Color.FromArgb(255, 131, 131, 131));
            Sound.setDropColor(dc, Colors.Black);
            Sound.Width = w;
            Sound.Height = h;
            Sound.Visibility = System.Windows.Visibility.Hidden;
            Sound.onDrop += Bgm_onDrop;
            Sound.tag = 7;
            this.dorps.Add(SoundKey, Sound);
            this.Children.Add(Sound);
            ww = Root.RV.NowProject.gameWidth / 2;
            Canvas.SetLeft(Sound, ww + (ww - w) / 2);
            Canvas.SetTop(Sound, (Root.RV.NowProject.gameHeight - h) / 2);
            Panel.SetZIndex(Sound, 999999999);

            dorpRect Voice = new dorpRect();
            Voice.Text = Root.RF.T(语音);
            Voice.Image = Root.RF.CacheLoadApp(@"Res\voice.png");
            Voice.setBaseColor(c, Color.FromArgb(255, 131, 131, 131));
            Voice.setDropColor(dc, Colors.Black);
            Voice.Width = w;
            Voice.Height = h;
            Voice.Visibility = System.Windows.Visibility.Hidden;
            Voice.onDrop += Bgm_onDrop;
            Voice.tag = 8;
            this.dorps.Add(VoiceKey, Voice);
            this.Children.Add(Voice);
            // Voice and changeBack take the same centred spot (left 370); showDrop never shows
            // both at once.
            Canvas.SetLeft(Voice, (Root.RV.NowProject.gameWidth - w) / 2);
            Canvas.SetTop(Voice, (Root.RV.NowProject.gameHeight - h) / 2);
            Panel.SetZIndex(Voice, 999999999);

            dorpRect changeBack = new dorpRect();
            changeBack.Text = Root.RF.T(切换背景);
            changeBack.Image = Root.RF.CacheLoadApp(@"Res\ui_zback2.png");
            changeBack.setBaseColor(c, Color.FromArgb(255, 131, 131, 131));
            changeBack.setDropColor(dc, Colors.Black);
            changeBack.Width = w;
            changeBack.Height = h;
            changeBack.Visibility = System.Windows.Visibility.Hidden;
            changeBack.onDrop += Bgm_onDrop;
            changeBack.tag = 9;
            this.dorps.Add(切换背景, changeBack);
            this.Children.Add(changeBack);
            Canvas.SetLeft(changeBack, (Root.RV.NowProject.gameWidth - w) / 2);
            Canvas.SetTop(changeBack, (Root.RV.NowProject.gameHeight - h) / 2);
            Panel.SetZIndex(changeBack, 999999999);
        }

        /// <summary>
        /// Reads the brush but changes nothing, so the quarter chosen by the last Back1_onEnter
        /// stays shown after the drag leaves.
        /// </summary>
        private void Back1_onlevel(int tag, DragEventArgs e)
        {
            ImageBrush ib = this.backRect.Fill as ImageBrush;
        }

        /// <summary>
        /// Shows the brush quarter that matches the entered target: tag 3 the first, tag 4 the
        /// second, and any other tag (Back2's 5) the third.
        /// </summary>
        private void Back1_onEnter(int tag, DragEventArgs e)
        {
            ImageBrush ib = this.backRect.Fill as ImageBrush;
            if (tag == 3)
            {
                ib.Viewbox = new Rect(0, 0, 0.25, 1);
            }
            else if (tag == 4)
            {
                ib.Viewbox = new Rect(0.25, 0, 0.25, 1);
            }
            else
            {
                ib.Viewbox = new Rect(0.5, 0, 0.25, 1);
            }
        }

        /// <summary>
        /// Turns a dropped audio or background-switch file into one event appended through
        /// addEvent. Tags 6, 7, 8 and 9 give codes 501, 502, 503 and 507.
        /// </summary>
        private void Bgm_onDrop(int tag, DragEventArgs e)
        {
            // Called before the scope is changed, as in the other drop handlers here.
            Root.RV.MainWindow.mainPlaneAVG.RevokeSave(null);
            ResPlane.DropAVGData drop = e.Data.GetData(typeof(ResPlane.DropAVGData)) as ResPlane.DropAVGData;
            string path = drop.data as string;
            // Stores the path relative to the work folder: WorkPath + "\\Audio\\a.ogg" becomes
            // "Audio\\a.ogg". A path outside WorkPath is kept whole.
            path = path.Replace(Root.RV.WorkPath + "\\", "");
            short id = -1;
            if (tag == 6)
            {
                id = 501;
            }
            else if (tag == 7)
            {
                id = 502;
            }
            else if (tag == 8)
            {
                id = 503;
            }else if(tag == 9)
            {
                id = 507;
            }
            GarneLix.Data.DEvent nE = new GarneLix.Data.DEvent(null, false);
            nE.code = id;
            // Every tag writes "BGM" as the second argument, including the sound, voice and switch
            // targets.
            nE.args = new string[] { path, "BGM" };
            addEvent(nE);
        }

        /// <summary>
        /// Records the pointer position over the full-body target in canvas coordinates, truncated
        /// to int.
        /// </summary>
        private void Anim_onOver(int tag, DragEventArgs e)
        {
            Point p = e.GetPosition(this);
            adx = (int)p.X;
            ady = (int)p.Y;
        }

        /// <summary>
        /// Adds a code 314 event for a dropped animation resource with an id not yet used. When
        /// eventNow is the scope, the search runs over mainPlaneAVG.nowMap.events instead.
        /// </summary>
        private void Anim_onDrop(int tag, DragEventArgs e)
        {
            Root.RV.MainWindow.mainPlaneAVG.RevokeSave(null);
            // The id starts at 15 and becomes one more than the largest id found at or above it.
            // With existing ids 17 and 15, the scan gives 18 in either order; with none it stays
            // 15.
            int id = 15;
            if (this.regionNow != null)
            {
                for (int i = 0; i < this.regionNow.events.Count; i++)
                {
                    if (this.regionNow.events[i].code == 314)
                    {
                        // args[0] of a 314 event must parse as an int, or int.Parse throws and the
                        // drop is lost.
                        int a = int.Parse(this.regionNow.events[i].args[0]);
                        if (a >= id)
                        {
                            id = a + 1;
                        }
                    }
                }
            }
            else if (this.eventNow != null)
            {
                for (int i = 0; i < Root.RV.MainWindow.mainPlaneAVG.nowMap.events.Count; i++)
                {
                    if (Root.RV.MainWindow.mainPlaneAVG.nowMap.events[i].code == 314)
                    {
                        int a = int.Parse(Root.RV.MainWindow.mainPlaneAVG.nowMap.events[i].args[0]);
                        if (a >= id)
                        {
                            id = a + 1;
                        }
                    }
                }
            }
            ResPlane.DropAVGData drop = e.Data.GetData(typeof(ResPlane.DropAVGData)) as ResPlane.DropAVGData;
            DResAnimBase pic = drop.data as DResAnimBase;
            GarneLix.Data.DEvent nE = new GarneLix.Data.DEvent(null, false);
            nE.code = 314;
            // Arguments: new id, resource id, last hover x and y, and "false".
            nE.args = new string[] { id + "", pic.id + "", adx + "", ady + "", "false" };
            addEvent(nE);
        }

        /// <summary>
        /// Handles a picture dropped on a background target. After the WShowPic dialog it adds or
        /// rewrites the code 306 event, plus a 307 event when fading, for the chosen layer, then
        /// selects the sprite on that layer.
        /// </summary>
        private void Back1_onDrop(int tag, DragEventArgs e)
        {
            // Nothing is changed without a scope.
            if (this.regionNow == null && this.eventNow == null) return;
            Root.RV.MainWindow.mainPlaneAVG.RevokeSave(null);
            ResPlane.DropAVGData drop = e.Data.GetData(typeof(ResPlane.DropAVGData)) as ResPlane.DropAVGData;
            string path = drop.data as string;
            path = path.Replace(Root.RV.WorkPath + "\\", "");
            // Tag 3 gives layer 1, tag 4 layer 2 and tag 5 layer 101; the layer is written as
            // args[0] of the events.
            int layer = 0;
            if (tag == 3)
            {
                layer = 1;
            }
            else if (tag == 4)
            {
                layer = 2;
            }
            else if (tag == 5)
            {
                layer = 101;
            }
            // The dialog is modal and owned by this canvas's window; a cancelled dialog changes
            // nothing.
            WShowPic win = new WShowPic(layer,false);
            win.Owner = Window.GetWindow(this);
            if (win.ShowDialog() == true)
            {
                // With fade the picture starts at alpha 0 and the 307 event carries 255; without
                // fade it is shown directly at 255.
                int alpha = (win.isFade ? 0 : 255);
                // Single-event scope: both events go through addEvent without refresh, and one
                // updateSelf follows at the end.
                if (this.regionNow == null && this.eventNow != null)
                {
                    if (win.isFade)
                    {
                        GarneLix.Data.DEvent fadeEvent = new GarneLix.Data.DEvent(null, false);
                        fadeEvent.code = 307;
                        // The third argument depends on the layer: "0" for layer 2, "false" for
                        // the others.
                        fadeEvent.args = new string[] { layer + "", "add", (layer == 2 ? "0" : "false"), "0", "0", "0", "0", "1280", "1280", "255", "0", "0" };
                        addEvent(fadeEvent, false);
                    }
                    GarneLix.Data.DEvent te = new GarneLix.Data.DEvent(null, false);
                    te.code = 306;
                    te.args = new string[] { layer + "", "0", path, "0", "0", "0", "0", "1280", "1280", alpha + "", "0", "0" };
                    addEvent(te, false);
                    updateSelf();
                    ctrlSelect(this.findPic(layer));
                }
                else
                {
                    // Region scope: a 306 event already present for this layer is rewritten in
                    // place, so one layer never gets a second 306 event from a drop.
                    List<GarneLix.Data.DEvent> nE = findEvents(this.regionNow, 306, -1, (short)layer);
                    if (!(nE.Count > 0))
                    {
                        GarneLix.Data.DEvent te = new GarneLix.Data.DEvent(null, false);
                        te.code = 306;
                        te.args = new string[] { layer + "", "0", path, "0", "0", "0", "0", "1280", "1280", alpha + "", "0", "0" };
                        addEvent(te, false);
                        if (win.isFade)
                        {
                            GarneLix.Data.DEvent fadeEvent = new GarneLix.Data.DEvent(null, false);
                            fadeEvent.code = 307;
                            fadeEvent.args = new string[] { layer + "", "add", (layer == 2 ? "0" : "false"), "0", "0", "0", "0", "1280", "1280", "255", "0", "0" };
                            addEvent(fadeEvent, false);
                        }
                    }
                    else
                    {
                        // Every matching 306 event gets the new path and alpha.
                        for (int i = 0; i < nE.Count; i++)
                        {
                            nE[i].args = new string[] { layer + "", "0", path, "0", "0", "0", "0", "1280", "1280", alpha + "", "0", "0" };
                        }
                        if (win.isFade)
                        {
                            // A 307 event is added or rewritten only when fading; an existing 307
                            // is kept as it is when fade is off.
                            List<GarneLix.Data.DEvent> nE307 = findEvents(this.regionNow, 307, -1, (short)layer);
                            if (!(nE307.Count > 0))
                            {
                                GarneLix.Data.DEvent fadeEvent = new GarneLix.Data.DEvent(null, false);
                                fadeEvent.code = 307;
                                fadeEvent.args = new string[] { layer + "", "add", (layer == 2 ? "0" : "false"), "0", "0", "0", "0", "1280", "1280", "255", "0", "0" };
                                addEvent(fadeEvent, false);
                            }
                            else
                            {
                                for (int i = 0; i < nE307.Count; i++)
                                {
                                    nE307[i].args = new string[] { layer + "", "add", (layer == 2 ? "0" : "false"), "0", "0", "0", "0", "1280", "1280", "255", "0", "0" };
                                }
                            }
                        }
                    }
                    // picSet is keyed by layer - 1, the same index as the "Pic-" Tag, and a locked
                    // entry makes ctrlSelect refuse moves. relation is set only when the entry is
                    // newly created.
                    if (this.regionNow.picSet.ContainsKey(layer - 1))
                    {
                        this.regionNow.picSet[layer - 1].isLock = true;
                    }
                    else
                    {
                        this.regionNow.picSet[layer - 1] = new DRegion.regionSet();
                        this.regionNow.picSet[layer - 1].isLock = true;
                        if (win.isFade) this.regionNow.picSet[layer - 1].relation = true;
                    }
                    updateSelf();
                    // updateSelf runs first, so findPic searches the refreshed controls. If no
                    // sprite with tag "Pic-(layer-1)" exists, ctrlSelect returns and nothing is
                    // selected.
                    ctrlSelect(this.findPic(layer));
                }
            }
        }

        /// <summary>
        /// Handles a picture dropped on one of the three column targets. It places the picture
        /// bottom-aligned and centred in its third, then adds or rewrites its 306 and 307 events
        /// like Back1_onDrop, under the id chosen in the dialog.
        /// </summary>
        private void Half1_onDrop(int tag, DragEventArgs e)
        {
            if (this.regionNow == null && this.eventNow == null) return;
            Root.RV.MainWindow.mainPlaneAVG.RevokeSave(null);
            ResPlane.DropAVGData drop = e.Data.GetData(typeof(ResPlane.DropAVGData)) as ResPlane.DropAVGData;
            string path = drop.data as string;
            // The bitmap is loaded from the full path before the path is made relative, because
            // its size sets the position.
            Bitmap bit = Root.RF.CacheGetBitmap(path, true);
            path = path.Replace(Root.RV.WorkPath + "\\", "");
            int layer = 0;
            int px = 0;
            // Bottom-aligned: a 500 px high picture in a 720 px game gets py = 220. A picture
            // taller than the game is clamped to 0.
            int py = Root.RV.NowProject.gameHeight - bit.Height;
            if (py < 0)
            {
                py = 0;
            }
            // Centred in the column with integer division: a 300 px wide picture on tag 1 gets px
            // = 426 + (426 - 300) / 2 = 489. A picture wider than the column gives a smaller or
            // negative offset.
            int w = Root.RV.NowProject.gameWidth / 3;
            if (tag == 0)
            {
                px = (w - bit.Width) / 2;
                layer = 11;
            }
            else if (tag == 1)
            {
                px = w + (w - bit.Width) / 2;
                layer = 12;
            }
            else if (tag == 2)
            {
                px = w * 2 + (w - bit.Width) / 2;
                layer = 13;
            }

            // The true flag marks a column drop. win.ids, not the layer, becomes args[0] of the
            // events and the picSet key.
            WShowPic win = new WShowPic(layer,true);
            win.Owner = Window.GetWindow(this);
            if (win.ShowDialog() == true)
            {
                int id = win.ids;
                int alpha = (win.isFade ? 0 : 255);
                if (this.regionNow == null && this.eventNow != null)
                {
                    if (win.isFade)
                    {
                        GarneLix.Data.DEvent fadeEvent = new GarneLix.Data.DEvent(null, false);
                        fadeEvent.code = 307;
                        // Same layout as the background events, with px and py in place of the two
                        // zero position fields.
                        fadeEvent.args = new string[] { id + "", "add", (id == 2 ? "0" : "false"), "0", "0", px + "", py + "", "1280", "1280", "255", "0", "0" };
                        addEvent(fadeEvent, false);
                    }
                    GarneLix.Data.DEvent te = new GarneLix.Data.DEvent(null, false);
                    te.code = 306;
                    te.args = new string[] { id + "", "0", path, "0", "0", px + "", py + "", "1280", "1280", alpha + "", "0", "0" };
                    addEvent(te, false);
                    updateSelf();
                    ctrlSelect(this.findPic(id));
                }
                else
                {
                    // Existing 306 events with this id are rewritten; otherwise a new one is
                    // added.
                    List<GarneLix.Data.DEvent> nE = findEvents(this.regionNow, 306, -1, (short)id);
                    if (!(nE.Count > 0))
                    {
                        GarneLix.Data.DEvent te = new GarneLix.Data.DEvent(null, false);
                        te.code = 306;
                        te.args = new string[] { id + "", "0", path, "0", "0", px + "", py + "", "1280", "1280", alpha + "", "0", "0" };
                        addEvent(te, false);
                        if (win.isFade)
                        {
                            GarneLix.Data.DEvent fadeEvent = new GarneLix.Data.DEvent(null, false);
                            fadeEvent.code = 307;
                            fadeEvent.args = new string[] { id + "", "add", (id == 2 ? "0" : "false"), "0", "0", px + "", py + "", "1280", "1280", "255", "0", "0" };
                            addEvent(fadeEvent, false);
                        }
                    }
                    else
                    {

                        for (int i = 0; i < nE.Count; i++)
                        {
                            nE[i].args = new string[] { id + "", "0", path, "0", "0", px + "", py + "", "1280", "1280", alpha + "", "0", "0" };
                        }
                        if (win.isFade)
                        {
                            List<GarneLix.Data.DEvent> nE307 = findEvents(this.regionNow, 307, -1, (short)id);
                            if (!(nE307.Count > 0))
                            {
                                GarneLix.Data.DEvent fadeEvent = new GarneLix.Data.DEvent(null, false);
                                fadeEvent.code = 307;
                                fadeEvent.args = new string[] { id + "", "add", (id == 2 ? "0" : "false"), "0", "0", px + "", py + "", "1280", "1280", "255", "0", "0" };
                                addEvent(fadeEvent, false);
                            }
                            else
                            {
                                for (int i = 0; i < nE307.Count; i++)
                                {
                                    nE307[i].args = new string[] { id + "", "add", (id == 2 ? "0" : "false"), "0", "0", px + "", py + "", "1280", "1280", "255", "0", "0" };
                                }
                            }
                        }
                    }
                    // Column pictures stay movable: the lock is cleared even on an existing entry.
                    if (this.regionNow.picSet.ContainsKey(id - 1))
                    {
                        this.regionNow.picSet[id - 1].isLock = false;
                    }
                    else
                    {
                        this.regionNow.picSet[id - 1] = new DRegion.regionSet();
                        this.regionNow.picSet[id - 1].isLock = false;
                        if (win.isFade) this.regionNow.picSet[id - 1].relation = true;
                    }
                    updateSelf();
                    ctrlSelect(this.findPic(id));
                }
            }
        }

        /// <summary>
        /// Creates a code 110 event with default arguments, adds it to the current scope, opens it
        /// in the editor and shows it through updateTalk.
        /// </summary>
        private void MesSet_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            GarneLix.Data.DEvent texts = new GarneLix.Data.DEvent(null, false);
            texts.code = 110;
            // Default fields as later read by UMessage: args[6] "1280" and args[7] "200" become
            // 12.8 and 2.0 after the division by 100 in updateTalk.
            texts.args = new string[] { "", "", "200", "1280", "1280", "false", "1280", "200", "", "tach", "tach", "0", "0", "0", "0" };
            if (this.regionNow != null)
            {
                // Added directly rather than through addEvent, so it goes to the end of the region
                // list and no updateSelf runs.
                this.regionNow.events.Add(texts);
            }
            else if (this.eventNow != null)
            {
                Root.RV.MainWindow.mainPlaneAVG.eventList.Insert(texts,0);
            }
            List<GarneLix.Data.DEvent> nE = new List<GarneLix.Data.DEvent>();
            nE.Add(texts);
            Root.RV.MainWindow.mainPlaneAVG.eSet.setData(nE);
            updateTalk();
        }

        /// <summary>
        /// Adds an event to the current scope. With eventNow set it is inserted at index 0 of
        /// eventList. Otherwise it goes into regionNow, which must then be non-null. isUpdate false
        /// skips the refresh so that several additions can share one updateSelf.
        /// </summary>
        public void addEvent(GarneLix.Data.DEvent evt, bool isUpdate = true)
        {
            if (this.eventNow != null)
            {
                Root.RV.MainWindow.mainPlaneAVG.eventList.Insert(evt, 0);
                if (isUpdate)
                {
                    updateSelf();
                }
            }
            else
            {
                // Keeps the first code 110 event after new events: with events [306, 110, 314], a
                // new event is inserted at index 1; with no 110 event it is appended.
                int errorIndex = findEventIndex(regionNow, 110);
                if(errorIndex < 0)
                {
                    regionNow.events.Add(evt);
                }
                else
                {
                    regionNow.events.Insert(errorIndex,evt);
                }

                if (isUpdate)
                {
                    updateSelf();

                    Root.RV.MainWindow.mainPlaneAVG.eSet.setNone();
                }
            }
        }

        /// <summary>
        /// Removes only from regionNow; with isupdate false the caller must refresh.
        /// </summary>
        public void delEvent(GarneLix.Data.DEvent evt, bool isupdate = true)
        {
            regionNow.events.Remove(evt);
            if (isupdate)
            {
                updateSelf();
                Root.RV.MainWindow.mainPlaneAVG.eSet.setNone();
            }
        }

        /// <summary>
        /// Asks the event list to refresh the current scope; it does nothing when neither scope is
        /// set.
        /// </summary>
        public void updateSelf()
        {
            if (eventNow != null)
            {
                Root.RV.MainWindow.mainPlaneAVG.eventList.updateSelf(eventNow);
            }
            else if (regionNow != null)
            {
                Root.RV.MainWindow.mainPlaneAVG.eventList.updateSelf(regionNow);
            }
        }

        /// <summary>
        /// Turns the show data into controls: one USprite per picture and one UAnim or UParticle
        /// per animation. An animation is built only when it loops or a 314 event with its id
        /// exists in the scope.
        /// </summary>
        public void updatePicShow(DShowData showData)
        {
            foreach (var ss in showData.pics)
            {
                DShowData.DShowMin pic = ss.Value;
                // Picture paths in the show data are relative to WorkPath and are rebuilt into
                // full paths here.
                USprite pn = new USprite(this, Root.RF.CacheGetBitmap(Root.RV.WorkPath + @"\" + pic.path, true), new Rect());
                pn.X = pic.x;
                pn.Y = pic.y;
                pn.ZoomX = pic.zoomx;
                pn.ZoomY = pic.zoomy;
                pn.Angle = pic.angle;
                pn.Opacity = pic.opacity;
                pn.Mirror = pic.isMirror;
                pn.Yy = pic.yy;
                pn.Yx = pic.yx;
                pn.Z = pic.z;
                pn.onDown += Sprite_onDown;
                // tag keeps the initial opacity so that selection can scale it and a canvas click
                // can restore it.
                pn.tag = pic.opacity;
                pn.Tag = "Pic-" + ss.Key.ToString();
                ctrls.Add(pn);
            }

            foreach (var aa in showData.anims)
            {
                DShowData.DShowMin anim = aa.Value;

                // updateDraw and updateDrawEvent set the scope before calling this, so one branch
                // always assigns anims. The show-data key is 0-based and the event id is key + 1.
                List<GarneLix.Data.DEvent> anims = null;
                if (this.eventNow != null)
                {
                    anims = findEvents(this.eventNow, 314, -1, (short)(aa.Key + 1));
                }
                else if (this.regionNow != null)
                {
                    anims = findEvents(this.regionNow, 314, -1, (short)(aa.Key + 1));
                }
                // isMirror serves as the loop flag for animations: a looping animation is shown
                // even without a 314 event in the scope.
                if (anim.isMirror || anims.Count > 0)
                {
                    // The animation path holds a numeric resource id. An id that FindAnimId cannot
                    // resolve is skipped.
                    short json = short.Parse(anim.path);
                    DResAnimBase basePath = Root.RV.NowSettingAVG.FindAnimId(json);
                    if(basePath == null)
                    {
                        continue;
                    }
                    if (basePath is DResAnimFrame)
                    {
                        UAnim an = new UAnim(this, (basePath as DResAnimFrame));
                        an.X = anim.x;
                        an.Y = anim.y;
                        an.isLoop = anim.isMirror;
                        an.Z = anim.z;
                        an.tag = 1.0;
                        an.Tag = "Anim-" + aa.Key.ToString();
                        an.onDown += Sprite_onDown;
                        ctrls.Add(an);
                    }
                    else
                    {
                        DResAnimParticle pat = basePath as DResAnimParticle;
                        // Each particle image is loaded from its path relative to WorkPath, in the
                        // order of pat.files.
                        Bitmap[] bits = new Bitmap[pat.files.Count];
                        for (int i = 0; i < bits.Length; i++)
                        {
                            bits[i] = Root.RF.CacheGetBitmap(Root.RV.WorkPath + @"\" + pat.files[i], true);
                        }
                        UParticle pa = new UParticle(this, bits, pat.number, pat.time, pat.launchType);
                        pa.x = anim.x;
                        pa.y = anim.y;
                        pa.radii = pat.radius;
                        pa.line = pat.distance;
                        pa.dir = pat.dir;
                        pa.isG = pat.isGravity;
                        // The particle area is centred on the animation point: x = 400, y = 300,
                        // width 200 and height 100 give Rect(300, 250, 200, 100).
                        pa.rect = new Rect(anim.x - pat.width / 2, anim.y - pat.height / 2, pat.width, pat.height);
                        pa.Z = anim.z;
                        pa.isLoop = anim.isMirror;
                        pa.tag = 1.0;
                        pa.Tag = "Anim-" + aa.Key.ToString();
                        pa.onDown += Sprite_onDown;
                        pa.Opacity = 1;
                        ctrls.Add(pa);
                    }
                }
            }
        }

        /// <summary>
        /// Previews a single event. It sets the scope, stops the old animation thread, rebuilds
        /// children, targets and controls, then starts a new thread. A code 110 event becomes the
        /// dialogue box; any other code gets the placeholder strip, and codes 103 and 113 also draw
        /// their choice controls.
        /// </summary>
        public void updateDrawEvent(DShowData showData, GarneLix.Data.DEvent evt)
        {
            regionNow = null;
            eventNow = evt;
            showdata = showData;
            // The old thread is aborted before ctrls is cleared, so no tick reaches controls from
            // the previous scope.
            if (m_timer != null)
            {
                m_timer.Abort();
                m_timer = null;
            }
            m_timer = new Thread(new ThreadStart(runAnim));
            m_timer.IsBackground = true;
            ctrls.Clear();
            dorps.Clear();
            // Children is cleared before makeDropImge because that call adds new targets and the
            // cover to both Children and dorps.
            this.Children.Clear();
            makeDropImge();
            updatePicShow(showData);
            // Started only after updatePicShow has filled ctrls.
            m_timer.Start();
            if (evt.code == 110)
            {
                mes = null;
                mes = new UMessage(this);
                mes.setThis(evt.args[5] == "false", evt.args[3], evt.args[4]);
                if (evt.args.Length >= 15)
                {
                    mes.setFace(evt.args[8], evt.args[9], evt.args[10]);
                    // Fields 6 and 7 are divided by 100 (for example "200" becomes 2.0). This
                    // needs at least 15 arguments; shorter events get only setThis and talk.
                    mes.setOther(double.Parse(evt.args[6]) / 100, double.Parse(evt.args[7]) / 100, int.Parse(evt.args[11]), int.Parse(evt.args[12]), int.Parse(evt.args[13]), int.Parse(evt.args[14]));
                }
                mes.talk(evt.args[0], evt.args[1]);
                mes.onClick += Mes_onClick;
            }
            else
            {
                int w = Root.RV.NowProject.gameWidth;
                int h = Root.RV.NowProject.gameHeight / 4;
                Color c = Color.FromArgb(150, 210, 210, 210);
                mesSet = new dorpRect();
                mesSet.Text = Root.RF.T("选中一句角色对白后可编辑内容");
                mesSet.Image = null;
                mesSet.setBaseColor(c, Colors.White);
                mesSet.msg.FontSize = 30;
                mesSet.Width = w;
                mesSet.Height = h;
                mesSet.border.BorderThickness = new Thickness(0);
                mesSet.MouseDoubleClick += MesSet_MouseDoubleClick;
                Canvas.SetLeft(mesSet, (Root.RV.NowProject.gameWidth - w) / 2);
                // Full-width strip, a quarter of the game high, ending 60 px above the bottom:
                // with 720 px, h = 180 and top = 480. Z-index 8000 keeps it below the drop
                // targets.
                Canvas.SetTop(mesSet, Root.RV.NowProject.gameHeight - h - 60);
                Panel.SetZIndex(mesSet, 8000);
                this.Children.Add(mesSet);
            }
            if (evt.code == 103)
            {
                UChoice choice = new UChoice();
                choice.setup(this, evt.args);
                Root.RV.MainWindow.mainPlaneAVG.eSet.setNone();
            }
            else if (evt.code == 105)
            {

            }
            else if (evt.code == 113)
            {
                UChoiceH choice = new UChoiceH();
                choice.setup(this, evt);
            }

            // The event itself is opened in the editor in every case, after any setNone above.
            List<GarneLix.Data.DEvent> parent = new List<GarneLix.Data.DEvent>();
            parent.Add(eventNow);
            Root.RV.MainWindow.mainPlaneAVG.eSet.setData(parent);
        }

        /// <summary>
        /// Previews a whole region with the same reset and rebuild steps as updateDrawEvent, then
        /// draws by region.type: 0 is dialogue, 1 and 5 are choice controls, and 4 and other types
        /// only clear the editor.
        /// </summary>
        public void updateDraw(DShowData showData, DRegion region)
        {
            regionNow = region;
            eventNow = null;
            showdata = showData;
            if (m_timer != null)
            {
                m_timer.Abort();
                m_timer = null;
            }
            m_timer = new Thread(new ThreadStart(runAnim));
            m_timer.IsBackground = true;
            ctrls.Clear();
            dorps.Clear();
            this.Children.Clear();
            makeDropImge();
            updatePicShow(showdata);
            m_timer.Start();

            // Type 0 always gets the placeholder strip. It is visible only when the region has no
            // code 110 event; otherwise the dialogue box takes its place and that event opens in
            // the editor.
            if (region.type == 0)
            {
                GarneLix.Data.DEvent evt = findEvent(region, 110);
                int w = Root.RV.NowProject.gameWidth;
                int h = Root.RV.NowProject.gameHeight / 4;
                Color c = Color.FromArgb(150, 210, 210, 210);
                mesSet = new dorpRect();
                mesSet.Text = Root.RF.T("选中一句角色对白后可编辑内容");
                mesSet.Image = null;
                mesSet.setBaseColor(c, Colors.White);
                mesSet.msg.FontSize = 30;
                mesSet.Width = w;
                mesSet.Height = h;
                mesSet.border.BorderThickness = new Thickness(0);
                mesSet.MouseDoubleClick += MesSet_MouseDoubleClick;
                Canvas.SetLeft(mesSet, (Root.RV.NowProject.gameWidth - w) / 2);
                Canvas.SetTop(mesSet, Root.RV.NowProject.gameHeight - h - 60);
                Panel.SetZIndex(mesSet, 8000);
                this.Children.Add(mesSet);
                if (evt == null)
                {
                    mesSet.Visibility = System.Windows.Visibility.Visible;
                    Root.RV.MainWindow.mainPlaneAVG.eSet.setNone();
                }
                else
                {
                    mes = null;
                    mes = new UMessage(this);
                    mes.setThis(evt.args[5] == "false", evt.args[3], evt.args[4]);
                    if (evt.args.Length >= 15)
                    {
                        mes.setFace(evt.args[8], evt.args[9], evt.args[10]);
                        mes.setOther(double.Parse(evt.args[6]) / 100, double.Parse(evt.args[7]) / 100, int.Parse(evt.args[11]), int.Parse(evt.args[12]), int.Parse(evt.args[13]), int.Parse(evt.args[14]));
                    }
                    mes.talk(evt.args[0], evt.args[1]);
                    mes.onClick += Mes_onClick;
                    List<GarneLix.Data.DEvent> parent = new List<GarneLix.Data.DEvent>();
                    parent.Add(evt);
                    mesSet.Visibility = System.Windows.Visibility.Hidden;
                    Root.RV.MainWindow.mainPlaneAVG.eSet.setData(parent);
                }
            }
            else if (region.type == 1)
            {
                UChoice choice = new UChoice();
                choice.setup(this, region.args);
                Root.RV.MainWindow.mainPlaneAVG.eSet.setNone();
            }
            else if (region.type == 4)
            {
                Root.RV.MainWindow.mainPlaneAVG.eSet.setNone();
            }
            else if (region.type == 5)
            {
                // UChoiceH.setup takes a DEvent, so the region and its sub-regions are copied into
                // a temporary event tree. code and the args array references are taken over;
                // events lists are left empty.
                UChoiceH choice = new UChoiceH();
                GarneLix.Data.DEvent ee = new GarneLix.Data.DEvent(null, false);
                ee.code = region.code;
                ee.args = region.args;
                ee.events = new List<GarneLix.Data.DEvent>();
                for (int i = 0; i < region.regions.Count; i++)
                {
                    GarneLix.Data.DEvent rr = new GarneLix.Data.DEvent(null, false);
                    rr.code = region.regions[i].code;
                    rr.args = region.regions[i].args;
                    rr.events = new List<GarneLix.Data.DEvent>();
                    ee.events.Add(rr);
                }
                choice.setup(this, ee);
                Root.RV.MainWindow.mainPlaneAVG.eSet.setNone();
            }
            else
            {
                Root.RV.MainWindow.mainPlaneAVG.eSet.setNone();
            }
        }

        /// <summary>
        /// Refreshes the dialogue box from the scope's first code 110 event. It is called after
        /// MesSet_MouseDoubleClick has added one.
        /// </summary>
        public void updateTalk()
        {
            // When the placeholder is still visible, no dialogue box exists yet for this view, so
            // one is created and the placeholder is hidden.
            if (mesSet.Visibility == System.Windows.Visibility.Visible)
            {
                mesSet.Visibility = System.Windows.Visibility.Hidden;
                mes = new UMessage(this);
            }

            GarneLix.Data.DEvent evt = null;
            if (this.regionNow != null)
            {
                evt = findEvent(this.regionNow, 110);
            }
            else if (this.eventNow != null)
            {
                if (this.eventNow.code == 110)
                {
                    evt = this.eventNow;
                }
            }
            // With no code 110 event in scope nothing is drawn. An event scope only counts when it
            // is itself code 110.
            if (evt != null)
            {
                mes.setThis(evt.args[5] == "false", evt.args[3], evt.args[4]);
                if (evt.args.Length >= 15)
                {
                    mes.setFace(evt.args[8], evt.args[9], evt.args[10]);
                    mes.setOther(double.Parse(evt.args[6]) / 100, double.Parse(evt.args[7]) / 100, int.Parse(evt.args[11]), int.Parse(evt.args[12]), int.Parse(evt.args[13]), int.Parse(evt.args[14]));
                }
                mes.talk(evt.args[0], evt.args[1]);
            }
        }

        /// <summary>
        /// 对话框点击事件
        /// </summary>
        private void Mes_onClick()
        {
            // A click on the dialogue box opens its code 110 event in the editor; RevokeSave runs
            // only when such an event is found.
            GarneLix.Data.DEvent evt = null;
            if (this.regionNow != null)
            {
                evt = findEvent(this.regionNow, 110);
            }
            else if (this.eventNow != null)
            {
                if (this.eventNow.code == 110)
                {
                    evt = this.eventNow;
                }
            }
            if (evt != null)
            {
                List<GarneLix.Data.DEvent> parent = new List<GarneLix.Data.DEvent>();
                parent.Add(evt);
                Root.RV.MainWindow.mainPlaneAVG.RevokeSave(null);
                Root.RV.MainWindow.mainPlaneAVG.eSet.setData(parent);
            }
        }

        /// <summary>
        /// 查找某个事件
        /// </summary>
        /// <param name="code">事件ID</param>
        /// <returns></returns>
        private GarneLix.Data.DEvent findEvent(DRegion region, short code)
        {
            // Returns the first event with the code, or null; a null events list also gives null.
            if (region.events == null) return null;
            for (int i = 0; i < region.events.Count; i++)
            {
                if (region.events[i].code == code)
                {
                    return region.events[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Index of the first event with the code, or -1 if there is none or the list is null;
        /// addEvent inserts at that index.
        /// </summary>
        private int findEventIndex(DRegion region, short code)
        {
            if (region.events == null) return -1;
            for (int i = 0; i < region.events.Count; i++)
            {
                if (region.events[i].code == code)
                {
                    return i;
                }
            }
            return -1;
        }



        /// <summary>
        /// 查找事件
        /// </summary>
        /// <param name="region"></param>
        /// <param name="code1"></param>
        /// <param name="code2"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private List<GarneLix.Data.DEvent> findEvents(DRegion region, short code1, short code2, short id)
        {
            // Collects the region's events whose code equals code1 or code2 and whose args[0] is
            // the id. Callers pass -1 as code2 when they want a single code.
            List<GarneLix.Data.DEvent> evts = new List<GarneLix.Data.DEvent>();
            for (int i = 0; i < region.events.Count; i++)
            {
                // The comparison is on strings, so args[0] "05" does not match id 5.
                if ((region.events[i].code == code1 || region.events[i].code == code2) && region.events[i].args[0] == id.ToString())
                {
                    evts.Add(region.events[i]);
                }
            }
            return evts;
        }

        /// <summary>
        /// Same test on a single event, returning a list with that event or an empty list.
        /// </summary>
        private List<GarneLix.Data.DEvent> findEvents(GarneLix.Data.DEvent evet, short code1, short code2, short id)
        {
            List<GarneLix.Data.DEvent> evts = new List<GarneLix.Data.DEvent>();
            if ((evet.code == code1 || evet.code == code2) && evet.args[0] == id.ToString())
            {
                evts.Add(evet);
            }
            return evts;
        }

        /// <summary>
        /// 依据事件ID查找动画ctrl
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UBase findAnim(int id)
        {
            // Event ids are 1-based and Tag keys 0-based: id 16 looks for "Anim-15". Only UAnim
            // and UParticle controls are checked.
            for (int i = 0; i < ctrls.Count; i++)
            {
                string a = "Anim-" + (id - 1).ToString();
                if (ctrls[i] is UAnim)
                {
                    if ((string)(ctrls[i] as UAnim).Tag == a)
                    {
                        return ctrls[i];
                    }
                }
                else if (ctrls[i] is UParticle)
                {
                    if ((string)(ctrls[i] as UParticle).Tag == a)
                    {
                        return ctrls[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 依据事件ID查找图片ctrl
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UBase findPic(int id)
        {
            // Same lookup for USprite controls: id 2 looks for "Pic-1".
            for (int i = 0; i < ctrls.Count; i++)
            {
                string a = "Pic-" + (id - 1).ToString();
                if (ctrls[i] is USprite)
                {
                    if ((string)(ctrls[i] as USprite).Tag == a)
                    {
                        return ctrls[i];
                    }
                }
            }
            return null;
        }






        /// <summary>
        /// 选中某特效或者图像
        /// </summary>
        /// <param name="uCtrl"></param>
        private void ctrlSelect(UBase uCtrl)
        {
            // Makes the control the selection: others drop to 40% of their base opacity and the
            // selection goes to 1. The drag baseline is stored, it decides whether the control may
            // move, and it opens the control's events in the editor.
            if (uCtrl == null) return;

            selectBase = uCtrl;
            oldX = selectBase.X;
            oldY = selectBase.Y;


            for (int i = 0; i < ctrls.Count; i++)
            {
                if (ctrls[i] != uCtrl)
                {
                    // A control with base opacity 1.0 drops to 0.4 and one with 0.5 to 0.2.
                    ctrls[i].Opacity = (double)ctrls[i].tag * 0.4;
                }
                else
                {
                    ctrls[i].Opacity = 1;
                }
            }
            // Movable by default. A lock in picSet or animSet, or no matching event, clears this
            // below.
            uCtrl.isCanMove = true;
            int id2 = -1;
            int id3 = 0;
            List<GarneLix.Data.DEvent> nE = null;
            if (uCtrl is USprite)
            {
                // The index after the dash of the Tag: "Pic-3" gives 3, which is picSet key 3 and
                // event id 4.
                id2 = int.Parse(((string)(uCtrl as USprite).Tag).Split('-')[1]);
                if (this.regionNow != null && this.regionNow.picSet.ContainsKey(id2) && this.regionNow.picSet[id2].isLock)
                {
                    uCtrl.isCanMove = false;
                }

                if (this.eventNow != null)
                {
                    nE = findEvents(this.eventNow, 306, 307, (short)(id2 + 1));
                }
                else if (this.regionNow != null)
                {
                    nE = findEvents(this.regionNow, 306, 307, (short)(id2 + 1));
                }
                if (nE != null)
                {
                    for (int i = 0; i < nE.Count; i++)
                    {
                        // Any matching 306 or 307 event with args[4] other than "0" also blocks
                        // moving.
                        if (nE[i].args[4] != "0")
                        {
                            uCtrl.isCanMove = false;
                            break;
                        }
                    }
                }
            }
            else if (uCtrl is UAnim)
            {
                id2 = int.Parse(((string)(uCtrl as UAnim).Tag).Split('-')[1]);

                if (this.regionNow != null && this.regionNow.animSet.ContainsKey(id2) && this.regionNow.animSet[id2])
                {
                    uCtrl.isCanMove = false;
                }

                if (this.eventNow != null)
                {
                    nE = findEvents(this.eventNow, 314, -1, (short)(id2 + 1));
                }
                else if (this.regionNow != null)
                {
                    nE = findEvents(this.regionNow, 314, -1, (short)(id2 + 1));
                }
                // id3 is 1 for animations and stays 0 for pictures; setDel receives it with the
                // 1-based id.
                id3 = 1;
            }
            else if (uCtrl is UParticle)
            {
                id2 = int.Parse(((string)(uCtrl as UParticle).Tag).Split('-')[1]);

                if (this.regionNow != null && this.regionNow.animSet.ContainsKey(id2) && this.regionNow.animSet[id2])
                {
                    uCtrl.isCanMove = false;
                }


                if (this.eventNow != null)
                {
                    nE = findEvents(this.eventNow, 314, -1, (short)(id2 + 1));
                }
                else if (this.regionNow != null)
                {
                    nE = findEvents(this.regionNow, 314, -1, (short)(id2 + 1));
                }
                id3 = 1;
            }
            // Matching events go to the editor. Without them, event scopes and type 0 regions
            // offer setDel, and the control is never movable, because a drag would have no event
            // to write to.
            if (nE != null && nE.Count > 0)
            {
                Root.RV.MainWindow.mainPlaneAVG.eSet.setData((List<GarneLix.Data.DEvent>)nE);
            }
            else
            {
                if (this.eventNow != null || (this.regionNow != null && this.regionNow.type == 0))
                {
                    Root.RV.MainWindow.mainPlaneAVG.eSet.setDel(id3, (object)(short)(id2 + 1));
                }
                uCtrl.isCanMove = false;
            }
        }

        /// <summary>
        /// 控件被按下时选中它
        /// </summary>
        /// <param name="uCtrl"></param>
        /// <param name="e"></param>
        private void Sprite_onDown(UBase uCtrl, MouseButtonEventArgs e)
        {
            // Only the first press is handled until the canvas MouseDown or MouseUp resets the
            // flag.
            if (isMouseDownCtrl) return;
            isMouseDownCtrl = true;
            Point p = e.GetPosition(this);
            dx = p.X;
            dy = p.Y;
            this.Focus();
            ctrlSelect(uCtrl);
        }

        /// <summary>
        /// 当鼠标下按
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomableCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Every press records the start point for drags and the Shift axis test.
            Point p = e.GetPosition(this);
            dx = downx = p.X;
            dy = downy = p.Y;
            isMouseDownCanvas = true;
            // A press already handled by a control only clears the flag, so the new selection
            // stays.
            if (isMouseDownCtrl)
            {
                isMouseDownCtrl = false;
            }
            else
            {
                // A press on empty canvas restores every base opacity and drops the selection.
                for (int i = 0; i < ctrls.Count; i++)
                {
                    ctrls[i].Opacity = (double)ctrls[i].tag;
                }
                selectBase = null;
                this.Focus();
            }

        }

        private void ZoomableCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(this);
            this.Focus();
            // Moves only while the canvas press is active, the left button is down and the
            // selection is movable.
            if (selectBase != null && selectBase.isCanMove && isMouseDownCanvas && (e.LeftButton == MouseButtonState.Pressed))
            {
                double ix = p.X;
                double iy = p.Y;
                if (isKeyDownShift)
                {
                    // Shift locks the drag to the main direction, measured from the press point
                    // with a 10 px bias toward vertical. From (100,100), the point (140,120) moves
                    // horizontally (40 > 30) and (130,125) vertically (30 is not > 35); the other
                    // axis snaps back to oldX or oldY.
                    if (Math.Abs(ix - downx) > Math.Abs(iy - downy) + 10)
                    {
                        selectBase.X += ix - dx;
                        selectBase.Y = oldY;
                        canvasToData(selectBase);
                    }
                    else
                    {
                        selectBase.X = oldX;
                        selectBase.Y += iy - dy;
                        canvasToData(selectBase);
                    }
                }
                else
                {
                    selectBase.X += ix - dx;
                    selectBase.Y += iy - dy;
                    canvasToData(selectBase);
                }
                // Moves are incremental from the last point, so this must be updated after each
                // move.
                dx = p.X;
                dy = p.Y;
            }
        }

        /// <summary>
        /// 同步数据到窗口
        /// </summary>
        /// <param name="ub"></param>
        private void canvasToData(UBase ub)
        {
            // Writes the rounded-down position (12.7 becomes 12) into the editor control currently
            // open, if it is a picture, picture-move or animation editor; any other editor is left
            // alone.
            System.Windows.Controls.UserControl nUi = Root.RV.MainWindow.mainPlaneAVG.eSet.getNowCtrl();
            if (ub is USprite)
            {
                if (nUi != null)
                {
                    if (nUi is EventPic)
                    {
                        (nUi as EventPic).setXY((int)ub.X, (int)ub.Y);
                    }
                    else if (nUi is EventPicMove)
                    {
                        (nUi as EventPicMove).setXY((int)ub.X, (int)ub.Y);
                    }
                }
            }
            else if (ub is UAnim || ub is UParticle)
            {
                if (nUi != null)
                {
                    if (nUi is EventAnim)
                    {
                        (nUi as EventAnim).setXY((int)ub.X, (int)ub.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Mouse-up makes the current position the new baseline, so the next Shift drag snaps back
        /// to it.
        /// </summary>
        private void ZoomableCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isMouseDownCanvas = false;
            isMouseDownCtrl = false;
            if (selectBase != null)
            {
                oldX = selectBase.X;
                oldY = selectBase.Y;
            }
        }

        private void ZoomableCanvas_KeyDown(object sender, KeyEventArgs e)
        {
            if (selectBase == null) return;
            int s = 1;
            // Only Shift alone counts. It sets a 10 px step and turns on the drag axis lock; with
            // any other modifier combination the step stays 1 px.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
            {
                this.isKeyDownShift = true;
                s = 10;
            }
            if (e.Key == Key.Left)
            {
                selectBase.X -= s;
                canvasToData(selectBase);
            }
            else if (e.Key == Key.Right)
            {
                selectBase.X += s;
                canvasToData(selectBase);
            }
            else if (e.Key == Key.Up)
            {
                selectBase.Y -= s;
                canvasToData(selectBase);

            }
            else if (e.Key == Key.Down)
            {
                selectBase.Y += s;
                canvasToData(selectBase);
            }
        }

        /// <summary>
        /// Any key release clears the Shift flag, not only the Shift key.
        /// </summary>
        private void ZoomableCanvas_KeyUp(object sender, KeyEventArgs e)
        {
            this.isKeyDownShift = false;
        }
    }
}
