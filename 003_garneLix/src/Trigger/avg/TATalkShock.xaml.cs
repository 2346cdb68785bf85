/*
 * Edits an event with code 313 holding three numbers: a time in args[0], where "-1" stands for the
 * checked check1 state, and two values in args[1] and args[2]. Each value has a number box (t1,
 * t2) and a slider (s1, s2). The two are kept in step in both directions through paired change
 * handlers. okBtn_Click writes the time from time or "-1" and the two values from the number
 * boxes.
 */
using GarneLix.Contrl;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// TATalkShock.xaml 的交互逻辑
    /// </summary>
    public partial class TATalkShock : window.WToolsBase
    {
        public Data.DEvent data;
        public TATalkShock(Data.DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new Data.DEvent(null, false);
                data.code = 313;
                data.args = new string[]{"-1","0","0"};
            }
            else
            {
                // Unlike the sibling dialogs, the passed event is not copied, so OK writes
                // straight into the caller's event.
                data = evt;
            }
            t1.OnValueChanged += T1_OnValueChanged;
            t2.OnValueChanged += T2_OnValueChanged;
        }

        private void T2_OnValueChanged(iFNumberBox sender)
        {
            // This handler can run before s2 exists, so it returns early in that case. The slider
            // receives the integer part of the number box, e.g. 3.7 becomes 3.
            if (s2 == null) return;
            s2.Value = (int)t2.Value;
        }

        private void T1_OnValueChanged(iFNumberBox sender)
        {
            if (s1 == null) return;
            s1.Value = (int)t1.Value;
        }

        /// <summary>
        /// For "-1", the time box keeps its own default and the g1 group is disabled. Otherwise
        /// args[0] must parse as a decimal.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if(data.args[0] == "-1")
            {
                g1.IsEnabled = false;
                check1.IsChecked = true;
            }
            else
            {
                time.Value = decimal.Parse(data.args[0]);
            }

            // The sliders are set first and the number boxes after them. Each assignment then goes
            // through the paired handlers to the other control.
            s1.Value = int.Parse(data.args[1]);
            s2.Value = int.Parse(data.args[2]);

            t1.Value = decimal.Parse(data.args[1]);
            t2.Value = decimal.Parse(data.args[2]);

        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // data is left as it is. Since args are written only in okBtn_Click, a cancelled
            // dialog does not change the event.
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            if(check1.IsChecked == true)
            {
                data.args[0] = "-1";
            }
            else
            {
                data.args[0] = $"{time.Value}";
            }
            // The number boxes, not the sliders, are the stored source, so any fraction in t1 or
            // t2 is kept in the text.
            data.args[1] = $"{t1.Value}";
            data.args[2] = $"{t2.Value}";
            this.DialogResult = true;
        }

        private void s1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (t1 == null) return;
            t1.Value = (decimal)s1.Value;
        }

        private void s2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (t2 == null) return;
            t2.Value = (decimal)s2.Value;
        }

        private void check1_Click_1(object sender, RoutedEventArgs e)
        {
            if (g1 == null)
                return;
            // g1 is enabled exactly when check1 is unchecked, which mirrors how Window_Loaded
            // treats "-1".
            g1.IsEnabled = !check1.IsChecked.Value;
        }
    }
}
