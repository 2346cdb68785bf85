/*
 * A modal dialog that edits an event of code 706 setting the size of an auto-picture element. Its
 * arguments are the element key, a width and a height, each stored as a string. On load, the
 * dropdown is filled with DUIAutoPic keys and init parses the stored numbers into the two number
 * inputs. OK writes them back as strings, and Cancel clears data.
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
    public partial class TUSize : window.WToolsBase
    {
        public DEvent data;
        public TUSize(DEvent data = null)
        {
            InitializeComponent();

            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 706;
                // The default has no key and a size of 0 by 0.
                this.data.args = new string[] { "","0","0"};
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
                // Only DUIAutoPic entries are listed, so other element kinds cannot be chosen.
                if (PlaneDoBase.list[index] is GarneLix.SelfUI.Data.DUIAutoPic)
                {
                    keys.Items.Add(PlaneDoBase.list[index].key);
                }
            }
            init();
        }
        private void init()
        {
            // An empty key selects the first item; otherwise the matching key is selected, and the
            // selection is left unchanged if none matches.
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

            // Both sizes must be integer strings, or int.Parse throws while the window is loading.
            w_num.Value = int.Parse(data.args[1]);
            h_num.Value = int.Parse(data.args[2]);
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
            // The numbers are written back with ToString, so a width of 120 is stored as "120".
            data.args[1] = w_num.Value.ToString() ?? "";
            data.args[2] = h_num.Value.ToString() ?? "";
            DialogResult = true;
        }
        #endregion


    }
}
