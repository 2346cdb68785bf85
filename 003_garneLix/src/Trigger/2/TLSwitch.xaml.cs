/*
 * Dialog that edits one event holding two string arguments: a combo-box index in args[0] and an
 * on/off flag in args[1]. After the dialog closes, the caller reads data, which is null when
 * cancelled.
 */
using System.Windows;
using System.Windows.Controls;

using GarneLix.Data;
using GarneLix.window;

namespace GarneLix.Trigger._2
{
    /// <summary>
    /// TLSwitch.xaml 的交互逻辑
    /// </summary>
    public partial class TLSwitch : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TLSwitch(DMapBase map, DEvent data=null)
        {
            InitializeComponent();
            this.map = map;
            // With no event given, it starts from code 211 with index 0 and the flag on. Otherwise
            // it edits what data.copy() returns rather than the argument itself.
            if (data == null)
            {
                this.data = new DEvent(null, false);
                this.data.code = 211;
                this.data.args = new string[]{"0","true"};
            }
            else
                this.data = data.copy();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        private void init()
        {
            // int.Parse throws if args[0] is not an integer. args[1] counts as checked only when
            // it is exactly "true".
            cb.SelectedIndex = int.Parse(data.args[0]);
            r1.IsChecked = data.args[1] == "true";
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clearing data tells the caller the dialog was cancelled, together with DialogResult
            // false.
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = cb.SelectedIndex.ToString();
            // An unchecked flag is written as "0", and init reads that back as unchecked.
            data.args[1] = r1.IsChecked==true? "true" : "0";
            DialogResult = true;
        }
    }
}
