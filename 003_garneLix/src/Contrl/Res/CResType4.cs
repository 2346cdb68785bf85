/*
 * Lists the decorations of a map's background scene as buttons, putting those marked isBack into
 * p2 and the rest into p1. Each button's Tag is {decoration, 3, index in the scene's decorate
 * list}. A click passes this to setRes on whichever main plane exists, a left double-click opens
 * the decoration resource page, and a right double-click opens the scene page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarneLix.Contrl;
using GarneLix.Res;
using GarneLix.Root;
using GarneLix.window;
using GarneLix.Data;
using GarneLix.Setting;

namespace GarneLix.Contrl
{
    /// <summary>
    /// CResType4.xaml 的交互逻辑
    /// </summary>
    public partial class CResType4 : UserControl
    {
        /// <summary>
        /// Map given to init; the right double-click reads its backgroundId to find the scene page.
        /// </summary>
        private DMap data;
        public iFImageRadio nowRadio;

        public CResType4()
        {
            InitializeComponent();
        }

        public void init(DMap map)
        {
            data = map;
            p1.Children.Clear();
            p2.Children.Clear();
            // The panels are cleared first, so init(null) leaves both empty.
            if (data == null)
                return;
            DResScene find = RV.NowRes.FindResMap(data.backgroundId);
            for (int i = 0; i < find.decorates.Count; i++)
            {
                DResDecorate d = RV.NowRes.FindResDecorate(find.decorates[i]);
                // Ids that do not resolve are skipped, but i still counts them, so tag2 stays the
                // decoration's position in the scene's list.
                if (d == null) continue;
                if (d.isBack)
                {
                    p2.Children.Add(MakerDecirare(d, d.name, 3, i));
                }
                else
                {
                    p1.Children.Add(MakerDecirare(d, d.name, 3, i));
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 生成具有点击事件的图片按钮，用于显示装饰
        /// </summary>
        private iFImageRadio MakerDecirare(DResDecorate data, string name, int tag, int tag2)
        {
            iFImageRadio iim = new iFImageRadio();
            iim.Image = data.getBitmapImage();
            var style = this.FindResource("iFImageRadio") as Style;
            iim.Style = style;
            iim.MaxWidth = 120;
            iim.ToolTip = name;
            iim.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
            iim.Tag = new object[] { data, tag, tag2 };
            iim.Click += new RoutedEventHandler(Iim_Click);
            iim.MouseDoubleClick += new MouseButtonEventHandler(Iim_MouseDoubleClick);

            // The first animation frame sets the button size and the pixel area shown; with no
            // frames the rect is 0,0,1,1 and Units is left unchanged.
            if (data.anim.Count > 0)
            {
                iim.Units = BrushMappingMode.Absolute;
                iim.Width = data.anim[0].width;
                iim.Height = data.anim[0].height;
                iim.Rect = new Rect(data.anim[0].x, data.anim[0].y, data.anim[0].width, data.anim[0].height);
            }
            else
            {
                iim.Rect = new Rect(0, 0, 1, 1);
            }
            iim.Margin = new Thickness(5, 5, 0, 0);
            Panel.SetZIndex(iim, 1);
            return iim;
        }

        private void Iim_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            iFImageRadio iim = sender as iFImageRadio;
            object[] obj = iim.Tag as object[];
            // Only buttons tagged 3 react.
            if ((int)obj[1] == 3)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    WRes.oldIndex = 2;
                    RDecorate.oldTag = obj[0];
                    WRes win = new WRes();
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                }
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    WRes.oldIndex = 0;
                    // Looks up the scene index from the stored map's backgroundId.
                    RScene.oldSelect = RV.NowRes.resScene.IndexOf(RV.NowRes.FindResMap(this.data.backgroundId));
                    WRes win = new WRes();
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                }
            }
        }

        private void Iim_Click(object sender, RoutedEventArgs e)
        {
            nowRadio = sender as iFImageRadio;
            object[] obj = nowRadio.Tag as object[];
            // mainPlane is checked first; the ARPG plane is used only when mainPlane is null.
            if (RV.MainWindow.mainPlane != null)
            {
                RV.MainWindow.mainPlane.mapPlane.setRes(obj[0] as DResBase, (int)obj[1], (int)obj[2]);
            }
            else if (RV.MainWindow.mainPlaneARPG != null)
            {
                RV.MainWindow.mainPlaneARPG.mapPlane.setRes(obj[0] as DResBase, (int)obj[1], (int)obj[2]);
            }
        }
    }
}
