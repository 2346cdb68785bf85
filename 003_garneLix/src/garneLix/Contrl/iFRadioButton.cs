/*
 * A RadioButton carrying an extra ImgPath string, stored and returned unchanged.
 */
using System.Windows.Controls;

namespace GarneLix.Contrl
{
    public class iFRadioButton: RadioButton
    {
        private string m_imagepath;//主题图片路径

        public string ImgPath
        {
            get { return m_imagepath; }
            set { m_imagepath = value; }
        }
    }
}
