/*
 * Edits the properties of a DUICheck: the pictures for three states, the number of options, the
 * default index, the dx/dy offsets, and each option's entry. The constructor only stores the
 * shared references, and Loaded copies the model into the widgets, hands it to baseRoot and
 * basePlane and builds one row per option. Each handler writes into data first. If ubase is a
 * USpriteGroup, it then mirrors the change onto it, and it calls win.edit(). Changes that move or
 * resize the drawing also refresh basePlane, and a change of option count rebuilds the rows
 * through initSet.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using GarneLix;
using GarneLix.Root;
using GarneLix.Contrl;
using GarneLix.SelfUI.Data;
using GarneLix.window;
namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// PlaneCheck.xaml 的交互逻辑
    /// </summary>
    public partial class PlaneCheck : UserControl
    {
        /// <summary>
        /// The edited model, shared with baseRoot and basePlane and changed in place by every
        /// handler, so no separate save step exists here.
        /// </summary>
        DUICheck data;
        WUIMain win;
        List<DUICtrlBase> ctrls;
        List<PlaneCtrlCheckButton> buttons;
        /// <summary>
        /// isInit stays false until Loaded has filled the number boxes, so the two count handlers
        /// ignore the change events raised by that first fill; isCtrl decides whether the main
        /// window's move event is subscribed.
        /// </summary>
        bool isInit, isCtrl;
        UBase ubase;

        public PlaneCheck(DUICheck data, WUIMain win, List<DUICtrlBase> ctrls, UBase ubase,bool isCtrl=false)
        {
            InitializeComponent();
            this.data = data;
            this.win = win;
            this.ctrls = ctrls;
            this.ubase = ubase;
            this.isCtrl = isCtrl;
            buttons = new List<PlaneCtrlCheckButton>();
            isInit = false;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            pic.Title = RF.T("图片");
            pic.Elemnt = pic_g;
            buttonSet.Title = RF.T("编辑按钮");
            buttonSet.Elemnt = buttonSet_g;
            checkSet.Title = RF.T("编辑选项");
            checkSet.Elemnt = checkSet_g;

            // These values are set while isInit is still false, which keeps button_num and def_num
            // handlers from treating them as user edits.
            button_num.Value = data.num;
            def_num.Value = data.defIndex;
            isInit = true;

            baseRoot.setData(data, win, ctrls, ubase);
            basePlane.setData(data, win, ctrls, ubase, false);
            init();

            // Keeps the default index within 0..num-1, e.g. num 3 gives a maximum of 2.
            def_num.MaxValue = data.num - 1;
            dx.Value = data.dx;
            dy.Value = data.dy;
            if (isCtrl)
            {

            }
            else
            {
                // When the control is moved in the main window, basePlane re-reads its position
                // fields from data.
                win.t1.onMoveCtrl += T1_onMoveCtrl;
            }
            initSet();
        }

        private void T1_onMoveCtrl()
        {
            basePlane.updatePointForData();
        }

        public void init()
        {
            no_select.setText(data.pic1);
            yes_select.setText(data.pic2);
            no_enable.setText(data.pic3);
        }
        public void initSet()
        {


            // Both the grid and the list are cleared so that row i in buttons always matches
            // data.checks[i], since each row reports its index i to the callbacks.
            buttonSet_g.Children.Clear();
            buttons.Clear();
            for (int i = 0; i < data.checks.Count; i++)
            {
                PlaneCtrlCheckButton pi = new PlaneCtrlCheckButton(data.checks[i], i);
                pi.onclick += Button_onclick;
                pi.onVisible += Button_onVisible;
                buttons.Add(pi);
                buttonSet_g.Children.Add(pi);
            }

            // Each row gets 32 units of height, e.g. 4 options give 128; the same value is stored
            // in buttonSet.oldHeight.
            buttonSet.oldHeight=buttonSet_g.Height = data.checks.Count * 32 ;
        }

        private void Button_onVisible(int index, bool vis)
        {
            // The flag is kept in the model and, for a sprite group, applied to that option's
            // index on the drawing.
            data.checks[index].visible = vis;
            if (ubase is USpriteGroup)
            {
                USpriteGroup gr = ubase as USpriteGroup;
                gr.setIndexVisible(index, data.checks[index].visible);
            }
        }

        private void Button_onclick(int index)
        {
            // The option is replaced with w.data and its title redrawn only when the dialog
            // returns true; cancelling leaves the entry untouched.
            WUICheckMin w = new WUICheckMin(data.checks[index], win);
            w.Owner = win;
            if ((bool)w.ShowDialog())
            {
                data.checks[index] = w.data;

                if (ubase is USpriteGroup)
                {
                    USpriteGroup gr = ubase as USpriteGroup;
                    gr.drawTitle(data, index);
                }

                win.edit();
            }
        }

        private void no_select_onClick(object obj)
        {
            WResSelect w = new WResSelect(7, data.pic1 != "", -1, data.pic1);
            w.Owner = Window.GetWindow(this);
            if ((bool)w.ShowDialog())
            {
                // The work-folder prefix and its backslash are stripped, so the model keeps a
                // relative path, e.g. WorkPath\img\a.png becomes img\a.png.
                data.pic1 = (w.SelectItem as string).Replace(Root.RV.WorkPath + "\\", "");
                no_select.setText(data.pic1);

                win.edit();
            }
            else
            {
                // A cancelled dialog with isDel set clears the picture to an empty string.
                if (w.isDel)
                {
                    data.pic1 = "";
                    no_select.setText(data.pic1);

                    win.edit();
                }
            }

            // Whatever the dialog result, both the pic1 and pic2 bitmaps are reloaded from the
            // work folder, the group's old bitmaps are disposed before the new ones are set, and
            // titles are redrawn with index -1.
            if (ubase is USpriteGroup)
            {
                USpriteGroup gr = ubase as USpriteGroup;
                System.Drawing.Bitmap b = RF.LoadBitmap(Root.RV.WorkPath + "\\" + data.pic1);
                System.Drawing.Bitmap b2 = RF.LoadBitmap(Root.RV.WorkPath + "\\" + data.pic2);
                gr.disposeBitmap();
                gr.setBitmap(b, b2);
                gr.drawTitle(data, -1);
            }

            basePlane.updatePoint();
        }

        private void yes_select_onClick(object obj)
        {
            // Same flow as no_select_onClick, applied to pic2.
            WResSelect w = new WResSelect(7, data.pic2 != "", -1, data.pic2);
            w.Owner = Window.GetWindow(this);
            if ((bool)w.ShowDialog())
            {
                data.pic2 = (w.SelectItem as string).Replace(Root.RV.WorkPath + "\\", "");
                yes_select.setText(data.pic2);

                win.edit();
            }
            else
            {
                if (w.isDel)
                {
                    data.pic2 = "";
                    yes_select.setText(data.pic2);

                    win.edit();
                }
            }

            if (ubase is USpriteGroup)
            {
                USpriteGroup gr = ubase as USpriteGroup;
                System.Drawing.Bitmap b = RF.LoadBitmap(Root.RV.WorkPath + "\\" + data.pic1);
                System.Drawing.Bitmap b2 = RF.LoadBitmap(Root.RV.WorkPath + "\\" + data.pic2);
                gr.disposeBitmap();
                gr.setBitmap(b, b2);
                gr.drawTitle(data, -1);
            }

            basePlane.updatePoint();
        }

        private void no_enable_onClick(object obj)
        {
            // Same selection flow for pic3, but no bitmaps are reloaded and basePlane is not
            // refreshed afterwards.
            WResSelect w = new WResSelect(7, data.pic3 != "", -1, data.pic3);
            w.Owner = Window.GetWindow(this);
            if ((bool)w.ShowDialog())
            {
                data.pic3 = (w.SelectItem as string).Replace(Root.RV.WorkPath + "\\", "");
                no_enable.setText(data.pic3);

                win.edit();
            }
            else
            {
                if (w.isDel)
                {
                    data.pic3 = "";
                    no_enable.setText(data.pic3);

                    win.edit();
                }
            }
        }

        private void def_num_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;

            int i = (int)def_num.Value;
            // Only a real change updates the default index, the group's shown index and its
            // titles.
            if (i != data.defIndex)
            {
                data.defIndex = i;

                if (ubase is USpriteGroup)
                {
                    USpriteGroup gr = ubase as USpriteGroup;
                    gr.setIndex(data.defIndex);
                    gr.drawTitle(data, -1);
                }

                win.edit();
            }
        }

        private void button_num_OnValueChanged(iFNumberBox sender)
        {
            if (!isInit) return;

            int i = (int)button_num.Value;
            if (i != data.num)
            {
                // Growing appends entries named by their index, e.g. going from 2 to 4 adds 选项2
                // and 选项3.
                if (i > data.num)
                {
                    int j = i - data.num;
                    for (int k = 0; k < j; k++)
                    {
                        DUICheckMin mi = new DUICheckMin();
                        mi.text.text = "选项" + (data.num + k).ToString();
                        data.checks.Add(mi);
                    }
                }
                else
                {
                    int j = data.num - i;
                    bool isHas = false;
                    // Scans the entries about to be dropped, from the end down to index i, for a
                    // non-empty script or any event; one hit is enough to ask for confirmation.
                    for (int k = data.checks.Count - 1; k >= i; k--)
                    {
                        if (data.checks[k].changeEvent.eventScript != "" || data.checks[k].changeEvent.eventEvents.Count > 0)
                        {
                            isHas = true; break;
                        }
                    }
                    if (isHas)
                    {
                        if (MessageBox.Show(Window.GetWindow(this), RF.T("以下将被删除的选项设置过事件,点击确定删除这些选项(同时它们的事件也将被删除)."), RF.T("注意"), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                        {
                            //恢复数值
                            button_num.Value = data.num;
                            return;
                        }
                    }


                    // Removing from the end keeps the remaining indexes valid during the loop.
                    for (int k = data.checks.Count - 1; k >= i; k--)
                    {
                        data.checks.RemoveAt(k);
                    }
                }

                // The maximum is updated before num so the default-index box matches the new count
                // before the rows are rebuilt.
                def_num.MaxValue = i - 1;
                data.num = i;

                if (ubase is USpriteGroup)
                {
                    USpriteGroup gr = ubase as USpriteGroup;
                    gr.changeMax(data, i);
                }

                initSet();
                win.edit();
                basePlane.updatePoint();
            }
        }

        private void dx_OnValueChanged(iFNumberBox sender)
        {
            // The offset is stored in the model, copied to the group's Dx, and basePlane's
            // position is refreshed.
            data.dx = (int)dx.Value;

            if (ubase is USpriteGroup)
            {
                USpriteGroup gr = ubase as USpriteGroup;
                gr.Dx = data.dx;
                win.edit();
            }

            basePlane.updatePoint();

        }

        private void dy_OnValueChanged(iFNumberBox sender)
        {
            // Same as dx_OnValueChanged for the vertical offset.
            data.dy = (int)dy.Value;

            if (ubase is USpriteGroup)
            {
                USpriteGroup gr = ubase as USpriteGroup;
                gr.Dy = data.dy;
                win.edit();
            }

            basePlane.updatePoint();
        }
    }
}
