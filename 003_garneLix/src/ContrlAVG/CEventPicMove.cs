/*
 * Edits one picture-move event in a WPF panel: setData copies the event's string args into the
 * form controls and applies them to the preview sprite, and each control handler writes its new
 * value back into data.args and updates the sprite. The isInit flag is raised while controls are
 * filled by code, so their change handlers return early instead of writing half-loaded values
 * back. Position is either literal numbers or value ids looked up through RF.FindValue, and
 * setPicXY resolves both forms onto the sprite. Lock and link flags live in the canvas's current
 * region, in picSet keyed by picture number minus one; a set link flag copies position args to
 * every other event in the shared list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using GarneLix.SelfUI.ctrl;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// EventPicMove.xaml 的交互逻辑
    /// </summary>
    public partial class EventPicMove : UserControl
    {
        /// <summary>
        /// Stays null when the picture passed to setData is not a USprite; every sprite update is
        /// then skipped.
        /// </summary>
        private USprite sp = null;
        private DEvent data;
        /// <summary>
        /// The events passed in with this one; linked position changes are copied across them, and
        /// the image click deletes them all.
        /// </summary>
        private System.Collections.Generic.List<DEvent> events;
        /// <summary>
        /// True while controls are filled by code; each handler checks it first, so programmatic
        /// value changes do not write back into data.args.
        /// </summary>
        private bool isInit;

        public EventPicMove()
        {
            // Raised before InitializeComponent so that any handler triggered while the XAML
            // controls are built returns before touching data, which is still null.
            isInit = true;
            InitializeComponent();
        }

        /// <summary>
        /// Args layout: 0 picture number, 1 time, 2 wait flag, 3 anchor flag, 4 position mode, 5
        /// and 6 X and Y or value ids, 7 and 8 zoom percent, 9 opacity out of 255, 10 angle, 11
        /// mirror flag. At least 12 entries are read, and args 0, 1 and 5 to 10 must parse as int.
        /// </summary>
        public void setData(DEvent data, UBase pic,System.Collections.Generic.List<DEvent> events)
        {
            isInit = true;
            sp = pic as USprite;
            this.data = data;
            this.events = events;
            id.Text = data.args[0];
            time.Value = int.Parse(data.args[1]);
            // Stored inverted: "T" leaves the box unchecked and any other text checks it;
            // wait_Click writes the same inverse.
            wait.IsChecked = data.args[2] != "T";

            // Text other than "T" or "F" leaves both anchor radio buttons unchecked.
            wr1.IsChecked = data.args[3] == "T";
            wr2.IsChecked = data.args[3] == "F";

            // Checking wsr1 or wsr2 here fires wsr1_Checked, which only toggles which inputs are
            // enabled, because isInit is still true.
            if (data.args[4] == "T")
            {
                wsr1.IsChecked = true;
                wv1.Value = int.Parse(data.args[5]);
                wv2.Value = int.Parse(data.args[6]);
            }
            else
            {
                wsr2.IsChecked = true;
                // In id mode args 5 and 6 are value ids, and the pickers get whatever the lookup
                // returns for them.
                wl1.init(RF.FindValue(int.Parse(data.args[5])));
                wl2.init(RF.FindValue(int.Parse(data.args[6])));
            }

            sv1.Value = int.Parse(data.args[7]);
            sv2.Value = int.Parse(data.args[8]);
            ov.Value = int.Parse(data.args[9]);
            av.Value = int.Parse(data.args[10]);
            // Same inverted encoding as wait: "F" means checked and a mirrored sprite.
            mirror.IsChecked = data.args[11] == "F";

            // Runs while isInit is still true, yet its link propagation and list refresh still
            // happen.
            setPicXY();
            if (sp != null)
            {
                // "F" in args[3] puts the anchor at 0.5 on both axes, anything else at 0. Example:
                // args[7] "150" gives ZoomX 1.5, and args[9] "128" gives Opacity 128/255, about
                // 0.502.
                sp.Yx = (wr2.IsChecked == true) ? 0.5 : 0;
                sp.Yy = (wr2.IsChecked == true) ? 0.5 : 0;
                sp.ZoomX = double.Parse(data.args[7]) / 100.0;
                sp.ZoomY = double.Parse(data.args[8]) / 100.0;
                sp.Opacity = double.Parse(data.args[9]) / 255.0;
                sp.Angle = double.Parse(data.args[10]);
                sp.Mirror = (data.args[11] == "F");
            }

            // args[0] is one-based while picSet keys are zero-based, so picture 3 reads key 2.
            if(RV.MainWindow.mainPlaneAVG.canvas.regionNow!= null && RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                @lock.IsChecked = RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].isLock;
                link.IsChecked = RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].relation;
            }

            // The lock and link handlers also return early when no region is current.
            if (RV.MainWindow.mainPlaneAVG.canvas.regionNow == null)
            {
                func.Visibility = Visibility.Hidden;
            }

            // Handlers may write back only from here on.
            isInit = false;
        }

        /// <summary>
        /// Returns before the link copy and the list refresh when there is no sprite, so those only
        /// run for sprite pictures.
        /// </summary>
        private void setPicXY()
        {
            if (sp == null) return;
            if (data.args[4] == "T")
            {
                sp.X = int.Parse(data.args[5]);
                sp.Y = int.Parse(data.args[6]);
            }
            else
            {
                DValue x = RF.FindValue(int.Parse(data.args[5]));
                // A missing value falls back to 0; a found value's defValue must parse as an int.
                sp.X = (x == null) ? 0 : int.Parse(x.defValue);
                DValue y = RF.FindValue(int.Parse(data.args[6]));
                sp.Y = (y == null) ? 0 : int.Parse(y.defValue);
            }

            if (RV.MainWindow.mainPlaneAVG.canvas.regionNow != null && RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                // Events are compared by reference, so only this exact object is skipped. args[4]
                // is copied as well, so the linked events switch between literal and id mode
                // together.
                if (RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].relation)
                {
                    for (int i = 0; i < events.Count; i++)
                    {
                        if (events[i] != data)
                        {
                            events[i].args[4] = data.args[4];
                            events[i].args[5] = data.args[5];
                            events[i].args[6] = data.args[6];
                        }
                    }
                }
            }
            RV.MainWindow.mainPlaneAVG.eventList.updateListNow();
        }

        /// <summary>
        /// Shared by both position-mode radio buttons, with sender telling which one fired. The
        /// inputs are enabled even during init, but args are rewritten only afterwards.
        /// </summary>
        private void wsr1_Checked(object sender, RoutedEventArgs e)
        {
            wv1.IsEnabled = false;
            wv2.IsEnabled = false;
            wl1.IsEnabled = false;
            wl2.IsEnabled = false;
            if (sender == wsr1)
            {
                wv1.IsEnabled = true;
                wv2.IsEnabled = true;
                if (isInit) return;
                data.args[4] = "T";
                data.args[5] = wv1.Value.ToString();
                data.args[6] = wv2.Value.ToString();
            }
            else
            {
                wl1.IsEnabled = true;
                wl2.IsEnabled = true;
                if (isInit) return;
                data.args[4] = "F";
                // A picker without a DValue tag leaves whatever args[5] or args[6] held before.
                if (wl1.tag is DValue) data.args[5] = (wl1.tag as DValue).id.ToString();
                if (wl2.tag is DValue) data.args[6] = (wl2.tag as DValue).id.ToString();
            }
            setPicXY();
        }

        private void wr1_Checked(object sender, RoutedEventArgs e)
        {
            // Both anchor handlers read wr2's state rather than their own, so Yx and Yy follow one
            // rule.
            if (isInit) return;
            data.args[3] = "T";
            if (sp != null) sp.Yx = (wr2.IsChecked == true) ? 0.5 : 0;
            if (sp != null) sp.Yy = (wr2.IsChecked == true) ? 0.5 : 0;
        }

        private void wr2_Checked(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            data.args[3] = "F";
            if (sp != null) sp.Yx = (wr2.IsChecked == true) ? 0.5 : 0;
            if (sp != null) sp.Yy = (wr2.IsChecked == true) ? 0.5 : 0;
        }

        private void wv1_OnValueChanged(iFNumberBox sender)
        {
            if (isInit) return;
            data.args[5] = wv1.Value.ToString();
            setPicXY();
        }

        private void wv2_OnValueChanged(iFNumberBox sender)
        {
            if (isInit) return;
            data.args[6] = wv2.Value.ToString();
            setPicXY();
        }

        /// <summary>
        /// Stores the selected value's id, not its value; setPicXY resolves the id to defValue.
        /// </summary>
        private void wl1_onSelect(object obj)
        {
            if (isInit) return;
            data.args[5] = (obj as DValue).id.ToString();
            setPicXY();
        }

        private void wl2_onSelect(object obj)
        {
            if (isInit) return;
            data.args[6] = (obj as DValue).id.ToString();
            setPicXY();
        }

        /// <summary>
        /// Example: 75 is stored as "75" and gives ZoomX 0.75.
        /// </summary>
        private void sv1_OnValueChanged(iFNumberBox sender)
        {
            if (isInit) return;
            data.args[7] = sv1.Value.ToString();
            if (sp != null) sp.ZoomX = double.Parse(data.args[7]) / 100.0;
        }

        private void sv2_OnValueChanged(iFNumberBox sender)
        {
            if (isInit) return;
            data.args[8] = sv2.Value.ToString();
            if (sp != null) sp.ZoomY = double.Parse(data.args[8]) / 100.0;
        }

        private void ov_OnValueChanged(iFNumberBox sender)
        {
            if (isInit) return;
            data.args[9] = ov.Value.ToString();
            if (sp != null) sp.Opacity = double.Parse(data.args[9]) / 255.0;
            // Unlike the zoom and angle handlers, this one also refreshes the event list.
            RV.MainWindow.mainPlaneAVG.eventList.updateListNow();
        }

        private void av_OnValueChanged(iFNumberBox sender)
        {
            if (isInit) return;
            data.args[10] = av.Value.ToString();
            if (sp != null) sp.Angle = double.Parse(data.args[10]);
        }

        private void mirror_Click(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            // Checked stores "F", matching the inverted reading in setData.
            data.args[11] = (mirror.IsChecked == true) ? "F" : "T";
            if (sp != null) sp.Mirror = (data.args[11] == "F");
        }

        /// <summary>
        /// Writes literal coordinates into args 5 and 6 without changing args[4]. With isInit
        /// raised, the wv1 and wv2 handlers return early, so setPicXY does not run and the sprite
        /// is not moved here; only args, linked events and the list change.
        /// </summary>
        public void setXY(int x,int y)
        {
            isInit = true;
            data.args[5] = x.ToString();
            data.args[6] = y.ToString();
            wv1.Value = int.Parse(data.args[5]);
            wv2.Value = int.Parse(data.args[6]);

            if (RV.MainWindow.mainPlaneAVG.canvas.regionNow != null && RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                if (RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].relation)
                {
                    for(int i=0;i< events.Count; i++)
                    {
                        if (events[i] != data)
                        {
                            events[i].args[4] = data.args[4];
                            events[i].args[5] = data.args[5];
                            events[i].args[6] = data.args[6];
                        }
                    }
                }
            }
            RV.MainWindow.mainPlaneAVG.eventList.updateListNow();
            isInit = false;
        }

        private void lock_Click(object sender, RoutedEventArgs e)
        {
            // Lock state is stored on the region's picSet entry, not on the event.
            if (isInit || RV.MainWindow.mainPlaneAVG.canvas.regionNow == null) return;
            if (RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].isLock = @lock.IsChecked == true;
            }
            else
            {
                // Creates an entry when this picture has none yet, then sets its flag.
                RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1] = new DataAvg.DRegion.regionSet();
                RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].isLock = @lock.IsChecked == true;
            }
        }

        private void link_Click(object sender, RoutedEventArgs e)
        {
            if (isInit || RV.MainWindow.mainPlaneAVG.canvas.regionNow == null) return;
            if (RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].relation = link.IsChecked == true;
            }
            else
            {
                RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1] = new DataAvg.DRegion.regionSet();
                RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].relation = link.IsChecked == true;
            }

            // Once link is turned on, the other events at once take this event's position mode and
            // coordinates; turning it off copies nothing.
            if (RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                if (RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].relation)
                {
                    for (int i = 0; i < events.Count; i++)
                    {
                        if (events[i] != data)
                        {
                            events[i].args[4] = data.args[4];
                            events[i].args[5] = data.args[5];
                            events[i].args[6] = data.args[6];
                        }
                    }
                }
            }
        }

        private void Image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Undo state is saved once before the loop, and delEvent gets true only for the final
            // event.
            RV.MainWindow.mainPlaneAVG.RevokeSave(null);
            for (int i = 0; i < events.Count; i++)
            {
                RV.MainWindow.mainPlaneAVG.canvas.delEvent(events[i], i == events.Count - 1);
            }
        }

        private void wait_Click(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            // Checked stores "F", the same inverse that setData reads.
            data.args[2] = (wait.IsChecked == true) ? "F" : "T";
        }

        private void time_OnValueChanged(iFNumberBox sender)
        {
            if (isInit) return;
            // The number is kept as text in args[1], which setData parses back with int.Parse.
            data.args[1] = time.Value.ToString();
        }
    }
}
