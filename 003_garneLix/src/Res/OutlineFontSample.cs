using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace GarneLix.Res
{
    /// <summary>
    /// 描边文字
    /// </summary>
    public class OutlineFontSample : FrameworkElement
    {
        static DependencyProperty P<T>(string name, T def)
        {
            return DependencyProperty.Register(name, typeof(T), typeof(OutlineFontSample),
                new FrameworkPropertyMetadata(def, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));
        }
        public static readonly DependencyProperty TextProperty = P("Text", "");
        public static readonly DependencyProperty FillProperty = P<Brush>("Fill", Brushes.Black);
        public static readonly DependencyProperty StrokeProperty = P<Brush>("Stroke", null);
        public static readonly DependencyProperty StrokeThicknessProperty = P("StrokeThickness", 1d);
        public static readonly DependencyProperty FontFamilyProperty = P("FontFamily", SystemFonts.MessageFontFamily);
        public static readonly DependencyProperty FontSizeProperty = P("FontSize", SystemFonts.MessageFontSize);
        public static readonly DependencyProperty FontWeightProperty = P("FontWeight", FontWeights.Normal);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Brush Fill { get => (Brush)GetValue(FillProperty); set => SetValue(FillProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
        public FontFamily FontFamily { get => (FontFamily)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontWeight FontWeight { get => (FontWeight)GetValue(FontWeightProperty); set => SetValue(FontWeightProperty, value); }

        FormattedText format()
        {
            return new FormattedText(Text ?? "", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyles.Normal, FontWeight, FontStretches.Normal), FontSize, Fill,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            FormattedText t = format();
            return new Size(t.WidthIncludingTrailingWhitespace + StrokeThickness, t.Height + StrokeThickness);
        }

        protected override void OnRender(DrawingContext dc)
        {
            Geometry g = format().BuildGeometry(new Point(StrokeThickness / 2, StrokeThickness / 2));
            dc.DrawGeometry(Fill, Stroke == null ? null : new Pen(Stroke, StrokeThickness), g);
        }
    }
}
