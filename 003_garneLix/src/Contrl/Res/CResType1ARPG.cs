/*
 * Builds a palette of block buttons and tile tabs for an ARPG map's background scene, and passes
 * the user's pick on to the ARPG map plane. init looks up the scene by the map's backgroundId. It
 * lays out one 32-pixel iFImageRadio per resolvable block in wrapping rows on pbase, and adds a
 * tab holding an iFSelectTiles for each tile set to tb. A block click sends the block, tag 1 and
 * its scene index to mapPlane.setRes, and a tile selection sends 6 with the tab index and rect.
 * Hovering shows the shared preview window, double-clicking opens the resource or settings dialog,
 * and clearSelect resets both kinds of selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarneLix.Contrl;
using GarneLix.Res;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using GarneLix.Setting;
using GarneLix.window;

namespace GarneLix.Contrl
{
    /// <summary>
    /// CResType1ARPG.xaml 的交互逻辑
    /// </summary>
    public partial class CResType1ARPG : UserControl
    {
        /// <summary>
        /// Map given to init; the double-click handler reads its backgroundId again to find the
        /// scene page.
        /// </summary>
        private DMapARPG data;
        /// <summary>
        /// Last clicked block button, set by Iim_Click and unchecked by clearSelect.
        /// </summary>
        public iFImageRadio nowRadio;
        /// <summary>
        /// Button the preview window currently shows; it lets repeated MouseEnter events skip the
        /// reload and is reset on MouseLeave.
        /// </summary>
        private iFImageRadio showimage;

        public CResType1ARPG()
        {
            InitializeComponent();
        }

        public void init(DMapARPG map)
        {
            this.data = map;
            // Clearing happens before the null check, so init(null) leaves an empty panel.
            this.pbase.Children.Clear();
            if (this.data == null)
                return;
            int start_x = 5;
            int start_y = 5;
            // Height starts at one row, a 32 px cell plus a 2 px gap, and grows by the same amount
            // for each wrapped row.
            this.pbase.Height = 32 + 2;
            DResSceneARPG find = RV.NowRes.FindResMapARPG(this.data.backgroundId);
            if (find != null)
            {
                for (int i = 0; i < find.blocks.Count; i++)
                {
                    // An id that does not resolve is skipped without taking a slot, but i still
                    // advances, so the tag2 index stays the block's position in the scene's list.
                    DResBaseBlock f2 = RV.NowRes.FindResBlock(find.blocks[i].id);
                    if (f2 != null)
                    {
                        this.pbase.Children.Add(this.MakerBlock(start_x, start_y, f2, RI.GAME_BLOCK_TYPE_ACT[find.blocks[i].type], 32, 1, i));
                        start_x += 32 + 2;
                        // Starting at 5 and stepping 34, x reaches 5 + 8 * 34 = 277 after eight
                        // buttons, so each row holds eight; the i check stops a wrap after the
                        // final list entry.
                        if (start_x >= 270 && i < find.blocks.Count - 1)
                        {
                            start_x = 5;
                            start_y += 32 + 2;
                            this.pbase.Height += 32 + 2;
                        }
                    }
                }
                // Tabs are rebuilt only inside this branch, when the scene was found.
                tb.Items.Clear();
                for (int i = 0; i < find.tiles.Count; i++)
                {
                    TabItem tbi = new TabItem();
                    tbi.Header = (i + 1).ToString();
                    tbi.Width = 50;
                    iFSelectTiles ist = new iFSelectTiles();
                    ist.init(i, find.tiles[i]);
                    ist.onSelect += Ift_onSelect;
                    tbi.Content = ist;
                    tb.Items.Add(tbi);
                }
            }
        }
        public void clearSelect()
        {
            // Unchecks the block button, then calls noSelect on every tab's iFSelectTiles, as
            // built by init.
            if (nowRadio != null)
                nowRadio.IsChecked = false;
            for (int i = 0; i < tb.Items.Count; i++)
            {
                TabItem t = tb.Items[i] as TabItem;
                iFSelectTiles f = t.Content as iFSelectTiles;
                f.noSelect();
            }
        }

        void Ift_onSelect(int index, Rect r)
        {
            // Type 6 marks a tile pick: index is the tile-set tab index and r the selected area.
            RV.MainWindow.mainPlaneARPG.mapPlane.setRes(6, index, r);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Tag packs {block, tag, tag2}, which the click, hover and double-click handlers read
        /// back; the Rect taken from AutoRectU by drawType picks the part of the image to show.
        /// </summary>
        private iFImageRadio MakerBlock(int x, int y, DResBaseBlock data, string name, int size, int tag, int tag2 = -1)
        {
            iFImageRadio iim = new iFImageRadio();
            iim.Image = data.getBitmapImage();
            var style = this.FindResource("iFImageRadio") as Style;
            iim.Style = style;
            iim.Width = size;
            iim.Height = size;
            iim.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
            iim.Tag = new object[] { data, tag, tag2 };
            iim.Click += new RoutedEventHandler(Iim_Click);
            iim.MouseDoubleClick += new MouseButtonEventHandler(Iim_MouseDoubleClick);
            iim.MouseEnter += new MouseEventHandler(Iim_MouseEnter);
            iim.MouseLeave += new MouseEventHandler(Iim_MouseLeave);
            iim.Rect = DBlockARPG.AutoRectU[data.drawType];

            Canvas.SetLeft(iim, x);
            Canvas.SetTop(iim, y);
            Panel.SetZIndex(iim, 1);
            return iim;
        }

        void Iim_MouseLeave(object sender, MouseEventArgs e)
        {
            if (RV.PreviewWin == null)
                return;
            // Moves the preview far off screen instead of closing it, so the same window is reused
            // on the next hover.
            RV.PreviewWin.Left = -99999;
            RV.PreviewWin.Top = -99999;
            showimage = null;
        }

        void Iim_MouseEnter(object sender, MouseEventArgs e)
        {
            iFImageRadio iim = sender as iFImageRadio;
            if (showimage == iim)
                return;
            showimage = iim;
            if (RV.PreviewWin == null)
            {
                RV.PreviewWin = new WPreview();
                RV.PreviewWin.Show();
            }
            object[] p = iim.Tag as object[];
            RW.POINT point;
            RW.GetCursorPos(out point);
            point = RF.Point2Size(point);
            RV.PreviewWin.Left = point.x - 200;
            // Integer division snaps Top to a multiple of 36, for example y 100 gives 100 / 36 =
            // 2, so Top is 72; Left sits 200 px left of the cursor.
            RV.PreviewWin.Top = point.y / 36 * 36;
            int t = (int)p[1];
            RV.PreviewWin.init(p[0] as DResBaseBlock);
        }

        private void Iim_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            iFImageRadio iim = sender as iFImageRadio;
            object[] obj = iim.Tag as object[];
            // MakerBlock is only called with tag 1 in this control, so its buttons take the else
            // branch.
            if ((int)obj[1] == 2)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // The static page index and selected item are set before the window is
                    // created, so it opens on that block.
                    WRes.oldIndex = 1;
                    RBlock.oldTag = obj[0];
                    WRes win = new WRes();
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                }
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    WSetting.oldIndex = 2;
                    SBlock.oldIndex = RV.NowSetting.setBlock.IndexOf(RV.NowSetting.FindBlockId((short)(int)obj[2]));
                    WSetting win = new WSetting();
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                }
            }
            else
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    WRes.oldIndex = 1;
                    RBlock.oldTag = obj[0];
                    WRes win = new WRes();
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                }
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    // Right double-click opens the scene page at the index of this map's
                    // background scene in resScene.
                    WRes.oldIndex = 0;
                    RScene.oldSelect = RV.NowRes.resScene.IndexOf(RV.NowRes.FindResMap(this.data.backgroundId));
                    WRes win = new WRes();
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                }
            }
        }

        private void Iim_Click(object sender, RoutedEventArgs e)
        {
            // Sends the block, tag 1 and its scene index to the ARPG map plane.
            nowRadio = sender as iFImageRadio;
            object[] obj = nowRadio.Tag as object[];
            RV.MainWindow.mainPlaneARPG.mapPlane.setRes(obj[0] as DResBase, (int)obj[1], (int)obj[2]);
        }
    }
}
