/*
 * Edits one event's three string arguments in a dialog: the constructor supplies the event,
 * loading parses the arguments into two selectors and a numeric control, and OK writes them back
 * and sets DialogResult true, while cancel sets it false and writes nothing.
 */
#pragma warning disable CA2007
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._4 {
    public partial class TEAction1 : WToolsBase {

        /// <summary>
        /// A passed-in event is held by reference, so OK changes the caller's object directly.
        /// </summary>
        public DEvent data;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="evt"></param>
        public TEAction1(DEvent evt = null) {
            InitializeComponent();
            if (evt == null) {
                // Defaults to code 4101 with three "0" arguments, so loading can parse all three.
                data = new DEvent(null, false);
                data.code = 4101;
                data.args = new string[] { "0", "0", "0" };
            } else {
                data = evt;
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e) {
            // Needs at least three numeric arguments, or int.Parse or the indexing throws.
            c1.SelectedIndex = int.Parse(data.args[0]);
            n1.Value = int.Parse(data.args[1]);
            c2.SelectedIndex = int.Parse(data.args[2]);
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okBtn_Click(object sender, RoutedEventArgs e) {
            data.args[0] = c1.SelectedIndex.ToString();
            data.args[1] = n1.Value.ToString();
            data.args[2] = c2.SelectedIndex.ToString();
            DialogResult = true;
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelBtn_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }
    }
}
