/*
 * Edits a three-argument DEvent, with code 309 by default: Loaded parses each argument into wv1,
 * wv2 and time, OK writes their values back into the same args array, and Cancel closes without
 * writing.
 */
using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEViewMove.xaml 的交互逻辑
    /// </summary>
    public partial class TEViewMove : WToolsBase
    {
        public DEvent data;

        public TEViewMove(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 309;
                data.args = new[] {"2", "2", "1"};
            }
            else
            {
                data = evt;
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            
            // Requires three numeric arguments; int.Parse throws on anything else.
            wv1.Value = int.Parse(data.args[0]);
            wv2.Value = int.Parse(data.args[1]);
            time.Value = int.Parse(data.args[2]);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // args is changed in place, so a passed-in event carries the edits and DialogResult
            // only signals whether they were accepted.
            data.args[0] = wv1.Value.ToString() ?? "";
            data.args[1] = wv2.Value.ToString() ?? "";
            data.args[2] = time.Value.ToString() ?? "";
            this.DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
