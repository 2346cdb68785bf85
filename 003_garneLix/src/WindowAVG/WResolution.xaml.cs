using System.Windows;
using System.Windows.Controls;

namespace GarneLix.WindowAVG
{
    /// <summary>
    /// WResolution.xaml 的交互逻辑：新建 AVG 工程时选择游戏画面的分辨率
    /// </summary>
    public partial class WResolution : window.WToolsBase
    {
        public int w = 960;
        public int h = 540;

        public WResolution()
        {
            InitializeComponent();
            preset.SelectedIndex = 0;
        }

        private void preset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string[] s = ((string)((ComboBoxItem)preset.SelectedItem).Content).Split('×');
            width.Value = int.Parse(s[0]);
            height.Value = int.Parse(s[1]);
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            w = (int)width.Value;
            h = (int)height.Value;
            DialogResult = true;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
