using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.SelfUI.ctrl;

using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._7
{
    /// <summary>
    /// 选择框序号（704），参数：控件标识、序号
    /// </summary>
    public partial class TUCheckIndex : window.WToolsBase
    {
        public DEvent data;

        public TUCheckIndex(DEvent data = null)
        {
            InitializeComponent();

            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 704;
                this.data.args = new string[] { "", "0" };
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
                if (PlaneDoBase.list[index] is GarneLix.SelfUI.Data.DUICheck)
                {
                    keys.Items.Add(PlaneDoBase.list[index].key);
                }
            }
            keys.SelectedIndex = 0;
            if (data.args[0] != "") keys.SelectedItem = data.args[0];
            this.index.Value = int.Parse(data.args[1]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = keys.SelectedItem?.ToString() ?? "";
            data.args[1] = index.Value.ToString();
            DialogResult = true;
        }
    }
}
