/*
 * A button that only stores an image, its size, a rect, a display name and a brush mapping mode;
 * it draws nothing itself and sends no change notifications.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace GarneLix.Contrl
{
    public class iFImageMenu : Button
    {
        private BitmapImage m_image;
        private String showname;
        private Rect rect;
        private BrushMappingMode units;
        private int m_width, m_height;


        /// <summary>
        /// Without change notification, a value set after a binding has read it does not reach the
        /// UI, so values must be in place before bindings read them.
        /// </summary>
        public BitmapImage Image
        {
            get { return m_image; }
            set
            {
                m_image = value;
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

        public String ShowName
        {
            get { return showname; }
            set
            {
                showname = value;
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

    }
}
