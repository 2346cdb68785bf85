using System.Windows.Forms;

namespace GarneLix.Game
{
    /// <summary>
    /// 游戏窗口的帮助信息
    /// </summary>
    public class GHelp : Form
    {
    }
}
