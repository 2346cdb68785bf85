/*
 * Lets the user edit a 99-level integer table bounded by a max given by the caller, either one
 * level at a time or through presets. A level box picks the level, and hovering over the canvas
 * also sets it. A value box edits that level's entry. The preset buttons and the WFValueMini
 * dialog rewrite the whole table. updateFunc redraws the polygon and refreshes the 99 text rows,
 * and the check box switches between a gray plot with the rows shown and a colored plot with them
 * hidden.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GarneLix.window
{
    /// <summary>
    /// WFValue.xaml 的交互逻辑
    /// </summary>
    public partial class WFValue : WToolsBase
    {
        public int[] data;
        TextBox[] texts;
        SolidColorBrush color;
        int max;
        /// <summary>
        /// True only while Levelnum_OnValueChanged is loading a level's stored value into the value
        /// box.
        /// </summary>
        bool cLevel;
        Polygon nowPy;

        public WFValue(int[] data, SolidColorBrush color, int max)
        {
            InitializeComponent();
            //深拷贝对象，防止修改不该改变的
            this.data = Root.RP.Copy(data);
            this.color = color;
            this.max = max;
            valuenum.OnValueChanged += Valuenum_OnValueChanged;
            levelnum.OnValueChanged += Levelnum_OnValueChanged;
            valuenum.MinValue = 1;
            // Values typed for a level are limited to 1..max, which is the same range the plot
            // height covers.
            valuenum.MaxValue = max;
            texts = new TextBox[99];

            for (int i = 0; i < 99; i++)
            {
                texts[i] = new TextBox();
                // The rows are built in code, transparent and borderless; row i shows level i + 1.
                texts[i].Background = Brushes.Transparent;
                texts[i].BorderThickness = new Thickness(0);
                text.Children.Add(texts[i]);
            }

            cLevel = false;
        }

        private void Levelnum_OnValueChanged(iFNumberBox sender)
        {
            // Raising the flag keeps Valuenum_OnValueChanged from writing the loaded value back
            // and redrawing, in case the value box reports this change.
            cLevel = true;
            // Levels are 1-based, so level 1 reads data[0] and level 99 reads data[98].
            valuenum.Value = data[(int)levelnum.Value - 1];
            cLevel = false;
        }

        private void Valuenum_OnValueChanged(iFNumberBox sender)
        {
            if (cLevel)
                return;
            // Writes the edited value into the selected level, then redraws so the plot and that
            // row show it.
            data[(int)levelnum.Value - 1] = (int)valuenum.Value;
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
            double wpx = width / 98;
            double hpx = height / max;
            nowPy = new Polygon();
            PointCollection Col = new PointCollection();
            // The fill follows the check box, so a redraw keeps the look chosen in CheckBox_Click.
            nowPy.Fill = ch.IsChecked == true ? Brushes.LightGray : color;

            Col.Add(new Point(0, height));

            //绘制数值函数
            for (int i = 0; i < data.Length; i++)
            {
                double val = data[i];
                Col.Add(new Point(wpx * i, height - hpx * val));
                // Level 7 with value 5000 shows the row text "{ 07, 5000".
                texts[i].Text = "{ " + (i + 1).ToString("00") + ", " + data[i].ToString();
            }

            Col.Add(new Point(width, height));
            nowPy.Points = Col;
            canvas.Children.Add(nowPy);
        }


        private void mline_Click(object sender, RoutedEventArgs e)
        {
            // WFValueMini receives this window's data array and max and writes its result into
            // that same array, so only a redraw is needed after OK.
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
            int max2 = (int)(max * 0.65);
            for (int i = 0; i < 99; i++)
            {
                data[i] = DSActor.XToY(min, max2, i + 1);
            }

            updateFunc();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Each preset takes its two ends as fractions of max; with max at 100000, this one
            // passes 5000 and 70000 to DSActor.XToY.
            int min = (int)(max * 0.05);
            int max2 = (int)(max * 0.7);
            for (int i = 0; i < 99; i++)
            {
                data[i] = DSActor.XToY(min, max2, i + 1);
            }

            updateFunc();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            int min = (int)(max * 0.1);
            int max2 = (int)(max * 0.5);
            for (int i = 0; i < 99; i++)
            {
                data[i] = DSActor.XToY(min, max2, i + 1);
            }

            updateFunc();
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            int min = (int)(max * 0.08);
            int max2 = (int)(max * 0.35);
            for (int i = 0; i < 99; i++)
            {
                data[i] = DSActor.XToY(min, max2, i + 1);
            }

            updateFunc();
        }


        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            int min = (int)(max * 0.12);
            int max2 = (int)(max * 0.72);
            for (int i = 0; i < 99; i++)
            {
                data[i] = DSActor.XToY(min, max2, i + 1);
            }

            updateFunc();
        }


        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox check = sender as CheckBox;
            if (check.IsChecked == true)
            {
                text.Visibility = Visibility.Visible;
                // nowPy is created by updateFunc, which runs on Loaded; the fill is changed in
                // place without a redraw.
                nowPy.Fill = Brushes.LightGray;
            }
            else
            {
                text.Visibility = Visibility.Hidden;
                nowPy.Fill = color;
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            Point position = e.GetPosition(canvas);
            double width = this.canvas.ActualWidth;
            double wpx = width / 98;
            //计算光标所处的等级
            int clevel = (int)(position.X / wpx);
            levelnum.Value = clevel + 1;
        }
    }
}
