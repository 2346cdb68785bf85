using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TESkill.xaml 的交互逻辑：技能（404），参数：学会/遗忘（0/1）、技能
    /// </summary>
    public partial class TESkill : WToolsBase
    {
        public DEvent data;

        public TESkill(DEvent evt = null)
        {
            InitializeComponent();
            if (evt == null)
            {
                data = new DEvent(null, false);
                data.code = 404;
                data.args = new string[] { "0", "0" };
            }
            else
            {
                data = evt.copy();
            }
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            RV.NowSetting.skillForCtlr(skill);
            skill.SelectedIndex = 0;
            RV.NowSetting.setForCtrl(skill, short.Parse(data.args[1]));
            r1.IsChecked = data.args[0] == "0";
            r2.IsChecked = data.args[0] != "0";
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = r1.IsChecked == true ? "0" : "1";
            data.args[1] = RV.NowSetting.selelctForCtrl(skill).ToString();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
