/*
 * Lets the user pick a PNG, shows it at its pixel size on a canvas and overlays a grid of dividing
 * lines that splits the image into cells. The row count is fixed by dir (4 when dir is 0,
 * otherwise 8), while the column count comes from the number box v. reDrawLine rebuilds the grid
 * whenever the file, the radio buttons r1/r2 or v change. isInit suppresses those redraws while
 * the constructor runs. On confirm, the chosen path stays in file and the column count is stored
 * in c.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Windows.Interop;

namespace GarneLix.window
{
    public partial class WResActorIn : WToolsBase
    {
        int dir;

        /// <summary>
        /// True only during construction, so change handlers that run inside InitializeComponent
        /// return before lines has been created.
        /// </summary>
        bool isInit = false;
        /// <summary>
        /// Holds only the grid lines added to canvas, so each redraw removes exactly those and
        /// leaves the image and other children in place.
        /// </summary>
        List<Line> lines;

        public string file;
        public int r;
        public int c;

        public WResActorIn(int dir)
        {
            isInit = true;
            this.dir = dir;
            InitializeComponent();
            gg.Text = RF.T("资源") + "(" + (dir == 0 ? RF.T("精灵图") : RF.T("动作图")) + ")";
            lines = new List<Line>();
            isInit = false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dig = new OpenFileDialog();
            dig.Filter = RF.T("图片") + "(*.png)|*.png;";
            dig.Multiselect = true;

            if (dig.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // With Multiselect on, FileName gives the first selected file only.
                this.file = dig.FileName;
                BitmapImage image = RF.LoadBitmapImage(this.file, 0, 0);
                ImageBrush b = new ImageBrush();
                b.ImageSource = image;
                this.image.Fill = b;
                this.image.Width = image.PixelWidth;
                this.image.Height = image.PixelHeight;

                canvas.Width = image.PixelWidth;
                canvas.Height = image.PixelHeight;

                // The window is sized to the image plus a fixed margin of 180 by 120 pixels.
                this.Width = image.PixelWidth + 180;
                this.Height = image.PixelHeight + 120;

                reDrawLine();
            }
        }

        public void reDrawLine()
        {
            // Iterating backwards keeps the indexes valid while items are removed from lines.
            for (int i = lines.Count - 1; i >= 0; i--)
            {
                canvas.Children.Remove(lines[i]);
                lines.Remove(lines[i]);
            }
            // rc rows need rc-1 horizontal lines; e.g. dir 0 on a 256-pixel-high canvas places
            // lines at 64, 128 and 192.
            int rc = dir == 0 ? 4 : 8;
            for (int i = 0; i < rc - 1; i++)
            {
                Line oLine = new Line();
                oLine.Stroke = System.Windows.Media.Brushes.DarkBlue;
                oLine.StrokeThickness = 1;
                oLine.X1 = 0;
                oLine.Y1 = oLine.Y2 = (i + 1) * (canvas.Height / rc);
                oLine.X2 = canvas.Width;
                canvas.Children.Add(oLine);
                lines.Add(oLine);
            }

            // Columns come from v; a value of 1 or less draws no vertical lines, while 4 on a
            // 200-pixel-wide canvas draws lines at 50, 100 and 150.
            int cc = (int)v.Value;

            for (int i = 0; i < cc - 1; i++)
            {
                Line oLine = new Line();
                oLine.Stroke = System.Windows.Media.Brushes.DarkBlue;
                oLine.StrokeThickness = 1;
                oLine.X1 = oLine.X2 = (i + 1) * (canvas.Width / cc);
                oLine.Y1 = 0;
                oLine.Y2 = canvas.Height;
                canvas.Children.Add(oLine);
                lines.Add(oLine);
            }
        }


        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            if (isInit)
                return;
            reDrawLine();

        }

        private void r2_Checked(object sender, RoutedEventArgs e)
        {
            if (isInit)
                return;
            reDrawLine();

        }

        private void v_OnValueChanged(iFNumberBox sender)
        {
            if (isInit)
                return;
            reDrawLine();

        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            // c keeps the column count from v at the moment of confirming, alongside the path
            // already held in file.
            this.c = (int)v.Value;

        }
    }
}
