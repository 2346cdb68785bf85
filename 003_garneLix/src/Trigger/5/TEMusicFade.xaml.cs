using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._5
{
    /// <summary>
    /// TEMusicFade.xaml 的交互逻辑：淡出背景音乐（504）/背景音效（505），参数：时间（帧）
    /// </summary>
    public partial class TEMusicFade : WToolsBase
    {
        public DEvent data;

        public TEMusicFade(short code, DEvent evt = null)
        {
            InitializeComponent();
            Title = code == 504 ? RF.T("淡出背景音乐") : RF.T("淡出背景音效");
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = code;
                data.args = new string[] { "60" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            time.Value = int.Parse(data.args[0]);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = time.Value.ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
