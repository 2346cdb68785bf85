/*
 * Joins the startup arguments into one space-separated string in IVal.StartPath, which is empty
 * when no arguments are given.
 */
namespace GarneLixLaunch
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : System.Windows.Application
    {
        private void Application_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            string[] args = e.Args;
            // Example: args "C:\My" and "Game" build "C:\My Game " in the loop, and the Substring
            // then drops the final space.
            if (args.Length > 1)
            {
                IVal.StartPath = "";
                for (int i = 0; i < args.Length; i++)
                {
                    IVal.StartPath += args[i] + " ";
                }
                IVal.StartPath = IVal.StartPath.Substring(0, IVal.StartPath.Length - 1);
            }
            else if (args.Length == 1)
            {
                IVal.StartPath = args[0];
            }
            else
            {
                IVal.StartPath = "";
            }
        }
    }
}
