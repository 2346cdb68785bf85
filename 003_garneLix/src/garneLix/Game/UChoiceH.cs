/*
 * Builds the sprites for an in-game choice menu. The constructor looks up the UI named by MsgIfid
 * in the current AVG settings and takes from it the choice control, its first entry's text style
 * and two bar images. setup turns each child event of a choice command into a sprite with aligned
 * text. Automatic options are stacked and the group is aligned in the game area, while manual
 * options keep fixed coordinates. An optional number image is then placed above the first option.
 */
using GarneLix.Root;
using GarneLix.SelfUI.ctrl;
using GarneLix.DataAvg;
using GarneLix.SelfUI.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using System.Windows;
using GarneLix.Data;

namespace GarneLix.Game
{
    public class UChoiceH
    {
        public DUIMain data;//ui数据
        /// <summary>
        /// Choice control that supplies group position, alignment, spacing (dx, dy), angle, zoom,
        /// opacity, layer and bar images.
        /// </summary>
        DUICheck checkData;//cheack数据

        /// <summary>
        /// Text style of the first check entry, applied to every option.
        /// </summary>
        public DUIMText textData;

        Bitmap image1;//bar1图
        Bitmap image2;//bar2图

        /// <summary>
        /// Option sprites in the same order as set.events, so index i matches event i.
        /// </summary>
        List<USprite> bList;

        public UChoiceH()
        {
            bList = new List<USprite>();

            data = RV.UIs.findUI(RV.NowSettingAVG.setAll.MsgIfid);
            // The control is found by name among the UI's controls. checks[0] must exist, since
            // its text style is used for all options.
            checkData = DUIMain.findCtrl("选项", data.ctrls) as DUICheck;
            textData = checkData.checks[0].text;

            image1 = RF.CacheGetBitmap(RV.WorkPath + "/resources/" + checkData.pic1);
            image2 = RF.CacheGetBitmap(RV.WorkPath + "/resources/" + checkData.pic2);
        }

        //按钮组
        public void setup(ZoomableCanvas canvas, DEvent set)
        {
            //计算整体空间，然后生成
            double w = 0;
            double h = 0;

            List<DEvent> sets = set.events;
            // For each option, args[0] is the text and args[2] picks automatic or manual
            // placement. args[3] and args[4] hold a manual position. When args[5] equals the
            // marker below, args[6] names the option's own background; otherwise image1 is used.
            for (int i = 0; i < sets.Count; i++)
            {
                var cData = sets[i];
                string text = RF.MakerValueText(cData.args[0]);
                string text1 = RF.textAnalysisNull(text);

                Bitmap bitm = null;
                if (cData.args[5] == "选择求")
                {
                    bitm = RF.CacheGetBitmap(RV.WorkPath + "/resources/" + cData.args[6]);
                }
                else
                {
                    bitm = image1;
                }
                USprite s = new USprite(canvas, bitm, new Rect());

                // Size is measured on text1, the output of RF.textAnalysisNull, while the
                // unprocessed text is drawn.
                double textW = IFont.getWidth(text1, textData.fontSize);
                double textH = IFont.getHeight(text1, textData.fontSize);
                double x1 = 0;
                double y1 = 0;
                // Alignment values 0, 1 and anything else put the text at the left, center or
                // right of the background, plus textData.x. For example, width 200, textW 80 and x
                // 5 give x1 = (200 - 80) / 2 + 5 = 65. VAlign works the same way on heights.
                if (textData.HAlign == 0)
                {
                    x1 = textData.x;
                }
                else if (textData.HAlign == 1)
                {
                    x1 = (bitm.Width - textW) / 2 + textData.x;
                }
                else
                {
                    x1 = bitm.Width - textW + textData.x;
                }
                if (textData.VAlign == 0)
                {
                    y1 = textData.y;
                }
                else if (textData.VAlign == 1)
                {
                    y1 = (bitm.Height - textH) / 2 + textData.y;
                }
                else
                {
                    y1 = bitm.Height - textH + textData.y;
                }
               

                s.Angle = checkData.angle;//角度
                s.ZoomX = checkData.zoomX / 100;
                s.ZoomY = checkData.zoomY / 100;
                s.Opacity = checkData.opacity / 255;

                // Color and font size are packed in front of the text with ':' and '’' separators.
                s.drawText(textData.fontColor.TColor() + ":" + textData.fontSize.ToString() + "’" + text, (int)x1, (int)y1, 0, new DColor(), false, 0);

                s.Z = data.level + checkData.level;
                // Automatic options sit at i times (dx, dy) from the group origin, and w and h
                // grow to cover only these options. Manual options take absolute values from
                // args[3] and args[4] through int.Parse and stay outside the box.
                if (cData.args[2] == "自动")
                {
                    s.X = i * checkData.dx;
                    s.Y = i * checkData.dy;

                    if (s.X + s.Width > w)
                    {
                        w = s.X + s.Width;
                    }
                    if (s.Y + s.Height > h)
                    {
                        h = s.Y + s.Height;
                    }
                }
                else
                {
                    s.X = int.Parse(cData.args[3]);
                    s.Y = int.Parse(cData.args[4]);
                }
               
                bList.Add(s);
            }


            // The box is aligned in the game area by the control's settings. For example, centered
            // with gameWidth 960, w 300 and x 0 gives centX = (960 - 300) / 2 = 330.
            double centX = 0;
            double centY = 0;
            if (checkData.HAlign == 0)
            {
                centX = checkData.x;
            }
            else if (checkData.HAlign == 1)
            {
                centX = (RV.NowProject.gameWidth - w) / 2 + checkData.x;
            }
            else
            {
                centX = RV.NowProject.gameWidth - w + checkData.x;
            }
            if (checkData.VAlign == 0)
            {
                centY = checkData.y;
            }
            else if (checkData.VAlign == 1)
            {
                 centY = (RV.NowProject.gameHeight - h) / 2 +checkData.y;
            }
            else
            {
                centY = RV.NowProject.gameHeight - h+ checkData.y;
            }

            // Only automatic options receive the group offset, matched to their events by index.
            for (int i = 0; i < bList.Count; i++)
            {
                if (set.events[i].args[2] == "自动")
                { 
                    bList[i].X += centX;
                    bList[i].Y += centY;
                }
            }

            // The number in set.args[1] is drawn from the image named by args[2]. The bitmap is
            // one tenth of that image's width per character of args[1]. Its right edge lines up
            // with the first option's right edge, measured from centX, and it sits its own height
            // plus 20 above centY. It is then shifted by args[3] and args[4].
            if (set.args[0] == "选择求")
            {
                Bitmap p2 = RF.CacheGetBitmap(RV.WorkPath + "/resources/" + set.args[2]);
                if (p2 != null)
                {
                    USprite ippy = new USprite(canvas, new Bitmap(p2.Width / 10 * set.args[1].Length, p2.Height), new Rect());
                    ippy.drawNumImage(p2, int.Parse(set.args[1]));
                    ippy.Z = data.level + 20;
                    ippy.X = centX + bList[0].Width - ippy.Width + int.Parse(set.args[3]);
                    ippy.Y = centY -ippy.Height- 20 + int.Parse(set.args[4]);
                }
            }
        }
    }
}
