/*
 * Wraps a ZoomableCanvas that is added to a parent canvas and holds child UBase controls in ctrls.
 * Its position, Z order and opacity properties write straight through to that canvas. Unless it is
 * built as a control, the viewport accepts drag and drop. Entering turns the background green and
 * disables the children, and leaving or dropping restores the orange tint and re-enables them.
 * While dragging, the shared drop preview follows the pointer, or the drop is refused for some
 * drop types. A drop hands the event, the children and this viewport's data to cui.DropIn.
 */
using GarneLix.Root;
using GarneLix.SelfUI.Data;
using GarneLix.window;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GarneLix.SelfUI.ctrl
{
    public class UViewport : UBase
    {
        /// <summary>
        /// The viewport's own canvas; dispose removes it from zc.
        /// </summary>
        public ZoomableCanvas canvas;
        private ZoomableCanvas zc;
        private CUIUI cui;
        private double x = 0;
        private double y = 0;
        private int z = 0;
        public override event iFDelegate onDown;
        /// <summary>
        /// Child controls placed inside this viewport; they are disabled during a drag and
        /// re-enabled on leave or drop.
        /// </summary>
        public List<UBase> ctrls;
        //继承属性的重载
        public int Width { get => (int)canvas.Width; set => canvas.Width = value; }
        public int Height { get => (int)canvas.Height; set => canvas.Height = value; }
        /// <summary>
        /// Setting X or Y moves the canvas at once through the attached Canvas.Left and Canvas.Top
        /// properties.
        /// </summary>
        public override double X { get => x; set { x = value; Canvas.SetLeft(canvas, x);  } }
        public override double Y { get => y; set { y = value; Canvas.SetTop(canvas, y);  } }
        public override double Opacity { get => canvas.Opacity; set { canvas.Opacity = value; } }
        public override Size Size { get => new Size(canvas.Width, canvas.Height); }
        public override Rect Rect { get => new Rect(X, Y, Width, Height); }
        public override int Z { get => z; set { z = value; Panel.SetZIndex(canvas, z); } }

        public UViewport(ZoomableCanvas zc,int width,int height,CUIUI ui,bool isCtrl = false)
        {
            this.zc = zc;
            ctrls = new List<UBase>();
            cui = ui;
            //初始化画布
            canvas = new ZoomableCanvas();
            //初始化背景
            canvas.Width = width;
            canvas.Height = height;
            // Only a non-control viewport becomes a drop target; a control viewport just gets a
            // faint purple tint.
            if (!isCtrl)
            {
                canvas.AllowDrop = true;
                // Orange at alpha 75 of 255 is the idle colour; the drag handlers switch to green
                // and back.
                canvas.Background = new SolidColorBrush(Color.FromArgb(75, 255, 125, 0));
                canvas.Drop += Canvas_Drop;
                canvas.DragOver += Canvas_DragOver;
                canvas.DragEnter += Canvas_DragEnter;
                canvas.DragLeave += Canvas_DragLeave;
            }
            else
            {
                canvas.Background = new SolidColorBrush(Color.FromArgb(30, 128, 0, 128));
            }
            canvas.MouseDown += Canvas_MouseDown;
            zc.Children.Add(canvas);
        }

        private void Canvas_DragLeave(object sender, DragEventArgs e)
        {
            // Marking the event handled stops an enclosing drop target from also reacting to it.
            e.Handled = true;
            canvas.Background = new SolidColorBrush(Color.FromArgb(75, 255, 125, 0));
            for (int i =0; i < ctrls.Count; i++)
            {
                ctrls[i].setEnable();
            }
        }

        private void Canvas_DragEnter(object sender, DragEventArgs e)
        {
            e.Handled = true;
            // Children are disabled so they do not take the drag away from the viewport while it
            // is over them.
            canvas.Background = new SolidColorBrush(Color.FromArgb(75, 0, 255, 0));
            for (int i = 0; i < ctrls.Count; i++)
            {
                ctrls[i].setEnable(false);
            }
        }

        private void Canvas_DragOver(object sender, DragEventArgs e)
        {
            e.Handled = true;
            // For these drop types the cursor shows no-drop and the preview is not moved.
            if (cui.dropType == 7 || cui.dropType == 4 || cui.dropType == 6)
            {
                //以上控件不允许出现在ViewPort下
                e.Effects = DragDropEffects.None;
            }
            else
            {
                //显示placeImage
                Point p = e.GetPosition(zc);
                if (cui.dropImage != null)
                {
                    // The preview is placed 10 px up and to the left of the pointer, in the parent
                    // canvas's coordinates.
                    cui.dropImage.X = p.X - 10;
                    cui.dropImage.Y = p.Y - 10;
                }
            }
        }

        private void Canvas_Drop(object sender, DragEventArgs e)
        {
            e.Handled = true;
            for (int i = 0; i < ctrls.Count; i++)
            {
                ctrls[i].setEnable();
            }
            // Before inserting, the viewport's Z is raised to the level stored in its data.
            Z = data.level;
            canvas.Background = new SolidColorBrush(Color.FromArgb(75, 255, 125, 0));
            // The new control is placed into this viewport's canvas and added both to ctrls and to
            // the data's own child list.
            cui.DropIn(e, ctrls, canvas, (data as DUIView).ctrls, data as DUIView, data.key);
            if (cui.dropImage != null)
            {
                // Moving the preview to 9999 puts it out of view until the next drag.
                cui.dropImage.X = 9999;
                cui.dropImage.Y = 9999;
            }
        }
        //裁剪遮罩
        public void setClip(int type)
        {
            if (type == 0)
            {
                // The clip uses the current size only, so it is not updated if Width or Height
                // change later; type 0 gives a rectangle and any other value an ellipse inside the
                // same bounds.
                RectangleGeometry rt = new RectangleGeometry(new Rect(0, 0, Width, Height));
                canvas.Clip = rt;
            }
            else
            {
                EllipseGeometry ep = new EllipseGeometry(new Rect(0, 0, Width, Height));
                canvas.Clip = ep;
            }
        }
        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Only a left-button press is reported, with the viewport as sender.
                onDown?.Invoke(this, e);
            }
        }


        public override void dispose()
        {
            // Child controls are not disposed here; only the viewport's canvas is removed from its
            // parent.
            zc.Children.Remove(canvas);
        }
    }
}
