/*
 * Lets the user pick a map and a block cell on it, writing the result into the DMapSelect passed
 * in by the caller. The project's gameType picks one of two map canvases when the window is built,
 * and later steps branch on that value or on which canvas exists. On load, the list is filled with
 * that type's maps and the entry matching data.id is selected. The selection handler then draws
 * the map with a white square on the chosen cell, and left clicks move the square and update
 * data.x and data.y. OK and cancel only set DialogResult, so the caller reads data afterwards.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;


namespace GarneLix.window
{
    /// <summary>
    /// WMapSelect.xaml 的交互逻辑
    /// </summary>
    public partial class WMapSelect : WToolsBase
    {
        /// <summary>
        /// Holds the result: map id and cell coordinates in blocks. It is edited in place, so the
        /// caller's object changes even if the dialog is cancelled.
        /// </summary>
        public Data.DMapSelect data;
        /// <summary>
        /// The white marker for the chosen cell. It stays null until a map has been drawn, so
        /// clicks before then do nothing.
        /// </summary>
        private Rectangle selectPoint;
        /// <summary>
        /// True only while Window_Loaded sets the initial selection; it tells list_SelectionChanged
        /// to keep the incoming coordinates.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Set when the caller passes id -1, which stands for the map open in the main window.
        /// </summary>
        public bool isNowMap = false;

        /// <summary>
        /// Only one of canvas and canvasA is created, for gameType 0 or 1; for any other value both
        /// stay null.
        /// </summary>
        private Contrl.iFMapCanvas canvas;
        private Contrl.iFMapCanvasARPG canvasA;
        /// <summary>
        /// 地图锁定
        /// </summary>
        public bool MapLock
        {
            // Reads and writes the list's IsEnabled directly, so true means the map list can be
            // used.
            get { return list.IsEnabled; }
            set { list.IsEnabled = value; }
        }
        

        /// <summary>
        /// 地图选择器
        /// </summary>
        /// <param name="dms"></param>
        public WMapSelect(Data.DMapSelect dms)
        {
            InitializeComponent();

            data = dms;
            // A null argument gets a fresh DMapSelect, so data is never null after this.
            if (data == null) { data = new Data.DMapSelect(); }

            if (Root.RV.NowProject.gameType == 0)
            {
                canvas = new Contrl.iFMapCanvas();
                xv.Content = canvas;
                canvas.Background = Brushes.Black;
                canvas.MouseDown += canvas_MouseDown;
                canvas.NeedLine = false;
                canvas.NeedInBlock = false;
                // The standard map starts at half scale and the ARPG map at full scale.
                canvas.Scale = 0.5f;
            }
            else if (Root.RV.NowProject.gameType == 1)
            {
                canvasA = new Contrl.iFMapCanvasARPG();
                xv.Content = canvasA;
                canvasA.Background = Brushes.Black;
                canvasA.MouseDown += canvas_MouseDown;
                canvasA.NeedLine = false;
                canvasA.NeedInBlock = false;
                canvasA.NeedCurrent = false;
                canvasA.Scale = 1f;
            }
        }
        /// <summary>
        /// 窗体的初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            list.HaveMenu = false;

            int sel = -1;

            // Id -1 is resolved from whichever main plane exists, and the list is disabled at the
            // end so the user cannot switch away from that map.
            if (data.id == -1)
            {
                isNowMap = true;

                if (Root.RV.MainWindow.mainPlane != null)
                {
                    data.id = Root.RV.MainWindow.mainPlane.mapPlane.map.id;
                }
                else if (Root.RV.MainWindow.mainPlaneARPG != null)
                {
                    data.id = Root.RV.MainWindow.mainPlaneARPG.mapPlane.map.id;
                }
            }

            if (Root.RV.NowProject.gameType == 0)
            {
                // If several maps share the id, the last one wins. If none match, sel stays -1 and
                // nothing is selected.
                for (int i = 0; i < Root.RV.NowProject.maps.Count; i++)
                {
                    list.Items.Add(Root.RV.NowProject.maps[i]);

                    if (Root.RV.NowProject.maps[i].id == data.id)
                        sel = i;
                }
            }
            else if (Root.RV.NowProject.gameType == 1)
            {
                for (int i = 0; i < Root.RV.NowProject.mapsARPG.Count; i++)
                {
                    list.Items.Add(Root.RV.NowProject.mapsARPG[i]);

                    if (Root.RV.NowProject.mapsARPG[i].id == data.id)
                        sel = i;
                }
            }

            // isInit is raised around the assignment because setting SelectedIndex runs
            // list_SelectionChanged at once, which would otherwise reset data.x and data.y to 0.
            this.isInit = true;
            this.list.SelectedIndex = sel;
            this.isInit = false;

            list.IsEnabled = !isNowMap;
        }
        /// <summary>
        /// 创建新的 canvas (local)
        /// </summary>
        /// <param name="map"></param>
        private void initCanvas(Data.DMap map)
        {
            // Clearing the children removes the previous map's content and marker before the new
            // map is drawn.
            this.canvas.Children.Clear();

            this.canvas.Tag = map;

            // The size is map blocks times blockSize times Scale, e.g. 40 blocks at 32 pixels and
            // scale 0.5 gives 640.
            this.canvas.Width = map.width * Root.RV.NowProject.blockSize * this.canvas.Scale;
            this.canvas.Height = map.height * Root.RV.NowProject.blockSize * this.canvas.Scale;

            this.selectPoint = new Rectangle();
            this.selectPoint.Width = Root.RV.NowProject.blockSize;
            this.selectPoint.Height = Root.RV.NowProject.blockSize;
            this.selectPoint.StrokeThickness = 3;
            this.selectPoint.Stroke = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            // The marker is placed from data.x and data.y in blocks times blockSize, without
            // Scale.
            Canvas.SetLeft(this.selectPoint, data.x * Root.RV.NowProject.blockSize);
            Canvas.SetTop(this.selectPoint, data.y * Root.RV.NowProject.blockSize);
            // The large ZIndex keeps the marker above children with a lower ZIndex.
            Canvas.SetZIndex(this.selectPoint, 99999997);

            this.canvas.init(map);

            // The marker is added after canvas.init has drawn the map.
            this.canvas.Children.Add(this.selectPoint);

            updateText();
        }
        /// <summary>
        /// ARPG
        /// </summary>
        /// <param name="map"></param>
        private void initCanvasA(Data.DMapARPG map)
        {
            // Same steps as initCanvas, applied to the ARPG canvas.
            this.canvasA.Children.Clear();

            this.canvasA.Tag = map;

            this.canvasA.Width = map.width * Root.RV.NowProject.blockSize * this.canvasA.Scale;
            this.canvasA.Height = map.height * Root.RV.NowProject.blockSize * this.canvasA.Scale;

            this.selectPoint = new Rectangle();
            this.selectPoint.Width = Root.RV.NowProject.blockSize;
            this.selectPoint.Height = Root.RV.NowProject.blockSize;
            this.selectPoint.StrokeThickness = 3;
            this.selectPoint.Stroke = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            Canvas.SetLeft(this.selectPoint, data.x * Root.RV.NowProject.blockSize);
            Canvas.SetTop(this.selectPoint, data.y * Root.RV.NowProject.blockSize);
            Canvas.SetZIndex(this.selectPoint, 99999997);

            this.canvasA.init(map);

            this.canvasA.Children.Add(this.selectPoint);

            updateText();
        }
        /// <summary>
        /// 改变地图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.list.SelectedItem == null) return;
            Data.DMapBase m = this.list.SelectedItem as Data.DMapBase;

            // The id is taken on every change; the coordinates reset to 0 only for user
            // selections, not for the initial one from Window_Loaded.
            this.data.id = m.id;

            if (!this.isInit)
            {
                data.x = 0;
                data.y = 0;
            }

            this.updateText();

            // The item's runtime type, not gameType, decides which canvas is rebuilt.
            if (m is Data.DMap)
            {
                this.initCanvas(m as Data.DMap);
            }
            else if (m is Data.DMapARPG)
            {
                this.initCanvasA(m as Data.DMapARPG);
            }

        }
        /// <summary>
        /// 更新信息
        /// </summary>
        private void updateText()
        {
            // Labels from the Str.Txt string table are joined with the current id, x and y.
            this.text.Text = Str.Txt[11780] + this.data.id + Str.Txt[11790] + this.data.x + Str.Txt[11678] + this.data.y;
        }
        /// <summary>
        /// 放置目标位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button places the marker, and only once a map has been drawn.
            if (e.LeftButton == MouseButtonState.Pressed && this.selectPoint != null)
            {
                Point p = new Point();
                if (Root.RV.NowProject.gameType == 0)
                {
                    p = e.GetPosition(canvas);
                }
                else if (Root.RV.NowProject.gameType == 1)
                {
                    p = e.GetPosition(canvasA);
                }
                // The click point becomes a cell index by integer truncation, e.g. x = 70 with
                // blockSize 32 gives 70 / 32 = 2.19, so cell 2, and the marker snaps to 64.
                int x = (int)(p.X / Root.RV.NowProject.blockSize);
                int y = (int)(p.Y / Root.RV.NowProject.blockSize);

                Canvas.SetLeft(this.selectPoint, x * Root.RV.NowProject.blockSize);
                Canvas.SetTop(this.selectPoint, y * Root.RV.NowProject.blockSize);

                data.x = x;
                data.y = y;

                this.updateText();
            }
        }
        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The choice already lives in data, so confirming only closes the dialog.
            DialogResult = true;
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// The three zoom options map to scales 1, 0.5 and 0.25.
        /// </summary>
        private void zoom1_Checked(object sender, RoutedEventArgs e)
        {
            this.reCanvas(1.0d);
        }
        private void zoom2_Checked(object sender, RoutedEventArgs e)
        {
            this.reCanvas(0.5d);
        }
        private void zoom3_Checked(object sender, RoutedEventArgs e)
        {
            this.reCanvas(0.25d);
        }
        /// <summary>
        /// 重置Canvas大小
        /// </summary>
        /// <param name="size"></param>
        private void reCanvas(double size)
        {
            // Applies the zoom factor and resizes the canvas using the map stored in Tag. Before
            // any map is shown, Tag is null and only Scale changes. If a zoom option fires before
            // the constructor creates a canvas, both are null and nothing happens.
            if (this.canvas != null)
            {
                this.canvas.Scale = size;

                Data.DMap m = this.canvas.Tag as Data.DMap;
                if (m != null)
                {
                    this.canvas.Width = m.width * Root.RV.NowProject.blockSize * this.canvas.Scale;
                    this.canvas.Height = m.height * Root.RV.NowProject.blockSize * this.canvas.Scale;
                }
            }
            else if (this.canvasA != null)
            {
                this.canvasA.Scale = size;

                Data.DMapARPG m = this.canvasA.Tag as Data.DMapARPG;
                if (m != null)
                {
                    this.canvasA.Width = m.width * Root.RV.NowProject.blockSize * this.canvasA.Scale;
                    this.canvasA.Height = m.height * Root.RV.NowProject.blockSize * this.canvasA.Scale;
                }
            }
        }
    }
}
