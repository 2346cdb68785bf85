using System.Windows;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 输入一行文字
    /// </summary>
    public partial class WTextBox : WToolsBase
    {
        /// <summary>输入的文字</summary>
        public string RText;
        private string[] noChars;

        /// <param name="msg">提示</param>
        /// <param name="title">标题</param>
        /// <param name="noChars">不能输入的字符</param>
        /// <param name="text">初始文字</param>
        public WTextBox(string msg, string title, string[] noChars, string text)
        {
            InitializeComponent();
            this.msg.Text = msg;
            Title = title;
            this.noChars = noChars;
            this.text.Text = text;
            RText = text;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            text.Focus();
            text.SelectAll();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            foreach (string c in noChars)
            {
                if (text.Text.Contains(c))
                {
                    MessageBox.Show(RF.T("不能包含字符") + " " + c);
                    return;
                }
            }
            RText = text.Text;
            DialogResult = true;
        }
    }
}
