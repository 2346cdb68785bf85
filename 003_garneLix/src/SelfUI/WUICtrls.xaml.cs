using System.Windows;
using System.Windows.Controls;
using GarneLix.SelfUI.Data;

namespace GarneLix.SelfUI
{
    /// <summary>
    /// 选择一个自定义控件
    /// </summary>
    public partial class WUICtrls : GarneLix.window.WToolsBase
    {
        /// <summary>选中的控件</summary>
        public DUISelfCtrl selectCtrl;

        public WUICtrls(DUI ui, WUIMain win)
        {
            InitializeComponent();
            foreach (DUISelfCtrl c in ui.ctrls)
            {
                //不能放进正在编辑的控件自身
                if (c == win.t1.now) continue;
                list.Items.Add(new ListBoxItem() { Content = c.id.ToString("000") + " " + c.name, Tag = c });
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            if (item == null) return;
            selectCtrl = item.Tag as DUISelfCtrl;
            DialogResult = true;
        }
    }
}
