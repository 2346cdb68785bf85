/*
 * A WPF item that shows one animation frame as a thumbnail cut from a shared bitmap, with its
 * frame number, display time, collision-rect mode, effective flag and an optional sound. The host
 * calls init first; that stores the frame data, the surrounding frame lists and the bitmap, then
 * fills every control from them. Edits from the menus, the number box, the check box and the
 * dialogs are written straight into the data object. Clicks, deletion and rect changes are passed
 * back to the host through the OnSelect, OnDel and onUpdate events.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarneLix.Data;
namespace GarneLix.Contrl
{
    /// <summary>
    /// AnimItem.xaml 的交互逻辑
    /// </summary>
    public partial class iFAnimItem : UserControl
    {
        /// <summary>
        /// Shared signature for all three events; the handler receives the item that raised it.
        /// </summary>
        public delegate void iFDelegate(iFAnimItem anim);

        public event iFDelegate OnSelect;									// 点击的事件
        public event iFDelegate OnDel;											// 删除的事件
        public event iFDelegate onUpdate;										// 矩形更新的事件

        public DAnimRect data;															// 动画的数据

        private BitmapImage bi;															// 图片的资源
        public bool isSelect;																// 是否被选中
        /// <summary>
        /// Position of this frame inside list; setRect_Click reads the frame before it from list.
        /// </summary>
        private int nowIndex;																// 当前的下标

        /// <summary>
        /// Selects the crop rule in setImage: 0 uses the frame's own rectangle, while 1 and 2 cut
        /// one blockSize cell at fixed offsets.
        /// </summary>
        private int type;																		// 动画的类型 ,决定这个显示的是什么东西的图片
        private List<DAnimRect>[] main;											// 全部的动画
        private List<DAnimRect> list;												// 一个角色动画的集合

        public iFAnimItem()
        {
            InitializeComponent();
            // Value changes and Enter both commit through selectTime, so either way of editing the
            // box stores the time.
            timeText.OnValueChanged += TimeText_OnValueChanged;
            timeText.OnEnter += TimeText_OnEnter;
        }

        private void TimeText_OnValueChanged(iFNumberBox sender)
        {
            selectTime((int)timeText.Value);
            this.Focusable = true;
        }

        private void TimeText_OnEnter(iFNumberBox sender)
        {
            selectTime((int)timeText.Value);
            this.Focusable = true;
        }

        /// <summary>
        /// 做初始化
        /// </summary>
        public void init(int type, List<DAnimRect>[] main, List<DAnimRect> list, DAnimRect data, BitmapImage bmp, int index,bool showEff =false,bool showSound=false,bool showRect=false)
        {
            this.data = data;
            this.bi = bmp;
            this.nowIndex = index;
            indexItem.Content = index.ToString();
            this.type = type;
            this.list = list;
            this.main = main;
            setTime(this.data.time);
            setImage();
            effGrid.Visibility = showEff ? Visibility.Visible: Visibility.Hidden;
            setRect.Visibility= showRect ? Visibility.Visible : Visibility.Hidden;
            ceff.IsChecked = data.effective;
            soundButton.Visibility = showSound ? Visibility.Visible : Visibility.Collapsed;
            // The rect dialog needs the thumbnail's image source, so it stays disabled when there
            // is no bitmap.
            setRect.IsEnabled = bmp == null ? false : true;
            setRect.Content = data.collisionRect.auto ? "自动" : "自定义";
            // The sound icon depends only on whether data.sound is empty; the tooltip is set only
            // when a sound exists.
            if(data.sound!= "")
            {
                soundButton.ToolTip = data.sound;
                soundImage.Source = Root.RF.loadBitmapFormApp("/GarneLix.png");
            }
            else
            {
                soundImage.Source = Root.RF.loadBitmapFormApp("/GarneLix_sound.png");
            }
        }

        public void setTime(int time)
        {
            // A time of 0 is shown with the automatic label instead of a number.
            if(time== 0)
            {
                timeItem.Header = "自动    " + Root.RF.T("秒");
            }
            else
            {
                timeItem.Header = time.ToString() + "." + Root.RF.T("秒");
            }
        }

        /// <summary>
        /// 设置图片
        /// </summary>
        public void setImage()
        {
            // Without a bitmap the method returns early and leaves the previous Fill unchanged.
            setRect.IsEnabled = bi == null ? false : true;
            if (bi == null)
                return;
            BitmapImage bmp = bi;
            ImageBrush imgb = new ImageBrush();
            imgb.ImageSource = bmp;
            imgb.ViewboxUnits = BrushMappingMode.RelativeToBoundingBox;

            if (this.type == 0)
            {
                // The Viewbox is relative to the bitmap, so pixel values are divided by its size;
                // for example x 64 on a 256-wide image gives 0.25.
                imgb.Viewbox = new Rect((double)this.data.x / (double)bmp.PixelWidth, //设置图片显示部分位置
                                          (double)this.data.y / (double)bmp.PixelHeight,
                                          (double)this.data.width / (double)bmp.PixelWidth,
                                          (double)this.data.height / (double)bmp.PixelHeight);
                double width = this.data.width;
                double height = this.data.height;
                // Scales to fit 80 wide or 70 high while keeping the aspect ratio: 160×100 gives a
                // factor of 0.5 and shows 80×50; 100×140 gives 0.5 and shows 50×70. 80×60 fits and
                // is left as is.
                if (width >= height && width > 80)
                {
                    double bl = 80.0 / (this.data.width * 1.0);
                    width = this.data.width * bl;
                    height = this.data.height * bl;
                }
                else if (height >= width && height > 70)
                {
                    double bl = 70.0 / (this.data.height * 1.0);
                    width = this.data.width * bl;
                    height = this.data.height * bl;
                }
                imageRect.Width = width;
                imageRect.Height = height;
            }
            else if (this.type == 1)
            {
                // With blockSize 32 and the frame at (0,0), the 32×32 cell starts at pixel
                // (128,64).
                imgb.Viewbox = new Rect((double)(this.data.x + Root.RV.NowProject.blockSize * 4) / (double)bmp.PixelWidth, //设置图片显示部分位置
                                          (double)(this.data.y + Root.RV.NowProject.blockSize * 2) / (double)bmp.PixelHeight,
                                          (double)Root.RV.NowProject.blockSize / (double)bmp.PixelWidth,
                                          (double)Root.RV.NowProject.blockSize / (double)bmp.PixelHeight);
                imageRect.Width = Root.RV.NowProject.blockSize;
                imageRect.Height = Root.RV.NowProject.blockSize;
            }
            else if (this.type == 2)
            {
                // Same as type 1, but the cell is shifted one block to the right with no vertical
                // shift.
                imgb.Viewbox = new Rect((double)(this.data.x + Root.RV.NowProject.blockSize) / (double)bmp.PixelWidth, //设置图片显示部分位置
                                          (double)(this.data.y) / (double)bmp.PixelHeight,
                                          (double)Root.RV.NowProject.blockSize / (double)bmp.PixelWidth,
                                          (double)Root.RV.NowProject.blockSize / (double)bmp.PixelHeight);
                imageRect.Width =Root.RV.NowProject.blockSize;
                imageRect.Height = Root.RV.NowProject.blockSize;
            }

            imageRect.Fill = imgb;                                  //小图展示
        }

        /// <summary>
        /// 选中或者取消
        /// </summary>
        public void Selelct(bool select)
        {
            isSelect = select;
            if (isSelect)
            {
                Opacity = 1;
            }
            else
            {
                Opacity = 0.6;
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The preset menu items write fixed times; 0 means automatic in setTime.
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

        /// <summary>
        /// Writes the time into the frame data first, then refreshes the header from that stored
        /// value.
        /// </summary>
        private void selectTime(int time)
        {
            data.time = time;
            setTime(data.time);
        }



        /// <summary>
        /// 点击选中
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)        //item被点击则触发OnSelect事件
        {
            // Only a pressed left button counts as a selection.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (OnSelect != null)
                    OnSelect(this);
            }
        }


        
        /// <summary>
        /// 碰撞点击
        /// </summary>
        private void ceff_Click(object sender, RoutedEventArgs e)
        {
            // Stores the check state, then raises OnSelect so the toggle also selects this item.
            data.effective = ceff.IsChecked.Value;
            if (OnSelect != null)
                OnSelect(this);
        }

        private void Button_Click(object sender, RoutedEventArgs e)                            //音效点击按钮
        {
            GarneLix.window.WMusicSelect window = new GarneLix.window.WMusicSelect(data.sound, data.volume,data.sound != "");
            window.Owner = Window.GetWindow(this);
            if (window.ShowDialog() == true)
            {
                // On OK the work-path prefix and its backslash are removed, so the sound is stored
                // relative to the work path.
                data.sound = window.SelectItem.Replace(Root.RV.WorkPath + "\\", "");
                data.volume = (short)window.SelectVolume;
                soundImage.Source = Root.RF.loadBitmapFormApp("/GarneLix.png");
            }
            else
            {
                // If the dialog is cancelled without deleting, the existing sound and volume are
                // kept.
                if(window.isDel)
                {
                    data.sound = "";
                    soundImage.Source = Root.RF.loadBitmapFormApp("/GarneLix_sound.png");
                }
            }
        }

        private void timeItem_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The four handlers below copy the stored time into the number box each time the menu
            // opens or is clicked, so it never shows an older value.
            timeText.Value = data.time;
        }

        private void menus_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            timeText.Value = data.time;
        }

        private void menus_MouseDown(object sender, MouseButtonEventArgs e)
        {
            timeText.Value = data.time;
        }

        private void menus_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            timeText.Value = data.time;
        }

        
        private void setRect_Click(object sender, RoutedEventArgs e)
        {
            ImageBrush imgb = imageRect.Fill as ImageBrush;
            // The first frame (nowIndex 0) has no previous frame and passes null. Otherwise
            // list[nowIndex - 1] is used, so nowIndex must stay within list. The image source
            // comes from the Fill set by setImage.
            GarneLix.window.WSetAnimRect window = new GarneLix.window.WSetAnimRect(data, nowIndex <=0 ?null:list[nowIndex - 1], imgb.ImageSource,list,main);
            window.Owner = Window.GetWindow(this);
            window.ShowDialog();
            // The label and onUpdate run however the dialog was closed, because the dialog may
            // have changed data.collisionRect.
            setRect.Content = data.collisionRect.auto ? "自动" : "自定义";
            if (onUpdate != null)
                onUpdate(this);
        }

        /// <summary>
        /// Lets the host refresh the rect label after it changes collisionRect outside this item.
        /// </summary>
        public void update()
        {
            setRect.Content = data.collisionRect.auto ? "自动" : "自定义";
        }

        private void delButton_Click(object sender, RoutedEventArgs e)
        {
            // Only notifies the host; the item does not remove itself or its data.
            if(OnDel != null)
            {
                OnDel(this);
            }
        }

    }
}
