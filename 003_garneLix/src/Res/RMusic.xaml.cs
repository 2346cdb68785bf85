/*
 * Lists audio files in a tree, copies audio files picked by the user into the work folder, and
 * plays a file through the shared player RV.MPlayer. Selecting a node stores its tag string in
 * nowFile, and the play button opens nowFile as a URI. The static oldTag lets init select the same
 * node again when the control is rebuilt.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GarneLix.window;
using GarneLix.Root;
using GarneLix.Trigger;
using GarneLix.Data;

namespace GarneLix.Res
{
    /// <summary>
    /// RMusic.xaml 的交互逻辑
    /// </summary>
    public partial class RMusic : UserControl
    {
        private WRes win;
        private TTreeData nowTree;

        /// <summary>
        /// Path string taken from a tree node's tag, and play_Click opens it as a Uri, so a node
        /// must have been selected or double-clicked before play.
        /// </summary>
        private string nowFile;

        private bool isInit;

        private static object oldTag;

        public RMusic()
        {
            InitializeComponent();
            tree.NeedMenu = true;

            tree.onCreatElement += Tree_onCreatElement;
            tree.onSelectItem += Tree_onSelectItem;

            tree.onMenus += Tree_onMenus;

            tree.onDoubleItem += Tree_onDoubleItem;

            isInit = false;
        }

        private void Tree_onDoubleItem(string path, TTreeData ttd)
        {
            if (ttd == null) return;
            if (ttd.tag == null) return;
            // Double-clicking sets nowFile and plays at once without calling initItem, so the file
            // label is not updated.
            nowFile = ttd.tag as string;
            play_Click(null, null);
        }

        private void Tree_onMenus(string path, TTreeData ttd)
        {
            win.editor();
            if (path == "alns")
            {
                win.application();
            }
        }

        private void Tree_onSelectItem(string path, TTreeData ttd)
        {
            if (ttd == null)
            {
                closeItem();
                return;
            }
            if (ttd.tag == null)
            {
                closeItem();
            }
            if (ttd.tag != null)
            {
                nowTree = ttd;

                oldTag = ttd.tag;

                g1.IsEnabled = true;

                initItem(ttd.tag as string);
            }
        }

        private void closeItem()
        {
            g1.IsEnabled = false;
        }

        private void initItem(string file)
        {
            isInit = true;
            nowFile = file;

            // Only the text after the last backslash is shown, so "sfx\a.mp3" is shown as "a.mp3".
            fileName.Content = RF.T("当前选中：") + file.Substring(file.LastIndexOf('\\') + 1);

            isInit = false;
        }

        private void Tree_onCreatElement(string path, TTreeData ttd)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = RF.T("音频文件") + "|*.mp3;*.wma;*.ogg;*.wav";
            dialog.Multiselect = true;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string[] names = dialog.FileNames;
                for (int i = 0; i < names.Length; i++)
                {
                    // The tree path is joined to the file name with no separator, so a path of
                    // "Audio\" and a pick of "C:\x\a.ogg" give WorkPath\Audio\a.ogg.
                    string to = RV.WorkPath + "\\" + path + names[i].Substring(names[i].LastIndexOf('\\') + 1);
                    string exe = RP.FileExtensionName(names[i]);
                    // Picked files whose extension is not one of these four are skipped, and no
                    // node is created for them.
                    if (exe == "mp3" || exe == "wav" || exe == "ogg" || exe == "wma")
                    {
                        RP.FileCopy(names[i], to);

                        // The new node's tag is the original picked path, not the copied one, so
                        // playing it reads the source location.
                        TTreeData data = tree.makerFile(exe, names[i].Substring(names[i].LastIndexOf('\\') + 1), names[i]);
                        data.IsSelected = true;
                        ttd.add(data);
                    }
                }
            }
        }

        public void init(WRes win, DRes res)
        {
            this.win = win;
            tree.init(3);
            tree.AllowDrop = false;

            if (oldTag != null)
            {
                nowTree = tree.findTree(oldTag);
                if (nowTree != null)
                {
                    nowTree.IsSelected = true;
                    tree.ExpandedItem(nowTree);
                }
                else
                {
                    tree.ExpandeOne();
                }
            }
            else
            {
                tree.ExpandeOne();
            }
        }

        public void Close()
        {

        }

        private void play_Click(object sender, RoutedEventArgs e)
        {
            RV.MPlayer.Open(new Uri(nowFile));
            // The slider value is divided by 100, so 75 becomes a volume of 0.75.
            RV.MPlayer.Volume = volumeBar.Value / 100;
            RV.MPlayer.Play();
        }

        private void stop_Click(object sender, RoutedEventArgs e)
        {
            RV.MPlayer.Stop();
        }

        private void volumeBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            RV.MPlayer.Volume = volumeBar.Value / 100;
            // The label shows the slider value truncated to a whole percent.
            volume.Content = RF.T("音量：") + " " + ((int)volumeBar.Value).ToString() + " %";
        }
    }
}
