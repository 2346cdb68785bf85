/*
 * Draws a resizable block as a nine-slice grid of 48-pixel cells. The block's image is cut into a
 * 3×3 grid: the four corners are drawn once, and the edge and centre pieces are tiled to fill the
 * rest of the size. Position and size are kept in cell units and turned into pixels by multiplying
 * by 48. setWidth and setHeight write the new size back into the shared DBlock and redraw. The
 * constructor sets everything up with redrawing held off, then draws once.
 */
using GarneLix.Data;
using GarneLix.Root;
using Steamworks;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GarneLix.Block
{
    public class BAutoBlock :Grid
    {
        DBlock data;
        short x;
        short y;
        short width;
        short height;
        short z;
        /// <summary>
        /// True only while the constructor runs; updateImage returns without drawing while it is
        /// set.
        /// </summary>
        bool isInit;
        public short X
        {
            get { return x; }
            set
            {
                x = value;
                // Converts cells to pixels, so cell 2 is placed 96 pixels from the canvas's left
                // edge.
                Canvas.SetLeft(this, value * 48);
            }
        }

        public short Y
        {
            get { return y; }
            set
            {
                y = value;
                Canvas.SetTop(this, value * 48);
            }
        }

        public void setWidth(short w)
        {
            if (width != w)
            {
                width = w;
                // The size is clamped to at least three cells so the corners do not overlap and
                // the middle strips stay at least one cell wide; a request of 1 stores 3 and makes
                // the block 144 pixels wide.
                if (width < 3)
                {
                    width = 3;
                }
                data.width = width;
                this.Width = 48 * width;
                updateImage();
            }
        }
        public void setHeight(short h)
        {
            if (height != h)
            {
                height = h;
                if (height < 3)
                {
                    height = 3;
                }
                data.height = height;
                this.Height = height * 48;
                updateImage();
            }
        }
        public short Z
        {
            get { return z; }
            set
            {
                z = value;
                Panel.SetZIndex(this, z);
            }
        }

        /// <summary>
        /// Returned in cell units, not pixels.
        /// </summary>
        public Rect GetRect()
        {
            return new Rect(x, y, width, height);
        }

        public BAutoBlock(DBlock block, DMap map)
        {
            isInit = true;
            Tag = block;
            data = block;
            width = (short)block.width;
            height = (short)block.height;
            Width = width * 48;
            Height = height * 48;
            // The stacking order comes from the resource block that the map resolves for this
            // data.
            Z = data.GetResBlock(map).z;
            isInit = false;
            updateImage();
        }

        public void AddThis(ZoomableCanvas zc)
        {
            zc.Children.Add(this);
        }

        public void RemoveThis(ZoomableCanvas zc)
        {
            zc.Children.Remove(this);
        }

        public void updateImage()
        {
            if (isInit)
                return;
            Children.Clear();
            if (Background == null)
            {
                Background = new ImageBrush();
            }

            // Each source piece is one third of the image in relative Viewbox units. For width 5,
            // the top edge strip runs from pixel 48 to 192, which is 144 pixels covering three
            // cells.
            var ww = 1.0 / 3;
            drawRect(0, 0, 48, 48, TileMode.None, new Rect(0 * 1, 0, ww, ww));
            drawRect((width - 1) * 48, 0, 48, 48, TileMode.None, new Rect(ww * 2 * 1, 0, ww, ww));
            drawRect(0, (height - 1) * 48, 48, 48, TileMode.None, new Rect(0, ww * 2 * 1, ww, ww));
            drawRect((width - 1) * 48, (height - 1) * 48, 48, 48, TileMode.None, new Rect(ww * 2, ww * 2, ww, ww));
            drawRect(48, 0, 48 * (width - 2), 48, TileMode.Tile, new Rect(ww * 1 * 1, 0, ww, ww));
            drawRect(48, (height - 1) * 48, 48 * (width - 2), 48, TileMode.Tile, new Rect(ww * 1, ww * 2, ww, ww));
            drawRect(0, 48, 48, 48 * (height - 2), TileMode.Tile, new Rect(0, ww * 1 * 1, ww, ww));
            drawRect((width - 1) * 48, 48, 48, 48 * (height - 2), TileMode.Tile, new Rect(ww * 2, ww * 1, ww, ww));
            drawRect(48, 48, 48 * (width - 2), 48 * (height - 2), TileMode.Tile, new Rect(ww * 1, ww * 1, ww, ww));
        }
        void drawRect(int x, int y, int w, int h,TileMode tm, Rect view)
        {
            Rectangle r = new Rectangle();
            ImageBrush s1 = new ImageBrush();
            s1.Viewbox = view;
            // Viewport is relative to the rectangle, so 48/w makes each tile exactly 48 pixels; a
            // 144-pixel strip gets tileW 1/3 and shows three copies.
            double tileW = 1 / ((w * 1.0) / 48);
            double tileH = 1 / ((h * 1.0) / 48);
            s1.Viewport = new Rect(0, 0, tileW, tileH);
            s1.TileMode = tm;
            s1.AlignmentX = AlignmentX.Left;
            s1.AlignmentY = AlignmentY.Top;
            s1.ImageSource = data.GetImage();
            r.Fill = s1;
            r.HorizontalAlignment = HorizontalAlignment.Left;
            r.VerticalAlignment = VerticalAlignment.Top;
            r.Margin = new Thickness(x, y, 0, 0);
            r.Width = w;
            r.Height = h;

            Children.Add(r);
        }
    }
}
