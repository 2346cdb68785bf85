/*
 * Edits a code-102 message event held in four string args: args[0] is a mode chosen by three radio
 * buttons, args[1] a flag from the cc check box, args[2] a name and args[3] the main text. The
 * constructor edits a copy of the passed event or builds a default. init pushes args into the
 * controls, radio changes update args[0] at once, and the other three args are only written when
 * OK is clicked.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._1
{
    /// <summary>
    /// TMMsg.xaml 的交互逻辑
    /// </summary>
    public partial class TMMsg : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TMMsg(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent(null);
                this.data.code = 102;
                // The default args[0] of K1_23 makes init check c3.
                this.data.args = new string[] { RM.K1_23, RM.K1_20, "", "" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        private void init()
        {
            // A value matching none of the three modes leaves every radio button unchecked.
            if (data.args[0] == RM.K1_21)
            {
                c1.IsChecked = true;
            }
            else if (data.args[0] == RM.K1_20)
            {
                c2.IsChecked = true;
            }
            else if (data.args[0] == RM.K1_23)
            {
                c3.IsChecked = true;
            }

            cc.IsChecked = data.args[1] == RM.K1_20;
            name.Text = data.args[2];
            main.Text = data.args[3];
        }

        private void c_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb == c1)
            {
                data.args[0] = RM.K1_21;
            }
            else if (rb == c2)
            {
                data.args[0] = RM.K1_20;
            }
            else if (rb == c3)
            {
                data.args[0] = RM.K1_23;
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // K1_20 marks the box checked, K1_21 unchecked, matching the test in init.
            data.args[1] = cc.IsChecked.Value ? RM.K1_20 : RM.K1_21;

            data.args[2] = name.Text;
            data.args[3] = main.Text;
            DialogResult = true;
        }
    }
}
