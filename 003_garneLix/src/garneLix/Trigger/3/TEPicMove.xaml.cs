/*
 * Edits a DEvent with twelve string arguments in a dialog, defaulting to code 307 when no event is
 * passed. Loaded parses every argument into the controls, and OK writes them all back into the
 * same args array. wsr1_Checked keeps only one pair of inputs enabled, either the numeric wv1/wv2
 * or the lists wl1/wl2.
 */
using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEPicMove.xaml 的交互逻辑
    /// </summary>
    public partial class TEPicMove : WToolsBase
    {
        public DEvent data;

        public TEPicMove(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 307;
                data.args = new[] {"1", "1", "1", "2", "2", "2", "2", "0", "0", "0", "2", "2"};
            }
            else
            {
                data = evt;
            }

            // listType is set here, so it is already in place when Loaded later calls init on both
            // lists.
            wl1.listType = 1;
            wl2.listType = 1;
        }
        
        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (RV.TInfo.language != 2)
            {
                Width = 480;
            }
            
            id.Value = int.Parse(data.args[0]);
            time.Value = int.Parse(data.args[1]);
            // Only "2" leaves the box unchecked; OK writes back "1" or "2", so any other stored
            // value becomes "1".
            wait.IsChecked = (data.args[2] == "2" ? 0 : 1) == 1;
            wr1.IsChecked = data.args[3] == "2";
            wr2.IsChecked = data.args[3] == "1";
            // args[4] decides how args[5] and args[6] are read: "2" reads them as plain numbers
            // for wv1 and wv2, and anything else reads them as ids looked up through FindValue for
            // the two lists.
            if (data.args[4] == "2")
            {
                wsr1.IsChecked = true;
                wv1.Value = int.Parse(data.args[5]);
                wv2.Value = int.Parse(data.args[6]);
            }
            else
            {
                wsr2.IsChecked = true;
                wl1.init(RF.FindValue(int.Parse(data.args[5])));
                wl2.init(RF.FindValue(int.Parse(data.args[6])));
            }
            sv1.Value = int.Parse(data.args[7]);
            sv2.Value = int.Parse(data.args[8]);
            ov.Value = int.Parse(data.args[9]);
            av.Value = int.Parse(data.args[10]);
            mirror.IsChecked = data.args[11] == "1";
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = id.Value.ToString() ?? "";
            data.args[1] = time.Value.ToString() ?? "";
            data.args[2] = wait.IsChecked == true ? "1" : "2";
            data.args[3] = wr1.IsChecked == true ? "2" : "1";
            if (wsr1.IsChecked == true)
            {
                data.args[4] = "2";
                data.args[5] = wv1.Value.ToString() ?? "";
                data.args[6] = wv2.Value.ToString() ?? "";
            }
            else
            {
                data.args[4] = "1";
                // Each list's tag is read as a DValue and its id stored, so args[5] and args[6]
                // hold ids in list mode and numbers in value mode.
                data.args[5] = (wl1.tag as DValue).id.ToString() ?? "";
                data.args[6] = (wl2.tag as DValue).id.ToString() ?? "";
            }

            data.args[7] = sv1.Value.ToString() ?? "";
            data.args[8] = sv2.Value.ToString() ?? "";
            data.args[9] = ov.Value.ToString() ?? "";
            data.args[10] = av.Value.ToString() ?? "";
            data.args[11] = mirror.IsChecked == true ? "1" : "2";
            this.DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Handles both mode radios: all four inputs are disabled first, then wsr1 as sender
        /// enables the numeric pair and any other sender enables the lists.
        /// </summary>
        private void wsr1_Checked(object sender, RoutedEventArgs e)
        {
            wv1.IsEnabled = false;
            wv2.IsEnabled = false;
            wl1.IsEnabled = false;
            wl2.IsEnabled = false;
            if (sender == wsr1)
            {
                wv1.IsEnabled = true;
                wv2.IsEnabled = true;
            }
            else
            {
                wl1.IsEnabled = true;
                wl2.IsEnabled = true;
            }
        }
    }
}
