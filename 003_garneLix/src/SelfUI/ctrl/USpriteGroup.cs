/*
 * Shows a row of sprites in which one selected sprite is drawn with the second bitmap and the
 * others with the first, and moves, fades, shows and enables them together. Setting X or Y lays
 * the sprites out one step of Dx or Dy apart, with only visible sprites taking a step, so hidden
 * ones collapse the row. Any change in visibility has to be followed by reassigning X and Y, which
 * setIndexVisible, drawTitle and changeMax do. A press on any sprite is passed on as onDown with
 * the group as sender.
 */
using GarneLix.SelfUI.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Size = System.Windows.Size;

namespace GarneLix.SelfUI.ctrl {
    public class USpriteGroup : UBase {
        public override event iFDelegate onDown;
        List<USprite> list;
        public int Dx { get { return dx; } set { dx = value; X = x; } }
        public int Dy { get { return dy; } set { dy = value; Y = y; } }
        int dx;
        int dy;
        public double Width {
            get {
                // Measured from the group's x to the furthest right edge of any visible sprite, so
                // hidden sprites add nothing and an empty or fully hidden group gives 0.
                double w = 0; for (int i = 0; i < list.Count; i++) { if (list[i].Visible && list[i].X + list[i].Width - x > w) w = list[i].X + list[i].Width - x; }
                return w;
            }
        }
        public double Height {
            get {
                double h = 0; for (int i = 0; i < list.Count; i++) { if (list[i].Visible && list[i].Y + list[i].Height - y > h) h = list[i].Y + list[i].Height - y; }
                return h;
            }
        }
        double x;//X좌표
        double y;//Y좌표
        int z;//Z순서
        double opacity;//투명도
        double angle;//각도
        bool visible;//보이기
        Bitmap bmp1;
        Bitmap bmp2;
        int selectIndex;
        ZoomableCanvas canvas;
        public override double X {
            get { return x; }
            set {
                x = value;
                int cnt = 0;
                for (int i = 0; i < list.Count; i++) {
                    // cnt counts only visible sprites placed so far. With dx 30 and visibility
                    // [on, off, on], the three sprites get x, x+30 and x+30, so the hidden one
                    // shares a spot with the next visible one.
                    list[i].X = x + dx * cnt;//x좌표
                    if(list[i].Visible)cnt++;
                }
            }
        }
        public override double Y {
            get { return y; }
            set {
                y = value;
                int cnt = 0;
                for (int i = 0; i < list.Count; i++) {
                    list[i].Y = y + dy * cnt;//y좌표
                    if (list[i].Visible) cnt++;
                }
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
        public override bool Visible {
            get { return visible; }
            set {
                visible = value;
                for (int i = 0; i < list.Count; i++) {
                    list[i].Visible = visible;//보이기
                }
            }
        }
        public override double Angle {
            get { return angle; }
            set {
                angle = value;
                for (int i = 0; i < list.Count; i++) {
                    list[i].Angle = angle;//각도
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
            // Assigned values are ignored; the rectangle is always derived from the position and
            // the visible sprites.
            set { }
        }
        /// <summary>
        /// index picks the sprite drawn with bmp2 by its raw position in the list. The new sprites
        /// get empty rectangles and stay unplaced until X and Y are assigned.
        /// </summary>
        public USpriteGroup(ZoomableCanvas canvas, Bitmap bmp1, Bitmap bmp2, int max, int index) {
            list = new List<USprite>();
            this.bmp1 = bmp1;
            this.bmp2 = bmp2;
            this.selectIndex = index; 
            this.canvas = canvas;
            for (int i = 0; i < max; i++) {
                USprite spt;
                if (index == i) {
                    spt = new USprite(canvas, bmp2, new Rect());
                } else {
                    spt = new USprite(canvas, bmp1, new Rect());
                }
                spt.onDown += Sp_onDown;
                list.Add(spt);
            }
        }
        private void Sp_onDown(UBase uCtrl, MouseButtonEventArgs e) {
            if (onDown != null) onDown(this, e);
        }
        public void setIndex(int index) {
            selectIndex = index;
            int cnt = 0;
            for (int i = 0; i < list.Count; i++) {
                // The selection here is compared with the number of visible sprites before this
                // one, not with its raw position as in the constructor, setBitmap and changeMax.
                if (selectIndex == cnt) {
                    list[i].setBitmap(bmp2); 
                } else {
                    list[i].setBitmap(bmp1); 
                }
                if (list[i].Visible) cnt++;
            }
        }
        public void setIndexVisible(int index,bool visible) {
            list[index].Visible = visible;
            // Reassigning the stored coordinates lays the row out again so it closes up around the
            // changed sprite.
            X = x; Y = y;
        }
        public void setBitmap(Bitmap bmp1, Bitmap bmp2) {
            this.bmp1 = bmp1;
            this.bmp2 = bmp2;
            for (int i = 0; i < list.Count; i++) {
                if (selectIndex == i) {
                    list[i].setBitmap(bmp2);
                } else {
                    list[i].setBitmap(bmp1);
                }
            }
        }
        public void changeMax(DUICheck check, int max) {
            for (int i = 0; i < list.Count; i++) {
                // The old sprites are released with disposeMin before the list is rebuilt. The
                // bitmaps stay with the group and are reused for the new sprites.
                list[i].disposeMin();
            }
            list.Clear();
            for (int i = 0; i < max; i++) {
                USprite spt;
                if (selectIndex == i) {
                    spt = new USprite(canvas, bmp2, new Rect());
                } else {
                    spt = new USprite(canvas, bmp1, new Rect());
                }
                spt.onDown += Sp_onDown;
                list.Add(spt);
            }
            drawTitle(check);
            X = x; Y = y;
        }
        /// <summary>
        /// A negative index redraws every title and applies each entry's visibility. The list must
        /// hold at least check.checks.Count sprites, since list[i] is read without a bounds check.
        /// A non-negative index redraws only that title, if it is in range.
        /// </summary>
        public void drawTitle(DUICheck check, int index = -1) {
            if (index < 0) {
                for (int i = 0; i < check.checks.Count; i++) {
                    list[i].drawMinText(check.checks[i].text);
                    list[i].Visible = check.checks[i].visible;
                }
                X = x; Y = y;
            } else {
                if (index < list.Count) list[index].drawMinText(check.checks[index].text);
            }
        }
        public void disposeBitmap() {
            // Neither shared CUIUI image is disposed here, only the field is cleared. Because both
            // fields become null, sprites made afterwards get null bitmaps.
            if (bmp1 != CUIUI.errorImage && bmp1 != CUIUI.scriptImage && bmp1 != null) { bmp1.Dispose(); } bmp1 = null;
            if (bmp2 != CUIUI.errorImage && bmp2 != CUIUI.scriptImage && bmp2 != null) { bmp2.Dispose(); } bmp2 = null;
        }
        public override void setEnable(bool enable) {
            for (int i = 0; i < list.Count; i++) {
                list[i].setEnable(enable);
            }
        }
        public override void dispose() {
            // Only the sprites are disposed. The group's own bitmaps are released only by
            // disposeBitmap.
            for (int i = 0; i < list.Count; i++) {
                list[i].dispose();
            }
        }
    }
}
