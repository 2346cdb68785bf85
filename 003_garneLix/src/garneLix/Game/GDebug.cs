using System.Windows.Forms;

namespace GarneLix.Game
{
    /// <summary>
    /// 游戏窗口的调试信息
    /// </summary>
    public class GDebug : Form
    {
    }
}
