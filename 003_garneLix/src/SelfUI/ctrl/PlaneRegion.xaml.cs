/*
 * Edits a region element in a WPF panel. On load it binds the shared root and position sub-panels
 * and five event sub-panels to the region data, then copies the stored numbers into the boxes. The
 * change handlers then write width, height and long-press time back to the data, resize the
 * preview sprite when there is one, refresh the position panel and call win.edit().
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// PlaneRegion.xaml 的交互逻辑
    /// </summary>
    public partial class PlaneRegion : UserControl
    {
        Data.DUIRegion data;
        WUIMain win;
        List<Data.DUICtrlBase> ctrls;
        /// <summary>
        /// Stays false until UserControl_Loaded has filled the boxes, so the value-change handlers
        /// ignore the changes that init() itself causes.
        /// </summary>
        bool isInit;
        /// <summary>
        /// When true, UserControl_Loaded skips subscribing to win.t1.onMoveCtrl.
        /// </summary>
        bool isCtrl;
        UBase ubase;
        public PlaneRegion(Data.DUIRegion data, WUIMain win, List<Data.DUICtrlBase> ctrls, UBase ubase, bool isCtrl = false)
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
            baseRoot.setData(data, win, ctrls, ubase);
            basePlane.setData(data, win, ctrls, ubase,false);
            basePlane.CloseOther();
            basePlane.CloseZoom();
            //手写数据初始化
            region.Title = GarneLix.Root.RF.T("350");
            region.Elemnt = region_g;
            hover.Title = GarneLix.Root.RF.T("351");
            hover.setData(data.hoverEvent, win);
            down.Title = GarneLix.Root.RF.T("352");
            down.setData(data.downEvent, win);
            click.Title = GarneLix.Root.RF.T("353");
            click.setData(data.clickEvent, win);
            longDown.Title = GarneLix.Root.RF.T("354");
            longDown.setData(data.longEvent, win);
            leave.Title = GarneLix.Root.RF.T("355");
            leave.setData(data.leaveEvent, win);
            // Runs before isInit becomes true, so setting w_num, h_num and long_time here writes
            // nothing back and does not call win.edit().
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
        /// <summary>
        /// When the main window reports a moved control, basePlane reloads its position fields from
        /// the data.
        /// </summary>
        private void T1_onMoveCtrl()
        {
            basePlane.updatePointForData();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void init()
        {
            w_num.Value = data.width;
            h_num.Value = data.height;
            long_time.Value = data.longTime;
        }

        private void w_num_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit) return;
            // The cast truncates the box value toward zero, so 120.7 is stored as 120.
            data.width = (int)w_num.Value;
            // Only a USprite preview is resized; any other UBase keeps its size, and only the
            // position panel is refreshed.
            if(ubase is USprite)
            {
                USprite us = ubase as USprite;
                us.Width = data.width;
            }
            basePlane.updatePoint();
            win.edit();
        }

        private void h_num_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit) return;
            data.height = (int)h_num.Value;
            if (ubase is USprite)
            {
                USprite us = ubase as USprite;
                us.Height = data.height;
            }
            basePlane.updatePoint();
            win.edit();
        }

        private void long_time_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit) return;
            data.longTime = (int)long_time.Value;
            win.edit();
        }
    }
}
