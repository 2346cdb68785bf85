/*
 * Holds a width and height as doubles, with no checks on the values.
 */
using System.Security;

namespace belroLor.js
{
    /**
     * 尺寸
     */
    public class JSize
    {
        public double width;

        public double height;

        public JSize(double w, double h)
        {
            this.width = w;
            this.height = h;
        }
    }
}
