/*
 * Edits a code-103 branching event whose args are branch labels, each paired by index with a
 * code-1031 child event in data.events. The constructor works on a copy of the passed event, or
 * builds a default with two labels. Window_Loaded copies the labels into args and init rebuilds
 * the list. The list and text box edit args in place, and okBtn_Click writes args back into the
 * event and its children. A trailing list item, which is not a label, adds a new branch on
 * double-click.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.Trigger._1
{
    /// <summary>
    /// TMDif.xaml 的交互逻辑
    /// </summary>
    public partial class TMDif : WToolsBase
    {
        /// <summary>
        /// Null after cancel, so callers should read it only when the dialog returned true.
        /// </summary>
        public DEvent data;
        DMapBase map;
        List<string> args;
        string copyText;
        public TMDif(DMapBase map = null, DEvent data = null)
        {
            InitializeComponent();
            list.ContextMenu = null;
            this.map = map;
            args = new List<string>();
            if (data == null)
            {
                this.data = new DEvent(null);
                this.data.code = 103;
                this.data.args = new string[] { RF.T(RM.K1_37) + RM.K1_20, RF.T(RM.K1_37) + RM.K1_23 };
                this.data.events = new List<DEvent>();
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps a second Loaded from doubling the labels.
            args.Clear();
            args.AddRange(data.args);
            init();
        }

        /// <summary>
        /// Rebuilds every list item from args, so it must run after each change to the count or
        /// order of args.
        /// </summary>
        private void init()
        {
            list.Items.Clear();
            for (int i = 0; i < args.Count; i++)
            {
                ListBoxItem lbi = new ListBoxItem();
                lbi.Content = args[i];
                list.Items.Add(lbi);
            }
            // Trailing action item: every index check below uses Items.Count - 1 to exclude it
            // from the labels.
            ListBoxItem lbii = new ListBoxItem();
            lbii.Content = RF.T(RM.K1_38);
            lbii.IsSelected = true;
            lbii.PreviewMouseDoubleClick += Lbi_PreviewMouseDoubleClick;
            list.Items.Add(lbii);
        }

        private void Lbi_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The new label's number is one past the current count: with two labels it gets suffix
            // 3.
            args.Add(RF.T(RM.K1_37) + (args.Count + 1));
            init();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Walks every label; index i with no child event yet (e.g. i = 2 when events has two
            // entries) gets a new code-1031 event created against data, and existing children just
            // take the new label text.
            data.args = new string[args.Count];
            for (int i = 0; i < args.Count; i++)
            {
                data.args[i] = args[i];
                if (data.events.Count - 1 < i)
                {
                    DEvent newEvent = new DEvent(data, true);
                    newEvent.code = 1031;
                    newEvent.args = new string[]
                    {
                        data.args[i]
                    };
                    newEvent.events = new List<DEvent>();
                }
                else
                {
                    data.events[i].args = new string[]
                    {
                        args[i]
                    };
                }
            }
            DialogResult = true;
        }

        private void iFListBase_onCopy(int index)
        {
        }

        private void iFListBase_onDel(int index)
        {
            // At least one label must remain, so deletion is refused with a message when only one
            // is left.
            if (args.Count <= 1)
            {
                RF.ShowTalks(RF.T(RM.K1_39));
                return;
            }
            if (index != -1 && index < list.Items.Count - 1)
            {
                args.RemoveAt(index);
                // The child event is removed at the same index so labels and children stay
                // aligned.
                if (data.events.Count - 1 >= index)
                {
                    data.events.RemoveAt(index);
                }
                init();
            }
        }

        private void iFListBase_onPast(int index)
        {
        }
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Loading the label into t1 fires t1_TextChanged, which writes the same text back.
            if (list.SelectedIndex != -1 && list.SelectedIndex < list.Items.Count - 1)
            {
                t1.Text = args[list.SelectedIndex];
            }
        }

        private void t1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Updates both args and the visible item so a later init shows the edited text.
            if (list.SelectedIndex != -1 && list.SelectedIndex < list.Items.Count - 1)
            {
                ListBoxItem lbi = list.SelectedItem as ListBoxItem;
                args[list.SelectedIndex] = t1.Text;
                lbi.Content = t1.Text;
            }
        }

        private void list_onEdit(int index)
        {
        }
    }
}
