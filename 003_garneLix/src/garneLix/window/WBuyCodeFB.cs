/*
 * Collects a five-part code in five text boxes. When the window is activated, it fills them from
 * the clipboard if that text splits into exactly five dash-separated parts, and it moves focus
 * forward as each part reaches five characters. On confirm, the parts are joined with dashes and
 * sent to RN.CodeActivity on a background worker. A result code of 1 copies fb, buyTime and months
 * from the reply onto RV.TUser and closes the dialog with true; any other code shows the reply
 * message. Two more buttons open a web window or a URL.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix;
using System;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using GarneLix.Contrl;
using GarneLix.window;

namespace GarneLix.window
{
    public partial class WBuyCodeFB : WToolsBase
    {
        public WBuyCodeFB()
        {
            InitializeComponent();
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            c1.Focus();
        }

        private void WToolsBase_Activated(object sender, EventArgs e)
        {
            // Runs on every activation, so returning after copying a code refills the boxes; text
            // that does not split into exactly five parts leaves them unchanged, e.g.
            // "AAAAA-BBBBB-CCCCC-DDDDD-EEEEE" fills c1 to c5 in order.
            string str = Clipboard.GetText();
            if (str.Length > 0)
            {
                string[] arr = str.Split('-');
                if (arr.Length == 5)
                {
                    c1.Text = arr[0];
                    c2.Text = arr[1];
                    c3.Text = arr[2];
                    c4.Text = arr[3];
                    c5.Text = arr[4];
                }
            }
        }

        private void c1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Five or more characters move focus to the next box, so parts are entered in
            // sequence; c2, c3 and c4 chain the same way up to c5.
            if (c1.Text.Length >= 5)
                c2.Focus();
        }

        private void c2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (c2.Text.Length >= 5)
                c3.Focus();
        }

        private void c3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (c3.Text.Length >= 5)
                c4.Focus();
        }

        private void c4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (c4.Text.Length >= 5)
                c5.Focus();
        }

        private void c5_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            string code = c1.Text + "-" + c2.Text + "-" + c3.Text + "-" + c4.Text + "-" + c5.Text;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += delegate(object o, DoWorkEventArgs ea)
            {
                // Runs off the UI thread; the result reaches RunWorkerCompleted, which
                // BackgroundWorker raises through the synchronization context captured at
                // RunWorkerAsync, so the UI and RV.TUser are updated there.
                ea.Result = RN.CodeActivity(code);
            };
            bw.RunWorkerCompleted += delegate(object o, RunWorkerCompletedEventArgs ea)
            {
                DJo jo = ea.Result as DJo;
                if (jo.code == 1)
                {
                    DUser user = RV.TUser;
                    user.fb = jo.json.Value<int>("fb");
                    user.buyTime = jo.json.Value<int>("buyTime");
                    user.months = jo.json.Value<int>("months");
                    MessageBox.Show(this, RF.T("激活码已成功兑换到您的账户，刷新软件即可激活您的账号！"), RF.T("兑换成功"));
                    this.DialogResult = true;
                }
                else
                {
                    RF.ShowTips(jo.msg);
                }
            };
            bw.RunWorkerAsync();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // The user's token is URL-encoded before being placed in the query string of the page
            // shown in the WWeb window.
            GarneLix.window.WWeb web = new GarneLix.window.WWeb(RF.T("购买激活码"), "https://mp.weixin.qq.com/cgi-bin/showqrcode?ticket=" + System.Web.HttpUtility.UrlEncode(RV.TUser.token));
            web.Show();
        }



        private void buy_Click(object sender, RoutedEventArgs e)
        {
            RF.openUrl("http://p0.meituan.net/wmbiz/f5474462937ffd30112f0733c34c36e713166.png");
        }
    }
}
