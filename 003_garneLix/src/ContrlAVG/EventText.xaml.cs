/*
 * Edits one dialogue event (DEvent), whose settings are kept as strings in a 15-slot args array.
 * setData first brings older or shorter arrays into the current layout, then fills the controls
 * while isInit is set, so their change events do not write back. After that, each handler copies
 * one control's value into its args slot and most of them call canvas.updateTalk to redraw the
 * preview. Static fields carry the panel collapse state and a refocus request from one instance to
 * the next. A list of recent speaker names is kept in RV.PInfo.enemys, capped at 15 entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneLix.pinfo;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.SelfUI.ctrl;
using GarneLix.window;

namespace GarneLix.ContrlAVG {
    /// <summary>
    /// EventText.xaml 的交互逻辑
    /// </summary>
    public partial class EventText : UserControl {
        /// <summary>
        /// These are static, so they outlive a single control: openFace and openH remember whether
        /// the two zoom panels were open, and isRe asks the next EventText that loads to focus its
        /// text box.
        /// </summary>
        private static bool  openFace = true, openH = true, isRe = false;
        private DEvent data;
        /// <summary>
        /// isInit is true from construction until setData finishes, so handlers raised by
        /// InitializeComponent or by filling controls return before touching data, which is still
        /// null at that point. isAdd makes sure the inner text box handler is attached only once.
        /// </summary>
        private bool isInit, isAdd;

        public EventText() : base() {
            isInit = true;
            isAdd = false;
            this.InitializeComponent();
        }

        public void setData(DEvent data) {
            this.data = data;
            //新的要进行数据转换
            if(data.args.Length < 15) {
                // Holds the defaults for each slot: name, text, speed index 0, position
                // bottom/bottom, flag True, two percentages of 100, empty face picture, two side
                // values, then 0, 0, 1, 1. Existing values overwrite the front, so a 10-slot array
                // keeps its own slots 0 to 9 and gets the defaults in slots 10 to 14.
                String[] newArgs = { "", "", "0", "bottom", "bottom", bool.TrueString, "100", "100", "", DEvent.po_bottom,
                DEvent.po_bottom, "0", "0", "1", "1"};
                for(int i = 0; i < data.args.Length; i++) {
                    newArgs[i] = data.args[i];
                }
                // The padded array replaces data.args itself, so the event stays in the new
                // layout.
                data.args = newArgs;
            }
            //兼容arge开头的表述情况
            if(data.args[9] == DEvent.po_right || data.args[9] == DEvent.po_left) {
                data.args[9] += "_1.2";
                data.args[10] += "_1.2";

            } else if(data.args[9].IndexOf(DEvent.po_right) < 0 && data.args[9].IndexOf(DEvent.po_left) < 0) {
                data.args[9] = "arge_" + data.args[9];
                data.args[10] = "arge_" + data.args[10];
            }

            // Set again so that a second call to setData on a control already in use also silences
            // the handlers.
            isInit = true;
            this.name.Text = data.args[0];
            this.main.Text = data.args[1];
            this.speed.SelectedIndex = int.Parse(data.args[2]);
            // Slot 3 holds either a preset constant or a numeric x coordinate, with slot 4 holding
            // y. The presets map to cpoint index 0 for right, 1 for left and 2 for bottom. This
            // order must match the parms arrays in r1_Checked and cpoint_SelectionChanged.
            if(data.args[3] == DEvent.po_right) {
                r1.IsChecked = true;
                this.cpoint.SelectedIndex = 0;
            } else if(data.args[3] == DEvent.po_left) {
                r1.IsChecked = true;
                cpoint.SelectedIndex = 1;
            } else if(data.args[3] == DEvent.po_bottom) {
                r1.IsChecked = true;
                this.cpoint.SelectedIndex = 2;
            } else {
                r2.IsChecked = true;
                this.xNum.Value = int.Parse(data.args[3]);
                this.yNum.Value = int.Parse(data.args[4]);
            }
            this.cc.IsChecked = data.args[5] == bool.TrueString;
            face_pic.setText(data.args[8]);
            wr1.IsChecked = data.args[9].IndexOf(DEvent.po_right) >= 0;
            wr2.IsChecked = data.args[9].IndexOf(DEvent.po_left) >= 0;
            // Takes the segment after the first underscore and parses it with the invariant
            // culture, so "right_1.2" yields 1.2.
            fxNum.Value = decimal.Parse(data.args[9].Split('_')[1], CultureInfo.InvariantCulture);
            fyNum.Value = decimal.Parse(data.args[10].Split('_')[1], CultureInfo.InvariantCulture);
            // Slots 6 and 7 are stored as percentages and shown as fractions: "100" shows as 1.
            // jj_OnValueChanged and hj_OnValueChanged multiply by 100 again when writing back.
            jj.Value = (decimal)(double.Parse(data.args[6]) / 100);
            hj.Value = (decimal)(double.Parse(data.args[7]) / 100);
            nxNum.Value = int.Parse(data.args[11]);
            nyNum.Value = int.Parse(data.args[12]);
            mxNum.Value = int.Parse(data.args[13]);
            myNum.Value = int.Parse(data.args[14]);
            isInit = false;
        }

        /// <summary>
        /// b显示方式
        /// r2 指定坐标
        /// </summary>
        private void r1_Checked(object sender, RoutedEventArgs e) {
            // This handler is shared by both position radio buttons. It enables the preset list or
            // the coordinate panel before the isInit check, so the panels match the loaded data
            // even while setData is running.
            RadioButton r = sender as RadioButton;
            if(r == r1) {
                cpoint.IsEnabled = true;
                mm.IsEnabled = false;
            } else {
                cpoint.IsEnabled = false;
                mm.IsEnabled = true;
            }
            if(isInit)
                return;
            if(r1.IsChecked == true) {
                string[] parms = { DEvent.po_right, DEvent.po_left, DEvent.po_bottom };
                // A preset position writes the same constant into both the x slot and the y slot.
                data.args[3] = data.args[4] = parms[cpoint.SelectedIndex];
            } else {
                data.args[3] = xNum.Value.ToString();
                data.args[4] = yNum.Value.ToString();
            }

            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e) {
            if(isInit)
                return;
            data.args[0] = name.Text;
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
            // Unlike the other handlers, name and text changes also refresh the event list's
            // selected entry.
            RV.MainWindow.mainPlaneAVG.eventList.updateNowSelect();
        }

        private void speed_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(isInit)
                return;
            // Speed is only stored; the preview is not redrawn.
            data.args[2] = speed.SelectedIndex.ToString();
        }

        private void cpoint_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(isInit)
                return;
            string[] parms = { DEvent.po_right, DEvent.po_left, DEvent.po_bottom };
            data.args[3] = data.args[4] = parms[cpoint.SelectedIndex];
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void xNum_OnValueChanged(iFNumberBox sender) {
            if(isInit)
                return;
            data.args[3] = xNum.Value.ToString();
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void yNum_OnValueChanged(iFNumberBox sender) {
            if(isInit)
                return;
            data.args[4] = yNum.Value.ToString();
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void main_TextChanged(object sender, TextChangedEventArgs e) {
            if(isInit)
                return;
            data.args[1] = main.Text;
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
            RV.MainWindow.mainPlaneAVG.eventList.updateNowSelect();
        }

        private void next_Click(object sender, RoutedEventArgs e) {
            // isRe is set before the insert, so the EventText that loads next focuses its text box
            // right away.
            isRe = true;
            DEvent newEvent = RP.Copy<DEvent>(data);
            // The inserted event starts with empty text.
            newEvent.args[1] = "";
            RV.MainWindow.mainPlaneAVG.eventList.Insert(newEvent, 1);
        }

        private void cc_Click(object sender, RoutedEventArgs e) {
            if(isInit)
                return;
            // Stored as bool.TrueString or bool.FalseString, because setData compares slot 5 with
            // TrueString.
            data.args[5] = cc.IsChecked == true ? bool.TrueString : bool.FalseString;
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void main_KeyDown(object sender, KeyEventArgs e) {
            isRe = true;
            // Ctrl+Enter inserts the next line, and Ctrl+[ and Ctrl+] run the same commands as
            // Button_Click and Button_Click_1. Every Ctrl combination is marked handled, not only
            // these three.
            if((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) {
                if(e.Key == Key.Return) {
                    this.next_Click(null, null);
                } else if(e.Key == Key.OemOpenBrackets) {
                    RV.MainWindow.CommandBinding_Executed_15(null, null);
                } else if(e.Key == Key.OemCloseBrackets) {
                    RV.MainWindow.CommandBinding_Executed_16(null, null);
                }
                e.Handled = true;
            } else {
                e.Handled = false;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            // Both collapsible panels get localized titles, restore their open state from the
            // static flags, and report later changes back through onZoom.
            face.Title = RF.T("大小");
            face.Elemnt = face_g;
            face.IsZoom = openFace;
            face.onZoom += Face_onZoom;

            gj.Title = RF.T("延时");
            gj.Elemnt = gj_g;
            gj.IsZoom = openH;
            gj.onZoom += Gj_onZoom;
            // Takes the refocus request once and clears it.
            if(isRe) {
                main.Focus();
                isRe = false;
            }
        }

        private void Face_onZoom(bool zoom) {
            openFace = zoom;
        }

        private void Gj_onZoom(bool zoom) {
            openH = zoom;
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            RV.MainWindow.CommandBinding_Executed_15(null, null);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e) {
            RV.MainWindow.CommandBinding_Executed_16(null, null);
        }

        private void Button_Click_2(object sender, RoutedEventArgs e) {
            addName(name.Text);
        }

        /// <summary>
        /// 添加角色
        /// </summary>
        public void addName(String name) {
            if(name.Length <= 0)
                return;
            PClassify pc = new PClassify(name);
            // If the name is already in the list, its first match is removed, so the name moves to
            // the front instead of appearing twice.
            for(int i = 0; i < RV.PInfo.enemys.Count; i++) {
                if(RV.PInfo.enemys[i].name == name) {
                    RV.PInfo.enemys.RemoveAt(i);
                    break;
                }
            }

            RV.PInfo.enemys.Insert(0, pc);
            // Keeps at most 15 names by dropping the last, oldest entry. With 15 stored, inserting
            // a new name makes 16, and the last one goes.
            if(RV.PInfo.enemys.Count > 15) {
                RV.PInfo.enemys.Remove(RV.PInfo.enemys[RV.PInfo.enemys.Count - 1]);
            }
            RV.PInfo.Save();
        }

        private void name_GotFocus(object sender, RoutedEventArgs e) {
            var template = name.Template;
            // name is an editable ComboBox. Typed text is caught through the PART_EditableTextBox
            // in its template, which is found here because the template has been applied by the
            // time the control gets focus.
            var myTextBox = (TextBox)template.FindName("PART_EditableTextBox", name);
            if(!isAdd) {
                myTextBox.TextChanged += nameText_TextChanged;
                isAdd = true;
            }
        }

        private void nameText_TextChanged(object sender, TextChangedEventArgs e) {
            // Forwards the change to name_TextChanged, which does not use its arguments.
            name_TextChanged(this, null);
        }

        private void face_pic_onClick(Object obj) {
            if(isInit)
                return;
            // The picker starts at the current picture, or at RV.WorkPath when slot 8 is empty.
            WResSelect resSelect = new WResSelect(9, data.args[8] != "", -1, data.args[8] == "" ? RV.WorkPath : data.args[8]);
            resSelect.Owner = Window.GetWindow(this);
            if(resSelect.ShowDialog() == true) {
                // The path is stored relative to RV.WorkPath by removing that folder and its
                // backslash.
                data.args[8] = (resSelect.SelectItem as string).Replace(RV.WorkPath + "\\", "");
                face_pic.setText(data.args[8]);
            } else {
                // If the dialog is closed without a selection but with the delete flag set, the
                // face picture is cleared.
                if(resSelect.isDel) {
                    data.args[8] = "";
                    face_pic.setText(data.args[8]);
                }
            }
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void wr1_Checked(object sender, RoutedEventArgs e) {
            if(isInit)
                return;
            // Choosing a side rewrites both slots 9 and 10 with that side and the current fx and
            // fy numbers, in the "<side>_<number>" form that setData parses.
            data.args[9] = DEvent.po_right + "_" + fxNum.Value.ToString();
            data.args[10] = DEvent.po_right + "_" + fyNum.Value.ToString();
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void wr2_Checked(object sender, RoutedEventArgs e) {
            if(isInit)
                return;
            data.args[9] = DEvent.po_left + "_" + fxNum.Value.ToString();
            data.args[10] = DEvent.po_left + "_" + fyNum.Value.ToString();
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void fxNum_OnValueChanged(iFNumberBox sender) {
            if(isInit)
                return;
            // The side comes from wr1; if wr1 is not checked, left is used.
            if(wr1.IsChecked == true) {
                data.args[9] = DEvent.po_right + "_" + fxNum.Value.ToString();
            } else {
                data.args[9] = DEvent.po_left + "_" + fxNum.Value.ToString();
            }
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void fyNum_OnValueChanged(iFNumberBox sender) {
            if(isInit)
                return;
            if(wr1.IsChecked == true) {
                data.args[10] = DEvent.po_right + "_" + fyNum.Value.ToString();
            } else {
                data.args[10] = DEvent.po_left + "_" + fyNum.Value.ToString();
            }
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void fp_1_Checked(object sender, RoutedEventArgs e) {
        }

        private void jj_OnValueChanged(iFNumberBox sender) {
            if(isInit)
                return;
            // Turns the fraction back into a percentage, for example 1.5 becomes "150.0", which
            // double.Parse in setData reads as 150.
            data.args[6] = (jj.Value * 100).ToString();
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void hj_OnValueChanged(iFNumberBox sender) {
            if(isInit)
                return;
            data.args[7] = (hj.Value * 100).ToString();
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void nxNum_OnValueChanged(iFNumberBox sender) {
            if(isInit)
                return;
            // The slots from 11 to 14 take nxNum, nyNum, mxNum and myNum in that order, matching
            // the reads in setData.
            data.args[11] = nxNum.Value.ToString();
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void nyNum_OnValueChanged(iFNumberBox sender) {
            if(isInit)
                return;
            data.args[12] = nyNum.Value.ToString();
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void mxNum_OnValueChanged(iFNumberBox sender) {
            if(isInit)
                return;
            data.args[13] = mxNum.Value.ToString();
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void myNum_OnValueChanged(iFNumberBox sender) {
            if(isInit)
                return;
            data.args[14] = myNum.Value.ToString();
            RV.MainWindow.mainPlaneAVG.canvas.updateTalk();
        }

        private void name_DropDownOpened(object sender, EventArgs e) {
            // The items are rebuilt from RV.PInfo.enemys every time the list opens. Each item
            // holds the PClassify object itself, so a right-click can find it again by reference.
            name.Items.Clear();
            if(RV.PInfo.enemys.Count > 0) {
                for(int i = 0; i < RV.PInfo.enemys.Count; i++) {
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.ToolTip = RF.T("右键删除记录");
                    cbi.Content = RV.PInfo.enemys[i];
                    cbi.PreviewMouseDown += Cbi_PreviewMouseDown;
                    name.Items.Add(cbi);
                }
            }
        }

        private void Cbi_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            // A right-click removes that entry from the recent-names list and closes the
            // drop-down.
            if(e.RightButton == MouseButtonState.Pressed) {
                ComboBoxItem cbi = sender as ComboBoxItem;
                PClassify pc = cbi.Content as PClassify;
                RV.PInfo.enemys.Remove(pc);
                name.IsDropDownOpen = false;
            }
        }
    }
}
