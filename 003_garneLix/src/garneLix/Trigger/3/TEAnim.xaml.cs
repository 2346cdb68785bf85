/*
 * Edits a DEvent in a dialog: the constructor builds a default record with code 311 and five
 * arguments or keeps the caller's object. Loaded copies args into the controls, and OK overwrites
 * those same args in place before closing with a true result. Cancel writes nothing back.
 * anim_Click runs the selection dialog and relabels the anim button.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using Form = System.Windows.Forms.Form;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEAnim.xaml 的交互逻辑
    /// </summary>
    public partial class TEAnim : WToolsBase
    {
        public DEvent data;
        public short animIndex;

        public TEAnim(DMapBase map, DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 311;
                data.args = new string[]{"1", "2", "0", "2", "2"};
            }
            else
            {
                data = evt;
            }

            map.TirggerForCtrl(c1, true);
            map.EnemyForCtrl(c2);
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // args[1] picks which control receives args[2]: "2" goes to c1, "1" goes to c2, and
            // any other value checks neither radio and applies nothing. Parsing throws on
            // non-numeric text.
            id.Value = int.Parse(data.args[0]);
            r1.IsChecked = data.args[1] == "2";
            r2.IsChecked = data.args[1] == "1";
            if (data.args[1] == "2")
            {
                RV.NowSetting.setForCtrl(c1, short.Parse(data.args[2]));
            }

            if (data.args[1] == "1")
            {
                RV.NowSetting.setForCtrl(c2, short.Parse(data.args[2]));
            }

            // The return value of setAnim is not stored, so animIndex keeps the parsed number even
            // when no resource matches and the button shows the fallback label.
            animIndex = short.Parse(data.args[3]);
            setAnim(anim, animIndex);
            isLoop.IsChecked = data.args[4] == "1";
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = id.Value.ToString() ?? "";
            data.args[1] = r1.IsChecked == true ? "2" : "1";
            data.args[2] = (data.args[1] == "2"
                ? RV.NowSetting.selelctForCtrl(c1)
                : RV.NowSetting.selelctForCtrl(c2)).ToString() ?? "";
            data.args[3] = animIndex.ToString() ?? "";
            data.args[4] = isLoop.IsChecked == true ? "1" : "2";
            this.DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Both radio handlers read only r1, so whichever radio fires, c1 is enabled exactly when
        /// r1 is checked and c2 is enabled otherwise.
        /// </summary>
        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            c1.IsEnabled = r1.IsChecked == true;
            c2.IsEnabled = r1.IsChecked == false;
        }

        private void r2_Checked(object sender, RoutedEventArgs e)
        {
            c1.IsEnabled = r1.IsChecked == true;
            c2.IsEnabled = r1.IsChecked == false;
        }

        /// <summary>
        /// Zero, negative and unknown ids all get the same fallback label and return 0; only a
        /// found resource returns its own id.
        /// </summary>
        public short setAnim(Button anim, short id)
        {
            if (id <= 0)
            {
                anim.Content = RF.T("未指定");
            }
            else
            {
                var v = RV.NowRes.FindResAnim(id);
                if (v == null)
                {
                    anim.Content = RF.T("未指定");
                }
                else
                {
                    anim.Content = v.name;
                    return v.id;
                }
            }

            return 0;
        }

        /// <summary>
        /// OK returns the chosen id. Any other close returns 0 when isDel is set and the original
        /// id otherwise, so starting from 5, a cancel keeps 5 and a delete gives 0.
        /// </summary>
        public short selectAnim(short id)
        {
            var win = new WAnimSelect(id, id > 0);
            win.Owner = Window.GetWindow(this);
            if (win.ShowDialog() == true)
            {
                return win.SelectId;
            }
            else
            {
                if (win.isDel)
                {
                    return 0;
                }

                return id;
            }
        }

        private void anim_Click(object sender, RoutedEventArgs e)
        {
            this.animIndex = selectAnim(animIndex);
            this.setAnim(anim, animIndex);
        }
    }
}
