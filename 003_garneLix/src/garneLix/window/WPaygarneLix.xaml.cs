/*
 * Runs a Chinese-labelled purchase window owned by a WBuyTips, with three package options. The
 * payment button opens a modal WWeb with a QQ chat address and a sync URL. The sync URL carries
 * the user id, the index shifted by 8 and a new order mark. Polling starts only if the browser's
 * last URL contains the shop domain. The worker then waits two seconds, calls FindOrder and, on
 * code 1, copies fb, buytime and months into the current user. A non-negative result lets the
 * owner close and refreshes it.
 */
using GarneLix.Data;
using GarneLix.shop;
using GarneLix.window;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.window
{
    /// <summary>
    /// WPaygarneLix.xaml 的交互逻辑
    /// </summary>
    public partial class WPaygarneLix : WToolsBase
    {
        /// <summary>
        /// Zero-based index of the checked option, from 0 to 2.
        /// </summary>
        int index;
        /// <summary>
        /// Owning tips window, which gets canClose and updateFB after a successful poll.
        /// </summary>
        WBuyTips main;

        public WPaygarneLix(WBuyTips win)
        {
            InitializeComponent();
            main = win;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            name.Text = "用户：" + Root.RV.TUser.username;
            qq.Text = "QQ：" + Root.RV.qq;

            dy.Text = "会员时长：" + Root.RV.TUser.months + "天";

            r2.IsChecked = true;
        }

        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton r = sender as RadioButton;
            // J has three entries, so only buttons r1 to r3 map to a valid index.
            index = int.Parse(r.Name.Substring(1)) - 1;

            string[] J = new String[]
            {
                "微信-CarKing-1600",
                "支付宝-CarKing-2600",
                "支付宝-CarKing-4000",
            };
            gn.Text = "收款时请备注：" + J[index] + "&|";
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // With r2 checked, index is 1 and kil is 9, which stays clear of the 0 to 7 range sent
            // by WPayF_en.
            WWeb b = new WWeb(
                "https://wpa.qq.com/msgrd?v=3&uin=100000001&site=qq&menu=yes",
                "https://api.shopdemo.example/sync?owner=" + Root.RV.TUser.uid
                + "&kil=" + (index + 8).ToString() + "&mark=" + makerOrder()
                );

            b.ShowDialog();
            // nowUrl is read after the modal dialog closes, so polling depends on where the user
            // left the browser.
            if (b.nowUrl.IndexOf("shopdemo.example") >= 0)
            {
                Root.RF.ShowTips("收款中，请稍等…");
                this.IsEnabled = false;

                System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();

                // Set up Event Handlers
                bw.DoWork += new System.ComponentModel.DoWorkEventHandler(Woker_DoWork);
                bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(Woker_RunWorkerCompleted);

                // Start the Asynchronous Operation
                bw.RunWorkerAsync();
            }
        }

        private void Woker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.IsEnabled = true;
            if(((int)e.Result) >= 0)
            {
                Root.RF.ShowTips("购买成功！");
                // Set before updateFB, so the owner may close once the purchase is confirmed.
                main.canClose = true;
                main.updateFB();
            }
            else
            {
                Root.RF.ShowTips("暂未到账，请5秒后重试！");
            }
        }

        private void Woker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Gives the server two seconds to record the payment before the single FindOrder
            // query.
            System.Threading.Thread.Sleep(2000);
            DJo json = Root.RN.FindOrder(Root.RV.TUser.token);
            if(json.code == 1)
            {
                Root.RV.TUser.fb = ((JToken)json.json).Value<int>("fb");
                // All three user fields are read from the same response and only on code 1; on any
                // other code they stay unchanged.
                Root.RV.TUser.buyTime = ((JToken)json.json).Value<int>("buytime");
                Root.RV.TUser.months = ((JToken)json.json).Value<int>("months");

                e.Result = json.code;
            }
            else
            {
                e.Result = json.code;
            }
        }

        private string makerOrder()
        {
            // The order mark is the time value followed by six characters from getCode.
            return Root.RF.GetTime().ToString() + getCode(6);
        }

        public string getCode(int num)
        {
            string S = "123456789bcdfghjkmnpqrstvwxyzBCDFGHJKLMNPQRSTVWXYZ";
            string code = "";
            int range = S.Length - 2;

            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] b = new byte[1];
                for (int i = 0; i < num; i++)
                {
                    // Bytes of 240 or more (256 - 256 % 48) are redrawn, so each of the 48 usable
                    // indices is equally likely.
                    do
                    {
                        rng.GetBytes(b);
                    } while (b[0] >= 256 - 256 % range);
                    int a = b[0] % range;
                    code += S.Substring(a, 1);
                }
            }

            return code;
        }
    }
}
