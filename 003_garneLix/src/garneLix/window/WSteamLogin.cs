/*
 * Signs a user in through the Steam client and the program's server, with a registration form as a
 * fallback. A one-second timer requests a Steam auth session ticket, then pumps Steam callbacks
 * until the ticket response arrives or time runs out. A good response starts a background login
 * keyed by the Steam ID. Its result installs the user, shows registration panel b2, or closes the
 * dialog.
 */
namespace GarneLix.window {
    using GarneLix;
    using GarneLix.Data;
    using Newtonsoft.Json.Linq;
    using Steamworks;
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;

    public partial class WSteamLogin : Window {
        /// <summary>
        /// Kept in a field so the callback registration stays referenced while the timer waits for
        /// the response.
        /// </summary>
        private Callback<GetAuthSessionTicketResponse_t> m_GetAuthSessionTicketResponse;

        public WSteamLogin() {
            InitializeComponent();
        }

        System.Windows.Threading.DispatcherTimer steam_timer;
        int step;
        /// <summary>
        /// Counts polling ticks; at one tick per second, the limit of 120 gives about a two-minute
        /// timeout.
        /// </summary>
        int waitTime;

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Panel b2 is enlarged for every language value except 2.
            if( Root.RV.TInfo.language != 2 ) {
                b2.Width = 450;
                b2.Height = 240;
            }
            waitTime = 0;
            step = 0;
            steam_timer = new System.Windows.Threading.DispatcherTimer();
            steam_timer.Interval = TimeSpan.FromSeconds( 1 );
            steam_timer.Tick += Steam_timer_Tick;
            steam_timer.Start();
        }

        /// <summary>
        /// Delivered by SteamAPI.RunCallbacks inside the timer tick, so it runs on the UI thread.
        /// On success, stopping the timer ends polling and the timeout. On any other result the
        /// timer keeps running, so the timeout still applies.
        /// </summary>
        protected void OnGetAuthSessionTicketResponse( GetAuthSessionTicketResponse_t pCallback ) {
            if( pCallback.m_eResult == EResult.k_EResultOK ) {
                text.Text = Root.RF.T( "请稍等，系统登陆中" );

                steam_timer.Stop();

                System.ComponentModel.BackgroundWorker work = new System.ComponentModel.BackgroundWorker();
                work.DoWork += Work_DoWork;
                work.RunWorkerCompleted += Work_RunWorkerCompleted;
                work.RunWorkerAsync();

            } else {
                MessageBox.Show( Root.RF.T( "登陆失败" ) );
            }
        }

        private void Work_DoWork( object sender, System.ComponentModel.DoWorkEventArgs e ) {
            System.Threading.Thread.Sleep( 1000 );

            // steamId was read on the first timer tick, which always comes before this callback.
            e.Result = Root.RN.LoginSteam( steamId.ToString() );
        }

        private void Work_RunWorkerCompleted( object sender, System.ComponentModel.RunWorkerCompletedEventArgs e ) {
            DJo jo = e.Result as DJo;

            if( jo.code == 1 ) {
                DUser nUser = new DUser();
                nUser.uid = jo.json.Value<int>( "uid" );
                nUser.username = jo.json.Value<string>( "username" );
                nUser.fb = jo.json.Value<int>( "fb" );
                nUser.buyTime = jo.json.Value<int>( "buyTime" );
                nUser.months = jo.json.Value<int>( "months" );
                nUser.token = jo.json.Value<string>( "token" );

                Root.RV.buyUrl = jo.json.Value<string>( "buyUrl" );
                Root.RV.qq = jo.json.Value<string>( "qq" );
                Root.RV.teachUrl = jo.json.Value<string>( "teachUrl" );
                nUser.isRN = jo.json.Value<int>( "isRN" );
                Root.RV.fb_buy_url = jo.json.Value<string>( "fb_buy_url" );
                Root.RV.open_self_pay = jo.json.Value<string>( "open_self_pay" );


                // buyItems is comma-separated: "3,7" becomes [3, 7], while an empty string splits
                // to [""] and leaves the list empty.
                JToken kPs = jo.json.GetValue( "buyItems" );
                if( kPs != null ) {
                    nUser.buyItems.Clear();
                    string[] buyItems = jo.json.Value<string>( "buyItems" ).Split( ',' );
                    if( buyItems[ 0 ].Length > 0 ) {
                        for( int i = 0; i < buyItems.Length; i++ ) {
                            nUser.buyItems.Add( int.Parse( buyItems[ i ] ) );
                        }
                    }
                }

                // The user is accepted only when the decrypted token splits on '_' into "token",
                // anything, then the uid. For example, "token_x_42" passes for uid 42. Otherwise
                // TUser is not assigned here.
                string tokenStr = Root.RF.Decrypt( nUser.token.ToCharArray() );
                string[] tokens = tokenStr.Split( '_' );
                if( tokens[ 0 ] == "token" && tokens[ 2 ] == (nUser.uid+"") ) {
                    Root.RV.TUser = nUser;
                } else {
                    Root.RF.ShowTips( Root.RF.T( "用户数据异常，请通过账号正常登陆" ) );
                }
            } else {
                if( jo.code == -3355 ) {
                    b1.Visibility = Visibility.Hidden;
                    b2.Visibility = Visibility.Visible;

                    userName.Text = name;
                    email.Text = name + "@steam.com";
                    return;
                } else {
                    Root.RF.ShowTips( jo.msg );
                    // isClose keeps DialogResult, which closes the dialog, from being set more
                    // than once.
                    if( isClose ) return;
                    DialogResult = false;
                    isClose = true;
                    return;
                }
            }

            if( Root.RV.TUser != null ) {
                Root.RF.ShowTips( Root.RF.T( "登陆成功" ) );
                if( isClose ) return;
                Root.RV.MainWindow.updateUser();
                DialogResult = true;
                isClose = true;
            }
        }

        bool isClose = false;
        string name= "";
        CSteamID steamId;

        private void Steam_timer_Tick( object sender, EventArgs e ) {
            if( step == 0 ) {
                step = 1;
                // Registered before the ticket request so the response has a handler when
                // RunCallbacks delivers it.
                m_GetAuthSessionTicketResponse = Callback<GetAuthSessionTicketResponse_t>.Create( OnGetAuthSessionTicketResponse );

                name = SteamFriends.GetPersonaName();
                steamId = SteamUser.GetSteamID();

                byte[] pTicket = new byte[ 1024 ];
                uint pcbTicket;
                // The answer to this request comes later through the registered callback, which is
                // what moves the login on.
                HAuthTicket ticket = SteamUser.GetAuthSessionTicket( pTicket, 1024, out pcbTicket );
            } else if( step == 1 ) {
                // Each later tick pumps Steam callbacks once; after 120 unanswered ticks the
                // dialog closes with false.
                if( waitTime >= 120 ) {
                    MessageBox.Show( Root.RF.T( "steam登陆超时，请确定启动了steam客户端" ) );

                    steam_timer.Stop();

                    DialogResult = false;
                } else {
                    waitTime++;
                    SteamAPI.RunCallbacks();
                }
            }
        }

        /// <summary>
        /// Copies of the form fields, taken on the UI thread so the background worker never touches
        /// controls.
        /// </summary>
        string zName = "";
        string zEmail = "";

        private void Button_Click( object sender, RoutedEventArgs e ) {
            // Blocks a second submission while one is running; the button is re-enabled on either
            // outcome.
            b2.IsEnabled = false;

            zName = userName.Text;
            zEmail = email.Text;

            System.ComponentModel.BackgroundWorker work = new System.ComponentModel.BackgroundWorker();
            work.DoWork += Work_DoWork1;
            work.RunWorkerCompleted += Work_RunWorkerCompleted1;
            work.RunWorkerAsync();
        }

        /// <summary>
        /// On success the login panel b1 returns and the normal login worker runs again for the new
        /// account. On failure the server message is shown and the form can be resubmitted.
        /// </summary>
        private void Work_RunWorkerCompleted1( object sender, System.ComponentModel.RunWorkerCompletedEventArgs e ) {
            DJo jo = e.Result as DJo;

            if( jo.code == 1 ) {
                b2.IsEnabled = true;
                b1.Visibility = Visibility.Visible;
                b2.Visibility = Visibility.Hidden;

                System.Threading.Thread.Sleep( 2000 );

                // 开始继续登陆
                System.ComponentModel.BackgroundWorker work = new System.ComponentModel.BackgroundWorker();
                work.DoWork += Work_DoWork;
                work.RunWorkerCompleted += Work_RunWorkerCompleted;
                work.RunWorkerAsync();

            } else {
                Root.RF.ShowTalks( jo.msg );
                b2.IsEnabled = true;
            }
        }

        private void Work_DoWork1( object sender, System.ComponentModel.DoWorkEventArgs e ) {
            e.Result = Root.RN.RegisterSteam( zName, steamId.ToString(), zEmail, steamId.ToString() );
        }
    }
}
