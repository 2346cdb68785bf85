/*
 * Plays a frame animation on a ZoomableCanvas through a USprite, exposed as a UBase element with a
 * Z order and a click event. The constructor loads the image, shows the first frame and forwards
 * the sprite's onDown through this object's own onDown. update steps frames by tick counts and
 * applies per-frame fade or zoom actions. When the last frame passes, it either restarts if isLoop
 * is set, or sets isEnd, dims the sprite and stops updating until looping is turned on.
 */
using GarneLix.Root;
using GarneLix.SelfUI.ctrl;
using GarneLix.Data;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Input;

namespace GarneLix.Game
{
    /// <summary>
    /// 用UI来做动画
    /// </summary>
    public class UAnim : UBase
    {
        /// <summary>
        /// 事件
        /// </summary>
        public override event iFDelegate onDown;

        /// <summary>
        /// 动画图
        /// </summary>
        public USprite sprite;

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
        public override double X{get{return x;}set{x=value;
                // x is stored before the null check, so the value survives even when no sprite was
                // created.
                if (sprite == null) return;sprite.X=x;}}

        /// <summary>
        /// 设定值Y
        /// </summary>
        double y;

        /// <summary>
        /// y轴 (读写)
        /// </summary>
        public override double Y{get{return y;}set{y=value;
                if (sprite == null) return; sprite.Y=y;}}


        /// <summary>
        /// 设定值 透明
        /// </summary>
        double opacity;
        
        /// <summary>
        /// 透明度 值为0~1(读写)
        /// </summary>
        public override double Opacity{get{return opacity;}set{opacity=value;
                if (sprite == null) return; sprite.Opacity = opacity;}}


        /// <summary>
        /// 设定值 角度
        /// </summary>
        double angle;

        /// <summary>
        /// 角度 值为360度(读写)
        /// </summary>
        public override double Angle{get{return angle;}set{angle=value;
                if (sprite == null) return; sprite.Angle=angle;}}

        /// <summary>
        /// 自定义数据 标记用
        /// </summary>
        public object Tag;

        /// <summary>
        /// 是否循环
        /// </summary>
        public bool isLoop;

        /// <summary>
        /// 判断动画是否完成
        /// </summary>
        public bool isEnd;

        /// <summary>
        /// 设定z值
        /// </summary>
        int z;

        /// <summary>
        /// 层级 (读写)
        /// </summary>
        public override int Z { get { return z; } set { z = value; if (sprite == null) return; sprite.Z = z; } }

        /// <summary>
        /// 动画参数
        /// </summary>
        int animIndex;

        /// <summary>
        /// 等待参数
        /// </summary>
        int wait;

        /// <summary>
        /// 设定值
        /// </summary>
        double oldOpacity;

        /// <summary>
        /// 实例化一个 精灵
        /// </summary>
        /// <param name="canvas"> 画布 </param>
        /// <param name="data">数据</param>
        public UAnim(System.Windows.Controls.ZoomableCanvas canvas, DResAnimFrame data)
        {
            animIndex = 0;
            wait = 0;

            this.data = data;
            // With no frames the sprite stays null, isEnd and isLoop keep their default false, and
            // update and dispose return at once.
            if (data.anims.Count > 0)
            {
                sprite = new USprite(canvas,
                RF.CacheGetBitmap(RV.WorkPath + APPConfig.FileDataPath + data.file, true), data.anims[0].getRect());
                sprite.Yx = 0.5;
                sprite.Yy = 0.5;
                isEnd = false;
                isLoop = false;

                // The handler is attached only when the sprite exists, so onDown never fires for
                // an animation with no frames.
                sprite.onDown += Sprite_onDown;
            }
        }

        private void Sprite_onDown(UBase uCtrl, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Re-raises the sprite's event with this UAnim as the sender so handlers receive the
            // animation rather than the inner sprite; the null check skips it when nobody
            // subscribed.
            if (onDown != null) onDown(this, e);
        }

        /// <summary>
        /// 推进动画
        /// </summary>
        public void update()
        {
            // Once a non-looping animation has ended, updates stop here, including the sprite's
            // own update.
            if (sprite == null || (isEnd && !isLoop)) return;
            sprite.update();
            if (data.anims.Count > 0)
            {
                if (animIndex >= data.anims.Count)
                {
                    // Looping restarts from frame 0; if isLoop was switched on after the animation
                    // ended, this branch also clears isEnd and restores the saved opacity.
                    if (isLoop)
                    {
                        if (isEnd)
                        {
                            isEnd = false;
                            sprite.Opacity = oldOpacity;
                        }
                        animIndex = 0;
                    }
                    else
                    {
                        isEnd = true;
                        // The current opacity is saved before dimming to 0.25 so a later restart
                        // can put it back.
                        oldOpacity = sprite.Opacity;
                        sprite.Opacity = 0.25;
                    }
                }
                else
                {
                    DAnimRect rect = data.anims[animIndex];
                    // A frame with time t is shown after t + 1 calls: with time 2, wait goes 0, 1,
                    // 2 and the frame is shown on the third call.
                    if (wait >= rect.time)
                    {
                        wait = 0;
                        sprite.setView(data.anims[animIndex].getRect());
                        for (int i = 0; i < data.actionList.Count; i++)
                        {
                            // Actions are 1-based against the frame index; only the first matching
                            // action per frame is applied.
                            if (data.actionList[i].index == animIndex + 1)
                            {
                                var action = data.actionList[i];
                                if (action.isOpacity)
                                {
                                    // opacity runs 0 to 255, so 255 maps to 1.0 and 128 to about
                                    // 0.50.
                                    sprite.fadeTo(((double)action.opacity) * 1.0 / 255.0,
                                        action.opacityTime);
                                }
                                if (action.isZoom)
                                {
                                    // Zoom values are percentages: 50 becomes 0.5.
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

        public override void dispose()
        {
            if (sprite == null) return;
            sprite.dispose();
        }
    }
}
