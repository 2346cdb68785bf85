/*
 * Builds two tile palettes for a map editor: the upper canvas shows the blocks of the current
 * map's background resource, and the lower one shows every configured setting block with a tooltip
 * summarising its properties. init fills both canvases, calling MakerBlock for each tile, which
 * stores a tag array of resource, kind (1 = map block, 2 = setting block) and an extra id on the
 * tile. A single click sends that tag to the active map plane as the resource to paint with. A
 * double click opens the resource or settings window. Hovering over a map block shows a shared
 * preview window instead of a tooltip.
 */
using System.Windows.Controls;
using System.Windows;
using System;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Threading;
using GarneLix.Contrl;
using GarneLix.Data;

namespace GarneLix.Contrl
{
    using Root = GarneLix.Root;
    using window = GarneLix.window;
    using Res = GarneLix.Res;
    using Setting = GarneLix.Setting;

    /// <summary>
    /// CResType1.xaml 的交互逻辑
    /// </summary>
    public partial class CResType1 : UserControl
    {
        /// <summary>
        /// Map last passed to init; its backgroundId picks the resource whose blocks fill the upper
        /// canvas, and the right-double-click handler reads it again.
        /// </summary>
        private DMap data = null;
        /// <summary>
        /// Tile most recently clicked in either canvas, set by Iim_Click.
        /// </summary>
        public iFImageRadio nowRadio = null;

        public CResType1()
        {
            InitializeComponent();
        }

        //刷新显示
        public void init(DMap map)
        {
            data = map;
            // Only the upper canvas is cleared before the null check, so init(null) empties it and
            // returns without rebuilding the lower canvas.
            pbase.Children.Clear();
            if (data == null) return;
            int x = 5;
            int y = 5;
            // One row is 56 pixels (a 48-pixel tile plus spacing), and each wrap below adds
            // another 56.
            pbase.Height = 56;
            var resofMap = Root.RV.NowRes.FindResMap(data.backgroundId);
            for (int i = 0; i < resofMap.blocks.Count; i++)
            {
                var maxblock = Root.RV.NowRes.FindResBlock(resofMap.blocks[i].id);

                if (maxblock != null)
                {
                    // Kind 1 marks a map block; its tooltip text is GAME_BLOCK_TYPE_ACT indexed by
                    // the block's type, and the extra id is its position i in the map's block
                    // list.
                    pbase.Children.Add(MakerBlock(x, y, maxblock, Root.RI.GAME_BLOCK_TYPE_ACT[resofMap.blocks[i].type], 48, 1, i));

                    x += 56;

                    // Wrap: x takes 5, 61, 117, 173 and 229, then reaches 285 after the fifth
                    // tile, so rows hold five tiles. The i check adds no row after the final
                    // block, while blocks with no resource are skipped without moving x.
                    if (x >= (285 - 2) && i < resofMap.blocks.Count - 1)
                    {
                        x = 5;
                        y += 56;
                        pbase.Height += 56;
                    }
                }
            }



            x = 5;
            y = 5;
            // The lower canvas restarts at the top-left corner with the same 56-pixel grid.
            p2.Height = 56;
            for (int i = 0; i < Root.RV.NowSetting.setBlock.Count; i++)
            {
                var setdata = Root.RV.NowSetting.setBlock[i];
                var datares = Root.RV.NowRes.FindResBlock(setdata.BlockId);
                string text = "";
                // Item blocks list only their non-zero values, and the other blocks list the
                // player-effect flags that are set; either way a type header line comes first.
                if (setdata.isItem)
                {
                    text += Root.RF.T("[物品类型]") + "\r\n";
                    if (setdata.money != 0)
                    {
                        text += Root.RF.T("[@方块金币@]") + setdata.money.ToString() + "\r\n";
                    }
                    if (setdata.hpValue != 0)
                    {
                        text += "[血量]:" + setdata.hpValue.ToString() + "\r\n";
                    }
                    if (setdata.mpValue != 0)
                    {
                        text += "[魔法值]" + setdata.mpValue.ToString() + "\r\n";
                    }
                    if (setdata.maxHpValue != 0)
                    {
                        text += Root.RF.T("[最大血量值]") + setdata.maxHpValue.ToString() + "\r\n";
                    }
                    if (setdata.maxMpValue != 0)
                    {
                        text += Root.RF.T("[最大魔法值]") + setdata.maxMpValue.ToString() + "\r\n";
                    }
                    if (setdata.leftValue != 0)
                    {
                        text += Root.RF.T("[剩余数量]") + setdata.leftValue.ToString() + "\r\n";
                    }

                    if (setdata.cState.Count > 0)
                    {
                        text += "[物品状态]:\r\n";
                    }
                    // State entries with value 0 are left out, 1 is labelled as gained and any
                    // other value as lost; ids with no matching state are skipped.
                    foreach (var ks in setdata.cState)
                    {
                        if (ks.Value != 0)
                        {
                            var states = Root.RV.NowSetting.FindStateId(ks.Key);
                            if (states != null)
                            {
                                text += ks.Value == 1 ? "获得" : "失去";
                                text += states.name + "\r\n";
                            }
                        }
                    }
                }
                else
                {
                    text += Root.RF.T("[主角类型]") + "\r\n";
                    if (setdata.isVanish)
                    {
                        text += Root.RF.T("[主角隐身]") + "\r\n";
                    }
                    if (setdata.isJump)
                    {
                        text += Root.RF.T("[绕过障碍物]") + "\r\n";
                    }
                    if (setdata.isDestroy)
                    {
                        text += Root.RF.T("[摧毁障碍物]") + "\r\n";
                    }
                    if (setdata.isDie)
                    {
                        text += Root.RF.T("[让主角死亡]") + "\r\n";
                    }
                }
                // Every appended line ends in "\r\n" and the header is always present, so the text
                // is never empty here; this drops the final "\n".
                text = text.Substring(0, text.Length - 1);
                // A setting block whose resource is missing gets no tile and does not advance x.
                if (datares!=null)
                {
                    // Kind 2, with the setting's id as the extra value, which the double-click
                    // handler uses to find the setting again.
                    p2.Children.Add(MakerBlock(x, y, datares, setdata.name + "\r\n" + text, 48, 2, setdata.id));
                    x += 56;

                    if (x>= (285-2) && i<Root.RV.NowSetting.setBlock.Count-1)
                    {
                        x = 5;
                        y +=56;
                        p2.Height += 56;
                    }
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Creates one tile of the given square size at canvas position (x, y), styled by the
        /// "serf" resource; FindResource throws if that style cannot be found. The tag array ties
        /// the tile to its resource for the click handlers.
        /// </summary>
        private iFImageRadio MakerBlock(int x, int y, DResBaseBlock data, string name, int size, int tag, int tag2 = -1)
        {
            var Iim = new iFImageRadio();
            Iim.Image = data.getBitmapImage();

            Style style = this.FindResource("serf") as Style;
            Iim.Style = style;

            Iim.Width = size;
            Iim.Height = size;
            Iim.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
            Iim.Tag = new object[]{data,tag, tag2};
            Iim.Click += Iim_Click;
            Iim.MouseDoubleClick += Iim_MouseDoubleClick;
            // Map tiles get the hover preview in place of a tooltip, so name is unused for kind 1.
            if (tag==1)
            {
                Iim.MouseEnter += Iim_MouseEnter;
                Iim.MouseLeave += Iim_MouseLeave;
            }
            else
            {
                Iim.ToolTip = name;
            }

            // The image clip is chosen from AutoRectU by the numeric value of the block's
            // drawType.
            Iim.Rect = DBlock.AutoRectU[(int)data.drawType];
            
            Canvas.SetLeft(Iim, x);
            Canvas.SetTop(Iim, y);
            Panel.SetZIndex(Iim, 1);
            return Iim;
        }

        private void Iim_MouseLeave(object sender, MouseEventArgs e)
        {
            // The preview is hidden by moving it far off screen rather than closing it. Clearing
            // showimage lets re-entering the same tile show it again.
            if (Root.RV.PreviewWin == null) return;
            Root.RV.PreviewWin.Left = -99999;
            Root.RV.PreviewWin.Top = -99999;
            showimage = null;
        }

        /// <summary>
        /// Tile the preview currently shows; it stops repeated enter events on one tile from
        /// re-positioning the window.
        /// </summary>
        iFImageRadio showimage = null;
        private void Iim_MouseEnter(object sender, MouseEventArgs e)
        {
            iFImageRadio in11 = sender as iFImageRadio;
            if (showimage == in11) return;
            showimage = in11;
            // The preview window is created lazily on the first hover and then reused for all map
            // tiles.
            if (Root.RV.PreviewWin == null)
            {
                Root.RV.PreviewWin = new GarneLix.window.WPreview();
                Root.RV.PreviewWin.Show();
            }

            object[] objtag = in11.Tag as object[];

            Root.RW.POINT ps;
            Root.RW.GetCursorPos(out ps);
            ps = Root.RF.Point2Size(ps);
            // The window is placed 200 pixels left of the cursor, with its top computed by
            // dividing the cursor's y by 36 and multiplying back.
            Root.RV.PreviewWin.Left = (int)(ps.x - 200);
            Root.RV.PreviewWin.Top = (int)(ps.y / 36 * 36);

            Root.RV.PreviewWin.init(objtag[0] as DResBaseBlock);
        }

        private void Iim_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var in11 = sender as iFImageRadio;
            var objtag = in11.Tag as object[];

            // Kind 2 (setting block): left opens the resource window on the block page with this
            // block preselected, right opens the settings window on the setting selected by id.
            // The static fields are assigned before each dialog is constructed and shown modally.
            if ((int)objtag[1] == 2)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    window.WRes.oldIndex = 1;
                    Res.RBlock.oldTag = objtag[0];
                    var win = new window.WRes();
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                }
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    window.WSetting.oldIndex = 2;
                    // The stored id is unboxed to int and then narrowed to short for the lookup;
                    // IndexOf gives -1 if the lookup finds nothing.
                    Setting.SBlock.oldIndex = Root.RV.NowSetting.setBlock.IndexOf(Root.RV.NowSetting.FindBlockId((short)(int)objtag[2])); ;

                    var win = new window.WSetting();
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                }
            }
            //地图块
            else 
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    window.WRes.oldIndex = 1;
                    Res.RBlock.oldTag = objtag[0];

                    var win = new window.WRes();
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                }
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    window.WRes.oldIndex = 0;
                    // For a map block, right double click opens the resource window on the scene
                    // page, selecting the index of this map's background resource.
                    Res.RScene.oldSelect = Root.RV.NowRes.resScene.IndexOf(Root.RV.NowRes.FindResMap(data.backgroundId));

                    var win = new window.WRes();
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                }
            }

        }

        //选中program------
        private void Iim_Click(object sender, RoutedEventArgs e)
        {
            //只有一个选择能成立
            nowRadio = sender as iFImageRadio;

            var objtag = nowRadio.Tag as object[];

            // The classic plane takes priority; the ARPG plane is used only when no classic plane
            // exists.
            if (Root.RV.MainWindow.mainPlane!=null)
            {
                Root.RV.MainWindow.mainPlane.mapPlane.setRes(objtag[0] as DResBase, (int)objtag[1], (int)objtag[2]);
            }
            else if(Root.RV.MainWindow.mainPlaneARPG != null)
            {
                Root.RV.MainWindow.mainPlaneARPG.mapPlane.setRes(objtag[0] as DResBase, (int)objtag[1], (int)objtag[2]);
            }
        }
    }
}
