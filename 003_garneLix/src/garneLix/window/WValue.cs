/*
 * Edits a project's list of variable values in a window, and can also be used as a dialog to pick
 * one of them. The constructor takes a working list from the project through Root.RP.Copy, and
 * every edit changes only that list until application() writes it back. listInit rebuilds the
 * ListBox from the list, using the type filter and ending with an "add" row. Picking a row loads
 * its value into the editor with the init flag set, so the change handlers skip writing back.
 * Edits then go to nowValue, update the row label, and re-enable the apply button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Newtonsoft.Json;

namespace GarneLix.window
{
    /// <summary>
    /// WValue.xaml 的交互逻辑
    /// </summary>
    public partial class WValue : WToolsBase
    {
        /// <summary>
        /// Working list the window edits; it reaches the project only through application().
        /// </summary>
        private List<Data.DValue> data;
        /// <summary>
        /// Value shown in the editor; it stays null until a real value row has been selected.
        /// </summary>
        private Data.DValue nowValue;
        private ListBoxItem nowItem;
        /// <summary>
        /// When true, double-clicking a value row applies the changes and returns that value as the
        /// dialog result.
        /// </summary>
        private bool doubleSelect = false;
        /// <summary>
        /// Set while initValue fills the controls, so the handlers they raise do not write back or
        /// mark the window as edited.
        /// </summary>
        private bool init;
        /// <summary>
        /// Type filter: -1 shows every type; any other number shows only values of that type.
        /// </summary>
        private int listtype = -1;
        /// <summary>
        /// Result for the caller: the chosen value, or null on cancel.
        /// </summary>
        public Data.DValue value;
        bool isClose;
        /// <summary>
        /// Row index of the last search hit; -1 makes the next search start from the top.
        /// </summary>
        int findIndex;

        public WValue(bool doubleSelect, int type = -1)
        {
            InitializeComponent();
            // Taken after InitializeComponent, so selection events raised while the XAML loads see
            // data as null and return early.
            data = Root.RP.Copy(Root.RV.NowProject.values);
            listtype = type;
            // A fixed type from the caller hides the type selector, so the user cannot change the
            // filter.
            if (type != -1)
                comboBox.Visibility = Visibility.Hidden;

            value3.OnValueChanged += Value3_OnValueChanged;
            this.doubleSelect = doubleSelect;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            listInit();
            // The last row is always the "add" entry that listInit appends.
            list.ScrollIntoView(list.Items[list.Items.Count - 1] as ListBoxItem);
            srcText.Focus();
        }

        //确认使用
        public void application()
        {
            // Commits the working list and greys out the apply button until the next edit() call.
            Root.RV.NowProject.values = Root.RP.Copy(data);
            aln.IsEnabled = false;
        }

        public void edit()
        {
            aln.IsEnabled = true;
        }

        //应用
        private void aln_Click(object sender, RoutedEventArgs e)
        {
            application();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            application();
            // Returns the value last shown in the editor, which is null if no value row was ever
            // selected.
            value = nowValue;
            this.DialogResult = true;
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Changes already committed with the apply button stay in the project.
            this.DialogResult = false;
            value = null;
            Close();
        }

        public void listInit()
        {
            list.Items.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                if (listtype != -1)
                    if (data[i].type != listtype)
                        continue;

                // Row label, e.g. id 7 of type 1 gives "007. " + the NUM text + name. Types other
                // than 1 and 2 get the "UNKNOW" text.
                string tc = Root.RF.T("UNKNOW");
                if (data[i].type == 1)
                    tc = Root.RF.T("NUM");
                if (data[i].type == 2)
                    tc = Root.RF.T("STR");

                ListBoxItem lbi = new ListBoxItem();
                lbi.Content = data[i].id.ToString("d3") + ". " + tc + "   " + data[i].name;
                // The Tag holds the value object itself, so handlers reach the data through the
                // row. The add row has no Tag.
                lbi.Tag = data[i];
                lbi.PreviewMouseDoubleClick += Lbi_PreviewMouseDoubleClick;
                list.Items.Add(lbi);
            }
            ListBoxItem add = new ListBoxItem();
            add.Content = Root.RF.T("添加变量");
            add.PreviewMouseDoubleClick += Add_PreviewMouseDoubleClick;
            add.IsSelected = true;
            list.Items.Add(add);
        }

        private void Lbi_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!doubleSelect)
                return;
            // Guards against a second double-click while the dialog is closing.
            if (isClose)
                return;
            application();
            ListBoxItem lbi = sender as ListBoxItem;
            value = lbi.Tag as Data.DValue;
            isClose = true;
            // Once the window is shown with ShowDialog, setting DialogResult closes it.
            this.DialogResult = true;
        }

        private void Add_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            edit();
            addValue();
            listInit();
            list.SelectedIndex = list.Items.Count - 1;
            list.ScrollIntoView(list.Items[list.Items.Count - 1]);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list.SelectedIndex < 0)
                return;
            // The last row is the add entry, not a value, so it does not open the editor.
            if (list.SelectedIndex == list.Items.Count - 1)
                return;
            groupBox.IsEnabled = true;
            nowItem = list.SelectedItem as ListBoxItem;
            nowValue = nowItem.Tag as Data.DValue;
            initValue();
        }

        private void addValue()
        {
            Data.DValue v = new Data.DValue(maxId());
            // Under a type filter the new value takes that type, so it appears in the rebuilt
            // list.
            if (listtype != -1)
            {
                v.type = listtype;
                if (v.type == 2)
                {
                    v.defValue = Root.RF.T("默认值");
                }
            }
            data.Add(v);
        }

        /// <summary>
        /// Returns one more than the largest id, e.g. ids {1, 4, 2} give 5 and an empty list gives
        /// 1. Ids are never reused inside the list.
        /// </summary>
        private int maxId()
        {
            int d = 0;
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].id > d)
                    d = data[i].id;
            }
            return ++d;
        }

        private void list_onCopy(int index)
        {
            // Runs only after some value has been selected, and only for a real value row, never
            // the add row.
            if (nowValue != null && index >= 0 && index < list.Items.Count - 1)
            {
                ListBoxItem lbi = list.Items[index] as ListBoxItem;
                Root.RF.SaveToClipboard(lbi.Tag as Data.DValue);
            }
        }

        private void list_onDel(int index)
        {
            if (nowValue != null && index >= 0 && index < list.Items.Count - 1)
            {
                ListBoxItem lbi = list.Items[index] as ListBoxItem;
                data.Remove(lbi.Tag as Data.DValue);
                // Turns off the editor, because the removed value may be the one it shows.
                groupBox.IsEnabled = false;
                listInit();
                edit();
            }
        }

        private void list_onPast(int index)
        {
            if (nowValue != null && index >= 0 && index < list.Items.Count - 1)
            {
                // Reads a value stored on the clipboard under this key, as the copy handler writes
                // it.
                Data.DValue av = Root.RF.LoadForClipboard<Data.DValue>("garnelix-action-file-companent-value");
                if(av!=null)
                {
                    // Gets a new id so it cannot clash with an existing one.
                    av.id = maxId();
                    data.Add(av);
                }
                edit();
                listInit();
                // The pasted value is appended to the end of data, so it is the row just above the
                // add entry, if it passes the filter.
                list.SelectedIndex = list.Items.Count - 2;
            }
        }

        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data == null)
                return;
            // The first combo entry means "all" (index 0 → -1); the others map to type numbers,
            // e.g. index 2 → type 1.
            listtype = comboBox.SelectedIndex - 1;
            listInit();
        }

        private void srcText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (data == null)
                return;
            // Selects each match in turn, so the selection ends on the last match, and findIndex
            // keeps that row. The match is a case-sensitive substring, and empty text matches
            // every name.
            for (int i = 0; i < list.Items.Count; i++)
            {
                ListBoxItem di = list.Items[i] as ListBoxItem;
                Data.DValue my = di.Tag as Data.DValue;
                if (my == null)
                    continue;
                if (my.name.IndexOf(srcText.Text) < 0)
                    continue;
                findIndex = i;
                list.SelectedIndex = findIndex;
                list.ScrollIntoView(list.Items[findIndex]);
            }
        }

        private void srcNext_Click(object sender, RoutedEventArgs e)
        {
            if (data == null)
                return;
            for (int i = 0; i < list.Items.Count; i++)
            {
                ListBoxItem di = list.Items[i] as ListBoxItem;
                Data.DValue my = di.Tag as Data.DValue;
                if (my == null)
                    continue;
                if (my.name.IndexOf(srcText.Text) < 0)
                    continue;
                // Moves to the first match after findIndex. Example: matches at rows 2 and 5 with
                // findIndex 5 find nothing, so findIndex becomes -1 and the next press selects row
                // 2.
                if (findIndex < i)
                {
                    findIndex = i;
                    list.SelectedIndex = findIndex;
                    list.ScrollIntoView(list.Items[findIndex]);
                    return;
                }
            }
            findIndex = -1;
        }

        private void srcText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                // Enter works like the Next button; the handler does not use its arguments.
                srcNext_Click(null, null);
            }
        }

        //以下推动更新界面
        private void initValue()
        {
            // init goes up before any control is set, so the handlers those changes raise return
            // early.
            init = true; vName.Text = nowValue.name;
            staticValue.IsChecked = nowValue.staticValue;
            if (nowValue.type == 0)
            {
                vT1.IsChecked = true;
                // Booleans are stored as the strings "True"/"False". Any other string leaves both
                // radio buttons unchanged.
                if (nowValue.defValue == "True")
                    value1.IsChecked = true;
                else if (nowValue.defValue == "False")
                    value2.IsChecked = true;
            }
            else if (nowValue.type == 1)
            {
                vT2.IsChecked = true;
                // Numbers are stored as text, written by Value3_OnValueChanged using
                // decimal.ToString, and read back here with decimal.Parse.
                value3.Value = decimal.Parse(nowValue.defValue);
            }
            else if (nowValue.type == 2)
            {
                vT3.IsChecked = true;
                value4.Text = nowValue.defValue;
            }
            init = false;
        }

        private void vT1_Checked(object sender, RoutedEventArgs e)
        {
            gSw.Visibility = Visibility.Visible;
            gStr.Visibility = Visibility.Hidden;
            gVal.Visibility = Visibility.Hidden;
            int nt = 0;
            // Panels switch on every check, but the value is converted only when its type really
            // changes by user action. Its default is reset because the old text may not suit the
            // new type.
            if (nt != nowValue.type && !init)
            {
                nowValue.type = nt;
                nowValue.defValue = "False";
                // This also raises value2_Checked, which stores the same "False".
                value2.IsChecked = true;
                updateItem();
                edit();
            }
        }

        private void vT2_Checked(object sender, RoutedEventArgs e)
        {
            gSw.Visibility = Visibility.Hidden;
            gStr.Visibility = Visibility.Hidden;
            gVal.Visibility = Visibility.Visible;
            int nt = 1;
            if (nt != nowValue.type && !init)
            {
                nowValue.type = nt;
                nowValue.defValue = "0";
                value3.Value = 0m;
                updateItem();
                edit();
            }
        }

        private void vT3_Checked(object sender, RoutedEventArgs e)
        {
            gSw.Visibility = Visibility.Hidden;
            gStr.Visibility = Visibility.Visible;
            gVal.Visibility = Visibility.Hidden;
            int nt = 2;
            if (nt != nowValue.type && !init)
            {
                nowValue.type = nt;
                nowValue.defValue = Root.RF.T("默认值");
                value4.Text = Root.RF.T("默认值");
                updateItem();
                edit();
            }
        }

        private void vName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowValue == null)
                return;
            if (init)
                return;           
            // Updates the name and the row label, but does not call edit().
            nowValue.name = vName.Text;
            updateItem();
        }

        private void updateItem()
        {
            string tc = Root.RF.T("UNKNOW");
            if (nowValue.type == 1)
                tc = Root.RF.T("NUM");
            if (nowValue.type == 2)
                tc = Root.RF.T("STR");
            // Rewrites only the current row in the same format as listInit, so the selection and
            // scroll position stay.
            nowItem.Content = nowValue.id.ToString("d3") + ". " + tc + "   " + nowValue.name;
        }

        private void value1_Checked(object sender, RoutedEventArgs e)
        {
            if (nowValue == null)
                return;
            if (init)
                return;
            edit();
            nowValue.defValue = "True";
        }

        private void value2_Checked(object sender, RoutedEventArgs e)
        {
            if (nowValue == null)
                return;
            if (init)
                return;
            edit();
            nowValue.defValue = "False";
        }

        private void Value3_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if (nowValue == null)
                return;
            if (init)
                return;
            edit();
            nowValue.defValue = value3.Value.ToString();
        }

        private void value4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowValue == null)
                return;
            if (init)
                return;
            edit();
            nowValue.defValue = value4.Text;
        }

        private void staticValue_Click(object sender, RoutedEventArgs e)
        {
            if (nowValue == null)
                return;
            if (init)
                return;
            edit();
            // IsChecked is a nullable bool; the cast assumes a two-state check box.
            nowValue.staticValue = (bool)staticValue.IsChecked;
        }
    }
}
