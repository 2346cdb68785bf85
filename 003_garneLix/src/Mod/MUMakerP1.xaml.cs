/*
 * Lets the user edit a project's list of data entries. The left list mirrors mod.data by position.
 * Selecting a row loads that entry's name, table and new-line flag into the editor panel. Each
 * edit handler writes straight back to the selected entry held in nowData, and the add and delete
 * handlers change mod.data and rebuild the list so row i stays mod.data[i].
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Contrl;
using GarneLix.Root;

namespace GarneLix.mod
{
    public partial class MUMakerP1 : UserControl
    {
        /// <summary>
        /// Holds a reference to the project passed in, so adds and removals change the caller's
        /// mod.data list directly.
        /// </summary>
        private DModProject mod;
        public MUMakerP1(DModProject mod)
        {
            this.InitializeComponent();
            this.mod = mod;
            list.HaveMenu = false;
            list.onDel += List_onDel;
        }

        /// <summary>
        /// The index is valid for mod.data because updateList builds one row per entry in the same
        /// order. A negative index means no row, and is ignored.
        /// </summary>
        private void List_onDel(int index)
        {
            if (index < 0) return;
            mod.data.RemoveAt(index);
            updateList();
        }

        /// <summary>
        /// Rebuilds every row from scratch using each entry's ToString, which keeps row positions
        /// aligned with mod.data after any add or delete.
        /// </summary>
        private void updateList()
        {
            list.Items.Clear();
            for (int i = 0; i < mod.data.Count; i++)
            {
                ListBoxItem t = new ListBoxItem();
                t.Content = mod.data[i].ToString();
                list.Items.Add(t);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            updateList();
            // Opens with the first entry in the editor. With no entries, nothing is selected.
            if(mod.data.Count>0)list.SelectedIndex = 0;
        }

        /// <summary>
        /// The entry currently shown in the editor, or null when no row is selected; every edit
        /// handler returns early on null.
        /// </summary>
        private DModData nowData;

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list.SelectedIndex < 0)
            {
                nowData = null;
                main.IsEnabled = false;
            }
            else
            {
                nowData = mod.data[list.SelectedIndex];
                main.IsEnabled = true;
                name.Text = nowData.name;
                // An entry with no table yet shows an empty grid. Binding the DataView lets grid
                // edits change the DataTable itself.
                if(nowData.data != null)
                {
                    mainData.ItemsSource = nowData.data.DefaultView;
                }
                else
                {
                    mainData.ItemsSource = null;
                }
                c1.IsChecked = nowData.isNewLine;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DModData t = new DModData();
            t.name = RF.T("新建数据");
            mod.data.Add(t);
            updateList();
            // Selects the appended entry, which is always last, so its fields appear for editing
            // at once.
            list.SelectedIndex = mod.data.Count - 1;
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (nowData == null) return;
            nowData.name = name.Text;
            // Refreshes only the selected row's text instead of rebuilding the whole list on every
            // keystroke.
            ListBoxItem t = list.SelectedItem as ListBoxItem;
            t.Content = nowData.ToString();
        }

        private void c1_Click(object sender, RoutedEventArgs e)
        {
            if (nowData == null) return;
            // IsChecked is a nullable bool, so comparing with true stores false for both unchecked
            // and null.
            nowData.isNewLine = c1.IsChecked == true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (nowData == null) return;
            System.Windows.Forms.OpenFileDialog op = new System.Windows.Forms.OpenFileDialog();
            op.Filter = "CSV 文件 (*.csv)|*.csv";
            op.Title = RF.T("请选择要添加的表格文件");
            // A cancelled dialog leaves the current table. On OK the CSV's table replaces the
            // entry's table entirely, and the grid is rebound to it.
            if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string txt = op.FileName;
                System.Data.DataTable dt = RF.OpenCSV(txt);
                nowData.data = dt;
                mainData.ItemsSource = dt.DefaultView;
            }
        }
    }
}
