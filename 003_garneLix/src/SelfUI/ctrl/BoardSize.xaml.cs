/*
 * A panel header that collapses and restores a target element. A click toggles isZoom, and
 * updateZoom then sets the element's height to 0 or back to the height recorded when Elemnt was
 * first set, and raises onZoom.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.SelfUI.ctrl
{
    /// <summary>
    /// BoardSize.xaml 的交互逻辑
    /// </summary>
    public partial class BoardSize : UserControl
    {
        private bool isZoom;
        private FrameworkElement elemnt;
        public double oldHeight;

        public string Title
        {
            get { return name.Text; }
            set { name.Text = value; }
        }

        public FrameworkElement Elemnt
        {
            get { return elemnt; }
            set
            {
                elemnt = value;
                // oldHeight stays -1 until the first assignment, so only the first element's
                // ActualHeight is remembered.
                if (oldHeight == -1)
                {
                    oldHeight = elemnt.ActualHeight;
                }
                updateZoom();
            }
        }

        public bool IsZoom
        {
            get { return isZoom; }
            set
            {
                isZoom = value;
                updateZoom();
            }
        }

        public delegate void garneLixDelegate(bool zoom);
        public event garneLixDelegate onZoom;

        public BoardSize()
        {
            InitializeComponent();
            oldHeight = -1;
        }

        /// <summary>
        /// This method dereferences elemnt, so Elemnt must be set before IsZoom is set or the
        /// header is clicked.
        /// </summary>
        public void updateZoom()
        {
            if (isZoom)
            {
                zoom.Text = "=";
                elemnt.Height = 0;
            }
            else
            {
                zoom.Text = "-";
                elemnt.Height = oldHeight;
            }
            onZoom?.Invoke(isZoom);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles the field directly, and updateZoom then has the same effect as the IsZoom
            // setter.
            isZoom = !isZoom;
            updateZoom();
        }
    }
}
