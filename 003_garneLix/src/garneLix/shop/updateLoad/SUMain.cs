/*
 * Hosts a list of pages and shows `win.self_fb` followed by `RLang.LOutFB` in `money`. Selecting
 * index 0, 1 or 2 in `listPage` replaces the content of `main` with a newly built `SUPage0`,
 * `SUPage1` or `SUPage2`.
 */
using GarneLix.Data;
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.shop.updateLoad
{
    /// <summary>
    /// SUMain.xaml 的交互逻辑
    /// </summary>
    public partial class SUMain : UserControl
    {
        /// <summary>
        /// The owner window, read for `self_fb` and handed to `SUPage0`.
        /// </summary>
        public SWOutRes win;

        public SUMain(SWOutRes win)
        {
            InitializeComponent();
            this.win = win;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting index 0 raises `listPage_SelectionChanged`, which is what builds the first
            // page when the control loads.
            listPage.SelectedIndex = 0;
            money.Text = win.self_fb.ToString() + RLang.LOutFB;
        }

        private void listPage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing first keeps at most one page in `main`, and any index other than 0 to 2
            // leaves it empty.
            main.Children.Clear();
            if (listPage.SelectedIndex == 0)
            {
                main.Children.Add(new SUPage0(this, win));
            }
            else if (listPage.SelectedIndex == 1)
            {
                main.Children.Add(new SUPage1(this));
            }
            else if (listPage.SelectedIndex == 2)
            {
                main.Children.Add(new SUPage2(this));
            }
        }

        /// <summary>
        /// Re-reads `win.self_fb`. Pages built here receive this instance, so they can call this
        /// after the value changes.
        /// </summary>
        public void updateF()
        {
            money.Text = win.self_fb.ToString() + RLang.LOutFB;
        }
    }
}
