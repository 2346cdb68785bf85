/*
 * Hosts the packing and publishing tool: a list of functions beside a panel that shows the page
 * for the chosen entry. Loading the window selects the first entry and sets the title.
 */
using GarneLix.pack;
using System.Windows;
using System.Windows.Controls;
using static GarneLix.Root.RF;

namespace GarneLix.window
{
    /// <summary>
    /// WPack.xaml 的交互逻辑
    /// </summary>
    public partial class WPack : Window
    {
		 public WPack()
        {
            InitializeComponent();
        }

        /** 窗口功能选择 */
        private void listPage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // page is null until the XAML elements are connected, so earlier selection changes are
            // ignored.
            if (page == null) return;

            // Each switch drops the old page and creates a new one, so a page keeps no state
            // between switches.
            page.Children.Clear();
            if(listPage.SelectedIndex == 0) //导出资源包
            {
                page.Children.Add(new Page1());
            }
            else if (listPage.SelectedIndex == 1) //导出直接运行
            {
                page.Children.Add(new Page2());
            }
            else if (listPage.SelectedIndex == 2) //创建项目APP
            {
                page.Children.Add(new Page3());
            }
            else
            {
                page.Children.Add(new PageNone());
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            listPage.SelectedIndex = 0;
            top.title.Text = T("打包发布");
        }
    }
}
