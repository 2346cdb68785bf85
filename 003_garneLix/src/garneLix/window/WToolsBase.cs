using System.Windows;

namespace GarneLix.window
{
    /// <summary>
    /// 工具窗口的基类
    /// </summary>
    public class WToolsBase : Window
    {
        /// <summary>窗口标题</summary>
        public string MTitle
        {
            get { return Title; }
            set { Title = value; }
        }

        /// <summary>按 Esc 关闭窗口</summary>
        protected void WindowCloseDef()
        {
            PreviewKeyDown += (s, e) => { if (e.Key == System.Windows.Input.Key.Escape) Close(); };
        }
    }
}
