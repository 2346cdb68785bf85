using GarneLix.Root;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace GarneLix.window
{
    /// <summary>
    /// 未激活提示：激活码兑换或开通会员，倒计时后才能关闭
    /// </summary>
    public partial class WBuyTips : WToolsBase
    {
        public bool canClose;
        private string tips;
        private int wait;
        private DispatcherTimer timer;

        public WBuyTips(string msg = null)
        {
            InitializeComponent();
            tips = msg;
            canClose = false;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            MTitle = RF.T("激活提示");
            msg.Text = (string.IsNullOrEmpty(tips) ? "" : tips + "\n") + RF.T("免费版功能受限，激活后可使用全部功能。");
            codeBtn.Content = RF.T("激活码兑换");
            payBtn.Content = RF.T("开通会员");
            wait = 5;
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += Timer_Tick;
            timer.Start();
            updateFB();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            wait--;
            if (wait <= 0)
            {
                timer.Stop();
                canClose = true;
            }
            updateFB();
        }

        /// <summary>
        /// 刷新用户、会员与F币信息
        /// </summary>
        public void updateFB()
        {
            user.Text = RF.T("用户") + ":" + RV.TUser.username;
            if (RV.TUser.buyTime > RF.GetTimePHP())
                state.Text = RF.T("会员到期") + ":" + GarneLix.Contrl.iFUserControl.GetTime(RV.TUser.buyTime + "").ToString("yyyy年MM月dd日");
            else if (RV.TUser.isActivity)
                state.Text = RF.T("操作权限") + ":" + RF.T("临时权限");
            else
                state.Text = RF.T("操作权限") + ":" + RF.T("未开通");
            fb.Text = RF.T("积分余额") + ":" + RV.TUser.fb;
            closeBtn.IsEnabled = canClose;
            closeBtn.Content = canClose ? RF.T("关闭") : RF.T("关闭") + "(" + wait + ")";
            RV.MainWindow.updateUser();
        }

        private void codeBtn_Click(object sender, RoutedEventArgs e)
        {
            WBuyCodeFB w = new WBuyCodeFB();
            w.Owner = this;
            if (w.ShowDialog() == true)
            {
                canClose = true;
                updateFB();
            }
        }

        private void payBtn_Click(object sender, RoutedEventArgs e)
        {
            WPaygarneLix w = new WPaygarneLix(this);
            w.Owner = this;
            w.ShowDialog();
        }

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void WToolsBase_Closing(object sender, CancelEventArgs e)
        {
            if (!canClose)
            {
                e.Cancel = true;
            }
        }
    }
}
