/*
 * Runs the game window: Main reads the size, language and settings, loads mods, then runs the
 * OpenTK loop at 60 updates and 60 frames per second. Layout lives in static IVal fields: initWin
 * and madeRatio turn the client size into zoom factors, margin offsets and game-to-GL ratios,
 * which initBar and the static toGL and toScreen converters then read. Mouse events only set
 * IInput flags that the render loop consumes, and update and render both stop while isFocused is
 * false. Each rendered frame updates the scene and IInput, then draws IVal.BOX and the two margin
 * bars before swapping buffers.
 */
using OpenTK;
using OpenTK.Audio.OpenAL;
using OpenTK.Graphics.OpenGL;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace belroLor
{
    public class Game: GameWindow
    {
        /// <summary>
        /// Two solid sprites covering the margins beside or above and below the scaled game area;
        /// initBar rebuilds them on each resize.
        /// </summary>
        public ISprite bar1;
        public ISprite bar2;

        /// <summary>
        /// Starts false, so neither update nor render runs until a focus or window-state event sets
        /// it.
        /// </summary>
        private bool isFocused = false;
        /// <summary>
        /// Keeps the load message to the first successful resize.
        /// </summary>
        private bool oneLoad = false;

        /// <summary>
        /// Countdown lowered by each update and reset to 30 whenever the debug title is refreshed.
        /// </summary>
        private int wait = 0;
        private int wait2 = 0;
        double fps = 0;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Game() : base(IVal.GWidth, IVal.GHeight)
        {
            // WindowStateChanged and FocusedChanged both write isFocused; whichever fires last
            // decides whether frames are processed.
            this.WindowStateChanged += Game_Resize;
            this.FocusedChanged += Game_FocusedChanged;
            this.MouseUp += Game_MouseUp;
            this.MouseDown += Game_MouseDown;
            this.MouseMove += Game_MouseMove;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Game_Resize(Object sender, EventArgs e)
        {
            // Only minimizing pauses here; each other listed state resumes processing, whatever
            // Focused says.
            if (this.WindowState == OpenTK.WindowState.Normal)
            {
                isFocused = true;
            }
            else if (this.WindowState == OpenTK.WindowState.Minimized)
            {
                isFocused = false;
            }
            else if (this.WindowState == OpenTK.WindowState.Maximized)
            {
                isFocused = true;
            }
            else if (this.WindowState == OpenTK.WindowState.Fullscreen)
            {
                isFocused = true;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Game_FocusedChanged(Object sender, EventArgs e)
        {
            isFocused = this.Focused;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Game_MouseUp(Object sender, OpenTK.Input.MouseButtonEventArgs e)
        {
            // Releasing ends any drag; onMouseUp stays true only until it is cleared at the end of
            // the next rendered frame.
            IInput.onMouseMove = false;
            IInput.onMouseDown = false;
            IInput.onMouseUp = true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Game_MouseDown(Object sender, OpenTK.Input.MouseButtonEventArgs e)
        {
            // Buttons other than left, right and middle leave onMouseButton at its previous value
            // but still mark the mouse as down.
            if (e.Button == OpenTK.Input.MouseButton.Left)
            {
                IInput.onMouseButton = 0;
            }
            else if (e.Button == OpenTK.Input.MouseButton.Right)
            {
                IInput.onMouseButton = 1;
            }
            else if (e.Button == OpenTK.Input.MouseButton.Middle)
            {
                IInput.onMouseButton = 2;
            }
            IInput.onMouseUp = false;
            IInput.onMouseDown = true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Game_MouseMove(Object sender, OpenTK.Input.MouseMoveEventArgs e)
        {
            // A move counts as a drag only while a button is down; the position is stored either
            // way, in window pixels rather than game units.
            if (IInput.onMouseDown)
            {
                IInput.onMouseMove = true;
            }

            IInput.mouseX = e.X;
            IInput.mouseY = e.Y;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void initBar()
        {
            // With side margins the bars are GameDX wide and the full game height tall, otherwise
            // the full game width by GameDY; GameDX 20 with GHeight 540 gives two 20×540 bars.
            int width = 0;
            int height = 0;
            if (IVal.GameDX > 0)
            {
                width = IVal.GameDX;
                height = IVal.GHeight;
            }
            else
            {
                width = IVal.GWidth;
                height = IVal.GameDY;
            }
            // With no margin the previous bars, if any, are kept unchanged.
            if (width == 0 || height == 0) return;
            // Old bitmaps are released only when both bars exist.
            if (bar1 != null && bar2 != null)
            {
                bar1.disposeBitmap();
                bar2.disposeBitmap();
                bar1 = null;
                bar2 = null;
            }
            bar1 = new ISprite(width, height, 20, 20, 20, 255);
            bar2 = new ISprite(width, height, 20, 20, 20, 255);
            // With positive SceneDX the bars go left and right, otherwise above and below: one
            // ends at the game origin and one starts at the far edge, so bar1 spans -20 to 0 when
            // the width is 20.
            if (IVal.SceneDX > 0)
            {
                bar1.x = -width;
                bar2.x = IVal.GWidth;
            }
            else
            {
                bar1.y = -height;
                bar2.y = IVal.GHeight;
            }
            bar1.mustDraw = true;
            bar2.mustDraw = true;
            bar1.disposeMin();
            bar2.disposeMin();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void initWin()
        {
            // Zoom first assumes the height fits: SZoomY is screen pixels per game unit and
            // SZoomFY its inverse.
            IVal.SHeight = this.ClientRectangle.Height;
            IVal.SWidth = this.ClientRectangle.Width;
            IVal.SZoomY = IVal.SHeight * 1.0f / IVal.GHeight * 1.0f;
            IVal.SZoomX = IVal.SZoomY;
            IVal.SZoomFY = IVal.GHeight * 1.0f / IVal.SHeight * 1.0f;
            IVal.SZoomFX = IVal.SZoomFY;
            
            // A 960×540 game in a 2000×1080 client gives zoom 2, SceneDX (2000−1920)/2 = 40 screen
            // pixels and GameDX 40×0.5 = 20 game units.
            IVal.SceneDX = (int)((IVal.SWidth - IVal.GWidth * IVal.SZoomX) / 2);
            IVal.GameDX = (int)(IVal.SceneDX * IVal.SZoomFX);
            IVal.SceneDY = 0;
            IVal.GameDY = 0;
            // A negative margin means the scaled width overflows, so the width is fitted instead;
            // a 1920×1200 client gives zoom 2, SceneDY (1200−1080)/2 = 60 and GameDY 30.
            if (IVal.SceneDX < 0)
            {
                IVal.SZoomX = IVal.SWidth * 1.0f / IVal.GWidth * 1.0f;
                IVal.SZoomY = IVal.SZoomX;
                IVal.SZoomFX = IVal.GWidth * 1.0f / IVal.SWidth * 1.0f;
                IVal.SZoomFY = IVal.SZoomFX;
                
                IVal.SceneDX = 0;
                IVal.SceneDY = (int)((IVal.SHeight - IVal.GHeight * IVal.SZoomY) / 2);

                IVal.GameDX = 0;
                // SZoomFX equals SZoomFY at this point, so either converts the vertical margin.
                IVal.GameDY = (int)(IVal.SceneDY * IVal.SZoomFX);
            }
            // SType 1 stretches each axis on its own; madeRatio then clears all offsets.
            if (IVal.SType == 1)
            {
                IVal.SZoomX = IVal.SWidth * 1.0f / IVal.GWidth * 1.0f;
                IVal.SZoomY = IVal.SHeight * 1.0f / IVal.GHeight * 1.0f;
                IVal.SZoomFX = IVal.GWidth * 1.0f / IVal.SWidth * 1.0f;
                IVal.SZoomFY = IVal.GHeight * 1.0f / IVal.SHeight * 1.0f;
            }
            // madeRatio must follow the zoom and offset steps above because it reads GameDX and
            // GameDY.
            madeRatio();
            // One tenth of the inverse client size; a 2000-pixel width gives 0.00005.
            IVal.XSCENERATION = 1.0f / IVal.SWidth * 1.0f / 10.0f;
            IVal.YSCENERATION = 1.0f / IVal.SHeight * 1.0f / 10.0f;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void madeRatio()
        {
            // hxratio and hyratio map the bare game size onto GL's span of 2, with no margins.
            float hxratio = 2.0f / (IVal.GWidth * 1.0f);
            float hyratio = 2.0f / (IVal.GHeight * 1.0f);
            // Margins on both sides widen the mapped range: GWidth 960 with GameDX 20 gives XRATIO
            // 2/1000 = 0.002.
            IVal.XRATIO = 2.0f / ((IVal.GWidth + IVal.GameDX * 2) * 1.0f);
            IVal.YRATIO = 2.0f / ((IVal.GHeight + IVal.GameDY * 2) * 1.0f);
            // The longer client side decides: in SType 0 the other axis copies its ratio so game
            // units stay square, otherwise the long axis takes the margin-free ratio and the short
            // axis the margin-adjusted one.
            if (IVal.SWidth > IVal.SHeight)
            {
                if (IVal.SType == 0)
                {
                    IVal.YRATIO = IVal.XRATIO;
                }
                else
                {
                    IVal.YRATIO = IVal.XRATIO;
                    IVal.XRATIO = hxratio;
                }
                // SLong records the longer client side, the same side length OnResize uses for its
                // square viewport.
                IVal.SLong = IVal.SWidth;
            }
            else
            {
                if (IVal.SType == 0)
                {
                    IVal.XRATIO = IVal.YRATIO;
                }
                else
                {
                    IVal.XRATIO = IVal.YRATIO;
                    IVal.YRATIO = hyratio;
                }
                IVal.SLong = IVal.SHeight;
            }
            // Stretch mode has no margins, so both screen and game offsets are cleared.
            if (IVal.SType == 1)
            {
                IVal.SceneDX = 0;
                IVal.SceneDY = 0;
                IVal.GameDX = 0;
                IVal.GameDY = 0;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnLoad(EventArgs e)
        {
            // initWin must come before initBar, which sizes bars from GameDX and GameDY; font and
            // audio are set up before the first scene's init runs.
            initWin();
            GL.ClearColor(Color.MidnightBlue);
            GL.Enable(EnableCap.Texture2D);
            GL.Hint(HintTarget.PerspectiveCorrectionHint, HintMode.Nicest);
            
            initBar();
            IFont.init();
            IAudio.init();
            IVal.scene = new SMain();
            IVal.scene.init();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnUnload(EventArgs e)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnResize(EventArgs e)
        {

            try
            {
                // Layout and bars are rebuilt on every resize before the GL state is set.
                initWin();
                initBar();
                // The viewport is a square as large as the longer client side; toGLY accounts for
                // the extra height this gives in wide windows.
                int size = 0;
                if (IVal.SWidth > IVal.SHeight) size = IVal.SWidth;
                else size = IVal.SHeight;
                GL.ClearColor(0f, 0f, 0f, 1f);
                GL.ShadeModel(ShadingModel.Smooth);
                GL.ClearDepth(1f);
                GL.DepthMask(false);
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                GL.AlphaFunc(AlphaFunction.Greater, 0.1f);
                GL.DepthFunc(DepthFunction.Lequal);
                GL.Hint(HintTarget.PerspectiveCorrectionHint, HintMode.Nicest);
                GL.Viewport(0, 0, size, size);
                GL.LoadIdentity();
                // The vertical range runs from 1 at the bottom to 0 at the top of the viewport.
                GL.Ortho(-1, 1, 1, 0, -1, 1);

                GL.EnableClientState(ArrayCap.VertexArray);
                GL.EnableClientState(ArrayCap.TextureCoordArray);
                // Later resizes skip the console message.
                if (!oneLoad)
                {
                    System.Console.WriteLine(IVal.Text["Game_OnResize_Load_Ok"]);
                    System.Console.WriteLine("==================================");
                    oneLoad = true;
                }
            }
            catch
            {
                // Any exception during setup shows the localized error text and closes the window.
                MessageBox.Show(IVal.Text["Game_OnResize_Load_Error"]);
                this.Exit();
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnUpdateFrame(FrameEventArgs e)
        {
            // While paused, audio updates and the title countdown also stop.
            if (!isFocused) return;
            wait--;
            IAudio.update();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnRenderFrame(FrameEventArgs e)
        {
            if (!isFocused) return;
            if (IVal.DEBUG)
            {
                // wait is reset to 30 and lowered once per update, so the title refreshes about
                // every 30 updates, roughly twice a second at 60 updates per second; it shows
                // 1/e.Time frames per second plus two sizes from IVal.BOX.
                if (wait <= 0)
                {
                    this.Title = string.Format(IVal.Text["Game_OnWindowTitle_Text_1"], 1.0 / e.Time) + IVal.BOX.getActivitySize().ToString() + IVal.Text["Game_OnWindowTitle_Text_2"] + IVal.BOX.getMaxSize().ToString();
                    wait = 30;
                }
            }
            // a video's end (JFuc.VoideoSound_MediaEnded) comes from another thread where WPF is missing: it waits for the drawing
            lock (IVal.BOX)
            {
                if (IVal.scene != null)
                {
                    IVal.scene.update();
                }
            }
            // IInput sees this frame's flags before onMouseUp is cleared, so a release is visible
            // for exactly one frame.
            IInput.update();
            IInput.onMouseUp = false;
            // Draw order: BOX contents first, both bars on top of them, then the buffer swap.
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.LoadIdentity();
            lock (IVal.BOX) IVal.BOX.update();
            if (bar1 != null) bar1.update();
            if (bar2 != null) bar2.update();
            this.SwapBuffers();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double getSceneZoom(double zoom)
        {
            // Equals 1/zoom: zoom 2 gives 2 × 1/4 = 0.5.
            return zoom * (1 / (zoom * zoom));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double toGLX(double x)
        {
            double wd = 0;
            // -1 is the left GL edge; with GameDX 20 and XRATIO 0.002, x 0 maps to -1 + 0.02 =
            // -0.98.
            return -1 + toGLWidth(x - wd,true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double toGLY(double y)
        {
            double hh = 0;
            // In wide windows the square viewport is taller than the client area, so that
            // difference, converted by SZoomY, shifts y before it maps downward from 1; 2000×1080
            // at zoom 2 gives hh = 920/2 = 460.
            if (IVal.SHeight < IVal.SWidth)
            {
                hh = (IVal.SWidth - IVal.SHeight) / IVal.SZoomY;
            }
            return 1 - toGLHeight(y + hh,true);
        }

        //
        // 摘要:
        //     Take a value in Scene Units and convert it to OpenGL Units
        //
        // 参数:
        //   width:
        //     Value to be converted
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double toGLWidth(double width, bool needDX = true)
        {
            if (needDX)
            {
                // The needDX term adds half of GameDX, in GL units, ahead of the scaled width.
                return (IVal.GameDX * IVal.XRATIO / 2) + (width * IVal.XRATIO);
            }
            return (width * IVal.XRATIO);
        }

        //
        // 摘要:
        //     Take a value in Scene Units and convert it to OpenGL Units
        //
        // 参数:
        //   height:
        //     Value to be converted.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double toGLHeight(double height, bool needDY = true)
        {
            if (needDY)
            {
                return (IVal.GameDY * IVal.YRATIO / 2) + (height * IVal.YRATIO);
            }
            return (height * IVal.YRATIO);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double toScreenX(double glX)
        {
            // Inverse of toGLX: -0.98 with XRATIO 0.002 gives 0.02/0.002 = 10, minus GameDX/2 =
            // 10, which is 0.
            return toScreenWidth(glX - (-1)) - IVal.GameDX / 2.0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double toScreenY(double glY)
        {
            // Scales by half of GHeight, so GL 1 maps to 0 and GL -1 maps to GHeight.
            return toScreenHeight(1 - glY);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double toScreenWidth(double glWidth)
        {
            return glWidth / IVal.XRATIO;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double toScreenHeight(double glHeight)
        {
            return glHeight * IVal.GHeight / 2.0;
        }
        
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        private static extern bool PostMessage(int hhwnd, uint msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32.dll", EntryPoint = "LoadKeyboardLayout")]
        static extern IntPtr LoadKeyboardLayout(string pwszKLID, uint Flags);

        [DllImport("user32.dll", EntryPoint = "ShowWindow", SetLastError = true)]
        static extern bool ShowWindow(IntPtr hWnd,
                                              uint nCmdShow);
        /// <summary>
        /// Standard Win32 values: the input-language change request message, the broadcast window
        /// handle, and the activate flag for LoadKeyboardLayout.
        /// </summary>
        static uint WM_INPUTLANGCHANGEREQUEST = 0x0050;
        static int HWND_BROADCAST = 0xffff;
        static uint KLF_ACTIVATE = 1;
        //在Windows平台下，使用Windows Api.
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void Main(string[] args)
        {
            // DEBUG is set true here, so the command-line branch below is taken.
            IVal.DEBUG = true;
            if (IVal.DEBUG)
            {
                // Width and height come from args[2] and args[3] only when there are more than
                // three arguments, and int.Parse throws on non-numeric text; otherwise the size is
                // 960×540.
                if (args.Length > 3)
                {
                    
                    IVal.GWidth = int.Parse(args[2]);
                    IVal.GHeight = int.Parse(args[3]);
                }
                else
                {
                    
                    IVal.GWidth = 960;
                    IVal.GHeight = 540;
                }
                

                // Language 2 selects the Chinese table; 1 and any other value select English.
                if (args.Length > 4)
                {
                    IVal.Language = int.Parse(args[4]);
                }
                else
                {
                    IVal.Language = 1;
                }
                if (IVal.Language == 1)
                {
                    IVal.Text = new GLanguageEN().GetLanguage();
                }
                else if (IVal.Language == 2)
                {
                    IVal.Text = new GLanguageCH().GetLanguage();
                }
                else
                {
                    IVal.Text = new GLanguageEN().GetLanguage();
                }
                // "-game" needs args[1], the base path with the editor package folder removed;
                // without "-game" Main returns without opening a window.
                if (args.Length != 0 && args[0] == "-game")
                {
                    IVal.BasePath = args[1].Replace(@"packages\game-must-be-editor", "");
                    // Settings load before the window exists, because the VSync setting below
                    // reads IVal.Desync from them.
                    loadSet();
                    loadMod(IVal.BasePath);
                    // The window is disposed when Run returns after it closes.
                    using (Game main = new Game())
                    {
                        IVal.mainGame = main;
                        main.VSync = IVal.Desync ? VSyncMode.On : VSyncMode.Off;//输出设置垂直同步开/关
                        main.Icon = Properties.Resources.garnelixexe;
                        // Targets 60 updates and 60 renders per second until the window closes.
                        main.Run(60.0, 60.0);
                    }
                }
            }
            else
            {
                IVal.BasePath = System.AppDomain.CurrentDomain.BaseDirectory;
                if (System.IO.File.Exists(IVal.BasePath + @"\package.ifpk"))
                {
                    IVal.Pack = new DPack(@"\package.ifpk");
                }
                IVal.Text = new GLanguageEN().GetLanguage();
                IRWFile rd = new IRWFile(@"\game.ifaccess");
                // An eight-character header is compared with a StringTable entry; a mismatch shows
                // an error and kills the process.
                string hash = rd.ReadMs(8);
                string str;
                if (hash == StringTable.Get(264))
                {
                    loadSet();
                    loadMod(IVal.BasePath);
                    // After the title string, one string and two ints are skipped before the game
                    // width and height.
                    str = rd.ReadString();
                    rd.ReadString();
                    rd.ReadInt();
                    rd.ReadInt();
                    IVal.GWidth = rd.ReadInt();
                    IVal.GHeight = rd.ReadInt();

                    using (Game main = new Game())
                    {
                        IVal.mainGame = main;
                        main.Title = str;
                        main.VSync = IVal.Desync ? VSyncMode.On : VSyncMode.Off;//输出设置垂直同步开/关
                        main.Icon = Properties.Resources.garnelixexe;
                        main.Run(60.0, 60.0);
                    }
                }
                else
                {
                    MessageBox.Show(IVal.Text["Game_OnLoad_Message1"], IVal.Text["Game_OnLoad_Message1_Title"], MessageBoxButtons.OK, MessageBoxIcon.Error);
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void loadMod(string basePath)
        {
            // The mod list is built only when usemod.mifs exists on disk or in the package;
            // otherwise IVal.Mod keeps its earlier value.
            if (System.IO.File.Exists(basePath + "\\usemod.mifs") || (IVal.Pack != null && IVal.Pack.getFile("\\usemod.mifs") != null))
            {
                IVal.Mod = new DMods();
                IVal.Mod.load("\\usemod.mifs");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void loadSet()
        {
            // The bundled font is used only if present, and the first family in the private
            // collection becomes IVal.Font.
            if (System.IO.File.Exists(IVal.BasePath + @"\resource\04B3.ttf"))
            {
                System.Drawing.Text.PrivateFontCollection pfc = new System.Drawing.Text.PrivateFontCollection();
                pfc.AddFontFile(IVal.BasePath + @"\resource\04B3.ttf");
                IVal.Font = new System.Drawing.FontFamily(pfc.Families[0].Name, pfc);
            }
            // Each read advances the reader, so these discarded reads must stay in file order for
            // the later fields to line up.
            IRWFile rd = new IRWFile(@"\config-settings.cfg");
            rd.ReadShort();
            rd.ReadShort();
            rd.ReadShort();
            rd.ReadShort();

            rd.ReadShort();
            rd.ReadShort();

            rd.ReadBool();
            rd.ReadString();
            rd.ReadString();

            rd.ReadShort();
            rd.ReadBool();

            rd.ReadShort();
            rd.ReadShort();
            rd.ReadString();

            rd.ReadShort();
            rd.ReadBool();

            rd.ReadShort();
            rd.ReadShort();
            rd.ReadShort();
            rd.ReadBool();

            rd.ReadShort();
            rd.ReadString();
            rd.ReadShort();
            rd.ReadString();
            rd.ReadShort();
            rd.ReadString();
            rd.ReadShort();
            rd.ReadString();
            rd.ReadShort();
            rd.ReadString();

            rd.ReadShort();
            // The final block is 30 shorts, of which only index 20 (TextureFuc) and index 21
            // (Desync when it equals 1) are used.
            short[] savedYiField = new short[30];
            for (int i = 0; i < 30; i++)
            {
                savedYiField[i] = rd.ReadShort();
            }
            IVal.TextureFuc = savedYiField[20];
            IVal.Desync = savedYiField[21] == 1;
        }
    }
}
