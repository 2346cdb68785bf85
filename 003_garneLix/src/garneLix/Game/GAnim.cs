/*
 * Plays a frame animation on a canvas through a GSprite: the constructor loads the sheet image and
 * shows the first frame's rectangle. Each update call counts ticks, switches to the next frame
 * when its time is reached, and applies any fade or zoom action bound to that frame. Position,
 * opacity and angle are kept in backing fields and forwarded to the sprite, so the properties
 * still hold values when no sprite exists. The animation cycles without end, and dispose releases
 * the sprite.
 */
using GarneLix.Root;
using GarneLix.SelfUI.ctrl;
using GarneLix.Data;
using GarneLix.Game;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows;
using System.Windows.Media.Effects;

namespace GarneLix.Game
{
    /// <summary>
    /// 用UI来做动画
    /// </summary>
    public class GAnim
    {
        /// <summary>
        /// 动画图
        /// </summary>
        public GSprite sprite;

        /// <summary>
        /// 数据
        /// </summary>
        public DResAnimFrame data;

        /// <summary>
        /// 宽度 (读写)
        /// </summary>
        public int Width
        {
            get
            {
                // Without a sprite the size reads as 1 and writes are ignored.
                if (sprite == null) return 1;
                return (int)sprite.Width;
            }
            set
            {
                if (sprite == null) return;
                sprite.Width = value;
            }
        }

        /// <summary>
        /// 高度(读写)
        /// </summary>
        public int Height
        {
            get
            {
                if (sprite == null) return 1;
                return (int)sprite.Height;
            }
            set
            {
                if (sprite == null) return;
                sprite.Height = value;
            }
        }

        /// <summary>
        /// 设定值 X
        /// </summary>
        double x;

        /// <summary>
        /// x轴 (读写)
        /// </summary>
        public double X{get{return x;}set{x=value;
                // The value is stored before the null check, so X keeps what was set even when
                // there is no sprite.
                if (sprite == null) return;sprite.X=x;}}

        /// <summary>
        /// 设定值Y
        /// </summary>
        double y;

        /// <summary>
        /// y轴 (读写)
        /// </summary>
        public double Y{get{return y;}set{y=value;
                if (sprite == null) return; sprite.Y=y;}}


        /// <summary>
        /// 设定值 透明
        /// </summary>
        double opacity;
        
        /// <summary>
        /// 透明度 值为0~1(读写)
        /// </summary>
        public double Opacity{get{return opacity;}set{opacity=value;
                if (sprite == null) return; sprite.Opacity = opacity;}}


        /// <summary>
        /// 设定值 角度
        /// </summary>
        double angle;

        /// <summary>
        /// 角度 值为360度(读写)
        /// </summary>
        public double Angle{get{return angle;}set{angle=value;
                if (sprite == null) return; sprite.Angle=angle;}}

        /// <summary>
        /// 自定义数据 标记用
        /// </summary>
        public object Tag;

        /// <summary>
        /// 动画参数
        /// </summary>
        int animIndex;

        /// <summary>
        /// 等待参数
        /// </summary>
        int wait;

        /// <summary>
        /// 实例化一个 精灵
        /// </summary>
        /// <param name="canvas"> 画布 </param>
        /// <param name="data">数据</param>
        public GAnim(Canvas canvas, DResAnimFrame data)
        {
            animIndex = 0;
            wait = 0;

            this.data = data;
            // A sprite is made only when at least one frame exists; otherwise it stays null and
            // update, the size setters and dispose do nothing.
            if (data.anims.Count > 0)
            {
                sprite = new GSprite(canvas,
                RF.CacheGet(RV.WorkPath + APPConfig.FileDataPath + data.file, false), data.anims[0].getRect());
            }
        }

        /// <summary>
        /// 推进动画
        /// </summary>
        public void update()
        {
            if (sprite == null) return;
            sprite.update();
            if (data.anims.Count > 0)
            {
                // Reaching the end resets the index on this call without showing a frame, so each
                // cycle costs one extra update.
                if (animIndex >= data.anims.Count)
                {
                    animIndex = 0;
                }
                else
                {
                    DAnimRect rect = data.anims[animIndex];
                    // wait starts at 0 and grows by one per call, so a frame with time 2 is shown
                    // on the third call (0, 1, then 2 >= 2), that is every time + 1 updates.
                    if (wait >= rect.time)
                    {
                        wait = 0;
                        sprite.setView(data.anims[animIndex].getRect());
                        for (int i = 0; i < data.actionList.Count; i++)
                        {
                            // Actions are numbered from 1, so the action for frame index 0 has
                            // index 1; only the first matching action is applied.
                            if (data.actionList[i].index == animIndex + 1)
                            {
                                var action = data.actionList[i];
                                if (action.isOpacity)
                                {
                                    // opacity is on a 0 to 255 scale, so 255 gives 1.0 and 128
                                    // about 0.50.
                                    sprite.fadeTo(((double)action.opacity) * 1.0 / 255.0,
                                        action.opacityTime);
                                }
                                if (action.isZoom)
                                {
                                    // Zoom values are percentages: zoomX 150 becomes a scale of
                                    // 1.5.
                                    sprite.scaleTo(((double)action.zoomX) * 1.0 / 100.0,
                                        ((double)action.zoomY) * 1.0 / 100.0,
                                        action.zoomTime);
                                }
                                if (action.isFlash)
                                {
                                }
                                break;
                            }
                        }
                        animIndex++;
                    }
                    else
                    {
                        wait++;
                    }
                }
            }
        }

        public void dispose()
        {
            if (sprite == null) return;
            sprite.dispose();
        }
    }
}
