/*
 * Previews one resource on a canvas: a block, a decoration, an actor, an ARPG actor, or a cell
 * region of an ARPG scene tile. setData, or setTiles for scene tiles, stores the resource and
 * calls update, which sizes the control and points an image brush at the right part of the
 * resource's image. The X and Y setters then place the control; decorations and both actor types
 * are snapped to the grid cell under the given coordinate, centred horizontally and bottom-aligned
 * on it, while other resources sit at the raw coordinate. updateDir steps an ARPG actor through
 * its facing directions, skipping those with no stand frames.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.Block
{
    /// <summary>
    /// BShow.xaml 的交互逻辑
    /// </summary>
    public partial class BShow : UserControl
    {
        /// <summary>
        /// Current resource; update and the X and Y setters choose their behaviour from its runtime
        /// type.
        /// </summary>
        public DResBase data;

        public double X
        {
            set
            {
                if (this.data != null && this.data is DResDecorate)
                {

                    // Snap to the cell's left edge, then shift left by half the overhang. With
                    // blockSize 32, value 70 and Width 64: 70/32 = 2, giving 64, minus (64 − 32)/2
                    // = 16, giving 48.
                    int x = (int)(value / RV.NowProject.blockSize);
                    x *= RV.NowProject.blockSize;
                    x -= (int)(this.Width - RV.NowProject.blockSize) / 2;
                    Canvas.SetLeft(this, x);

                }
                else if (this.data != null && this.data is DResActor)
                {
                    int x = (int)(value / RV.NowProject.blockSize);
                    x *= RV.NowProject.blockSize;
                    // dw keeps the cell's left edge before the centring shift, for the mirror test
                    // below.
                    int dw = x;
                    x -= (int)(this.Width - RV.NowProject.blockSize) / 2;
                    Canvas.SetLeft(this, x);

                    // The sprite is flipped when the coordinate lies in the cell's left half. With
                    // blockSize 32 and value 70, dw is 64 and the limit is 80, so it mirrors; the
                    // flip pivots on Width/2 so it stays in place.
                    if (value <= dw + RV.NowProject.blockSize / 2)
                    {
                        this.mirror = true;
                        ScaleTransform full = new ScaleTransform();
                        full.ScaleX = -1;
                        full.CenterX = this.Width / 2;
                        this.RenderTransform = full;
                    }
                    else
                    {
                        this.mirror = false;
                        ScaleTransform full = new ScaleTransform();
                        full.ScaleX = 1;
                        full.CenterX = this.Width / 2;
                        this.RenderTransform = full;
                    }
                }
                else if (this.data != null && this.data is DResActorARPG)
                {
                    int x = (int)(value / RV.NowProject.blockSize);
                    x *= RV.NowProject.blockSize;
                    x -= (int)(this.Width - RV.NowProject.blockSize) / 2;
                    Canvas.SetLeft(this, x);
                }
                else
                {
                    Canvas.SetLeft(this, value);
                }
            }
        }
        public double Y
        {
            set
            {
                if (this.data != null && this.data is DResDecorate)
                {

                    // Adding one before scaling aligns the control's bottom with the cell's
                    // bottom. With blockSize 32, value 70 and Height 48: 2 + 1 = 3, giving 96,
                    // minus 48, giving 48.
                    int y = (int)(value / RV.NowProject.blockSize) + 1;
                    y *= RV.NowProject.blockSize;
                    y = (int)(y - this.Height);
                    Canvas.SetTop(this, y);
                }
                else if (this.data != null && this.data is DResActor)
                {
                    int y = (int)(value / RV.NowProject.blockSize) + 1;
                    y *= RV.NowProject.blockSize;
                    y = (int)(y - this.Height);
                    Canvas.SetTop(this, y);
                }
                else if (this.data != null && this.data is DResActorARPG)
                {
                    int y = (int)(value / RV.NowProject.blockSize) + 1;
                    y *= RV.NowProject.blockSize;
                    y = (int)(y - this.Height);
                    Canvas.SetTop(this, y);
                }
                else
                {
                    Canvas.SetTop(this, value);
                }
            }
        }
        public bool mirror = false;
        public int dir = 0;
        /// <summary>
        /// Tile index and cell rectangle used only for scene tiles; both are set by setTiles.
        /// </summary>
        int nowIndex = -1;
        Rect nowRect = new Rect();
        public BShow()
        {
            this.InitializeComponent();
        }

        public void setData(DResBase bb)
        {
            // A null resource hides the control and leaves the stored data unchanged.
            if (bb == null)
            {
                this.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.data = bb;
                this.update();
                Panel.SetZIndex(this, 100000001);
            }
        }

        /// <summary>
        /// index selects an entry of the scene's tiles, and rect is measured in grid cells, not
        /// pixels.
        /// </summary>
        public void setTiles(DResSceneARPG bb, int index, Rect rect)
        {
            if (bb == null)
            {
                this.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.data = bb;
                this.nowIndex = index;
                this.nowRect = rect;
                this.update();
                Panel.SetZIndex(this, 100000001);
            }
        }
        /// <summary>
        /// Only ARPG actors respond. The brush reused here is the one update assigned to
        /// main.Background, so update must have run for this resource first.
        /// </summary>
        public void updateDir(bool isR)
        {
            if (this.data != null && this.data is DResActorARPG)
            {
                DResActorARPG data = this.data as DResActorARPG;

                if (isR)
                {
                    this.dir++;
                    this.dir = setDir(data, this.dir, isR);
                }
                else
                {
                    this.dir--;
                    this.dir = setDir(data, this.dir, isR);
                }

                // The control is resized to the new direction's frame, since frames can differ in
                // size.
                ImageBrush i = this.main.Background as ImageBrush;
                Rect r = (this.data as DResActorARPG).GetRect(this.dir);
                i.Viewbox = r;
                this.Width = r.Width;
                this.Height = r.Height;
            }
        }
        /// <summary>
        /// Wraps an out-of-range direction to the other end, then keeps stepping the same way past
        /// directions whose stand list is empty. For example, with 4 directions, going right from 3
        /// gives 4, which wraps to 0; if standA[0] is empty it moves on to 1. The tries counter
        /// stops the loop after standA.Length skips, so a fully empty actor still returns.
        /// </summary>
        private int setDir(DResActorARPG actor, int dir, bool isR)
        {
            if (dir < 0)
            {
                dir = actor.standA.Length - 1;
            }
            if (dir > actor.standA.Length - 1)
            {
                dir = 0;
            }
            int tries = 0;
            while (true)
            {
                if (actor.standA[dir].Count <= 0 && tries++ < actor.standA.Length)
                {
                    if (isR)
                    {
                        dir = dir + 1 > actor.standA.Length - 1 ? 0 : dir + 1;
                    }
                    else
                    {
                        dir = dir - 1 < 0 ? actor.standA.Length - 1 : dir - 1;
                    }
                }
                else
                    break;
            }
            return dir;
        }

        private void update()
        {
            // Blocks use the blockImage shape with the b1 and b2 parts shown, and clear the main
            // background.
            if (this.data is DResBaseBlock)
            {
                if (this.blockImage.Fill == null)
                    this.blockImage.Fill = new System.Windows.Media.ImageBrush();
                ImageBrush b = this.blockImage.Fill as System.Windows.Media.ImageBrush;

                this.b1.Visibility = Visibility.Visible;
                this.b2.Visibility = Visibility.Visible;
                this.main.Background = System.Windows.Media.Brushes.Transparent;

                DResBaseBlock a = this.data as DResBaseBlock;
                b.ViewboxUnits = System.Windows.Media.BrushMappingMode.Absolute;
                // gameType 0 reads the DBlock table and 1 the DBlockARPG table; any other value
                // keeps the previous viewbox.
                if (RV.NowProject.gameType == 0) { b.Viewbox = DBlock.AutoRectU[a.drawType]; }
                else if (RV.NowProject.gameType == 1) { b.Viewbox = DBlockARPG.AutoRectU[a.drawType]; }

                b.ImageSource = a.getBitmapImage();

                // Block previews always use a fixed 40×50 size, whatever the image.
                this.Width = 40;
                this.Height = 50;
            }
            else if (this.data is DResDecorate)
            {
                DResDecorate a = this.data as DResDecorate;
                this.b1.Visibility = Visibility.Collapsed;
                this.b2.Visibility = Visibility.Collapsed;
                this.main.Background = new System.Windows.Media.ImageBrush();
                ImageBrush b = this.main.Background as System.Windows.Media.ImageBrush;
                System.Windows.Media.Imaging.BitmapImage i = (this.data as DResDecorate).getBitmapImage();
                b.ViewboxUnits = System.Windows.Media.BrushMappingMode.Absolute;
                // Decorations preview their first animation frame, and the control takes that
                // frame's size.
                b.Viewbox = a.anim[0].getRect();
                b.ImageSource = i;
                this.Width = a.anim[0].width;
                this.Height = a.anim[0].height;
            }
            else if (this.data is DResActor)
            {
                this.b1.Visibility = Visibility.Collapsed;
                this.b2.Visibility = Visibility.Collapsed;
                this.main.Background = new System.Windows.Media.ImageBrush();
                ImageBrush b = this.main.Background as System.Windows.Media.ImageBrush;
                System.Windows.Media.Imaging.BitmapImage i = (this.data as DResActor).GetBitmap();
                b.ViewboxUnits = System.Windows.Media.BrushMappingMode.Absolute;
                Rect r = (this.data as DResActor).GetRect();
                b.Viewbox = r;
                b.ImageSource = i;
                this.Width = r.Width;
                this.Height = r.Height;
            }
            else if (this.data is DResSceneARPG)
            {
                this.b1.Visibility = Visibility.Collapsed;
                this.b2.Visibility = Visibility.Collapsed;
                this.main.Background = new System.Windows.Media.ImageBrush();
                ImageBrush b = this.main.Background as System.Windows.Media.ImageBrush;
                System.Windows.Media.Imaging.BitmapImage i = (this.data as DResSceneARPG).tiles[this.nowIndex].getImage();
                // Relative units mean the viewbox is a fraction of the image, so the cell
                // rectangle is multiplied by blockSize and divided by the pixel size. With cells
                // (2, 1, 3, 2), blockSize 32 and a 256×128 image this gives (0.25, 0.25, 0.375,
                // 0.5), and the control becomes 96×64.
                b.ViewboxUnits = System.Windows.Media.BrushMappingMode.RelativeToBoundingBox;
                Rect r = new Rect(
                     this.nowRect.X * RV.NowProject.blockSize / i.PixelWidth,
                     this.nowRect.Y * RV.NowProject.blockSize / i.PixelHeight,
                     this.nowRect.Width * RV.NowProject.blockSize / i.PixelWidth,
                     this.nowRect.Height * RV.NowProject.blockSize / i.PixelHeight
                    );

                b.Viewbox = r;
                b.ImageSource = i;
                this.Width = this.nowRect.Width * RV.NowProject.blockSize;
                this.Height = this.nowRect.Height * RV.NowProject.blockSize;
            }
            else if (this.data is DResActorARPG)
            {
                this.b1.Visibility = Visibility.Collapsed;
                this.b2.Visibility = Visibility.Collapsed;
                this.main.Background = new System.Windows.Media.ImageBrush();
                ImageBrush b = this.main.Background as System.Windows.Media.ImageBrush;
                System.Windows.Media.Imaging.BitmapImage i = (this.data as DResActorARPG).GetBitmap();
                b.ViewboxUnits = System.Windows.Media.BrushMappingMode.Absolute;
                // Direction 0's frame is shown on every update, whatever the dir field holds.
                Rect r = (this.data as DResActorARPG).GetRect(0);
                b.Viewbox = r;
                b.ImageSource = i;

                this.Width = r.Width;
                this.Height = r.Height;
            }
        }
    }
}
