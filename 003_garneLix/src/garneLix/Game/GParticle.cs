/*
 * Runs a pool of image sprites as a simple particle effect that the caller advances one frame per
 * play call. The constructor creates the sprites hidden, so the first play call spawns each one.
 * After that, play fades and moves the visible sprites and respawns the faded ones. Type 1 sprites
 * drift line pixels out of rect toward dir, type 0 sprites burst from x,y toward a random point
 * radii away, and other types never respawn. Each sprite keeps its per-frame motion in its Tag as
 * {opacity step, dx, dy}.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace GarneLix.Game {
    // 粒子效果类
    public class GParticle {
        public int line = 0; // 偏移距离
        // dir 偏移方向 0-北,1-南,2-西,3-东
        public int dir = 0;
        // rect 偏移区域
        public Rect rect = new Rect(0, 0, 10, 10);

        // 爆炸效果
        public int radii = 10; // 打击半径
        public double x = 0; // 爆炸位置
        public double y = 0; // 爆炸位置
        public bool isG = false; // 重力作用

        public object Tag = null;    // 自身的自定义标记
        public int type = 0;         // 类型计数
        public int time = 0;         // 时间计数

        private GSprite[] sprites = null; //背景精灵
        private int pos = 0;         // 背景位置
        private Random rand = null;  // 随机引擎

        public GParticle(Canvas canvas, BitmapImage[] bitmaps, int num, int tm, int tp) {
            // 实例化数组
            sprites = new GSprite[num];
            rand = new Random();
            // With no bitmaps every slot stays null and type and time keep 0, and play skips null
            // slots.
            if (bitmaps.Length == 0) {
                return;
            }
            for (int i = 0; i < num; i++) {
                if (bitmaps[pos] != null) {
                    // 实例化精灵
                    sprites[i] = new GSprite(canvas, bitmaps[pos]);

                    // 初始化层位置
                    sprites[i].X = rect.X + rand.Next(0, (int)rect.Width);
                    sprites[i].Y = rect.Y + rand.Next(0, (int)rect.Height);

                    // Starting hidden makes the first play call take the respawn branch for this
                    // sprite.
                    sprites[i].Opacity = 0;
                    // pos is updated after use, so the index lags one step: with three bitmaps,
                    // sprites 0 and 1 take bitmaps[0], sprite 2 takes bitmaps[1], sprite 3 takes
                    // bitmaps[2] and sprite 4 takes bitmaps[0].
                    pos = i % bitmaps.Length;
                }
            }
            type = tp;
            time = tm; // 延时
        }

        public void dispose() {
            if (sprites == null) {
                return;
            }
            // 回收精灵
            for (int i = 0; i < sprites.Length; i++) {
                if (sprites[i] != null) {
                    sprites[i].dispose();
                }
            }
        }

        public void play() {
            if (sprites == null) {
                return;
            }
            for (int i = 0; i < sprites.Length; i++) {
                if (sprites[i] == null) {
                    // 如果这个精灵已经被去掉，则不再进行任何操作
                } else if (sprites[i].Opacity > 0) {
                    // 逐帧淡出并移动，没有运动数据的将不透明度设置成0
                    if (sprites[i].Tag != null) {
                        // d is changed in place, so the gravity step below adds up: dy grows by
                        // 0.1 each frame, going for example from -2 to -1 after ten frames.
                        double[] d = (double[])sprites[i].Tag;
                        sprites[i].Opacity -= d[0];
                        sprites[i].X += d[1];
                        sprites[i].Y += d[2];
                        if (isG) {
                            d[2] = d[2] + 0.1;
                        }
                    } else {
                        // A visible sprite without motion data is hidden, and the return skips the
                        // remaining sprites for this frame.
                        sprites[i].Opacity = 0;
                        return;
                    }
                } else {
                    // 随机创建一个层
                    if (type == 1) {
                        // t is the lifetime in frames: time 20 gives t from 10 to 29, and the
                        // opacity step 1/t takes the sprite from 1 to 0 in about t frames.
                        int t = time / 2 + rand.Next(0, time);
                        sprites[i].Opacity = 1;
                        double o = (1.0 / (t * 1.0));
                        double dx = 0;
                        double dy = 0;
                        sprites[i].X = rect.X + rand.Next(0, (int)rect.Width);
                        sprites[i].Y = rect.Y + rand.Next(0, (int)rect.Height);
                        sprites[i].ZoomY = sprites[i].ZoomX = 1 - 0.5 * rand.NextDouble();
                        switch (dir) {
                            case 0:
                                // 北
                                dy = (sprites[i].Y - line * 1.0 - sprites[i].Y) / (t * 1.0);
                                break;
                            case 1:
                                // 南
                                dy = (sprites[i].Y + line * 1.0 - sprites[i].Y) / (t * 1.0);
                                break;
                            case 2:
                                // 西
                                dx = (sprites[i].X - line * 1.0 - sprites[i].X) / (t * 1.0);
                                break;
                            case 3:
                                // 东
                                dx = (sprites[i].X + line * 1.0 - sprites[i].X) / (t * 1.0);
                                break;
                        }
                        sprites[i].Tag = new double[] { o, dx, dy };
                    } else if (type == 0) {
                        // 爆点类型
                        int j = rand.Next(0, 360);
                        // The end point lies on the circle of radius radii, with offsets cut to
                        // whole pixels. At j 90 with radii 10 the offset is 0,10, so t 20 gives dx
                        // 0 and dy 0.5.
                        double xw = Math.PI * (j * 1.0) / 180;
                        double xx = x + (int)(Math.Cos(xw) * radii);
                        double yy = y + (int)(Math.Sin(xw) * radii);
                        sprites[i].Opacity = 1;
                        sprites[i].Angle = rand.Next(0, 360);
                        int t = time / 2 + rand.Next(0, time);
                        var o = 1 / (t * 1.0);
                        var dx = (xx - x) / (t * 1.0);
                        var dy = (yy - y) / (t * 1.0);
                        sprites[i].X = x;
                        sprites[i].Y = y;
                        sprites[i].ZoomY = sprites[i].ZoomX = 1 - 0.5 * rand.NextDouble();
                        sprites[i].Tag = new double[] { o, dx, dy };
                    }
                }
            }
        }
    }
}
