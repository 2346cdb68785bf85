/*
 * Editor panel for a DUIAutoPic object: it shows the picture path, the mode choice and the zsize,
 * x1, x2, y1, y2, width and height numbers, and writes each edit straight back into that object.
 * On load it hands the same data to the shared baseRoot and basePlane editors, copies the values
 * into the controls through init, and only then sets isInit so the value-changed handlers stop
 * ignoring input. Each numeric change and each picture pick rebuilds the preview bitmap with
 * USprite.getAutoPic when ubase is a USprite, and edits then call win.edit() to mark the window as
 * changed.
 */
using GarneLix.SelfUI.Data;
using GarneLix;
using GarneLix.window;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Contrl = GarneLix.Contrl;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// PlaneAutoPic.xaml 的交互逻辑
    /// </summary>
    public partial class PlaneAutoPic : UserControl
    {
        DUIAutoPic data;
        WUIMain win;
        List<DUICtrlBase> ctrls;
        /// <summary>
        /// Stays false until Loaded has run init, so values pushed into the controls during
        /// population are not copied back into data and do not rebuild the bitmap.
        /// </summary>
        bool isInit;
        /// <summary>
        /// Fixed at construction; when false, Loaded subscribes to win.t1.onMoveCtrl so the plane
        /// editor follows control moves.
        /// </summary>
        bool isCtrl;
        UBase ubase;
        public PlaneAutoPic(DUIAutoPic data, WUIMain win, List<DUICtrlBase> ctrls, UBase ubase, bool isCtrl = false)
        {
            InitializeComponent();
            this.data = data;
            this.win = win;
            this.ctrls = ctrls;
            this.ubase = ubase;
            this.isCtrl = isCtrl;
            isInit = false;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            autoPic.Title = Root.RF.T("自动跳图");
            autoPic.Elemnt = autoPic_g;
            size.Title = Root.RF.T("尺寸");
            size.Elemnt = size_g;
            baseRoot.setData(data, win, ctrls, ubase);
            basePlane.setData(data, win, ctrls, ubase, false);
            // Angle and zoom editing are switched off in the plane editor for this element.
            basePlane.CloseAngle();
            basePlane.CloseZoom();
            // init must run before isInit becomes true: assigning Value to the number boxes can
            // fire their OnValueChanged handlers, and the guard makes those calls return early.
            init();
            isInit = true;

            if (isCtrl)
            {
                
            }
            else
            {
                win.t1.onMoveCtrl += T1_onMoveCtrl;
            }
        }

        private void T1_onMoveCtrl()
        {
            // Re-reads the moved control's position into basePlane whenever win.t1 reports a move.
            basePlane.updatePointForData();
        }

        //更新UI
        public void init()
        {
            //base
            image.setText(data.pic);
            // fuc 0 checks p1 and any other value checks p2; p1_Checked then enables z_size or the
            // x1, x2, y1, y2 boxes to match.
            if (data.fuc == 0)
                p1.IsChecked = true;
            else
                p2.IsChecked = true;
            z_size.Value = data.zsize;
            x1.Value = data.x1;
            x2.Value = data.x2;
            y1.Value = data.y1;
            y2.Value = data.y2;

            w_num.Value = data.width;
            h_num.Value = data.height;
        }

        private void image_onClick(object obj)
        {
            // Opens the resource picker with the current picture passed in; the second argument is
            // true only when a picture is already set.
            WResSelect win2 = new WResSelect(7, data.pic != "", -1, data.pic);
            win2.Owner = Window.GetWindow(this);
            if (win2.ShowDialog() == true)
            {
                // The chosen full path is stored relative to the work folder by removing WorkPath
                // plus a backslash, e.g. WorkPath W and pick W\img\a.png store img\a.png.
                data.pic = (win2.SelectItem as string).Replace(Root.RV.WorkPath + @"\",
                    "");
                image.setText(data.pic);
                win.edit();
            }
            else
            {
                // Closing the picker with its delete flag set clears the picture instead of
                // keeping it.
                if (win2.isDel)
                {
                    data.pic = "";
                    image.setText(data.pic);
                    win.edit();
                }
            }
            // The preview is rebuilt after every picker close, including a plain cancel, from
            // whatever data now holds.
            if (ubase is USprite)
            {
                USprite s = ubase as USprite;
                System.Drawing.Bitmap image = USprite.getAutoPic(data);
                s.setBitmap(image);
            }
        }

        private void p1_Checked(object sender, RoutedEventArgs e)
        {
            // All five boxes are disabled first and then one group is re-enabled: p1 checked gives
            // z_size and fuc 0, otherwise x1, x2, y1, y2 and fuc 1.
            x1.IsEnabled = x2.IsEnabled = y1.IsEnabled = y2.IsEnabled = z_size.IsEnabled = false;
            if (p1.IsChecked == true)
            {
                z_size.IsEnabled = true;
                data.fuc = 0;
            }
            else
            {
                x1.IsEnabled = x2.IsEnabled = y1.IsEnabled = y2.IsEnabled =  true;
                data.fuc = 1;
            }
        }

        private void z_size_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;
            // Pattern shared by every number box: store the cast value, rebuild the bitmap from
            // the whole data object, free the sprite's old bitmap before setting the new one, then
            // mark the window edited.
            data.zsize = (int)z_size.Value;
            if (ubase is USprite)
            {
                USprite s = ubase as USprite;
                System.Drawing.Bitmap image = USprite.getAutoPic(data);
                s.disposeBitmap();
                s.setBitmap(image);
            }
            win.edit();
        }

        private void x1_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;
            data.x1 = (int)x1.Value;
            if (ubase is USprite)
            {
                USprite s = ubase as USprite;
                System.Drawing.Bitmap image = USprite.getAutoPic(data);
                s.disposeBitmap();
                s.setBitmap(image);
            }
            win.edit();
        }

        private void x2_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;
            data.x2 = (int)x2.Value;
            if (ubase is USprite)
            {
                USprite s = ubase as USprite;
                System.Drawing.Bitmap image = USprite.getAutoPic(data);
                s.disposeBitmap();
                s.setBitmap(image);
            }
            win.edit();
        }

        private void y1_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;
            data.y1 = (int)y1.Value;
            if (ubase is USprite)
            {
                USprite s = ubase as USprite;
                System.Drawing.Bitmap image = USprite.getAutoPic(data);
                s.disposeBitmap();
                s.setBitmap(image);
            }
            win.edit();
        }

        private void y2_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;
            data.y2 = (int)y2.Value;
            if (ubase is USprite)
            {
                USprite s = ubase as USprite;
                System.Drawing.Bitmap image = USprite.getAutoPic(data);
                s.disposeBitmap();
                s.setBitmap(image);
            }
            win.edit();
        }

        private void w_num_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;
            data.width = (int)w_num.Value;
            if (ubase is USprite)
            {
                USprite s = ubase as USprite;
                System.Drawing.Bitmap image = USprite.getAutoPic(data);
                s.disposeBitmap();
                s.setBitmap(image);
            }
            win.edit();
        }

        private void h_num_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (!isInit)
                return;
            // Width and height take the same rebuild path, so a size change redraws the sprite
            // preview at once.
            data.height = (int)h_num.Value;
            if (ubase is USprite)
            {
                USprite s = ubase as USprite;
                System.Drawing.Bitmap image = USprite.getAutoPic(data);
                s.disposeBitmap();
                s.setBitmap(image);
            }
            win.edit();
        }
    }
}
