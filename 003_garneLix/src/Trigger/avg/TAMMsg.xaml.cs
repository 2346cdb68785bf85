/*
 * Edits an event with code 110 through a dialog: a name, a main text, a speed index, a position
 * and a flag. The first six entries of args map onto the controls. The position is either one of
 * three tokens ("CC", "C", "0") chosen by radio button r1 with cpoint, or numeric x and y values
 * chosen by r2 with xNum and yNum. Window_Loaded fills the controls from the working copy, and
 * okBtn_Click writes them back.
 */
using GarneLix.Contrl;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// TAMMsg.xaml 的交互逻辑
    /// </summary>
    public partial class TAMMsg : window.WToolsBase
    {
        public Data.DEvent data;
        Data.DMapBase map;
        public TAMMsg(Data.DMapBase map, Data.DEvent data = null)
        {
            InitializeComponent();
            this.map = map;     
            if (data == null)
            {
                this.data = new Data.DEvent(null, false);
                this.data.code = 110;
                // The default holds 15 entries, but only indexes 0 to 5 are read or written here;
                // later entries are carried through unchanged.
                this.data.args = new string[] {"","","0","0","0","true", "false", "false", "","C","C","false","false","false","false" };
            }
            else
            {
                // The dialog edits a copy, so Cancel leaves the caller's event untouched.
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        void init()
        {
            name.Text = data.args[0];
            main.Text = data.args[1];
            // args[2] stores the combo index, not a speed value, so the speed list order must
            // match what is saved.
            speed.SelectedIndex = int.Parse(data.args[2]);
            // The three tokens map to cpoint indexes 0, 1 and 2, in the same order as the array in
            // okBtn_Click. Any other value is read as numbers, e.g. args[3]="12" and args[4]="30"
            // give r2 with x 12 and y 30. A non-numeric value makes int.Parse throw.
            if (data.args[3] == "CC")
            {
                r1.IsChecked = true;
                cpoint.SelectedIndex = 0;
            }
            else if (data.args[3] == "C")
            {
                r1.IsChecked = true;
                cpoint.SelectedIndex = 1;
            }
            else if (data.args[3] == "0")
            {
                r1.IsChecked = true;
                cpoint.SelectedIndex = 2;
            }
            else
            {
                r2.IsChecked = true;
                xNum.Value = int.Parse(data.args[3]);
                yNum.Value = int.Parse(data.args[4]);
            }
            cc.IsChecked = data.args[5] == "true";
        }

        /// <summary>
        /// Both radio buttons share this handler. The one sender compared to r1 decides whether the
        /// preset list or the mm panel is enabled.
        /// </summary>
        private void c_Checked(object sender, RoutedEventArgs e)
        {
            var t = sender as RadioButton;
            if (t == r1)
            {
                cpoint.IsEnabled = true;
                mm.IsEnabled = false;
            }
            else
            {
                cpoint.IsEnabled = false;
                mm.IsEnabled = true;
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = name.Text;
            data.args[1] = main.Text;
            data.args[2] = $"{speed.SelectedIndex}";
            if(r1.IsChecked== true)
            {
                string[] t = { "CC", "C", "0" };
                // In token mode the same token goes into both args[3] and args[4], e.g. cpoint
                // index 1 stores "C" and "C".
                data.args[3] = data.args[4] = t[cpoint.SelectedIndex];
            }
            else
            {
                data.args[3] = $"{xNum.Value}";
                data.args[4] = $"{yNum.Value}";
            }
            data.args[5] = cc.IsChecked.Value?"true":"false";
            this.DialogResult = true;
        }
    }
}
