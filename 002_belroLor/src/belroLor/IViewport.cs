using OpenTK.Graphics.OpenGL;
using System;
using System.Drawing;

namespace belroLor
{
    /// <summary>
    /// 视口: 自己的显示列表, 只在自己的区域内显示
    /// </summary>
    public class IViewport : IMesh
    {
        public enum Type { Rectangle, Round }

        public Type showType = Type.Rectangle;
        //内容偏移
        public double ox, oy;
        public IBox box;

        public IViewport(int x, int y, int width, int height, IViewport viewport)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.viewport = viewport;
            this.box = new IBox();
            this.fbox = viewport == null ? IVal.BOX : viewport.box;
            this.fbox.add(this);
        }

        //在屏幕(游戏坐标)上的位置
        public double getX()
        {
            return viewport == null ? x : x + viewport.ox + viewport.getX();
        }

        public double getY()
        {
            return viewport == null ? y : y + viewport.oy + viewport.getY();
        }

        public Rectangle getRect()
        {
            Rectangle r = new Rectangle((int)getX(), (int)getY(), width, height);
            if (viewport != null) r.Intersect(viewport.getRect());
            return r;
        }

        public void remove(ISprite s)
        {
            box.Remove(s);
        }

        public override void update()
        {
            if (!visible || opacity <= 0) return;
            Rectangle r = getRect();
            activity = r.Width > 0 && r.Height > 0;
            if (!activity) return;
            bool mask = viewport != null || showType == Type.Round;

            GL.PushMatrix();
            GL.Enable(EnableCap.ScissorTest);
            GL.Scissor((int)(IVal.SceneDX + r.X * IVal.SZoomX), (int)(IVal.SHeight - IVal.SceneDY - (r.Y + r.Height) * IVal.SZoomY),
                (int)Math.Ceiling(r.Width * IVal.SZoomX), (int)Math.Ceiling(r.Height * IVal.SZoomY));
            if (mask) {
                //目标alpha: 区域内0(可画), 其他1; 子项按 OneMinusDstAlpha 从前往后画
                GL.Disable(EnableCap.Texture2D);
                GL.ColorMask(false, false, false, true);
                GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.Zero);
                GL.ClearColor(0f, 0f, 0f, 1f);
                GL.Clear(ClearBufferMask.ColorBufferBit);
                GL.Color4(0.0, 0.0, 0.0, 0.0);
                GL.Begin(PrimitiveType.Polygon);
                double cx = r.X + r.Width / 2.0, cy = r.Y + r.Height / 2.0;
                double bx = viewport == null ? 0 : viewport.getX(), by = viewport == null ? 0 : viewport.getY();
                int n = showType == Type.Round ? 64 : 4;
                for (int i = 0; i < n; i++) {
                    double a = Math.PI * 2 * i / n;
                    double px = showType == Type.Round ? cx + Math.Cos(a) * width / 2 : (i == 0 || i == 3 ? r.Left : r.Right);
                    double py = showType == Type.Round ? cy + Math.Sin(a) * height / 2 : (i < 2 ? r.Top : r.Bottom);
                    GL.Vertex2(Game.toGLX(px - bx) + Game.toGLWidth(0, viewport == null), Game.toGLY(py - by) - Game.toGLHeight(0, viewport == null));
                }
                GL.End();
                GL.ColorMask(true, true, true, true);
                GL.Enable(EnableCap.Texture2D);
            }
            GL.Translate(Game.toGLWidth(x + (viewport != null ? viewport.ox : 0), viewport == null),
                -Game.toGLHeight(y + (viewport != null ? viewport.oy : 0), viewport == null), 0);
            if (mask) box.updateView();
            else box.update();
            GL.PopMatrix();
            GL.Disable(EnableCap.ScissorTest);
            if (viewport != null) viewport.restoreScissor();
        }

        private void restoreScissor()
        {
            Rectangle r = getRect();
            GL.Enable(EnableCap.ScissorTest);
            GL.Scissor((int)(IVal.SceneDX + r.X * IVal.SZoomX), (int)(IVal.SHeight - IVal.SceneDY - (r.Y + r.Height) * IVal.SZoomY),
                (int)Math.Ceiling(r.Width * IVal.SZoomX), (int)Math.Ceiling(r.Height * IVal.SZoomY));
        }

        public override void dispose()
        {
            box.dispose();
            fbox.Remove(this);
        }
    }
}
