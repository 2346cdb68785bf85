/*
 * A WPF property panel that edits one DUIGroup and keeps its preview object in step. On Loaded it
 * titles its sections, passes the same data, window, control list and ubase to baseRoot and
 * basePlane, fills every field from data through init, and only then sets isInit. Each value
 * handler returns early until isInit is set, then copies its field into data, forwards it to ubase
 * when that is a USpriteGroup2, and calls win.edit(). Unless built with isCtrl, it also refreshes
 * basePlane's position whenever win.t1 raises onMoveCtrl.
 */
using GarneLix;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.SelfUI.Data;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Runtime.CompilerServices;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// PlaneCtrlGroup.xaml 的交互逻辑
    /// </summary>
    public partial class PlaneCtrlGroup : UserControl
    {
        private DUIGroup data = null;
        /// <summary>
        /// 主窗口
        /// </summary>
        private WUIMain win = null;
        private List<DUICtrlBase> ctrls = null;
        /// <summary>
        /// Stays false until init has filled the fields, so value-changed events raised by that
        /// filling are not written back into data or the preview.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// When true, Loaded does not subscribe to onMoveCtrl.
        /// </summary>
        private bool isCtrl = false;
        private UBase ubase = null;
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public PlaneCtrlGroup(DUIGroup data, WUIMain win, List<DUICtrlBase> ctrls,UBase ubase,bool isCtrl = false)
        {
            InitializeComponent();
            this.data = data;
            this.win = win;
            this.ctrls = ctrls;
            this.ubase = ubase;
            this.isCtrl = isCtrl;
            this.isInit = false;
        }
        /// <summary>
        /// 加载完成
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ctrlItem.Title = Root.RF.T("单体:");
            ctrlItem.Elemnt = ctrlItem_g;
            this.size.Title = Root.RF.T("图片菜单尺寸:");
            this.size.Elemnt = this.size_g;
            baseRoot.setData(data, win, ctrls, ubase);
            basePlane.setData(data, win, ctrls, ubase);
            basePlane.CloseOther();
            basePlane.CloseZoom();
            this.init();
            // Set only after init, so the handlers ignore the values init just assigned.
            this.isInit = true;
            if (isCtrl == false)
            {
                win.t1.onMoveCtrl += T1_onMoveCtrl;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void T1_onMoveCtrl()
        {
            //更新定位
            basePlane.updatePointForData();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void init()
        {
            // Default label when no control in win.EUI.ctrls has this id; on a match the label is
            // the id joined to that control's name, so id 3 and name "Btn" give "3Btn".
            string name = "角色";
            for (int i = 0; i < win.EUI.ctrls.Count; i++)
            {
                if (this.data.id == win.EUI.ctrls[i].id)
                {
                    name = this.data.id + win.EUI.ctrls[i].name;
                    break;
                }
            }
            this.name.Text = name;
            script.Text = this.data.obj;
            w_num.Value = this.data.pwidth;
            h_num.Value = this.data.pheight;
            p_num.Value = this.data.r_num;
            select_if.init(this.data.ifs);
            c_num.Value = this.data.column;
            dx_num.Value = this.data.dx;
            dy_num.Value = this.data.dy;
        }

        /// <summary>
        /// 宽
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void w_num_OnValueChanged(iFNumberBox sender)
        {
            if (isInit == false) return;
            this.data.pwidth = (int)w_num.Value;
            // Only a USpriteGroup2 preview is updated live; for any other ubase the new value is
            // just stored in data.
            if (this.ubase is USpriteGroup2)
            {
                USpriteGroup2 us = this.ubase as USpriteGroup2;
                us.setWidth(this.data.pwidth);
            }
            win.edit();
        }
        /// <summary>
        /// 高
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void h_num_OnValueChanged(iFNumberBox sender)
        {
            if (isInit == false) return;
            this.data.pheight = (int)h_num.Value;
            if (this.ubase is USpriteGroup2)
            {
                USpriteGroup2 us = this.ubase as USpriteGroup2;
                us.setHeight(this.data.pheight);
            }
            win.edit();
        }
        /// <summary>
        /// 脚本
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void script_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isInit == false) return;
            this.data.obj = script.Text;
            win.edit();
        }

        /// <summary>
        /// 选择开关
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void select_if_onSelect(object obj)
        {
            // There is no isInit check here; a selection that is not a DIf is ignored and leaves
            // data.ifs unchanged.
            var data = obj as DIf;
            if (data != null)
            {
                this.data.ifs = data;
                this.win.edit();
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void p_num_OnValueChanged(iFNumberBox sender)
        {
            if (this.isInit == false) return;
            // The box value is cast to short for r_num, column, dx and dy, while width and height
            // are cast to int.
            data.r_num = (short)this.p_num.Value;
            if (this.ubase is USpriteGroup2)
            {
                USpriteGroup2 us = this.ubase as USpriteGroup2;
                us.setNum(data.r_num);
            }
            win.edit();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void c_num_OnValueChanged(iFNumberBox sender)
        {
            if (this.isInit == false) return;
            data.column = (short)this.c_num.Value;
            if (this.ubase is USpriteGroup2)
            {
                USpriteGroup2 us = this.ubase as USpriteGroup2;
                us.setColumn(data.column);
            }
            win.edit();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void dx_num_OnValueChanged(iFNumberBox sender)
        {
            if (this.isInit == false) return;
            data.dx = (short)this.dx_num.Value;
            if (this.ubase is USpriteGroup2)
            {
                USpriteGroup2 us = this.ubase as USpriteGroup2;
                // dx and dy reach the preview through its Dx and Dy properties, not through set
                // methods like the other fields.
                us.Dx = this.data.dx;
            }
            win.edit();

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void dy_num_OnValueChanged(iFNumberBox sender)
        {
            if (this.isInit == false) return;
            // Same as dx: the short value is stored, pushed to the preview's Dy when it is a
            // USpriteGroup2, and then the window is told of the edit.
            data.dy = (short)this.dy_num.Value;
            if (this.ubase is USpriteGroup2)
            {
                USpriteGroup2 us = this.ubase as USpriteGroup2;
                us.Dy = this.data.dy;
            }
            win.edit();
        }
    }
}
