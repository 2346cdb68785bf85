/*
 * Edits the five string arguments of a DEvent in a modal dialog. A new event gets code 314 and
 * default arguments. On load the arguments are parsed into the controls, and the animation button
 * picks an id through a selection dialog. OK writes the control values back into the same args
 * array and closes with a true result, while Cancel leaves it untouched.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// TAAnim.xaml 的交互逻辑
    /// </summary>
    public partial class TAAnim : WToolsBase
    {
        /// <summary>
        /// The edited event. OK mutates its args array in place, so a passed-in event changes for
        /// the caller too.
        /// </summary>
        public DEvent data;

        public short animIndex;
        public TAAnim(DMapBase map,DEvent evt=null)
        {
            InitializeComponent();
            // A null event gets five default arguments, which the Loaded handler needs because it
            // reads indexes 0 to 4 and parses the first four as integers.
            if (evt == null)
            {
                this.data = new DEvent(null, false) { code = 314 };
                data.args = new string[] { "1", "0", "100", "100", "100"};
            }
            else
            {
                this.data = evt;
            }
        }

        

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            id.Value = int.Parse(data.args[0]);
            // animIndex carries the current selection between clicks, and setAnim only updates the
            // button label here.
            animIndex = short.Parse(data.args[1]);
            setAnim(anim, animIndex);
            c1.Value = int.Parse(data.args[2]);
            c2.Value = int.Parse(data.args[3]);
            isLoop.IsChecked = data.args[4] == "1";
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = id.Value + "";
            data.args[1] = animIndex + "";
            data.args[2] = c1.Value + "";
            data.args[3] = c2.Value + "";
            data.args[4] = isLoop.IsChecked == true ? "1" : "100";
            this.DialogResult = true;
        }



        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #region 动画資源
        /// <summary>
        /// Shows "no animation" and returns 0 for ids of zero or below, or for ids not found in the
        /// current setting. Otherwise it shows the animation's name and returns its id.
        /// </summary>
        public short setAnim(Button anim, short id)
        {
            if (id <= 0)
            {
                anim.Content = RF.T("无动画");
            }
            else
            {
                DResAnimBase none = RV.NowSettingAVG.FindAnimId(id);
                if (none == null)
                {
                    anim.Content = RF.T("无动画");
                }
                else
                {
                    anim.Content = none.name;
                    return none.id;
                }
            }
            return 0;
        }

        /// <summary>
        /// Confirming returns the chosen id. Cancelling returns 0 when the dialog flagged a
        /// deletion, and otherwise the unchanged id, so 5 stays 5.
        /// </summary>
        public short selectAnim(short id)
        {
            WAnimSelect w = new WAnimSelect(id, id > 0);
            // Setting the owner ties the dialog to this window.
            w.Owner = Window.GetWindow(this);
            if (w.ShowDialog() == true)
            {
                return w.SelectId;
            }
            else
            {
                if (w.isDel)
                {
                    return 0;
                }
                return id;
            }
        }
        #endregion
        private void anim_Click(object sender, RoutedEventArgs e)
        {
            animIndex = selectAnim(animIndex);
            setAnim(anim, animIndex);
        }

        
    }
}
