/*
 * Hosts three buttons that each open a modal SWOut dialog with argument 0, 1 or 2, owned by the
 * window that contains this control. When the dialog returns true, the owning SUMain's page list
 * switches to its first entry and the static SUPage0.reLoad flag is set.
 */
using Newtonsoft.Json.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GarneLix.window;
using System.IO.Compression;
using Newtonsoft.Json;
using Ionic.Zip;
using GarneLix.Root;

namespace GarneLix.shop.updateLoad
{
    public partial class SUPage1 : UserControl
    {
        SUMain main;
        public SUPage1(SUMain main)
        {

            InitializeComponent();
            this.main = main;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            SWOut w = new SWOut(0);
            w.Owner = Window.GetWindow(this);
            // ShowDialog returns a nullable bool, and only an explicit true counts, so closing the
            // dialog any other way leaves the current page in place.
            if (w.ShowDialog() == true)
            {
                main.listPage.SelectedIndex = 0;
                SUPage0.reLoad = true;
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            SWOut w = new SWOut(1);
            w.Owner = Window.GetWindow(this);
            if (w.ShowDialog() == true)
            {
                main.listPage.SelectedIndex = 0;
                SUPage0.reLoad = true;
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            SWOut w = new SWOut(2);
            w.Owner = Window.GetWindow(this);
            if (w.ShowDialog() == true)
            {
                main.listPage.SelectedIndex = 0;
                SUPage0.reLoad = true;
            }
        }
    }
}
