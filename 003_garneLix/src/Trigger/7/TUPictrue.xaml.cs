using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.SelfUI.ctrl;

using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._7
{
    /// <summary>
    /// 图片（705），参数：控件标识、来源（0 文件、1 变量）、文件或变量编号
    /// </summary>
    public partial class TUPictrue : window.WToolsBase
    {
        public DEvent data;

        public TUPictrue(DEvent data = null)
        {
            InitializeComponent();
            value.listType = 2;

            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 705;
                this.data.args = new string[] { "", "0", "", "" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            for (int index = 0; index < PlaneDoBase.list.Count; index++)
            {
                if (PlaneDoBase.list[index] is GarneLix.SelfUI.Data.DUIPic)
                {
                    keys.Items.Add(PlaneDoBase.list[index].key);
                }
            }
            keys.SelectedIndex = 0;
            if (data.args[0] != "") keys.SelectedItem = data.args[0];
            r1.IsChecked = data.args[1] != "1";
            r2.IsChecked = data.args[1] == "1";
            if (data.args[1] == "1") value.init(RF.FindValue(int.Parse(data.args[2])));
            else
            {
                value.init(null);
                file.Text = data.args[2];
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = keys.SelectedItem?.ToString() ?? "";
            if (r2.IsChecked == true)
            {
                if (value.tag == null) return;
                data.args[1] = "1";
                data.args[2] = (value.tag as DValue).id.ToString();
            }
            else
            {
                data.args[1] = "0";
                data.args[2] = file.Text;
            }
            DialogResult = true;
        }
    }
}
