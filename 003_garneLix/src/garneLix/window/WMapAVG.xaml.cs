using System.Windows;
using GarneLix.DataAvg;
using GarneLix.Root;

namespace GarneLix.WindowAVG
{
    /// <summary>
    /// WMapAVG.xaml 的交互逻辑：AVG 章节的属性（名称、代码模式）
    /// </summary>
    public partial class WMapAVG : window.WToolsBase
    {
        public DStory data;

        public WMapAVG(DStory story)
        {
            InitializeComponent();
            data = story;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (data == null)
            {
                data = new DStory(RV.NowProject.makerMapMaxId());
                MTitle = RF.T("创建章节") + " ID:" + data.id.ToString();
            }
            else
            {
                MTitle = RF.T("编辑章节") + " ID:" + data.id.ToString();
            }
            name.Text = data.name;
            isHard.IsChecked = data.isHard;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.name = name.Text;
            data.isHard = isHard.IsChecked == true;
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
