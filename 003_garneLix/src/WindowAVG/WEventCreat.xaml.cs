/*
 * Lets the user pick a kind of block and returns it through RData as a DRegion. Each button
 * handler either builds the region directly or opens a modal editor (TMDif, TIf, TMBox or TADif).
 * Only when that editor returns true does the handler copy its code and args into a new region,
 * whose type marks which button made it, and add one child region of type 1000 per editor event.
 * Setting DialogResult to true ends this window's own modal run, so a caller reads RData after
 * ShowDialog returns true. On load the window is moved next to a point obtained through RW and RF
 * and kept inside the work area.
 */
using GarneLix.Data;
using GarneLix.DataAvg;
using GarneLix.Root;
using GarneLix.Trigger;
using GarneLix.Trigger._1;
using GarneLix.Trigger.avg;
using GarneLix.window;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GarneLix.WindowAVG {
    /// <summary>
    /// WEventCreat.xaml 的交互逻辑
    /// </summary>
    public partial class WEventCreat : WToolsBase {
        /// <summary>
        /// A handler sets this just before setting DialogResult; it stays null if the window closes
        /// before any handler completes.
        /// </summary>
        public DRegion RData;
        public WEventCreat() {
            InitializeComponent();
        }
        private void Button_Click(object sender, RoutedEventArgs e) {
            DRegion data = new DRegion();
            {
                // Type 0 gets no code, args or regions; only events is filled, with an empty list.
                data. type = 0;
            }
            RData = data;
            data.events = new List<DEvent>();
            DialogResult = true;
        }
        private void Button_Click_1(object sender, RoutedEventArgs e) {
            TMDif win = new TMDif();
            win.Owner = this;
            // Cancelling the editor leaves RData unchanged and keeps this window open.
            var dR = win.ShowDialog();
            if (dR == true) {
                DRegion data = new DRegion();
                {
                    data.type = 1;
                    data.code = win.data.code;
                    data.args = win.data.args;
                    data.regions = new List<DRegion>();
                    for (int i = 0; i < win.data.events.Count; i++) {
                        // Each editor event becomes a child region, built with data passed to its
                        // constructor, with type 1000 and an empty regions list, in the editor's
                        // event order; for example, three events give data.regions a Count of 3.
                        DRegion cdata = new DRegion(data);
                        {
                            cdata.type = 1000;
                            cdata.code = win.data.events[i].code;
                            cdata.args = win.data.events[i].args;
                            cdata.regions = new List<DRegion>();
                        }
                        data.regions.Add(cdata);
                    }
                }
                RData = data;
                DialogResult = true;
            }
        }
        //if (){} else{}
        private void Button_Click_5(object sender, RoutedEventArgs e) {
            // Opened with no existing event; the result is read through DIf2DEvent rather than
            // win.data, then mapped like the other editors' results.
            TIf win = new TIf((DEvent)null, null);
            win.Owner = this;
            var dR = win.ShowDialog();
            if (dR == true) {
                DEvent dEvent = TIf.DIf2DEvent(win.data);
                DRegion data = new DRegion();
                {
                    data.type = 2;
                    data.code = dEvent.code;
                    data.args = dEvent.args;
                    data.regions = new List<DRegion>();
                    for (int i = 0; i < dEvent.events.Count; i++) {
                        DRegion cdata = new DRegion(data);
                        { 
                            cdata.type = 1000;
                            cdata.code = dEvent.events[i].code;
                            cdata.args = dEvent.events[i].args;
                            cdata.regions = new List<DRegion>();
                        }
                        data.regions.Add(cdata);
                    }
                }
                RData = data;
                DialogResult = true;
            }
        }
        //if (){}//else
        private void Button_Click_3(object sender, RoutedEventArgs e) {
            // Needs no editor: the region is fixed as type 3 with code 204, empty args and no
            // children.
            DRegion data = new DRegion();
            {
                data.type = 3;
                data.code = 204;
                data.args = new string[] { };
                data.regions = new List<DRegion>();
            }
            RData = data;
            DialogResult = true;
        }

        //message box
        private void Button_Click_2(object sender, RoutedEventArgs e) {
            TMBox win = new TMBox();
            win.Owner = this;
            var dR = win.ShowDialog();
            if (dR == true) {
                DRegion data = new DRegion();
                {
                    data.type = 4;
                    data.code = win.data.code;
                    data.args = win.data.args;
                    data.regions = new List<DRegion>();
                    // Same child mapping as in the other editor handlers, with the parent typed 4.
                    for (int i = 0; i < win.data.events.Count; i++) {
                        DRegion cdata = new DRegion(data);
                        {
                            cdata.type = 1000;
                            cdata.code = win.data.events[i].code;
                            cdata.args = win.data.events[i].args;
                            cdata.regions = new List<DRegion>();
                        }
                        data.regions.Add(cdata);
                    }

                }
                RData = data;
                DialogResult = true;
            }
        }

        private void Button_Click_4(object sender, RoutedEventArgs e) {
            TADif win = new TADif();
            win.Owner = this;
            var dR = win.ShowDialog();
            if (dR == true) {
                DRegion data = new DRegion();
                {
                    data.type = 5;
                    data.code = win.data.code;
                    data.args = win.data.args;
                    data.regions = new List<DRegion>();
                    for (int i = 0; i < win.data.events.Count; i++) {
                        DRegion cdata = new DRegion(data);
                        {
                            cdata.type = 1000;
                            cdata.code = win.data.events[i].code;
                            cdata.args = win.data.events[i].args;
                            cdata.regions = new List<DRegion>();
                        }
                        data.regions.Add(cdata);
                    }

                }
                RData = data;
                DialogResult = true;
            }
        }
        //移动窗口到鼠标所在屏幕
        private void WToolsBase_Loaded(object sender, RoutedEventArgs e) {
            RW.POINT p;
            {
                p = new RW.POINT();
                RW.GetCursorPos(out p);
                // The converted point, not the raw one, feeds the placement below.
                p = RF.Point2Size(p);
            }
            double sw = SystemParameters.WorkArea.Width;
            double sh = SystemParameters.WorkArea.Height;
            // Centers the window horizontally on the point and puts its top 50 above it, then
            // pulls it back if its right or bottom edge would pass the work area; for example, sw
            // 1920, Width 400 and p.x 1850 give x 1650, and since 1650 + 400 > 1920 it moves to
            // 1520.
            double x = p.x - Width / 2;
            if (x + Width > sw) x = sw - Width;
            double y = p.y - 50;
            if (y + Height > sh) y = sh - Height;
            Top = y;
            Left = x;
        }
    }
}
