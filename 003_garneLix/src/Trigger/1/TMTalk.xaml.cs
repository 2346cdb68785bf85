/*
 * Edits a code-101 talk event: args[0] is a numeric id picked from tCombo, args[1] a flag from c1,
 * args[2] a name and args[3] the text. The constructor edits a copy or builds a default with id
 * -1. init fills the combo from the map before selecting, and okBtn_Click writes every control
 * back into args.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._1
{
    /// <summary>
    /// TMTalk.xaml 的交互逻辑
    /// </summary>
    public partial class TMTalk : WToolsBase
    {
        public DEvent data;

        DMapBase map;

        public TMTalk(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent(null);
                this.data.code = 101;
                this.data.args = new string[] { "-1", RM.K1_21, "", "" };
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
            // The combo must be filled from the map before the saved id can be selected, so map
            // has to be non-null here.
            map.TirggerForCtrl(tCombo, true);
            // args[0] must parse as a short, or this throws.
            RV.NowSetting.setForCtrl(tCombo, short.Parse(data.args[0]));
            c1.IsChecked = data.args[1] == RM.K1_20;
            // A checked c1 disables the name box; CheckBox_Click keeps this in step after load.
            name.IsEnabled = c1.IsChecked == false;
            name.Text = data.args[2];
            main.Text = data.args[3];
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = RV.NowSetting.selelctForCtrl(tCombo).ToString() ?? "";
            data.args[1] = c1.IsChecked == true ? RM.K1_20 : RM.K1_21;
            data.args[2] = name.Text;
            data.args[3] = main.Text;
            DialogResult = true;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            name.IsEnabled = c1.IsChecked == false;
        }
    }
}
