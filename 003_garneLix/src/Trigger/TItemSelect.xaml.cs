/*
 * Dialog for choosing one entry from three lists (c1, c2, c3), each paired with a radio button
 * (r1, r2, r3) that selects the category. The constructor takes the starting category and id. On
 * Loaded, the lists are filled through RV.NowSetting and the given id is preselected in the
 * matching list. OK writes the checked category and its selected id back into the public type and
 * id fields for the caller.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.window;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.Trigger
{
    /// <summary>
    /// TItemSelect.xaml 的交互逻辑
    /// </summary>
    public partial class TItemSelect : WToolsBase
    {
        //0物品，1武器，2护甲
        public int type = 0;
        public int id = 0;
        /// <summary>
        /// The zero assignments are overwritten at once by t and i.
        /// </summary>
        public TItemSelect(int t, int i)
        {
            type = 0;
            id = 0;
            type = t;
            id = i;
            InitializeComponent();
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            RV.NowSetting.itemForCtrl(c1);
            RV.NowSetting.ArmsForCtrl(c2);
            RV.NowSetting.ArmorForCtlr(c3);

            // Every list starts at its first entry, so categories other than the starting one
            // still have a valid selection.
            c1.SelectedIndex = 0;
            c2.SelectedIndex = 0;
            c3.SelectedIndex = 0;

            if (type == 0)
            {
                r1.IsChecked = true;
                // The id is narrowed to short when it is passed to setForCtrl.
                RV.NowSetting.setForCtrl(c1, (short)id);
            }
            else if (type == 1)
            {
                r2.IsChecked = true;
                RV.NowSetting.setForCtrl(c2, (short)id);
            }
            else if (type == 2)
            {
                r3.IsChecked = true;
                RV.NowSetting.setForCtrl(c3, (short)id);
            }

        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // If no radio button is checked, type and id keep the values passed to the
            // constructor.
            if (r1.IsChecked == true)
            {
                type = 0;
                id = RV.NowSetting.selelctForCtrl(c1);
            }
            else if (r2.IsChecked == true)
            {
                type = 1;
                id = RV.NowSetting.selelctForCtrl(c2);
            }
            else if (r3.IsChecked == true)
            {
                type = 2;
                id = RV.NowSetting.selelctForCtrl(c3);
            }
            this.DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Handles r1, r2 and r3 by comparing sender, so only the list for the checked category can
        /// be edited.
        /// </summary>
        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            c1.IsEnabled = false;
            c2.IsEnabled = false;
            c3.IsEnabled = false;
            if (sender == r1)
            {
                c1.IsEnabled = true;
            }
            else if (sender == r2)
            {
                c2.IsEnabled = true;
            }
            else if (sender == r3)
            {
                c3.IsEnabled = true;
            }
        }
    }
}
