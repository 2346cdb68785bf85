/*
 * Picture carousel over a list of SDItem. init loads every item's cover on a BackgroundWorker. On
 * completion it shows the first item and starts a timer that advances one picture every 2.5
 * seconds. The left and right handlers and the timer wrap nowIndex around the list, showNow paints
 * the cover and name, and clicking the picture hands the current item to main.InDefPage.
 */
using GarneLix.shop.data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace GarneLix.shop.ctrl
{
    /// <summary>
    /// SCPicChange.xaml 的交互逻辑
    /// </summary>
    public partial class SCPicChange : UserControl
    {
        SWMain main;
        List<SDItem> data;
        int nowIndex;
        /// <summary>
        /// Set once the covers are loaded; clicks and timer ticks are ignored until then.
        /// </summary>
        bool isOver;
        DispatcherTimer timer;
        public SCPicChange()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
        public void init(List<SDItem> list, SWMain main)
        {
            this.data = list;
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += Work_DoWork;
                worker.RunWorkerCompleted += Work_RunWorkerCompleted;
                worker.RunWorkerAsync();
            }
            this.main = main;
        }
        private void Work_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread, so each cover is loaded here before any of them is
            // displayed.
            for (int m =0; m < this.data.Count; m++)
            {
                this.data[m].loadCover();
            }
        }

        private void Work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            nowIndex = 0;
            showNow();
            // The timer is created only once, so calling init again restarts at the first item
            // without adding a second tick handler.
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Interval = System.TimeSpan.FromMilliseconds(2500);
                timer.Tick += Timer_Tick;
                timer.Start();
            }
            isOver = true;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            right_Click(null, null);
        }

        private void left_Click(object sender, RoutedEventArgs e)
        {
            if (!isOver) return;
            nowIndex--;
            // Wraps from the first item to the last; with 4 items, index 0 becomes 3.
            if (nowIndex < 0) nowIndex = this.data.Count - 1;
            showNow();

        }

        private void right_Click(object sender, RoutedEventArgs e)
        {
            if (!isOver) return;
            nowIndex++;
            if (nowIndex > this.data.Count - 1) nowIndex = 0;
            showNow();
        }
        void showNow()
        {
            ImageBrush bru = new ImageBrush();
            bru.TileMode = TileMode.None;
            // Uniform stretch keeps the cover's aspect ratio inside the image shape.
            bru.Stretch = Stretch.Uniform;
            bru.ImageSource = this.data[nowIndex].cover;
            image.Fill = bru;
            text.Content = this.data[nowIndex].name;
        }

        private void image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            main.InDefPage(data[nowIndex]);
        }
    }
}
