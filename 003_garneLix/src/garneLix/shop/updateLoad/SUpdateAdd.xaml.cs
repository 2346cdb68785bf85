/*
 * User control showing one attached item, addressed by a local path or an http(s) URL: a lua or
 * zip file appears as its file name, and anything else is shown as an image preview. Its two
 * buttons raise onDel and onChange, each passing the control itself, and tag lets the owner attach
 * its own data.
 */
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarneLix;

namespace GarneLix.shop.updateLoad
{
    /// <summary>
    /// SUAdd.xaml 的交互逻辑
    /// </summary>
    public partial class SUAdd : UserControl
    {
        /// <summary>
        /// Handlers receive the sending control, so one handler can serve many instances.
        /// </summary>
        public delegate void ifDel(SUAdd control);
        public event ifDel onDel;
        public event ifDel onChange;
        public object tag;
        public SUAdd()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (onDel != null)
            {
                onDel.Invoke(this);
            }
        }
        public void setText(string text)
        {
            if(Root.RP.FileExtensionName(text)=="lua" || Root.RP.FileExtensionName(text) == "zip")
            {
                if (isFileCloud(text))
                {
                    msg.Text = text.Substring(text.LastIndexOf("/")+1);
                }
                else
                {
                    msg.Text = text.Substring(text.LastIndexOf("\\") + 1);
                }
            }
            else
            {
                // Any other extension is treated as an image: the label is cleared, and the
                // Uniform brush keeps the picture's aspect ratio inside the 240 by 180 rectangle.
                msg.Text = "";

                BitmapImage currentImage = null;
                if (isFileCloud(text))
                {
                    currentImage = Root.RF.LoadWebImage(text);
                }
                else
                {
                    currentImage = Root.RF.LoadBitmapImage(text, 0, 0);
                }
                ImageBrush imBrush = new ImageBrush();
                imBrush.ImageSource = currentImage;
                imBrush.TileMode = TileMode.None;
                imBrush.Stretch = System.Windows.Media.Stretch.Uniform;
                imageRect.Width = 240;
                imageRect.Height = 180;
                imageRect.Fill = imBrush;
            }
       
        }

        private bool isFileCloud(String file)
        {
            return file.IndexOf("http://") ==0 || file.IndexOf("https://")==0 ;
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (onChange != null)
            {
                onChange.Invoke(this);
            }
        }
    }
}
