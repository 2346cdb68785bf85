/*
 * Provides a WPF editor panel for a list of ARPG scene maps. It lists the maps and lets the user
 * add, copy, paste and delete them, and it edits the selected map's name, message, backgrounds,
 * blocks and tile sheets. init must run first to supply the owning window, the shared map list and
 * the resource store; selecting a map loads it through initPlane, and selecting a tile sheet draws
 * it on a canvas under a 32-pixel grid of buttons. Clicking a grid cell cycles a per-cell level in
 * that sheet's mapLevel dictionary, and most edits call win.editor() on the owning window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using GarneLix.other;
using GarneLix.Contrl;

namespace GarneLix.Res
{
    /// <summary>
    /// RSceneARPG.xaml 的交互逻辑
    /// </summary>
    public partial class RSceneARPG : UserControl
    {
        /// <summary>
        /// The caller's list itself, not a copy, so adds and removals here change the caller's data
        /// directly.
        /// </summary>
        public List<DResSceneARPG> data;
        private DRes res;
        private WRes win;
        /// <summary>
        /// The map shown in the panel. It is null before any selection and after the last map is
        /// deleted, and the change handlers check it so events fired while nothing is loaded write
        /// nothing.
        /// </summary>
        private DResSceneARPG nowMap;
        /// <summary>
        /// The tile sheet drawn on the canvas; Button_Click edits its mapLevel.
        /// </summary>
        private DResSceneARPG.SceneTile nowTiles;

        /// <summary>
        /// Static, so the selection outlives this control and a newly initialized panel reselects
        /// the map chosen last time; -1 means no selection.
        /// </summary>
        public static int oldSelect = -1;

        public RSceneARPG()
        {
            InitializeComponent();
        }

        public void init(WRes win, List<DResSceneARPG> list, DRes res)
        {
            this.win = win;
            this.res = res;
            data = list;
            // The list must be filled before the selection is restored, because setting
            // SelectedIndex raises mapList_SelectionChanged, which loads that map into the panel.
            initList();
            mapList.SelectedIndex = oldSelect;
            mapList.ScrollIntoView(mapList.SelectedItem);

            tilesList.setMenuType(2);
        }

        public void Close()
        {

        }

        public void initList()
        {
            mapList.Items.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem item = new ListBoxItem();
                // Label is the zero-padded id plus the name, e.g. id 7 named "Town" gives
                // "007_Town".
                item.Content = data[i].id.ToString("000") + "_" + data[i].name;
                item.Tag = data[i];
                item.ToolTip = data[i].msg;
                mapList.Items.Add(item);
            }
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            // The new map takes its id from the resource store, and its item is appended instead
            // of rebuilding the list, so the current selection is kept.
            DResSceneARPG tmp = new DResSceneARPG(res.getMaxMapARPGId());
            data.Add(tmp);

            ListBoxItem item = new ListBoxItem();
            item.Content = tmp.id.ToString("000") + "_" + tmp.name;
            item.Tag = tmp;
            item.ToolTip = tmp.msg;
            mapList.Items.Add(item);
        }

        private void mapList_onCopy(int index)
        {
            if (index < 0)
                return;

            RF.SaveToClipboard(data[index]);
        }

        private void mapList_onDel(int index)
        {
            if (index < 0)
                return;

            data.RemoveAt(index);
            // The list is rebuilt because the positions after the removed map have shifted.
            initList();
            // With no maps left the editing group is disabled and nowMap cleared, so the text
            // handlers stop writing to a removed map.
            if (data.Count == 0)
            {
                nowMap = null;
                g1.IsEnabled = false;
            }
            // Selection moves to the previous entry, e.g. deleting index 3 selects 2; deleting
            // index 0 selects the new first entry instead.
            int i = index - 1;
            if (index == 0)
            {
                i = index;
            }
            mapList.SelectedIndex = i;
            win.editor();
        }

        private void mapList_onPast(int index)
        {
            if (index < 0)
                return;

            // The index is only a guard; the pasted map is always appended at the end.
            DResSceneARPG tmp = RF.LoadForClipboard<DResSceneARPG>("DResSceneARPG");
            if (tmp == null)
                return;

            // A fresh id keeps the pasted map from sharing the copied map's id.
            tmp.id = res.getMaxMapARPGId();
            data.Add(tmp);

            ListBoxItem item = new ListBoxItem();
            item.Content = tmp.id.ToString("000") + "_" + tmp.name;
            item.Tag = tmp;
            item.ToolTip = tmp.msg;
            mapList.Items.Add(item);
            win.editor();
        }

        private void mapList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null while initList clears the list; returning here avoids the cast
            // below.
            if (mapList.SelectedItem == null)
                return;

            oldSelect = mapList.SelectedIndex;

            ListBoxItem tmp = mapList.SelectedItem as ListBoxItem;
            initPlane((DResSceneARPG)tmp.Tag);
            g1.IsEnabled = true;
        }

        private void initPlane(DResSceneARPG data)
        {
            nowMap = data;
            name.Text = nowMap.name;
            msg.Text = nowMap.msg;

            back1.init(nowMap.background1);
            back2.init(nowMap.background2);

            listBlock.init(nowMap.blocks);
            initTilesList(nowMap.tiles);

            // Index 0 is the first sheet, or the trailing add entry when the map has no sheets,
            // which clears the canvas.
            tilesList.SelectedIndex = 0;
        }

        private void initTilesList(List<DResSceneARPG.SceneTile> list)
        {
            tilesList.Items.Clear();

            for (int i = 0; i < list.Count; i++)
            {
                ListBoxItem tmp = new ListBoxItem();
                // Numbered from 1 with the extension cut off, e.g. "/a/grass.png" as the second
                // sheet shows "2. /a/grass".
                tmp.Content = (i + 1).ToString("0") + ". " + list[i].file.Substring(0, list[i].file.LastIndexOf('.'));
                tmp.Tag = list[i];
                tilesList.Items.Add(tmp);
            }

            // The trailing entry has no Tag. Double-clicking it adds a sheet,
            // tilesList_SelectionChanged treats it as "nothing to draw", and iFListBase_onDel
            // ignores its index.
            ListBoxItem t = new ListBoxItem();
            t.Content = RF.T("45");
            t.IsSelected = true;
            t.PreviewMouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(Add_PreviewMouseDoubleClick);
            tilesList.Items.Add(t);
        }

        private void Add_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Refuses once six sheets exist, so a map holds at most six.
            if (nowMap.tiles.Count > 5)
            {
                RF.ShowTalks(RF.T("260"));
            }
            else
            {
                WResSelect win = new WResSelect(10, false);
                win.Owner = Window.GetWindow(this);
                if(win.ShowDialog()==true)
                {
                    string file = (string)win.SelectItem;
                    System.Drawing.Bitmap b = RF.LoadBitmap((string)win.SelectItem);
                    // A sheet must be exactly 256 pixels wide (8 cells of 32) and a whole number
                    // of 32-pixel rows high: 256x96 passes with 3 rows, while 256x100 is rejected.
                    if (b.Width != 256 || b.Height % 32 != 0)
                    {
                        MessageBox.Show(Window.GetWindow(this), RF.T("280"),RF.T("354"));
                        return;
                    }
                    // Stored relative to the work folder's res directory; initCanvas prepends that
                    // prefix again when loading.
                    file = file.Replace(RV.WorkPath + "/res", "");
                    nowMap.tiles.Add(new DResSceneARPG.SceneTile(file));
                }
                // Rebuilt even when the dialog is cancelled, and the last real sheet is selected.
                initTilesList(nowMap.tiles);
                tilesList.SelectedIndex = nowMap.tiles.Count - 1;
                this.win.editor();
            }
        }

        private void iFListBase_onDel(int index)
        {
            // Index equal to Count is the trailing add entry, which cannot be deleted.
            if (index == nowMap.tiles.Count || index < 0)
            {
                return;
            }
            nowMap.tiles.RemoveAt(index);
            initTilesList(nowMap.tiles);
            tilesList.SelectedIndex = 0;
            win.editor();
        }

        /// <summary>
        /// Shows a block's picture, or none when the id is 0 or less or no block has that id.
        /// </summary>
        private void setPicbox(iFPicBox pic, short id)
        {
            if (id > 0)
            {
                DResBaseBlock block = res.FindResBlock(id);
                if (block == null)
                {
                    pic.none();
                }
                else
                {
                    pic.init(block.drawType, block.getBitmapImage(), block.anim, false);
                }
            }
            else
            {
                pic.none();
            }
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowMap == null)
                return;
            nowMap.name = name.Text;
            ListBoxItem tmp = mapList.SelectedItem as ListBoxItem;
            tmp.Content = nowMap.id.ToString("000") + "_" + nowMap.name;
            win.editor();
        }

        /// <summary>
        /// Stores nothing; it only marks the resources as edited.
        /// </summary>
        private void showType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (nowMap == null)
                return;
            win.editor();
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowMap == null)
                return;
            nowMap.msg = msg.Text;
            win.editor();
        }

        private void picBackground_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                System.Windows.Forms.OpenFileDialog fd = new System.Windows.Forms.OpenFileDialog();
                fd.Filter = RF.T("68") + "(" + RF.GetCanUseRPicTypes() + ")|" + RF.GetCanUseRPicTypes();
                if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string file = fd.FileName;
                    setBackground(file);
                }
            }
        }

        private void setBackground(string file)
        {
            if (nowMap == null)
                return;
            // Copies the chosen image into the scene_arpg folder under the map's id with the
            // source's extension. Nothing on nowMap records the file.
            string fl2 = RV.WorkPath + "/res/scene_arpg/" + nowMap.id + "." + RP.FileExtensionName(file);
            if (!RP.FileCopy(file, fl2))
            {
                MessageBox.Show(Window.GetWindow(this), RF.T("36"));
            }
        }

        private void picBackground_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                Array arrFileName = (Array)e.Data.GetData(DataFormats.FileDrop);
                // Only the first dropped file is used.
                string file = arrFileName.GetValue(0).ToString();
                setBackground(file);
            }
        }

        private DResBaseBlock setPic(iFPicBox picbox, MouseButtonEventArgs e)
        {
            return null;
        }


        private void back1_onSelect(object obj)
        {
        }

        private void back2_onSelect(object obj)
        {
        }

        /// <summary>
        /// Performs the same update as msg_TextChanged.
        /// </summary>
        private void Msg_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (nowMap == null)
                return;
            nowMap.msg = msg.Text;
            win.editor();
        }

        private void tilesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tilesList.SelectedItem == null)
                return;
            ListBoxItem tmp = tilesList.SelectedItem as ListBoxItem;
            // A null Tag means the add entry, so only the canvas is cleared.
            if (tmp.Tag == null)
            {
                canvas.Children.Clear();
            }
            else
            {
                nowTiles = tmp.Tag as DResSceneARPG.SceneTile;
                canvas.Children.Clear();
                initCanvas(nowTiles);
            }
        }

        private void initCanvas(DResSceneARPG.SceneTile tiles)
        {
            if (tiles == null)
                return;
            Rectangle border = new Rectangle();
            ImageBrush imgBrush = new ImageBrush();
            // tiles.file is relative (see Add_PreviewMouseDoubleClick), so the work path and res
            // prefix are added back; a failed load leaves the canvas empty.
            BitmapImage img = RF.LoadBitmapImage(RV.WorkPath + "/res" + tiles.file, 0, 0);
            if (img == null)
                return;
            imgBrush.ImageSource = img;
            border.Fill = imgBrush;
            canvas.Children.Add(border);
            border.Width = img.PixelWidth;
            border.Height = img.PixelHeight;
            canvas.Height = border.Height;

            // Columns are fixed at 8 to match the required 256-pixel width, and rows come from the
            // height, e.g. 96 / 32 = 3 rows and 24 buttons.
            int col = 8;
            int row = (int)(border.Height / 32);
            for (int i = 0; i < col; i++)
            {
                for (int j = 0; j < row; j++)
                {
                    Button btn = new Button();
                    btn.Style = FindResource("bgColor3") as Style;
                    OutlineFontSample oo = new OutlineFontSample();
                    oo.Fill = Brushes.White;
                    oo.Stroke = Brushes.Black;
                    oo.StrokeThickness = 1;
                    oo.FontFamily = new FontFamily("Impact");
                    oo.FontSize = 18;
                    oo.Opacity = 0.8;
                    oo.FontWeight = FontWeights.Bold;
                    // Keys are "column_row". The label shows the stored level plus one, so a
                    // stored 1 shows "2", and cells without an entry show nothing.
                    if (tiles.mapLevel.ContainsKey(i + "_" + j))
                    {
                        oo.Text = (tiles.mapLevel[i + "_" + j] + 1).ToString();
                    }
                    else
                    {
                        oo.Text = "";
                    }
                    btn.Content = oo;
                    btn.Width = 32;
                    btn.Height = 32;
                    // The Tag carries the cell key back to Button_Click.
                    btn.Tag = i + "_" + j;
                    btn.Click += new RoutedEventHandler(Button_Click);

                    canvas.Children.Add(btn);
                    // Each button sits over its 32x32 cell of the sheet image.
                    Canvas.SetLeft(btn, i * 32);
                    Canvas.SetTop(btn, j * 32);
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (nowTiles == null)
                return;
            Button btn = sender as Button;
            OutlineFontSample tb = btn.Content as OutlineFontSample;
            string pos = btn.Tag as string;
            
            // Clicks cycle a cell through no entry, then 1, then 2, then back to no entry once the
            // value reaches 3, so the label goes blank, "2", "3", blank. A loaded 0 shows "1" and
            // steps to 1.
            if (nowTiles.mapLevel.ContainsKey(pos))
            {
                nowTiles.mapLevel[pos] += 1;
                if (nowTiles.mapLevel[pos] >= 3)
                {
                    nowTiles.mapLevel.Remove(pos);
                }
            }
            else
            {
                nowTiles.mapLevel[pos] = 1;
            }

            // The label is updated in place so the grid does not have to be redrawn.
            if (nowTiles.mapLevel.ContainsKey(pos))
            {
                tb.Text = (nowTiles.mapLevel[pos] + 1).ToString();
            }
            else
            {
                tb.Text = "";
            }
            win.editor();
        }
    }
}
