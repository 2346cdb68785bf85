using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.SelfUI.ctrl;

using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._7
{
    /// <summary>
    /// 释放控件（702），参数：控件标识
    /// </summary>
    public partial class TUDispose : window.WToolsBase
    {
        public DEvent data;

        public TUDispose(DEvent data = null)
        {
            InitializeComponent();

            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 702;
                this.data.args = new string[] { "" };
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
                keys.Items.Add(PlaneDoBase.list[index].key);
            }
            keys.SelectedIndex = 0;
            if (data.args[0] != "") keys.SelectedItem = data.args[0];

        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = keys.SelectedItem?.ToString() ?? "";

            DialogResult = true;
        }
    }
}
