/*
 * Edits a DUIBar's settings in a WPF property panel: two image paths, the value mode, min/max
 * texts or value references, the move direction and a preview number. When the control loads, it
 * sets the section titles and passes the same data to baseRoot and basePlane. It then fills the
 * inputs through init and only afterwards sets isInit, so the change handlers begin writing back.
 * Each handler writes into the shared data object, usually calls win.edit(), and forwards the
 * change to ubase when it is a UScrollBar.
 */
using GarneLix.Data;
using GarneLix.SelfUI.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Root = GarneLix.Root;
using Contrl = GarneLix.Contrl;
using window = GarneLix.window;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// PlaneBar.xaml 的交互逻辑
    /// </summary>
    public partial class PlaneBar : UserControl
    {
        DUIBar data;
        WUIMain win;
        List<DUICtrlBase> ctrls;
        /// <summary>
        /// Stays false until UserControl_Loaded finishes. The text, selection and number handlers
        /// return early while it is false, so values assigned by init are not written back as
        /// edits.
        /// </summary>
        bool isInit;
        /// <summary>
        /// When true, Loaded does not subscribe to win.t1.onMoveCtrl.
        /// </summary>
        bool isCtrl;
        GarneLix.SelfUI.ctrl.UBase ubase = null;
        public PlaneBar(DUIBar data, WUIMain win, List<DUICtrlBase> ctrls, GarneLix.SelfUI.ctrl.UBase ubase, bool isCtrl = false)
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
            pic.Title = Root.RF.T("图片资源");
            pic.Elemnt = pic_g;
            bar.Title = Root.RF.T("滚动条");
            bar.Elemnt = bar_g;


            // Both value selectors get listType 1 before init calls their init.
            min_v.listType = 1;
            max_v.listType = 1;

            baseRoot.setData(this.data, this.win, ctrls, ubase);
            basePlane.setData(data, win, ctrls, ubase, false);
            basePlane.CloseAngle();
            // Runs while isInit is still false.
            init();
            if (isCtrl)
            {

            }
            else
            {
                // Each time t1 raises onMoveCtrl, basePlane re-reads its point from data.
                win.t1.onMoveCtrl += T1_onMoveCtrl;
            }
            isInit = true;
        }

        /// <summary>
        /// Handler for win.t1.onMoveCtrl, subscribed in Loaded only when isCtrl is false.
        /// </summary>
        private void T1_onMoveCtrl()
        {
            basePlane.updatePointForData();
        }

        /// <summary>
        /// 设置初始化信息
        /// </summary>
        public void init()
        {
            back_image.setText(data.pic1);
            top_image.setText(data.pic2);

            // userValue 0 checks p1; any other value checks p2.
            if (data.userValue == 0)
                p1.IsChecked = true;
            else
                p2.IsChecked = true;

            min_s.Text = data.min;
            max_s.Text = data.max;

            // The stored ids are resolved through Root.RF.FindValue before the selectors are
            // filled.
            min_v.init(Root.RF.FindValue(data.minValue));
            max_v.init(Root.RF.FindValue(data.maxValue));
            

            // data.dir is used directly as the combo box index; moveDir_SelectionChanged stores
            // the index back as a short.
            moveDir.SelectedIndex = data.dir;
            p_num.Value = data.previewValue;
        }


        private void back_image_onClick(object obj)
        {

            // Opens the resource picker modally over the owning window, passing whether pic1 is
            // currently non-empty and the current path.
            window.WResSelect wsl = new window.WResSelect(7, data.pic1 != "", -1, data.pic1);
            wsl.Owner = Window.GetWindow(this);
            var rs = wsl.ShowDialog();
            if (rs == true)
            {
                // Strips the work path prefix so the stored path is relative, e.g. WorkPath
                // "C:/proj" and selection "C:/proj/img/a.png" give "img/a.png".
                data.pic1 = (wsl.SelectItem as string).Replace(Root.RV.WorkPath + "/", "");
                back_image.setText(data.pic1);
                win.edit();
            }
            else
            {
                // A dialog that is not confirmed but has isDel set clears the path.
                if (wsl.isDel)
                {
                    data.pic1 = "";
                    back_image.setText(data.pic1);
                    win.edit();
                }
            }

            // Runs whether or not the dialog changed anything, rebuilding the full path from
            // WorkPath and the current pic1 to reload the preview bitmap.
            if (ubase is SelfUI.ctrl.UScrollBar)
            {
                SelfUI.ctrl.UScrollBar u = ubase as SelfUI.ctrl.UScrollBar;
                System.Drawing.Bitmap rs_b = Root.RF.LoadBitmap(Root.RV.WorkPath + "/" + data.pic1);
                u.setBitamp1(rs_b);
            }

            // After the background image handling, basePlane recomputes its point.
            basePlane.updatePoint();
        }
        private void top_image_onClick(object obj)
        {

            // Same flow as back_image_onClick, but for pic2 and without the final basePlane
            // update.
            window.WResSelect wsl = new window.WResSelect(7, data.pic2 != "", -1, data.pic2);
            wsl.Owner = Window.GetWindow(this);
            var rs = wsl.ShowDialog();
            if (rs == true)
            {
                data.pic2 = (wsl.SelectItem as string).Replace(Root.RV.WorkPath + "/", "");
                top_image.setText(data.pic2);
                win.edit();
            }
            else
            {
                if (wsl.isDel)
                {
                    data.pic2 = "";
                    top_image.setText(data.pic2);
                    win.edit();
                }
            }

            // The scroll bar receives the second image through setBitamp2.
            if (ubase is SelfUI.ctrl.UScrollBar)
            {
                SelfUI.ctrl.UScrollBar u = ubase as SelfUI.ctrl.UScrollBar;
                System.Drawing.Bitmap rs_b = Root.RF.LoadBitmap(Root.RV.WorkPath + "/" + data.pic2);
                u.setBitamp2(rs_b);
            }
        }
        private void p1_Checked(object sender, RoutedEventArgs e)
        {
            // Disables all four inputs, then re-enables the pair for the chosen mode: p1 enables
            // the value references (userValue 0); otherwise the literal min/max texts are enabled
            // (userValue 1).
            max_v.IsEnabled = min_s.IsEnabled = max_s.IsEnabled = min_v.IsEnabled = false;
            if (p1.IsChecked == true)
            {
                min_v.IsEnabled = max_v.IsEnabled = true;
                data.userValue = 0;
            }
            else
            {
                min_s.IsEnabled = max_s.IsEnabled = true;
                data.userValue = 1;
            }
            win.edit();
        }

        private void min_v_onSelect(object obj)
        {

            // Anything that is not a DValue, including null, is ignored.
            DValue dv = obj as DValue;
            if (dv != null)
            {
                data.minValue = dv.id;
                win.edit();
            }
        }

        private void max_v_onSelect(object obj)
        {
            DValue dv = obj as DValue;
            if (dv != null)
            {
                data.maxValue = dv.id;
                win.edit();
            }
        }

        private void min_s_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isInit) return;
            // Stores the raw text unparsed.
            data.min = min_s.Text;
            win.edit();
        }

        private void max_s_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isInit) return;
            data.max = max_s.Text;
            win.edit();
        }

        private void moveDir_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected; that case is skipped so it is never
            // stored as a direction.
            if (!isInit || moveDir.SelectedIndex < 0) return;
            data.dir = (short)moveDir.SelectedIndex;

            if (ubase is SelfUI.ctrl.UScrollBar)
            {
                SelfUI.ctrl.UScrollBar u = ubase as SelfUI.ctrl.UScrollBar;
                // The scroll bar preview switches to the new direction immediately.
                u.setType(data.dir);
            }

            win.edit();
        }

        private void p_num_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (!isInit) return;
            // The number box value is cast to short and sent to the scroll bar preview through
            // setNum.
            data.previewValue = (short)p_num.Value;

            if (ubase is SelfUI.ctrl.UScrollBar)
            {
                SelfUI.ctrl.UScrollBar u = ubase as SelfUI.ctrl.UScrollBar;
                u.setNum(data.previewValue);
            }
        }
    }
}
