/*
 * Binds the edit form for one DModProject. Each control's change handler writes its value straight
 * into the shared mod object, so the project is updated live with no separate save step.
 * UserControl_Loaded fills the controls from mod while isInit is set, which keeps those handlers
 * from writing the values back. The DLL entries appear in two views, the deletable list and the
 * dllS combo box. updateList rebuilds both from mod.fromDll, while mod.dllIndex records which
 * entry is selected and is shifted when entries are removed.
 */
using static GarneLix.Data.DMods;
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.mod
{
    /// <summary>
    /// MUMakerP0.xaml 的交互逻辑
    /// </summary>
    public partial class MUMakerP0 : UserControl
    {
        DModProject mod;

        public MUMakerP0(DModProject mod)
        {
            isInit = false;
            isLoadList = false;
            InitializeComponent();
            this.mod = mod;
            // The combo box's second entry is taken from this array by the current project's
            // gameType, so gameType must be 0, 1 or 2 or the indexing throws.
            var ps = new string[] { "<Program DataDrivenGame garneLix.exe>", "<Program HTML5Game garneLix.exe>", "<Program MiniGame garneLix.exe>" };
            kj.Items.Add(RF.T("全球版(Web与所有平台)"));
            // kj holds exactly two entries: index 0 is the global option and index 1 is the
            // current game type. mod.type -1 maps to index 0 and any other value maps to index 1.
            kj.Items.Add(ps[RV.NowProject.gameType]);
            list.HaveMenu = false;
            list.onDel += List_onDel;
        }

        private void List_onDel(int index)
        {
            if (index < 0) return;
            mod.fromDll.RemoveAt(index);
            // Keeps dllIndex on the same entry after the removal. With dllIndex 3, deleting index
            // 1 gives 2, deleting 3 gives -1 (no selection), and deleting 5 leaves 3.
            if (index == mod.dllIndex) mod.dllIndex = -1;
            else if (index < mod.dllIndex) mod.dllIndex--;
            updateList();
        }

        /// <summary>
        /// 不允许触发TextChange
        /// </summary>
        bool isInit;
        /// <summary>
        /// 不允许触发用户操作
        /// </summary>
        bool isLoadList;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting the controls below fires their TextChanged and SelectionChanged handlers;
            // this flag makes each of them return early instead of writing the same values back
            // into mod.
            isInit = true;
            //load content
            name.Text = mod.name;
            ver.Text = mod.ver;
            kj.SelectedIndex = mod.type == -1 ? 0 : 1;
            key.Text = mod.key;
            c1.IsChecked = mod.pPc;
            c2.IsChecked = mod.pWeb;
            c3.IsChecked = mod.pAndroid;
            c4.IsChecked = mod.pIOS;
            c5.IsChecked = mod.pWexin;
            msg.Text = mod.msg;
            isSelfWin.IsChecked = mod.isSelfWin;
            dllP.IsEnabled = mod.isSelfWin;
            ns.Text = mod.dllNameSpace;
            updateList();
            dllS.SelectedIndex = mod.dllIndex;
            isInit = false;
        }

        private void autoKey_Click(object sender, RoutedEventArgs e)
        {
            key.Text = mod.getAutoKey();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.OpenFileDialog();//打开文件
            dlg.Filter = "游戏裸DLL解决方案|*.dll";//过滤扩展名
            dlg.Title = RF.T("选择导出DLL解决方案");
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string name = dlg.FileName;
                // An entry counts as a duplicate when its getFile() equals the chosen full path
                // under ordinary case-sensitive string equality.
                for (int i = 0; i < mod.fromDll.Count; i++)
                {
                    if (mod.fromDll[i].getFile() == name)
                    {
                        RF.ShowTalks(RF.T("添加失败，已经存在相同文件!"));
                        return;
                    }
                }
                DModDllItem item = new DModDllItem();
                item.Name = name;
                item.IsCheck = false;
                item.CheckText = RF.T("解决方案提供了解释方法。");
                mod.fromDll.Add(item);
                updateList();
            }
        }

        void updateList()
        {
            // Clearing dllS raises SelectionChanged. While isLoadList is set,
            // dllS_SelectionChanged ignores it, so mod.dllIndex is not overwritten with -1 during
            // the rebuild.
            isLoadList = true;
            dllS.Items.Clear();
            list.Items.Clear();
            for (int i = 0; i < mod.fromDll.Count; i++)
            {
                // CheckText is reset on every entry each time the list is rebuilt, not only when
                // an entry is added.
                mod.fromDll[i].CheckText = RF.T("解决方案提供了解释方法。");
                list.Items.Add(mod.fromDll[i]);
                dllS.Items.Add(mod.fromDll[i].Name);
            }
            // An index past the end, for example dllIndex 2 with only two entries, shows no
            // selection but leaves mod.dllIndex unchanged; a dllIndex of -1 also ends up as no
            // selection.
            if (mod.dllIndex < dllS.Items.Count)
            {
                dllS.SelectedIndex = mod.dllIndex;
            }
            else
            {
                dllS.SelectedIndex = -1;
            }
            isLoadList = false;
        }
        //========== FUNC ======================
        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isInit) return;
            mod.name = name.Text;
        }

        private void ver_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isInit) return;
            mod.ver = ver.Text;
        }

        private void kj_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isInit) return;
            // Index 0 stores -1; index 1 stores the project's current gameType, not the literal 1.
            mod.type = kj.SelectedIndex == 0 ? -1 : RV.NowProject.gameType;
        }

        private void key_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isInit) return;
            mod.key = key.Text;
        }

        private void c1_Click(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            // IsChecked is nullable; comparing it with true turns an indeterminate (null) state
            // into false.
            mod.pPc = c1.IsChecked == true;
        }

        private void c2_Click(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            mod.pWeb = c2.IsChecked == true;
        }

        private void c3_Click(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            mod.pAndroid = c3.IsChecked == true;
        }

        private void c4_Click(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            mod.pIOS = c4.IsChecked == true;
        }

        private void c5_Click(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            mod.pWexin = c5.IsChecked == true;
        }

        private void isSelfWin_Click(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            mod.isSelfWin = isSelfWin.IsChecked == true;
            // The DLL panel is usable only while isSelfWin is on; Loaded applies the same rule.
            dllP.IsEnabled = mod.isSelfWin;
        }

        private void dllS_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes caused by updateList refilling the combo box are not user choices,
            // so they are ignored too.
            if (isInit || isLoadList) return;
            mod.dllIndex = dllS.SelectedIndex;
        }

        private void ns_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isInit) return;
            mod.dllNameSpace = ns.Text;
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isInit) return;
            mod.msg = msg.Text;
        }
    }
}
