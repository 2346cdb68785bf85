/*
 * Keeps a table of ISprite objects under sequential long ids and exposes them through flat methods
 * that take only ids and primitive values. The SMain given to the constructor supplies the jbcof,
 * jbitmap and jviewport tables, and ids for bitmaps, BCof objects and viewports are turned into
 * objects through them before they reach a sprite. A caller first creates a sprite with one of the
 * three creat methods and keeps the returned id. Later draw, set and dispose calls pass that id
 * back, and an id that is not in the table makes them do nothing.
 */
using System.Collections.Generic;

namespace belroLor.js {
    public class JSprite {
        /// <summary>
        /// Maps each id handed out by a creat method to its sprite. Nothing in this class removes
        /// an entry, so disposed sprites stay reachable by id.
        /// </summary>
        private Dictionary<long, ISprite> hashMap;
        /// <summary>
        /// Next id to hand out. It starts at 0 and only grows, so ids are never reused: the first
        /// three sprites get 0, 1 and 2.
        /// </summary>
        private long max;
        private SMain main;
        public JSprite(SMain main) {
            max = 0;
            this.main = main;
            hashMap = new Dictionary<long, ISprite>();
        }
        public long creatISpriteBCof(long bcofId, long viewId) {
            // The viewport is looked up through JViewport.get, which yields null for an unknown
            // viewId, and that null is passed to the sprite unchanged.
            ISprite sprite = new ISprite(main.jbcof.get(bcofId), main.jviewport.get(viewId));
            // The current max is taken as the id before the increment, so Add cannot collide with
            // an earlier entry.
            long id = max;
            hashMap.Add(id, sprite);
            max++;

            return id;
        }
        public long creatISpriteBitmap(long bitmapId, long viewId) {
            ISprite sprite = new ISprite(main.jbitmap.get(bitmapId), main.jviewport.get(viewId));
            long id = max;
            hashMap.Add(id, sprite);
            max++;

            return id;
        }
        public long creatISpriteSize(int width, int height, int r, int g, int b, int a) {
            // Builds a sprite from its own size and an r, g, b, a fill instead of an existing
            // bitmap, and it gets no viewport.
            ISprite sprite = new ISprite(width,height,r,g,b,a);
            long id = max;
            hashMap.Add(id, sprite);
            max++;

            return id;
        }
        /// <summary>
        /// Every per-id method below first checks ContainsKey, so a stale or never-issued id is
        /// ignored rather than throwing.
        /// </summary>
        public void clearBitmap(long id) {
            if(hashMap.ContainsKey(id)) {
                hashMap[id].clearBitmap();
            }
        }
        public void drawRect(long id,int x,int y,int width,int height, int r,int g, int b,int a) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].drawRect(x, y, width, height, r, g, b, a);
            }
        }
        public void drawTextQ(long id, string text, int x, int y, int r, int g, int b, int a, int size) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].drawTextQ( text, x, y,  r,  g,  b,  a,  size);
            }
        }
        public void drawText(long id, string text, int type, int x, int y, int r, int g, int b, int a, bool isAutoL, int size) {
            if (hashMap.ContainsKey(id)) {
                // The call passes type after x and y, so its argument order differs from this
                // method's parameter order.
                hashMap[id].drawText( text,  x,  y,  type,  r,  g,  b,  a,  isAutoL,  size);
            }
        }
        public void drawBitmap(long id, long bitmapId, double x, double y, bool isDispose) {
            if (hashMap.ContainsKey(id)) {
                // The double coordinates are narrowed to float for the sprite, so very large or
                // very precise values lose precision.
                hashMap[id].drawBitmap(main.jbitmap.get(bitmapId), (float)x, (float)y, isDispose);
            }
        }
        public void drawBitmapRect(long id, long bitmapId, double x, double y,double width,double height, bool isDispose) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].drawBitmapRect(main.jbitmap.get(bitmapId), (float)x, (float)y,(float)width,(float)height, isDispose);
            }
        }
        public void drawBitmapBCof(long id, long bcofId, double x, double y, bool isDispose) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].drawBitmapBCof(main.jbcof.get(bcofId), (float)x, (float)y, isDispose);
            }
        }

        public void disposeMin(long id) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].disposeMin();
            }
        }
        public void disposeBitmap(long id) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].disposeBitmap();
            }
        }

        public void setBCof(long id,long bcofId) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].setBCof(main.jbcof.get(bcofId));
            }
        }
        public void setBitmap(long id, long bcofId) {
            if (hashMap.ContainsKey(id)) {
                // The second id is resolved through main.jbitmap.
                hashMap[id].setBitmap(main.jbitmap.get(bcofId));
            }
        }

        public void setTiling(long id,bool tiling) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].tiling = tiling;
            }
        }

        public void setRHeight(long id,int rHeight) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].RHeight = rHeight;
            }
        }
        public void setRWidth(long id, int rWidth) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].RWidth = rWidth;
            }
        }
        public void setYX(long id,double yx) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].yx = yx;
            }
        }
        public void setYY(long id, double yy) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].yy = yy;
            }
        }

        public void setSpeedX(long id, double value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].speedX = value;
            }
        }
        public void setSpeedY(long id, double value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].speedY = value;
            }
        }
        public void setASpeedX(long id, double value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].aSpeedX = value;
            }
        }
        public void setASpeedY(long id, double value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].aSpeedY = value;
            }
        }
        public void setX(long id, double value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].x = value;
            }
        }
        public void setY(long id, double value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].y = value;
            }
        }
        public void setZ(long id, int value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].Z = value;
            }
        }
        public void setZoomX(long id, double value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].zoomX = value;
            }
        }
        public void setZoomY(long id, double value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].zoomY = value;
            }
        }
        public void setAngle(long id, double value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].angle = value;
            }
        }
        public void setOpacity(long id, double value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].opacity = value;
            }
        }
        public void setVisible(long id, bool value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].visible = value;
            }
        }
        public void setMirror(long id, bool value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].mirror = value;
            }
        }
        public void setColor(long id, double r, double g, double b, double a) {
            if (hashMap.ContainsKey(id)) {
                // A new four-element array in r, g, b, a order replaces the sprite's previous
                // colour array.
                hashMap[id].rgba = new double[] { r, g, b, a };
            }
        }
        public void setLineSpacing(long id, double ls) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].lineSpacing = ls;
            }
        }
        /// <summary>
        /// Static, so it needs no sprite id. The two measured values are joined with a comma, so a
        /// width of 120 and a height of 32 come back as "120,32" for the caller to split.
        /// </summary>
        public string getDrawTextSize(string text, bool isAutoL, int size, double ls) {
            JSize jSize = ISprite.getDrawTextSize(text, isAutoL, size, ls);
            return jSize.width + "," + jSize.height;
        }
    }
}
