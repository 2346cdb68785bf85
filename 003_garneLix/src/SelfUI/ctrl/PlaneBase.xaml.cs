/*
 * Edits the layout settings of one UI element description (`data`): its anchor reference, vertical
 * and horizontal alignment, offset (typed numbers or picked values), zoom, angle, opacity and show
 * condition. `setData` must run before any handler, because every handler writes into `data` and
 * then calls `win.edit()`. Position-related changes also call `updatePoint`, which asks `win.t1`
 * to reposition the preview element `uBase`. Zoom, angle and opacity changes are also copied
 * straight onto `uBase`. The `isUpdate` flag suppresses repositioning while the panel itself is
 * filling its inputs.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.SelfUI.Data;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace GarneLix.SelfUI.ctrl {
    /// <summary>
    /// PlaneBase.xaml 的交互逻辑
    /// </summary>
    public partial class PlaneBase: UserControl {
        DUICtrlBase data;
        WUIMain win;
        /// <summary>
        /// Every element of the scene; used to offer anchor candidates and to detach elements that
        /// anchor to this one.
        /// </summary>
        List<DUICtrlBase> ctrls;
        /// <summary>
        /// Preview element that receives zoom, angle and opacity directly and is repositioned by
        /// `updatePoint`.
        /// </summary>
        UBase uBase;

        /// <summary>
        /// When true, the anchor list names the top entry "最顶层组件" and `updatePoint` does nothing.
        /// </summary>
        public bool isCtrl;
        /// <summary>
        /// True only while `setData` or `updatePointForData` is filling inputs, so `updatePoint`
        /// skips repositioning for changes the panel causes itself.
        /// </summary>
        public bool isUpdate;

        public PlaneBase() {
            isCtrl = false;
            isUpdate = false;
            InitializeComponent();
            isCtrl = false;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            show.Title = RF.T("布局锚点");
            show.Elemnt = show_g;
            show.IsZoom = true;

            point.Title = RF.T("偏移位置");
            point.Elemnt = point_g;

            zoom.Title = RF.T("缩放比例");
            zoom.Elemnt = zoom_g;
            zoom.IsZoom = true;

            other.Title = RF.T("旋转及透明度");
            other.Elemnt = other_g;
            other.IsZoom = true;

            x_value.listType = 1;
            y_value.listType = 1;
        }

        public void CloseZoom() {
            zoom.Visibility = Visibility.Collapsed;
            zoom_g.Visibility = Visibility.Collapsed;
        }

        public void CloseOther() {
            other.Visibility = Visibility.Collapsed;
            other_g.Visibility = Visibility.Collapsed;
        }
        public void CloseAngle() {
            this.angle_text.Visibility = Visibility.Collapsed;
            this.angle_num.Visibility = Visibility.Collapsed;
            this.angle_d.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Stores the context and fills every input from `data`; `isUpdate` stays true throughout
        /// so `updatePoint` does not reposition during the fill.
        /// </summary>
        public void setData(DUICtrlBase data, WUIMain win, List<DUICtrlBase> list, UBase uBase, bool isCtrl = false) {
            isUpdate = true;
            this.data = data;
            this.win = win;
            this.isCtrl = isCtrl;
            this.uBase = uBase;
            this.ctrls = list;
            init();
            isUpdate = false;
        }

        /// <summary>
        /// Copies `data` into the controls. An empty `reference` shows the label for the top entry
        /// instead of a key.
        /// </summary>
        public void init() {
            show_if.init(data.showIf);
            string keysTextValue = "";
            if (data.reference == "") {
                if (data.viewportKey == "") {
                    if (isCtrl) {
                        keysTextValue = RF.T("最顶层组件");
                    } else {
                        keysTextValue = RF.T("界面最顶层");
                    }
                } else {
                    keysTextValue = RF.T("绑定画板容器");
                }

                // With no anchor, the alignment panels are disabled whenever `win.t1.isCtrl` is
                // set.
                if (win.t1.isCtrl) {
                    vPlane.IsEnabled = false;
                    hPlane.IsEnabled = false;
                }
            } else {
                keysTextValue = data.reference;
            }
            keys.Text = keysTextValue;

            // Alignment codes 0, 1 and 2 map to the first, second and third radio button; any
            // other value also selects the third.
            if (data.VAlign == 0) {
                vr1.IsChecked = true;
            } else if (data.VAlign == 1) {
                vr2.IsChecked = true;
            } else {
                vr3.IsChecked = true;
            }

            if (data.HAlign == 0) {
                hr1.IsChecked = true;
            } else if (data.HAlign == 1) {
                hr2.IsChecked = true;
            } else {
                hr3.IsChecked = true;
            }

            // In value mode, `x` and `y` hold value ids that `RF.FindValue` resolves, not pixel
            // offsets.
            if (!data.pointUserValue) {
                z1.IsChecked = true;
                x_num.Value = data.x;
                y_num.Value = data.y;
                x_value.init(null);
                y_value.init(null);
            } else {
                z2.IsChecked = true;
                x_value.init(RF.FindValue(data.x));
                y_value.init(RF.FindValue(data.y));
            }

            zoomx_num.Value = data.zoomX;
            zoomy_num.Value = data.zoomY;
            angle_num.Value = data.angle;
            opacity_num.Value = data.opacity;
        }

        private void show_if_onSelect(object obj) {
            data.showIf = obj as DIf;
            win.edit();
        }

        /// <summary>
        /// The null check skips the moments when the list is being refilled and has no selected
        /// item. Index 0 is always the top-level entry built in `keys_PreviewMouseDown`.
        /// </summary>
        private void keys_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (keys.SelectedItem != null) {
                if (keys.SelectedIndex == 0) {
                    data.reference = "";
                    if (win.t1.isCtrl) {
                        vr1.IsChecked = true;
                        hr1.IsChecked = true;
                        vPlane.IsEnabled = false;
                        hPlane.IsEnabled = false;
                    }
                } else if (keys.SelectedIndex > 0) {
                    data.reference = keys.SelectedItem as string;
                }
                //如果启用画板，则清除依赖画板的ctrl对象
                if (data.reference != "") {
                    //遍历场景数组，将依赖该画板的UI全部清空
                    for (int i = 0; i < ctrls.Count; i++) {
                        // Any element anchored to this one is detached once this one gains an
                        // anchor, so anchoring stays only one level deep.
                        if (ctrls[i].reference == data.key) {
                            ctrls[i].reference = "";
                        }
                    }
                    //如果启用锚点
                    if (win.t1.isCtrl) {
                        vPlane.IsEnabled = true;
                        hPlane.IsEnabled = true;
                    }
                }
                updatePoint();
                win.edit();
            }
        }

        /// <summary>
        /// Reads all three buttons rather than the sender, so `VAlign` follows whichever one is
        /// checked.
        /// </summary>
        private void vr1_Checked(object sender, RoutedEventArgs e) {
            if (vr1.IsChecked == true) {
                data.VAlign = 0;
            } else if (vr2.IsChecked == true) {
                data.VAlign = 1;
            } else {
                data.VAlign = 2;
            }
            updatePoint();
            win.edit();
        }

        private void hr1_Checked(object sender, RoutedEventArgs e) {
            if (hr1.IsChecked == true) {
                data.HAlign = 0;
            } else if (hr2.IsChecked == true) {
                data.HAlign = 1;
            } else {
                data.HAlign = 2;
            }
            updatePoint();
            win.edit();
        }

        /// <summary>
        /// Both groups are disabled first, then only the chosen one is enabled. Switching to value
        /// mode clears the selectors, while `x` and `y` keep their old numbers until a value is
        /// picked.
        /// </summary>
        private void z1_Checked(object sender, RoutedEventArgs e) {
            pg1.IsEnabled = false;
            pg2.IsEnabled = false;
            if (z1.IsChecked == true) {
                data.pointUserValue = false;
                pg1.IsEnabled = true;
            } else {
                x_value.init(null);
                y_value.init(null);
                data.pointUserValue = true;
                pg2.IsEnabled = true;
            }
            updatePoint();
            win.edit();
        }

        /// <summary>
        /// The box value is truncated to `int` before it is stored.
        /// </summary>
        private void x_num_OnValueChanged(GarneLix.Contrl.iFNumberBox sender) {
            data.x = (int)x_num.Value;
            updatePoint();
            win.edit();
        }

        private void y_num_OnValueChanged(GarneLix.Contrl.iFNumberBox sender) {
            data.y = (int)y_num.Value;
            updatePoint();
            win.edit();
        }

        /// <summary>
        /// A selection that is not a `DValue` is ignored, and then nothing is stored or marked as
        /// edited.
        /// </summary>
        private void x_value_onSelect(object obj) {
            DValue value = obj as DValue;
            if (value != null) {
                data.x = value.id;
                updatePoint();
                win.edit();
            }
        }

        private void y_value_onSelect(object obj) {
            DValue value = obj as DValue;
            if (value != null) {
                data.y = value.id;
                updatePoint();
                win.edit();
            }
        }

        /// <summary>
        /// Zoom is stored as a percentage, so 150 becomes `ZoomX` 1.5 on the preview.
        /// </summary>
        private void zoomx_num_OnValueChanged(GarneLix.Contrl.iFNumberBox sender) {
            data.zoomX = (short)zoomx_num.Value;
            uBase.ZoomX = data.zoomX * 1.0 / 100;
            updatePoint();
            win.edit();
        }

        private void zoomy_num_OnValueChanged(GarneLix.Contrl.iFNumberBox sender) {
            data.zoomY = (short)zoomy_num.Value;
            uBase.ZoomY = data.zoomY * 1.0 / 100;
            updatePoint();
            win.edit();
        }

        /// <summary>
        /// The angle is passed through unchanged, and the position is not recomputed.
        /// </summary>
        private void angle_num_OnValueChanged(GarneLix.Contrl.iFNumberBox sender) {
            data.angle = (short)angle_num.Value;
            uBase.Angle = data.angle;
            win.edit();
        }

        /// <summary>
        /// Opacity is stored on a 0–255 scale; 128 becomes 128/255 ≈ 0.50 on the preview.
        /// </summary>
        private void opacity_num_OnValueChanged(GarneLix.Contrl.iFNumberBox sender) {
            data.opacity = (short)opacity_num.Value;
            uBase.Opacity = data.opacity * 1.0 / 255;
            win.edit();
        }

        /// <summary>
        /// Rebuilds the anchor list each time before it opens. Entry 0 is the top-level or viewport
        /// label. After it come the keys of the other elements that have no anchor themselves, so
        /// this element and chained anchors are never offered.
        /// </summary>
        private void keys_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            keys.Items.Clear();
            if (data.viewportKey == "") {
                if (isCtrl) {
                    keys.Items.Add(GarneLix.Root.RF.T("最顶层组件"));
                } else {
                    keys.Items.Add(GarneLix.Root.RF.T("界面最顶层"));
                }
            } else {
                keys.Items.Add(GarneLix.Root.RF.T("绑定画板容器"));
            }
            if (ctrls != null) {
                for (int i = 0; i < ctrls.Count; i++) {
                    if (ctrls[i] != data && ctrls[i].reference == "")
                        keys.Items.Add(ctrls[i].key);
                }
            }
        }

        /// <summary>
        /// Refreshes the offset boxes after `data.x`/`data.y` change elsewhere, with `isUpdate` set
        /// so the refresh does not trigger repositioning.
        /// </summary>
        public void updatePointForData() {
            isUpdate = true;
            x_num.Value = data.x;
            y_num.Value = data.y;
            isUpdate = false;
        }

        public void updatePoint() {
            if (!isUpdate) {
                if (isCtrl) {

                } else {
                    // The element's own point is computed first, then the update keyed by this
                    // element's key runs.
                    win.t1.initUBasePoint(uBase, data);
                    win.t1.updateUBaseRelativePoint(data.key);
                }
            }
        }
    }
}
