/*
 * Declares two window classes, one based on WToolsBase and one on Window, whose constructors only
 * load their XAML-defined content.
 */
using GarneLix.Root;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.window
{
    public partial class WBase2 : WToolsBase
    {
        public WBase2()
        {
            InitializeComponent();
        }
    }

    public partial class WBase : Window
    {
        public WBase()
        {
            InitializeComponent();
        }
    }
}
