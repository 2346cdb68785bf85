using System;
using System.Windows;
using System.Windows.Threading;

namespace GarneLix.window
{
    /// <summary>
    /// 提示框：在屏幕右下角显示几秒
    /// </summary>
    public partial class WTips : Window
    {
        /// <summary>剩余显示次数（每0.1秒减1，-1为隐藏）</summary>
        public int wait = -1;
        DispatcherTimer timer = new DispatcherTimer();

        public WTips()
        {
            InitializeComponent();
            Left = SystemParameters.WorkArea.Width - Width - 10;
            Top = SystemParameters.WorkArea.Height + 300;
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        public void setText(string text)
        {
            msg.Text = text;
            Top = SystemParameters.WorkArea.Height - Height - 10;
            wait = 30;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (wait > 0)
            {
                wait--;
            }
            else if (wait == 0)
            {
                wait = -1;
                Top = SystemParameters.WorkArea.Height + 300;
            }
        }
    }
}
