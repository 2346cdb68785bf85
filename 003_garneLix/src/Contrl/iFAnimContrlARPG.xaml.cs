/*
 * Edits a sprite sheet whose frames are grouped into rows, with one List<DAnimRect> per facing
 * direction, and shows each row in its own iFAnimContrlARPGItem. init stores the frame lists, the
 * sheet bitmap and the display flags, then builds the row controls. Every other member relies on
 * init having run, because list and ctrls are assigned there. Dropping files onto a row, importing
 * a grid image and changing frame times all rewrite the DAnimRect values in place and rebuild the
 * row controls. Drawing or importing also replaces sceneBmp, and these and deletions raise
 * onChangeAnim. Selection is kept in nowSelect and selectIndex and reported through
 * onChangeSelect.
 */
using GarneLix.Data;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFAnimContrlARPG.xaml 的交互逻辑
    /// </summary>
    public partial class iFAnimContrlARPG : UserControl
    {

        /**
         * 动画属性
         *  动画 
         *      类型 行动画
         *      方向 
         *      帧 有或无
         *      声音 有或无
         *      每一侦的时间
         *  判定
         *      碰撞框
         */

        private List<DAnimRect>[] list;

        /// <summary>
        /// Row controls in the same order as list. They are recreated by initList and stay null
        /// until init runs.
        /// </summary>
        List<iFAnimContrlARPGItem> ctrls;

        public delegate void iFDelegate(Bitmap bmp);
        /// <summary>
        /// Raised with the sheet bitmap after frames are drawn in, imported or deleted, so the
        /// owner can pick up the current image.
        /// </summary>
        public event iFDelegate onChangeAnim;

        public delegate void iFDelegateThis(iFAnimContrlARPGItem ac, DAnimRect aniim, int index);
        /// <summary>
        /// Reports the selected row control, the selected frame's data or null, and an index (-1
        /// when no frame is given).
        /// </summary>
        public event iFDelegateThis onChangeSelect;

        /// <summary>
        /// The whole sprite sheet. Each DAnimRect's x, y, width and height name a pixel area of
        /// this bitmap.
        /// </summary>
        private Bitmap sceneBmp;

        /// <summary>
        /// Handed unchanged to every row control in initList.
        /// </summary>
        private int type = 0;

        /// <summary>
        /// Display flags copied from init and passed to every row control.
        /// </summary>
        private bool sEff;
        private bool sSound;
        private bool sRect;

        public iFAnimContrlARPG()
        {
            InitializeComponent();
            // Pressing enter in the number box applies its value as the time of every frame.
            timeText.OnEnter += TimeText_OnEnter;
            type = 0;
        }

        public Bitmap getBitmap()
        {
            return sceneBmp;
        }

        public List<DAnimRect>[] getList()
        {
            return list;
        }

        /// <summary>
        /// A selectIndex of -1 means no row is selected.
        /// </summary>
        public iFAnimContrlARPGItem nowSelect;
        public int selectIndex;
        /// <summary>
        /// Selects row cIndex through Ac_OnSelect1, which reports the row with no frame, then asks
        /// that row to select its frame aIndex. cIndex must be below ctrls.Count. A negative
        /// cIndex, or having no rows, clears the selection and reports null instead.
        /// </summary>
        public void setSelect(int cIndex, int aIndex)
        {
            if (ctrls.Count > 0 && cIndex >= 0)
            {
                Ac_OnSelect1(ctrls[cIndex], null);
                ctrls[cIndex].setSelect(aIndex);
            }
            else
            {
                Ac_OnSelect1(null, null);
            }
        }

        /// <summary>
        /// Deselects every row and resets both selection fields. Unlike Ac_OnSelect1(null, null),
        /// it does not raise onChangeSelect.
        /// </summary>
        public void cancelSelect()
        {
            for (int i = 0; i < ctrls.Count; i++)
            {
                if (ctrls[i].isSelect)
                {
                    ctrls[i].select(false);
                }
            }
            nowSelect = null;
            selectIndex = -1;
        }

        /// <summary>
        /// Must be called before any other member. It replaces ctrls with a new list, and initList
        /// then removes the earlier row controls from the panel.
        /// </summary>
        public void init(List<DAnimRect>[] list, Bitmap bmp, int type, bool isopen = true, bool isShowEff = false, bool isShowSound = false, bool isShowRect = true)
        {
            this.sceneBmp = bmp;
            ctrls = new List<iFAnimContrlARPGItem>();
            this.list = list;            
            this.type = type;
            this.sEff = isShowEff;
            this.sSound = isShowSound;
            this.sRect = isShowRect;
            // The sheet is converted to a WPF image for display in the rows, while sceneBmp stays
            // a System.Drawing bitmap for cutting and drawing.
            initList(RF.BitmapToBitmapImage(bmp));
        }

        public void setItemEnable(bool b)
        {
            for(int i = 0; i < ctrls.Count; i++)
            {
                ctrls[i].setEnable(b);
            }
        }

        /// <summary>
        /// Rebuilds all row controls from list and the given image. It runs after every change so
        /// the rows show the current rects and times. list may hold at most eight rows, since row i
        /// takes its caption from names[i].
        /// </summary>
        private void initList(System.Windows.Media.Imaging.BitmapImage bmp)
        {
            ctrls.Clear();
            animCtrl.Children.Clear();
            // Row captions in order: down, left, right, up, up-left, down-left, down-right,
            // up-right.
            string[] names = { RF.T("向下"), RF.T("向左"), RF.T("向右"), RF.T("向上"),RF.T("左上"), RF.T("左下"), RF.T("右下"), RF.T("右上") };
            for (int i = 0; i < list.Length; i++)
            {
                iFAnimContrlARPGItem ac = new iFAnimContrlARPGItem();
                ac.init(list, list[i], bmp, type, names[i], sEff, sSound, sRect);
                ac.onChangeSelect += C_onChangeSelect;
                ac.onDropFile += C_onDropFile;
                ac.onDel += C_onDel;
                ac.onUpdate += C_onUpdate;
                ac.Tag = i;
                ctrls.Add(ac);
                animCtrl.Children.Add(ac);
            }
        }

        /// <summary>
        /// Refreshes every row when any one row reports an update. The files argument is not read.
        /// </summary>
        private void C_onUpdate(iFAnimContrlARPGItem ac, string[] files)
        {
            for (int i = 0; i < ctrls.Count; i++) {
                ctrls[i].update();
            }
        }

        /// <summary>
        /// Removes the frame from the list the row returns, then rebuilds the rows. The frame's
        /// pixels stay in sceneBmp, which is passed unchanged to onChangeAnim.
        /// </summary>
        private void C_onDel(iFAnimContrlARPGItem ac, iFAnimItem item, DAnimRect aniim, int index)
        {
            ac.getList().Remove(aniim);
            initList(RF.BitmapToBitmapImage(sceneBmp));
            onChangeAnim?.Invoke(sceneBmp);
        }

        /// <summary>
        /// Finds which row received the drop and appends the files to that row. A drop from a
        /// control that is not in ctrls is ignored.
        /// </summary>
        private void C_onDropFile(iFAnimContrlARPGItem ac, string[] files)
        {
            int index = -1;
            for (int i = 0; i < ctrls.Count; i++) {
                if (ctrls[i] == ac) {
                    index = i;
                    break;
                }
            }
            if(index >= 0)
                drawNewFile(index, files);
        }

        /// <summary>
        /// Deselects every other row and selects the reporting one. It then forwards the frame data
        /// and the index exactly as the row gave them.
        /// </summary>
        private void C_onChangeSelect(iFAnimContrlARPGItem ac, iFAnimItem item, DAnimRect aniim, int index)
        {
            for (int i = 0; i < ctrls.Count; i++)
            {
                if (ac == ctrls[i])
                {
                    selectIndex = i;
                }
                else
                {
                    ctrls[i].select(false);
                }
            }
            if (selectIndex < 0)
            {
                return;
            }
            ctrls[selectIndex].select(true);
            onChangeSelect?.Invoke(ctrls[selectIndex], aniim, index);
        }

        /// <summary>
        /// Selects item and optionally one of its frames, deselecting all other rows. A null item
        /// clears every row and reports an empty selection.
        /// </summary>
        private void Ac_OnSelect1(iFAnimContrlARPGItem item, iFAnimItem anim)
        {
            if (item != null)
            {
                if (!item.isSelect)
                    item.select(true, anim);

                nowSelect = item;

                for (int i = 0; i < ctrls.Count; i++)
                {
                    if (nowSelect == ctrls[i])
                    {
                        selectIndex = i;
                    }
                    else
                    {
                        ctrls[i].select(false);
                    }
                }

                // With a frame, its data is reported along with the row index. Without one, the
                // row is reported with null and -1.
                if (anim != null)
                    onChangeSelect?.Invoke(item, anim.data, selectIndex);
                else
                    onChangeSelect?.Invoke(item, null, -1);
            }
            else
            {
                for (int i = 0; i < ctrls.Count; i++)
                {
                    if (ctrls[i].isSelect)
                        ctrls[i].select(false, null);
                }
                nowSelect = null;
                selectIndex = -1;
                onChangeSelect?.Invoke(null, null, -1);
            }
        }

        private void iFImageButton_Initialized(object sender, EventArgs e)
        {
            // Clears the button's own context menu. btnTime_Click opens the time menu below the
            // button instead.
            btnTime.ContextMenu = null;
        }

        private void btnTime_Click(object sender, RoutedEventArgs e)
        {
            contextMenu.PlacementTarget = btnTime;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// Loads every file before drawing anything. If one file fails to load, a message shows its
        /// name after the last '/' and none of the files are added.
        /// </summary>
        private void drawNewFile(int index, string[] files)
        {
            int len = files.Length;
            Bitmap[] winbmp = new Bitmap[len];
            for (int i = 0; i < len; i++)
            {
                string file = files[i];
                Bitmap bmp = RF.LoadBitmap(file);
                if (bmp == null)
                {
                    MessageBox.Show(Window.GetWindow(this), "格式不合规：" + file.Substring(file.LastIndexOf('/') + 1) + ",无法绘制到当前场景");
                    return;
                }
                winbmp[i] = (bmp);
            }
            if (index < 0 || winbmp.Length == 0)
                return;
            drawBitmap(index, winbmp);
        }

        /// <summary>
        /// Repacks the whole sheet into a new bitmap and appends drawbmp to the end of row index.
        /// It works in two passes over the same layout rules: the first pass sizes the canvas, the
        /// second draws and rewrites every rect.
        /// </summary>
        private void drawBitmap(int index, Bitmap[] drawbmp)
        {
            int wl = 0;
            int hl = 0;

            // Canvas width is the widest packed row and height is the sum of row heights. Example:
            // row 0 has two 16x24 frames and row 1 is empty, and one 32x32 image is dropped on row
            // 1. Row 0 is 17+17=34 wide and 25 high, row 1 is 33 wide and 33 high, so the canvas
            // is 34 x 58.
            for (int k = 0; k < list.Length; k++)
            {
                int maxw = maxWidthIndex(k);
                int maxh = maxHeightIndex(k);

                if (index == k)
                {
                    for (int i = 0; i < drawbmp.Length; i++)
                    {
                        maxw += drawbmp[i].Width + 1;
                        if (drawbmp[i].Height > maxh)
                            maxh = drawbmp[i].Height + 1;
                    }
                }

                if (maxw > wl)
                {
                    wl = maxw;
                }

                hl += maxh;
            }

            // Returns when there is nothing to lay out.
            if (wl <= 0 || hl <= 0)
                return;

            Bitmap bmp = new Bitmap(wl, hl);
            Graphics g = Graphics.FromImage(bmp);

            int w = 0;
            int h = 0;

            // Packs each row from x = 0 with a 1 px gap between frames, placing each row directly
            // below the previous one.
            for (int i = 0; i < list.Length; i++)
            {
                int tmph = maxHeightIndex(i);

                for (int j = 0; j < list[i].Count; j++)
                {
                    // Copies from the old sheet using the frame's old x and y before they are
                    // overwritten below. If these steps were swapped, the copy would read from the
                    // new position.
                    g.DrawImage(sceneBmp, new System.Drawing.RectangleF(w, h, list[i][j].width, list[i][j].height),
                                          new System.Drawing.RectangleF(list[i][j].x, list[i][j].y, list[i][j].width, list[i][j].height),
                                          GraphicsUnit.Pixel);
                    list[i][j].x = w;
                    list[i][j].y = h;
                    w += list[i][j].width + 1;
                }

                // New images go after the existing frames of the target row. Only x, y, width and
                // height are set on their new rects.
                if (i == index)
                {
                    for (int j = 0; j < drawbmp.Length; j++)
                    {
                        g.DrawImage(drawbmp[j], w, h, drawbmp[j].Width, drawbmp[j].Height);
                        DAnimRect tmpR = new DAnimRect();
                        tmpR.x = w;
                        tmpR.y = h;
                        tmpR.width = drawbmp[j].Width;
                        tmpR.height = drawbmp[j].Height;
                        list[i].Add(tmpR);
                        w += drawbmp[j].Width + 1;
                        if (drawbmp[j].Height > tmph)
                            tmph = drawbmp[j].Height + 1;
                    }
                }
                // Uses the same row height as the first pass, so the drawn rows fit the canvas
                // that was sized for them.
                w = 0;
                h += tmph;
            }

            // The new sheet replaces the old one only after every rect has been rewritten to match
            // it.
            sceneBmp = bmp;
            initList(RF.BitmapToBitmapImage(sceneBmp));
            onChangeAnim?.Invoke(bmp);
        }

        /// <summary>
        /// Packed width of a row: each frame's width plus a 1 px gap. For example, widths 16 and 20
        /// give 17 + 21 = 38. An empty row gives 0.
        /// </summary>
        private int maxWidthIndex(int index)
        {
            int l = 0;
            for (int i = 0; i < list[index].Count; i++)
            {
                l += list[index][i].width + 1;
            }
            return l;
        }

        /// <summary>
        /// Row height including a gap. Whenever a frame is taller than the running value, the value
        /// becomes that frame's height + 1. For example, heights 10 then 20 give 11 then 21.
        /// </summary>
        private int maxHeightIndex(int index)
        {
            int l = 0;
            for (int i = 0; i < list[index].Count; i++)
            {
                if (list[index][i].height > l)
                {
                    l = list[index][i].height + 1;
                }
            }
            return l;
        }

        /// <summary>
        /// Widest row as a plain sum of frame widths, with no gaps added.
        /// </summary>
        private int maxWidth()
        {
            int l = 0;
            for (int i = 0; i < list.Length; i++)
            {
                int tmp = 0;
                for (int j = 0; j < list[i].Count; j++)
                {
                    tmp += list[i][j].width;
                }
                if (tmp > l)
                {
                    l = tmp;
                }
            }
            return l;
        }

        /// <summary>
        /// Sum of each row's tallest frame, with no gaps added.
        /// </summary>
        private int maxHeight()
        {
            int l = 0;
            for (int i = 0; i < list.Length; i++)
            {
                int tmp = 0;
                for (int j = 0; j < list[i].Count; j++)
                {
                    if (list[i][j].height > tmp)
                    {
                        tmp = list[i][j].height;
                    }
                }
                l += tmp;
            }
            return l;
        }

        /// <summary>
        /// Preset entries of the time menu. Each one sets the same time on every frame through
        /// selectTime.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            selectTime(0);
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            selectTime(3);
        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            selectTime(5);
        }

        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            selectTime(8);
        }

        private void MenuItem_Click_4(object sender, RoutedEventArgs e)
        {
            selectTime(10);
        }

        private void MenuItem_Click_5(object sender, RoutedEventArgs e)
        {
            selectTime(15);
        }

        private void MenuItem_Click_6(object sender, RoutedEventArgs e)
        {
            selectTime(20);
        }

        private void MenuItem_Click_7(object sender, RoutedEventArgs e)
        {
            selectTime(30);
        }


        private void TimeText_OnEnter(iFNumberBox sender)
        {
            // The cast drops the fraction, so 7.9 becomes 7.
            selectTime((int)timeText.Value);
        }


        /// <summary>
        /// Gives every frame in every row the same time, then rebuilds the rows so they show it.
        /// The sheet does not change, so onChangeAnim is not raised.
        /// </summary>
        private void selectTime(int time)
        {
            for (int i = 0; i < list.Length; i++)
            {
                for (int j = 0; j < list[i].Count; j++)
                {
                    list[i][j].time = time;
                }
            }
            initList(RF.BitmapToBitmapImage(sceneBmp));
        }
        

        /// <summary>
        /// Replaces all frames with an even grid cut from a chosen image: wm.c columns, and one row
        /// for each entry in list. The dialog receives 0 for a four-row list and 1 otherwise.
        /// </summary>
        private void inPic_Click(object sender, RoutedEventArgs e)
        {
            window.WResActorIn wm = new window.WResActorIn(list.Length == 4 ? 0 : 1);
            wm.Owner = Window.GetWindow(this);
            if (wm.ShowDialog() == true)
            {
                if (wm.file != null && File.Exists(wm.file))
                {
                    Bitmap bmp = RF.LoadBitmap(wm.file);
                    if (bmp != null)
                    {

                        // The loaded image is drawn into a new bitmap of the same size, and that
                        // copy becomes the sheet.
                        Bitmap rbmp = new Bitmap(bmp.Width, bmp.Height);
                        Graphics g = Graphics.FromImage(rbmp);
                        g.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);

                        for (int y = 0; y < list.Length; y++)
                        {
                            list[y].Clear();
                            for (int x = 0; x < wm.c; x++)
                            {
                                DAnimRect rect = new DAnimRect();
                                // Integer division sets the cell size. For example, 250 px across
                                // 4 columns gives 62 px frames at x 0, 62, 124 and 186, so the
                                // last 2 px are never covered.
                                rect.x = x * (bmp.Width / wm.c);
                                rect.y = y * (bmp.Height / list.Length);
                                rect.width = bmp.Width / wm.c;
                                rect.height = bmp.Height / list.Length;

                                list[y].Add(rect);
                            }
                        }

                        sceneBmp = rbmp;
                        initList(RF.BitmapToBitmapImage(sceneBmp));
                        onChangeAnim?.Invoke(sceneBmp);

                    }
                }
            }
        }

        /// <summary>
        /// Writes each frame as its own PNG, cropped from sceneBmp and named row-frame, so the
        /// first frame of the second row becomes 1-0.png. Nothing happens when every row is empty.
        /// </summary>
        private void out_Click(object sender, RoutedEventArgs e)
        {
            bool none = true;
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i].Count > 0)
                {
                    none = false;
                    break;
                }
            }

            if (none) return;

            System.Windows.Forms.FolderBrowserDialog fbd
                = new System.Windows.Forms.FolderBrowserDialog();
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = "";

                // Appends '/' unless the first '/' in the path is its final character.
                if (fbd.SelectedPath.IndexOf('/') != (fbd.SelectedPath.Length - 1))
                {
                    path = fbd.SelectedPath + "/";
                }
                else
                {
                    path = fbd.SelectedPath;
                }

                // Existing files with the same names are overwritten by Bitmap.Save. The folder is
                // opened through RF.openUrl once all frames are written.
                if (Directory.Exists(path))
                {
                    for (int i = 0; i < list.Length; i++)
                    {
                        for (int j = 0; j < list[i].Count; j++)
                        {
                            Bitmap bp = new Bitmap(list[i][j].width, list[i][j].height);
                            Graphics g = Graphics.FromImage(bp);
                            g.DrawImage(sceneBmp, new Rectangle(0, 0, list[i][j].width, list[i][j].height),
                                                  new Rectangle(list[i][j].x, list[i][j].y, list[i][j].width, list[i][j].height),
                                                  GraphicsUnit.Pixel);
                            bp.Save(path + i + "-" + j + ".png");
                        }
                    }
                    MessageBox.Show(RF.T("保存完成."), RF.T("提示"));
                    RF.openUrl(path);
                }
                else
                {
                    MessageBox.Show(RF.T("选择了一个无效的文件夹"), RF.T("提示"));
                }
            }
        }
    }
}
