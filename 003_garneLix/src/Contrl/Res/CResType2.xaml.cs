/*
 * Shows a palette of every configured setting block as 32-pixel tiles on one canvas, each with a
 * tooltip summarising its item values or player effects. init builds the tiles through MakerBlock,
 * which tags each tile with its resource, kind 2 and the setting id. A click hands that tag to the
 * ARPG map plane as the painting resource, and a double click opens the resource or settings
 * window for the block.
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
    /// CResType2.xaml 的交互逻辑
    /// </summary>
    public partial class CResType2 : UserControl
    { 
        /// <summary>
        /// Tile most recently clicked, set by Iim_Click.
        /// </summary>
        public iFImageRadio nowRadio = null;

        public CResType2()
        {
            InitializeComponent();
        }

        //刷新显示
        public void init()
        {
            pbase.Children.Clear();
            int x = 5;
            int y = 5;
            // Rows are 34 pixels (a 32-pixel tile plus spacing), and each wrap below adds another
            // 34.
            pbase.Height = 34;
            for(int i=0;i< Root.RV.NowSetting.setBlock.Count;i++) 
            {
                var data = Root.RV.NowSetting.setBlock[i];
                var res = Root.RV.NowRes.FindResBlock(data.BlockId);
                string text = "";
                // Item blocks list only their non-zero values, and the other blocks list the
                // player-effect flags that are set, after a type header line.
                if (data.isItem)
                {
                    text += Root.RF.T("[物品类型]") + "\r\n";
                    if(data.money!=0)
                    {
                        text += Root.RF.T("[@方块金币@]") + data.money.ToString() + "\r\n";
                    }
                    if (data.hpValue != 0)
                    {
                        text += "[血量]:" + data.hpValue.ToString() + "\r\n";
                    }
                    if (data.mpValue != 0)
                    {
                        text += "[魔法值]" + data.mpValue.ToString() + "\r\n";
                    }
                    if (data.maxHpValue != 0)
                    {
                        text += Root.RF.T("[最大血量值]") + data.maxHpValue.ToString() + "\r\n";
                    }
                    if (data.maxMpValue != 0)
                    {
                        text += Root.RF.T("[最大魔法值]") + data.maxMpValue.ToString() + "\r\n";
                    }
                    if (data.leftValue != 0)
                    {
                        text += Root.RF.T("[剩余数量]") + data.leftValue.ToString() + "\r\n";
                    }


                    if (data.cState.Count>0)
                    {
                        text += "[物品状态]:\r\n";
                    }
                    // Entries with value 0 are omitted, 1 reads as gained and any other value as
                    // lost; unknown state ids are skipped.
                    foreach (var k in data.cState) {
                        if (k.Value!=0) {
                            var states = Root.RV.NowSetting.FindStateId(k.Key);
                            if (states != null)
                            {
                                text += k.Value==1? "获得" : "失去";
                                text += states.name + "\r\n";
                            }
                        }
                    }


                }
                else
                {
                        text += Root.RF.T("[主角类型]") + "\r\n";
                        if(data.isVanish)
                        {
                            text += Root.RF.T("[主角隐身]") + "\r\n";
                        }
                        if (data.isJump)
                        {
                            text += Root.RF.T("[绕过障碍物]") + "\r\n";
                        }
                        if (data.isDestroy)
                        {
                            text += Root.RF.T("[摧毁障碍物]") + "\r\n";
                        }
                    if (data.isDie)
                    {
                        text += Root.RF.T("[让主角死亡]") + "\r\n";
                    }
                }
                // Each line ends in "\r\n" and the header is always added, so this drops the
                // trailing "\n" from a non-empty string.
                text = text.Substring(0, text.Length - 1);
                // Setting blocks with no matching resource produce no tile and leave x unchanged.
                if(res!=null)
                {
                    pbase.Children.Add(MakerBlock(x, y, res, data.name + "\r\n" + text, 32, 2, data.id));
                    x += 34;
                    // x runs 5, 39, 73, … 243, then reaches 277 after the eighth tile, so rows
                    // hold eight tiles. Unlike the map palette, the height grows on every wrap,
                    // whether or not another tile follows.
                    if (x >= 270)
                    {
                        x = 5;
                        y += 34;
                        pbase.Height += 34;
                    }        
                }
            } 
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Builds one styled tile at (x, y) with a tooltip, tagging it with resource, kind and
        /// extra id. The clip rect is taken from DBlockARPG.AutoRectU by the numeric drawType.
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
            Iim.ToolTip = name;

            Iim.Rect = DBlockARPG.AutoRectU[(int)data.drawType];
            
            Canvas.SetLeft(Iim, x);
            Canvas.SetTop(Iim, y);
            Panel.SetZIndex(Iim, 1);
            return Iim;
        }

        private void Iim_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var in11 = sender as iFImageRadio;
            var objtag = in11.Tag as object[];

            // Only kind 2 tiles are handled, and init creates no other kind. Left opens the
            // resource window on the block page with this block preselected, right opens the
            // settings window on the setting found by id.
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
                    // The id is unboxed to int and narrowed to short for the lookup; IndexOf
                    // yields -1 if nothing is found.
                    Setting.SBlock.oldIndex = Root.RV.NowSetting.setBlock.IndexOf(Root.RV.NowSetting.FindBlockId((short)(int)objtag[2])); ;

                    var win = new window.WSetting();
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
            // The tag is always forwarded to the ARPG plane, with no null check on mainPlaneARPG.
            Root.RV.MainWindow.mainPlaneARPG.mapPlane.setRes(objtag[0] as DResBase, (int)objtag[1],(int)objtag[2]);
        }
    }
}
