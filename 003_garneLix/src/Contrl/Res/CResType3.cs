/*
 * Fills pbase with a button for each enemy in the current settings that has a bitmap, with a
 * tooltip listing its name and stats. MakerActor shows the first standing frame of the enemy's
 * actor resource, using the plain or the ARPG actor type according to the project's gameType. Each
 * button's Tag is {actor resource, 5, enemy id}. A click passes this to setRes on whichever main
 * plane exists, a left double-click opens the actor resource page, and a right double-click opens
 * the enemy settings page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarneLix.Contrl;
using GarneLix.Res;
using GarneLix.Root;
using GarneLix.window;
using GarneLix.Data;
using GarneLix.Setting;

namespace GarneLix.Contrl
{
    /// <summary>
    /// CResType3.xaml 的交互逻辑
    /// </summary>
    public partial class CResType3 : UserControl
    {
        /// <summary>
        /// Last clicked enemy button, set by Iim_Click.
        /// </summary>
        public iFImageRadio nowRadio;

        public CResType3()
        {
            InitializeComponent();
        }

        public void init()
        {
            pbase.Children.Clear();
            for (int i = 0; i < RV.NowSetting.sEnemy.Count; i++)
            {
                DSEnemy find = RV.NowSetting.sEnemy[i];
                // Tooltip text is built line by line; some labels go through RF.T, others are
                // literal.
                string nothappy = "";
                nothappy += "经验:" + find.exp + "  " + RF.T("金钱") + find.money + "\n";
                nothappy += "生命值:" + find.maxHp + " 魔法值" + find.maxMp + "\n";
                nothappy += RF.T("物攻") + find.WAtk + "  " + RF.T("魔攻") + find.MAtk + "\n";
                nothappy += RF.T("物防") + find.WDef + "  " + RF.T("魔防") + find.MDef + "\n";
                nothappy += RF.T("速度") + find.Speed + "  " + RF.T("运气") + find.Luck + "\n";
                iFImageRadio radio;
                // Enemies without a bitmap get no button.
                if (find.GetBitmap()!=null)
                {
                    // Tag 5 marks an enemy, and the enemy id becomes tag2 for the settings lookup
                    // on right double-click.
                    radio = MakerActor(find, find.name + "\n" + nothappy, 5, find.id);
                    pbase.Children.Add(radio);
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 生成具有点击事件的图片按钮，用于显示敌人
        /// </summary>
        private iFImageRadio MakerActor(DSEnemy data, string name, int tag, int tag2)
        {
            iFImageRadio iim = new iFImageRadio();
            BitmapImage bii = data.GetBitmap();
            var style = this.FindResource("iFImageRadio") as Style;
            iim.Style = style;
            iim.ToolTip = name;
            iim.MaxWidth = 120;
            iim.MouseDoubleClick += new MouseButtonEventHandler(Iim_MouseDoubleClick);
            iim.Click += new RoutedEventHandler(Iim_Click);
            iim.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
            // Without a bitmap the button shows the app's cached no.png at that image's size, and
            // its Tag carries a null resource.
            if (bii == null)
            {
                RF.CacheLoadApp("no.png");
                iim.Image = RF.CacheGet("no.png");
                iim.Tag = new object[] { null, tag, tag2 };
                iim.Width = iim.Image.Width;
                iim.Height = iim.Image.Height;
                iim.Margin = new Thickness(5, 5, 0, 0);
                Panel.SetZIndex(iim, 1);
                return iim;
            }
            else
            {
                iim.Image = data.GetBitmap();
                // For gameType 0 standA is a flat frame list; for gameType 1 it is a list of
                // lists, and the first frame of the first list is used.
                if (RV.NowProject.gameType == 0)
                {
                    DResActor res = RV.NowRes.FindResActor(data.picId);
                    iim.Tag = new object[] { res, tag, tag2 };
                    if (res.standA.Count > 0)
                    {
                        // Absolute units make Rect a pixel area of the source image, and the
                        // button takes the frame's size; with no frames the rect is 0,0,1,1 and
                        // Units is left unchanged.
                        iim.Units = BrushMappingMode.Absolute;
                        iim.Width = res.standA[0].width;
                        iim.Height = res.standA[0].height;
                        iim.Rect = new Rect(res.standA[0].x, res.standA[0].y, res.standA[0].width, res.standA[0].height);
                    }
                    else
                    {
                        iim.Rect = new Rect(0, 0, 1, 1);
                    }
                }
                else if (RV.NowProject.gameType == 1)
                {
                    DResActorARPG res = RV.NowRes.FindResActorARPG(data.picId);
                    iim.Tag = new object[] { res, tag, tag2 };
                    if (res.standA[0].Count > 0)
                    {
                        iim.Units = BrushMappingMode.Absolute;
                        iim.Width = res.standA[0][0].width;
                        iim.Height = res.standA[0][0].height;
                        iim.Rect = new Rect(res.standA[0][0].x, res.standA[0][0].y, res.standA[0][0].width, res.standA[0][0].height);
                    }
                    else
                    {
                        iim.Rect = new Rect(0, 0, 1, 1);
                    }
                }
                iim.Margin = new Thickness(5, 5, 0, 0);
                Panel.SetZIndex(iim, 1);
                return iim;
            }
        }

        private void Iim_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            iFImageRadio iim = sender as iFImageRadio;
            object[] obj = iim.Tag as object[];
            // Only buttons tagged 5 react.
            if ((int)obj[1] == 5)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    WRes.oldIndex = 3;
                    // Both resource pages get the same object, since it may be a DResActor or a
                    // DResActorARPG depending on gameType.
                    RActro.oldTag = obj[0];
                    RActroARPG.oldTag = obj[0];
                    WRes win = new WRes();
                    win.Owner = Window.GetWindow(this);
                    win.ShowDialog();
                }
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    WSetting.oldIndex = 6;
                    // The id goes from object through int to short for FindEnemy, and IndexOf
                    // turns the found enemy into the settings page index.
                    SEnemy.oldIndex = RV.NowSetting.sEnemy.IndexOf(RV.NowSetting.FindEnemy((short)(int)obj[2]));
                    WSetting win = new WSetting();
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
