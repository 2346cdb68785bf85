/*
 * Small dialog that returns a choice between two creation options. The first button sets
 * selectIndex to 1 and the second sets it to 2, each closing with DialogResult true. Cancel resets
 * selectIndex to -1 and closes with false.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using Newtonsoft.Json;
using GarneLix.window;
using GarneLix.Root;
using GarneLix.Contrl;

namespace GarneLix.Res
{
    /// <summary>
    /// RWAnimCreat.xaml 的交互逻辑
    /// </summary>
    public partial class RWAnimCreat : WToolsBase
    {
        public int selectIndex;

        public RWAnimCreat()
        {
            InitializeComponent();

            // -1 marks that no choice has been made.
            selectIndex = -1;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            selectIndex = 1;
            this.DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            selectIndex = 2;
            this.DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            selectIndex = -1;
            this.DialogResult = false;
        }
    }
}
