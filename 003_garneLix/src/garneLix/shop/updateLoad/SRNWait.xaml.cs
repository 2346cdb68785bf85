/*
 * Code-behind for a waiting-state control with no logic beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.shop.updateLoad
{
    /// <summary>
    /// SRNWait.xaml 的交互逻辑
    /// </summary>
    public partial class SRNWait : UserControl
    {
        public SRNWait()
        {
            InitializeComponent();
        }
    }
}
