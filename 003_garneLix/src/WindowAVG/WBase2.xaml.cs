/*
 * Code-behind for a window derived from WToolsBase that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.window;

namespace GarneLix.WindowAVG {
    /// <summary>
    /// WBase2.xaml 的交互逻辑
    /// </summary>
    public partial class WBase2 : WToolsBase {
        public WBase2() {
            InitializeComponent();
        }
    }
}
