/*
 * Edits a DUIView: its width and height, clip style, and movement flags and direction. Loaded
 * fills the widgets from the model, closes basePlane's other and zoom parts, and passes the shared
 * references to baseRoot and basePlane. Each handler writes its widget value into data and calls
 * win.edit(). The size and style handlers also use ubase as a UViewport, updating its size and
 * re-running setClip with data.type.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarneLix;
using GarneLix.Root;
using GarneLix.Contrl;
using GarneLix.SelfUI.Data;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// PlaneView.xaml 的交互逻辑
    /// </summary>
    public partial class PlaneView : UserControl
    {
        DUIView data;
        WUIMain win;
        List<DUICtrlBase> ctrls;
        bool isInit,isCtrl;
        UBase ubase;

        public PlaneView(DUIView data, WUIMain win, List<DUICtrlBase> ctrls, UBase ubase, bool isCtrl = false)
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
            pic.Title = RF.T("窗口视图");
            pic.Elemnt = pic_g;

            move.Title = RF.T("移动视图");
            move.Elemnt = move_g;
            isInit = true;

            baseRoot.setData(data, win, ctrls, ubase);
            basePlane.CloseOther();
            basePlane.CloseZoom();
            basePlane.setData(data, win, ctrls, ubase,false);

            init();

            if (isCtrl)
            {

            }
            else
            {
                // When not in ctrl mode, moving the control in the main window makes basePlane
                // re-read its position from data.
                win.t1.onMoveCtrl += T1_onMoveCtrl;
            }
        }

        private void T1_onMoveCtrl()
        {
            basePlane.updatePointForData();
        }

        public void init()
        {
            w_num.Value = data.width;
            h_num.Value = data.height;

            style.SelectedIndex = data.type;
            isMove.IsChecked = data.isMove;
            isAuto.IsChecked = data.isAutoMove;
            moveDir.SelectedIndex = data.dir;
        }

        private void moveDir_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 from a cleared selection is ignored so it never reaches data.dir.
            if (moveDir.SelectedIndex < 0) return;
            data.dir = moveDir.SelectedIndex;
            win.edit();
        }

        private void isAuto_Click(object sender, RoutedEventArgs e)
        {
            data.isAutoMove = isAuto.IsChecked == true;
            win.edit();
        }

        private void isMove_Click(object sender, RoutedEventArgs e)
        {
            data.isMove = isMove.IsChecked == true;
            win.edit();

        }

        private void style_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (style.SelectedIndex < 0) return;

            // The new style is stored first and then passed to setClip so the viewport's clipping
            // follows it.
            UViewport v = ubase as UViewport;

            data.type = style.SelectedIndex;
            v.setClip(data.type);
            win.edit();
        }

        private void h_num_OnValueChanged(iFNumberBox sender)
        {
            UViewport v = ubase as UViewport;
            // One assignment updates both the model and the viewport height; setClip is then
            // re-run with the current type and basePlane refreshed.
            v.Height =data.height= (int)h_num.Value;
            v.setClip(data.type);
            basePlane.updatePoint();
            win.edit();
        }

        private void w_num_OnValueChanged(iFNumberBox sender)
        {
            UViewport v = ubase as UViewport;
            // Same as the height handler for the width.
            v.Width = data.width = (int)w_num.Value;
            v.setClip(data.type);
            basePlane.updatePoint();
            win.edit();
        }
    }

}
