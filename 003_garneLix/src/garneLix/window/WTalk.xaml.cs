using System;
using System.Windows;
using System.Windows.Threading;

namespace GarneLix.window
{
    /// <summary>
    /// 建议对话：在屏幕左下角显示，直到超时或被隐藏
    /// </summary>
    public partial class WTalk : Window
    {
        /// <summary>剩余显示次数（每0.1秒减1，-1为隐藏）</summary>
        public int wait = -1;
        DispatcherTimer timer = new DispatcherTimer();

        public WTalk()
        {
            InitializeComponent();
            Left = 10;
            Top = SystemParameters.WorkArea.Height + 300;
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        public void setText(string text)
        {
            msg.Text = text;
            Top = SystemParameters.WorkArea.Height - Height - 10;
            wait = 60;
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
