using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.Contrl
{
    /// <summary>
    /// 从图块集里框选图块 (ARPG)
    /// </summary>
    public partial class iFSelectTiles : UserControl
    {
        public delegate void iFDelegate(int index, Rect rect);
        /// <summary>选好时: 图块集序号, 以格为单位的区域</summary>
        public event iFDelegate onSelect;
        int index;
        Point start;
        bool isDown;

        public iFSelectTiles()
        {
            InitializeComponent();
        }

        public void init(int index, DResSceneARPG.SceneTile tile)
        {
            this.index = index;
            BitmapImage img = tile.getImage();
            image.Source = img;
            if (img == null) return;
            canvas.Width = image.Width = img.PixelWidth;
            canvas.Height = image.Height = img.PixelHeight;
        }

        /// <summary>取消选中</summary>
        public void noSelect()
        {
            select.Visibility = Visibility.Hidden;
        }

        Point cell(MouseEventArgs e)
        {
            Point p = e.GetPosition(canvas);
            int size = RV.NowProject.blockSize;
            return new Point(Math.Max(0, Math.Min((int)(p.X / size), (int)(canvas.Width / size) - 1)),
                             Math.Max(0, Math.Min((int)(p.Y / size), (int)(canvas.Height / size) - 1)));
        }

        Rect selectRect(MouseEventArgs e)
        {
            Point now = cell(e);
            return new Rect(Math.Min(start.X, now.X), Math.Min(start.Y, now.Y), Math.Abs(now.X - start.X) + 1, Math.Abs(now.Y - start.Y) + 1);
        }

        void showRect(Rect r)
        {
            int size = RV.NowProject.blockSize;
            Canvas.SetLeft(select, r.X * size);
            Canvas.SetTop(select, r.Y * size);
            select.Width = r.Width * size;
            select.Height = r.Height * size;
            select.Visibility = Visibility.Visible;
        }

        private void canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (image.Source == null) return;
            isDown = true;
            start = cell(e);
            showRect(selectRect(e));
            canvas.CaptureMouse();
        }

        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDown) showRect(selectRect(e));
        }

        private void canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!isDown) return;
            isDown = false;
            canvas.ReleaseMouseCapture();
            Rect r = selectRect(e);
            showRect(r);
            onSelect?.Invoke(index, r);
        }
    }
}
