/*
 * Window title bar control whose title text is bound through a change-notifying holder, so setting
 * Title updates the display at once. The close button closes the hosting window and then raises
 * closeEvent. The help button raises helpEvent, and pressing on the bar passes the window to
 * RW.MoveTheWinDown.
 */
using GarneLix.Root;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFWindowTop.xaml 的交互逻辑
    /// </summary>
    public partial class iFWindowTop : UserControl
    {
        class titleText: INotifyPropertyChanged
        {
            string title;
            public event PropertyChangedEventHandler PropertyChanged;
            public string Title
            {
                get
                {
                    return title;
                }

                set
                {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }

            public titleText()
            {
                title = "标题加载中";
            }
            void OnPropertyChanged(string propertyName)
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public delegate void iFDelegate();
        titleText tt;
        public string Title
        {
            set
            {
                tt.Title = value;
            }
            get
            {
                return tt.Title;
            }
        }
        public event iFDelegate closeEvent;
        public event iFDelegate helpEvent;
        public iFWindowTop()
        {
            tt = new titleText();
            InitializeComponent();
            // Set after InitializeComponent because the title element exists only once the XAML is
            // loaded; until a Title is set, it shows the placeholder text from titleText.
            title.DataContext = tt;
        }
        public void setCloseDef()
        {
            // As a cancel button, close is also clicked when Escape is pressed in the window.
            close.IsCancel = true;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
            if (closeEvent != null)
                closeEvent();
        }
        private void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RW.MoveTheWinDown(Window.GetWindow(this));
        }

        private void help_Click(object sender, RoutedEventArgs e)
        {
            if (helpEvent != null)
                helpEvent();
        }
    }
}
