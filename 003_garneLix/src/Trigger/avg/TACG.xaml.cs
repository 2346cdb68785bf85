/*
 * Runs a modal dialog that picks one entry from a combo box and stores its integer Tag as the only
 * argument of an event with code 220. The constructor prepares a working event, Window_Loaded
 * selects the matching item, and the OK and Cancel handlers decide what the caller gets back in
 * data.
 */
using GarneLix.Contrl;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// TACG.xaml 的交互逻辑
    /// </summary>
    public partial class TACG : window.WToolsBase
    {

        public Data.DEvent data;
        Data.DMapBase map;
        public TACG(Data.DMapBase map = null,Data.DEvent data = null)
        {
            InitializeComponent();
            this.map = map;    
            if (data == null)
            {
                // When no event is given, a new one is built whose single argument "0" preselects
                // the item tagged 0.
                this.data = new Data.DEvent(null, false);
                this.data.code = 220;
                this.data.args = new string[] { "0" };
            }
            else
            {
                // An existing event is copied, so the caller's event stays unchanged until it
                // reads data back after OK.
                this.data = data.copy();
            }
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        void init()
        {
            // After comb is handed to cgForCtrl, each item's Tag is cast to int and compared with
            // args[0]. If args[0] is "0", the item tagged 0 is selected.
            Root.RV.NowSettingAVG.cgForCtrl(comb);
            for(int i = 0; i < comb.Items.Count; i++)
            {
                var t = comb.Items[i] as ComboBoxItem;
                if((int)t.Tag == int.Parse(data.args[0]))
                {
                    t.IsSelected = true;
                }
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clearing data means a caller that reads it after a false DialogResult gets null, not
            // a partly edited event.
            data = null;
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, args[0] keeps its loaded value.
            if(comb.SelectedItem != null)
            {
                var t = comb.SelectedItem as ComboBoxItem;
                data.args[0] = $"{t.Tag}";
            }
            this.DialogResult = true;
        }
    }
}
