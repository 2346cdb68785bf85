/*
 * Edits a 99-level integer table through two coupled controls: each number box is mirrored to a
 * slider, and moving either slider rebuilds every level from DSActor.ExpLine using both slider
 * values. updateFunc draws the table as a filled polygon on the canvas and lists it as text in the
 * rich box. It runs on Loaded, after each rebuild, after the preset button and after a confirmed
 * WFValueMini dialog, which writes into the same data array. OK and Cancel only set DialogResult.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GarneLix.window
{
    /// <summary>
    /// WExpValue.xaml 的交互逻辑
    /// </summary>
    public partial class WExpValue : WToolsBase
    {
        /// <summary>
        /// Level n is stored at index n - 1, and the fill loops write indices 0 to 98, so the array
        /// needs at least 99 entries.
        /// </summary>
        public int[] data;
        TextBox[] texts;
        int max;
        Polygon nowPy;

        public WExpValue(int[] data)
        {
            // Vertical scale of the plot: a value equal to max reaches the top edge of the canvas.
            max = 200000;

            InitializeComponent();
            this.data = Root.RP.Copy(data);
            bv.OnValueChanged += BV_OnValueChanged;
            av.OnValueChanged += AV_OnValueChanged;
        }

        private void BV_OnValueChanged(iFNumberBox sender)
        {
            bs.Value = (double)bv.Value;
        }

        private void AV_OnValueChanged(iFNumberBox sender)
        {
            ass.Value = (double)av.Value;
        }

        private void bs_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider can raise ValueChanged while InitializeComponent is still building the
            // window, before bv is assigned, so the handler returns early in that case.
            if (bv == null)
                return;
            bv.Value = (decimal)bs.Value;
            orData();
        }

        private void as_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (av == null)
                return;
            av.Value = (decimal)ass.Value;
            orData();
        }

        private void orData()
        {
            for (int i = 0; i < 99; i++)
            {
                // Every level is recomputed from both slider values, not only from the one that
                // moved.
                data[i] = DSActor.ExpLine(bs.Value, ass.Value, i + 1);
            }
            updateFunc();
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            updateFunc();
        }

        /// <summary>
        /// 更新显示函数曲线
        /// </summary>
        private void updateFunc()
        {
            canvas.Children.Clear();
            double width = this.canvas.ActualWidth;
            double height = this.canvas.ActualHeight;
            // The width is split into 98 gaps for 99 points, so index 0 sits at x = 0 and index 98
            // at the right edge.
            double wpx = width / 98;
            double hpx = height / max;
            nowPy = new Polygon();
            PointCollection Col = new PointCollection();

            nowPy.Fill = Brushes.LightGray;
            // The first and last points lie on the bottom edge, so the filled shape closes under
            // the curve.
            Col.Add(new Point(0, height));
            rich.Document.Blocks.Clear();
            string xtext = "";
            //绘制数值函数
            for (int i = 0; i < data.Length; i++)
            {
                double val = data[i];
                // Example: height 400 and max 200000 give hpx 0.002, so a value of 100000 plots at
                // y = 200, halfway up.
                Col.Add(new Point(wpx * i, height - hpx * val));
                // Level 5 with value 1234 produces the line "{ 05, 001234 },".
                xtext += "\t\t{ " + (i + 1).ToString().PadLeft(2, '0') + ", " + data[i].ToString().PadLeft(6, '0') + " },\n";
            }
            rich.AppendText(xtext);
            Col.Add(new Point(width, height));
            nowPy.Points = Col;
            canvas.Children.Add(nowPy);
        }


        private void mline_Click(object sender, RoutedEventArgs e)
        {
            WFValueMini ww = new WFValueMini(data, max);
            ww.Owner = this;
            bool? a = ww.ShowDialog();
            if (a == true)
            {
                updateFunc();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            int min = 1;
            // With max at 200000 this is 130000, which is passed to DSActor.XToY together with a
            // low end of 1.
            int max2 = (int)(max * 0.65);
            for (int i = 0; i < 99; i++)
            {
                data[i] = DSActor.XToY(min, max2, i + 1);
            }

            updateFunc();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {

            DialogResult = true;
        }
    }
}
