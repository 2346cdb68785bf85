/*
 * Dialog that edits an event's three string arguments. args[0] is either a duration from the time
 * box or, when check1 is ticked, the string RF.T(18014) returns. args[1] and args[2] are two
 * numbers, each shown in a number box (t1, t2) and a slider (s1, s2) that update each other
 * through their change handlers. Window_Loaded fills the controls from data, and OK writes them
 * back, taking the numbers from the boxes.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.Trigger._3
{
     public partial class TEShock : window.WToolsBase
    {
        public DEvent data;

        public TEShock(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 302;
                data.args = new string[] { RF.T(18287), "50", "50" };
            }
            else
            {
                // The caller's event is edited in place, so OK changes its arguments directly.
                data = evt;
            }

            t1.OnValueChanged += T1_OnValueChanged;
            t2.OnValueChanged += T2_OnValueChanged;
        }

        private void T2_OnValueChanged(iFNumberBox sender)
        {
            if (null == s2)
                return;
            // The cast through int drops any fraction, so a box value of 37.8 moves the slider to
            // 37.
            s2.Value = (double)(int)t2.Value;

        }

        private void T1_OnValueChanged(iFNumberBox sender)
        {
            if (null == s1)
                return;
            s1.Value = (double)(int)t1.Value;
        }



        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When args[0] holds the RF.T(18014) string, the time box keeps its XAML value and is
            // disabled along with the rest of g1.
            if (data.args[0] == RF.T(18014))
            {
                g1.IsEnabled = false;
                check1.IsChecked = true;
            }
            else
            {
                time.Value = decimal.Parse(data.args[0]);
            }
            s1.Value = int.Parse(data.args[1]);
            s2.Value = int.Parse(data.args[2]);
            t1.Value = decimal.Parse(data.args[1]);
            t2.Value = decimal.Parse(data.args[2]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            if (check1.IsChecked == true)
            {
                data.args[0] = RF.T(18014);
            }
            else
            {
                data.args[0] = time.Value.ToString();
            }
            // The numbers are read from the boxes; the sliders only mirror them.
            data.args[1] = t1.Value.ToString();
            data.args[2] = t2.Value.ToString();
            this.DialogResult = true;
        }



        private void s1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A slider change can fire during InitializeComponent before t1 exists, so t1 is
            // checked for null first.
            if (null == t1)
                return;
            t1.Value = (decimal)s1.Value;
        }

        private void s2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (null == t2)
                return;
            t2.Value = (decimal)s2.Value;
        }

        private void check1_Click_1(object sender, RoutedEventArgs e)
        {
            if (null == g1)
                return;
            // Ticking check1 disables g1 and unticking it re-enables it, matching the state
            // Window_Loaded sets.
            g1.IsEnabled = !check1.IsChecked.Value;
        }
    }
}
