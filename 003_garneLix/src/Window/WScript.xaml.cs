using System;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 脚本编辑
    /// </summary>
    public partial class WScript : WToolsBase
    {
        public DScript script;
        public DScript.DScriptItem nowScript;

        public WScript()
        {
            InitializeComponent();
            script = RP.Copy(RV.NowScript);
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < script.list.Count; i++)
            {
                list.Items.Add(new ListBoxItem() { Content = script.list[i].name });
            }
            nowTextEditor.Options.IndentationSize = 4;
            nowTextEditor.Options.ConvertTabsToSpaces = true;
            nowTextEditor.TextChanged += NowTextEditor_TextChanged;
            if (list.Items.Count > 0) list.SelectedIndex = 0;
            else nowTextEditor.IsEnabled = false;
        }

        private void NowTextEditor_TextChanged(object sender, EventArgs e)
        {
            if (nowScript == null) return;
            nowScript.script = nowTextEditor.Text;
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            nowScript = null;
            if (list.SelectedIndex >= 0)
            {
                DScript.DScriptItem item = script.list[list.SelectedIndex];
                name.Text = item.name;
                nowTextEditor.Text = item.script;
                nowScript = item;
            }
            name.IsEnabled = nowTextEditor.IsEnabled = nowScript != null;
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowScript == null) return;
            nowScript.name = name.Text;
            (list.SelectedItem as ListBoxItem).Content = name.Text;
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            DScript.DScriptItem item = new DScript.DScriptItem();
            script.list.Add(item);
            list.Items.Add(new ListBoxItem() { Content = item.name });
            list.SelectedIndex = list.Items.Count - 1;
        }

        private void delBtn_Click(object sender, RoutedEventArgs e)
        {
            int index = list.SelectedIndex;
            if (index < 0) return;
            script.list.RemoveAt(index);
            list.Items.RemoveAt(index);
            list.SelectedIndex = Math.Min(index, list.Items.Count - 1);
        }

        private void findBtn_Click(object sender, RoutedEventArgs e)
        {
            WScriptFind win = new WScriptFind(this);
            win.Owner = this;
            win.Show();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            RV.NowScript = script;
            RV.NowScript.save();
            RV.isSave = false;
            Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
