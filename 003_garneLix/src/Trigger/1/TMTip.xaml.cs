/*
 * Dialog that edits a single-text tip event: with no event given it starts a code-104 event whose
 * only arg is empty, otherwise it works on data.copy(); OK stores the text box into args[0] and
 * Cancel sets data to null before closing.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.window;
using GarneLix.Data;

namespace GarneLix.Trigger._1
{
    public partial class TMTip : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TMTip(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent(null, false);
                this.data.code = 104;
                this.data.args = new string[] { "" };
            }
            else this.data = data.copy();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }
        private void init()
        {
            main.Text = data.args[0];
        }





        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = main.Text;
            DialogResult = true;
        }
    }
}
