/*
 * Edits an animation as a horizontal strip of frames stored in one bitmap, with one DAnimRect per
 * frame marking its area and one iFAnimItem shown per frame. Frames arrive from a file dialog or a
 * drag-drop into drawNewFile, which checks each image's size against the lock, appends rectangles
 * and lets drawBitmap rebuild the strip. drawBitmap packs every frame left to right with a
 * one-pixel gap, rewrites the rectangles, rebuilds the items and raises onChangeAnim. Reordering,
 * deleting and per-frame timing all change the shared list and then rebuild. Selection is tracked
 * in nowSelect and selectIndex and reported through onChangeSelect. init must run before the other
 * members, since it creates ctrls and supplies list.
 */
using GarneLix.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Collections.Generic;
using GarneLix.Root;
using System.IO;
using System.Windows.Input;
using System.Windows.Media;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFAnimContrl.xaml 的交互逻辑
    /// </summary>
    public partial class iFAnimContrl : UserControl
    {
        /// <summary>
        /// Raised with the newly built strip after each rebuild, or with null once the last frame
        /// is gone.
        /// </summary>
        public delegate void iFDelegate(Bitmap bmp);
        public event iFDelegate onChangeAnim;
        /// <summary>
        /// Raised with the selected rectangle and its index, or with null and -1 when nothing is
        /// selected.
        /// </summary>
        public delegate void iFDelegateThis(iFAnimContrl ac, DAnimRect aniim, int index);
        public event iFDelegateThis onChangeSelect;

        /// <summary>
        /// Held by reference as passed to init, so every reorder, delete, add and time change also
        /// alters the caller's list.
        /// </summary>
        List<DAnimRect> list;

        /// <summary>
        /// Parallel to list: item a shows list[a], and every initList call discards and rebuilds
        /// all of them.
        /// </summary>
        List<iFAnimItem> ctrls;
        string titlename;
        bool nowOpen;
        public bool lockOpen = false;
        /// <summary>
        /// Both locks at -1 (the constructor's value) skip the size check in drawNewFile, which
        /// only applies when both are positive.
        /// </summary>
        public int lockWidth;
        public int lockHeight;

        Bitmap sceneBmp;
        int type;
        bool sEff, sSound, sRect;
        public iFAnimItem nowSelect;
        public int selectIndex = 0;
        /// <summary>
        /// open(false) runs before init, so the collapsed header shows only the suffix while
        /// titlename is still null.
        /// </summary>
        public iFAnimContrl()
        {
            InitializeComponent();
            timeText.OnEnter += TimeText_OnEnter;
            type = 0;
            lockHeight = -1;
            lockWidth = -1;
            open(false);
        }

        public Bitmap getBitmap()
        {
            return sceneBmp;
        }

        public List<DAnimRect> getList()
        {
            return list;
        }

        /// <summary>
        /// An empty control or a negative index clears the selection and raises onChangeSelect with
        /// -1. Any other index must be below ctrls.Count.
        /// </summary>
        public void setSelect(int index)
        {
            if (ctrls.Count <= 0 || index < 0)
            {
                Ac_OnSelect1(null);
            }
            else
            {
                if (index < 0)
                    return;
                Ac_OnSelect1(ctrls[index]);
            }
        }

        /// <summary>
        /// Clears the selection like Ac_OnSelect1(null), but raises no onChangeSelect.
        /// </summary>
        public void cancelSelect()
        {
            for (int a = 0; a < ctrls.Count; a++)
            {
                if (ctrls[a].isSelect)
                {
                    ctrls[a].Selelct(false);
                }
            }
            nowSelect = null;
            selectIndex = -1;
        }

        /// <summary>
        /// Sets the required frame size from the project's block size. With a block size of 32,
        /// type 0 gives 32x32, type 1 gives 256x192 and type 2 gives 96x96. Type 10 stores 332288
        /// in both locks, which drawNewFile treats as accepting any of those three sizes. Other
        /// types keep the previous lock but still change the type passed to new items.
        /// </summary>
        public void lockSize(int type)
        {
            this.type = type;
            if (type == 0)
            {
                lockWidth = RV.NowProject.blockSize;
                lockHeight = RV.NowProject.blockSize;
            }
            else if (type == 1)
            {
                lockWidth = RV.NowProject.blockSize * 8;
                lockHeight = RV.NowProject.blockSize * 6;
            }
            else if (type == 2)
            {
                lockWidth = RV.NowProject.blockSize * 3;
                lockHeight = RV.NowProject.blockSize * 3;
            }else if(type==10)
            {
                lockWidth = 332288;
                lockHeight = 332288;
            }
        }
        public void lockSize(int w,int h)
        {
            this.lockWidth = w;
            this.lockHeight = h;
        }

        /// <summary>
        /// Items are built from the given bitmap before open, and the help hint shows only when the
        /// list is empty.
        /// </summary>
        public void init(List<DAnimRect> list, Bitmap bmp, int type,string titlename, bool isopen = true, bool isShowEff = false, bool isShowSound = false, bool isShowRect = true)
        {
            this.titlename = titlename;
            this.sceneBmp = bmp;
            ctrls = new List<iFAnimItem>();
            this.list = list;
            this.type = type;
            this.sEff = isShowEff;
            this.sSound = isShowSound;
            this.sRect = isShowRect;
            initList(RF.BitmapToBitmapImage(bmp));
            if (list.Count != 0)
            {
                help.Visibility = Visibility.Collapsed;
            }
            else
            {
                help.Visibility = Visibility.Visible;
            }
            open(isopen);
        }

        /// <summary>
        /// Every item receives the full list, its own entry and its index, and is wired to the
        /// select, delete and update handlers below.
        /// </summary>
        private void initList(BitmapImage bmp)
        {
            ctrls.Clear();
            animCtrl.Children.Clear();
            for (int a = 0; a < list.Count; a++)
            {
                iFAnimItem ac = new iFAnimItem();
                ac.OnSelect += Ac_OnSelect1;
                ac.OnDel += Ac_OnDel;
                ac.onUpdate += Ac_onUpdate;
                ac.init(type, null, list, list[a], bmp, a, sEff, sSound, sRect);
                ctrls.Add(ac);
                animCtrl.Children.Add(ac);
            }
        }

        /// <summary>
        /// Any item's update refreshes all of them, so a change made in one frame is reflected in
        /// its siblings.
        /// </summary>
        private void Ac_onUpdate(iFAnimItem anim)
        {
            for (int a = 0; a < ctrls.Count; a++)
            {
                ctrls[a].update();
            }
        }

        /// <summary>
        /// Finds the deleted item's index first, since drawBitmap replaces ctrls and the old item
        /// can no longer be located. After the rebuild the previous neighbour is selected: deleting
        /// index 2 selects index 1, and deleting index 0 selects the new index 0.
        /// </summary>
        private void Ac_OnDel(iFAnimItem anim)
        {
            for (int a = 0; a < ctrls.Count; a++)
            {
                if (anim == ctrls[a])
                {
                    selectIndex = a;
                    break;
                }
            }
            // If this leaves the list empty, drawBitmap's zero-size path clears the selection and
            // raises onChangeAnim(null) before the check below runs.
            list.Remove(anim.data);
            drawBitmap();

            if (ctrls.Count > 0)
            {
                if (selectIndex == 0)
                {

                }
                else
                {
                    selectIndex--;
                }
                ctrls[selectIndex].Selelct(true);
                nowSelect = ctrls[selectIndex];
            }
            else
            {
                help.Visibility = Visibility.Visible;
                selectIndex = -1;
                nowSelect = null;
            }
        }

        /// <summary>
        /// With null, every item is deselected and the event reports -1. Otherwise all items are
        /// deselected while the loop records the index of anim, and only that item is selected
        /// again.
        /// </summary>
        private void Ac_OnSelect1(iFAnimItem anim)
        {
            if (anim == null)
            {
                for (int a = 0; a < ctrls.Count; a++)
                {
                    if (ctrls[a].isSelect)
                        ctrls[a].Selelct(false);
                }
                nowSelect = null;
                selectIndex = -1;
                if (onChangeSelect != null)
                    onChangeSelect(this, null, -1);
                return;
            }
            for (int a = 0; a < ctrls.Count; a++)
            {
                if (ctrls[a].isSelect)
                    ctrls[a].Selelct(false);
                if (anim == ctrls[a])
                {
                    selectIndex = a;
                }
            }
            anim.Selelct(true);
            nowSelect = anim;
            if (onChangeSelect != null)
                onChangeSelect(this, list[selectIndex], selectIndex);
        }

        private void iFImageButton_Initialized(object sender, EventArgs e)
        {
         
            btnTime.ContextMenu = null;
        }

        /// <summary>
        /// Swaps two list entries without touching their x values, so drawBitmap copies pixels from
        /// the old places in the new order. Because the rebuild replaces ctrls, the moved frame is
        /// selected again on the new item.
        /// </summary>
        private void moveLeft_Click(object sender, RoutedEventArgs e)
        {
            if (nowSelect == null || selectIndex == 0)
                return;
            DAnimRect temp = list[selectIndex - 1];
            list[selectIndex - 1] = list[selectIndex];
            list[selectIndex] = temp;
            selectIndex--;
            drawBitmap();
            nowSelect = ctrls[selectIndex];
            nowSelect.Selelct(true);
        }

        private void moveRight_Click(object sender, RoutedEventArgs e)
        {
            // Stops when the selected frame is already last.
            if (nowSelect == null || selectIndex >= ctrls.Count - 1)
                return;
            DAnimRect temp = list[selectIndex + 1];
            list[selectIndex + 1] = list[selectIndex];
            list[selectIndex] = temp;
            selectIndex++;
            drawBitmap();
            nowSelect = ctrls[selectIndex];
            nowSelect.Selelct(true);
        }

        private void btnTime_Click(object sender, RoutedEventArgs e)
        {
            contextMenu.PlacementTarget = btnTime;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// Uses the same follow-up as Ac_OnDel: the frame before the removed one becomes selected,
        /// or the first frame when index 0 was removed.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (nowSelect == null)
                return;
            list.Remove(nowSelect.data);
            drawBitmap();
            if (ctrls.Count > 0)
            {
                if (selectIndex == 0)
                {

                }
                else
                {
                    selectIndex--;
                }
                ctrls[selectIndex].Selelct(true);
                nowSelect = ctrls[selectIndex];
            }
            else
            {
                help.Visibility = Visibility.Visible;
                selectIndex = -1;
                nowSelect = null;
            }
        }

        /// <summary>
        /// Multiselect lets one dialog add several frames, laid out in the order of the chosen file
        /// names.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dag = new System.Windows.Forms.OpenFileDialog();
            dag.Filter = RF.T("动作图")+ EncodedText.Get(6886);
            dag.Multiselect = true;
            if (dag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                String[] dars = dag.FileNames;
                drawNewFile(dars);
            }
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (lockOpen)
                return;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                open(!nowOpen);
            }
        }

        /// <summary>
        /// Switches between a 135-pixel expanded view with s1 visible and a 25-pixel collapsed
        /// header. The header label is titlename plus one of two fixed suffixes.
        /// </summary>
        public void open(bool iso)
        {
            nowOpen = iso;
            if (iso)
            {
                name.Content = titlename+EncodedText.Get(49002);
                this.Height = 135;
                s1.Visibility = Visibility.Visible;
            }
            else
            {
                name.Content = titlename+EncodedText.Get(49016);
                this.Height = 25;
                s1.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Copies the dropped file list into a string array in drop order.
        /// </summary>
        private void Border_Drop(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                System.Array data = ((System.Array)e.Data.GetData(DataFormats.FileDrop));
                int length = data.Length;
                string[] filenames = new string[length];
                for (int i = 0; i < length; ++i)
                {
                    filenames[i] = data.GetValue(i).ToString();
                }
                drawNewFile(filenames);
            }
        }




        /// <summary>
        /// Frames are appended after the last frame's right edge. If the last frame has x=33 and
        /// width 32, the first new image starts at 65. Every file is loaded and checked before
        /// anything is added, so one unreadable or wrongly sized file shows a message and leaves
        /// the list and strip unchanged.
        /// </summary>
        private void drawNewFile(string[] files)
        {
            int len = files.Length;
            Bitmap[] drawbmp = new Bitmap[len];
            DAnimRect[] rect = new DAnimRect[len];
            int startx = 0;
            if (list.Count > 0)
            {
                startx = list[list.Count - 1].x + list[list.Count - 1].width;
            }
            // The starting x is kept because drawBitmap needs it to place the new images next to
            // the existing strip.
            int baseX = startx;
            for (int a = 0; a < len; a++)
            {
                string strpath = files[a];
                Bitmap bmp = RF.LoadBitmap(strpath);
                if (bmp == null)
                {
                    MessageBox.Show(Window.GetWindow(this), RF.T("您选择的文件")+"\""+ strpath.Substring(strpath.LastIndexOf(EncodedText.Get(3562)) + 1) + EncodedText.Get(14372)+ RF.T("无法使用"));
                    return;
                }
                drawbmp[a] = bmp;
                // When both locks hold 332288, each image must be one, 8x6 or 3x3 blocks in size.
                if (lockWidth == 332288&&lockHeight==332288)
                {
                    if (!((drawbmp[a].Width == RV.NowProject.blockSize && drawbmp[a].Height == RV.NowProject.blockSize) || (drawbmp[a].Width == RV.NowProject.blockSize * 8 && drawbmp[a].Height == RV.NowProject.blockSize * 6) || (drawbmp[a].Width == RV.NowProject.blockSize * 3 && drawbmp[a].Height == RV.NowProject.blockSize * 3)))
                    {
                        MessageBox.Show(Window.GetWindow(this), RF.T("您选择的文件") + "\"" + strpath.Substring(strpath.LastIndexOf(EncodedText.Get(3562)) + 1) + EncodedText.Get(14372) + RF.T("大小格式不合标准，请使用16x16或32x24或16x16大小的图片。"));
                        return;
                    }
                }
                else if (lockWidth > 0 && lockHeight > 0)
                {
                    if (drawbmp[a].Width != lockWidth || drawbmp[a].Height != lockHeight)
                    {
                        MessageBox.Show(Window.GetWindow(this), RF.T("您选择的文件") + "\"" + strpath.Substring(strpath.LastIndexOf(EncodedText.Get(3562)) + 1) + EncodedText.Get(14372) + RF.T("大小格式不合标准，该文件必须是") + lockWidth.ToString() + EncodedText.Get(26856) + lockHeight.ToString() + RF.T("大小。"));
                        return;
                    }
                }
                rect[a] = new DAnimRect();
                rect[a].x = startx;
                rect[a].y = 0;
                rect[a].width = drawbmp[a].Width;
                rect[a].height = drawbmp[a].Height;
                // The first accepted image replaces the 332288 lock with its exact size through
                // lockSize. Later files in the same batch, and in later batches, then fall into
                // the exact-size branch above.
                if (lockWidth == 332288 && lockHeight == 332288)
                {
                    if (drawbmp[a].Width == RV.NowProject.blockSize && drawbmp[a].Height == RV.NowProject.blockSize)
                    {
                        lockSize(0);
                    }
                    else if (drawbmp[a].Width == RV.NowProject.blockSize * 8 && drawbmp[a].Height == RV.NowProject.blockSize * 6)
                    {
                        lockSize(1);
                    }
                    else if (drawbmp[a].Width == RV.NowProject.blockSize * 3 && drawbmp[a].Height == RV.NowProject.blockSize * 3)
                    {
                        lockSize(2);
                    }
                }
                startx += drawbmp[a].Width;
                
            }
            for (int a = 0; a < rect.Length; a++)
            {
                list.Add(rect[a]);
            }
            help.Visibility = Visibility.Collapsed;
            // By now list already holds the new rectangles, so maxWidth and maxHeight in
            // drawBitmap include them.
            drawBitmap(drawbmp,baseX);
        }

        /// <summary>
        /// Works in two stages. With new images, it first makes an intermediate bitmap holding the
        /// old strip plus the new images at addW. It then copies every rectangle from that source
        /// into a fresh bitmap, packed from x=0 with a one-pixel gap. For widths 32, 32 and 16 at x
        /// 0, 33 and 65, the result is 83 wide, with frames at x 0, 33 and 66.
        /// </summary>
        private void drawBitmap(Bitmap[] drawbmp=null,int addW=0)
        {
            int maxwidth = maxWidth();
            int maxheight = maxHeight();
            // An empty list gives zero width, so the strip is dropped, items are cleared, the
            // selection is reset and listeners receive null.
            if (maxwidth == 0 || maxheight == 0)
            {
                sceneBmp = null;
                initList(RF.BitmapToBitmapImage(sceneBmp));
                Ac_OnSelect1(null);
                if (onChangeAnim != null)
                    onChangeAnim(null);
                return;
            }
            Bitmap newMap = new Bitmap(maxwidth, maxheight);
            if (drawbmp != null)
            {
                Bitmap sceneBmp1 = new Bitmap(maxwidth, maxheight);
                Graphics sg1 = Graphics.FromImage(sceneBmp1);
                if (sceneBmp != null)
                {
                    // The old strip is copied unscaled at the origin, and the new images go after
                    // it starting at addW, matching the x values drawNewFile gave their
                    // rectangles.
                    sg1.DrawImage(sceneBmp, 0, 0, sceneBmp.Width, sceneBmp.Height);
                    int tw1 = 0;
                    for (int a = 0; a < drawbmp.Length; a++)
                    {
                        sg1.DrawImage(drawbmp[a], addW + tw1, 0, drawbmp[a].Width, drawbmp[a].Height);
                        tw1 += drawbmp[a].Width;
                    }
                }
                else
                {
                    int tw1 = 0;
                    for (int a = 0; a < drawbmp.Length; a++)
                    {
                        sg1.DrawImage(drawbmp[a], tw1, 0, drawbmp[a].Width, drawbmp[a].Height);
                        tw1 += drawbmp[a].Width;
                    }
                }
                this.sceneBmp = sceneBmp1;
            }
            else
            {
                // With no new images and no strip there is nothing to copy from, so only the items
                // are rebuilt.
                if (sceneBmp == null)
                {
                    initList(RF.BitmapToBitmapImage(sceneBmp));
                    return;
                }
            }

            Graphics g = Graphics.FromImage(newMap);
            int x = 0;
            for (int a = 0; a < list.Count; a++)
            {
                g.DrawImage(sceneBmp, new System.Drawing.Rectangle(x, 0, list[a].width, list[a].height), new System.Drawing.Rectangle(list[a].x, list[a].y, list[a].width, list[a].height), System.Drawing.GraphicsUnit.Pixel);
                // Rectangle coordinates are rewritten to the packed layout. This is why reordering
                // only needs to swap list entries and deleting only needs to remove one.
                list[a].x = x;
                list[a].y = 0;
                x += list[a].width + 1;
            }
            sceneBmp = newMap;
            initList(RF.BitmapToBitmapImage(sceneBmp));
            // Scrolling to the end brings frames that were just appended into view.
            scroll.ScrollToEnd();
            if (onChangeAnim != null)
                onChangeAnim(newMap);
        }

        /// <summary>
        /// Adds one pixel per frame for the gap drawBitmap leaves after each frame.
        /// </summary>
        private int maxWidth()
        {
            int w = 0;
            for (int a = 0; a < list.Count; a++)
            {
                w += list[a].width + 1;
            }
            return w;
        }

        /// <summary>
        /// The strip is as tall as its tallest frame, and all frames sit at y=0.
        /// </summary>
        private int maxHeight()
        {
            int h = 0;
            for (int a = 0; a < list.Count; a++)
            {
                if (list[a].height > h)
                {
                    h = list[a].height;
                }
            }
            return h;
        }

        /// <summary>
        /// Each menu entry sets the same time on every frame.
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

        /// <summary>
        /// Truncates the number box value to an int before applying it to all frames.
        /// </summary>
        private void TimeText_OnEnter(iFNumberBox sender)
        {
            selectTime((int)timeText.Value);
        }

        /// <summary>
        /// Items are rebuilt so they show the new time. The strip itself does not change, so
        /// onChangeAnim is not raised.
        /// </summary>
        private void selectTime(int time)
        {
            for (int a = 0; a < list.Count; a++)
            {
                list[a].time = time;
            }
            initList(RF.BitmapToBitmapImage(sceneBmp));
        }

        private void Border_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.All;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private void Border_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.All;
        }

        /// <summary>
        /// The chosen path gets a fixed separator appended unless its first occurrence in the path
        /// is the last character.
        /// </summary>
        private void out_Click(object sender, RoutedEventArgs e)
        {
            if (list.Count <= 0)
                return;

            System.Windows.Forms.FolderBrowserDialog openb = new System.Windows.Forms.FolderBrowserDialog();
            if (openb.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string mpath;
                if (openb.SelectedPath.IndexOf(EncodedText.Get(3562)) != openb.SelectedPath.Length - 1)
                {
                    mpath = openb.SelectedPath + EncodedText.Get(3562);
                }
                else
                {
                    mpath = openb.SelectedPath;
                }
                if (Directory.Exists(mpath))
                {
                    // Each frame is cut from the strip at its own rectangle and saved as its index
                    // followed by a fixed suffix.
                    for (int a = 0; a < list.Count; a++)
                    {
                        Bitmap obmp = new Bitmap((int)list[a].width, (int)list[a].height);
                        Graphics ogp = Graphics.FromImage(obmp);
                        ogp.DrawImage(sceneBmp, new System.Drawing.Rectangle(0, 0, list[a].width, list[a].height), new System.Drawing.Rectangle(list[a].x, list[a].y, list[a].width, list[a].height), System.Drawing.GraphicsUnit.Pixel);
                        obmp.Save(mpath + a.ToString() + EncodedText.Get(3592));
                    }
                    MessageBox.Show(RF.T("导出已完成。"), RF.T("提示"));
                    RF.openUrl(mpath);
                }
                else
                {
                    MessageBox.Show(RF.T("目录不存在"), RF.T("提示"));
                }
            }
        }

        /// <summary>
        /// Returns the header label, so the text includes the expanded or collapsed suffix set by
        /// open.
        /// </summary>
        public override string ToString()
        {
            return name.Content as string;
        }
    }
}
