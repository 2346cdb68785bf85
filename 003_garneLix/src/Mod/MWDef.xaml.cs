/*
 * Opens an edit dialog on a copy of a Mod. The constructor round-trips the mod through write() and
 * ReadData, so edits touch only nowMod until OK is pressed. The first tab lists the project's data
 * tables and binds the selected one to a grid. The second tab lists the enabled scripts and loads
 * the selected one into an AvalonEdit editor, whose text is written straight back into that script
 * item. OK hands the edited project and script objects to the original mod; Cancel leaves the
 * original untouched.
 */
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using static GarneLix.Data.DMods;
using static GarneLix.Data.DScript;
using GarneLix.Root;
using GarneLix.window;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace GarneLix.mod
{
    /// <summary>
    /// MWDef.xaml 的交互逻辑
    /// </summary>
    public partial class MWDef : WToolsBase
    {
        Mod nowMod;
        Mod oldMod;

        DScriptItem nowScript;

        FoldingManager foldingManager;
        AbstractFoldingStrategy foldingStrategy;
        DispatcherTimer foldingUpdateTimer;

        public MWDef(Mod mod)
        {
            InitializeComponent();
            oldMod = mod;
            byte[] b = mod.write();
            ReadData r = new ReadData(b);
            nowMod = new Mod(r);
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // With no data tables, the dialog opens directly on the script tab.
            if (nowMod.project.data.Count <= 0)
            {
                t1.Visibility = Visibility.Collapsed;
                tabControl.SelectedIndex = 1;
            }
            for (int i = 0; i < nowMod.project.data.Count; i++)
            {
                ListBoxItem listBoxItem = new ListBoxItem();
                listBoxItem.Content = nowMod.project.data[i].name;
                list1.Items.Add(listBoxItem);
            }
            if (nowMod.project.data.Count > 0)
            {
                list1.SelectedIndex = 0;
            }
            if (nowMod.script.list.Count <= 0)
            {
                t2.Visibility = Visibility.Collapsed;
            }
            for (int i = 0; i < nowMod.script.list.Count; i++)
            {
                // Only scripts whose matching js entry is checked are listed, so list2 positions
                // can differ from script.list positions and the item itself is kept in Tag. For
                // this indexing, js.js needs at least as many entries as script.list.
                if (nowMod.project.js.js[i].IsCheck)
                {
                    ListBoxItem listBoxItem = new ListBoxItem();
                    listBoxItem.Content = nowMod.script.list[i].name;
                    listBoxItem.Tag = nowMod.script.list[i];
                    list2.Items.Add(listBoxItem);
                }
            }
            if (list2.Items.Count > 0)
            {
                list2.SelectedIndex = 0;
            }
            // The first script's text is already in the editor before this handler is attached.
            textEditor.TextChanged += TextEditor_TextChanged;
            textEditor.Options.IndentationSize = 4;
            textEditor.Options.ConvertTabsToSpaces = true;
            //setting Folding
            foldingManager = FoldingManager.Install(textEditor.TextArea);
            textEditor.TextArea.IndentationStrategy = new CSharpIndentationStrategy(textEditor.Options);
            foldingStrategy = new GarneLix.BraceFoldingStrategy();
            // Foldings are computed once here and then refreshed every two seconds by the timer
            // rather than on every keystroke.
            foldingStrategy.UpdateFoldings(foldingManager, textEditor.Document);
            foldingUpdateTimer = new DispatcherTimer();
            foldingUpdateTimer.Interval = TimeSpan.FromSeconds(2);
            foldingUpdateTimer.Tick += FoldingUpdateTimer_Tick;
            foldingUpdateTimer.Start();
        }

        private void TextEditor_TextChanged(object sender, EventArgs e)
        {
            if (nowScript == null) return;
            nowScript.script = textEditor.Text;
        }

        private void FoldingUpdateTimer_Tick(object sender, EventArgs e)
        {
            if (foldingStrategy != null)
            {
                foldingStrategy.UpdateFoldings(foldingManager, textEditor.Document);
            }
        }

        private void list1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list1.SelectedIndex < 0) {
                mainData.ItemsSource = null;
                mainData.IsEnabled = false;
            } else
            {
                // list1 rows match project.data by index because both were filled in the same
                // order.
                mainData.ItemsSource = nowMod.project.data[list1.SelectedIndex].data.DefaultView;
                mainData.IsEnabled = nowMod.project.data[list1.SelectedIndex].isNewLine;
            }
        }


        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only project and script are copied back; any other state of the copy is discarded.
            oldMod.project = nowMod.project;
            oldMod.script = nowMod.script;
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void list2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list2.SelectedIndex < 0)
            {
                nowScript = null;
            }
            else
            {
                ListBoxItem i = list2.SelectedItem as ListBoxItem;
                DScriptItem ds = i.Tag as DScriptItem;
                // nowScript must be set before the editor text, because assigning Text raises
                // TextChanged, which writes into nowScript. In the reverse order the previously
                // selected script would be overwritten with the new script's text.
                nowScript = ds;
                textEditor.Text = nowScript.script;
            }
        }
    }
}
