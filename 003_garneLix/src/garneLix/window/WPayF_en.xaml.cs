/*
 * Runs an English PayPal purchase window. Checking a radio button sets a package index and shows
 * the matching note text. The first button opens a payment URL that carries the user id, that
 * index and a new order mark. The second button polls the server on a BackgroundWorker. The worker
 * waits two seconds, calls Root.RN.FindOrder with the user's token and, on code 1, copies the
 * returned fb into the current user. The completion handler re-enables the window and, for a
 * result of 0 or more, asks the owning SWMain to updateFB.
 */
using GarneLix.Data;
using GarneLix.shop;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.window
{
    /// <summary>
    /// WPayF_en.xaml 的交互逻辑
    /// </summary>
    public partial class WPayF_en : WToolsBase
    {
        /// <summary>
        /// Zero-based package index from the checked radio button, read later by Button_Click for
        /// the kil parameter.
        /// </summary>
        int index;
        /// <summary>
        /// Owning window, refreshed after a poll returns a non-negative code.
        /// </summary>
        SWMain main;

        public WPayF_en(SWMain win)
        {
            InitializeComponent();
            main = win;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            name.Text = "US_" + Root.RV.TUser.username;
            qq.Text = "100000001";

            r2.IsChecked = true;
        }

        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton r = sender as RadioButton;
            // The index comes from the button name after its first character, so r3 gives 3 - 1 =
            // 2; names outside r1 to r8 overflow J below.
            index = int.Parse(r.Name.Substring(1)) - 1;


            string[] J = new String[]
            {
                "Car-King-1600",
                "Car-King-2600",
                "Car-King-4000",
                "Car-King-5600",
                "Car-King-10400",
                "Car-King-22000",
                "Car-King-37000",
                "Car-King-57600",
            };
            gn.Text = "PayPal：Membership-30days-" + J[index] + "&|";
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // kil is the zero-based index and mark is built fresh on every call, so each click
            // sends a different mark.
            Root.RF.openUrl("https://api.shopdemo.example/payment-paypal-us?owner=" + Root.RV.TUser.uid
                + "&kil=" + index + "&mark=" + makerOrder());
        }

        private void Woker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.IsEnabled = true;
            // Result holds FindOrder's code, so 0 also takes the success branch.
            if(((int)e.Result) >= 0)
            {
                Root.RF.ShowTips("PayPal receipt success!");
                main.updateFB();
            }
            else
            {
                Root.RF.ShowTips("The payment has not arrived yet, please try again after 5 seconds!");
            }
        }

        private void Woker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The two-second pause runs on the worker thread, so the window stays responsive while
            // the payment settles.
            System.Threading.Thread.Sleep(2000);
            DJo json = Root.RN.FindOrder(Root.RV.TUser.token);
            if(json.code == 1)
            {
                // The balance is updated only on code 1, and this runs off the UI thread.
                Root.RV.TUser.fb = ((JToken)json.json).Value<int>("fb");

                e.Result = json.code;
            }
            else
            {
                e.Result = json.code;
            }
        }

        private string makerOrder()
        {
            // The order mark is the GetTime value as text followed by six random characters.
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
                    // S has 50 characters, so range is 48, and 256 % 48 = 16: bytes 240 and above
                    // are redrawn, and each index 0 to 47 comes from exactly five byte values.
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

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Root.RF.ShowTips("Receiving payment, please wait a moment...");
            // The window stays disabled until Woker_RunWorkerCompleted re-enables it, so a second
            // poll can't start over a running one.
            this.IsEnabled = false;

            System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();

            // Set up Event Handlers
            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(Woker_DoWork);
            bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(Woker_RunWorkerCompleted);

            // Start the Asynchronous Operation
            bw.RunWorkerAsync();
        }
    }
}
