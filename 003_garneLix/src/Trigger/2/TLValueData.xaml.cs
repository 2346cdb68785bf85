/*
 * Dialog that picks one value source out of seven kinds, each tied to a radio button r1–r7 and one
 * or two combo boxes. The fields type (0–6), select1 and select2 encode the choice. The
 * constructor takes the current choice. Window_Loaded fills the lists from RV.NowSetting and the
 * map, then init restores the choice onto the controls. okBtn_Click writes the new choice back
 * into the public fields for the caller to read.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.window;

using GarneLix.Root;

namespace GarneLix.Trigger._2
{
    /// <summary>
    /// TLValueData.xaml 的交互逻辑
    /// </summary>
    public partial class TLValueData : WToolsBase
    {
        DMapBase map;
        //type idd1 idd2
        public short type = 0, select1 = 0, select2 = 0;

        /// <summary>
        /// The fields are only stored here. They reach the controls in init, after the window has
        /// loaded and the lists are filled.
        /// </summary>
        public TLValueData(DMapBase map, short t, short s1, short s2)
        {
            type = t;
            select1 = s1;
            select2 = s2;
            this.map = map;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The lists are filled before init so the restored selections have items to point at.
            // c5_1, c6 and c7_1 get no items here.
            RV.NowSetting.itemForCtrl(c1);
            RV.NowSetting.ArmsForCtrl(c2);
            RV.NowSetting.ArmorForCtlr(c3);
            RV.NowSetting.powForCtlr(c4);

            map.TirggerForCtrl(c5,true);
            map.EnemyForCtrl(c7);
            init();
        }

        private void init()
        {
            // Every combo starts at index 0 so the kinds not chosen still show an entry. After
            // that, only the chosen kind's controls take the stored values.
            c1.SelectedIndex = 0;
            c2.SelectedIndex = 0;
            c3.SelectedIndex = 0;
            c4.SelectedIndex = 0;
            c5.SelectedIndex = 0;
            c5_1.SelectedIndex = 0;
            c6.SelectedIndex = 0;
            c7_1.SelectedIndex = 0;
            c7.SelectedIndex = 0;
            // For example, type 4, select1 3 and select2 1 checks r5, passes 3 to setForCtrl for
            // c5 and sets c5_1 to index 1. Kind 5 uses select1 as a raw index into c6. A type
            // outside 0–6 leaves every radio unchecked.
            if (type == 0)
            {
                r1.IsChecked = true;
                RV.NowSetting.setForCtrl(c1,select1);
            }
            else if (type == 1)
            {
                r2.IsChecked = true;
                RV.NowSetting.setForCtrl(c2, select1);
            }
            else if (type == 2)
            {
                r3.IsChecked = true;
                RV.NowSetting.setForCtrl(c3,select1);
            }
            else if(type==3){
                r4.IsChecked = true;
                RV.NowSetting.setForCtrl(c4,select1);
            }
            else if (type==4)
            {
                r5.IsChecked = true;
                RV.NowSetting.setForCtrl(c5,select1);
                c5_1.SelectedIndex = select2;
            }
            else if (type == 5)
            {
                r6.IsChecked = true;
                c6.SelectedIndex = select1;
            }
            else if (type == 6)
            {
                r7.IsChecked = true;
                RV.NowSetting.setForCtrl(c7, select1);
                c7_1.SelectedIndex = select2;
            }
        }

        /// <summary>
        /// Cancelling leaves the fields as they were passed in, so the caller must check
        /// DialogResult.
        /// </summary>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The first checked radio decides the kind. If none is checked, the fields keep their
            // incoming values. select2 is rewritten only for kinds 4 and 6, so the other kinds
            // leave the old select2 in place.
            if (r1.IsChecked.Value)
            {
                type = 0;
                select1 = RV.NowSetting.selelctForCtrl(c1);
            }
            else if (r2.IsChecked.Value)
            {
                type = 1;
                select1 = RV.NowSetting.selelctForCtrl(c2);
            }
            else if (r3.IsChecked.Value)
            {
                type = 2;
                select1 = RV.NowSetting.selelctForCtrl(c3);
            }
            else if (r4.IsChecked.Value)
            {
                type = 3;
                select1 = RV.NowSetting.selelctForCtrl(c4);
            }
            else if (r5.IsChecked.Value)
            {
                type = 4;
                select1 = RV.NowSetting.selelctForCtrl(c5);
                // With nothing selected, SelectedIndex is -1 and is stored as -1.
                select2 =(short)c5_1.SelectedIndex;
            }
            else if (r6.IsChecked.Value)
            {
                type = 5;
                select1 = (short)c6.SelectedIndex;
            }
            else if (r7.IsChecked.Value)
            {
                type = 6;
                select1 = RV.NowSetting.selelctForCtrl(c7);
                select2 = (short)c7_1.SelectedIndex;
            }

            DialogResult = true;
        }

        /// <summary>
        /// Enables only the combo boxes of the checked kind. Kinds 4 and 6 enable both of their
        /// combos.
        /// </summary>
        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            c1.IsEnabled = r1.IsChecked.Value;
            c2.IsEnabled = r2.IsChecked.Value;
            c3.IsEnabled = r3.IsChecked.Value;
            c4.IsEnabled = r4.IsChecked.Value;
            c5.IsEnabled = r5.IsChecked.Value;
            c5_1.IsEnabled = r5.IsChecked.Value;
            c6.IsEnabled = r6.IsChecked.Value;
            c7.IsEnabled = r7.IsChecked==true;
            c7_1.IsEnabled = r7.IsChecked==true;
        }
    }
}
