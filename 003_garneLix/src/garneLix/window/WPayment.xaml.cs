/*
 * Shows a modal chooser: each of the three buttons stores 0, 1 or 2 in selectType and closes with
 * DialogResult true, so the caller can read the choice after ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.window
{
    /// <summary>
    /// WPayment.xaml 的交互逻辑
    /// </summary>
    public partial class WPayment : WToolsBase
    {
        public int selectType;
        public WPayment()
        {
            // If the window closes without a button press, selectType keeps 0, the same value the
            // first button sets.
            selectType = 0;
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            selectType = 0;
            this.DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            selectType = 1;
            this.DialogResult = true;
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            selectType = 2;
            this.DialogResult = true;
        }
    }
}
