/*
 * Edits the collision rectangle of one animation frame by showing the frame's image on a canvas
 * above a ground line and keeping a draggable overlay and four number boxes in step. Box values
 * are stored relative to the canvas centre and the ground line, and d2v and v2d convert between
 * that form and canvas coordinates. The noValue flag blocks the box-change handlers while code
 * writes all four boxes, so the overlay is rebuilt once from a complete set of values. Nothing is
 * written to data until OK, but the copy buttons write to the other frames at once.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GarneLix.window
{
    /// <summary>
    /// WSetAnimRect.xaml 的交互逻辑
    /// </summary>
    public partial class WSetAnimRect : WToolsBase
    {
        /// <summary>
        /// Frame being edited; its collision rectangle is overwritten only in okBtn_Click and is
        /// skipped by both copy loops.
        /// </summary>
        DAnimRect data;
        /// <summary>
        /// Frame whose settings Button_Click copies; it may be null, and b1 is disabled in that
        /// case.
        /// </summary>
        DAnimRect last;
        List<DAnimRect>[] main;
        List<DAnimRect> animList;
        /// <summary>
        /// Previous mouse position, paired with the current one on each drag update.
        /// </summary>
        Point oldPoint, movePoint;
        /// <summary>
        /// While true, the four value-changed handlers return at once.
        /// </summary>
        bool noValue;
        public WSetAnimRect(DAnimRect data, DAnimRect last,ImageSource pic, List<DAnimRect> list, List<DAnimRect>[] main)
        {
            noValue = false;
            InitializeComponent();
            this.data = data;
            this.last = last;
            this.main = main;
            this.animList = list;
            ImageBrush brush = new ImageBrush();
            brush.ImageSource = pic;
            brush.ViewboxUnits = BrushMappingMode.Absolute;
            // An absolute Viewbox crops the source image to this frame's rectangle in pixels.
            brush.Viewbox = data.getRect();
            image.Fill = brush;
            image.Width = data.width;
            image.Height = data.height;
            b1.IsEnabled = last != null;
            // The window is sized from the frame: twice the image plus fixed margins.
            this.Width = image.Width * 2 + 145;
            this.Height = image.Height * 2 + 100;
        }

        /*设置窗口界面显示完成之后需要显示的内容*/
        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (RV.NowProject.gameType == 1)
            {
                // b3, which copies to every list in main, is shown only for gameType 1.
                b3.Visibility = Visibility.Visible;
            }
        }

        /*碰撞矩形自动设置框发生改动时所触发的事件*/
        private void c1_Click(object sender, RoutedEventArgs e)
        {
            if (c1.IsChecked == true)
            {
                grid.IsEnabled = false;
                // In automatic mode the boxes and the overlay are locked, because rePoint
                // recomputes the rectangle from the image.
                rect.setEnable(false);
            }
            else
            {
                grid.IsEnabled = true;
                rect.setEnable(c2.IsChecked != true);
            }
            rePoint();
        }

        /*重新根据值设置碰撞框的坐标，宽高*/
        private void rePoint()
        {
            Rect realRect;
            //如果使用自动设置框被勾选:根据项目的大小设置碰撞框的位置，大小
            if (c1.IsChecked == true)
            {
                // Width is whole blocks under the image width, at least one, minus 15. For
                // example, blockSize 32 and image width 70 give floor(2.19)=2, so 64-15=49. An
                // image narrower than one block still gets 32-15=17.
                int width = (int)(Math.Max(Math.Floor(image.Width / RV.NowProject.blockSize), 1) * RV.NowProject.blockSize) - 15;
                int height = (int)image.Height;
                if (RV.NowProject.gameType == 1)
                {
                    // For gameType 1 the width keeps the full block multiple, and the height is
                    // half a block. For example, 64 by 16.
                    width = (int)(Math.Max(Math.Floor(image.Width / RV.NowProject.blockSize), 1) * RV.NowProject.blockSize);
                    height = RV.NowProject.blockSize / 2;
                }

                realRect = new Rect();
                realRect.Width = width;
                realRect.Height = height;
                // Centred horizontally on the image.
                realRect.X = Canvas.GetLeft(image) + (image.Width - realRect.Width) / 2;
                if (RV.NowProject.gameType == 0)
                {
                    // For gameType 0 the rectangle is centred vertically on the image. For
                    // gameType 1 its bottom sits on the image's bottom edge. For any other type Y
                    // stays 0.
                    realRect.Y = Canvas.GetTop(image) + (image.Height - realRect.Height) / 2;
                }
                else if (RV.NowProject.gameType == 1)
                {
                    realRect.Y = Canvas.GetTop(image) + (image.Height - realRect.Height);
                }
                Rect vRect = d2v(realRect);
                // Writing four boxes one by one would fire each handler with partly updated
                // values, so the handlers are muted until all four are set.
                noValue = true;
                vx.Value = (int)vRect.X;
                vy.Value = (int)vRect.Y;
                vw.Value = (int)vRect.Width;
                vh.Value = (int)vRect.Height;
                noValue = false;
            }
            else
            {
                Rect vRect = new Rect();
                vRect.Width = (double)vw.Value;
                vRect.Height = (double)vh.Value;
                vRect.X = (double)vx.Value;
                vRect.Y = (double)vy.Value;
                realRect = v2d(vRect);
            }
            rect.init(canvas, realRect);
        }

        /*根据真实区域值计算出虚拟区域值*/
        private Rect d2v(Rect rect)
        {
            Rect v = new Rect();
            v.Width = rect.Width;
            v.Height = rect.Height;
            v.X = rect.X - (canvas.ActualWidth - rect.Width) / 2;
            double centerY = l.Y1;
            v.Y = rect.Y + rect.Height - centerY;
            return v;
        }

        /*根据遮罩层传来的虚拟区域值计算成真实区域值*/
        private Rect v2d(Rect rect)
        {
            Rect v = new Rect();
            v.Width = rect.Width;
            v.Height = rect.Height;
            v.X = rect.X + (canvas.ActualWidth - rect.Width) / 2;
            double centerY = l.Y1;
            v.Y = rect.Y - rect.Height + centerY;
            return v;
        }

        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                oldPoint = e.GetPosition(canvas);
                // Passes the press point as both current and previous position, then shows the
                // overlay's resulting rectangle in the boxes.
                rect.update((int)oldPoint.X, (int)oldPoint.Y, oldPoint.X, oldPoint.Y, true);
                noValue = true;
                Rect v = d2v(rect.nowRect);
                noValue = true;
                vx.Value = (int)v.X;
                vy.Value = (int)v.Y;
                vw.Value = (int)v.Width;
                vh.Value = (int)v.Height;
                noValue = false;
            }
        }

        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                movePoint = e.GetPosition(canvas);
                // Sends the current and previous positions, then stores the current one, so the
                // next move event is paired with this position.
                rect.update((int)movePoint.X, (int)movePoint.Y, oldPoint.X, oldPoint.Y, true);
                oldPoint = e.GetPosition(canvas);
                noValue = true;
                Rect v = d2v(rect.nowRect);
                noValue = true;
                vx.Value = (int)v.X;
                vy.Value = (int)v.Y;
                vw.Value = (int)v.Width;
                vh.Value = (int)v.Height;
                noValue = false;
            }
        }

        /*将碰撞矩黑盒子使用开关被被点击时触发*/
        private void c2_Click(object sender, RoutedEventArgs e)
        {
            if (c2.IsChecked == true)
            {
                // Checking c2 locks the overlay against mouse edits, and unchecking it unlocks the
                // overlay.
                rect.setEnable(false);
            }
            else
            {
                rect.setEnable(true);
            }

        }

        /*输入框发生修改后发生*/
        private void vx_OnValueChanged(iFNumberBox sender)
        {
            if (noValue) return;
            // Any box change rebuilds the whole rectangle from all four boxes and redraws the
            // overlay in canvas coordinates. The other three handlers repeat this.
            Rect rect = new Rect();
            rect.Width = (double)vw.Value;
            rect.Height = (double)vh.Value;
            rect.X = (double)vx.Value;
            rect.Y = (double)vy.Value;
            Rect mrect = v2d(rect);
            this.rect.init(canvas, mrect);
        }

        /*输入框发生修改后发生*/
        private void vy_OnValueChanged(iFNumberBox sender)
        {
            if (noValue) return;
            Rect rect = new Rect();
            rect.Width = (double)vw.Value;
            rect.Height = (double)vh.Value;
            rect.X = (double)vx.Value;
            rect.Y = (double)vy.Value;
            Rect mrect = v2d(rect);
            this.rect.init(canvas, mrect);
        }

        /*输入框发生修改后发生*/
        private void vw_OnValueChanged(iFNumberBox sender)
        {
            if (noValue) return;
            Rect rect = new Rect();
            rect.Width = (double)vw.Value;
            rect.Height = (double)vh.Value;
            rect.X = (double)vx.Value;
            rect.Y = (double)vy.Value;
            Rect mrect = v2d(rect);
            this.rect.init(canvas, mrect);
        }

        /*输入框发生修改后发生*/
        private void vh_OnValueChanged(iFNumberBox sender)
        {
            if (noValue) return;
            Rect rect = new Rect();
            rect.Width = (double)vw.Value;
            rect.Height = (double)vh.Value;
            rect.X = (double)vx.Value;
            rect.Y = (double)vy.Value;
            Rect mrect = v2d(rect);
            this.rect.init(canvas, mrect);
        }

        /*应用并关闭按钮被点击时触发*/
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The collision values come from the boxes in virtual form, which is the same form the
            // window reads back when it opens.
            DAnimRect.ARect oldRect = data.collisionRect;
            oldRect.auto = c1.IsChecked == true;
            data.collisionRect.x = (int)vx.Value;
            data.collisionRect.y = (int)vy.Value;
            data.collisionRect.height = (int)vh.Value;
            data.collisionRect.width = (int)vw.Value;
            Close();
        }

        /*取消并关闭按钮被点击时触发*/
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closes without writing the boxes to data. Changes already copied by b2 or b3 stay in
            // place.
            Close();
        }

        private void canvas_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void WToolsBase_ContentRendered(object sender, EventArgs e)
        {
            // Runs after rendering, because ActualWidth and ActualHeight are needed for the ground
            // line and for centring. They are not yet valid in the constructor.
            rect.init(canvas, new Rect(0, 0, 100, 100));
            l.X1 = 0;
            l.X2 = canvas.ActualWidth;
            // The ground line crosses the canvas 40 pixels above its bottom edge.
            l.Y1 = l.Y2 = canvas.ActualHeight - 40;
            // The image is centred horizontally and its bottom is placed on the ground line, then
            // moved by the frame's dx and dy offsets.
            Canvas.SetLeft(image, (canvas.ActualWidth - image.Width) / 2 + data.dx);
            Canvas.SetTop(image, (l.Y1 - image.Height) + data.dy);

            c1.IsChecked = data.collisionRect.auto;
            if (c1.IsChecked == true)
            {
                grid.IsEnabled = false;
                rect.setEnable(false);
            }
            else
            {
                grid.IsEnabled = true;
                rect.setEnable(c2.IsChecked != true);
            }
            // Loads the stored values into the boxes with the handlers muted. rePoint then draws
            // the overlay from them, or replaces them if auto is set.
            noValue = true;
            vx.Value = (int)data.collisionRect.x;
            vy.Value = (int)data.collisionRect.y;
            vw.Value = (int)data.collisionRect.width;
            vh.Value = (int)data.collisionRect.height;
            noValue = false;
            rePoint();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Loads last's auto flag and rectangle into this window only. data changes only if OK
            // is pressed afterwards. This method reads last without a null check.
            c1.IsChecked = last.collisionRect.auto;
            if (c1.IsChecked == true)
            {
                grid.IsEnabled = false;
                rect.setEnable(false);
            }
            else
            {
                grid.IsEnabled = true;
                rect.setEnable(c2.IsChecked != true);
            }
            noValue = true;
            vx.Value = (int)last.collisionRect.x;
            vy.Value = (int)last.collisionRect.y;
            vw.Value = (int)last.collisionRect.width;
            vh.Value = (int)last.collisionRect.height;
            noValue = false;
            rePoint();
        }

        /*对同一帧中的其他动画启用相同的碰撞矩形设置被点击时触发*/
        private void b2_Click(object sender, RoutedEventArgs e)
        {
            // Copies the values now in the boxes, not the saved ones, into every other frame of
            // animList.
            bool auto = c1.IsChecked == true;
            int x = (int)vx.Value;
            int y = (int)vy.Value;
            int height = (int)vh.Value;
            int width = (int)vw.Value;
            for (int i = 0; i < animList.Count; i++)
            {
                DAnimRect k = animList[i];
                // Frames are matched by reference, so only the object being edited is skipped.
                if(k != data)
                {
                    k.collisionRect.auto = auto;
                    k.collisionRect.x = x;
                    k.collisionRect.y = y;
                    k.collisionRect.height = height;
                    k.collisionRect.width = width;
                }
            }
        }

        private void b3_Click(object sender, RoutedEventArgs e)
        {
            // Same copy as b2_Click, but over every list in main.
            bool auto = c1.IsChecked == true;
            int x = (int)vx.Value;
            int y = (int)vy.Value;
            int height = (int)vh.Value;
            int width = (int)vw.Value;
            for (int i = 0; i < main.Length; i++)
            {
                for (int j = 0; j < main[i].Count; j++)
                {
                    DAnimRect k = main[i][j];
                    if(k != data)
                    {
                        k.collisionRect.auto = auto;
                        k.collisionRect.x = x;
                        k.collisionRect.y = y;
                        k.collisionRect.height = height;
                        k.collisionRect.width = width;
                    }
                }
            }
        }

        /*鼠标左键放开时触发*/
        private void canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Passes the button release on to the overlay.
            rect.up();
        }
    }
}
