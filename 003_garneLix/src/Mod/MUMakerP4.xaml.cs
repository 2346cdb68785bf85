/*
 * Lets the user choose which resource files a mod exports and which RES package it uses, writing
 * every choice directly into mod.res. On load it initialises the tree r1 and subscribes to its
 * check changes. It then ticks each node whose tag string is already in mod.res.outFile. Later
 * ticks and unticks add or remove tags in that list.
 */
using static GarneLix.Data.DMods;
using GarneLix.Root;
using GarneLix.Trigger;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.mod
{
    /// <summary>
    /// MUMakerP4.xaml 的交互逻辑
    /// </summary>
    public partial class MUMakerP4 : UserControl
    {
        DModProject mod;

        public MUMakerP4(DModProject mod)
        {
            InitializeComponent();
            this.mod = mod;

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            r1.init(11, null, null);
            r1.onSelectCheck += R1_onSelectCheck;
            ObservableCollection<TTreeData> p = r1.getTreeData();
            foreach (var i in p[0].eachThis())
            {
                if (i.tag != null)
                {
                    if (mod.res.outFile.IndexOf((string)i.tag) >= 0)
                    {
                        i.IsCheckSelect = true;
                    }
                }
            }
            // An empty resFile means no package has been chosen, so the button keeps its default
            // content.
            if (mod.res.resFile != "")
            {
                // Shows only the file name: for a path a\b\c.res the text after the last backslash
                // is c.res. With no backslash, LastIndexOf gives -1 and the whole string is shown.
                resButton.Content = mod.res.resFile.Substring(mod.res.resFile.LastIndexOf("\\") + 1);
            }
            c1.IsChecked = mod.res.isSelfDir;
            c2.IsChecked = mod.res.isAutoInput;
        }

        private void R1_onSelectCheck(TTreeData ttd, bool isSelect)
        {
            // Unchecking the node with exactly this display name empties the whole export list at
            // once instead of walking its nodes.
            if (ttd.DisplayName == "进阶资源" && !isSelect)
            {
                mod.res.outFile.Clear();
                return;
            }
            foreach (var i in ttd.eachThis())
            {
                if (i.tag != null)
                {
                    if (isSelect)
                    {
                        // The IndexOf check keeps each tag at most once in outFile.
                        if (mod.res.outFile.IndexOf((string)i.tag) < 0)
                        {
                            mod.res.outFile.Add((string)i.tag);
                        }
                    }
                    else
                    {
                        if (mod.res.outFile.IndexOf((string)i.tag) >= 0)
                        {
                            mod.res.outFile.Remove((string)i.tag);
                        }
                    }
                }
            }
        }

        private void c1_Click(object sender, RoutedEventArgs e)
        {
            // These handlers need no load guard, because Click is raised by user clicks and not by
            // the IsChecked assignments in Loaded.
            mod.res.isSelfDir = c1.IsChecked == true;
        }

        private void c2_Click(object sender, RoutedEventArgs e)
        {
            mod.res.isAutoInput = c2.IsChecked == true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.OpenFileDialog();//打开文件
            dlg.Filter = "游戏资源包RES|*.res|"+ RF.T("所有文件") + "|*.*";//过滤扩展名
            dlg.Title = RF.T("选择导出游戏资源包RES");
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string name = dlg.FileName;
                mod.res.resFile = name;
                resButton.Content = name.Substring(name.LastIndexOf("\\") + 1);
            }
        }
    }
}
