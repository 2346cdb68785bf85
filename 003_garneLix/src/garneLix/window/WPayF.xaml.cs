/*
 * Lets the signed-in user pick a paid duration and pays for it through a web dialog, then checks
 * the order in the background. The checked radio button sets the shared index, which is sent as
 * the type together with the user id and a fresh order code. If the dialog ends on a payment page,
 * a worker polls the order, stores the returned FB value on the user, and the main window is
 * refreshed on success.
 */
using GarneLix.Data;
using GarneLix.pack;
using GarneLix.Root;
using GarneLix.shop;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Threading;

namespace GarneLix.window
{
    public partial class WPayF : WToolsBase
    {
        private int index = 0;
        private GarneLix.shop.SWMain main;
        public WPayF(GarneLix.shop.SWMain win):base()
        {
            InitializeComponent();
            main = win;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            name.Text = "用 户 名: "+ RV.TUser.username;
            qq.Text = "交流QQ群: " + RV.qq;
            // Checking r2 runs the radio handler, so index starts at 1 (the 30-minute option).
            r2.IsChecked = true;
        }

        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            // Takes the digits after the first character of the button's name, so r2 gives index
            // 1.
            index = int.Parse(rb.Name.Substring(1)) - 1;
            string[] va = new string[]{ "30秒(0.1元)", "30分钟(1元)",
                "1小时(2元)", "1天(5元)","7天(29元)","30天(100元)", 
                "365天(900元)","无限时间(3000元)"};
            this.gn.Text = "购买功能:" + va[index] + "增速功能";
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            GarneLix.window.WWeb wb = new GarneLix.window.WWeb("https://www.pay-portal.example/pay/accelerate.html",
                "uid="+ RV.TUser.uid.ToString()+
                "&type="+index.ToString()+
                "&oden="+this.makerOrder());
            wb.ShowDialog();

            // Polling only starts when the dialog's last page contains "htmlpay.action".
            if (wb.nowUrl.IndexOf("htmlpay.action") >= 0)
            {
                RF.ShowTips("请不要关闭本窗口页面请等待!!!");
                // The window stays disabled until the worker completes.
                this.IsEnabled = false;
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(Woker_DoWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Woker_RunWorkerCompleted);
                bw.RunWorkerAsync();
            }
        }

        private void Woker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.IsEnabled = true;
            // Any order code of zero or more is reported as success, not just 1.
            if ((int)e.Result>=0)
            {
                RF.ShowTips("购买成功,请重启本软件生效!!!");
                main.updateFB();
            }
            else
            {
                RF.ShowTips("购买失败,请尝试在重新购买!!!");
            }
        }

        private void Woker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Waits two seconds before asking for the order.
            Thread.Sleep(2000);
            DJo dn = RN.FindOrder(RV.TUser.token);
            if(dn.code==1)
            {
                RV.TUser.fb = ((JToken)dn.json).Value<int>("FB");
                e.Result = dn.code;
            }
            else
            {
                e.Result = dn.code;
            }
        }

        private string makerOrder()
        {
            // The order code is the time value followed by six random characters.
            return RF.GetTime().ToString() + this.getCode(6);
        }
        public string getCode(int num)
        {
            string s = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMOOPQRSTUVWXYZ0123456789";
            string c = "";
            // With 62 characters, range is 60, so only the first 60 can be drawn.
            int range = s.Length - 2;
            // 256 - 256 % 60 = 240, so bytes of 240 or more are drawn again and each of the 60
            // residues comes from exactly four byte values.
            int limit = 256 - 256 % range;
            byte[] b = new byte[1];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                for (int i = 0; i < num; i++)
                {
                    do
                    {
                        rng.GetBytes(b);
                    } while (b[0] >= limit);
                    // For example, byte 125 gives 125 % 60 = 5, the character 'f'.
                    int cu = b[0] % range;
                    c = c + s.Substring(cu, 1);
                }
            }
            return c;
        }
    }
}
