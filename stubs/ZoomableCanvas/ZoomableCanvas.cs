// Replaces System.Windows.Controls.ZoomableCanvas of the ZoomableCanvas library: a Canvas that shows its children
// scaled by Scale. Children keep their unscaled Left/Top and sizes, and mouse positions taken on the canvas are unscaled too.
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class ZoomableCanvas : Canvas
    {
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(
            nameof(Scale), typeof(double), typeof(ZoomableCanvas),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, OnScaleChanged));

        private readonly ScaleTransform scale = new ScaleTransform(1, 1);

        public ZoomableCanvas()
        {
            RenderTransform = scale;
        }

        public double Scale
        {
            get => (double)GetValue(ScaleProperty);
            set => SetValue(ScaleProperty, value);
        }

        private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zc = (ZoomableCanvas)d;
            zc.scale.ScaleX = zc.scale.ScaleY = (double)e.NewValue;
        }

        // The area the canvas takes in its parent, in the unscaled units of its children.
        private Rect Unscaled => new Rect(0, 0, RenderSize.Width / Scale, RenderSize.Height / Scale);

        protected override void OnRender(DrawingContext dc)
        {
            if (Background != null)
                dc.DrawRectangle(Background, null, Unscaled);
        }

        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            return ClipToBounds ? new RectangleGeometry(Unscaled) : base.GetLayoutClip(layoutSlotSize);
        }
    }
}
