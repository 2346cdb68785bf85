/*
 * Edits a text element in a WPF panel. The text comes from one of three sources chosen by radio
 * buttons: typed text, a selected value, or a script. The typed text and the script both store
 * into data.text. Each handler writes its field into the data, calls updateText() to measure the
 * text, rebuild the preview bitmap and refresh the position panel, and then calls win.edit(). The
 * isInit flag holds the handlers back while init() loads the stored values into the controls.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// PlaneText.xaml 的交互逻辑
    /// </summary>
    public partial class PlaneText : UserControl
    {
        Data.DUIText data;
        WUIMain win;
        List<Data.DUICtrlBase> ctrls;
        bool isInit;
        bool isCtrl;
        UBase ubase;
        public PlaneText(Data.DUIText data, WUIMain win,List<Data.DUICtrlBase> ctrls, UBase ubase, bool isCtrl = false)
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
            main.Title = GarneLix.Root.RF.T("395");
            main.Elemnt = main_g;
            //依赖
            baseRoot.setData(data, win, ctrls, ubase);
            basePlane.setData(data, win, ctrls, ubase,false);
            init();
            if (isCtrl)
            {
            }
            else
            {
                win.t1.onMoveCtrl += T1_onMoveCtrl;
            }
            // Set only after init() and the subscription, so every programmatic value set during
            // load is ignored by the guarded handlers.
            isInit = true;
        }
        private void script_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isInit) return;
            data.text = script.Text;
            updateText();
            win.edit();
        }
        /// <summary>
        /// A null or non-DValue selection leaves vid unchanged, but the text is still redrawn and
        /// win.edit() is still called.
        /// </summary>
        private void value_onSelect(object obj)
        {
            if (!isInit) return;
            GarneLix.Data.DValue v = obj as GarneLix.Data.DValue;
            if (v != null)
            {
                data.vid = v.id;
            }
            updateText();
            win.edit();
        }

        private void appoint_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isInit) return;
            data.text = appoint.Text;
            updateText();
            win.edit();
        }

        /// <summary>
        /// Disables all three source inputs and then enables only the checked one. textType is
        /// written even before isInit; during init() this writes back the value that init() read.
        /// </summary>
        private void s1_Checked(object sender, RoutedEventArgs e)
        {
            appoint.IsEnabled = false;
            value.IsEnabled = false;
            script.IsEnabled = false;
            if (s1.IsChecked == true)
            {
                data.textType = 0;
                appoint.IsEnabled = true;
            }
            else if (s2.IsChecked == true)
            {
                data.textType = 1;
                value.IsEnabled = true;
            }
            else
            {
                data.textType = 2;
                script.IsEnabled = true;
            }
            //尺寸
            if (!isInit) return;
            updateText();
            win.edit();
        }

        private void color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The dialog starts from the clicked border's current colour, which init() sets as a
            // SolidColorBrush.
            GarneLix.window.WColor w = new GarneLix.window.WColor((((sender as Border).Background as SolidColorBrush).Color));
            w.Owner = Window.GetWindow(this);
            if (w.ShowDialog() == true)
            {
                // Any sender other than color1 edits textStyleColor.
                if (sender == color1)
                {
                    data.fontColor.SetColor(w.sColor.Color);
                    color1.Background = new SolidColorBrush(data.fontColor.ToColor());
                    updateText();
                    win.edit();
                }
                else
                {
                    data.textStyleColor.SetColor(w.sColor.Color);
                    color2.Background = new SolidColorBrush(data.textStyleColor.ToColor());
                    updateText();
                    win.edit();
                }
            }
        }

        private void isupdate_Click(object sender, RoutedEventArgs e)
        {
            // Has no isInit guard, because Click is raised by user clicks and not by init()
            // setting IsChecked.
            data.isAutoUpdate = isupdate.IsChecked == true;
            win.edit();
        }

        private void textStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isInit) return;
            // SelectedIndex is -1 when nothing is selected; the data is left unchanged in that
            // case.
            if (textStyle.SelectedIndex < 0) return;
            data.textStyle = (short)textStyle.SelectedIndex;
            updateText();
            win.edit();
        }

        private void size_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit) return;
            data.fontSize = (int)size.Value;
            updateText();
            win.edit();
        }

        private void T1_onMoveCtrl()
        {
            basePlane.updatePointForData();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void init()
        {
            if(data.textType == 0) { s1.IsChecked = true; appoint.Text = data.text; }
            else if(data.textType == 1) { s2.IsChecked = true; value.init(GarneLix.Root.RF.FindValue(data.vid)); }
            else { s3.IsChecked = true; script.Text = data.text; }
            size.Value = data.fontSize;
            color1.Background = new SolidColorBrush(data.fontColor.ToColor());
            textStyle.SelectedIndex = data.textStyle;
            color2.Background = new SolidColorBrush(data.textStyleColor.ToColor());
            isupdate.IsChecked = data.isAutoUpdate;
            isautoline.IsChecked = data.isAutoNewLine;
            linesize.IsEnabled = data.isAutoNewLine;
            linesize.Value = data.lineSize;
            // lineHeight is stored in hundredths, so a stored 125 is shown as 1.25.
            lineheight.Value = (decimal)(data.lineHeight * 1.0 / 100.0);
        }

        /// <summary>
        /// Rebuilds the preview only for a USprite. It measures the text from a "colour|size|text"
        /// string that uses the wrap flag, the wrap width and the line height converted from
        /// hundredths (150 becomes 1.5). It then disposes the old bitmap, creates one at the
        /// truncated measured size and draws the text into it. The position panel is refreshed in
        /// every case, because the element's size may have changed.
        /// </summary>
        public void updateText()
        {
            if (ubase is USprite)
            {
                ISprite.JSize s = ISprite.getDrawTextSize(data.fontColor.TColor() + "|" + data.fontSize + "|" + data.getDrawText(), data.isAutoNewLine, data.lineSize, data.lineHeight * 1.0 / 100.0);
                USprite us = ubase as USprite;
                us.disposeBitmap();
                us.setBitmap(new System.Drawing.Bitmap((int)s.width, (int)s.height));
                us.drawUIText(data);
            }
            //刷新位置控件
            basePlane.updatePoint();
        }

        private void isautoline_Click(object sender, RoutedEventArgs e)
        {
            // A chained assignment stores the wrap flag and enables the wrap-width box from the
            // same value.
            linesize.IsEnabled = data.isAutoNewLine = isautoline.IsChecked == true;
            updateText();
            win.edit();
        }

        /// <summary>
        /// Handles the wrap-width box (linesize), not the font size box.
        /// </summary>
        private void size_OnValueChanged_1(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit) return;
            data.lineSize = (int)linesize.Value;
            updateText();
            win.edit();
        }

        private void lineheight_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (!isInit) return;
            // Converts the box value to hundredths, so 1.25 is stored as 125; init() reverses
            // this.
            data.lineHeight = (short)(lineheight.Value * 100);
            updateText();
            win.edit();
        }
    }
}
