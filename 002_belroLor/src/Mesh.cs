/*
 * Draws one textured sprite with legacy immediate-mode OpenGL. A mesh takes its image either from
 * a whole Bitmap via loadBitmap or from a rectangle of a shared bitmap via loadBCof, and both
 * upload through LoadTexture, which caches one GL texture per Bitmap in IVal.TextureMap. Each
 * update works out the screen position from x, y, the origin fractions yx and yy and an optional
 * viewport, then skips drawing when that rectangle misses the visible area. Otherwise it rotates
 * about the origin point and emits one quad with colour, opacity, mirroring and tiling applied. Z
 * changes go through the owning IBox, and tempZ keeps a snapshot for detecting changes.
 */
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using System.Drawing.Imaging;

namespace belroLor {
    public class IMesh {
        /// <summary>
        /// Whole-image source; takes precedence over _bcof when both are set.
        /// </summary>
        public Bitmap _bitmap;
        /// <summary>
        /// Sub-rectangle source inside a larger bitmap.
        /// </summary>
        public IBCof _bcof;
        /// <summary>
        /// GL texture name; -1 until a load call.
        /// </summary>
        private int _texture = -1; //纹理地址
        public double angle;
        public double x, y;
        public int z;
        public double zoomX = 1, zoomY = 1;
        public int width, height; //图片原始大小
        /// <summary>
        /// Size used in place of width and height when tiling is on.
        /// </summary>
        public int RWidth, RHeight;
        /// <summary>
        /// Origin as a fraction of width and height, e.g. 0.5 centres the image on x, y.
        /// </summary>
        public double yx, yy; //原点纵轴偏移
        public double opacity = 1;//透明度
        /// <summary>
        /// Colour values, each also scaled by opacity before drawing.
        /// </summary>
        public double[] rgba = { 0, 0, 0, 1 };
        public bool visible = true;
        public bool mirror;//反射显示
        public bool tiling;//平铺这张图片
        /// <summary>
        /// Set by update to whether the last call passed the culling test.
        /// </summary>
        public bool activity;//有效性(这个对性能没影响)
        public IViewport viewport;//显示Viewports
        /// <summary>
        /// Skips the visibility test so the quad is drawn even when outside the view.
        /// </summary>
        public bool mustDraw;

        public object tag;//标记

        protected IBox fbox;

        public virtual void update() {
            // Nothing to draw; activity keeps its previous value.
            if (!visible || (_bitmap == null && _bcof == null) || opacity <= 0) return;

            if (tiling) {
                // When tiling, the drawn size is RWidth by RHeight whatever the image size.
                width = RWidth;
                height = RHeight;
            }

            activity = false;
            double dx = x,
                   dy = y;  //在Box内显示的位置  如果正常显示这个位置就可以，但如果Box被拖移，这个位置就需要偏移量
            
            // Shifts by the origin, e.g. x 200, width 100 and yx 0.5 give dx 150.
            dx -= width * yx;
            dy -= height * yy;

            if (viewport != null) {
                dx += viewport.ox;
                dy += viewport.oy;
            }

            // The viewport's getX and getY offset is added only to these integer copies for
            // culling; drawing passes dx, dy to Game.toGLWidth and toGLHeight with a flag for
            // whether a viewport is set.
            int ix = (int)dx;
            int iy = (int)dy;

            if (viewport != null) {
                ix = (int)(ix + viewport.getX());
                iy = (int)(iy + viewport.getY());
            }

            if (!mustDraw) {
                //如果可视区域与图片区域没有交集，则该图片不需要显示
                Rectangle viewR = viewport != null ? viewport.getRect() : IVal.SceneRect;
                // Rectangle is a struct, so this copies tempR and the field itself never changes.
                Rectangle meshR = tempR;
                meshR.X = ix; meshR.Y = iy;
                // Uses width and height from before this call; for an IBCof mesh they are only set
                // further down, so its first call tests the previous size.
                meshR.Width = (int)(width * zoomX);
                meshR.Height = (int)(height * zoomY);
                if (!viewR.IntersectsWith(meshR)) {
                    return;
                }
            }


            activity = true;

            // The pivot is taken from the position before dx and dy are converted to GL units.
            double[] c = madeCenter(dx, dy);
            dx = Game.toGLWidth(dx, viewport == null);
            dy = Game.toGLHeight(dy, viewport == null);

            GL.PushMatrix();
            // Inside a nested or Round viewport the blend is driven by destination alpha;
            // otherwise ordinary source-alpha blending is used.
            if (viewport != null && (viewport.viewport != null || viewport.showType == IViewport.Type.Round)) {
                GL.BlendFunc(BlendingFactorSrc.OneMinusDstAlpha, BlendingFactorDest.DstAlpha);
            }
            else {
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            }

            // Translate, rotate, translate back turns the quad by the negated angle around the
            // pivot; the last translate moves to the drawing position with y flipped.
            GL.Translate(c[0], c[1], 0);
            GL.Rotate(-angle, 0, 0, 1);
            GL.Translate(-c[0], -c[1], 0);
            GL.Translate(dx, -dy, 0);
            GL.BindTexture(TextureTarget.Texture2D, _texture);
            // Wrap mode is set on every draw since the cached texture can also be bound by meshes
            // with the other setting.
            if (tiling) {
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.Repeat);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.Repeat);
            } else {
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.Clamp);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.Clamp);
            }
            GL.Begin(BeginMode.Polygon);


            // With the Add texture environment set in LoadTexture, these RGB values are added to
            // the texel and alpha is multiplied, so the default 0,0,0,1 leaves colours unchanged
            // and only opacity fades the image.
            GL.Color4(rgba[0] * opacity, rgba[1] * opacity, rgba[2] * opacity, rgba[3] * opacity);
            if (_bitmap != null) {
                double coordinatesWidth = 1.0, coordinatesHeight = 1.0; //平铺开关

                if (tiling) {
                    // Coordinates beyond 1 repeat the image, e.g. width 300 over a 100-pixel
                    // bitmap gives 3 copies across.
                    coordinatesWidth = width * 1.0 / _bitmap.Width * 1.0;
                    coordinatesHeight = height * 1.0 / _bitmap.Height * 1.0;
                }


                // Mirroring swaps the left and right texture coordinates while the vertices stay
                // in place.
                if (mirror) //这里实现镜像
                {
                    GL.TexCoord2(coordinatesWidth, 0); GL.Vertex2(Game.toGLX(0), Game.toGLY(0));
                    GL.TexCoord2(0, 0); GL.Vertex2(Game.toGLX(width * zoomX), Game.toGLY(0));
                    GL.TexCoord2(0, coordinatesHeight); GL.Vertex2(Game.toGLX(width * zoomX), Game.toGLY(height * zoomY));
                    GL.TexCoord2(coordinatesWidth, coordinatesHeight); GL.Vertex2(Game.toGLX(0), Game.toGLY(height * zoomY));
                }
                else {
                    GL.TexCoord2(0, 0); GL.Vertex2(Game.toGLX(0), Game.toGLY(0));
                    GL.TexCoord2(coordinatesWidth, 0); GL.Vertex2(Game.toGLX(width * zoomX), Game.toGLY(0));
                    GL.TexCoord2(coordinatesWidth, coordinatesHeight); GL.Vertex2(Game.toGLX(width * zoomX), Game.toGLY(height * zoomY));
                    GL.TexCoord2(0, coordinatesHeight); GL.Vertex2(Game.toGLX(0), Game.toGLY(height * zoomY));
                }
            } else if (_bcof != null) {
                double bw = _bcof.bitmap.Width;
                double bh = _bcof.bitmap.Height;
                // Normalises the sub-rectangle to texture space, e.g. x 32 and width 32 in a
                // 128-wide bitmap give 0.25 to 0.5.
                double bx = _bcof.x * 1.0 / bw;
                double by = _bcof.y * 1.0 / bh;
                double bwx = (_bcof.x + _bcof.width) * 1.0 / bw;
                double bhy = (_bcof.y + _bcof.height) * 1.0 / bh;
                // The region's size overrides width and height, so zoom and culling use it from
                // the next call on.
                width = _bcof.width;
                height = _bcof.height;
                if (mirror) {
                    GL.TexCoord2(bwx, by); GL.Vertex2(Game.toGLX(0), Game.toGLY(0));
                    GL.TexCoord2(bx, by); GL.Vertex2(Game.toGLX(width * zoomX), Game.toGLY(0));
                    GL.TexCoord2(bx, bhy); GL.Vertex2(Game.toGLX(width * zoomX), Game.toGLY(height * zoomY));
                    GL.TexCoord2(bwx, bhy); GL.Vertex2(Game.toGLX(0), Game.toGLY(height * zoomY));
                }
                else {
                    GL.TexCoord2(bx, by); GL.Vertex2(Game.toGLX(0), Game.toGLY(0));
                    GL.TexCoord2(bwx, by); GL.Vertex2(Game.toGLX(width * zoomX), Game.toGLY(0));
                    GL.TexCoord2(bwx, bhy); GL.Vertex2(Game.toGLX(width * zoomX), Game.toGLY(height * zoomY));
                    GL.TexCoord2(bx, bhy); GL.Vertex2(Game.toGLX(0), Game.toGLY(height * zoomY));
                }
            }
            GL.End();
            GL.PopMatrix();
        }

        private double[] madeCenter(double dx, double dy) //平移
        {
            double tx = 0, ty = 0;

            // The pivot is the origin point, dx plus the origin shift, offset by half of
            // IVal.GameDX and GameDY, in GL units.
            tx = Game.toGLX(dx + IVal.GameDX / 2 + width * yx);
            ty = Game.toGLY(dy + IVal.GameDY / 2 + height * yy);

            return new[] { tx, ty };
        }

        public void loadBCof(IBCof cof) {
            if (cof == null) return;
            _bcof = cof;
            _texture = LoadTexture(cof.bitmap);
        }

        public void loadBitmap(Bitmap bmp) {
            if (bmp == null) return;
            _bitmap = bmp;
            _texture = LoadTexture(bmp);
        }

        /// <summary>
        /// Returns the cached texture for this exact Bitmap object if there is one, otherwise
        /// uploads it once as 32-bit BGRA data and stores the new name; filter and environment
        /// settings are applied only on that first upload.
        /// </summary>
        public static int LoadTexture(Bitmap bmp) {
            int texture = -1;
            if (IVal.TextureMap.ContainsKey(bmp)) {
                texture = IVal.TextureMap[bmp];
            }
            else {
                GL.GenTextures(1, out texture);
                GL.BindTexture(TextureTarget.Texture2D, texture);
                IVal.TextureMap[bmp] = texture;

                BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                    ImageLockMode.ReadOnly,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                GL.TexImage2D(TextureTarget.Texture2D, 0,
                    PixelInternalFormat.Rgba, data.Width, data.Height, 0,
                    OpenTK.Graphics.OpenGL.PixelFormat.Bgra,
                    PixelType.UnsignedByte, data.Scan0);

                bmp.UnlockBits(data);

                // TextureFuc 1 selects linear filtering; 0 and any other value give nearest.
                int texMode = (int)All.Nearest;
                if (IVal.TextureFuc == 0) {
                    texMode = (int)All.Nearest;
                }
                else if (IVal.TextureFuc == 1) {
                    texMode = (int)All.Linear;
                }
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, texMode);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, texMode);

                GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)All.Add);
            }

            return texture;
        }

        /// <summary>
        /// Frees the texture and drops it from the shared map, which affects every mesh drawn from
        /// the same bitmap; the next LoadTexture for it uploads again.
        /// </summary>
        public void delTextrue(Bitmap bmp) {
            if (bmp == null) return;
            if (IVal.TextureMap.ContainsKey(bmp)) {
                int texture = IVal.TextureMap[bmp];

                GL.DeleteTextures(1, ref texture);
                IVal.TextureMap.Remove(bmp);
            }
        }

        public virtual void dispose() {
            // Only a whole-bitmap source is released; a mesh loaded through loadBCof returns here
            // without freeing anything.
            if (_bitmap == null) return;
            delTextrue(_bitmap);
            _bitmap.Dispose();
        }


        public int Z {
            get { return z; }
            // The setter does not write z itself but hands the value to the owning box; without
            // fbox nothing changes.
            set {
                if (fbox != null) {
                    fbox.set_zs(this, value);
                }
            }
        }

        private int tempZ;

        /// <summary>
        /// tempZ is the snapshot taken by updateZ, letting callers compare it with the current or a
        /// proposed z.
        /// </summary>
        public int getOldZ() {
            return tempZ;
        }

        public void updateZ() {
            tempZ = z;
        }

        /// <summary>
        /// Compares with the snapshot, not with the current z.
        /// </summary>
        public bool isNoZ(int z) {
            return tempZ == z;
        }

        private Rectangle tempR = new Rectangle(0, 0, 1, 1);
    }
}
