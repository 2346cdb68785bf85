/*
 * A WPF color-picker dialog that keeps one selected color in step across a hue/saturation image, a
 * lightness strip, HLS and RGB sliders with numeric boxes, and a preview swatch. Mouse input on
 * the image reads the pixel under the cursor as a base color at mid lightness, and CalColor blends
 * that toward black or white by the strip position. Slider edits go through Hls_ValueChanged or
 * Rgb_ValueChanged, which convert between the two models with Rgb2Hls and Hls2Rgb and use
 * IsSliderChange to stop nested slider events from recomputing. Setting SelectedColor repositions
 * pickers and sliders, and OK copies the result into sColor.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.ComponentModel;
using System.Net.Cache;
using System.Media;
using System.Runtime.CompilerServices;

namespace GarneLix.window
{
    /// <summary>
    /// WColor.xaml 的交互逻辑
    /// </summary>
    public partial class WColor : WToolsBase
    {
        
        /// <summary>
        /// Assigned only in okBtn_Click, so it stays unset when the dialog is cancelled.
        /// </summary>
        public SolidColorBrush sColor;

        /// <summary>
        /// Holds hue in degrees (0 to 360) with lightness and saturation as fractions from 0 to 1,
        /// the ranges Rgb2Hls produces and Hls2Rgb expects.
        /// </summary>
        private struct HlsColor
        {
            public double H;
            public double L;
            public double S;
            [MethodImpl(MethodImplOptions.NoInlining)] public HlsColor(double h, double l, double s)
            {
                this.H = h;
                this.L = l;
                this.S = s;
            }
        }

        private bool IsMouseDownHs;
        private bool IsMouseDownL;
        /// <summary>
        /// Set while a slider handler writes other sliders, so the ValueChanged events those writes
        /// raise return without recomputing the color.
        /// </summary>
        private bool IsSliderChange;
        /// <summary>
        /// Base color at lightness 0.5 for the current hue and saturation; CalColor derives the
        /// final color from it and _lValue.
        /// </summary>
        private Color _hsValue;
        /// <summary>
        /// Lightness as a fraction; at 0.5 CalColor returns _hsValue unchanged.
        /// </summary>
        private double _lValue = 0.5;
        private Color selectedColor;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WColor(Color color)
        {
            InitializeComponent();
            // Goes through the property setter so pickers, sliders and preview are positioned for
            // the starting color.
            SelectedColor = color;
        }

        public System.Windows.Media.Color SelectedColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return selectedColor; }

            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                // Equal colors skip the refresh. UpdateLocation runs first because it sets
                // _hsValue, _lValue and the strip gradient from the new color.
                if (selectedColor != value)
                {
                    selectedColor = value;
                    UpdateLocation();
                    UpdateSlider();
                    UpdatePreview();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Hs_MouseDown(object sender, MouseButtonEventArgs e)
        {
            HsSetter();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HsCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                HsSetter();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void L_MouseDown(object sender, MouseButtonEventArgs e)
        {
            LSetter();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                LSetter();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Hls_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMouseDownHs)
            {
                HsSetter();
            }
            else if (IsMouseDownL)
            {
                LSetter();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Hls_MouseUp(object sender, MouseButtonEventArgs e)
        {
            IsMouseDownHs = false;
            IsMouseDownL = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HsSetter()
        {
            try
            {
                // Clamps the cursor to 0–199 so the 1×1 crop below asks for a pixel inside the
                // image; any exception from the crop is swallowed by the empty catch.
                double xPos = Math.Max(0, Math.Min(199, Mouse.GetPosition(HsCanvas).X));
                double yPos = Math.Max(0, Math.Min(199, Mouse.GetPosition(HsCanvas).Y));
                byte[] pixels = new byte[4];
                CroppedBitmap cb = new CroppedBitmap(HsImage.Source as BitmapSource, new Int32Rect((int)xPos, (int)yPos, 1, 1));
                cb.CopyPixels(pixels, 4, 0);
                // The copied bytes are read as blue, green, red order, so index 2 is red and index
                // 0 is blue.
                _hsValue = Color.FromRgb(pixels[2], pixels[1], pixels[0]);
                // The 3-pixel offset centres the picker marker on the clicked point.
                HsPicker.SetValue(Canvas.LeftProperty, xPos - 3);
                HsPicker.SetValue(Canvas.TopProperty, yPos - 3);
                // Maps position linearly: x 0 gives hue 0, x 199 gives 360, x 99.5 gives 180; y 0
                // gives saturation 100 and y 199 gives 0.
                HueSlider.Value = xPos * 360 / 199;
                SaturationSlider.Value = 100 - yPos * 100 / 199;
                // The strip gradient is rebuilt from the new base color before CalColor blends it
                // with the current lightness.
                RefreshLSetter();
                CalColor();
            }
            catch
            { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LSetter()
        {
            try
            {
                // The strip uses a 0–200 range, so Top 50 gives slider 25 and _lValue 0.25.
                double Top = Math.Max(0, Math.Min(200, Mouse.GetPosition(LCanvas).Y));
                LPicker.SetValue(Canvas.TopProperty, Top - 3);
                LuminanceSlider.Value = Top * 100 / 200;
                _lValue = Math.Min(1, Math.Max(0, Top / 200));
                CalColor();
            }
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshLSetter()
        {
            // Runs from bottom (0,1) to top (0,0), so white is at the bottom, the base color in
            // the middle and black at the top, matching LSetter where y 0 gives lightness 0.
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush
                {StartPoint = new Point(0, 1), EndPoint = new Point(0, 0), };

            linearGradientBrush.GradientStops.Add(new GradientStop(Colors.White, 0));
            linearGradientBrush.GradientStops.Add(new GradientStop(_hsValue, 0.5));
            linearGradientBrush.GradientStops.Add(new GradientStop(Colors.Black, 1));
            LImage.Background = linearGradientBrush;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalColor()
        {
            // Below 0.5 each channel is scaled toward black by 2·L: red 200 at L 0.25 gives 100.
            // Above it each channel moves toward 255: red 200 at L 0.75 gives 200 + 2·55·0.25 =
            // 227.5, truncated to 227 by the byte cast.
            if (_lValue < 0.5)
            {
                selectedColor = Color.FromRgb(
                (byte)(_hsValue.R * 2 * _lValue),
                (byte)(_hsValue.G * 2 * _lValue),
                (byte)(_hsValue.B * 2 * _lValue));
            }
            else
            {
                selectedColor = Color.FromRgb(
                (byte)(_hsValue.R + 2 * (255 - _hsValue.R) * (_lValue - 0.5)),
                (byte)(_hsValue.G + 2 * (255 - _hsValue.G) * (_lValue - 0.5)),
                (byte)(_hsValue.B + 2 * (255 - _hsValue.B) * (_lValue - 0.5)));
            }
            // The blend yields an opaque color, so alpha is taken from the opacity slider.
            selectedColor.A = (byte)OpacitySlider.Value;
            RedSlider.Value = selectedColor.R;
            GreenSlider.Value = selectedColor.G;
            BlueSlider.Value = selectedColor.B;
            UpdatePreview();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdatePreview()
        {
            Preview.Background = new SolidColorBrush(selectedColor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLocation()
        {
            // Converts the color back to picker positions: hue 180 gives Left 99.5, saturation 1
            // gives Top 0, and lightness multiplies 199 for the strip marker.
            HlsColor hlsColor = Rgb2Hls(selectedColor);
            double Left = 199 * hlsColor.H / 360;
            double Top1 = 199 - 199 * hlsColor.S;
            double Top2 = 199 * hlsColor.L;
            HsPicker.SetValue(Canvas.LeftProperty, Left - 3);
            HsPicker.SetValue(Canvas.TopProperty, Top1 - 3);
            LPicker.SetValue(Canvas.TopProperty, Top2 - 3);
            // Rebuilding the base color at lightness 0.5 lets a later CalColor with the same
            // _lValue land near the same color.
            _hsValue = Hls2Rgb(new HlsColor(hlsColor.H, 0.5, hlsColor.S));
            _lValue = hlsColor.L;
            RefreshLSetter();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateSlider()
        {
            HlsColor hlsColor = Rgb2Hls(selectedColor);
            HueSlider.Value = hlsColor.H;
            LuminanceSlider.Value = hlsColor.L * 100;
            SaturationSlider.Value = hlsColor.S * 100;
            RedSlider.Value = selectedColor.R;
            GreenSlider.Value = selectedColor.G;
            BlueSlider.Value = selectedColor.B;
            OpacitySlider.Value = selectedColor.A;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Hls_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips both mouse-drag states and nested calls raised by this handler's own slider
            // writes.
            if (!IsMouseDownHs && !IsMouseDownL && !IsSliderChange)
            {
                IsSliderChange = true;
                HlsColor hlsColor = new HlsColor(HueSlider.Value,
                    LuminanceSlider.Value / 100, SaturationSlider.Value / 100);
                // Hls2Rgb returns an opaque color, so the opacity slider's alpha replaces it on
                // the next line.
                selectedColor = Hls2Rgb(hlsColor);
                selectedColor.A = (byte)OpacitySlider.Value;
                // Only the picker for the slider that changed is moved; the others keep their
                // place.
                switch (((Slider)sender).Name)
                {
                    case "HueSlider":
                        HsPicker.SetValue(Canvas.LeftProperty, HueSlider.Value * 199 / 360 - 3);
                        break;
                    case "LuminanceSlider":
                        LPicker.SetValue(Canvas.TopProperty, LuminanceSlider.Value * 199 / 100 - 3);
                        break;
                    case "SaturationSlider":
                        // Saturation 100 gives 199 − (199 + 3) = −3, the top edge minus the marker
                        // offset; saturation 0 gives 196.
                        HsPicker.SetValue(Canvas.TopProperty, 199 - (SaturationSlider.Value * 199 / 100 + 3));
                        break;
                }
                HueV.Value = (decimal)HueSlider.Value;
                LuminanceV.Value = (decimal)LuminanceSlider.Value;
                satV.Value = (decimal)SaturationSlider.Value;
                rV.Value = (decimal)(RedSlider.Value);
                gV.Value = (decimal)(GreenSlider.Value);
                bV.Value = (decimal)(BlueSlider.Value);
                // These writes raise Rgb_ValueChanged, which returns at once because
                // IsSliderChange is still true.
                RedSlider.Value = selectedColor.R;
                GreenSlider.Value = selectedColor.G;
                BlueSlider.Value = selectedColor.B;
                // Keeps the base color and lightness in step so later mouse moves on the strip
                // blend from the slider-chosen hue and saturation.
                _hsValue = Hls2Rgb(new HlsColor(hlsColor.H, 0.5, hlsColor.S));
                _lValue = hlsColor.L;
                RefreshLSetter();
                UpdatePreview();
                IsSliderChange = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Hls_v_OnValueChanged(iFNumberBox sender)
        {
           // The slider's own ValueChanged handler then recomputes the color; the numeric boxes
           // only forward values.
           HueSlider.Value = (double)HueV.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LuminanceV_OnValueChanged(iFNumberBox sender)
        {
            LuminanceSlider.Value = (double)LuminanceV.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void satV_OnValueChanged(iFNumberBox sender)
        {
            SaturationSlider.Value = (double)satV.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Rgb_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!IsMouseDownHs && !IsMouseDownL && !IsSliderChange)
            {
                IsSliderChange = true;
                // Slider values are truncated to bytes, so 127.9 becomes 127.
                selectedColor = Color.FromArgb((byte)OpacitySlider.Value, (byte)RedSlider.Value,
                    (byte)GreenSlider.Value, (byte)BlueSlider.Value);
                HlsColor hlsColor = Rgb2Hls(selectedColor);
                HueSlider.Value = hlsColor.H;
                LuminanceSlider.Value = hlsColor.L * 100;
                SaturationSlider.Value = hlsColor.S * 100;
                HueV.Value = (decimal)HueSlider.Value;
                LuminanceV.Value = (decimal)LuminanceSlider.Value;
                satV.Value = (decimal)SaturationSlider.Value;
                rV.Value = (decimal)(RedSlider.Value);
                gV.Value = (decimal)(GreenSlider.Value);
                bV.Value = (decimal)(BlueSlider.Value);
                oV.Value = (decimal)(OpacitySlider.Value);
                // Runs inside the IsSliderChange guard, so its picker and gradient updates do not
                // re-enter the HLS handler's work.
                UpdateLocation();
                UpdatePreview();
                IsSliderChange = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void rV_OnValueChanged(iFNumberBox sender)
        {
            RedSlider.Value = (double)rV.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void gV_OnValueChanged(iFNumberBox sender)
        {
            GreenSlider.Value = (double)gV.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void bV_OnValueChanged(iFNumberBox sender)
        {
            BlueSlider.Value = (double)bV.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void oV_OnValueChanged(iFNumberBox sender)
        {
            OpacitySlider.Value = (double)oV.Value;
        }

        /// <summary>
        /// Rgb2Hsl
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private HlsColor Rgb2Hls(Color rgbColor)
        {
            HlsColor hlsColor = new HlsColor();
            double r = (double)rgbColor.R / 255;
            double g = (double)rgbColor.G / 255;
            double b = (double)(rgbColor.B) / 255;
            double a = (double)rgbColor.A / 255;
            double M1 = Math.Min(r, Math.Min(g, b));
            double M2 = Math.Max(r, Math.Max(g, b));
            double C = M2 - M1;
            // Gray input has no hue; it gets hue 0, saturation 0 and lightness equal to the shared
            // channel value.
            if (M2 == M1)
            {
                hlsColor.H = 0;
                hlsColor.S = 0;
                hlsColor.L = M2;
            }
            else
            {
                hlsColor.L = (M1 + M2) / 2;
                if (hlsColor.L < 0.5)
                {
                    // Saturation is the channel spread divided by the distance to the nearer end
                    // of the lightness range: pure red (1,0,0) has L 0.5 and S 1 / (2 − 1) = 1.
                    hlsColor.S = C / (M2 + M1);
                }
                else
                {
                    hlsColor.S = C / (2 - M2 - M1);
                }
                // Each test overwrites the last, so when two channels tie for maximum the later
                // one decides the hue sector.
                if (r == M2) hlsColor.H = (g - b) / C;
                if (g == M2) hlsColor.H = 2 + (b - r) / C;
                if (b == M2) hlsColor.H = 4 + (r - g) / C;

                hlsColor.H = hlsColor.H * 60;
                // Negative results come from the red sector: (255,0,128) gives about −30 degrees,
                // wrapped to 330.
                if (hlsColor.H < 0)
                    hlsColor.H += 360;
            }
            return hlsColor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Color Hls2Rgb(HlsColor hlsColor)
        {
            double r = 0, g = 0, b = 0;
            if (hlsColor.S == 0)
            {
                r = hlsColor.L;
                g = hlsColor.L;
                b = hlsColor.L;
            }
            else
            {
                double M2;
                // M2 is the highest channel value and M1 the lowest, both derived from lightness
                // and saturation.
                if (hlsColor.L < 0.5)
                {
                    M2 = hlsColor.L * (1 + hlsColor.S);
                }
                else
                {
                    M2 = hlsColor.L + hlsColor.S - hlsColor.L * hlsColor.S;
                }
                double M1 = 2 * hlsColor.L - M2;
                // Red, green and blue sample the hue a third of a turn apart; for H 0, L 0.5, S 1
                // this gives M2 1 and M1 0, and SetColor yields red 1, green 0, blue 0.
                double h = hlsColor.H / 360;
                double t1 = h + 1d / 3;
                r = SetColor(M2, M1, t1);
                double t2 = h;
                g = SetColor(M2, M1, t2);
                double t3 = h - 1d / 3;
                b = SetColor(M2, M1, t3);
            }
            // Fractions are truncated when cast to bytes and the result is always opaque.
            return Color.FromRgb((byte)(r * 255), (byte)(g * 255), (byte)(b * 255));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double SetColor(double t1, double t2, double t3)
        {
            // t1 is the high value, t2 the low value and t3 the hue position; this wraps the
            // position into 0 to 1.
            if (t3 < 0) t3 += 1;
            if (t3 > 1) t3 -= 1;
            double r = 0;
            // Piecewise: rises from low to high over the first sixth, stays high up to one half,
            // falls back to low by two thirds, then stays low.
            if (6 * t3 < 1)
            {
                r = t2 + (t1 - t2) * 6 * t3;
            }
            else if (2 * t3 < 1)
            {
                r = t1;
            }
            else if (3 * t3 < 2)
            {
                r = t2 + (t1 - t2) * (2d / 3 - t3) * 6;
            }
            else
            {
                r = t2;
            }
            return r;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Notify(string propName)
        {
            // Skips raising when nothing has subscribed.
            if (this.PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propName));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
           // Setting DialogResult closes a window shown with ShowDialog and makes that call return
           // false.
           this.DialogResult = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            // Built from the final selectedColor, including the alpha set from the opacity slider.
            sColor = new SolidColorBrush(selectedColor);
        }
    }
}
