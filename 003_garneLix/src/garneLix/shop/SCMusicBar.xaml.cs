/*
 * A user control that shows a track name and, from its two button handlers, either opens and plays
 * its stored URL on RV.MPlayer or stops that player.
 */
using GarneLix.Root;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.shop.ctrl
{
    /// <summary>
    /// SCMusicBar.xaml 的交互逻辑
    /// </summary>
    public partial class SCMusicBar : UserControl
    {
        string name;
        string url;
        public SCMusicBar(string name, string url)
        {
            InitializeComponent();

            this.name = name;
            this.url = url;
            text.Text = name;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RV.MPlayer.Open(new Uri(url));
            // 80 / 100f evaluates to 0.8f, and the volume is set again on every play.
            RV.MPlayer.Volume = 80 / 100f;
            RV.MPlayer.Play();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            RV.MPlayer.Stop();
        }
    }
}
