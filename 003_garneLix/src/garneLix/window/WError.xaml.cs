/*
 * Error dialog that shows the given message and has three buttons: close the dialog, open a help
 * page in the browser, or pass the dialog to Root.RW.CloseMainWin.
 */
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;
using GarneLix;



namespace GarneLix.window
{
    /// <summary>
    /// WError.xaml 的交互逻辑
    /// </summary>
    public partial class WError : Window
    {
        public WError(string msg)
        {
            InitializeComponent();
            this.msg.Text = msg;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Root.RF.openUrl("https://help.example/error-log");
        }
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Root.RW.CloseMainWin(this);
        }

    }
}
