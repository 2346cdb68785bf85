using System.Windows;
using GarneLix.window;

namespace GarneLix.WindowAVG
{
    /// <summary>
    /// 拖入图片时: 是否淡入, 立绘可另选图片编号
    /// </summary>
    public partial class WShowPic : WToolsBase
    {
        /// <summary>图片编号</summary>
        public int ids;
        /// <summary>是否淡入</summary>
        public bool isFade;

        /// <param name="layer">图片所在的层</param>
        /// <param name="canSetId">可否另选图片编号</param>
        public WShowPic(int layer, bool canSetId)
        {
            InitializeComponent();
            ids = layer;
            idNum.Value = layer;
            idPanel.Visibility = canSetId ? Visibility.Visible : Visibility.Collapsed;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            if (idPanel.Visibility == Visibility.Visible) ids = (int)idNum.Value;
            isFade = fade.IsChecked == true;
            DialogResult = true;
        }
    }
}
