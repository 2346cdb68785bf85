/*
 * Dialog that edits one animation frame action. The constructor keeps the result of RP.Copy on the
 * given action, or a new action when none is given. Loaded copies the fields into five groups,
 * each guarded by a checkbox. OK writes every control back into data and closes with DialogResult
 * true, while Cancel closes with false and writes nothing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarneLix.Data;
using Newtonsoft.Json;
using GarneLix.window;
using GarneLix.Root;
using GarneLix.Contrl;

namespace GarneLix.Res
{
    /// <summary>
    /// RWAnimAction.xaml 的交互逻辑
    /// </summary>
    public partial class RWAnimAction : WToolsBase
    {
        /// <summary>
        /// Working action that the dialog edits; the caller reads it after the dialog returns true.
        /// </summary>
        public DResAnimFrame.DResAnimFrameAction data;
        public RWAnimAction(DResAnimFrame.DResAnimFrameAction data, int maxFrame)
        {
            InitializeComponent();
            // A null argument yields a default action instead.
            if (data == null)
            {
                this.data = new DResAnimFrame.DResAnimFrameAction();
            }else
            this.data = RP.Copy(data);
            // Caps the selectable frame index at the frame count passed in by the caller.
            fram.MaxValue = maxFrame;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Any language other than English widens the dialog to 390.
            if(RV.TInfo.language != EnumLAguage.en)
            {
                Width = 390;
            }
            fram.Value = data.index;

            g1C.IsChecked = data.isAtk;
            g1.IsEnabled = data.isAtk;
            g1X.Value = data.AtkX;
            g1Y.Value = data.AtkY;
            g1Width.Value = data.AtkWidth;
            g1Height.Value = data.AtkHeight;

            g2C.IsChecked = data.isFlash;
            g2.IsEnabled = data.isFlash;
            // The color arrays store R, G, B, A at indexes 0 to 3. Color.FromArgb takes alpha
            // first, so index 3 is passed first.
            color.Background = new SolidColorBrush(Color.FromArgb((byte)data.color[3], (byte)data.color[0], (byte)data.color[1], (byte)data.color[2]));
            g2Time.Value = data.flashTime;

            g3C.IsChecked = data.isOpacity;
            g3.IsEnabled = data.isOpacity;
            g3Opacity.Value = data.opacity;
            g3Time.Value = data.opacityTime;

            g4C.IsChecked = data.isZoom;
            g4.IsEnabled = data.isZoom;
            g4Width.Value = data.zoomX;
            g4Height.Value = data.zoomY;
            g4Time.Value = data.zoomTime;

            g5C.IsChecked = data.isActorFlash;
            g5.IsEnabled = data.isActorFlash;
            colorA.Background = new SolidColorBrush(Color.FromArgb((byte)data.actorColor[3], (byte)data.actorColor[0], (byte)data.actorColor[1], (byte)data.actorColor[2]));
            g2TimeA.Value = data.actorFlashTime;

        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Control values are cast to short, so any fractional part is dropped.
            data.index = (short)fram.Value;
            data.isAtk = g1C.IsChecked.Value;
            data.AtkX = (short)g1X.Value;
            data.AtkY = (short)g1Y.Value;
            data.AtkWidth = (short)g1Width.Value;
            data.AtkHeight = (short)g1Height.Value;

            data.isFlash = g2C.IsChecked.Value;
            // Reads the chosen color back from the swatch brush and stores it in the same R, G, B,
            // A index order that Loaded reads.
            var cc = (color.Background as SolidColorBrush).Color;
            data.color[3] = cc.A;
            data.color[0] = cc.R;
            data.color[1] = cc.G;
            data.color[2] = cc.B;
            data.flashTime = (short)g2Time.Value;

            data.isOpacity = g3C.IsChecked.Value;
            data.opacity = (short)g3Opacity.Value;
            data.opacityTime = (short)g3Time.Value;

            data.isZoom = g4C.IsChecked.Value;
            data.zoomX = (short)g4Width.Value;
            data.zoomY = (short)g4Height.Value;
            data.zoomTime = (short)g4Time.Value;

            data.isActorFlash = g5C.IsChecked.Value;
            var cc2 = (colorA.Background as SolidColorBrush).Color;
            data.actorColor[3] = cc2.A;
            data.actorColor[0] = cc2.R;
            data.actorColor[1] = cc2.G;
            data.actorColor[2] = cc2.B;
            data.actorFlashTime = (short)g2TimeA.Value;
            this.DialogResult = true;
        }

        private void g1C_Click(object sender, RoutedEventArgs e)
        {
            // Each group checkbox enables or disables the controls of its group, matching the
            // state that Loaded set.
            g1.IsEnabled = g1C.IsChecked.Value;
        }

        private void g2C_Click(object sender, RoutedEventArgs e)
        {
            g2.IsEnabled = g2C.IsChecked.Value;
        }

        private void g3C_Click(object sender, RoutedEventArgs e)
        {
            g3.IsEnabled = g3C.IsChecked.Value;
        }

        private void g4C_Click(object sender, RoutedEventArgs e)
        {
            g4.IsEnabled = g4C.IsChecked.Value;
        }

        private void color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The picker opens on the current swatch color. GetValueOrDefault treats a null result
            // as false, so the swatch changes only on a confirmed pick.
            WColor w = new WColor((color.Background as SolidColorBrush).Color);
            w.Owner = this;
            bool? t = w.ShowDialog();
            if(t.GetValueOrDefault() == true)
            {
                color.Background = w.sColor;
            }
        }

        private void colorA_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same flow as the flash color, applied to the actor flash swatch.
            WColor w = new WColor((colorA.Background as SolidColorBrush).Color);
            w.Owner = this;
            bool? t = w.ShowDialog();
            if (t.GetValueOrDefault() == true)
            {
                colorA.Background = w.sColor;
            }
        }

        private void g5C_Click(object sender, RoutedEventArgs e)
        {
            g5.IsEnabled = g5C.IsChecked.Value;
        }
    }
}
