using System.Windows;
using GarneLix.Data;

namespace GarneLix.window
{
    /// <summary>
    /// WSLanguage.xaml 的交互逻辑：编辑一个翻译文本节点的各语言文本
    /// </summary>
    public partial class WSLanguage : WToolsBase
    {
        public DLString data;

        public WSLanguage(DLString data)
        {
            InitializeComponent();
            this.data = data;
            zh.Text = data.getS("zh_CN");
            ja.Text = data.getS("ja_JP");
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            data.set("zh_CN", zh.Text);
            data.set("ja_JP", ja.Text);
            DialogResult = true;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
