using System.Windows;
using DSetStateLimit = GarneLix.Data.DSetState.DSetStateLimit;

namespace GarneLix.window
{
    /// <summary>
    /// SWStateWin.xaml 的交互逻辑：状态的行动限制
    /// </summary>
    public partial class SWStateWin : WToolsBase
    {
        public DSetStateLimit data;

        public SWStateWin(DSetStateLimit data)
        {
            InitializeComponent();
            cantAtk.IsChecked = data.cantAtk;
            cantSkill.IsChecked = data.cantSkill;
            cantItem.IsChecked = data.cantItem;
            cantMove.IsChecked = data.cantMove;
            cantSquat.IsChecked = data.cantSquat;
            cantJump.IsChecked = data.cantJump;
            cantOutOfCombat.IsChecked = data.cantOutOfCombat;
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            data = new DSetStateLimit();
            data.cantAtk = cantAtk.IsChecked == true;
            data.cantSkill = cantSkill.IsChecked == true;
            data.cantItem = cantItem.IsChecked == true;
            data.cantMove = cantMove.IsChecked == true;
            data.cantSquat = cantSquat.IsChecked == true;
            data.cantJump = cantJump.IsChecked == true;
            data.cantOutOfCombat = cantOutOfCombat.IsChecked == true;
            DialogResult = true;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
