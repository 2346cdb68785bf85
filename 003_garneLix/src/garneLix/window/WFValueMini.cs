/*
 * A dialog that rewrites all 99 entries of the caller's array between a low and a high value. When
 * af is 0 it uses DSActor.XToY; otherwise it uses a quadratic whose bend comes from af. Cancel
 * leaves the array unchanged.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using System;
using System.Windows;

namespace GarneLix.window
{
    /// <summary>
    /// WFValueMini.xaml 的交互逻辑
    /// </summary>
    public partial class WFValueMini : WToolsBase
    {
        private int[] data;
        private int max;

        public WFValueMini(int[] data, int max)
        {
            InitializeComponent();
            // The reference itself is kept, so the values written on OK land directly in the
            // caller's array.
            this.data = data;
            this.max = max;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {

            if (af.Value == 0)
            {
                for (int i = 0; i < 99; i++)
                {
                    data[i] = DSActor.XToY((int)numMin.Value, (int)numMax.Value, i + 1);
                }
            }
            else
            {
                double x1 = 1;
                double y1 = (double)numMin.Value;
                double x2 = 99;
                double y2 = (double)numMax.Value;

                // Example: y2 = 39180 and af = 1 give a = 1 / 10 * 2 = 0.2.
                double a = af.Value / (391800 / y2) * 2;
                // b is chosen so the curve passes through (99, y2), and c then makes a + b + c
                // equal y1 at level 1.
                double b = ((y2 - (a * Math.Pow(x2, 2)) + (a * Math.Pow(x1, 2))) - y1) / (x2 - x1);

                double c = y1 - a - b;

                for (int i = 0; i < 99; i++)
                {
                    double x = i + 1;
                    double val = a * Math.Pow(x, 2) + b * x + c;
                    // The cast truncates toward zero.
                    data[i] = (int)val;
                }
            }

            DialogResult = true;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The bounds start at the current first and last levels, and both boxes are capped at
            // max.
            numMin.Value = data[0];
            numMax.Value = data[98];
            numMin.MaxValue = max;
            numMax.MaxValue = max;
        }
    }
}
