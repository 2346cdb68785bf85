/*
 * Edits one picture event: setData copies the event's string args into the form controls and onto
 * the preview sprite, and each control handler writes its value back into the same args slot and
 * updates the sprite live. The slots used are 0 id, 3 anchor, 4 position mode, 5 and 6 position, 7
 * and 8 zoom, 9 opacity, 10 angle and 11 mirror. The isInit flag must be raised around any change
 * of control values made from code, because otherwise the change handlers would write back into
 * data while it is still loading. Lock and link flags live in the current region's picSet, keyed
 * by picture id minus one. When link is on, the position is copied to the other events in the
 * list.
 */
using GarneLix.DataAvg;
using GarneLix.SelfUI.ctrl;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.ContrlAVG
{
    /// <summary>
    /// EventPic.xaml 的交互逻辑
    /// </summary>
    public partial class EventPic : UserControl
    {
        /// <summary>
        /// Preview sprite. It is null when the object given to setData is not a USprite, so every
        /// sprite update below is guarded.
        /// </summary>
        USprite sp;
        /// <summary>
        /// Event being edited. Handlers assign into its args array, so edits land on the caller's
        /// object directly.
        /// </summary>
        GarneLix.Data.DEvent data;
        /// <summary>
        /// Sibling events. When link is on, slots 4 to 6 of every entry other than data are
        /// overwritten with data's values.
        /// </summary>
        List<GarneLix.Data.DEvent> events;
        /// <summary>
        /// True while controls are filled from code, and each handler returns early on it. It
        /// starts true so events raised during InitializeComponent are ignored.
        /// </summary>
        bool isInit;
        public EventPic()
        {
            isInit = true;
            InitializeComponent();
        }
        /// <summary>
        /// Needs args with at least 12 entries, and slots 5 to 10 must parse as int or int.Parse
        /// throws. isInit stays raised for the whole load, so setting the controls writes nothing
        /// back.
        /// </summary>
        public void setData(GarneLix.Data.DEvent data, UBase pic, List<GarneLix.Data.DEvent> events)
        {
            isInit = true;
            sp = pic as USprite;
            this.data = data;
            this.events = events;
            id.Text = data.args[0];
            wr1.IsChecked = data.args[3] == "0";
            wr2.IsChecked = data.args[3] == "1";
            // Mode "0" means slots 5 and 6 hold literal coordinates. Any other value means they
            // hold ids of variables chosen in wl1 and wl2.
            if (data.args[4] == "0")
            {
                // Checking the radio raises wsr1_Checked, which here only toggles which inputs are
                // enabled because isInit is true.
                wsr1.IsChecked = true;
                wv1.Value = int.Parse(data.args[5]);
                wv2.Value = int.Parse(data.args[6]);
            }
            else
            {
                wsr2.IsChecked = true;
                wl1.init(GarneLix.Root.RF.FindValue(int.Parse(data.args[5])));
                wl2.init(GarneLix.Root.RF.FindValue(int.Parse(data.args[6])));
            }
            sv1.Value = int.Parse(data.args[7]);
            sv2.Value = int.Parse(data.args[8]);
            ov.Value = int.Parse(data.args[9]);
            av.Value = int.Parse(data.args[10]);
            mirror.IsChecked = data.args[11] == "1";
            setPicXY();
            if (sp != null)
            {
                // The pivot is 0.5 on both axes when wr2 is checked, otherwise 0.
                sp.Yx = wr2.IsChecked == true ? 0.5 : 0;
                sp.Yy = wr2.IsChecked == true ? 0.5 : 0;
                // Zoom is stored as a percent, so 150 becomes 1.5.
                sp.ZoomX = double.Parse(data.args[7]) / 100.0;
                sp.ZoomY = double.Parse(data.args[8]) / 100.0;
                // Opacity is stored on a 0 to 255 scale, so 128 gives about 0.502.
                sp.Opacity = double.Parse(data.args[9]) / 255.0;
                sp.Angle = double.Parse(data.args[10]);
                sp.Mirror = data.args[11] == "1";
            }
            // picSet is keyed by id minus one, so id "3" reads entry 2. Without an entry, the lock
            // and link boxes keep whatever state they already had.
            if (GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow != null && GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                @lock.IsChecked = GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].isLock;
                link.IsChecked = GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].relation;
            }
            // With no current region, fuc is collapsed; lock_Click and link_Click also do nothing
            // in that case.
            if (GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow == null)
            {
                fuc.Visibility = System.Windows.Visibility.Collapsed;
            }
            isInit = false;
        }

        /// <summary>
        /// Places the sprite from slots 4 to 6. If the picture is linked, it then copies those
        /// slots to every other event and refreshes the event list. It returns at once when sp is
        /// null, so in that case neither the copy nor the refresh happens.
        /// </summary>
        void setPicXY()
        {
            if (sp == null) return;
            if (data.args[4] == "0")
            {
                sp.X = int.Parse(data.args[5]);
                sp.Y = int.Parse(data.args[6]);
            }
            else
            {
                // An unknown variable id puts the sprite at 0. A found variable uses its defValue,
                // which must parse as int.
                var valueX = GarneLix.Root.RF.FindValue(int.Parse(data.args[5]));
                sp.X = valueX == null ? 0 : int.Parse(valueX.defValue);
                var valueY = GarneLix.Root.RF.FindValue(int.Parse(data.args[6]));
                sp.Y = valueY == null ? 0 : int.Parse(valueY.defValue);
            }
            if (GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow != null && GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                if (GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].relation)
                {
                    for (int i = 0; i < events.Count; i++)
                    {
                        // This is a reference comparison, so only the edited event object itself
                        // is skipped.
                        if (events[i] != data)
                        {
                            events[i].args[4] = data.args[4];
                            events[i].args[5] = data.args[5];
                            events[i].args[6] = data.args[6];
                        }
                    }
                }
            }
            GarneLix.Root.RV.MainWindow.mainPlaneAVG.eventList.updateListNow();
        }

        /// <summary>
        /// Shared by both position-mode radios, with sender deciding which pair of inputs is
        /// enabled. The enabling runs even during load so the form matches the loaded mode; only
        /// the writes below are suppressed.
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
            }
            else
            {
                wl1.IsEnabled = true;
                wl2.IsEnabled = true;
            }
            if (isInit) return;
            data.args[4] = sender == wsr1 ? "0" : "1";
            if (sender == wsr1)
            {
                data.args[5] = wv1.Value.ToString();
                data.args[6] = wv2.Value.ToString();
            }
            else
            {
                // A picker with no DValue tag leaves the old slot value, which after switching
                // from mode "0" is still a literal coordinate.
                if (wl1.tag is GarneLix.Data.DValue) data.args[5] = (wl1.tag as GarneLix.Data.DValue).id.ToString();
                if (wl2.tag is GarneLix.Data.DValue) data.args[6] = (wl2.tag as GarneLix.Data.DValue).id.ToString();
            }
            setPicXY();
        }

        private void wr1_Checked(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            data.args[3] = "0";
            // The pivot is read from wr2's checked state, not from which radio raised the event.
            if (sp != null) sp.Yx = wr2.IsChecked == true ? 0.5 : 0;
            if (sp != null) sp.Yy = wr2.IsChecked == true ? 0.5 : 0;
        }

        private void wr2_Checked(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            data.args[3] = "1";
            if (sp != null) sp.Yx = wr2.IsChecked == true ? 0.5 : 0;
            if (sp != null) sp.Yy = wr2.IsChecked == true ? 0.5 : 0;
        }

        private void wv1_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (isInit) return;
            data.args[5] = wv1.Value.ToString();
            setPicXY();
        }

        private void wv2_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (isInit) return;
            data.args[6] = wv2.Value.ToString();
            setPicXY();
        }

        /// <summary>
        /// obj is cast to DValue and its id, not its value, is stored; setPicXY resolves the id to
        /// a position.
        /// </summary>
        private void wl1_onSelect(object obj)
        {
            if (isInit) return;
            data.args[5] = (obj as GarneLix.Data.DValue).id.ToString();
            setPicXY();
        }

        private void wl2_onSelect(object obj)
        {
            if (isInit) return;
            data.args[6] = (obj as GarneLix.Data.DValue).id.ToString();
            setPicXY();
        }

        private void sv1_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (isInit) return;
            data.args[7] = sv1.Value.ToString();
            // For example, 200 in sv1 sets ZoomX to 2.0.
            if (sp != null) sp.ZoomX = double.Parse(data.args[7]) / 100.0;
        }

        private void sv2_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (isInit) return;
            data.args[8] = sv2.Value.ToString();
            if (sp != null) sp.ZoomY = double.Parse(data.args[8]) / 100.0;
        }

        private void ov_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (isInit) return;
            data.args[9] = ov.Value.ToString();
            if (sp != null) sp.Opacity = double.Parse(data.args[9]) / 255.0;
            // Among the appearance values, only opacity also refreshes the event list.
            GarneLix.Root.RV.MainWindow.mainPlaneAVG.eventList.updateListNow();
        }

        private void av_OnValueChanged(GarneLix.Contrl.iFNumberBox sender)
        {
            if (isInit) return;
            data.args[10] = av.Value.ToString();
            // The angle slot is passed to the sprite unscaled.
            if (sp != null) sp.Angle = double.Parse(data.args[10]);
        }

        private void mirror_Click(object sender, RoutedEventArgs e)
        {
            if (isInit) return;
            // Mirror is stored as "1" or "0", and only "1" turns it on.
            data.args[11] = mirror.IsChecked == true ? "1" : "0";
            if (sp != null) sp.Mirror = data.args[11] == "1";
        }

        /// <summary>
        /// Sets literal coordinates from outside, for example x 40 and y 120 go into slots 5 and 6
        /// and into wv1 and wv2. isInit is raised so any change handlers fired by the number boxes
        /// return early. Slot 4 and the sprite are left unchanged here.
        /// </summary>
        public void setXY(int x, int y)
        {
            isInit = true;
            data.args[5] = x.ToString();
            data.args[6] = y.ToString();
            wv1.Value = int.Parse(data.args[5]);
            wv2.Value = int.Parse(data.args[6]);
            // Same linked copy as in setPicXY, done here directly because setPicXY is not called.
            if (GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow != null && GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                if (GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].relation)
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
            GarneLix.Root.RV.MainWindow.mainPlaneAVG.eventList.updateListNow();
            isInit = false;
        }

        /// <summary>
        /// The first click for a picture creates its picSet entry, then stores the lock state. An
        /// id slot that does not parse as int throws.
        /// </summary>
        private void lock_Click(object sender, RoutedEventArgs e)
        {
            if (isInit || GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow == null) return;
            if (GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].isLock = @lock.IsChecked == true;
            }
            else
            {
                // The key is created fresh, so the new regionSet starts with its default relation
                // value.
                GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1] = new DRegion.regionSet();
                GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].isLock = @lock.IsChecked == true;
            }
        }

        private void link_Click(object sender, RoutedEventArgs e)
        {
            if (isInit || GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow == null) return;
            if (GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].relation = link.IsChecked == true;
            }
            else
            {
                GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1] = new DRegion.regionSet();
                GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].relation = link.IsChecked == true;
            }
            // After the branch above the entry always exists, so turning link on pushes this
            // event's position to the others at once.
            if (GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet.ContainsKey(int.Parse(data.args[0]) - 1))
            {
                if (GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.regionNow.picSet[int.Parse(data.args[0]) - 1].relation)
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

        /// <summary>
        /// Calls RevokeSave(null) first, then removes every event in the list from the canvas.
        /// delEvent's second argument is true only for the last event.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            GarneLix.Root.RV.MainWindow.mainPlaneAVG.RevokeSave(null);
            for (int i = 0; i < events.Count; i++)
            {
                GarneLix.Root.RV.MainWindow.mainPlaneAVG.canvas.delEvent(events[i], i == events.Count - 1);
            }
        }
    }
}
