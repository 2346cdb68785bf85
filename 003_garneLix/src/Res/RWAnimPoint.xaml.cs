/*
 * Dialog that edits a DResAnimPoint. It keeps the object returned by Root.RP.Copy for the passed
 * point and fills the controls from it on Loaded. Only okBtn_Click writes control values back into
 * that object, and it then sets DialogResult so the caller can read data. Radio r1 stands for type
 * 0 and enables the dir selector, while r2 stands for type 1 and enables t1 and t2 instead.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.window;
using GarneLix.Data;

namespace GarneLix.Res
{
    /// <summary>
    /// RWAnimPoint.xaml 的交互逻辑
    /// </summary>
    public partial class RWAnimPoint : WToolsBase
    {
        /// <summary>
        /// The caller reads this after the dialog closes; its fields change only when OK is
        /// clicked.
        /// </summary>
        public DResAnimBase.DResAnimPoint data;
        public RWAnimPoint(DResAnimBase.DResAnimPoint data)
        {
            InitializeComponent();
            // All edits land on the object returned by Root.RP.Copy, not on the argument reference
            // itself.
            this.data = Root.RP.Copy<DResAnimBase.DResAnimPoint>(data);
        }

        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            if (r1.IsChecked == true)
            {
                dir.IsEnabled = true;
                t1.IsEnabled = false;
                t2.IsEnabled = false;
            }
        }

        private void r2_Checked(object sender, RoutedEventArgs e)
        {
            if (r2.IsChecked == true)
            {
                dir.IsEnabled = false;
                t1.IsEnabled = true;
                t2.IsEnabled = true;
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Type 0 checks r1 and type 1 checks r2; checking one runs its Checked handler, which
            // sets which inputs are enabled. Any other type leaves both radios unchecked.
            r1.IsChecked = data.type == 0;
            r2.IsChecked = data.type == 1;
            dir.SelectedIndex = data.dir;
            x.Value = data.x;
            y.Value = data.y;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Any state other than r1 checked saves type 1, including neither radio checked. The
            // short casts drop fractions, e.g. 3.7 becomes 3.
            data.type = r1.IsChecked == true ? (short)0 : (short)1;
            data.dir = (short)dir.SelectedIndex;
            data.x = (short)x.Value;
            data.y = (short)y.Value;
            this.DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
