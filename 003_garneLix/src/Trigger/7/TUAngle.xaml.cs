/*
 * A modal dialog that edits an event of code 710 with three string arguments: the key of a picture
 * element, a mode ("number" or "value"), and either a literal angle or a value id. The constructor
 * either builds a default event or works on data.copy() of the one passed in. On load, the key
 * list is filled and init maps the arguments onto the controls. OK writes the controls back into
 * data.args and closes with DialogResult true. Cancel sets data to null, so a caller reading data
 * afterwards gets null.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.SelfUI.ctrl;

using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._7
{
    /// <summary>
    /// 选择控件
    /// </summary>
    public partial class TUAngle : window.WToolsBase
    {
        /// <summary>
        /// The event being edited; its args array always has three slots laid out as key, mode,
        /// amount.
        /// </summary>
        public DEvent data;
        public TUAngle(DEvent data = null)
        {
            InitializeComponent();

            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 710;
                // The default selects no key and the literal-number mode with angle 0.
                this.data.args = new string[] { "", "number", "0" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        #region 加载数据
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only entries of PlaneDoBase.list that are DUIPic contribute their key, so the
            // dropdown lists picture elements only.
            for (int index = 0; index < PlaneDoBase.list.Count; index++)
            {
                if (PlaneDoBase.list[index] is GarneLix.SelfUI.Data.DUIPic)
                {
                    keys.Items.Add(PlaneDoBase.list[index].key);
                }
            }
            // init runs after the list is filled because it looks the stored key up among these
            // items.
            init();
        }
        private void init()
        {
            // An empty key falls back to the first item; otherwise the item equal to args[0] is
            // selected, and if none matches the selection is left as it was.
            if (data.args[0] == "")
            {
                keys.SelectedIndex = 0;
            }
            else
            {
                for (int i = 0; i < keys.Items.Count; i++)
                {
                    if ((string)keys.Items[i] == data.args[0])
                    {
                        keys.SelectedIndex = i;
                        break;
                    }
                }
            }
            angle_value.listType = 1;
            // For "number", args[2] is parsed as the angle itself; for "value", it is parsed as an
            // id passed through RF.FindValue. int.Parse throws if args[2] is not an integer
            // string.
            if (data.args[1] == "number")
            {
                p1.IsChecked = true;
                angle_num.Value = int.Parse(data.args[2]);
            }
            else if (data.args[1] == "value")
            {
                p2.IsChecked = true;
                angle_value.init(RF.FindValue(int.Parse(data.args[2])));
            }

        }
        #endregion

        #region 切换状态
        private void p1_Checked(object sender, RoutedEventArgs e)
        {
            // Both inputs are disabled first, so at most one ends up enabled: the one belonging to
            // the checked radio button.
            angle_num.IsEnabled = false;
            angle_value.IsEnabled = false; 
            if (p1.IsChecked == true)
            {
                angle_num.IsEnabled = true;
            }
            else if (p2.IsChecked == true)
            {
                angle_value.IsEnabled = true;
            }
        }
        #endregion

        #region 窗口按钮
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // A missing selection is stored as an empty string.
            data.args[0] = keys.SelectedItem?.ToString() ?? "";
            if (p1.IsChecked == true)
            {
                data.args[1] = "number";
                data.args[2] = angle_num.Value.ToString() ?? "";
            }
            else if (p2.IsChecked == true)
            {
                // In value mode, the dialog stays open without a picked DValue in the tag,
                // although args[0] has already been overwritten above.
                if (!(angle_value.tag is DValue))
                {
                    return;
                }
                data.args[1] = "value";
                data.args[2] = (angle_value.tag as DValue).id.ToString() ?? "";
            }
            DialogResult = true;
        }
        #endregion


    }
}
