using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.SelfUI.Data;

namespace GarneLix.SelfUI
{
    /// <summary>
    /// 编辑选择框的一个选项
    /// </summary>
    public partial class WUICheckMin : GarneLix.window.WToolsBase
    {
        public DUICheckMin data;
        WUIMain win;

        public WUICheckMin(DUICheckMin data, WUIMain win)
        {
            InitializeComponent();
            this.data = RP.Copy(data);
            this.win = win;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            change.Title = RF.T("选项改变");
            doEvent.Title = RF.T("选项执行");
            change.setData(data.changeEvent, win);
            doEvent.setData(data.doEvent, win);
            enable_if.init(data.enableIf);
            visible.IsChecked = data.visible;
        }

        private void text_button_Click(object sender, RoutedEventArgs e)
        {
            WUITextMin wut = new WUITextMin(data.text);
            wut.Owner = this;
            if (wut.ShowDialog() == true) data.text = wut.data;
        }

        private void enable_if_onSelect(object obj)
        {
            data.enableIf = obj as DIf;
        }

        private void visible_Click(object sender, RoutedEventArgs e)
        {
            data.visible = visible.IsChecked == true;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
