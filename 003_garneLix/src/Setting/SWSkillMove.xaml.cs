using System.Windows;
using GarneLix.Data;

namespace GarneLix.Setting
{
    /// <summary>
    /// SWSkillMove.xaml 的交互逻辑：技能使用时的位移（时间、X、Y）
    /// </summary>
    public partial class SWSkillMove : window.WToolsBase
    {
        private DSetSkill skill;

        public SWSkillMove(DSetSkill skill, window.WSetting win)
        {
            InitializeComponent();
            this.skill = skill;
            longtime.Value = skill.moveTime;
            moveX.Value = skill.moveX;
            moveY.Value = skill.moveY;
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            skill.moveTime = (short)longtime.Value;
            skill.moveX = (short)moveX.Value;
            skill.moveY = (short)moveY.Value;
            DialogResult = true;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
