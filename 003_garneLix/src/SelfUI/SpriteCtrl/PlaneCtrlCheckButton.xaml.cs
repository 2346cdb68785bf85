/*
 * A WPF user control for one entry of a DUICheckMin list: it labels a button with the entry's
 * 1-based position, mirrors data.visible in a check box, and reports clicks to its owner by index
 * through onclick and onVisible without changing data itself.
 */
using GarneLix.SelfUI.Data;
using GarneLix;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// PlaneCtrlCheckButton.xaml 的交互逻辑
    /// </summary>
    public partial class PlaneCtrlCheckButton : UserControl
    {
        private DUICheckMin data = null;

        public delegate void iFDelegate(int index);
        public delegate void iFDelegate2(int index,bool vis);
        /// <summary>
        /// 点击事件
        /// </summary>
        public event iFDelegate onclick;
        public event iFDelegate2 onVisible;

        /// <summary>
        /// 序号
        /// </summary>
        public int index = 0;
        /// <summary>
        /// 初始化
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public PlaneCtrlCheckButton(DUICheckMin checkmin, int index)
        {
            // data must be non-null before Loaded runs, because the Loaded handler reads
            // data.visible.
            data = checkmin;
            this.index = index;
            InitializeComponent();
        }

        /// <summary>
        /// 加载完成
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // index is 0-based, so entry 0 is shown as 1.
            this.button.Content = string.Format(Root.RF.T("条目:{0}"),this.index + 1);
            visible.IsChecked = data.visible;
        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void button_Click(object sender, RoutedEventArgs e)
        {
            if (onclick != null) onclick(index);
        }

        /// <summary>
        /// 点击设置可见
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void visible_Click(object sender, RoutedEventArgs e)
        {
            if (onVisible == null) return;
            // An unchecked or indeterminate box (IsChecked false or null) is reported as false.
            onVisible(index,visible.IsChecked == true);
        }
    }
}
