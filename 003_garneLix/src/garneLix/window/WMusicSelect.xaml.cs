using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// WMusicSelect.xaml 的交互逻辑：在工程目录中选择音频文件与音量
    /// </summary>
    public partial class WMusicSelect : WToolsBase
    {
        /// <summary>
        /// 选中文件的完整路径
        /// </summary>
        public string SelectItem = "";
        public int SelectVolume;
        public bool isDel = false;

        private MediaPlayer player = new MediaPlayer();

        public WMusicSelect(string file, int volume, bool needDel = false)
        {
            InitializeComponent();
            this.delCof.Visibility = needDel ? Visibility.Visible : Visibility.Hidden;
            SelectItem = file;
            SelectVolume = volume;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            volume.Value = SelectVolume;
            if (!Directory.Exists(RV.WorkPath)) return;
            foreach (string f in Directory.GetFiles(RV.WorkPath, "*.*", SearchOption.AllDirectories))
            {
                string ex = Path.GetExtension(f).ToLower();
                if (ex == ".mp3" || ex == ".ogg" || ex == ".wav" || ex == ".mid" || ex == ".wma")
                {
                    string name = f.Substring(RV.WorkPath.Length);
                    list.Items.Add(name);
                    if (SelectItem != "" && name.Replace('\\', '/').EndsWith(SelectItem.Replace('\\', '/')))
                    {
                        list.SelectedItem = name;
                    }
                }
            }
            list.ScrollIntoView(list.SelectedItem);
        }

        private void play_Click(object sender, RoutedEventArgs e)
        {
            if (list.SelectedItem == null) return;
            player.Open(new Uri(RV.WorkPath + list.SelectedItem, UriKind.RelativeOrAbsolute));
            player.Volume = volume.Value / 100;
            player.Play();
        }

        private void stop_Click(object sender, RoutedEventArgs e)
        {
            player.Stop();
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            if (list.SelectedItem == null) return;
            SelectItem = RV.WorkPath + list.SelectedItem;
            SelectVolume = (int)volume.Value;
            DialogResult = true;
        }

        private void list_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ok_Click(sender, e);
        }

        private void delCof_Click(object sender, RoutedEventArgs e)
        {
            isDel = true;
            DialogResult = false;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void WToolsBase_Closing(object sender, CancelEventArgs e)
        {
            player.Close();
        }
    }
}
