/*
 * Keeps the user's list of installed mods, loaded from and saved to mod.mods in RV.WorkPath, and
 * lets the user add, enter, reset, delete and edit the UI of each mod. The constructor loads the
 * collection. The Loaded handler fills the list box, and each selection change sets nowMod and the
 * detail panel that the button handlers act on. Every handler that changes a mod saves the whole
 * collection back to mod.mods and assigns it to RV.Mods, so other code sees the same collection.
 */
using System;
using System.Windows.Forms;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix;
using GarneLix.Data;
using System.Windows;
using System.Windows.Controls;
using GarneLix.DataAvg;
using GarneLix.Contrl;

namespace GarneLix.mod
{
    /// <summary>
    /// MMain.xaml 的交互逻辑
    /// </summary>
    public partial class MMain : GarneLix.window.WToolsBase
    {
        /// <summary>
        /// Collection shown in the list box, in the same order as its entries.
        /// </summary>
        DMods mods;
        /// <summary>
        /// Mod shown in the detail panel. It is null when nothing is selected, and most action
        /// handlers return early in that case.
        /// </summary>
        DMods.Mod nowMod;
        public MMain()
        {
            InitializeComponent();

            mods = new DMods();
            // Without a mod.mods file the window starts with an empty collection, and the first
            // save creates the file.
            if (System.IO.File.Exists(RV.WorkPath + "/mod.mods"))
            {
                mods.load(RV.WorkPath + "/mod.mods");
            }
            else
            {
                mods = new DMods();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            updateList();
            // Setting the index fires listPage_SelectionChanged, which fills the detail panel.
            // With no mods the selection stays at -1.
            if (mods.mods.Count > 0)
            {
                listPage.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilds the list from mods.mods in order, so a list index is also an index into
        /// mods.mods. The selection handler relies on this. The nomod placeholder is visible only
        /// when the collection is empty.
        /// </summary>
        void updateList()
        {
            listPage.Items.Clear();
            for (int i = 0; i < mods.mods.Count; i++)
            {
                ListBoxItem listBoxItem = new ListBoxItem();
                listBoxItem.Content = mods.mods[i].project.name;
                listPage.Items.Add(listBoxItem);
            }

            if (mods.mods.Count > 0)
            {
                nomod.Visibility = Visibility.Hidden;
            }
            else
            {
                nomod.Visibility = Visibility.Visible;
            }
        }

        private void listPage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // -1 occurs when updateList clears the items or nothing is chosen. The detail panel is
            // hidden and nowMod cleared.
            if (listPage.SelectedIndex < 0)
            {
                nowMod = null;
                main.Visibility = Visibility.Hidden;
            }
            else
            {
                main.Visibility = Visibility.Visible;
                DMods.Mod mod = mods.mods[listPage.SelectedIndex];
                title.Text = mod.project.name;
                msg.Text = mod.project.msg;
                ver.Text = RF.T("版本") + ":" + mod.project.ver;

                // The enter button appears only when isShowInto finds something to open. The UI
                // button appears only when the mod has UI pages or controls.
                into.Visibility = isShowInto(mod) ? Visibility.Visible : Visibility.Hidden;
                ui.Visibility = isShowUI(mod) ? Visibility.Visible : Visibility.Hidden;
               
                nowMod = mod;
            }
        }

        private bool isShowUI(DMods.Mod mod)
        {
            if (mod.uis.uis.Count > 0)
            {
                return true;
            }
            else if (mod.uis.ctrls.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks in order whether the mod opens its own window, has data entries, or has any js
        /// entry with IsCheck set, and returns true at the first match.
        /// </summary>
        private bool isShowInto(DMods.Mod mod)
        {
            bool b = false;
            if (mod.project.isSelfWin)
            {
                return true;
            }
            else if (mod.project.data.Count > 0)
            {
                return true;
            }
            else
            {
                for (int i = 0; i < mod.project.js.js.Count; i++)
                {
                    if (mod.project.js.js[i].IsCheck)
                    {
                        return true;
                    }
                }
            }
            return b;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog op = new OpenFileDialog();
            op.Filter = "mod Files (*.mod)|*.mod";
            op.Title = RF.T("选择mod文件");
            if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = op.FileName;
                var mod = new DModOut(path);
                // A mod whose project key is already in the collection is rejected with a notice.
                // A mod with embedded output files (res.outFile) is added only if the user
                // confirms the warning. Otherwise it is added at once, and in both cases the list
                // is rebuilt and saved.
                if (mods.findMod(mod.project.key) == null)
                {
                    if (mod.project.res.outFile.Count > 0)
                    {
                        if (System.Windows.MessageBox.Show(this, RF.T("检测到该mod包含嵌入式文件，是否是传递性病毒。"), RF.T("提示"), MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                        {
                            mods.addMod(mod, path);
                            updateList();
                            mods.save(RV.WorkPath + "/mod.mods");
                            RV.Mods = mods;
                        }
                    }
                    else
                    {
                        mods.addMod(mod, path);
                        updateList();
                        mods.save(RV.WorkPath + "/mod.mods");
                        RV.Mods = mods;
                    }
                }
                else
                {
                    RF.ShowTalks(RF.T("该Mod已添加"));
                }
            }

            // Moves the selection to the last entry, or to -1 when the list is empty, which hides
            // the detail panel.
            listPage.SelectedIndex = mods.mods.Count - 1;
        }

        private void into_Click(object sender, RoutedEventArgs e)
        {
            if (nowMod == null) return;
            // A self-window mod loads the DLL named by fromDll[dllIndex].useName from the mod
            // folder under the application base directory and creates the type named by
            // dllNameSpace. That instance is shown modally only when it is a Windows Forms Form.
            // Other mods open MWDef and are saved only when it returns true.
            if (nowMod.project.isSelfWin)
            {
                string path = AppDomain.CurrentDomain.BaseDirectory;
                string inpath = path +"/mod/"+ nowMod.project.fromDll[nowMod.project.dllIndex].useName;
                if (System.IO.File.Exists(inpath))
                {
                    var assembly = System.Reflection.Assembly.LoadFrom(path +"/mod/"+ nowMod.project.fromDll[nowMod.project.dllIndex].useName);
                    var type = assembly.GetType(nowMod.project.dllNameSpace);
                    var demo = Activator.CreateInstance(type);
                    if (typeof(Form).IsAssignableFrom((type)))
                    {
                        Form f = demo as Form;
                        f.ShowDialog();
                    }

                    mods.save(RV.WorkPath + "/mod.mods");
                    RV.Mods = mods;
                }
                else
                {
                    System.Windows.MessageBox.Show(this, RF.T("文件丢失了")+":" +nowMod.project.fromDll[nowMod.project.dllIndex].useName);
                }
            }
            else
            {
                MWDef mW = new MWDef(nowMod);
                mW.Owner = this;
                if (mW.ShowDialog() == true)
                {
                    mods.save(RV.WorkPath + "/mod.mods");
                    RV.Mods = mods;
                }
            }
            
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (nowMod == null) return;
            // Resets the mod by re-reading its source .mod file. The entry is removed and a fresh
            // DModOut from the same path is added, so data held in the old entry is dropped.
            // Nothing changes if the source file is gone.
            if (System.Windows.MessageBox.Show(this, RF.T("应用后会删除所有数据，如存在关联性损坏，需要重新进入mod。"), RF.T("提示"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                if (System.IO.File.Exists(nowMod.path))
                {
                    mods.mods.Remove(nowMod);
                    DModOut mod = new DModOut(nowMod.path);
                    mods.addMod(mod, nowMod.path);
                    updateList();
                    mods.save(RV.WorkPath + "/mod.mods");
                    RV.Mods = mods;

                    listPage.SelectedIndex = mods.mods.Count - 1;
                }
                else
                {
                    System.Windows.MessageBox.Show(this,RF.T("源文件丢失了"));
                }
            }
          
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // After removal, updateList clears the items, which moves the selection to -1 and
            // hides the detail panel.
            if (System.Windows.MessageBox.Show(this, RF.T("删除后无法在进入此mod") + ",\n" + RF.T("如需重设请去下载该mod然后重新添加"), RF.T("提示"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                mods.mods.Remove(nowMod);
                updateList();
                mods.save(RV.WorkPath + "/mod.mods");
                RV.Mods = mods;
            }
        }

        private void ui_Click(object sender, RoutedEventArgs e)
        {
            if (nowMod == null) return;
            SelfUI.WUIMain w = new SelfUI.WUIMain(nowMod.uis);
            w.Owner = this;
            w.ShowDialog();
            // The dialog's OUI replaces the mod's UI set and is saved however the dialog was
            // closed.
            nowMod.uis = w.OUI;
            mods.save(RV.WorkPath + "/mod.mods");
            RV.Mods = mods;
        }
    }
}
