/*
 * Blocks Alt+F4 in this window by tracking whether an Alt key is held and marking F4 as handled
 * while it is.
 */
namespace GarneLix.window {
    using GarneLix;
    using System.Windows;
    using System.Windows.Forms;
    using win = System.Windows;

    public partial class WTest : System.Windows.Window {
        public WTest() {
            InitializeComponent();
        }

        /// <summary>
        /// Set and cleared through SystemKey, which reports keys pressed while Alt is active; F4 in
        /// that state arrives the same way.
        /// </summary>
        bool AltDown = false;

        private void Window_PreviewKeyDown( object sender, win.Input.KeyEventArgs e ) {
            if( e.SystemKey == System.Windows.Input.Key.LeftAlt || e.SystemKey == System.Windows.Input.Key.RightAlt ) {
                AltDown = true;
            } else if( e.SystemKey == System.Windows.Input.Key.F4 && AltDown ) {
                e.Handled = true;
            }
        }

        private void Window_PreviewKeyUp( object sender, win.Input.KeyEventArgs e ) {
            if( e.SystemKey == System.Windows.Input.Key.LeftAlt || e.SystemKey == System.Windows.Input.Key.RightAlt ) {
                AltDown = false;
            }
        }

        private void Window_KeyDown( object sender, win.Input.KeyEventArgs e ) {
        }
    }
}
