using GarneLix.AVGMakerActor.data;
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarneLix.AVGMakerActor
{
    /// <summary>
    /// WAMSelect.xaml 的交互逻辑
    /// </summary>
    public partial class WAMSelect : UserControl
    {

        public delegate void iFDelegate(DShowItem show,WAMSelect item);

        public event iFDelegate onClick;

        public object tag;

        public DShowItem item;

        private bool isSelect;

        public WAMSelect(DShowItem showitem)
        {
            tag = null;
            this.isSelect = false;
            InitializeComponent();
            IsSelect = false;
            item = showitem;
        }

        public WAMSelect(BitmapImage bitmap)
        {
            tag = null;
            this.isSelect = false;
            InitializeComponent();
            IsSelect = false;
            item = null;
            this.pic.Source = bitmap;
            this.text.Visibility = System.Windows.Visibility.Hidden;
            this.text.Content = "";
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (item != null)
            {
                if (item.bitmap != null && item.bitmap.Length != 0)
                {
                    this.pic.Source = RF.ByteToBitmapImage(item.bitmap);
                    text.Content = item.name.ToString();
                }
            }
        }

        public void setText(string str)
        {
            this.text.Content = str;
        }

        public bool IsSelect
        {
            get { return isSelect; }
            set {
                isSelect = value;
                if (isSelect)
                {
                    this.jiao.Visibility = Visibility.Visible;
                    this.bian.BorderThickness = new Thickness(2);
                    this.bian.BorderBrush = new SolidColorBrush(Color.FromRgb(0,204,153));
                }
                else
                {
                    this.jiao.Visibility = Visibility.Hidden;
                    this.bian.BorderThickness = new Thickness(2);
                    this.bian.BorderBrush = Brushes.Gray;
                }
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (onClick != null)
                {
                    onClick(this.item, this);
                }
            }
        }
    }
}
