/*
 * Edits an event with code 306 that carries twelve string arguments: an id, a source mode with its
 * source, a transition mode, a value mode with two values, and five more values ending in a mirror
 * flag. The two modes are told apart by comparing against DV.GTT(12582) and DV.GTT(4590). The
 * constructor builds the defaults or adopts the caller's event and sets the picker list types.
 * Loaded parses the arguments into the controls, and the radio handlers enable only the controls
 * of the chosen mode. OK writes everything back, but returns early when a required variable is
 * missing.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEPicShow.xaml 的交互逻辑
    /// </summary>
    public partial class TEPicShow : WToolsBase
    {
        public DEvent data; // 显示图片

        public TEPicShow(DEvent evt = null)
        {
            InitializeComponent();
            if (null == evt)
            {
                data = new DEvent(null, false);
                // 306 
                data.code = 306;
                data.args = new string[] { DV.GTT(4590), DV.GTT(12582), "", DV.GTT(12582), DV.GTT(12582), DV.GTT(12582), DV.GTT(12582), DV.GTT(18348), DV.GTT(18348), DV.GTT(19514), DV.GTT(12582), DV.GTT(12582) };
            }
            else
            {
                data = evt;
            }

            // List types are set before Loaded calls init on these pickers.
            wl1.listType = 1;
            wl2.listType = 1;
            ps2.listType = 2;
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Any language value other than 2 fixes the width at 480.
            if (RV.TInfo.language != 2)
            {
                Width = 480;
            }
            // 初始化值
            id.Value = int.Parse(data.args[0]);
            // 素材
            pr1.IsChecked = data.args[1] == DV.GTT(12582);
            // If args[1] matches neither mode value, both radios stay unchecked and neither source
            // control is filled.
            pr2.IsChecked = data.args[1] == DV.GTT(4590);
            if (data.args[1] == DV.GTT(12582))
            {
                ps1.setText(data.args[2]);
            }
            else if(data.args[1] == DV.GTT(4590))
            {
                // In this mode args[2] holds a DValue id as text, looked up through RF.FindValue.
                // In the other mode it holds a path string.
                ps2.init(RF.FindValue(int.Parse(data.args[2])));
            }
            // 过渡类型
            wr1.IsChecked = data.args[3] == DV.GTT(12582);
            wr2.IsChecked = data.args[3] == DV.GTT(4590);

            // 常数or变量
            if (data.args[4]==DV.GTT(12582))
            {
                wsr1.IsChecked = true;
                wv1.Value = int.Parse(data.args[5]);
                wv2.Value = int.Parse(data.args[6]);
            }
            else
            {
                wsr2.IsChecked = true;
                wl1.init(RF.FindValue(int.Parse(data.args[5])));
                wl2.init(RF.FindValue(int.Parse(data.args[6])));
            }

            // args[7] through args[10] must all parse as int.
            sv1.Value = int.Parse(data.args[7]);
            sv2.Value = int.Parse(data.args[8]);
            ov.Value = int.Parse(data.args[9]);
            av.Value = int.Parse(data.args[10]);
            // Load checks against DV.GTT(4590) and okBtn_Click writes that same value when
            // checked, so the flag round-trips.
            mirror.IsChecked = data.args[11] == DV.GTT(4590);
        }

        /// <summary>
        /// 选择素材
        /// </summary>
        /// <param name="obj"></param>
        private void ps1_onClick(object obj)
        {
            // The second argument is true only when a resource is already set.
            WResSelect wind = new WResSelect(9, data.args[2] != "", -1, data.args[2]);
            wind.Owner = this;
            if(wind.ShowDialog() == true)
            {
                // The path is kept relative by stripping the RV.WorkPath + DV.GTT(3966) prefix
                // from the chosen full path. args[2] is written here rather than in okBtn_Click,
                // so the change stays in data even if the window is later cancelled.
                data.args[2] = (wind.SelectItem as string).Replace(RV.WorkPath + DV.GTT(3966), "");
                ps1.setText(data.args[2]);
            }
            else
            {
                // When the dialog is dismissed, the resource is cleared only if it reports isDel.
                // Otherwise args[2] keeps its old value.
                if (wind.isDel)
                {
                    data.args[2] = "";
                    ps1.setText(data.args[2]);
                }
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = id.Value.ToString();
            data.args[1] = pr1.IsChecked == true ? DV.GTT(12582) : DV.GTT(4590);
            if(pr1.IsChecked==true)
            {
                // In path mode the stored value comes from the text shown in ps1, not from the
                // selection dialog directly.
                data.args[2] = ps1.text.Text;
            }
            else
            {
                if(ps2.tag == null)
                {
                    // Returning keeps the window open. By this point args[0] and args[1] have
                    // already been overwritten.
                    MessageBox.Show(this, RF.T(DV.GTT(22842)), RF.T(DV.GTT(22864)));
                    return;
                }
                data.args[2] = (ps2.tag as DValue).id.ToString();
            }
            data.args[3] = wr1.IsChecked == true ? DV.GTT(12582) : DV.GTT(4590);
            // 常数or变量
            if (wsr1.IsChecked == true)
            {
                data.args[4] = DV.GTT(12582);
                data.args[5] = wv1.Value.ToString();
                data.args[6] = wv2.Value.ToString();
            }
            else
            {
                // Both ids are required. If either is missing, the window stays open with args[0]
                // to args[3] already updated.
                if (wl1.tag == null || wl2.tag == null)
                {
                    MessageBox.Show(this, RF.T(DV.GTT(22842)), RF.T(DV.GTT(22864)));
                    return;
                }
                data.args[4] = DV.GTT(4590);
                data.args[5] = (wl1.tag as DValue).id.ToString();
                data.args[6] = (wl2.tag as DValue).id.ToString();
            }
            data.args[7] = sv1.Value.ToString();
            data.args[8] = sv2.Value.ToString();
            data.args[9] = ov.Value.ToString();
            data.args[10] = av.Value.ToString();
            data.args[11] = mirror.IsChecked == true ? DV.GTT(4590) : DV.GTT(12582);
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// 显示或隐藏工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wsr1_Checked(object sender, RoutedEventArgs e)
        {
            // Both radio buttons share this handler. All four controls are disabled first, and
            // then only the pair that matches the sender is enabled.
            wv1.IsEnabled = false;
            wv2.IsEnabled = false;
            wl1.IsEnabled = false;
            wl2.IsEnabled = false;
            if(sender == wsr1)
            {
                wv1.IsEnabled = true;
                wv2.IsEnabled = true;
            }
            else
            {
                wl1.IsEnabled = true;
                wl2.IsEnabled = true;
            }
        }

        /// <summary>
        /// 素材变量选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pr1_Checked(object sender, RoutedEventArgs e)
        {
            // Both source radios share this handler, and a sender that is neither one leaves both
            // source controls disabled.
            ps1.IsEnabled = false;
            ps2.IsEnabled = false;
            if(sender== pr1)
            {
                ps1.IsEnabled = true;
            }
            else if (sender == pr2)
            {
                ps2.IsEnabled = true;
            }
        }
    }
}
