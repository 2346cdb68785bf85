/*
 * Lets the user pick a rectangle on a grid of 24-pixel cells, 19 columns by 15 rows, either by
 * typing X, Y, width and height into number boxes or by dragging on the canvas. Coordinates are
 * relative to the cell under the dark green square at column 9, row 7, so that cell is (0,0) and
 * cells left of or above it are negative. The public num fields hold the result, and both the
 * mouse handlers and the number boxes write them. isUpdate stops a box update made by code from
 * feeding back through the value-changed handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GarneLix.window
{
    /// <summary>
    /// WSelectRect.xaml 的交互逻辑
    /// </summary>
    public partial class WSelectRect : WToolsBase
    {
        Rectangle self;
        Rectangle select;
        public int numX;
        public int numY;
        public int numWidth;
        public int numHeight;
        /// <summary>
        /// Set while code writes the number boxes, so dx_OnValueChanged ignores those changes.
        /// </summary>
        private bool isUpdate;

        private bool isDraw;
        /// <summary>
        /// Anchor cell of a drag, in the same origin-relative coordinates as numX and numY.
        /// </summary>
        private int oldX;
        private int oldY;
        public WSelectRect(int x, int y, int w, int h)
        {
            isUpdate = false;
            isDraw = false;
            oldX = 0;
            oldY = 0;
            InitializeComponent();
            numX = x;
            numY = y;
            numHeight = h;
            numWidth = w;
            
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            isUpdate = true;
            dx.Value = numX;
            dy.Value = numY;
            width.Value = numWidth;
            height.Value = numHeight;
            isUpdate = false;
            drawLine();

            self = new Rectangle();
            self.Fill = Brushes.DarkGreen;
            self.Width = 24;
            self.Height = 24;
            // 216 and 168 are 9 and 7 cells of 24 pixels, which is the origin cell that the
            // selection offsets refer to.
            Canvas.SetLeft(self, 216);
            Canvas.SetTop(self, 168);
            canvas.Children.Add(self);

            select = new Rectangle();
            select.Fill = new SolidColorBrush(Color.FromArgb(125,0xff,0xb2,0x46));
            update();
            canvas.Children.Add(select);
        }

        private void dx_OnValueChanged(Contrl.iFNumberBox sender)
        {
            if(isUpdate)return;
            // Reads all four boxes at once, so this one handler serves a change in any of them.
            numX = (int)dx.Value;
            numY = (int)dy.Value;
            numWidth = (int)width.Value;
            numHeight = (int)height.Value;
            update();
        }

        private void update()
        {
            // select is created in Loaded, so value changes raised before then are ignored here.
            if(select == null) return;
            select.Width = numWidth * 24;
            select.Height = numHeight * 24;
            Canvas.SetLeft(select, (numX + 9) * 24);
            Canvas.SetTop(select, (numY + 7) * 24);
        }

        private void drawLine()
        {
            int waight = 19;
            int height = 15;
            for (int i = 0; i < waight; i++)
            {
                Line lin = makrALine(new Point(24 * i, 0), new Point(24 * i, 24 * height));
                canvas.Children.Add(lin);
            }
            for (int i = 0; i < height; i++)
            {
                Line lin = makrALine(new Point(0, 24 * i), new Point(24 * waight, 24 * i));
                canvas.Children.Add(lin);
            }
        }
        private Line makrALine(Point p1,Point p2)
        {
            Line lin = new Line();
            lin.Stroke = Brushes.Gray;
            lin.StrokeThickness = 1;
            lin.X1 = p1.X;
            lin.Y1 = p1.Y;
            lin.X2 = p2.X;
            lin.Y2 = p2.Y;
            // A high Z-index keeps the grid lines above the origin square and the selection fill.
            Panel.SetZIndex(lin, 99999990);
            return lin;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDraw)
            {
                Point p = e.GetPosition(canvas);
                int x = (int)(p.X / 24);
                int y = (int)(p.Y / 24);
                // Converts the anchor back to absolute cell column and row so it can be compared
                // with the pointer cell.
                int ox = oldX + 9;
                int oy = oldY + 7;
                if (x >= ox)
                {
                    numX = oldX;
                    numWidth = x - (ox) + 1;
                }
                else
                {
                    // Dragging left of the anchor makes the pointer cell the left edge. For
                    // example, anchor column 9 (numX 0) and pointer column 6 give numX -3 and
                    // width 4, covering columns 6 to 9.
                    numX = x - 9;
                    numWidth = (ox) - x + 1;
                }
                if (y >= oy)
                {
                    numY = oldY;
                    numHeight = y - oy + 1;
                }
                else
                {
                    numY = y - 7;
                    numHeight = oy - y + 1;
                }
                update();
            }
        }

        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                isDraw = true;
                Point p = e.GetPosition(canvas);
                int x = (int)(p.X / 24);
                int y = (int)(p.Y / 24);
                numX = x - 9;
                numY = y - 7;
                numWidth = 1;
                numHeight = 1;
                oldX = numX;
                oldY = numY;
                update();
            }
        }

        private void canvas_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isDraw = false;

            // Pushes the dragged rectangle into the boxes with isUpdate set, so the change handler
            // does not read them back.
            isUpdate = true;
            dx.Value = numX;
            dy.Value = numY;
            width.Value = numWidth;
            height.Value = numHeight;
            isUpdate = false;
        }
    }
}
