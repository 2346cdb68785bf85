/*
 * Shows a withdrawal form: the balance from the owning SUMain's window, a fee preview and bank
 * details, plus the same three SWOut buttons and two web dialogs as the sibling page. Rate values
 * and help text are fetched once per process by a BackgroundWorker calling RN.FindNum and cached
 * in static fields. Submitting checks the form, copies it into instance fields and calls
 * RN.GetMeMoney on another worker. The completion handler maps the result code to a message and,
 * on success, lowers the local balance.
 */
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GarneLix.window;
using System.IO.Compression;
using Newtonsoft.Json;
using Ionic.Zip;
using GarneLix.Root;
using GarneLix.Data;

namespace GarneLix.shop.updateLoad
{
    public partial class SUPage2 : UserControl
    {
        /// <summary>
        /// Static, so the fetch runs only while this is true: it starts true and is cleared in the
        /// first fetch's completion handler, and while it is true the amount box's change handler
        /// does nothing.
        /// </summary>
        static bool isRead = true;
        /// <summary>
        /// Filled from the fetched JSON "num" and "value"; the fee shown is amount × (1 − num1) ×
        /// num2, e.g. 200 with num1 0.1 and num2 0.5 gives 200 × 0.9 × 0.5 = 90.
        /// </summary>
        static float num1 = 0;
        static float num2 = 0;
        static string text = "";

        SUMain main;

        /// <summary>
        /// Snapshot of the form taken on the UI thread before the withdraw worker starts, so the
        /// worker reads no controls and the completion handler subtracts the same amount that was
        /// sent.
        /// </summary>
        float money;
        string bName;
        string bCard;
        public SUPage2(SUMain main)
        {

            InitializeComponent();
            this.main = main;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Later loads skip the request and reuse the cached help text.
            if (isRead)
            {
                BackgroundWorker work = new BackgroundWorker();
                work.RunWorkerCompleted += Work_RunWorkerCompleted;
                work.DoWork += Work_DoWork;
                work.RunWorkerAsync();
            }
            else
            {
                help.Text = text;
            }

            name.Text = main.win.name;
            updateF();
        }
        void updateF()
        {
            money_fb.Text = main.win.self_fb + "fb";
            m_moeny.Text = "余额:" + main.win.self_fb;

            // With no positive balance the amount box is disabled; otherwise its maximum is capped
            // at the balance.
            if (main.win.self_fb > 0)
            {
                get_money.IsEnabled = true;
                get_money.MaxValue = (decimal)main.win.self_fb;
            }
            else
            {
                get_money.IsEnabled = false;
            }

        }
        /// <summary>
        /// Runs on a pool thread and only writes the static fields; the controls are updated in the
        /// completion handler on the UI thread.
        /// </summary>
        private void Work_DoWork(object sender, DoWorkEventArgs e)
        {
            DJo djo = RN.FindNum();
            num1 = djo.json.Value<float>("num");
            num2 = djo.json.Value<float>("value");
            text = djo.json.Value<string>("text");
        }

        private void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            isRead = false;
            help.Text = text;
            // Fills in the fee for the amount already in the box, because the change handler
            // ignored edits while isRead was true.
            float m = (float)get_money.Value * (1 - num1) * num2;
            r_moeny.Text = "达人费用" + m + "元";

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            SWOut w = new SWOut(0);
            w.Owner = Window.GetWindow(this);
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

        private void bl_Click(object sender, RoutedEventArgs e)
        {
            // The token is URL-encoded so characters such as + or / survive as the code query
            // value.
            WWeb web = new WWeb("https://gamestore.example/#/blogger/blogerrank", "?code=" + HttpUtility.UrlEncode(RV.TUser.token));
            web.ShowDialog();
        }

        private void BlogHl_Click(object sender, RoutedEventArgs e)
        {
            WWeb web = new WWeb("https://gamestore.example/#/blogger", "");
            web.ShowDialog();
        }

        private void get_money_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (isRead)
            {
                return;
            }
            float m = (float)get_money.Value;

            float msg = m * (1 - num1) * num2;

            r_moeny.Text = "达人费用" + msg.ToString("F2") + "元";
            // Submission is enabled only for amounts of at least 100; for example, 99.5 leaves the
            // button disabled.
            upbutton.IsEnabled = m >= 100;
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // Checks run in this order: balance, bank name, then card number; the first failure
            // shows its message and no request is sent.
            if (main.win.self_fb <= 0)
            {
                MessageBox.Show(Window.GetWindow(this), "余额不足,无法提现", "提示");
                return;
            }

            if (bankName.Text == "")
            {
                MessageBox.Show(Window.GetWindow(this), "请输入开户行/信息", "提示");
                return;

            }

            if (bankCard.Text == "")
            {
                MessageBox.Show(Window.GetWindow(this), "请输入银行卡号", "提示");
                return;
            }
            money = (float)get_money.Value;
            bName = bankName.Text;
            bCard = bankCard.Text;

            BackgroundWorker work = new BackgroundWorker();
            work.RunWorkerCompleted += Updo_RunWorkerCompleted;
            work.DoWork += Updo_DoWork;
            work.RunWorkerAsync();
            // The button stays disabled until the worker completes, which blocks a second
            // submission while one is in progress.
            upbutton.IsEnabled = false;
        }

        private void Updo_DoWork(object sender, DoWorkEventArgs e)
        {
            DJo djo = RN.GetMeMoney(RV.TUser.token, money, main.win.name, bName, bCard);
            // The DJo goes through e.Result so the completion handler can read it on the UI
            // thread.
            e.Result = djo;
        }
        private void Updo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            upbutton.IsEnabled = true;
            DJo djo = e.Result as DJo;
            // On code 1 the withdrawn amount is subtracted from the locally held balance, and both
            // SUMain and this page redraw from that value instead of fetching it again.
            if (djo.code == 1)
            {
                MessageBox.Show(Window.GetWindow(this), "提交成功,15个工作日内到账", "提示");
                main.win.self_fb -= money;
                main.updateF();
                updateF();
            }
            else
            {
                // Codes −1 to −4 each have a fixed message; any other failing code shows the
                // server's msg text.
                if (djo.code == -1)
                {
                    MessageBox.Show(Window.GetWindow(this), "不可重复申请,请联系管理人员", "提示");
                    return;
                }
                else if (djo.code == -2)
                {
                    MessageBox.Show(Window.GetWindow(this), "可申请时间1月一次,其他申请必须几审核确定", "提示");
                    return;
                }
                else if (djo.code == -3)
                {
                    MessageBox.Show(Window.GetWindow(this), "需要在我们的网站提交，专门的提现页面或认证页面登录一下。帐户才会生效。\n赚到的可提现金额未经提现之前都先保存在游戏站服务器上，暂时不可用。", "提示");
                    return;
                }
                else if (djo.code == -4)
                {
                    MessageBox.Show(Window.GetWindow(this), "无法提现整数倍,系统采用的阶梯结算。希望谅解。", "提示");
                    return;
                }
                MessageBox.Show(Window.GetWindow(this), djo.msg, "提示");
            }
        }
    }
}
