/*
 * Provides find and replace for the scripts of the owning WScript window. One search walks the
 * open editor, and another walks each entry of main.script.list in turn. The replace actions
 * rewrite either the current script or every script. Search positions live in fields, so repeated
 * clicks resume after the last hit and wrap to the start when none remains.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.window
{
    /// <summary>
    /// WScriptFind.xaml 的交互逻辑
    /// </summary>
    public partial class WScriptFind : WToolsBase
    {
        WScript main;
        /// <summary>
        /// Offset where the next search in the open editor starts; findIndex2 and findMainIndex are
        /// the offset and list position for the search across all scripts.
        /// </summary>
        private int findIndex;
        private int findIndex2;
        private int findMainIndex;
        public WScriptFind(WScript main)
        {
            findIndex = 0;
            findIndex2 = 0;
            findMainIndex = 0;
            this.main = main;
            InitializeComponent();
        }

        private int textgetLine(int pos)
        {
            if (main.nowTextEditor == null) return 0;
            int len = main.nowTextEditor.Text.Substring(0, pos).Split('\n').Length;
            return len;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            findIndex2 = 0;
            findMainIndex = 0;
            if (main.nowScript == null)
            {
                MessageBox.Show(Root.RF.T("ID未选择，无法搜索"));
                return;
            }
            if (main.nowTextEditor == null) return;
            // IndexOf throws when the start lies past the end of the string, so a cursor left over
            // from longer text is reset.
            if (findIndex > main.nowTextEditor.Text.Length) findIndex = 0;
            findIndex = main.nowTextEditor.Text.IndexOf(t1.Text, findIndex);
            if (findIndex >= 0)
            {
                main.nowTextEditor.Select(findIndex, t1.Text.Length);
                main.nowTextEditor.ScrollToLine(textgetLine(findIndex));
                // Moves the cursor past the hit; a miss (-1) becomes 0 below, so the next click
                // wraps to the top.
                findIndex += t1.Text.Length;
            }
            if (findIndex == -1)
            {
                findIndex = 0;
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if(main.nowScript == null) return;
            // String.Replace throws on an empty search string, hence the guard.
            if (string.IsNullOrEmpty(t1.Text)) return;
            main.nowScript.script = main.nowScript.script.Replace(t1.Text, t2.Text);
            if (main.nowTextEditor != null) main.nowTextEditor.Text = main.nowScript.script;
            MessageBox.Show(Root.RF.T("替换完成，当前子ID"));
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(t1.Text)) return;
            for (int i = 0; i < main.script.list.Count; i++)
            {
                main.script.list[i].script = main.script.list[i].script.Replace(t1.Text, t2.Text);
            }
            if (main.nowTextEditor != null) main.nowTextEditor.Text = main.nowScript.script;
            MessageBox.Show(Root.RF.T("替换完成，当前子ID"));
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            findIndex = 0;
            // Past the last script the search stops, and the next click begins again from the
            // first script.
            if(findMainIndex > main.script.list.Count - 1)
            {
                findMainIndex = 0;
                return;
            }
            if (findIndex2 > main.script.list[findMainIndex].script.Length) findIndex2 = 0;
            findIndex2 = main.script.list[findMainIndex].script.IndexOf(t1.Text, findIndex2);
            if (findIndex2 >= 0)
            {
                main.list.SelectedIndex = findMainIndex;
                if (main.nowTextEditor != null)
                {
                    main.nowTextEditor.Select(findIndex2, t1.Text.Length);
                    main.nowTextEditor.ScrollToLine(textgetLine(findIndex2));
                }
                findIndex2 += t1.Text.Length;
            }
            else
            {
                // There is no further hit in this script, so the search moves to the next script
                // and recurses from offset 0.
                findMainIndex++;
                findIndex2 = 0;
                Button_Click_3(null, null);
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            WindowCloseDef();
        }
    }
}
