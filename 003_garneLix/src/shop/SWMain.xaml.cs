/*
 * Hosts the shop window: a single panel named main shows one view at a time, and buttons, radio
 * buttons and the search box each clear it and add a fresh SWIndex, SWView or SWDetails. The
 * isInit flag is true until Window_Loaded has added the first SWIndex, so radio-button handlers
 * fired while the XAML is still loading do nothing. InDefPage stores the current view so reLast
 * can bring it back. The payment dialogs and the refresh button all end in updateFB, which
 * refreshes both this window's balance text and the main window's user display.
 */
using GarneLix;
using GarneLix.window;
using System;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;

namespace GarneLix.shop
{
    /// <summary>
    /// SWMain.xaml 的交互逻辑
    /// </summary>
    public partial class SWMain : Window
    {
        /// <summary>
        /// The view that was showing when InDefPage opened a details page; it stays null until
        /// then, and reLast falls back to page0 while it is null.
        /// </summary>
        UserControl lastControl;
        SWIndex page0;
        bool isInit = true;

        public SWMain()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            SWOutRes ur = new SWOutRes();
            ur.Owner = this;
            ur.ShowDialog();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            top.title.Text = Root.RF.T("选择区块");
            // Any language setting other than 2 swaps the pay button to a different image.
            if (Root.RV.TInfo.language != 2)
            {
                payButton.ImgPath = "Resource/pay1.png";
            }
            page0 = new SWIndex(this);
            main.Children.Add(page0);
            // Runs before isInit is cleared, so the balance text is filled in before any
            // radio-button handler can act.
            updateFB();
            isInit = false;
        }

        private void Page0_onLoadOver()
        {
            // Polls every 10 ms until Window_Loaded has cleared isInit, then enables r3 and r4 and
            // checks r4 once before the timer stops itself.
            System.Windows.Threading.DispatcherTimer aTimer = new System.Windows.Threading.DispatcherTimer();
            aTimer.Interval = TimeSpan.FromMilliseconds(10);
            aTimer.Tick += Timer_Tick;
            aTimer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (!isInit)
            {
                r3.IsEnabled = true;
                r4.IsEnabled = true;
                // Checking r4 raises its Checked event, which shows the SWView built with
                // arguments 1 and 2.
                r4.IsChecked = true;
                System.Windows.Threading.DispatcherTimer aTimer = sender as System.Windows.Threading.DispatcherTimer;
                aTimer.Stop();
            }

        }

        public void InDefPage(data.SDItem item)
        {
            // Main must already hold a child that is a UserControl; on an empty panel this index
            // throws.
            lastControl = (UserControl)main.Children[0];
            main.Children.Clear();
            main.Children.Add(new SWDetails(item, this));
        }

        public void reLast()
        {
            main.Children.Clear();
            if (lastControl != null)
            {
                main.Children.Add(lastControl);
            }
            else
            {
                main.Children.Add(page0);
            }
        }

        public void updateFB()
        {
            // Shows the current user's fb value, then has the main window refresh its user display
            // too.
            fb.Text = Root.RV.TUser.fb.ToString()??"";
            Root.RV.MainWindow.updateUser();
        }


        public void SpecialShow(String keys)
        {
            main.Children.Clear();

            SWView swv = new SWView(this, 4, 0, keys);
            main.Children.Add(swv);
        }

        private void iFImageButton_Click(object sender, RoutedEventArgs e)
        {
            main.Children.Clear();

            SWView swv = new SWView(this, 3, 0, null);
            main.Children.Add(swv);
        }

        private void iFImageButton_Click_1(object sender, RoutedEventArgs e)
        {
            WPayment wp = new WPayment();
            wp.Owner = this;
            if (wp.ShowDialog() == true)
            {
                // Each selectType opens its own follow-up dialog, and the balance is refreshed
                // only when that dialog returns true; any other value, or a cancelled WPayment,
                // changes nothing.
                if (wp.selectType == 0)
                {
                    //卡
                    WBuyCodeFB wbcfb = new WBuyCodeFB();
                    wbcfb.Owner = this;
                    if (wbcfb.ShowDialog() == true)
                    {
                        updateFB();
                    }
                }else if (wp.selectType == 1)
                {
                    WPayF wpf = new WPayF(this);
                    wpf.Owner = this;
                    if (wpf.ShowDialog() == true)
                    {
                        updateFB();
                    }
                } else if (wp.selectType == 2)
                {
                    WPayF_en wpf = new WPayF_en(this);
                    wpf.Owner = this;
                    if (wpf.ShowDialog() == true)
                    {
                        updateFB();
                    }
                }
            }
        }

        private void iFImageButton_Click_2(object sender, RoutedEventArgs e)
        {
            updateFB();
        }

        public void reIndex()
        {
            // With gameType 2 the current view is left in place; any other type gets a new
            // SWIndex.
            if(Root.RV.NowProject.gameType== 2)
            {
            }
            else
            {
                main.Children.Clear();
                page0 = new SWIndex(this);
                main.Children.Add(page0);
            }
           
        }

        /// <summary>
        /// The Checked handler for all four radio buttons; it reads every button's state, so the
        /// first one found checked decides the view.
        /// </summary>
        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            if (isInit)return;
            main.Children.Clear();
            if(r1.IsChecked == true)
            {
                page0 = new SWIndex(this);
                main.Children.Add(page0);
            }else if(r2.IsChecked == true)
            {
                SWView swv = new SWView(this, 1, 0, null);
                main.Children.Add(swv);
            }else if(r3.IsChecked == true)
            {
                SWView swv = new SWView(this, 1, 1, null);
                main.Children.Add(swv);
            }else if(r4.IsChecked == true)
            {
                SWView swv = new SWView(this, 1, 2, null);
                main.Children.Add(swv);
            }
        }

        private void iFImageButton_Click_3(object sender, RoutedEventArgs e)
        {
            main.Children.Clear();

            SWView swv = new SWView(this, 2, 0, stext.Text);
            main.Children.Add(swv);
        }

        private void TextBox_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void stext_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clears the box only when it holds the translated placeholder, so text the user typed
            // is kept.
            if(stext.Text == Root.RF.T("请输入关键字"))
            {
                stext.Text = "";
            }
        }

        private void stext_LostFocus(object sender, RoutedEventArgs e)
        {
            if (stext.Text == "")
            {
                stext.Text = Root.RF.T("请输入关键字");
            }

        }

        private void iFWindowTop_helpEvent()
        {
            Root.RF.openUrl("help.example/shop.html");
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Resets a static flag on SWIndex so it is false again when the shop is next opened.
            SWIndex.reLoad = false;
        }
    }
}
