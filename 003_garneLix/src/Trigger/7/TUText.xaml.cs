/*
 * A modal dialog that edits an event of code 707 assigning text to a text element. Its arguments
 * are the element key, a source mode ("number", "value" or "script"), and the payload: literal
 * text, a value id, or script text. init checks the radio button for the stored mode and fills the
 * matching input. s1_Checked enables only that input. OK stores the mode and, for the literal and
 * script modes, the payload. In value mode, the payload is written by value_onSelect whenever a
 * value is picked.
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
    public partial class TUText : window.WToolsBase
    {
        public DEvent data;
        public TUText(DEvent data = null)
        {
            InitializeComponent();

            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 707;
                // The default is literal mode with empty text and no key.
                this.data.args = new string[] { "", "number", "" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        #region 加载数据
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            for (int index = 0; index < PlaneDoBase.list.Count; index++)
            {
                // Only DUIText entries are offered as targets.
                if (PlaneDoBase.list[index] is GarneLix.SelfUI.Data.DUIText)
                {
                    keys.Items.Add(PlaneDoBase.list[index].key);
                }
            }
            init();
        }
        private void init()
        {
            // An empty key selects the first item; otherwise the equal key is selected, and the
            // selection is left as it was if none matches.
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
            // An unrecognised mode checks no radio button and fills no input.
            if (data.args[1] == "number")
            {
                s1.IsChecked = true;
                appoint.Text = data.args[2];
            }
            else if (data.args[1] == "value")
            {
                s2.IsChecked = true;
                // In value mode, args[2] must be an integer id, or int.Parse throws; the id is
                // resolved through RF.FindValue before being shown.
                value.init(RF.FindValue(int.Parse(data.args[2])));
            }
            else if (data.args[1] == "script")
            {
                s3.IsChecked = true;
                script.Text = data.args[2];
            }

        }
        #endregion

        #region 切换状态
        private void s1_Checked(object sender, RoutedEventArgs e)
        {
            // All three inputs are disabled first, so only one is enabled. If neither s1 nor s2 is
            // checked, the script input is the one enabled.
            appoint.IsEnabled = false;
            value.IsEnabled = false;
            script.IsEnabled = false;
            if (s1.IsChecked == true)
            {
                appoint.IsEnabled = true;
            }
            else if (s2.IsChecked == true)
            {
                value.IsEnabled = true;
            }
            else
            {
                script.IsEnabled = true;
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
            data.args[0] = keys.SelectedItem?.ToString() ?? "";
            if (s1.IsChecked == true)
            {
                data.args[1] = "number";
                data.args[2] = appoint.Text;
            }
            else if (s2.IsChecked == true)
            {
                // args[2] is not set here; in this mode it holds what value_onSelect last stored.
                data.args[1] = "value";
            }
            else if (s3.IsChecked == true)
            {
                data.args[1] = "script";
                data.args[2] = script.Text;
            }
            DialogResult = true;
        }
        #endregion


        private void value_onSelect(object obj)
        {
            if (obj is DValue value1)
            {
                // The picked value's id is written straight into the payload slot, before OK is
                // pressed.
                data.args[2] = value1.id.ToString() ?? "";
            }
        }
    }
}
