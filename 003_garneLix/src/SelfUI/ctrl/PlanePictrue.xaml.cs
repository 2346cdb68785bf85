/*
 * Binds a picture element's settings (a DUIPic) to this editor panel, and mirrors each edit onto
 * the live preview object when that object is a USprite. The Loaded handler fills the controls
 * from data through init and only then sets isInit. This keeps the Checked handlers that fire
 * during that fill from rebuilding the preview. After that, each handler writes the new value into
 * data, refreshes the sprite through setImage or basePlane, and calls win.edit(). The stored
 * picture paths are relative to the resources folder, and setImage prefixes RV.WorkPath +
 * "\resources" to them again.
 */
using GarneLix.SelfUI.Data;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// PlanePictrue.xaml 的交互逻辑
    /// </summary>
    public partial class PlanePictrue : UserControl
    {
        /// <summary>
        /// Settings record that the handlers read and write directly. The same instance is also
        /// handed to baseRoot and basePlane.
        /// </summary>
        DUIPic data;
        WUIMain win;
        List<DUICtrlBase> ctrls;
        /// <summary>
        /// False until init has finished in UserControl_Loaded. It is used to skip setImage while
        /// the radio buttons are being set from data.
        /// </summary>
        bool isInit;
        /// <summary>
        /// When true, the panel does not subscribe to the main window's move event.
        /// </summary>
        bool isCtrl;
        /// <summary>
        /// Preview object. It is only changed when it is a USprite.
        /// </summary>
        UBase ubase;
        public PlanePictrue(DUIPic data, WUIMain win, List<DUICtrlBase> ctrls, UBase ubase, bool isCtrl = false)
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
            // The group titles pass their text through RF.T and attach the panels they contain.
            pic.Title = RF.T("界面尺寸");
            pic.Elemnt = pic_g;

            or.Title = RF.T("图片设置");
            or.Elemnt = or_p;


            v_image.listType = 2;

            // The sub-editors get the same data, window, list and preview object. basePlane also
            // receives false as a fifth argument.
            baseRoot.setData(data, win, ctrls, ubase);
            basePlane.setData(data, win, ctrls, ubase, false);

            init();
            isInit = true;

            // In the isCtrl case no handler is attached to win.t1.onMoveCtrl, so moving the
            // control does not refresh basePlane here.
            if (isCtrl)
            {
                return;
            }
            else
            {
                win.t1.onMoveCtrl += T1_onMoveCtrl;
            }
        }

        private void T1_onMoveCtrl()
        {
            // Copies the moved position back from the preview into the data via basePlane.
            basePlane.updatePointForData();
        }

        public void init()
        {
            // userType selects the picture source: 0 is a resource file, 1 is a value's string, 2
            // is a script, and 3 is a plain box. Any other value leaves every radio button
            // unchecked.
            if (data.userType == 0)
            {
                p1.IsChecked = true;
            }
            else if (data.userType == 1)
            {
                p2.IsChecked = true;
            }
            else if (data.userType == 2)
            {
                p3.IsChecked = true;
            }
            else if (data.userType == 3)
            {
                p4.IsChecked = true;
            }

            p_image.setText(data.preview);
            z_image.setText(data.pic);
            v_image.init(RF.FindValue(data.vid));
            s_image.Text = data.script;
            w_num.Value = data.width;
            h_num.Value = data.height;

            // origin 0 checks wr1 and origin 1 checks wr2. Any other value checks neither.
            wr1.IsChecked = data.origin == 0;
            wr2.IsChecked = data.origin == 1;

        }

        /// <summary>
        /// The handler reads which of p1 to p4 is checked rather than using the sender. It first
        /// disables every source editor and then re-enables only the one that matches the checked
        /// button.
        /// </summary>
        private void p1_Checked(object sender, RoutedEventArgs e)
        {
            z_image.IsEnabled = false;
            v_image.IsEnabled = false;
            s_image.IsEnabled = false;
            pg4.IsEnabled = false;
            if (p1.IsChecked == true)
            {
                z_image.IsEnabled = true;
                data.userType = 0;
            }
            else if (p2.IsChecked == true)
            {
                v_image.IsEnabled = true;
                data.userType = 1;
            }
            else if (p3.IsChecked == true)
            {
                s_image.IsEnabled = true;
                data.userType = 2;
            }
            else if (p4.IsChecked == true)
            {
                pg4.IsEnabled = true;
                data.userType = 3;
            }
            // During init the preview is not rebuilt, because isInit is still false.
            if (isInit)
                setImage();

        }

        void setImage()
        {
            if (ubase is USprite)
            {
                USprite item = ubase as USprite;
                if (data.userType == 0)
                {
                    // For example, a stored pic of "\img\a.png" loads
                    // "<WorkPath>\resources\img\a.png".
                    var bitmap = RF.LoadBitmap(RV.WorkPath + @"\resources" + data.pic);
                    item.disposeBitmap();
                    item.setBitmap(bitmap);

                }
                else if (data.userType == 1)
                {
                    // If the id does not resolve to a value, the sprite keeps its current bitmap.
                    var v = RF.FindValue(data.vid);
                    if (v != null)
                    {
                        var bitmap = RF.LoadBitmap(RV.WorkPath + @"\resources" + v.getStringValue());
                        item.disposeBitmap();
                        item.setBitmap(bitmap);
                    }
                }
                else if (data.userType == 2)
                {

                    System.Drawing.Bitmap bitmap = null;

                    // An empty or null preview falls back to the shared CUIUI.scriptImage.
                    if (data.preview != null && data.preview.Length > 0)
                    {
                        bitmap = RF.LoadBitmap(RV.WorkPath + @"\resources" + data.preview);
                    }
                    else
                    {
                        bitmap = CUIUI.scriptImage;

                    }


                    // The bitmap is only swapped when it is a different object. Repeated calls
                    // that return the same CUIUI.scriptImage therefore leave the sprite untouched.
                    if (item.rBitmap != bitmap)
                    {
                        item.disposeBitmap();
                        item.setBitmap(bitmap);
                    }
                }
                else if (data.userType == 3)
                {
                    // Mode 3 draws a half-transparent white box (alpha 125 of 255) sized from the
                    // stored width and height.
                    item.setKImage(System.Windows.Media.Color.FromArgb(125, 255, 255, 255), data.width, data.height);
                }
                basePlane.updatePoint();
            }
        }

        private void z_image_onSelect(object obj)
        {
            GarneLix.window.WResSelect window = new GarneLix.window.WResSelect(7, data.pic != "", -1, data.pic);
            window.Owner = Window.GetWindow(this);
            if (window.ShowDialog() == true)
            {
                // The prefix is stripped so the path stays relative. For example,
                // "<WorkPath>\resources\img\a.png" is stored as "\img\a.png".
                data.pic = (window.SelectItem as string).Replace(RV.WorkPath + @"\resources", "");
                z_image.setText(data.pic);
                win.edit();
            }
            else
            {
                // A cancelled dialog clears the picture only if isDel was set. Otherwise data
                // stays as it was.
                if (window.isDel)
                {
                    data.pic = "";
                    z_image.setText(data.pic);
                    win.edit();
                }
            }
            // This runs whether or not the dialog changed anything.
            setImage();
        }

        private void v_image_onSelect(object obj)
        {
            GarneLix.Data.DValue dValue = obj as GarneLix.Data.DValue;
            if (dValue != null)
            {
                data.vid = dValue.id;

                setImage();

                win.edit();
            }
        }

        private void w_num_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            // Width edits only take effect in mode 3. In the other modes the size comes from the
            // bitmap.
            if (data.userType != 3)
                return;
            data.width = (int)w_num.Value;
            if (ubase is USprite)
            {
                USprite item = ubase as USprite;
                item.Width = data.width;
            }
            basePlane.updatePoint();
            win.edit();
        }
        private void h_num_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (data.userType != 3)
                return;
            data.height = (int)h_num.Value;
            if (ubase is USprite)
            {
                USprite item = ubase as USprite;
                item.Height = data.height;
            }
            basePlane.updatePoint();
            win.edit();
        }

        private void s_image_TextChanged(object sender, TextChangedEventArgs e)
        {
            data.script = s_image.Text;
            setImage();
            win.edit();
        }

        private void wr1_Checked(object sender, RoutedEventArgs e)
        {
            // Origin 0 sets the sprite's Yx and Yy to 0.
            data.origin = wr1.IsChecked == true ? (short)0 : (short)1;
            if (ubase is USprite)
            {
                var vv = ubase as USprite;
                vv.Yx = vv.Yy = 0;

            }
            win.edit();
        }

        private void wr2_Checked(object sender, RoutedEventArgs e)
        {
            data.origin = wr1.IsChecked == true ? (short)0 : (short)1;
            if (ubase is USprite)
            {
                var vv = ubase as USprite;
                // Origin 1 sets Yx and Yy to 0.5, compared with 0 for origin 0.
                vv.Yx = vv.Yy = 0.5;

            }

            win.edit();
        }

        private void p_image_onClick(object obj)
        {
            GarneLix.window.WResSelect window = new GarneLix.window.WResSelect(7, data.preview != "", -1, data.preview);
            window.Owner = Window.GetWindow(this);
            if (window.ShowDialog() == true)
            {
                // The path is handled the same way as in z_image_onSelect, but it is stored in
                // data.preview, which mode 2 uses as its displayed image.
                data.preview = (window.SelectItem as string).Replace(RV.WorkPath + @"\resources", "");
                p_image.setText(data.preview);
                win.edit();
            }
            else
            {
                if (window.isDel)
                {
                    data.preview = "";
                    p_image.setText(data.preview);
                    win.edit();
                }
            }
            setImage();
        }
    }
}
