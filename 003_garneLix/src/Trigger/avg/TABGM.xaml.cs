/*
 * Edits a code-221 event whose single arg is the id of a background music entry. init fills comb,
 * then selects the item whose integer Tag equals args[0]. okBtn_Click stores the selected item's
 * Tag back as a string, and cancel nulls data so callers can tell the result.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// TABGM.xaml 的交互逻辑
    /// </summary>
    public partial class TABGM : WToolsBase
    {
        public DEvent data;

        DMapBase map;

        public TABGM(DMapBase map = null, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent(null);
                this.data.code = 221;
                // The default id is RM.K3_35, which init parses as an int.
                this.data.args = new string[] { RM.K3_35 };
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
            RV.NowSettingAVG.bgmForCtrl(comb);
            // Each item's Tag is cast to int, so bgmForCtrl must store integer tags; with no match
            // nothing is selected.
            for (int i = 0; i < comb.Items.Count; i++)
            {
                ComboBoxItem cbi = comb.Items[i] as ComboBoxItem;
                if ((int)cbi.Tag == int.Parse(data.args[0]))
                {
                    cbi.IsSelected = true;
                }
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no selection, args[0] keeps its previous value.
            if (comb.SelectedItem != null)
            {
                ComboBoxItem cbi = comb.SelectedItem as ComboBoxItem;
                data.args[0] = cbi.Tag?.ToString() ?? "";
            }
            DialogResult = true;
        }
    }
}
