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
    }
}
