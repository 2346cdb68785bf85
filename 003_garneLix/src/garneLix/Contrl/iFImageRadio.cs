/*
 * A radio button carrying an image with its size and path, a rect, a brush mapping mode, a message
 * string and a public type field.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;
using  System.Windows.Controls;
using System.Windows.Interop;

namespace GarneLix.Contrl
{
    public class iFImageRadio: RadioButton, INotifyPropertyChanged
    {
        private BitmapImage m_image;
        private Rect rect;
        private string m_imagepath;
        private int m_width, m_height;
        private BrushMappingMode units;
        private string msg;
        /// <summary>
        /// A public field rather than a property, so it cannot serve as a binding source and is
        /// used only from code.
        /// </summary>
        public int type;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Image is the only property that raises PropertyChanged; the others are plain storage,
        /// and bindings will not see their later changes.
        /// </summary>
        public BitmapImage Image
        {
            get { return m_image; }
            set
            {
                m_image = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Image"));
            }
        }

        public int ImgWdith
        {
            get { return m_width; }
            set
            {
                m_width = value;
            }
        }

        public int ImgHeight
        {
            get { return m_height; }
            set
            {
                m_height = value;
            }
        }

        public Rect Rect
        {
            get { return rect; }
            set
            {
                rect = value;
            }
        }

        public String ImgPath
        {
            get { return m_imagepath; }
            set
            {
                m_imagepath = value;
            }
        }

        public BrushMappingMode Units
        {
            get { return units; }
            set
            {
                units = value;
            }
        }

        public string Msg
        {
            get { return msg; }
            set
            {
                msg = value;
            }
        }
    }
}
