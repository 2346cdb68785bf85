/*
 * Handles application startup, exit and unhandled errors. Startup reads the command-line arguments
 * into RV.startPath, sets up Steamworks when RV.IsSteam is set, then shows MainWindow. Exit shuts
 * Steam down only if startup set RV.SteamInit. Exceptions from the UI dispatcher and unobserved
 * task exceptions both open a WError dialog built from the exception message and stack trace.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using GarneLix.Root;
using Steamworks;
using GarneLix.window;

namespace GarneLix
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (RV.SteamInit)
            {
                SteamAPI.Shutdown();
            }
            System.Environment.Exit(0);
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            string[] array = e.Args;
            // With no first argument, or an empty one, a message is shown and the application
            // shuts down before any path or Steam setup.
            if (array.Length == 0 || e.Args[0] == "")
            {
                MessageBox.Show("在同游戏版本中找到此模组，并执 iFA 行点击订阅");
                Application.Current.Shutdown();
                return;
            }
            if (array[0] == "subScribe")
            {
                if (array.Length > 2)
                {
                    RV.startPath = "";
                    // The remaining arguments are rejoined with slashes, so subScribe a b c gives
                    // "a/b/c"; the Substring then drops the trailing slash.
                    for (int i = 1; i < array.Length; i++)
                    {
                        RV.startPath += array[i] + "/";
                    }
                    RV.startPath = RV.startPath.Substring(0, RV.startPath.Length - 1);
                }
                else if (array.Length == 2)
                {
                    RV.startPath = array[1];
                }
                else
                {
                    RV.startPath = "";
                }
            }
            else if (array[0] == "start" && array.Length > 1)
            {
                // For start, the remaining arguments are rejoined with spaces, so start my file
                // gives "my file".
                RV.startPath = string.Join(" ", array, 1, array.Length - 1);
            }
            if (RV.IsSteam)
            {
                try
                {
                    // Checks that the Steamworks.NET wrapper and native binaries match before
                    // anything calls into Steam.
                    if (Packsize.Test() == false)
                    {
                        MessageBox.Show("Error: Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.");
                        RW.CloseMainWin(null);
                    }

                    if (DllCheck.Test() == false)
                    {
                        MessageBox.Show("Error: DLL Check Test returned false, One or more of the Steamworks binaries seems to be the wrong version.");
                        RW.CloseMainWin(null);
                    }

                    // RestartAppIfNecessary returns true when the process was not launched through
                    // Steam and Steam will relaunch it, so this instance closes.
                    if (SteamAPI.RestartAppIfNecessary((AppId_t)1195270u))
                    {
                        RW.CloseMainWin(null);
                    }
                    else if (SteamAPI.Init() == false)
                    {
                        RF.Log("SteamAPI_Init() failed. Refer to Valve's documentation for more information.");
                        RW.CloseMainWin(null);
                    }
                    else
                    {
                        // Application_Exit reads this flag so that SteamAPI.Shutdown runs only
                        // after a successful Init.
                        RV.SteamInit = true;
                    }

                }
                catch (Exception)
                {
                    RW.CloseMainWin(null);
                }
            }
            new MainWindow().Show();
        }



        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            string text = "异常信息：" + e.Exception.Message + "\n";
            text += e.Exception.StackTrace;
            // This event can be raised off the UI thread, so the dialog is created through the
            // dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                WError wError = new WError(text);
                wError.ShowDialog();
            }));
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            string text = "异常信息：" + e.Exception.Message + "\n";
            text += e.Exception.StackTrace;
            WError wError = new WError(text);
            wError.ShowDialog();
            // Marking the exception handled keeps the application running after the dialog closes.
            e.Handled = true;
        }

    }
}
