/*
 * Arranges a group of viewports in a grid, each filled with copies of the controls stored under
 * the group's id. Rows are column cells wide, with cells Dx apart and rows Dy apart. initPoint
 * recomputes every cell position from x and y. Setting X, Y, the column count or the viewport
 * count, and reading Width or Height, all run it. A press on any viewport is passed on as onDown
 * with the group as sender.
 */
using GarneLix.SelfUI.Data;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.SelfUI.ctrl {
    public class USpriteGroup2 : UBase {
        public override event iFDelegate onDown;
        List<UViewport> list;
        public int Dx { get { return dx; } set { dx = value; X = x; } }
        public int Dy { get { return dy; } set { dy = value; Y = y; } }
        int dx;
        int dy;
        public double Width {
            get {
                initPoint();
                // Unlike USpriteGroup, every viewport counts here whether or not it is visible.
                double w = 0; for (int i = 0; i < list.Count; i++) { if (list[i].X + list[i].Width - x > w) w = list[i].X + list[i].Width - x; }
                return w;
            }
        }
        public double Height {
            get {
                initPoint();
                double h = 0; for (int i = 0; i < list.Count; i++) { if (list[i].Y + list[i].Height - y > h) h = list[i].Y + list[i].Height - y; }
                return h;
            }
        }
        double x;//X좌표
        double y;//Y좌표
        int z;//Z순서
        double opacity;//투명도
        int rnum;
        int column;
        ZoomableCanvas canvas;
        DUISelfCtrl sdata;
        DUIGroup group;
        CUIUI cui;
        public override double X {
            get { return x; }
            set {
                x = value;
                initPoint();
            }
        }
        public override double Y {
            get { return y; }
            set {
                y = value;
                initPoint();
            }
        }
        public override int Z {
            get { return z; }
            set {
                z = value;
                for (int i = 0; i < list.Count; i++) {
                    list[i].Z = z;//Z순서
                }
            }
        }
        public override double Opacity {
            get { return opacity; }
            set {
                opacity = value;
                for (int i = 0; i < list.Count; i++) {
                    list[i].Opacity = opacity;//투명도
                }
            }
        }
        public override Size Size {
            get { return new Size(Width, Height); }
        }
        public override Rect Rect {
            get {
                return new Rect(X, Y, Width, Height);
            }
            set { }
        }
        public USpriteGroup2(ZoomableCanvas canvas, DUIGroup group, CUIUI cui) {
            list = new List<UViewport>();
            this.canvas = canvas;
            this.group = group;
            this.cui = cui;
            // The count, column count and spacing are taken from the group data. Positions are
            // only set once X or Y is assigned or initPoint runs.
            rnum = group.r_num;
            column = group.column;
            dx = group.dx;
            dy = group.dy;
            // If no control is found for the group's id, the viewports stay empty.
            sdata = cui.win.EUI.findCtrl(group.id);
            for (int i = 0; i < rnum; i++) {
                UViewport spt = new UViewport(canvas, group.pwidth, group.pheight, cui,true);
                spt.onDown += Sp_onDown;
                list.Add(spt);
                if (sdata != null) {
                    cui.ctrlInit(sdata.ctrls, spt.ctrls, spt.canvas);
                }
            }
        }
        /// <summary>
        /// column must be nonzero, since i % column throws on zero. yy starts one dy above y
        /// because the first cell of each row adds dy. With x 10, y 20, dx 50, dy 40 and column 3,
        /// cells 0 to 2 land at (10,20), (60,20) and (110,20), and cell 3 at (10,60). Coordinates
        /// are truncated to int.
        /// </summary>
        public void initPoint() {
            int xx = (int)x;
            int yy = (int)y - dy;
            for (int i = 0; i < list.Count; i++) {
                if (i % column == 0) {
                    yy += dy; xx = (int)x;
                }
                list[i].X = xx;
                list[i].Y = yy;
                xx += dx;
            }
        }
        private void Sp_onDown(UBase uCtrl, MouseButtonEventArgs e) {
            if (onDown != null) onDown(this, e);
        }
        public override void setEnable(bool enable) {
            for (int i = 0; i < list.Count; i++) {
                list[i].setEnable(enable);
            }
        }
        /// <summary>
        /// Only the viewport sizes change. Cell positions come from dx and dy alone, so no new
        /// layout is needed.
        /// </summary>
        public void setWidth(int w) {
            for (int i = 0; i < list.Count; i++) {
                list[i].Width = w;
            }
        }
        public void setHeight(int h) {
            for (int i = 0; i < list.Count; i++) {
                list[i].Height = h;
            }
        }
        /// <summary>
        /// The old viewports are disposed and new ones built and filled the same way the
        /// constructor does, then laid out at the current position.
        /// </summary>
        public void setNum(int r) {
            rnum = r;
            for (int i = 0; i < list.Count; i++) {
                list[i].dispose();
            }
            list.Clear();
            for (int i = 0; i < rnum; i++) {
                UViewport spt = new UViewport(canvas, group.pwidth, group.pheight, cui,true);
                spt.onDown += Sp_onDown;
                if (sdata != null) {
                    cui.ctrlInit(sdata.ctrls, spt.ctrls, spt.canvas);
                }
                list.Add(spt);
            }
            initPoint();
        }
        public void setColumn(int c) {
            column = c;
            initPoint();
        }
        public override void dispose() {
            for (int i = 0; i < list.Count; i++) {
                list[i].dispose();
            }
        }
    }
}
