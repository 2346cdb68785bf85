using System.Windows;
using GarneLix.window;

namespace GarneLix.Trigger
{
    /// <summary>
    /// TSize.xaml 的交互逻辑：鼠标区域 “x,y,宽,高”
    /// </summary>
    public partial class TSize : WToolsBase
    {
        public int x, y, width, height;

        public TSize(string size)
        {
            InitializeComponent();
            string[] s = (size ?? "").Split(',');
            if (s.Length == 4)
            {
                int.TryParse(s[0], out x);
                int.TryParse(s[1], out y);
                int.TryParse(s[2], out width);
                int.TryParse(s[3], out height);
            }
            nx.Value = x;
            ny.Value = y;
            nw.Value = width;
            nh.Value = height;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            x = (int)nx.Value;
            y = (int)ny.Value;
            width = (int)nw.Value;
            height = (int)nh.Value;
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
