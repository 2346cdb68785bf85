/*
 * Keeps a table of IViewport objects under sequential long ids, with id-based setters that change
 * a stored viewport's fields and ignore unknown ids. JSprite resolves viewport ids through get
 * when it builds sprites, so ids returned by creatView are the ones sprites refer to.
 */
using System;
using System.Collections.Generic;

namespace belroLor.js {
    public class JViewport {
        private Dictionary<long, IViewport> hashMap;
        /// <summary>
        /// Next id to hand out. It starts at 0, grows by one per creatView and is never reused.
        /// </summary>
        private long max;
        private SMain main;
        public JViewport(SMain main) {
            max = 0;
            this.main = main;
            hashMap = new Dictionary<long, IViewport>();
        }

        public long creatView(int x, int y, int width, int height, long id) {
            // get(id) runs before the new view is stored, so the id being issued cannot refer to
            // the new view itself. For example, the first call with id -1 passes null and returns
            // 0, and a later call with id 0 passes that first viewport.
            IViewport jViewport = new IViewport(x, y, width, height,get(id));
            long ret = max;
            hashMap.Add(ret, jViewport);
            max++;

            return ret;
        }
        /// <summary>
        /// Returns null rather than throwing for an unknown id, and callers such as creatView and
        /// JSprite pass that null on.
        /// </summary>
        public IViewport get(long id) {
            if (hashMap.ContainsKey(id)) {
                return hashMap[id];
            }
            return null;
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
        public void setOX(long id, double value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].ox = value;
            }
        }
        public void setOY(long id, double value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].oy = value;
            }
        }

        public void setWidth(long id, int value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].width = value;
            }
        }
        public void setHeight(long id, int value) {
            if (hashMap.ContainsKey(id)) {
                hashMap[id].height = value;
            }
        }

        public void dispose(long id) {
            if (hashMap.ContainsKey(id)) {
                // Only disposes the viewport object. The entry stays in the table, so get still
                // returns it afterwards.
                hashMap[id].dispose();
            }
        }
        public void setType(long id,int type) {
            if (hashMap.ContainsKey(id)) {
                // Only 0 selects Rectangle. Every other value, negative ones included, selects
                // Round.
                if (type == 0) {
                    hashMap[id].showType = IViewport.Type.Rectangle;
                }else {
                    hashMap[id].showType = IViewport.Type.Round;
                }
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
    }
}
