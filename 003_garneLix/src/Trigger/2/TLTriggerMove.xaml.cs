/*
 * Dialog that edits a DEvent's five string arguments. args[0] picks the mode: "0" means fixed map
 * coordinates taken from l1, and the string RF.T(748) returns means the ids of two values picked
 * in v2 and v3. args[3] holds comb1's index, and args[4] holds a short passed through
 * RV.NowSetting for c1. The constructor prepares data, Window_Loaded pushes the arguments into the
 * controls, and OK writes them back before closing, while Cancel clears data.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.Trigger._2
{
     public partial class TLTriggerMove : window.WToolsBase
    {
        /// <summary>
        /// The caller reads this after the dialog closes: it is null after Cancel and otherwise
        /// holds the edited arguments.
        /// </summary>
        public DEvent data;
        DMapBase map;

        public TLTriggerMove(DMapBase map, DEvent data = null)
        {
            this.InitializeComponent();
            this.map = map;
            // With no event, a new one with code 210 is built in coordinate mode at (0, 0), with
            // comb1 index 0 and -10 for c1.
            if(data == null)
            {
                this.data = new DEvent(null, false);
                this.data.code = 210;
                this.data.args = new string[] {"0", "0", 
                    "0", "0", "-10" };
            }
            else
            {
                // The dialog keeps what copy() returns rather than the caller's object, so edits
                // reach the caller only through data.
                this.data = data.copy();
            }
            v2.listType = 1;
            v3.listType = 1;
            map.TirggerForCtrl(c1, false);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.init();
        }

        private void init()
        {
            // When args[0] matches neither branch, no radio button is checked and l1 is left
            // uninitialised.
            if(data.args[0] == "0")
            {
                l1.init(new DMapSelect(-1,
                    int.Parse(data.args[1]), int.Parse(data.args[2])));
                r1.IsChecked = true;
            }
            else if(data.args[0] == RF.T(748))
            {
                l1.init(new DMapSelect(-1, 0, 0));
                r2.IsChecked = true;
                v2.init(RF.FindValue(int.Parse(data.args[1])));
                v3.init(RF.FindValue(int.Parse(data.args[2])));
            }
            // int.Parse and short.Parse throw if the stored arguments are not numeric.
            comb1.SelectedIndex = int.Parse(data.args[3]);
            
            RV.NowSetting.setForCtrl(c1, short.Parse(data.args[4]));
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.data = null;
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only r1 decides the mode: if r1 is not checked, value mode is assumed.
            data.args[0] = r1.IsChecked == true ? "0" : RF.T(748);
            if (data.args[0] == "0")
            {
                DMapSelect d = l1.tag as DMapSelect;
                data.args[1] = d.x.ToString();
                data.args[2] = d.y.ToString();
            }
            else if(data.args[0] == RF.T(748))
            {
                // If either value is unpicked, a message is shown and DialogResult stays unset, so
                // the dialog remains open for another try.
                if(v2.tag == null || v3.tag == null)
                {
                    RF.ShowTalks(RF.T(18078));
                    return;
                }
                data.args[1] = (v2.tag as DValue).id.ToString();
                data.args[2] = (v3.tag as DValue).id.ToString();
            }
            data.args[3] = comb1.SelectedIndex.ToString();
            data.args[4] = RV.NowSetting.selelctForCtrl(c1).ToString();
            this.DialogResult = true;
        }

        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent is still building the window, before l1
            // or g1 exist, so both are guarded against null.
            if (null != l1 && null != g1)
            {
                l1.IsEnabled = true;
                g1.IsEnabled = false;
            }
        }

        private void r2_Checked(object sender, RoutedEventArgs e)
        {
            if (null != l1 && null != g1)
            {
                l1.IsEnabled = false;
                g1.IsEnabled = true;
            }
        }
    }
}
