/*
 * Chooses which entries of RV.NowScript.list the project includes, and edits the project's init
 * script text. Chosen entries are stored in mod.js.js as DModDllItem objects that refer to a
 * script entry by its index. list1 shows every script entry, while list2 shows the chosen ones
 * newest first. isInit stops the text handler from writing back while the form is loading.
 */
using GarneLix.Data;
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.mod
{
    public partial class MUMakerP3 : UserControl
    {
        private DModProject mod;

        public MUMakerP3(DModProject mod)
        {
            this.InitializeComponent();
            this.mod = mod;
        }

        /// <summary>
        /// True only while Loaded copies initJs into the text box, so the resulting TextChanged
        /// does not write the same value back.
        /// </summary>
        private bool isInit;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < RV.NowScript.list.Count; i++)
            {
                ListBoxItem t = new ListBoxItem();
                t.Content = RV.NowScript.list[i].name;
                list1.Items.Add(t);
            }
            isInit = true;
            updateList();
            initJs.Text = mod.js.initJs;
            isInit = false;
        }

        private void updateList()
        {
            list2.Items.Clear();
            // Walks backward so RemoveAt(i) does not shift items not yet visited. As a result,
            // list2 row r is mod.js.js[Count-1-r]. Items whose index is past the end of the script
            // list are dropped from the project.
            for (int i = mod.js.js.Count - 1; i >= 0; i--)
            {
                DModDllItem it = mod.js.js[i];
                if (it.index < RV.NowScript.list.Count)
                {
                    DScript.DScriptItem item = RV.NowScript.list[it.index];
                    it.CheckText = RF.T("显示程序");
                    it.Name = item.name;
                    list2.Items.Add(it);
                }
                else
                {
                    mod.js.js.RemoveAt(i);
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (list1.SelectedIndex < 0) return;
            // A script entry can be added only once; a repeat index shows a message and adds
            // nothing.
            for (int i = 0; i < mod.js.js.Count; i++)
            {
                if (mod.js.js[i].index == list1.SelectedIndex)
                {
                    RF.ShowTalks(RF.T("这条插件已添加过。"));
                    return;
                }
            }
            DModDllItem it = new DModDllItem();
            it.index = list1.SelectedIndex;
            mod.js.js.Add(it);

            updateList();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (list2.SelectedIndex < 0) return;
            // Converts the reversed row back to a list position. For example, with 3 items, row 0
            // removes mod.js.js[2].
            mod.js.js.RemoveAt(mod.js.js.Count - 1 - list2.SelectedIndex);
            updateList();
        }

        private void initJs_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isInit) return;
            mod.js.initJs = initJs.Text;
        }
    }
}
