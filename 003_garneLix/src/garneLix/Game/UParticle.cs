/*
 * Drives a particle effect built from a fixed pool of sprites on a canvas. The constructor creates
 * the sprites hidden, with opacity 0. Each call to play moves every visible sprite one step using
 * the fade and velocity stored in its Tag, and respawns hidden sprites while the times budget
 * lasts. Type 0 bursts sprites outward from the point x,y, and type 1 scatters them inside rect
 * and drifts them line pixels in direction dir. Z and Opacity are pushed to every sprite, and
 * Opacity also scales each new spawn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GarneLix.SelfUI.ctrl;

namespace GarneLix.Game
{
    public class UParticle : UBase
    {
        /// <summary>
        /// Distance in pixels a type 1 sprite travels over its lifetime.
        /// </summary>
        public int line;
        /// <summary>
        /// Type 1 drift direction: 0 up, 1 down, 2 left, 3 right; any other value leaves the sprite
        /// in place.
        /// </summary>
        public int dir;
        /// <summary>
        /// Spawn area for type 1. Its origin follows the X and Y setters but not direct writes to
        /// the x and y fields.
        /// </summary>
        public Rect rect = new Rect(0, 0, 10, 10);
        /// <summary>
        /// Burst radius for type 0; each sprite covers this distance, truncated to whole pixels per
        /// axis, over its lifetime.
        /// </summary>
        public int radii = 10;
        public double x = 0;
        public double y = 0;
        /// <summary>
        /// When true, the vertical step of each active sprite grows by 0.1 per play call, which
        /// gives a falling arc.
        /// </summary>
        public bool isG = false;
        public object Tag;
        public int type = 0;
        /// <summary>
        /// Base lifetime in play calls; each spawn lasts time/2 plus a random 0 to time-1 frames.
        /// </summary>
        public int time = 0;
        private USprite[] sprites;
        /// <summary>
        /// Bitmap index used by the constructor. It is updated after each sprite is made, so with
        /// three bitmaps the sprites use bitmaps 0, 0, 1, 2, 0, 1 and so on.
        /// </summary>
        private int pos = 0;
        private Random rand; 

        public override event iFDelegate onDown;

        private int z;
        public override int Z
        {
            get { return z; }
            set 
            {
                this.z = value;
                for (int i = 0; i < sprites.Length; i++)
                {
                    if (sprites[i] != null)
                        sprites[i].Z = z;
                }
            }
        }

        /// <summary>
        /// Serves as the opacity pushed to all sprites and also as a multiplier for the starting
        /// opacity, and the type 1 lifetime, of each new spawn.
        /// </summary>
        private double opacity;
        public override double Opacity
        {
            get { return opacity; }
            set 
            {
                this.opacity = value;
                for (int i = 0; i < sprites.Length; i++)
                {
                    if (sprites[i] != null)
                    if (sprites[i] != null)
                        sprites[i].Opacity = opacity;
                }
            }
        }

        public override double X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
                rect.X = x;
            }
        }

        public override double Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
                rect.Y = y;
            }
        }

        /// <summary>
        /// A looping effect resets times to 5 on every play call and never spends it, so it keeps
        /// respawning.
        /// </summary>
        public bool isLoop;
        /// <summary>
        /// Spawns left for a non-looping effect, shared by all sprites and reduced by one per
        /// spawn.
        /// </summary>
        public int times = 10;

        public UParticle(ZoomableCanvas canvas,System.Drawing.Bitmap[] bitmaps,int num,int tm,int tp)
        {
            rand = new Random();
            sprites = new USprite[num];
            // With no bitmaps every sprite slot stays null, and type and time stay at 0.
            if (bitmaps.Length == 0)
                return;

            for (int i = 0; i < num; i++)
            {
                if (bitmaps[pos] != null)
                {
                    sprites[i] = new USprite(canvas, bitmaps[pos], new Rect());
                    // rect still has its initial 10 by 10 size here, so sprites start within 0 to
                    // 9 pixels of the origin.
                    sprites[i].X = rect.X + rand.Next(0, (int)rect.Width);
                    sprites[i].Y = rect.Y + rand.Next(0, (int)rect.Height);
                    sprites[i].Opacity = 0;
                    sprites[i].onDown += new iFDelegate(UParticle_onDown);
                    pos = i % bitmaps.Length;
                }
            }
            this.type = tp;
            this.time = tm;
        }

        /// <summary>
        /// Re-raises a click on any sprite with the particle itself as the sender.
        /// </summary>
        private void UParticle_onDown(UBase uCtrl, MouseButtonEventArgs e)
        {
            if (onDown != null) 
                onDown(this, e);
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public override void dispose()
        {
            if (sprites == null) return;
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i] != null)
                    sprites[i].dispose();
            }
        }

        /// <summary>
        /// Advances the effect by one frame, so the caller has to invoke it repeatedly.
        /// </summary>
        public void play()
        {
            if (sprites == null)
                return;
            if(isLoop)
                times = 5;
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i] == null)
                    continue;

                if (sprites[i].Opacity > 0)
                {
                    // A visible sprite without motion data is hidden and play returns at once, so
                    // later sprites are not advanced in this call.
                    if (sprites[i].Tag == null)
                    {
                        sprites[i].Opacity = 0;
                        return;
                    }
                    // Tag holds the fade per frame, the x step and the y step. The fade is
                    // 1/lifetime, so a sprite with lifetime 20 loses 0.05 opacity each call.
                    double[] xy = sprites[i].Tag as double[];
                    sprites[i].Opacity -= xy[0];
                    sprites[i].X += xy[1];
                    sprites[i].Y += xy[2];
                    if (isG)
                    {
                        xy[2] += 0.1;   
                    }
                }
                else if (times > 0)
                {
                    int tm;
                    double ps,z,y,x,zoom;
                    if (type == 1)
                    {
                        //展开
                        tm = time / 2 + rand.Next(0, time);
                        // Type 1 lifetime is scaled by the particle opacity: time 20 with a random
                        // 10 gives 20 frames at opacity 1 but 10 frames at opacity 0.5.
                        tm = (int)(tm * opacity);
                        //记录播放时间
                        sprites[i].Opacity = 1 * opacity;
                        z = 1 / (tm * 1.0);
                        ps = 0;
                        x = 0; y = 0;
                        sprites[i].X = rect.X + (int)rand.Next(0, (int)rect.Width);
                        sprites[i].Y = rect.Y + (int)rand.Next(0, (int)rect.Height);
                        // Each spawn gets a random scale above 0.5 and up to 1.
                        sprites[i].ZoomX = sprites[i].ZoomY = zoom = (1 - 0.5 * rand.NextDouble());
                        switch (dir)
                        {
                            case 0:
                                //up
                                y = ((sprites[i].Y - this.line) - sprites[i].Y) / (tm * 1.0);
                                break;
                            case 1:
                                //down
                                y = ((sprites[i].Y + this.line) - sprites[i].Y) / (tm * 1.0);
                                break;
                            case 2:
                                //left
                                ps = ((sprites[i].X - this.line) - sprites[i].X) / (tm * 1.0);
                                break;
                            case 3:
                                //right
                                ps = ((sprites[i].X + this.line) - sprites[i].X) / (tm * 1.0);
                                break;
                        }
                        sprites[i].Tag = new double[] { z, ps, y };
                    }
                    else if(type == 0)
                    {
                        // Picks a random direction on a circle of radius radii around x,y. For
                        // example, angle 90 with radii 10 gives an offset of (0, 10), so with
                        // lifetime 20 the sprite moves 0.5 in y per frame.
                        int angle = rand.Next(0, 360);
                        double dd = Math.PI * (angle*1.0)/180;
                        double addx = this.x + (int)(Math.Cos(dd) * radii);
                        double addy = this.y + (int)(Math.Sin(dd) * radii);
                        //记录播放时间
                        sprites[i].Opacity = 1 * opacity;
                        // Only type 0 spawns get a random rotation, and their lifetime is not
                        // scaled by opacity.
                        sprites[i].Angle = rand.Next(0, 360);
                        tm = time / 2 + rand.Next(0, time);
                        z = 1 / (tm * 1.0);
                        x = (addx - this.x) / (tm * 1.0);
                        y = (addy - this.y) / (tm * 1.0);
                        sprites[i].X = this.x;
                        sprites[i].Y = this.y;
                        sprites[i].ZoomX = sprites[i].ZoomY = zoom = (1 - 0.5 * rand.NextDouble());
                        sprites[i].Tag = new double[] { z, x, y };
                    }
                    if (!isLoop)
                    {
                        times--;
                    }
                }
            }
        }

    }
}
