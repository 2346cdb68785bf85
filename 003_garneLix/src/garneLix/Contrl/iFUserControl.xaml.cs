/*
 * Shows the current user's name, membership status, avatar and points balance, all read from
 * RV.TUser, and refreshes them after login. The login button opens a Steam login dialog when
 * RV.IsSteam is set and a regular login dialog otherwise; the regular path is followed by a
 * purchase prompt for users whose account is not active. Clicking the border toggles the control
 * between a 20-pixel and a 130-pixel height.
 */
using GarneLix.Root;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class iFUserControl : UserControl
    {
        bool isShow;
        public iFUserControl()
        {
            isShow = true;
            InitializeComponent();
        }
        public void updateMsg()
        {
            t1.Text = RV.TUser.username;
            // buyTime carries special codes: -1 means a permanent membership and -999 a temporary
            // permission. Any other value is an expiry timestamp compared against RF.GetTimePHP().
            if (RV.TUser.buyTime == -1)
            {
                t2.Text = RF.T("操作权限") + ":" + RF.T("永久会员");
            }
            else if (RV.TUser.buyTime == -999)
            {
                t2.Text = RF.T("操作权限") + ":" + RF.T("临时权限");
            }
            else
            {
                long now = RF.GetTimePHP();
                if (RV.TUser.buyTime > now)
                    t2.Text = RF.T("会员到期") + ":" + GetTime(RV.TUser.buyTime + "").ToString("yyyy年MM月dd日");
                else
                    t2.Text = RF.T("操作权限") + ":" + RF.T("未开通");
            }
            if (RV.TUser.face == null)
            {
                face.Source = RF.loadBitmapFormApp(@"/assert/face.png");
            }
            else
                face.Source = new BitmapImage(new Uri(RV.TUser.face));
            face.Width = 58;
            face.Height = 58;
            t3.Text = RF.T("积分余额") + ":" + RV.TUser.fb;
            // The Steam sync button, hidden on load, appears only for a negative uid under Steam.
            if(RV.TUser.uid<0 && RV.IsSteam)
            {
                denglu.Visibility = Visibility.Visible;
            }
        }
        public static DateTime GetTime(string timeStamp)
        {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Appending seven zeros multiplies seconds by ten million to give 100-nanosecond
            // ticks; "60" gives 600000000 ticks, one minute after the start date.
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow);
        }

        public void Button_Click(object sender, RoutedEventArgs e)
        {
            if (RV.IsSteam)
            {
                GarneLix.window.WSteamLogin w = new GarneLix.window.WSteamLogin();
                w = new GarneLix.window.WSteamLogin();
                w.Owner = RV.MainWindow;
                if (w.ShowDialog() == true)
                {
                    updateMsg();
                }
                else
                {
                    MessageBox.Show(RF.T("此账号登陆无效，已经尝试为您注册账号，请重试一次来关联账号"));
                }
                return;
            }
            window.WLogo w1 = new window.WLogo(false);
            w1.Owner = Window.GetWindow(this);
            if(w1.ShowDialog()==true)
            {
                // Users whose account is not active see the purchase tips dialog before the
                // display refreshes.
                if (!RV.TUser.isActivity)
                {
                    window.WBuyTips w2 = new window.WBuyTips();
                    w2.Owner = Window.GetWindow(this);
                    w2.ShowDialog();
                }
                updateMsg();
            }
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // isShow starts true, so the first click calls showThis(false) and expands the control
            // to 130 pixels.
            showThis(!isShow);
            isShow = !isShow;
        }
        public void showThis(bool sw)
        {
            if (sw)
            {
                Height = 20;
            }
            else
            {
                Height = 130;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (RV.IsSteam)
            {
                denglu.Content = RF.T("steam同步");
                denglu.Visibility = Visibility.Hidden;
            }
        }
    }
}
