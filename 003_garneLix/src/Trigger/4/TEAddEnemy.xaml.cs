/*
 * Edits an event with code 414 whose five string arguments place an enemy. args[0] picks fixed map
 * coordinates ("0") or variable references ("1"). args[1] and args[2] hold either the coordinates
 * or the value ids, args[3] holds the enemy chosen in the list, and args[4] holds the direction
 * index. The constructor settles the argument array and the Loaded handler fills the controls from
 * it. The pickers keep their choices in private fields, which the OK handler writes back into data
 * before closing with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEAddEnemy.xaml 的互動邏輯
    /// </summary>
    public partial class TEAddEnemy : WToolsBase
    {
        /// <summary>
        /// When an event is passed in, this is the same object the caller holds, so OK changes it
        /// in place.
        /// </summary>
        public DEvent data;

        private DMapBase map;

        /// <summary>
        /// Coordinates chosen with the map picker, used when args[0] is "0".
        /// </summary>
        private int x;
        private int y;
        /// <summary>
        /// Ids of the values chosen in the two value pickers, used when args[0] is "1"; they change
        /// only through the onSelect handlers.
        /// </summary>
        private int XVal;
        private int YVal;

        public TEAddEnemy(DMapBase map, DEvent evt = null)
        {
            this.map = map;
            InitializeComponent();
            if (evt == null)
            {
                // New events default to fixed coordinates (0,0), enemy entry 1 and direction index
                // 0.
                data = new DEvent(null, false);
                data.code = 414;
                data.args = new string[] { "0", "0", "0", "1", "0" };
            }
            else
            {
                data = evt;
                // Events saved with four arguments get a fifth, "0", so the direction read in
                // Loaded and written in OK has a slot.
                if(data.args.Length < 5)
                {
                    data.args = new string[] { evt.args[0], evt.args[1], evt.args[2], evt.args[3], "0" };
                }
            }

            map1.onClick += Map1_onClick;
            valX.init(null);
            valY.init(null);

            valX.onSelect += ValX_onSelect;
            valY.onSelect += ValY_onSelect;
        }

        private void ValY_onSelect(object obj)
        {
            DValue a = obj as DValue;
            YVal = a.id;
        }

        private void ValX_onSelect(object obj)
        {
            DValue a = obj as DValue;
            XVal = a.id;
        }

        private void Map1_onClick(object obj)
        {
            // Seeds the picker with this map and the current coordinates; they are replaced only
            // when the dialog returns true, so cancelling keeps the old point.
            DMapSelect data = new DMapSelect((int)map.id, x, y);
            WMapSelect ws = new WMapSelect(data);
            ws.MapLock = false;
            ws.Owner = this;
            bool? b = ws.ShowDialog();
            if (b == true)
            {
                this.x = ws.data.x;
                this.y = ws.data.y;
                map1.setText("X:" + x.ToString() + ","
                    + "Y:" + y.ToString());
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            if(RV.TInfo.language != (int)FLang.JPT)
            {
                Width = 270;
            }
            

            // The direction combo lists the names for the project's game type; the stored args[4]
            // is an index into that list.
            if (RV.NowProject.gameType == (int)PType.Act)
            {
                for (int i2 = 0; i2 < RI.GAME_DIR_ACT.Count; i2++)
                {
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Content = RI.GAME_DIR_ACT[i2];
                    dir.Items.Add(cbi);
                }
            }else if(RV.NowProject.gameType == (int)PType.Rpg)
            {
                for (int i2 = 0; i2 < RI.GAME_DIR_RPG.Count; i2++)
                {
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Content = RI.GAME_DIR_RPG[i2];
                    dir.Items.Add(cbi);
                }

            }

            RV.NowSetting.enemyForCtlr(list);
            // args[3] is parsed as a short to preselect the enemy entry, so it must hold a number.
            RV.NowSetting.setForCtrl(list, short.Parse(data.args[3]));
            r1.IsChecked = data.args[0] == "0";
            r2.IsChecked = data.args[0] == "1";
            if (data.args[0] == "0")
            {
                x = int.Parse(data.args[1]);
                y = int.Parse(data.args[2]);
                map1.setText("X:" + data.args[1] + ","
                    + "Y:" + data.args[2]);
            }
            else if (data.args[0] == "1")
            {
                valX.init(RF.FindValue(int.Parse(data.args[1])));
                valY.init(RF.FindValue(int.Parse(data.args[2])));
            }
            // Runs after the combo is filled so the index can refer to an existing item.
            dir.SelectedIndex = int.Parse(data.args[4]);

        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only the fields for the checked mode are written. For example, with r2 checked and
            // values 5 and 7 picked, args starts "1","5","7".
            data.args[0] = (r1.IsChecked == true ? "0" : "1");
            if (r1.IsChecked == true)
            {
                data.args[1] = this.x.ToString();
                data.args[2] = this.y.ToString();
            }
            else if (r2.IsChecked == true)
            {
                data.args[1] = XVal.ToString();
                data.args[2] = YVal.ToString();
            }
            data.args[3] = RV.NowSetting.selelctForCtrl(list).ToString();
            data.args[4] = dir.SelectedIndex.ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Shared by both radio buttons; sender decides which inputs are enabled, so only the
        /// active mode's controls can be edited.
        /// </summary>
        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            if (sender == r1)
            {
                map1.IsEnabled = true;
                valX.IsEnabled = false;
                valY.IsEnabled = false;
            }else if(sender == r2)
            {
                map1.IsEnabled = false;
                valX.IsEnabled = true;
                valY.IsEnabled = true;
            }
        }

        
    }
}
