/*
 * A thin strip that grows when the pointer enters it, showing a panel of buttons; each button
 * raises onChangeSize with a fixed step of 5, 3, 1, -1, -3 or -5. The panel is placed vertically
 * near the pointer, and canUser blocks only the growing.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFMapSizeWE.xaml 的交互逻辑
    /// </summary>
    public partial class iFMapSizeWE : UserControl
    {
        public delegate void iFDelegate(int num);
        private iFDelegate mx;
        public event iFDelegate onChangeSize
        {
            add
            {
                mx = (iFDelegate)Delegate.Combine(mx, value);
            }
            remove
            {
                mx = (iFDelegate)Delegate.Remove(mx, value);
            }
        }
        public bool canUser;
        public iFMapSizeWE()
        {
            canUser = true;
            InitializeComponent();
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!canUser) return;
            // Start 87 above the pointer, then clamp. Example: height 300, pointer at 250 gives
            // 163, and 163+175 is more than 300, so the value becomes 120. A pointer at 40 gives
            // -47, which becomes 20. The top check runs last, so it decides the value when the
            // control is short.
            double mouseY = e.GetPosition(this).Y-87;
            if (mouseY + 175 > this.ActualHeight) mouseY = this.ActualHeight - 180;
            if (mouseY < 0) mouseY = 20;
            border.Margin = new Thickness(5, mouseY, 5, 5);
            this.Width = 40;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving always shrinks the strip back to 10, even when canUser is false.
            this.Width = 10;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (mx != null)
                mx(5);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (mx != null)
                mx(3);
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            if (mx != null)
                mx(1);
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            if (mx != null)
                mx(-1);
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            if (mx != null)
                mx(-3);
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            if (mx != null)
                mx(-5);
        }
    }
}
