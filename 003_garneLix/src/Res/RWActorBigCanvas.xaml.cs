using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GarneLix.Res;
using GarneLix.Root;
using GarneLix.Data;
using GarneLix.window;

namespace GarneLix.Res
{
    /// <summary>
    /// 角色动作的大画布 (ACT)
    /// </summary>
    public partial class RWActorBigCanvas : Window
    {
        public delegate void iFDel();
        public event iFDel onClose;
        public event iFDel updateEllipes;
        RActro res;
        System.Windows.Point plast;
        Ellipse moveE;
        Rectangle MoveR;
        bool isMove = false;
        List<Ellipse> ellipses;
        public RWActorBigCanvas(RActro actor)
        {
            plast = new Point();
            InitializeComponent();
            res = actor;
            ellipses = new List<Ellipse>();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            updateThis();
        }
        public void updateEllipses()
        {
            foreach (Ellipse e in ellipses)
            {
                setEPoint(e);
            }
        }
        public void updateAnim()
        {
            rectPoint(res.nowAnim[res.nowIndex]);
        }
        public void updateThis()
        {
            nowImage.Fill = res.nowImage.Fill;
            if (res.nowAnim == null || res.oldIndex < 0) return;
            rectPoint(res.nowAnim[res.oldIndex]);
            foreach (Ellipse e in ellipses)
            {
                canvas.Children.Remove(e);
            }
            ellipses.Clear();
            DAnimRect d = res.nowAnim[res.oldIndex];

            for (int i = 0; i < d.points.Count; i++)
            {
                Ellipse e = MakerEllipse(d.points[i]);
                setEPoint(e);
                ellipses.Add(e);
                canvas.Children.Add(e);
            }
        }
        private Ellipse MakerEllipse(DAnimRect.APoint point)
        {
            Ellipse e = new Ellipse();
            e.Stroke = Brushes.Red;
            e.StrokeThickness = 2;
            e.Width = 12;
            e.Height = 12;
            e.Tag = point;
            e.Fill = Brushes.Transparent;
            e.MouseDown += E_MouseDown; ;
            Panel.SetZIndex(e, 20);
            return e;
        }
        private void E_MouseDown(object sender, MouseButtonEventArgs e)
        {
            moveE = sender as Ellipse;
        }
        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {

            plast = e.GetPosition(canvas);
        }
        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point now = e.GetPosition(canvas);
                double dx = now.X - plast.X;
                double dy = now.Y - plast.Y;

                if (moveE != null)
                {
                    DAnimRect.APoint p = moveE.Tag as DAnimRect.APoint;
                    p.x += (int)dx;
                    p.y += (int)dy;
                    setEPoint(moveE);
                    int index = res.nowAnim[res.oldIndex].points.IndexOf(p);
                    ListBoxItem i = res.BulletList.Items.GetItemAt(index) as ListBoxItem;
                    i.Content = p.ToString();
                    updateEllipes?.Invoke();
                }
                else if (MoveR != null)
                {
                    res.nowRect.dx += (int)dx;
                    res.nowRect.dy += (int)dy;
                    res.dx.Value = (decimal)res.nowRect.dx;
                    res.dy.Value = (decimal)res.nowRect.dy;
                    RectCavnas(res.oldIndex);
                    isMove = true;

                }
                plast = now;
            }
        }
        private void canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            moveE = null;
            MoveR = null;
            isMove = false;
        }

        private void canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            moveE = null;
            MoveR = null;
            isMove = false;
        }
        private void nowImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MoveR = sender as Rectangle;
        }
        private void setEPoint(Ellipse e)
        {
            DAnimRect.APoint p = e.Tag as DAnimRect.APoint;
            Point cp = RF.CenterPoint(10, 10, canvas.ActualWidth / 2, canvas.ActualHeight - 48);
            Point tp = new Point(cp.X + p.x, cp.Y + p.y);
            Canvas.SetLeft(e, tp.X);
            Canvas.SetTop(e, tp.Y);
        }
        private void RectCavnas(int index)
        {
            if (res.nowAnim == null) return;
            ImageBrush b = nowImage.Fill as ImageBrush;
            b.Viewbox = res.nowAnim[index].getRect();
            rectPoint(res.nowAnim[index]);
        }
        private void rectPoint(DAnimRect anim)
        {
            nowImage.Width = anim.width;
            nowImage.Height = anim.height;
            Canvas.SetLeft(nowImage, (canvas.ActualWidth - anim.width) / 2 + anim.dx);
            Canvas.SetTop(nowImage, canvas.ActualHeight - 48 - anim.height + anim.dy);
        }
        private void rectPoint2(DAnimRect anim)
        {
            lastImage.Width = anim.width;
            lastImage.Height = anim.height;
            Canvas.SetLeft(lastImage, (canvas.ActualWidth - anim.width) / 2 + anim.dx);
            Canvas.SetTop(lastImage, (canvas.ActualHeight - 48 - anim.height) / 2 + anim.dy);
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            updateThis();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WColor d = new WColor((color.Background as SolidColorBrush).Color);
            d.Owner = GetWindow(this);
            if (d.ShowDialog() == true)
            {
                color.Background = d.sColor;
                gd.Background = d.sColor;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            onClose?.Invoke();
        }
    }
}
