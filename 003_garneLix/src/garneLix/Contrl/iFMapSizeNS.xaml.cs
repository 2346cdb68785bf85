/*
 * A thin strip that grows when the pointer enters it, showing a panel of buttons; each button
 * raises onChangeSize with a fixed step of 5, 3, 1, -1, -3 or -5. The panel is placed horizontally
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
    /// iFMapSizeNS.xaml 的交互逻辑
    /// </summary>
    public partial class iFMapSizeNS : UserControl
    {
        public delegate void iFDelegate(int num);
        private iFDelegate mw;
        public event iFDelegate onChangeSize
        {
            add
            {
                mw = (iFDelegate)Delegate.Combine(mw, value);
            }
            remove
            {
                mw = (iFDelegate)Delegate.Remove(mw, value);
            }
        }
        public bool canUser;
        public iFMapSizeNS()
        {
            canUser = true;
            InitializeComponent();
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!canUser) return;
            // Start 87 to the left of the pointer, then clamp. Example: width 400, pointer at 350
            // gives 263, and 263+175 is more than 400, so the value becomes 220. A pointer at 50
            // gives -37, which becomes 20. The left check runs last, so it decides the value when
            // the control is narrow.
            double mouseX = e.GetPosition(this).X - 87;
            if (mouseX + 175 > this.ActualWidth) mouseX = this.ActualWidth - 180;
            if (mouseX < 0) mouseX = 20;
            border.Margin = new Thickness(mouseX, 5, 5, 5);
            this.Height = 40;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving always shrinks the strip back to 10, even when canUser is false.
            this.Height = 10;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {   
            if (mw != null)
                mw(5);
        } 

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (mw != null)
                mw(3);
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            if (mw != null)
                mw(1);
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            if (mw != null)
                mw(-1);
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            if (mw != null)
                mw(-3);
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            if (mw != null)
                mw(-5);
        }
    }
}
