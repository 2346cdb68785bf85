/*
 * Login dialog that fills its controls from the saved settings in RV.TInfo, can start a login by
 * itself, and runs RN.Login on a background worker so the window stays responsive. The username
 * and password are copied from the controls on the UI thread before the worker starts. The
 * completion handler copies the JSON reply into a new DUser and into shared RV fields, then checks
 * the decrypted token before publishing the user as RV.TUser. On success it saves the settings,
 * refreshes the main window and closes with DialogResult true. Every failure path turns the
 * controls back on.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 登录窗口
    /// </summary>
    public partial class WLogo : Window
    {
        // 用户名
        private string un = "";
        // 密码
        private string pw = "";
        // 是否允许自动登录
        private bool canAuto = false;
        // 自动登录计时器
        private DispatcherTimer timer = new DispatcherTimer();

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="cAuto"></param>
        public WLogo(bool cAuto = false)
        {
            InitializeComponent();
            // Auto-login runs only if the caller asks for it here and the saved settings also have
            // it turned on.
            canAuto = cAuto;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RW.DialogWinBack(this);
            autoLogin.IsChecked = RV.TInfo.isAutoLogin;
            savePass.IsChecked = RV.TInfo.isSavePass;
            userName.Text = RV.TInfo.userName;
            password.Password = RV.TInfo.password;
            top.title.Text = RF.T(Strings.Get(11112));
            // 自动登录
            if (canAuto && RV.TInfo.isAutoLogin)
            {
                timer = new DispatcherTimer();
                timer.Tick += Timer_Tick;
                // The interval is 10 ticks of 100 ns, which is 1 µs. The login therefore starts on
                // the next dispatcher pass, after the window has loaded and the controls are
                // filled.
                timer.Interval = new TimeSpan(10L);
                timer.Start();
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so it fires only once. login_Click ignores its arguments,
            // so passing nulls is enough.
            timer.Stop();
            login_Click(null, null);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Process process = new Process();
            process.StartInfo.FileName = Strings.Get(11140);
            process.Start();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void user_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        private void password_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        private void password_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// 登录
        /// </summary>
        private void login_Click(object sender, RoutedEventArgs e)
        {
            // The worker thread may not read WPF controls, so the credentials are copied into
            // fields here for Login_DoWork to use.
            un = userName.Text;
            pw = password.Password;
            // The controls stay disabled until Login_Completed re-enables them, which blocks a
            // second login while the first is running.
            ebSelf(false);
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += Login_DoWork;
            worker.RunWorkerCompleted += Login_Completed;
            worker.RunWorkerAsync();
        }

        private void autoLogin_Click(object sender, RoutedEventArgs e)
        {
            RV.TInfo.isAutoLogin = autoLogin.IsChecked.Value;
        }

        private void savePass_Click(object sender, RoutedEventArgs e)
        {
            RV.TInfo.isSavePass = savePass.IsChecked.Value;
        }

        /// <summary>
        /// 启用或禁用界面控件
        /// </summary>
        /// <param name="isE"></param>
        private void ebSelf(bool isE)
        {
            userName.IsEnabled = isE;
            password.IsEnabled = isE;
            autoLogin.IsEnabled = isE;
            savePass.IsEnabled = isE;
            login.IsEnabled = isE;
            gust.IsEnabled = isE;
        }

        private void Login_DoWork(object o, DoWorkEventArgs ea)
        {
            // This runs on the worker thread. The returned object reaches Login_Completed as
            // ea.Result.
            ea.Result = RN.Login(un, pw);
        }

        private void Login_Completed(object o, RunWorkerCompletedEventArgs ea)
        {
            try
            {
                // If the result is not a DJo, result is null. Reading code then throws, and the
                // catch below handles it.
                DJo result = ea.Result as DJo;
                if (result.code == 1)
                {
                    DUser user = new DUser();
                    user.uid = result.json.Value<int>(Strings.Get(11370));
                    user.username = result.json.Value<string>(Strings.Get(11380));
                    user.fb = result.json.Value<int>(Strings.Get(11400));
                    user.buyTime = result.json.Value<int>(Strings.Get(5814));
                    user.months = result.json.Value<int>(Strings.Get(5824));
                    user.token = result.json.Value<string>(Strings.Get(11406));
                    RV.buyUrl = result.json.Value<string>(Strings.Get(11420));
                    RV.qq = result.json.Value<string>(Strings.Get(11438));
                    RV.teachUrl = result.json.Value<string>(Strings.Get(11446));
                    user.isRN = result.json.Value<int>(Strings.Get(11460));
                    RV.fb_buy_url = result.json.Value<string>(Strings.Get(11472));
                    RV.open_self_pay = result.json.Value<string>(Strings.Get(11496));
                    // 已购买的项目
                    if (result.json.GetValue(Strings.Get(11526)) != null)
                    {
                        user.buyItems.Clear();
                        // An empty string splits to a single "" entry, so the Length check leaves
                        // buyItems empty. "3,7" gives [3, 7]. A non-numeric entry makes int.Parse
                        // throw into the catch.
                        string[] items = result.json.Value<string>(Strings.Get(11526)).Split(',');
                        if (items[0].Length > 0)
                        {
                            for (int index = 0; index < items.Length; index++)
                            {
                                user.buyItems.Add(int.Parse(items[index]));
                            }
                        }
                    }
                    // 校验令牌
                    string token = RF.Decrypt(user.token.ToCharArray());
                    // The decrypted token must have at least three underscore-separated parts, or
                    // the indexing throws into the catch. For uid 42 the third part must be "42".
                    string[] parts = token.Split('_');
                    if (parts[0] == Strings.Get(11406) && parts[2] == user.uid.ToString())
                    {
                        RV.TUser = user;
                    }
                    else
                    {
                        RF.ShowTips(RF.T(Strings.Get(11546)));
                        ebSelf(true);
                        return;
                    }
                }
                else
                {
                    ebSelf(true);
                    RF.ShowTips(result.msg);
                    return;
                }
                // RV.TUser is non-null here, since the only other outcomes of the branches above
                // return early.
                if (RV.TUser != null)
                {
                    RF.ShowTips(RF.T(Strings.Get(11582)));
                    RV.TInfo.userName = un;
                    if (RV.TInfo.isSavePass)
                    {
                        RV.TInfo.password = pw;
                    }
                    RV.TInfo.save();
                    // Setting this flag makes the shop page reload for the newly logged-in user.
                    GarneLix.shop.updateLoad.SUPage0.reLoad = true;
                    RV.MainWindow.updateUser();
                    // Setting DialogResult closes the dialog and reports success to the code that
                    // opened it.
                    DialogResult = true;
                }
                else
                {
                    ebSelf(true);
                }
            }
            catch (Exception)
            {
                // This catches any exception thrown while reading the reply, parsing it or
                // checking the token, then re-enables the form and shows a generic message.
                ebSelf(true);
                RF.ShowTips(RF.T(Strings.Get(11614)));
            }
        }
    }
}
