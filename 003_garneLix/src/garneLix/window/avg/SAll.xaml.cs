/*
 * A settings panel that shows the project's general options and writes each change back into the
 * DSetAll object taken from the owning WSettingAVG window, then calls win.edit(). init must run
 * first: it stores the window and data, fills the combo boxes through the window's helpers and
 * preselects saved values while isInit is set. Most change handlers return early while data is
 * null or isInit is true, so nothing is written before or during that setup. The font list is
 * handled apart: picking a font replaces the global font and copies that font's file into the work
 * folder, with neither guard.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.WindowAVG
{
#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释
    public partial class SAllAVG : UserControl
#pragma warning restore CS1591 // 缺少对公共可见类型或成员的 XML 注释
    {
        WSettingAVG win;
        DataAvg.DSetAll data;
        /// <summary>
        /// True only during init, so the events raised by filling the fields and preselecting the
        /// combo boxes are not written back or flagged as edits.
        /// </summary>
        bool isInit;
#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释
        public SAllAVG()
#pragma warning restore CS1591 // 缺少对公共可见类型或成员的 XML 注释
        {
            InitializeComponent();
        }
#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释
        public void init(WSettingAVG win)
#pragma warning restore CS1591 // 缺少对公共可见类型或成员的 XML 注释
        {
            //基本设定
            this.win = win;
            data = win.ESet.setAll;
            win.initUI(title_ui);
            win.initCtrl(msg_ctrl);
            win.initUI(msgif_ui);
            win.initUI(menu_ui);
            // Set before any field is filled, because gName.Text and the SelectUI calls below
            // raise TextChanged and SelectionChanged, whose handlers must not treat these values
            // as user edits.
            isInit = true;
            gName.Text = GarneLix.Root.RV.NowProject.name;
            gPX.Text = GarneLix.Root.RV.NowProject.gameWidth.ToString() + "X" + GarneLix.Root.RV.NowProject.gameHeight.ToString();
            //游戏类型
            if (GarneLix.Root.RV.NowProject.gameType == 0)
                gType.Text = "Windows窗口程序";
            else if (GarneLix.Root.RV.NowProject.gameType == 1)
                gType.Text = "Windows窗口程序(UWP)";
            else if (GarneLix.Root.RV.NowProject.gameType == 2)
                gType.Text = "Android Game";
            //bgm
            win.initMusic(s1, data.enterSound);
            win.initMusic(s2, data.cancelSound);
            win.initMusic(s3, data.selectSound);
            //标题
            win.SelectUI(title_ui, int.Parse(data.titleFile));
            //ctrl
            win.SelectUI(msg_ctrl, data.MsgUIid);
            win.SelectUI(msgif_ui, data.MsgIfid);
            win.SelectUI(menu_ui, data.MenuId);
            isInit = false;
            //flg
            canvas_zoom.SelectedIndex = data.key[20];
            canvas_gw.IsChecked = data.key[21] == 1;

            //设置字体
            var fontlist = GarneLix.Root.RV.FontIndex.OrderByDescending(objDic => objDic.Key);
            foreach (var font_item in fontlist)
            {
                ComboBoxItem newItem = new ComboBoxItem();
                newItem.Content = font_item.Key;
                if (GarneLix.Root.RV.Font.Name == font_item.Key)
                    newItem.IsSelected = true;
                font.Items.Add(newItem);
            }
        }

        private void gName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (data == null || isInit)
                return;
            GarneLix.Root.RV.NowProject.name = gName.Text;
            win.edit();
        }



        /// <summary>
        /// The same data.enterSound object goes to setMusic and then to initMusic, so button s1
        /// shows whatever setMusic left in it. s2 and s3 follow the same pattern for their sounds.
        /// </summary>
        private void s1_Click(object sender, RoutedEventArgs e)
        {
            win.setMusic(data.enterSound);
            win.initMusic(s1, data.enterSound);
            win.edit();
        }
        private void s2_Click(object sender, RoutedEventArgs e)
        {
            win.setMusic(data.cancelSound);
            win.initMusic(s2, data.cancelSound);
            win.edit();
        }
        private void s3_Click(object sender, RoutedEventArgs e)
        {
            win.setMusic(data.selectSound);
            win.initMusic(s3, data.selectSound);
            win.edit();
        }




        private void canvas_zoom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data == null || isInit)
                return;
            // A negative index means no selection and is ignored; otherwise the index is stored as
            // a short in key slot 20.
            if (canvas_zoom.SelectedIndex < 0)
                return;
            data.key[20] = (short)canvas_zoom.SelectedIndex;
            win.edit();
        }
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (data == null || isInit)
                return;
            data.key[21] = canvas_gw.IsChecked == true ? (short)1 : (short)0;
            win.edit();
        }
        private void title_ui_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data == null || isInit)
                return;
            ComboBoxItem item = title_ui.SelectedItem as ComboBoxItem;
            if (item == null)
                return;
            // The item's Tag holds an int id; it is turned into text because titleFile is a
            // string.
            data.titleFile = ((int)item.Tag).ToString() ?? "";
            win.edit();
        }

        private void msg_ctrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data == null || isInit)
                return;
            ComboBoxItem item = msg_ctrl.SelectedItem as ComboBoxItem;
            if (item == null)
                return;
            data.MsgUIid = (int)item.Tag;
            win.edit();
        }

        private void msgif_ctrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data == null || isInit)
                return;
            ComboBoxItem item = msgif_ui.SelectedItem as ComboBoxItem;
            if (item == null)
                return;
            data.MsgIfid = (int)item.Tag;
            win.edit();
        }

        private void menu_ui_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data == null || isInit)
                return;
            ComboBoxItem item = menu_ui.SelectedItem as ComboBoxItem;
            if (item == null)
                return;
            data.MenuId = (int)item.Tag;
            win.edit();
        }

        private void font_onClick(object obj)
        {

        }

        /// <summary>
        /// Not guarded by isInit or data, and it does not call win.edit(). FontIndex maps the
        /// chosen name to a source file, which is copied to Project.aif.dat under WorkPath.
        /// </summary>
        private void font_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (font.SelectedItem == null)
                return;
            ComboBoxItem item = font.SelectedItem as ComboBoxItem;
            string fontname = item.Content as string;
            GarneLix.Root.RV.Font = new System.Drawing.FontFamily(fontname);
            GarneLix.Root.RP.FileCopy(GarneLix.Root.RV.FontIndex[fontname], GarneLix.Root.RV.WorkPath + "/Project.aif.dat");
        }
    }
}
