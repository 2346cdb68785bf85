/*
 * A modal dialog that lets the user pick one marked block on a map from a list, while a canvas
 * preview shows the pick. The constructor chooses a plain-map or ARPG canvas from the map's
 * runtime type, and Window_Loaded fills that canvas and then the list. Each list entry carries a
 * "layer,x,y" tag; changing the selection parses it into x and y, updates the text and moves a
 * white frame on the canvas. OK copies the tag into the public field and closes with true, and
 * Cancel closes with false.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// WBlockSelect.xaml 的交互逻辑
    /// </summary>
    public partial class WBlockSelect : WToolsBase
    {
        /// <summary>
        /// Cell coordinates of the current list selection, parsed from the item tag; callers can
        /// read them after the dialog closes.
        /// </summary>
        public int x, y;
        /// <summary>
        /// Set only by OK with a selected item, as "layer,x,y"; otherwise it keeps its previous
        /// value.
        /// </summary>
        public string tag;
        public DMapBase map;

        /// <summary>
        /// White frame created by initCanvas or initCanvasA and moved by list_SelectionChanged.
        /// </summary>
        private Rectangle selectPoint;

        /// <summary>
        /// Only one of these two is created, depending on the map type, and reCanvas checks which
        /// is non-null.
        /// </summary>
        private iFMapCanvas canvas;
        private iFMapCanvasARPG canvasA;

        /// <summary>
        /// InitializeComponent runs first because the host control xv must exist before a canvas is
        /// assigned to it. A map of neither type leaves both canvases null.
        /// </summary>
        public WBlockSelect(DMapBase map)
        {
            InitializeComponent();
            this.map = map;
            if (map is DMap)
            {
                canvas = new iFMapCanvas();
                xv.Content = canvas;
                canvas.Background = Brushes.Black;
                canvas.NeedLine = false;
                canvas.NeedInBlock = false;
                canvas.Scale = 0.5;
            }
            else if (map is DMapARPG)
            {
                // The ARPG preview starts at full scale with 32-pixel cells, while the plain map
                // starts at half scale with 48-pixel cells.
                canvasA = new iFMapCanvasARPG();
                xv.Content = canvasA;
                canvasA.Background = Brushes.Black;
                canvasA.NeedLine = false;
                canvasA.NeedInBlock = false;
                canvasA.NeedCurrent = false;
                canvasA.Scale = 1;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            list.HaveMenu = false;
            if (map is DMap)
            {
                // The canvas is built before the list because initList selects index 0, which
                // fires list_SelectionChanged, and that handler moves selectPoint.
                initCanvas(map as DMap);
                initList();
            } else if (map is DMapARPG)
            {
                initCanvasA(map as DMapARPG);
                initListA();
            }
        }

        /// <summary>
        /// Scans every cell column by column and adds an entry for each layer whose block has type
        /// -1. A cell can yield up to three entries, and an empty result leaves nothing selected.
        /// </summary>
        private void initList()
        {
            DMap map = this.map as DMap;
            for (int x = 0; x < map.width; x++)
            {
                for (int y = 0; y < map.height; y++)
                {
                    if (map.level1[x, y] != null && map.level1[x, y].type == -1)
                    {
                        ListBoxItem item = new ListBoxItem();
                        item.Content = RF.T("地面") + ">  " + x.ToString() + "," + y.ToString() + ">  " + map.level1[x, y].GetSet().name;
                        // The leading number names the layer (1, 2 or 3), so the same x,y can
                        // appear under different tags.
                        item.Tag = "1," + x.ToString() + "," + y.ToString();
                        list.Items.Add(item);
                    }
                    if (map.level2[x, y] != null && map.level2[x, y].type == -1)
                    {
                        ListBoxItem item = new ListBoxItem();
                        item.Content = RF.T("物件") + ">  " + x.ToString() + "," + y.ToString() + ">  " + map.level2[x, y].GetSet().name;
                        item.Tag = "2," + x.ToString() + "," + y.ToString();
                        list.Items.Add(item);
                    }
                    if (map.level3[x, y] != null && map.level3[x, y].type == -1)
                    {
                        ListBoxItem item = new ListBoxItem();
                        item.Content = RF.T("物件") + ">  " + x.ToString() + "," + y.ToString() + ">  " + map.level3[x, y].GetSet().name;
                        item.Tag = "3," + x.ToString() + "," + y.ToString();
                        list.Items.Add(item);
                    }
                }
            }
            if (list.Items.Count > 0)
            {
                list.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Sizes the canvas from the map. For example, a 20 by 15 map at scale 0.5 gives 20 × 48 ×
        /// 0.5 = 480 by 360 pixels.
        /// </summary>
        private void initCanvas(DMap map)
        {
            canvas.Children.Clear();
            canvas.Tag = map;
            canvas.Width = map.width * 48 * canvas.Scale;
            canvas.Height = map.height * 48 * canvas.Scale;

            //创建选中框
            selectPoint = new Rectangle();
            selectPoint.Width = 48;
            selectPoint.Height = 48;
            selectPoint.StrokeThickness = 1.5;
            selectPoint.Stroke = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            iFMapCanvas.SetLeft(selectPoint, 0);
            iFMapCanvas.SetTop(selectPoint, 0);
            // A large z-index keeps the frame above canvas children with a lower z-index.
            Panel.SetZIndex(selectPoint, 99999997);

            // canvas.init comes after Children.Clear and before the frame is added, so the frame
            // is not removed again here.
            canvas.init(map);
            canvas.Children.Add(selectPoint);
        }

        /// <summary>
        /// Like initList, but each layer holds three sub-grids indexed by z, so one cell can
        /// produce up to nine entries.
        /// </summary>
        private void initListA()
        {
            DMapARPG map = this.map as DMapARPG;
            for (int x = 0; x < map.width; x++)
            {
                for (int y = 0; y < map.height; y++)
                {
                    for (int z = 0; z < 3; z++)
                    {
                        if (map.level1[z][x, y] != null && map.level1[z][x, y].type == -1)
                        {
                            ListBoxItem item = new ListBoxItem();
                            item.Content = RF.T("地面") + ">  " + x.ToString() + "," + y.ToString() + ">  " + map.level1[z][x, y].GetSet().name;
                            // The tag omits z, so matching blocks in different sub-grids of one
                            // layer get identical tags.
                            item.Tag = "1," + x.ToString() + "," + y.ToString();
                            list.Items.Add(item);
                        }
                        if (map.level2[z][x, y] != null && map.level2[z][x, y].type == -1)
                        {
                            ListBoxItem item = new ListBoxItem();
                            item.Content = RF.T("物件") + ">  " + x.ToString() + "," + y.ToString() + ">  " + map.level2[z][x, y].GetSet().name;
                            item.Tag = "2," + x.ToString() + "," + y.ToString();
                            list.Items.Add(item);
                        }
                        if (map.level3[z][x, y] != null && map.level3[z][x, y].type == -1)
                        {
                            ListBoxItem item = new ListBoxItem();
                            item.Content = RF.T("物件") + ">  " + x.ToString() + "," + y.ToString() + ">  " + map.level3[z][x, y].GetSet().name;
                            item.Tag = "3," + x.ToString() + "," + y.ToString();
                            list.Items.Add(item);
                        }
                    }
                }
            }
            if (list.Items.Count > 0)
            {
                list.SelectedIndex = 0;
            }
        }

        private void initCanvasA(DMapARPG map)
        {
            canvasA.Children.Clear();
            canvasA.Tag = map;
            // At scale 1 and 32-pixel cells, a 20-cell-wide map gives a canvas 640 pixels wide.
            canvasA.Width = map.width * 32 * canvasA.Scale;
            canvasA.Height = map.height * 32 * canvasA.Scale;

            //创建选中框
            selectPoint = new Rectangle();
            selectPoint.Width = 32;
            selectPoint.Height = 32;
            selectPoint.StrokeThickness = 1.5;
            selectPoint.Stroke = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            iFMapCanvasARPG.SetLeft(selectPoint, 0);
            iFMapCanvasARPG.SetTop(selectPoint, 0);
            Panel.SetZIndex(selectPoint, 99999997);

            canvasA.init(map);
            canvasA.Children.Add(selectPoint);
        }

        /// <summary>
        /// Runs for both map kinds. The null check covers a cleared selection or an empty list.
        /// </summary>
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list.SelectedItem == null)
                return;
            var item = list.SelectedItem as ListBoxItem;
            // Field 0 is the layer, which is skipped here. For example, "2,5,7" gives x = 5 and y
            // = 7.
            var str = (item.Tag as string).Split(',');
            x = int.Parse(str[1]);
            y = int.Parse(str[2]);

            updateText();

            // The position is x times the project's block size, not scaled. With blockSize 48,
            // cell (5,7) puts the frame at 240, 336.
            iFMapCanvas.SetLeft(selectPoint, x * RV.NowProject.blockSize);
            iFMapCanvas.SetTop(selectPoint, y * RV.NowProject.blockSize);
        }

        private void updateText()
        {
            text.Text = "x:" + x.ToString() + ",y:" + y.ToString();
        }

        /// <summary>
        /// Without a selection the dialog still closes, but with false, and tag is not touched.
        /// </summary>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            if (list.SelectedItem == null)
            {
                DialogResult = false;
                return;
            }
            var item = list.SelectedItem as ListBoxItem;
            tag = item.Tag as string;
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void zoom1_Checked(object sender, RoutedEventArgs e)
        {
            reCanvas(1);
        }

        private void zoom2_Checked(object sender, RoutedEventArgs e)
        {
            reCanvas(0.5);
        }

        private void zoom3_Checked(object sender, RoutedEventArgs e)
        {
            reCanvas(0.25);
        }

        /// <summary>
        /// Shared by the three zoom buttons with scales 1, 0.5 and 0.25. The size is taken from the
        /// project's block size, not the 48 or 32 used at load.
        /// </summary>
        private void reCanvas(double size)
        {
            if (canvas != null)
            {
                canvas.Scale = size;
                var map = canvas.Tag as DMap;
                if (map != null)
                {
                    // For example, blockSize 48, width 20 and scale 0.25 give a width of 240.
                    canvas.Width = map.width * RV.NowProject.blockSize * canvas.Scale;
                    canvas.Height = map.height * RV.NowProject.blockSize * canvas.Scale;
                }
            } else if (canvasA != null)
            {
                canvasA.Scale = size;
                var map = canvasA.Tag as DMapARPG;
                if (map != null)
                {
                    canvasA.Width = map.width * RV.NowProject.blockSize * canvasA.Scale;
                    canvasA.Height = map.height * RV.NowProject.blockSize * canvasA.Scale;
                }
            }
        }
    }
}
