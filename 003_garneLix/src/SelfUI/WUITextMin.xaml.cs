/*
 * Edits a text element's settings in a dialog. The constructor takes a copy of the given DUIMText,
 * init() shows its values in the controls, and each control's handler writes its change straight
 * back into that copy. The caller reads the edited copy through data after OK, which sets
 * DialogResult to true; cancel only closes the window.
 */
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarneLix.SelfUI.Data;

namespace GarneLix.SelfUI
{
    public partial class WUITextMin : GarneLix.window.WToolsBase
    {
        public DUIMText data;
        private bool isInit;
        public WUITextMin(DUIMText data)
        {
            InitializeComponent();
            // Working on a copy leaves the caller's object unchanged when the dialog is cancelled.
            this.data = GarneLix.Root.RP.Copy(data);
            value.listType = 2;
            isInit = false;
        }
        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            isInit = true;
            init();
            isInit = false;
        }
        public void init()
        {
            // textType 0 shows fixed text, 1 shows a value picked by id, and any other value shows
            // script text; types 0 and 2 both keep their text in data.text.
            if (data.textType == 0)
            {
                s1.IsChecked = true;
                appoint.Text = data.text;
            }
            else if (data.textType == 1)
            {
                s2.IsChecked = true;
                value.init(GarneLix.Root.RF.FindValue(data.vid));
            }
            else
            {
                s3.IsChecked = true;
                script.Text = data.text;
            }
            // Any alignment other than 0 or 1 shows the third button, here and for HAlign.
            if (data.VAlign == 0)
            {
                vr1.IsChecked = true;
            }
            else if (data.VAlign == 1)
            {
                vr2.IsChecked = true;
            }
            else
            {
                vr3.IsChecked = true;
            }
            if (data.HAlign == 0)
            {
                hr1.IsChecked = true;
            }
            else if (data.HAlign == 1)
            {
                hr2.IsChecked = true;
            }
            else
            {
                hr3.IsChecked = true;
            }
            x_num.Value = data.x;
            y_num.Value = data.y;
            size.Value = data.fontSize;
            color1.Background = new SolidColorBrush(data.fontColor.ToColor());
            textStyle.SelectedIndex = data.textStyle;
            color2.Background = new SolidColorBrush(data.textStyleColor.ToColor());
            isupdate.IsChecked = data.isAutoUpdate;

        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {

            // When the window is shown with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }

        private void color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GarneLix.window.WColor w = new GarneLix.window.WColor((color1.Background as SolidColorBrush).Color);
            w.Owner = this;
            var re = w.ShowDialog();
            if (re == true)
            {
                // The sender decides which colour changes: color1 sets the font colour, and any
                // other sender sets the text style colour.
                if (sender == color1)
                {
                    data.fontColor.SetColor(w.sColor.Color);
                    color1.Background = new SolidColorBrush(data.fontColor.ToColor());
                }
                else
                {
                    data.textStyleColor.SetColor(w.sColor.Color);
                    color2.Background = new SolidColorBrush(data.textStyleColor.ToColor());
                }

            }
        }

        private void isupdate_Click(object sender, RoutedEventArgs e)
        {
            data.isAutoUpdate = isupdate.IsChecked == true;
        }

        private void textStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 while nothing is selected, so this guard keeps -1 from being
            // stored as a style.
            if (textStyle.SelectedIndex < 0) return;
            data.textStyle = (short)textStyle.SelectedIndex;
        }

        private void size_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            // The number box value is cast to int, which drops any fraction.
            data.fontSize = (int)size.Value;
        }

        private void x_num_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            data.x = (int)x_num.Value;
        }

        private void y_num_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            data.y = (int)y_num.Value;
        }

        private void vr1_Checked(object sender, RoutedEventArgs e)
        {
            // Reads all three buttons, so the result is the same whichever button raised the
            // event; if none is checked, the value is 2.
            if (vr1.IsChecked == true)
            {
                data.VAlign = 0;
            }
            else if (vr2.IsChecked == true)
            {
                data.VAlign = 1;
            }
            else
            {
                data.VAlign = 2;
            }
        }

        private void hr1_Checked(object sender, RoutedEventArgs e)
        {
            // Follows the same rule as VAlign: the first checked of hr1 and hr2 decides, otherwise
            // the value is 2.
            if (hr1.IsChecked == true)
            {
                data.HAlign = 0;
            }
            else if (hr2.IsChecked == true)
            {
                data.HAlign = 1;
            }
            else
            {
                data.HAlign = 2;
            }
        }

        private void s1_Checked(object sender, RoutedEventArgs e)
        {
            // All three inputs are disabled first, and only the one matching the chosen text type
            // is re-enabled, so just one text source can be edited at a time.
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
        }

        private void script_TextChanged(object sender, TextChangedEventArgs e)
        {
            // appoint and script both write data.text, so whichever box changed last decides the
            // stored text.
            data.text = script.Text;
        }

        private void value_onSelect(object obj)
        {
            // A selection that is not a DValue leaves vid unchanged.
            var v = obj as GarneLix.Data.DValue;
            if (v != null)
            {
                data.vid = v.id;
            }
        }

        private void appoint_TextChanged(object sender, TextChangedEventArgs e)
        {
            data.text = appoint.Text;
        }
    }
}
