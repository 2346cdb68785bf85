/*
 * Builds a set of on-screen choice buttons from the current project's choice layout. The
 * constructor looks up the layout whose id is the settings' MsgIfid, then takes its "常规选择栏"
 * control, that control's first text style and its two bitmaps. setup then creates one USprite per
 * entry and draws the entry's text inside the button bitmap. It steps each sprite by dx/dy and
 * finally shifts the whole group so it is aligned within the game area. The constructor must run
 * before setup.
 */
using GarneLix.DataAvg;
using GarneLix.SelfUI.ctrl;
using GarneLix.SelfUI.Data;
using GarneLix;

using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;


namespace GarneLix.Game
{
    /// <summary>
    /// 选择器类
    /// </summary> 
    public class UChoice
    {
        public GarneLix.SelfUI.Data.DUIMain data;
        DUICheck checkData;
        public DUIMText textData;
        Bitmap image1, image2;
        /// <summary>
        /// Sprites created by setup, in list order; the final loop of setup moves them all.
        /// </summary>
        List<USprite> bList;
        /// <summary>
        /// 初始化IF框架
        /// </summary>
        public UChoice(   )
        {


            bList = new List<USprite>();
            data = Root.RV.UIs.findUI(Root.RV.NowSettingAVG.setAll.MsgIfid);
            checkData = DUIMain.findCtrl("常规选择栏", data.ctrls) as DUICheck;
            // Only the first check entry's text style is applied to every choice.
            textData = checkData.checks[0].text;
            image1 = Root.RF.CacheGetBitmap(Root.RV.WorkPath + "/data/" + checkData.pic1, true);
            image2 = Root.RF.CacheGetBitmap(Root.RV.WorkPath + "/data/" + checkData.pic2, true);
        }

        public void setup(ZoomableCanvas canvas, string[] list)
        {

            double maxWidth = 0, maxHeight = 0;
            for (int i = 0; i < list.Length; i++)
            {
                // cache keeps the raw text that drawText renders, while ShowText is used only to
                // measure width and height.
                string cache = Root.RF.MakerValueText(list[i]);
                string ShowText = Root.RF.textAnalysisNull( cache);

                USprite item = new USprite(canvas, image1, new Rect());
                double width = IFont.getWidth(ShowText, textData.fontSize);
                double height = IFont.getHeight(ShowText, textData.fontSize);
                double X = 0, Y = 0;
                //----设置水平位置
                if (textData.HAlign == 0)
                {
                    X = textData.x;
                }
                else if (textData.HAlign == 1)
                {
                    X = (image1.Width - width) / 2 + textData.x;
                }
                else
                {
                    X = image1.Width - width + textData.x;
                }

                //-----设置垂直位置
                if (textData.VAlign == 0)
                {
                    Y = textData.y;
                }
                else if (textData.VAlign == 1)
                {
                    Y = (image1.Height - height) / 2 + textData.y;
                }
                else
                {
                    Y = image1.Height - height + textData.y;
                }

                item.Angle = checkData.angle;
                item.ZoomX = checkData.zoomX / 100;
                item.ZoomY = checkData.zoomY / 100;
                item.Opacity = checkData.opacity / 255;
                item.drawText(textData.fontColor.TColor() + "/" + textData.fontSize + ";" + cache,
                    (int)X, (int)Y, 0, new DColor(), false, 0);
                // The layout's level plus the control's level places the buttons above the layout.
                item.Z = data.level + checkData.level;
                // Item i sits at i*dx, i*dy from the group origin, so with dx 0 and dy 50 the
                // third item has Y = 100.
                item.X = i * checkData.dx;
                item.Y = i * checkData.dy;
                // The far edges of the group, measured from its origin, are used later to align it
                // as a whole.
                if (item.X + item.Width > maxWidth) maxWidth = item.X + item.Width;
                if (item.Y + item.Height > maxHeight) maxHeight = item.Y + item.Height;
                bList.Add(item);
            }

            double offsetX = 0, offsetY = 0;

            //----设置水平位置
            if (checkData.HAlign == 0)
            {
                offsetX = checkData.x;
            }
            else if (checkData.HAlign == 1)
            {
                // With gameWidth 800 and maxWidth 300, centring gives offsetX = 250 + x.
                offsetX = (Root.RV.NowProject.gameWidth - maxWidth) / 2 + checkData.x;
            }
            else
            {
                offsetX = Root.RV.NowProject.gameWidth - maxWidth + checkData.x;
            }

            //-----设置垂直位置
            if (checkData.VAlign == 0)
            {
                offsetY = checkData.y;
            }
            else if (checkData.VAlign == 1)
            {
                offsetY = (Root.RV.NowProject.gameHeight - maxHeight) / 2 + checkData.y;
            }
            else
            {
                offsetY = Root.RV.NowProject.gameHeight - maxHeight + checkData.y;
            }

            for (int i = 0; i < bList.Count; i++)
            {
                bList[i].X += offsetX;
                bList[i].Y += offsetY;
            }
        }
    }
}
