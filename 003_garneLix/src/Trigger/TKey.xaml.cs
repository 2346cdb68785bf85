using System.Windows;
using System.Windows.Input;
using GarneLix.window;

namespace GarneLix.Trigger
{
    /// <summary>
    /// TKey.xaml 的交互逻辑：按下一个键，code 为它的虚拟键码
    /// </summary>
    public partial class TKey : WToolsBase
    {
        public int code = -1;

        public TKey()
        {
            InitializeComponent();
        }

        private void WToolsBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key k = e.Key == Key.System ? e.SystemKey : e.Key;
            code = KeyInterop.VirtualKeyFromKey(k);
            key.Text = k + " (" + code + ")";
            e.Handled = true;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = code >= 0;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
