/*
 * Shows one list of DAnimRect frames as a horizontal strip of iFAnimItem children, followed by an
 * add button, and passes their events up to the owner. init must run before any member that
 * touches ctrls or list, because it creates the child list and builds the strip. initList wires
 * each child's select, delete and update events to this control's handlers. The current choice is
 * kept in nowSelect and selectIndex and reported through onChangeSelect. New images arrive either
 * from the add button's file dialog or from files dropped on the border, and both paths hand a
 * path array to onDropFile.
 */
using GarneLix.Data;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using DragEventArgs = System.Windows.DragEventArgs;
using UserControl = System.Windows.Controls.UserControl;
using DataFormats = System.Windows.DataFormats;
using DragDropEffects = System.Windows.DragDropEffects;
using System.Windows.Markup;

namespace GarneLix.Contrl {

    public partial class iFAnimContrlARPGItem : UserControl
    {
        /// <summary>
        /// Array of frame lists, passed unchanged to every child's init.
        /// </summary>
        private List<DAnimRect>[] main;
        private List<DAnimRect> list;
        /// <summary>
        /// Children built in the same order as list, so ctrls[i] shows list[i] and selectIndex
        /// indexes both.
        /// </summary>
        private List<iFAnimItem> ctrls;
        public bool lockOpen;
        /// <summary>
        /// Both are -1 until one of the lockSize overloads sets them.
        /// </summary>
        public int lockWidth, lockHeight;
        /// <summary>
        /// Chooses the lockSize dimensions and is handed to each child at build time.
        /// </summary>
        private int type;
        /// <summary>
        /// Display flags from init, passed on to every child item.
        /// </summary>
        private bool sEff, sSound, sRect;
        public bool isSelect;
        public iFAnimItem nowSelect;
        public int selectIndex;
        /// <summary>
        /// Enabled state from setEnable; when false, presses on the background report the first
        /// entry instead.
        /// </summary>
        private bool eb;

        public event iFDelegate onChangeAnim;
        public event iFDelegateThis onChangeSelect;
        public event iFDelegateThis onDel;
        public event iFDelegateFile onDropFile;
        public event iFDelegateFile onUpdate;

        /// <summary>
        /// ctrls stays null here, so setSelect, cancelSelect and update need init to have run
        /// first.
        /// </summary>
        public iFAnimContrlARPGItem()
        {
            lockOpen = false;
            isSelect = false;
            eb = true;
            InitializeComponent();
            type = 0;
            lockHeight = -1;
            lockWidth =-1;
        }

        public List<DAnimRect> getList()
        {
            return list;
        }

        /// <summary>
        /// An in-range index selects that child. Any other index, or an empty strip, clears the
        /// selection through Ac_OnSelect1(null), which also raises onChangeSelect with index -1.
        /// </summary>
        public void setSelect(int index)
        {
            if (ctrls.Count > 0 && index >= 0 && index <= ctrls.Count - 1)
            {
                if (index < 0)
                {
                    return;
                }
                Ac_OnSelect1(ctrls[index]);
            }
            else
            {
                Ac_OnSelect1(null);
            }
        }

        /// <summary>
        /// Clears the highlight and resets the selection state like Ac_OnSelect1(null), but raises
        /// no onChangeSelect event.
        /// </summary>
        public void cancelSelect()
        {
            for (int i = 0; i < ctrls.Count; i++)
            {
                if (ctrls[i].isSelect)
                {
                    ctrls[i].Selelct(false);
                }
            }

            nowSelect = null;
            selectIndex = -1;
        }

        /// <summary>
        /// Sizes are multiples of the project block size. With blockSize 32, type 0 gives 32 by 32,
        /// type 1 gives 256 by 192 and type 2 gives 96 by 96. A type not listed leaves the previous
        /// lock values in place.
        /// </summary>
        public void lockSize(int type)
        {
            this.type = type;
            if (type == 0)
            {
                lockWidth = Root.RV.NowProject.blockSize;
                lockHeight = Root.RV.NowProject.blockSize;
            }
            else if (type == 1)
            {
                lockWidth = Root.RV.NowProject.blockSize *8;
                lockHeight = Root.RV.NowProject.blockSize*6;
            }
            else if (type == 2)
            {
                lockWidth = Root.RV.NowProject.blockSize*3;
                lockHeight = Root.RV.NowProject.blockSize * 3;
            }else if (type == 10)
            {
                // Type 10 uses a fixed value that does not depend on the block size.
                lockWidth = 332288;
                lockHeight = 332288;
            }
        }

        public void lockSize(int w,int h)
        {
            lockWidth = w;
            lockHeight = h;
        }

        /// <summary>
        /// Calling init again replaces ctrls with a new list and rebuilds the whole strip from the
        /// given list.
        /// </summary>
        public void init(List<DAnimRect>[] main,List<DAnimRect> list, BitmapImage bmp, int type,string titlename, bool isShowEff = false, bool isShowSound = false, bool isShowRect = true)
        {
            title.Content = titlename;
            ctrls = new List<iFAnimItem>();

            this.main = main;
            this.list = list;

            this.type = type;
            sEff = isShowEff;
            sSound = isShowSound;
            sRect = isShowRect;

            initList(bmp);
        }

        /// <summary>
        /// Both the child list and the visual children are cleared first, so a rebuild leaves no
        /// stale items.
        /// </summary>
        private void initList(BitmapImage bmp)
        {
            ctrls.Clear();
            animCtrl.Children.Clear();
            for (int i = 0;i< list.Count;i++)
            {
                iFAnimItem item = new iFAnimItem();
                item.OnSelect += Ac_OnSelect1;
                item.OnDel += Ac_OnDel;
                item.onUpdate += Ac_onUpdate;
                item.init(type, main,  list, list[i], bmp, i, sEff, sSound, sRect);
                ctrls.Add(item);
                animCtrl.Children.Add(item);
            }
            // The add button goes in after the loop so it always sits at the end of the strip.
            makerAddItem();
            // The help hint is visible only when there are no frames.
            help.Visibility = list.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Ac_onUpdate(iFAnimItem anim)
        {
            // Forwards a child's change with a null file array, so handlers of onUpdate must
            // accept null.
            onUpdate?.Invoke(this, null);
        }

        public void update()
        {
            for (int a = 0; a < ctrls.Count; a++)
            {
                ctrls[a].update();
            }
        }

        private void Ac_OnDel(iFAnimItem anim)
        {
            // Only reports the request with index -1; removing the item from list or ctrls is left
            // to the handler.
            onDel?.Invoke(this, anim, anim.data,-1);
        }

        private void makerAddItem()
        {
            // Stores the add icon in the cache under the key "AddPNG" and reads it back by that
            // key on the next line.
            Root.RF.SetCacahe(new GarneLix.Root.RC("pack://application:,,,/garneLix;component/Image/Add.png"), "AddPNG");
            Rectangle r = new Rectangle();
            ImageBrush bs = new ImageBrush();
            bs.ImageSource = (ImageSource)Root.RF.CacheGet("AddPNG", false);
            r.Fill = bs;
            r.Width = 50;
            r.Height = 50;
            r.Margin = new Thickness(5, 0, 5, 0);
            r.MouseDown += R_MouseDown;
            animCtrl.Children.Add(r);
        }

        /// <summary>
        /// Opens a multi-select dialog limited to .png files. Cancelling raises nothing.
        /// </summary>
        private void R_MouseDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog opfiledialog = new System.Windows.Forms.OpenFileDialog();
            opfiledialog.Filter = Root.RF.T("图片文件")+ "(*.png)|*.png";//设置要选择的文件的类型
            opfiledialog.Multiselect = true;
            if (opfiledialog.ShowDialog() == DialogResult.OK)
            {
                string[] r = opfiledialog.FileNames;
                onDropFile?.Invoke(this, r);
            }
        }

        /// <summary>
        /// Every selected child is deselected first. For a non-null item, its position is found by
        /// reference. For example, clicking the third child sets selectIndex to 2 and reports
        /// list[2].
        /// </summary>
        private void Ac_OnSelect1(iFAnimItem anim)
        {
            if (anim == null)
            {
                for (int i = 0; i < ctrls.Count; i++)
                {
                    if (ctrls[i].isSelect)
                        ctrls[i].Selelct(false);
                }
                nowSelect = null;
                selectIndex = -1;
                onChangeSelect?.Invoke(this, anim,null,-1);
            }else
            {
                for (int i = 0; i < ctrls.Count; i++)
                {
                    if (ctrls[i].isSelect)
                        ctrls[i].Selelct(false);
                    if (anim == ctrls[i])
                    {
                        selectIndex = i;
                    }
                }
                anim.Selelct(true);
                nowSelect = anim;
                onChangeSelect?.Invoke(this, anim, list[selectIndex], selectIndex);
            }     
        }

        /// <summary>
        /// The dropped data is a general Array, so each entry is turned into a string path before
        /// it is raised through onDropFile.
        /// </summary>
        private void Border_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                Array fileNames = (Array)e.Data.GetData(DataFormats.FileDrop);
                int iLength = fileNames.Length;
                string[] r = new string[iLength];
                for (int i = 0; i < iLength; i++)
                {
                    r[i] = fileNames.GetValue(i).ToString();
                }
                onDropFile?.Invoke(this, r);
            }
        }

        /// <summary>
        /// Only file drops show an allowed effect when the drag enters.
        /// </summary>
        private void Border_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))  //判断拖放事件中的数据是否是所需的类型（文件格式）
            {
                e.Effects = DragDropEffects.All;  //设置拖放效果为所有效果
            }
            else
            {
                e.Effects = DragDropEffects.None;  //否则不允许被拖放
            }
        }

        private void Border_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.All;
        }

        /// <summary>
        /// Selected draws a white background and unselected draws light grey. Deselecting also
        /// clears the child selection through cancelSelect.
        /// </summary>
        public void select(bool b, int index = 0)
        {
            if (b)
            {
                isSelect = true;
                back.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            }else
            {
                isSelect = false;
                back.Background = new SolidColorBrush(Color.FromArgb(255, 238, 238, 238));
                cancelSelect();
            }
        }

        public void setEnable(bool b)
        {
            eb = b;
            animCtrl.IsEnabled = b;
        }

        /// <summary>
        /// The preview event fires before the children see the press. While setEnable(false) has
        /// disabled the strip, this reports nowSelect with list[0] and index 0.
        /// </summary>
        private void back_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!eb&& list.Count>0)
            {
                onChangeSelect?.Invoke(this, nowSelect, list[0],0);
            }
        }

        /// <summary>
        /// Same background change as the other overload, but the child selection is left as it is
        /// when deselecting.
        /// </summary>
        public  void select(bool b, iFAnimItem anim)
        {
            if (b)
            {
                isSelect = true;
                back.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            }
            else
            {
                isSelect = false;
                back.Background = new SolidColorBrush(Color.FromArgb(255, 238, 238, 238));
            }
        }

        public delegate void iFDelegate(System.Drawing.Bitmap bmp);
        public delegate void iFDelegateFile(iFAnimContrlARPGItem ac, string[] files);
        /// <summary>
        /// Signature for the selection and delete events: the sender, the item, its frame and its
        /// index, with -1 where no index applies.
        /// </summary>
        public delegate void iFDelegateThis(iFAnimContrlARPGItem ac, iFAnimItem item, DAnimRect aniim,int index);
    }

}
