/*
 * Edits a DUICtrlItem in a WPF property panel: the label of the control it refers to, an args
 * script, and a preferred width and height. When the control loads, it sets the section titles and
 * passes the data to baseRoot and basePlane, closing two basePlane sections. It then runs init and
 * only afterwards sets isInit so the handlers start writing back. Each edit updates data and calls
 * win.edit(); size changes also resize ubase directly when it is a UViewport.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarneLix.SelfUI.Data;
using Root = GarneLix.Root;
using Contrl = GarneLix.Contrl;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// PlaneCtrlItem.xaml 的交互逻辑
    /// </summary>
    public partial class PlaneCtrlItem : UserControl
    {
        DUICtrlItem data;
        WUIMain win;
        List<DUICtrlBase> ctrls;
        /// <summary>
        /// False until Loaded completes; the size and script handlers ignore changes while it is
        /// false.
        /// </summary>
        bool isInit;
        bool isCtrl;
        GarneLix.SelfUI.ctrl.UBase ubase = null;
        public PlaneCtrlItem( DUICtrlItem data, WUIMain win, List<DUICtrlBase> ctrls, GarneLix.SelfUI.ctrl.UBase ubase, bool isCtrl = false)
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
            ctrlItem.Title = Root.RF.T("控件项对齐方式");
            ctrlItem.Elemnt = ctrlItem_g;
            size.Title = Root.RF.T("尺寸大小");
            size.Elemnt = size_g;
          

            baseRoot.setData(this.data, this.win, ctrls, ubase);
            basePlane.setData(data, win, ctrls, ubase, false);
            basePlane.CloseOther();
            basePlane.CloseZoom();
            init();
            // Set after init so the values init assigns to w_num, h_num and script are not treated
            // as edits.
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
            basePlane.updatePointForData();
        }

  
        /// <summary>
        /// 设置初始化信息
        /// </summary>
        public void init()
        {
            // Default label kept when no entry in win.EUI.ctrls has a matching id.
            string name_str = "未知";


            for (int i = 0; i < win.EUI.ctrls.Count; i++)
            {
                if (data.id == win.EUI.ctrls[i].id)
                {
                    // The label is the id followed directly by the name, e.g. id 5 and name "btn"
                    // give "5btn"; the first match wins.
                    name_str = data.id.ToString() + win.EUI.ctrls[i].name;
                    break;
                }
            }
            name.Text = name_str;
            script.Text = data.args;

            w_num.Value = data.pwidth;
            h_num.Value = data.pheight;
        }

      


        private void w_num_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (!isInit) return;
            // The number box value is cast to int before it is stored.
            this.data.pwidth = (int)w_num.Value;

            if (ubase is SelfUI.ctrl.UViewport)
            {
                SelfUI.ctrl.UViewport u = ubase as SelfUI.ctrl.UViewport;

                // The viewport preview is resized immediately to the new width.
                u.Width = data.pwidth;
            }

            win.edit();
        }

        private void h_num_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (!isInit) return;
            this.data.pheight = (int)h_num.Value;

            if (ubase is SelfUI.ctrl.UViewport)
            {
                SelfUI.ctrl.UViewport u = ubase as SelfUI.ctrl.UViewport;

                // The same live resize is applied to the height.
                u.Height = data.pheight;
            }


            win.edit();
        }

        private void script_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isInit) return;
         
            data.args = script.Text;

            win.edit();
        }


      
    }
}
