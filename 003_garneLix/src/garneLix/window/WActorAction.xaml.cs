using System.Windows;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// WActorAction.xaml 的交互逻辑：选择动作类型，select 为其序号
    /// </summary>
    public partial class WActorAction : WToolsBase
    {
        public int select = 0;

        public WActorAction()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            int count = RV.NowProject.gameType == 0 ? 12 : 7;
            for (int i = 0; i < count; i++)
            {
                list.Items.Add(RV.NowProject.gameType == 0 ? RI.GET_GAME_ACTION_TYPE(i) : RI.GET_GAME_ACTION_TYPE_ARPG(i));
            }
            list.SelectedIndex = 0;
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            if (list.SelectedIndex < 0) return;
            select = list.SelectedIndex;
            DialogResult = true;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
