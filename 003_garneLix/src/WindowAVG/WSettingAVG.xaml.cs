/*
 * Edits the AVG settings on a working copy. ESet is copied from RV.NowSettingAVG when the window
 * is built; application() copies it back, saves it, clears RV.isSave and disables aln until edit()
 * enables it again. Each tab page is set up when it is selected and gets this window, so it can
 * use the helpers below to fill and select combo boxes from ESet, RV.UIs and RV.NowRes. Closing
 * updates the main title, the matching recent-project entry and the AVG canvas, and keeps the
 * selected tab in a static field so the next window opens on it.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using static GarneLix.Data.DTools;
using GarneLix.Root;
using GarneLix.DataAvg;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.WindowAVG
{
    /// <summary>
    /// WSettingAVG.xaml 的交互逻辑
    /// </summary>
    public partial class WSettingAVG : Window
    {
        /// <summary>
        /// Static, so the selected tab outlives the window: it is written on closing and restored
        /// in Window_Loaded.
        /// </summary>
        public static int oldIndex;
        /// <summary>
        /// The tab pages edit this copy, and RV.NowSettingAVG changes only through application().
        /// </summary>
        public DSetAVG ESet;
        public WSettingAVG()
        {
            InitializeComponent();
            ESet = RP.Copy(RV.NowSettingAVG);
        }
        public void application() 
        {
            RV.NowSettingAVG = RP.Copy(ESet);
            RV.NowSettingAVG.save();

            RV.isSave = false;

            aln.IsEnabled = false;
        }
        public void edit() 
        { 
            aln.IsEnabled = true; 
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            application();
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            application();
            Close();
        }
        /// <summary>
        /// Closes without calling application(), so edits still in ESet are dropped.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that also bubbles up from the combo boxes inside
            // the pages, and checking the source keeps those changes from setting a page up again.
            if (e.Source is TabControl)
            {
                CloseThread();
                int index = tabControl.SelectedIndex;
                if (index == 0)
                {
                    t1.init(this);
                }
                else if (index == 1)
                {
                    t2.init(this);
                }
                else if (index == 2)
                {
                    t3.init(this);
                }
                else if (index == 3)
                {
                    // The fourth page also receives ESet.setAnim. An index above 4 sets up
                    // nothing.
                    t4.initAVG(this,ESet.setAnim);
                }
                else if (index == 4)
                {
                    t5.initAVG(this);
                }
            }
        }
        private void CloseThread()
        {
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CloseThread();
            RV.MainWindow.mainTitle.Content = "garneLix - " + RV.NowProject.name;
            // The loop keeps the last entry whose projectKey matches, so if several match, only
            // the last one is renamed.
            int index = -1;
            for (int i = 0; i < RV.TInfo.oldpj.Count; i++)
            {
                pjmin pj = RV.TInfo.oldpj[i];
                if (pj.projectKey == RV.NowProject.key)
                {
                    index = i;
                }
            }
            if (index != -1)
            {
                pjmin pj = RV.TInfo.oldpj[index];
                pj.Name = RV.NowProject.name;
                // The list is saved only when a matching entry was found.
                RV.TInfo.save();
            }
            RV.MainWindow.mainPlaneAVG.canvas.updateSelf();
            oldIndex = tabControl.SelectedIndex;
            GC.Collect();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Restores the tab that was open when the last window closed; a static int starts at
            // 0.
            tabControl.SelectedIndex = oldIndex;
            top.title.Text = RF.T("AVG设置");
        }
        private void iFWindowTop_helpEvent()
        {
            RF.openUrl("https://help.example/avg-setting");
        }
        private void Button_Click_in(object sender, RoutedEventArgs e)
        {
            if (RF.NoActivity(GetWindow(this), RF.T("导入资源"))) return;
            // Import runs only when RF.NoActivity returns false and the project's gameType is 2.
            if (RV.NowProject.gameType == 2)
            {
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Filter = "(*.*) " + RF.T("资源包") + "|*.*";
                ofd.Title = RF.T("导入资源");
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string path = ofd.FileName;
                    GarneLix.Data.DOutRes outRes = new GarneLix.Data.DOutRes(path);
                    // An empty pack opens no dialog. Otherwise the import window works on ESet,
                    // and application() then saves it whether or not the dialog was confirmed.
                    if (outRes.pack.Length != 0)
                    {
                        GarneLix.window.WInResAVG win = new GarneLix.window.WInResAVG(outRes, ESet);
                        win.Owner = GetWindow(this);
                        win.ShowDialog();
                        application();
                    }
                }
            }
        }
        private void Button_Click_out(object sender, RoutedEventArgs e)
        {
            // Export is refused when RF.NoSelfProject returns true; otherwise only gameType 2
            // opens the export window.
            if (RF.NoSelfProject())
            {
                MessageBox.Show(RF.T("无法导出该工程的资源"));
            }
            else if (RV.NowProject.gameType == 2)
            {
                GarneLix.window.WOutResAVG win = new GarneLix.window.WOutResAVG();
                win.Owner = GetWindow(this);
                win.ShowDialog();
            }
        }
        public void initAction(ComboBox cb)
        {
        }
        /// <summary>
        /// Selects the first item whose Tag equals id and returns true. When none matches, it
        /// selects the first item and returns false. Each Tag must be a boxed short, and the
        /// fallback needs at least one item.
        /// </summary>
        public bool selectEquip(ComboBox cb, short id)
        {
            bool ise = false;
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
                if ((short)cbi.Tag == id)
                {
                    cbi.IsSelected = true;
                    ise = true;
                    return true;
                }
            }
            if (!ise)
            {
                ComboBoxItem cbi = cb.Items[0] as ComboBoxItem;
                cbi.IsSelected = true;
            }
            return false;
        }
        public void initEvent(ComboBox cb)
        {
            // Rebuilds the list with a cancel entry tagged 0 first, then one item per
            // ESet.setEvent entry with a four-digit id, e.g. id 7 shows as "0007-name".
            cb.Items.Clear();
            ComboBoxItem failed = new ComboBoxItem();
            failed.Content = RF.T("取消");
            failed.Tag = (short)0;
            cb.Items.Add(failed);
            for (int i = 0; i < ESet.setEvent.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = ESet.setEvent[i].id.ToString("0000") + "-" + ESet.setEvent[i].name;
                // Tags are boxed as short because selectEvent unboxes them as short.
                cbi.Tag = (short)ESet.setEvent[i].id;
                cb.Items.Add(cbi);
            }
        }
        /// <summary>
        /// Unlike selectEquip, every matching item is marked, and nothing is selected when no item
        /// matches.
        /// </summary>
        public void selectEvent(ComboBox cb, short id)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
                if ((short)cbi.Tag == id)
                {
                    cbi.IsSelected = true;
                }
            }
        }
        public void selectBullet(ComboBox cb, short id)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
                if ((short)cbi.Tag == id)
                {
                    cbi.IsSelected = true;
                }
            }
        }
        public void selectAttribute(ComboBox cb, short id)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
                if ((short)cbi.Tag == id)
                {
                    cbi.IsSelected = true;
                }
            }
        }
        /// <summary>
        /// Shows the animation's name and returns its id when id is positive and RV.NowRes finds
        /// it. Otherwise it shows the cancel text and returns 0, e.g. id 12 with no matching
        /// resource becomes 0.
        /// </summary>
        public short setAnim(Button anim, short id)
        {
            if (id > 0) 
            {
                DResAnimBase ra = RV.NowRes.FindResAnim(id);
                if (ra == null) 
                {
                    anim.Content = RF.T("取消");
                }
                else 
                {
                    anim.Content = ra.name;
                    return ra.id;
                }
            }
            else 
            {
                anim.Content = RF.T("取消"); 
            }
            return 0;
        }
        /// <summary>
        /// Returns the dialog's choice when it is confirmed, 0 when the dialog reports deletion,
        /// and the unchanged id when it is cancelled. The second argument is true only when an
        /// animation is already set.
        /// </summary>
        public short selectAnim(short id)
        {
            GarneLix.window.WAnimSelect wts = new GarneLix.window.WAnimSelect(id, id > 0);
            wts.Owner = GetWindow(this);
            if (wts.ShowDialog() == true) return wts.SelectId;
            else if (wts.isDel)
            {
                return 0;
            }
            else
            {
                return id;
            }
        }
        public void selectActor(ComboBox cb, short id)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
                if ((short)cbi.Tag == id)
                {
                    cbi.IsSelected = true;
                }
            }
        }
        public void initUI(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < RV.UIs.uis.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = RV.UIs.uis[i].id.ToString("000") + ":" + RV.UIs.uis[i].name;
                // SelectUI unboxes these tags as int, so the ids must be int. Ids show with three
                // digits, e.g. 5 becomes "005:name".
                cbi.Tag = RV.UIs.uis[i].id;
                cb.Items.Add(cbi);
            }
        }
        public void initCtrl(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 0; i < RV.UIs.ctrls.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = RV.UIs.ctrls[i].id.ToString("000") + ":" + RV.UIs.ctrls[i].name;
                cbi.Tag = RV.UIs.ctrls[i].id;
                cb.Items.Add(cbi);
            }
        }
        public void SelectUI(ComboBox cb, int id)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem cbi = cb.Items[i] as ComboBoxItem;
                if ((int)cbi.Tag == id)
                {
                    cbi.IsSelected = true;
                }
            }
        }
        public void initMusic(Button bt, DSetSound sound)
        {
            // An empty file name shows the cancel text instead.
            bt.Content = sound.file == "" ? RF.T("取消") : sound.file;
        }
        public void setMusic(DSetSound sound)
        {
            // The third argument tells the dialog whether a sound is already set.
            GarneLix.window.WMusicSelect wsl = new GarneLix.window.WMusicSelect(sound.file, sound.volume, sound.file != "");
            wsl.Owner = this;
            if (wsl.ShowDialog() == true)
            {
                // Stores the path relative to the "4_素材库" folder under RV.WorkPath by removing
                // that text; a path outside it is stored unchanged.
                sound.file = wsl.SelectItem.Replace(RV.WorkPath + "4_素材库\\", "");
                sound.volume = (short)wsl.SelectVolume;
            }
            else if (wsl.isDel)
            {
                // Deletion clears only the file and keeps the volume; a cancelled dialog changes
                // nothing.
                sound.file = "";
            }
        }
    }
}
