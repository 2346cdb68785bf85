/*
 * A dialog that edits an event with code 207 holding five string arguments. args[0] is compared
 * with RV.A or RV.I to pick the mode. In the first mode, args[1..3] hold the id, x and y of a
 * DMapSelect from l1. In the second, they hold the ids of three DValue objects from v1, v2 and v3.
 * args[4] is the selected index in comb1. The constructor builds or copies the event and fills
 * comb1 according to RV.NowProject.gameType. Loading restores the controls from args, OK writes
 * them back, and the r1 and r2 handlers switch which group of controls is enabled.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._2
{
    /// <summary>
    /// TLMapMove.xaml 的交互逻辑
    /// </summary>
    public partial class TLMapMove : WToolsBase
    {

        public DEvent data;

        private DMapBase map;
        public TLMapMove(DMapBase map,DEvent data=null)
        {
            InitializeComponent();
            this.map = map;


            if (data == null)
            {

                this.data = new DEvent();
                this.data.code = 207;
                if (RV.NowProject.gameType == 0)
                {
                    // The default needs at least one entry in maps, here or in mapsARPG below, and
                    // puts the first map's id in args[1].
                    this.data.args = new string[] { RV.A, RV.NowProject.maps[0].id+"",RV.A,RV.A,RV.A };
                }
                else if (RV.NowProject.gameType == 1)
                {
                    this.data.args = new string[] { RV.A, RV.NowProject.mapsARPG[0].id+"",RV.A,RV.A,RV.A };

                }


            }
            else
            {
                this.data = data.copy();
            }


            // These are set in the constructor, so they are already in place when init later calls
            // v1, v2 and v3.
            v1.listType = 1;
            v2.listType = 1;
            v3.listType = 1;
            string[] ss4 = { RF.T("步行图"),RF.T("跳跃"),RF.T("移动") };
            string[] ss3 = { RF.T("步行图"), RF.T("骑自行车"), RF.T("移动"), RF.T("跳跃"), RF.T("飞翔"),
                                              RF.T("骑摩托车"), RF.T("乘坐气垫船"), RF.T("乘坐飞天鸣龙") ,RF.T("英雄行走图")};
            // gameType 0 gives comb1 three entries and gameType 1 gives nine. A saved args[4] must
            // fall inside whichever list is built.
            if (RV.NowProject.gameType == 0)
            {
                for (int k = 0; k < ss4.Length; k++)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = ss4[k];
                    comb1.Items.Add(item);
                }
            }
            else if (RV.NowProject.gameType == 1)
            {
                for (int k = 0; k < ss3.Length; k++)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = ss3[k];
                    comb1.Items.Add(item);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        private void init()
        {

            

            // If args[0] matches neither value, l1 and v1..v3 stay uninitialised, but comb1 is
            // still set below.
            if (data.args[0] == RV.A)
            {
                l1.init(new DMapSelect(int.Parse(data.args[1]),int.Parse(data.args[2]), int.Parse(data.args[3])));
                r1.IsChecked = true;

            }else if(data.args[0]==RV.I) {
                // l1 gets an empty DMapSelect so it holds a value even in the second mode.
                l1.init(new DMapSelect());
                r2.IsChecked = true;

                v1.init(RF.FindValue( int.Parse(data.args[1])));
                v2.init(RF.FindValue(int.Parse(data.args[2])));
                v3.init(RF.FindValue(int.Parse(data.args[3])));
            }


            // args[4] must parse as an int, or loading throws.
            comb1.SelectedIndex= int.Parse(data.args[4]);
        }
        
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {


            // Any state other than r1 being checked counts as the second mode.
            data.args[0] = r1.IsChecked == true ? RV.A : RV.I;

            if (data.args[0] == RV.A)
            {
                // The id, x and y of the DMapSelect in l1.tag are copied into args[1..3].
                DMapSelect sel = l1.tag as DMapSelect;
                data.args[1] = sel.id + "";
                data.args[2] = sel.x + "";
                data.args[3] = sel.y + "";
            }
            else if (data.args[0] == RV.I)
            {
                // When any of the three is missing, a message is shown and the dialog stays open.
                // args[0] has already been overwritten on the working copy by then.
                if (v1.tag == null || v2.tag == null || v3.tag == null)
                {
                    RF.ShowTalks(RF.T("必须指定变量"));
                    return;
                }

                data.args[1] = (v1.tag as DValue).id + "";
                data.args[2] = (v2.tag as DValue).id + "";
                data.args[3] = (v3.tag as DValue).id + "";

            }

            // If nothing is selected, SelectedIndex is -1, so "-1" is stored.
            data.args[4] = comb1.SelectedIndex+"";

            this.DialogResult = true;
        }

        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while the XAML is still loading, before l1 or g1 are assigned, so
            // nulls are skipped.
            if (l1 != null && g1 != null)
            {
                l1.IsEnabled = true;
                g1.IsEnabled = false;
            }
            
        }

        private void r2_Checked(object sender, RoutedEventArgs e)
        {
            if (l1 != null && g1 != null)
            {
                l1.IsEnabled = false;
                g1.IsEnabled = true;
            }
            
        }
    }
}
