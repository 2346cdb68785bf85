using System.Windows.Forms;

namespace belroLor
{
    /// <summary>
    /// 输入文本窗口
    /// </summary>
    public class IWInput : Form
    {
        public string inputText;

        public IWInput(string title, string msg, string text)
        {
            this.Text = title;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new System.Drawing.Size(320, 100);
            Label label = new Label() { Text = msg, Left = 10, Top = 10, Width = 300 };
            TextBox box = new TextBox() { Text = text, Left = 10, Top = 35, Width = 300 };
            Button ok = new Button() { Text = "OK", Left = 230, Top = 65, Width = 80, DialogResult = DialogResult.OK };
            this.Controls.Add(label);
            this.Controls.Add(box);
            this.Controls.Add(ok);
            this.AcceptButton = ok;
            this.FormClosing += (s, e) => inputText = box.Text;
        }
    }
}
