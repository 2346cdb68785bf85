/*
 * Shows a draggable frame with eight grab handles around a rectangle on a canvas and turns pointer
 * input into moving or resizing that rectangle. init stores the canvas and rectangle and calls
 * setRect, which sizes and places the control and caches its own and its handles' canvas positions
 * for hit tests. The caller feeds pointer positions to update: while unlocked it checks whether a
 * press lands in the inner area or on a handle and locks a mode, and while locked each call
 * rewrites nowRect for that mode and redraws it. up releases the lock, and setEnable hides the
 * handles and stops new grabs.
 */
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFEditerBorder.xaml 的交互逻辑
    /// </summary>
    public partial class iFEditerBorder : UserControl
    {
        int tempx = 0;

        int tempy = 0;

        /// <summary>
        /// Drag mode while locked: -1 before any grab, 0 moves, and 1 to 8 resize through the
        /// handle at rectP[stype - 1].
        /// </summary>
        int stype = -1;

        /// <summary>
        /// Snapshot of nowRect taken when a handle is grabbed; the resize modes compute from it, so
        /// the edges not being dragged stay where they were at grab time.
        /// </summary>
        Rect tempR;


        /// <summary>
        /// Top-left of the control in canvas coordinates, refreshed by setRect and used for the
        /// inner-area hit test.
        /// </summary>
        Point selfP;

        /// <summary>
        /// Canvas-space top-left of handles r1 to r8; it is null until setRect runs, so update must
        /// not be called before init.
        /// </summary>
        Point[] rectP;

        Canvas nowCanvas;

        /// <summary>
        /// The rectangle being edited, in canvas coordinates; callers read it back after a drag.
        /// </summary>
        public Rect nowRect;

        /// <summary>
        /// True from a grab in update until up is called; while it is true, every update call edits
        /// nowRect.
        /// </summary>
        public bool lockTool = false;

        public bool isEnable = true;

        public iFEditerBorder()
        {
            InitializeComponent();
        }

        public void init(Canvas canvas, Rect rect)
        {
            // Must run before update or setRect, since setRect lays out against nowCanvas and
            // update reads the handle positions that setRect fills.
            nowCanvas = canvas;
            nowRect = rect;

            tempR = nowRect;
            setRect(nowRect);
        }

        public void up()
        {
            lockTool = false;
        }

        /// <summary>
        /// The grab tests use only sx and sy, the resize modes only x and y, and the move mode the
        /// difference between them. Returns true while a drag is locked or when this call starts
        /// one, and false otherwise.
        /// </summary>
        public bool update(int x, int y, double sx, double sy, bool isDown)
        {
            if (lockTool)
            {
                if (stype == 0)
                {
                    // Move shifts by (x - sx, y - sy) and keeps the size; it works from the
                    // current nowRect rather than tempR, so each call adds its own offset.
                    nowRect.X -= sx - x;
                    nowRect.Y -= sy - y;
                    setRect(nowRect);
                }
                else if (stype == 1)
                {
                    // Top-left: the pointer becomes the corner and the size grows by how far it
                    // passed the old corner, so the old right and bottom edges stay put. E.g.
                    // tempR (100,100,50,40) with x=90, y=95 gives dx=10, dy=5 and the rect
                    // (90,95,60,45), whose right edge is still 150.
                    int dx = (int)tempR.X - x;
                    int dy = (int)tempR.Y - y;

                    int sw = (int)tempR.Width + dx;
                    int sh = (int)tempR.Height + dy;

                    nowRect.X = x;
                    nowRect.Y = y;
                    // Width and height are clamped to at least 1, so dragging past the opposite
                    // edge never yields a zero or negative size.
                    if (sw < 1) sw = 1;
                    if (sh < 1) sh = 1;
                    nowRect.Width = sw;
                    nowRect.Height = sh;

                    setRect(nowRect);
                }
                else if (stype == 2)
                {
                    // Left edge: works like the top-left corner but changes only X and Width; Y
                    // and Height come from tempR.
                    int dx2 = (int)tempR.X - x;

                    int sw2 = (int)tempR.Width + dx2;

                    nowRect.X = x;
                    nowRect.Y = tempR.Y;
                    if (sw2 < 1) sw2 = 1;
                    nowRect.Width = sw2;
                    nowRect.Height = tempR.Height;

                    setRect(nowRect);
                }
                else if (stype == 3)
                {
                    //左下
                    int dx3 = (int)tempR.X - x;
                    int sw3 = (int)tempR.Width + dx3;

                    // dy3 is how far the pointer lies below the old bottom edge (tempR.Y +
                    // Height), so the new height ends at the pointer while the top stays fixed.
                    int dy3 = y - ((int)tempR.Height + (int)tempR.Y);
                    int sh3 = (int)tempR.Height + dy3;

                    nowRect.X = x;
                    nowRect.Y = tempR.Y;
                    if (sw3 < 1) sw3 = 1;
                    if (sh3 < 1) sh3 = 1;
                    nowRect.Width = sw3;
                    nowRect.Height = sh3;

                    setRect(nowRect);
                }
                else if (stype == 4)
                {
                    //下边
                    int dy = y - ((int)tempR.Height + (int)tempR.Y);
                    int sh = (int)tempR.Height + dy;

                    nowRect.X = tempR.X;
                    nowRect.Y = tempR.Y;
                    nowRect.Width = tempR.Width;
                    if (sh < 1) sh = 1;
                    nowRect.Height = sh;

                    setRect(nowRect);
                }
                else if (stype == 5)
                {
                    //右下..
                    int dx = x - ((int)tempR.Width + (int)tempR.X);
                    // The right-side modes measure dx past the old right edge, so the left edge
                    // stays at tempR.X; e.g. tempR X 100 and width 50 with x=170 give dx=20 and
                    // width 70.
                    int sw = (int)tempR.Width + dx;

                    int dy = y - ((int)tempR.Height + (int)tempR.Y);
                    int sh = (int)tempR.Height + dy;

                    nowRect.X = tempR.X;
                    nowRect.Y = tempR.Y;
                    if (sw < 1) sw = 1;
                    if (sh < 1) sh = 1;
                    nowRect.Width = sw;
                    nowRect.Height = sh;

                    setRect(nowRect);
                }
                else if (stype == 6)
                {
                    //右边
                    int dx = x - ((int)tempR.Width + (int)tempR.X);
                    int sw = (int)tempR.Width + dx;

                    nowRect.X = tempR.X;
                    nowRect.Y = tempR.Y;
                    if (sw < 1) sw = 1;
                    nowRect.Width = sw;
                    nowRect.Height = tempR.Height;

                    setRect(nowRect);
                }
                else if (stype == 7)
                {
                    //右上...
                    int dx = x - ((int)tempR.Width + (int)tempR.X);
                    int sw = (int)tempR.Width + dx;

                    // Top-right: the top follows the pointer as in mode 1, while the width grows
                    // to the right as in mode 6.
                    int dy = (int)tempR.Y - y;
                    int sh = (int)tempR.Height + dy;

                    nowRect.X = tempR.X;
                    nowRect.Y = y;
                    if (sw < 1) sw = 1;
                    if (sh < 1) sh = 1;
                    nowRect.Width = sw;
                    nowRect.Height = sh;

                    setRect(nowRect);
                }
                else if (stype == 8)
                {
                    //上边
                    int dy = (int)tempR.Y - y;
                    int sh = (int)tempR.Height + dy;

                    nowRect.X = tempR.X;
                    nowRect.Y = y;
                    if (sh < 1) sh = 1;
                    nowRect.Width = tempR.Width;
                    nowRect.Height = sh;

                    setRect(nowRect);
                }

                return true;
            }
            else
            {
                // A new grab needs the control to be visible and enabled and a press (isDown); the
                // inner area is tested first, so it wins over any handle it overlaps.
                if (Visibility == System.Windows.Visibility.Visible && isEnable)
                {
                    //中间
                    if (sx >= selfP.X + 10 && sy >= selfP.Y + 10 && sx < selfP.X + Width - 10 && sy < selfP.Y + Height - 10 && isDown)
                    {
                        // Reached when the press lies inside the control's box inset by 10 on
                        // every side; the move mode starts without taking a tempR snapshot.
                        lockTool = true;
                        stype = 0;
                        return true;
                    }

                    //八边框
                    for (int i = 0; i < rectP.Length; i++)
                    {
                        // Each handle is hit-tested as a 10 by 10 box from its cached top-left;
                        // the first match in r1 to r8 order sets stype and copies nowRect into
                        // tempR.
                        if (sx >= rectP[i].X && sy >= rectP[i].Y && sx < rectP[i].X + 10 && sy < rectP[i].Y + 10 && isDown)
                        {
                            lockTool = true;
                            stype = i + 1;
                            tempR = nowRect;
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public void setRect(Rect r)
        {
            // Draws the frame 2 px outside r: for r (100,100,50,40) the control sits at (98,98)
            // and is 54 by 44.
            Width = r.Width + 4;
            Height = r.Height + 4;

            Canvas.SetLeft(this, r.X - 2);
            Canvas.SetTop(this, r.Y - 2);

            // Forces layout so the new size and position are applied before TranslatePoint reads
            // them; otherwise the cached hit-test points could reflect the previous layout.
            nowCanvas.UpdateLayout();

            selfP = this.TranslatePoint(new Point(0, 0), nowCanvas);

            // A fresh array each call; its r1 to r8 index order is what update maps to stype 1 to
            // 8.
            rectP = new Point[8];
            rectP[0] = r1.TranslatePoint(new Point(0, 0), nowCanvas);
            rectP[1] = r2.TranslatePoint(new Point(0, 0), nowCanvas);
            rectP[2] = r3.TranslatePoint(new Point(0, 0), nowCanvas);
            rectP[3] = r4.TranslatePoint(new Point(0, 0), nowCanvas);
            rectP[4] = r5.TranslatePoint(new Point(0, 0), nowCanvas);
            rectP[5] = r6.TranslatePoint(new Point(0, 0), nowCanvas);
            rectP[6] = r7.TranslatePoint(new Point(0, 0), nowCanvas);
            rectP[7] = r8.TranslatePoint(new Point(0, 0), nowCanvas);
        }

        public void setEnable(bool b)
        {
            // Hidden keeps the handles in layout, so the positions from setRect stay valid;
            // disabling blocks only new grabs in update, and a drag that is already locked
            // continues until up.
            isEnable = b;
            if (b)
            {
                r1.Visibility = System.Windows.Visibility.Visible;
                r2.Visibility = System.Windows.Visibility.Visible;
                r3.Visibility = System.Windows.Visibility.Visible;
                r4.Visibility = System.Windows.Visibility.Visible;
                r5.Visibility = System.Windows.Visibility.Visible;
                r6.Visibility = System.Windows.Visibility.Visible;
                r7.Visibility = System.Windows.Visibility.Visible;
                r8.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                r1.Visibility = System.Windows.Visibility.Hidden;
                r2.Visibility = System.Windows.Visibility.Hidden;
                r3.Visibility = System.Windows.Visibility.Hidden;
                r4.Visibility = System.Windows.Visibility.Hidden;
                r5.Visibility = System.Windows.Visibility.Hidden;
                r6.Visibility = System.Windows.Visibility.Hidden;
                r7.Visibility = System.Windows.Visibility.Hidden;
                r8.Visibility = System.Windows.Visibility.Hidden;
            }
        }

    }
}
