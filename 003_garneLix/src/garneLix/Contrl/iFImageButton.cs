/*
 * A button exposing an image, an image path, an image size and two strings as properties. Each
 * setter raises PropertyChanged with the property's own name so bindings refresh. When no image is
 * set, the image falls back to an application bitmap picked by size.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using GarneLix.Root;

namespace GarneLix.Contrl
{
    public class iFImageButton: Button, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string m_imagepath;
        private BitmapImage m_image;
        private int m_width, m_height;
        private string m_str1, m_str2;
        /// <summary>
        /// With no image set, returns the bitmap named "64" only when both width and height exceed
        /// 96, otherwise "16". A 128 by 80 image gets "16" because its height is not over 96.
        /// Setting null brings the fallback back.
        /// </summary>
        public BitmapImage Image
        {
            get {
                if (m_image == null)
                {
                    if (m_width > 96 && m_height > 96)
                        return RF.loadBitmapFormApp("64");
                    else
                        return RF.loadBitmapFormApp("16");
                }
                else
                    return m_image; }
            set
            {
                m_image = value; 
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Image"));//调用INotifyPropertyChanged发送通知
            }
        }

        public String ImgPath
        {
            get { return m_imagepath; }
            set
            {
                m_imagepath = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ImgPath"));//调用INotifyPropertyChanged发送通知
            }
        }

        /// <summary>
        /// The notified name must stay spelled exactly as the property, ImgWdith, or bindings to it
        /// will not refresh.
        /// </summary>
        public int ImgWdith
        {
            get { return m_width; }
            set
            {
                m_width = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ImgWdith"));//调用INotifyPropertyChanged发送通知
            }
        }

        public int ImgHeight
        {
            get { return m_height; }
            set
            {
                m_height = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ImgHeight"));//调用INotifyPropertyChanged发送通知
            }
        }

        public string Str1
        {
            get { return m_str1; }
            set
            {
                m_str1 = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Str1"));//调用INotifyPropertyChanged发送通知
            }
        }
        public string Str2
        {
            get { return m_str2; }
            set
            {
                m_str2 = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Str2"));//调用INotifyPropertyChanged发送通知
            }
        }
    }
}
