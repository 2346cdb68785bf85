/*
 * Draws an integer array as a filled area chart and lets the user edit it in a dialog. init stores
 * the array, brush, upper bound and owner window, then draws; updateFunc rebuilds the polygon from
 * the canvas's current size. A double-click opens WFValue, copies its values back into the same
 * array, redraws and calls the window's edit.
 */
using GarneLix.window;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GarneLix.Contrl
{
    /// <summary>
    /// 用于绘制pow曲线图的控件,任意键数组,MAX为上界
    /// </summary>
    public partial class iFPowCanvas : UserControl
    {
        private Int32[] data;
        private SolidColorBrush color;
        private int max;

        private WSetting win;

        public iFPowCanvas()
        {
            InitializeComponent();
        }

        public void init(Int32[] pows, SolidColorBrush color,int max,string name, WSetting win)
        {
            data = pows;
            this.color = color;
            this.max = max;

            this.win = win;

            title.Content = name;

            updateFunc();
        }

        private void updateFunc()
        {
            canvas.Children.Clear();
            double allw = canvas.ActualWidth;
            double allh = canvas.ActualHeight;

            // Points are spaced width/98 apart, so index 98 lands on the right edge; e.g. 196 px
            // wide gives 2 px per step.
            double c = allw / 98.0;
            // Height per unit is allh/max, so a value equal to max reaches the top; with height
            // 200 and max 100, value 50 sits at y 100.
            double cc = allh / max;

            Polygon p = new Polygon();
            PointCollection Pointlist = new PointCollection();
            p.Fill = color;

            // Starting and ending on the bottom edge closes the polygon so the area under the
            // curve is filled.
            Pointlist.Add(new Point(0, allh));
            for(int i = 0;i<data.Length;i++)
            {
                int value = data[i];
                Pointlist.Add(new Point(i * c, allh - cc * value));
            }
            Pointlist.Add(new Point(allw, allh));

            p.Points = Pointlist;

            canvas.Children.Add(p);
        }

        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            WFValue value = new WFValue(data,color,max);
            value.Owner = Window.GetWindow(this);

            if(value.ShowDialog()==true)
            {
                // Values are copied element by element into the array given to init, so whoever
                // holds that array sees the edits.
                for(int i = 0;i< data.Length;i++)
                {
                    data[i] = value.data[i];
                }
                updateFunc();
                win.edit();
            }
        }

        public delegate void iFDelegate();

        private void canvas_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire before init has supplied data; redrawing here uses the laid-out
            // size.
            if (data == null) return;
            updateFunc();
        }
    }
}
