/*
 * Page selector that keeps a zero-based current page within 0 to maxPage-1, shows up to six
 * numbered radio buttons (x1 to x6) around it, and enables the previous and next buttons
 * accordingly. Every navigation handler changes nowIndex, lets updateButton clamp it and redraw,
 * then raises onSelect with the clamped index. init must run first to set the page count.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.shop.ctrl
{
    /// <summary>
    /// SCPage.xaml 的交互逻辑
    /// </summary>
    public partial class SCPage : UserControl
    {
        public int maxPage;
        public int nowIndex;

        public delegate void iFDelegate(int index);
        public event iFDelegate onSelect;
        public SCPage()
        {
            
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Resets to the first page. A count of zero is stored as one so the upper clamp in
        /// updateButton never yields -1.
        /// </summary>
        public void init(int maxPage)
        {
            nowIndex = 0;
            if (maxPage == 0) maxPage = 1;
            this.maxPage = maxPage;
            updateButton();
        }

        private void b1_Click(object sender, RoutedEventArgs e)
        {
            nowIndex = 0;
            updateButton();
            onSelect?.Invoke(nowIndex);
        }

        private void b2_Click(object sender, RoutedEventArgs e)
        {
            // No bounds check here, because updateButton clamps the index to 0 before onSelect
            // fires.
            nowIndex = --nowIndex;
            updateButton();
            onSelect?.Invoke(nowIndex);
        }

        private void b3_Click(object sender, RoutedEventArgs e)
        {
            nowIndex = ++nowIndex;
            updateButton();
            onSelect?.Invoke(nowIndex);
        }

        private void x1_Click_1(object sender, RoutedEventArgs e)
        {
            RadioButton a = sender as RadioButton;
            // Tag holds the boxed int page index written by updateButton.
            nowIndex = (int)a.Tag;
            updateButton();
            onSelect?.Invoke(nowIndex);
        }
        void updateButton()
        {
            if (nowIndex < 0) nowIndex = 0;
            if (nowIndex > maxPage - 1) nowIndex = maxPage - 1;
            b2.IsEnabled = true;
            b3.IsEnabled = true;
            if (nowIndex == 0) b2.IsEnabled = false;
            if (nowIndex == maxPage - 1) b3.IsEnabled = false;
            // Picks how many pages appear before the current one: at least three, and more near
            // the end so the six buttons stay filled. For example, with maxPage 10 and nowIndex 9,
            // ini is 4 and st is 5, so pages 6–10 are shown. With nowIndex 2, st clamps to 0 and
            // pages 1–6 are shown.
            int ini = 5 - (maxPage - nowIndex);
            if (ini < 3) ini = 3;
            int st = nowIndex - ini;
            if (st < 0) st = 0;
            for (int m = 0; m < 6; m++)
            {
                RadioButton bt = FindName("x" + (m + 1).ToString()) as RadioButton;
                int t = st + m;
                // Slots past the last page are hidden and keep their old Tag.
                if (t > maxPage - 1)
                {
                    bt.Visibility = Visibility.Collapsed;
                }
                else
                {
                    bt.Tag = t;
                    bt.Content = (t + 1).ToString();
                    bt.Visibility = Visibility.Visible;
                }
            }
            for (int m = 0; m < 6; m++)
            {
                RadioButton bt = FindName("x" + (m + 1).ToString()) as RadioButton;
                // Checks the button for the current page. Only visible buttons are compared, since
                // hidden ones may hold stale tags.
                if (bt.Visibility == Visibility.Visible && (int)bt.Tag == nowIndex)
                {
                    bt.IsChecked = true;
                    return;
                }
            }
        }
    }
}
