/*
 * Builds and runs an on-canvas dialogue box made of a background panel, a text layer, a name tag
 * with its own background, and three buttons, each created from a UI control definition looked up
 * by key. talk draws a name and a message into the text layer through drawMsg, which reads control
 * characters inserted by textAnalysis and wraps lines against the panel width. Positions are
 * computed once in the constructor and kept in oldPoint, so setThis places the box as an offset
 * from that baseline. setThis resets the text origin and margin, so setFace and setOther must
 * follow it. Clicks on the panel, text or name raise onClick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneLix.DataAvg;
using GarneLix.Data;
using Root = GarneLix.Root;
using GarneLix.SelfUI;
using GarneLix.SelfUI.Data;
using GarneLix.SelfUI.ctrl;
using ZoomableCanvas = System.Windows.Controls.ZoomableCanvas;
using System.Windows.Threading;

namespace GarneLix.Game
{
	public class UMessage
	{
		public delegate void iFDelegate();
		private ZoomableCanvas canvas;
		private DUISelfCtrl data;
		private USprite talkBack;
		private USprite talkDraw;
		private USprite nameBack;
		private USprite nameDraw;
		private USprite buttonSkip;
		private USprite buttonAuto;
		private USprite buttonMenu;
		private USprite face;
		public virtual event iFDelegate onClick;
		
		/// <summary>
		/// Passed as flist to every sprite, so getCtrlRect can resolve a control's reference key
		/// against all seven parts once they are added below.
		/// </summary>
		private List<UBase> list;
		private double Height;
		/// <summary>
		/// Fourteen values, X then Y, in the order talkBack, talkDraw, nameBack, nameDraw,
		/// buttonSkip, buttonAuto, buttonMenu; setPoint reads them by position.
		/// </summary>
		private double[] oldPoint;
		public UMessage(ZoomableCanvas canvas)
		{
			this.canvas = canvas;
            list = new List<UBase>();
			// findCtlr results are cast with as, so a missing or mismatched control gives null and
			// the init helper throws when it reads its members.
			data = Root.RV.UIs.findCtrl(Root.RV.NowSettingAVG.setAll.MsgUIid);
			talkBack = initAutoPic(data.findCtlr("talkBack") as DUIAutoPic,canvas,true,list);
			talkDraw = initText(data.findCtlr("talkDraw") as DUIText,canvas,list,true);
			nameBack = initAutoPic(data.findCtlr("nameBack") as DUIAutoPic, canvas, true, list);
			nameDraw = initText(data.findCtlr("nameDraw") as DUIText, canvas, list, true);
			buttonSkip = initButton(data.findCtlr("buttonSkip") as DUIButton, canvas, list);
			buttonAuto = initButton(data.findCtlr("buttonAuto") as DUIButton, canvas, list);
			buttonMenu = initButton(data.findCtlr("buttonMenu") as DUIButton, canvas, list);

			talkDraw.setBitmap(new Bitmap(Root.RV.NowProject.gameWidth, Root.RV.NowProject.gameHeight));

			// These fixed depths replace the levels the init helpers took from the data: panel
			// 8000, face 8002 (set in setFace), text 8003, name background 8004, name text and
			// buttons 8005.
			nameBack.Z = 8004;
			nameDraw.Z = 8005;
			talkBack.Z = 8000;
            talkDraw.Z = 8003;
            buttonSkip.Z = 8005;
            buttonAuto.Z = 8005;
            buttonMenu.Z = 8005;

			

			list.Add(talkBack);
			list.Add(talkDraw);
			list.Add(nameBack);
			list.Add(nameDraw);
			list.Add(buttonSkip);
			list.Add(buttonAuto);
			list.Add(buttonMenu);

			// Height is the panel's bottom edge, read by setThis for vertical placement. moveX
			// centres the panel horizontally, e.g. game width 1280 and panel width 1000 give 140,
			// added to all seven parts so their relative layout holds.
			updateAllPoint(list);
            Height = talkBack.Y + talkBack.Height;
			int moveX = (int)((Root.RV.NowProject.gameWidth - talkBack.Width) / 2);
			for(int a = 0; a < list.Count; a++)
            {
				list[a].X += moveX;
            }

			// Snapshot taken after centering; setPoint adds its offsets to these values.
			oldPoint = new double[] {
				talkBack.X,talkBack.Y,
				talkDraw.X,talkDraw.Y,
				nameBack.X,nameBack.Y,
				nameDraw.X,nameDraw.Y,
				buttonSkip.X,buttonSkip.Y,
				buttonAuto.X,buttonAuto.Y,
				buttonMenu.X,buttonMenu.Y,
			};
		}
		/// <summary>
		/// Per-message drawing state: fontSize and color change with inline markers, textGroup
		/// holds the pieces from IFont.toGroups, drawIndex is the current piece and drawText its
		/// unconsumed characters.
		/// </summary>
		private int fontSize;
		private string showText;
		private string makeText;
		private string drawText;
		private int drawIndex = 0;
		private string[] textGroup;
		/// <summary>
		/// Font size and colour go back to the text control's defaults, so inline changes from an
		/// earlier message don't carry over. drawIndex starts at -1 so the first refill in drawMsg
		/// takes piece 0.
		/// </summary>
		public void talk(string name,string msg)
		{
			drawName(name);
			fontSize = (talkDraw.data as DUIText).fontSize;
			makeText = msg;
			textGroup = IFont.toGroups(msg);
			drawIndex = -1;
			drawText = "";
			color = (talkDraw.data as DUIText).fontColor;
			talkDraw.clearImage();

			drawMsg();
		}
		
		private void drawName(string name)
        {
			// When a name is present its background follows setB, so it stays hidden while
			// setThis(false) is in force.
			if (name.Length <= 0)
            {
				nameDraw.Visible = false;
				nameBack.Visible = false;
			}
			else
            {
				nameDraw.Visible = true;
				nameBack.Visible = setB;
            }
			CUIUI.setText(nameDraw,name);

			// The background is rebuilt to fit the name: width is the text width plus twice the
			// text's x offset, e.g. 120 and 10 give 140. The old bitmap is disposed before the new
			// one is set, and the name text is placed again since its size changed.
			DUIAutoPic auto = Root.RP.Copy(nameBack.data as DUIAutoPic);
			auto.width = (int)(nameDraw.Width + nameDraw.data.x * 2);

			Bitmap autoBitmap = USprite.getAutoPic(auto);
			nameBack.disposeBitmap();
			nameBack.setBitmap(autoBitmap);
			initUBasePoint(nameDraw, nameDraw.data);
        }
		private DColor color;
		/// <summary>
		/// dx and dy are where text starts inside talkDraw, dw a right margin kept free for a
		/// right-side face. spacingH and spacingV scale glyph width and line height. setB is the
		/// last visibility flag from setThis.
		/// </summary>
		double dx = 0, dy = 0, dw = 0;
        double spacingH = 1;
        double spacingV = 1.2;
        bool setB = true;
        /// <summary>
        /// When a piece is used up, the next one is converted by textAnalysis and measured. If it
        /// would pass the usable width it starts on a new line, e.g. width 800 and x 20 give a
        /// limit of 760, so at tx 700 an 80-wide piece wraps. Characters are then consumed one at a
        /// time.
        /// </summary>
        private void drawMsg()
		{
			double tx = dx;
			double ty = dy;

			while(true)
            {
				string otest = "";
				if (drawText == null || drawText.Length <= 0 && drawIndex < textGroup.Length -1)
				{
					drawIndex++;
					drawText = textAnalysis(textGroup[drawIndex]);
					double testText = getDrawTextW(drawText, fontSize);
					if (tx + testText >= talkDraw.Width - talkDraw.data.x * 2)
					{
						
						ty += IFont.getHeight(otest, fontSize) * spacingV;
						tx = dx;
					}
				}
				// Only reached empty once no piece remains, which ends the message.
				if (drawText.Length <= 0) break;
                otest = drawText.Substring(0, 1);
                drawText = drawText.Substring(1);
				char c = otest.ToCharArray()[0];
				// Line break: x goes back to the origin and y moves down one line times spacingV.
				if (c == 60000)
				{
					ty += IFont.getHeight(otest, 20) * spacingV;
					tx = dx;
				}
				else if (c == 60001)
				{
					// The bracketed argument follows the marker, e.g. "【255,128,0】Hi" gives colour
					// "255,128,0" and leaves "Hi".
					string[] temp = TextToTemp(drawText, "【", "】", "[0-9]{1,}\\s*,\\s*[0-9]{1,}\\s*,\\s*[0-9]{1,}");
					color = new DColor(temp[0]);
					drawText = temp[1];
				}
				else if (c == 60002)
				{
					string[] temp = TextToTemp(drawText, "【", "】", "[0-9]{1,}");
					// int.Parse throws if the bracket holds no digits, since the match is then
					// empty.
					fontSize = int.Parse(temp[0]);
					drawText = temp[1];
				}
				else if (c == 60100)
				{
					// These markers are consumed and nothing is drawn for them.
					continue;
				}
				else if (c == 60101)
				{
					continue;
				}
				else if (c == 60102)
				{
					continue;
				}
				else if (c == 60103)
				{
					continue;
				}
				else if (c == 60104)
				{
					// Its bracketed number is read and dropped.
					string[] temp = TextToTemp(drawText, "【", "】", "[0-9]{1,}");
					drawText = temp[1];
				}
				else if (c == 60105)
				{
					continue;
				}
				else if (c == 60106)
				{
					continue;
				}
				else if (c == 60003)
				{
					string[] temp = TextToTemp(drawText, "【", "】", "[0-9]{1,}");
					int retn = int.Parse(temp[0]);
					// A value id is replaced by the value's string, put in front of the remaining
					// text so it is drawn in the current style without passing through
					// textAnalysis. An unknown id just disappears.
					DValue v = Root.RF.FindValue(retn);
					if (v != null)
					{
						drawText = v.getStringValue() + temp[1];
					}
					else
					{
						drawText = temp[1];
					}
				}
				else
				{
					talkDraw.drawTextQ(otest, (int)tx, (int)ty, color, fontSize);
					tx += IFont.getWidth(otest, fontSize) * spacingH;
					// Wraps after a glyph once x passes the usable width minus the face margin dw.
					if (tx > talkDraw.Width - talkDraw.data.x * 2 - dw)
					{
						tx = dx;
						ty += IFont.getHeight(otest, fontSize) * spacingV;
					}
				}
            }
			// The bitmap is refreshed once after the loop, so the whole message shows at once.
			talkDraw.reImage();
        }
		/// <summary>
		/// Handles markers as drawMsg does but draws nothing, tracking the widest x reached. Line
		/// breaks reset x, so it returns the widest line, not the total, e.g. "ab", break, "c" at
		/// 10 each gives 20.
		/// </summary>
		private double getDrawTextW(string msg, int fs)
        {
			string otext = new string(msg.ToCharArray());
			int ofontSize = fs;

			double olx = 0;

			double tx = 0;
			double ty = 0;
			while(true)
            {
				if (otext.Length <= 0) break;
                string otest = otext.Substring(0, 1);
                otext = otext.Substring(1);
                char c = otest.ToCharArray()[0];
                if (c == 60000)
                {
                    ty += IFont.getHeight(otest, ofontSize) * 1.2;
                    tx = 0;
                }
                else if (c == 60001)
                {
                    string[] temp = TextToTemp(otext, "【", "】", "#[0-9a-fA-F]{8}");
                    otext = temp[1];
                }
                else if (c == 60002)
                {
                    string[] temp = TextToTemp(otext, "【", "】", "[0-9]{1,}");
                    ofontSize = int.Parse(temp[0]);
                    otext = temp[1];
                }
                else if (c == 60100)
                {
                    continue;
                }
                else if (c == 60101)
                {
                    continue;
                }
                else if (c == 60102)
                {
                    continue;
                }
                else if (c == 60103)
                {
                    continue;
                }
                else if (c == 60104)
                {
                    string[] temp = TextToTemp(otext, "【", "】", "[0-9]{1,}");
                    otext = temp[1];
                }
                else if (c == 60105)
                {
                    continue;
                }
                else if (c == 60106)
                {
                    continue;
                }
                else if (c == 60003)
                {
                    string[] temp = TextToTemp(otext, "【", "】", "[0-9]{1,}");
                    int retn = int.Parse(temp[0]);
                    DValue v = Root.RF.FindValue(retn);
                    if (v != null)
                    {
                        otext = v.getStringValue() + temp[1];
                    }
                    else
                    {
                        otext = temp[1];
                    }
                }
                else
                {
                    tx += IFont.getWidth(otest, ofontSize) * spacingH;
					if(tx > olx)
                    {
						olx = tx;
                    }
                }
            }
			return olx;
            
        }
		/// <summary>
		/// Returns the regex match inside the first s…e pair, trimmed of edge newlines, plus the
		/// rest of the text. The rest is cut from the start, so callers must pass text that begins
		/// with s. A missing e makes Substring throw.
		/// </summary>
		private string[] TextToTemp(string mainText, string s, string e,string rex)
		{
			string tempText = mainText.Substring(mainText.IndexOf(s) + 1, mainText.IndexOf(e) - (mainText.IndexOf(s) + 1)); ;
			mainText = mainText.Substring(tempText.Length + s.Length + e.Length);
			string atext = System.Text.RegularExpressions.Regex.Match(tempText, rex).Value;
			string btext = System.Text.RegularExpressions.Regex.Replace(atext, "^[\n]{1,}", "");
			string ctext = System.Text.RegularExpressions.Regex.Replace(btext, "[\n]{1,}$", "");

			return new string[] { ctext, mainText };
		}
		/// <summary>
		/// The argument-taking markers get a 【 inserted after them so TextToTemp finds its opening
		/// bracket right after the marker. #RUBYEND and #WAITIN are replaced before #RUBY and
		/// #WAIT, since the shorter tags are prefixes of the longer ones.
		/// </summary>
		private string textAnalysis(string str)
		{
			string text = str;
			text = str.Replace("^^^", ISprite.intToCharToASCII(60000));

			text = System.Text.RegularExpressions.Regex.Replace(text, "#LINE", ISprite.intToCharToASCII(60000));
			text = System.Text.RegularExpressions.Regex.Replace(text, "#COLOR", ISprite.intToCharToASCII(60001) + "【");
			text = System.Text.RegularExpressions.Regex.Replace(text, "#FNSIZE", ISprite.intToCharToASCII(60002) + "【");
			text = System.Text.RegularExpressions.Regex.Replace(text, "#USER", ISprite.intToCharToASCII(60100));
			text = System.Text.RegularExpressions.Regex.Replace(text, "#SCRET", ISprite.intToCharToASCII(60104) + "【");
			text = System.Text.RegularExpressions.Regex.Replace(text, "#RET", ISprite.intToCharToASCII(60003) + "【");
			text = System.Text.RegularExpressions.Regex.Replace(text, "#RUBYEND", ISprite.intToCharToASCII(60106));
			text = System.Text.RegularExpressions.Regex.Replace(text, "#RUBY", ISprite.intToCharToASCII(60105));
			text = System.Text.RegularExpressions.Regex.Replace(text, "#WAITIN", ISprite.intToCharToASCII(60103));
			text = System.Text.RegularExpressions.Regex.Replace(text, "#WAIT", ISprite.intToCharToASCII(60101));
			return text;
		}

		/// <summary>
		/// Places the sprite with its definition's HPointUI/VPointUI, relative to the rectangle of
		/// the sibling named by its reference, or to an empty Rect when there is none.
		/// </summary>
		public void initUBasePoint(UBase sp, DUICtrlBase ctrl)
		{
			Rect rect = getCtrlRect(ctrl, sp.flist);
			sp.X = ctrl.HPointUI(sp.Size, rect);
			sp.Y = ctrl.VPointUI(sp.Size, rect);
		}

		/// <summary>
		/// Controls without a reference are placed first, so those they anchor have positions
		/// before dependents read their Rect. A chain of references further down depends on list
		/// order.
		/// </summary>
		public void updateAllPoint(List<UBase> ccs)
		{

			for (int a = 0;a < ccs.Count;a++)
			{
				if (ccs[a].data.reference == "")
				{
					initUBasePoint(ccs[a], ccs[a].data);
				}
			}
			for (int a = 0; a < ccs.Count; a++)
			{
				if (ccs[a].data.reference != "")
				{
					initUBasePoint(ccs[a], ccs[a].data);
				}
			}
		}
		private Rect getCtrlRect(DUICtrlBase data, List<UBase> ctrls)
		{
			// An empty reference and an unmatched key both give an empty Rect.
			if (data.reference == "") return new Rect();
			for (int a = 0;a < ctrls.Count;a++)
			{
				if (ctrls[a].data.key == data.reference)
				{
					return ctrls[a].Rect;
				}
			}
			return new Rect();
		}
		/// <summary>
		/// Sets positions from the baseline, so repeated calls don't build up. It also undoes any
		/// name shift from setOther, and the face is not moved.
		/// </summary>
		public void setPoint(int x, int y)
        {
			talkBack.X = oldPoint[0] + x;
			talkBack.Y = oldPoint[1] + y;

			talkDraw.X = oldPoint[2] + x;
			talkDraw.Y = oldPoint[3] + y;

			nameBack.X = oldPoint[4] + x;
			nameBack.Y = oldPoint[5] + y;

			nameDraw.X = oldPoint[6] + x;
			nameDraw.Y = oldPoint[7] + y;

			buttonSkip.X = oldPoint[8] + x;
			buttonSkip.Y = oldPoint[9] + y;

			buttonAuto.X = oldPoint[10] + x;
			buttonAuto.Y = oldPoint[11] + y;

			buttonMenu.X = oldPoint[12] + x;
			buttonMenu.Y = oldPoint[13] + y;
		}

		public void setThis(bool b, string pointX,string pointY)
        {
			// Resetting the origin and margin here is why setFace and setOther must come after
			// this call.
			dx = 0;
			dy = 0;
			dw = 0;

			nameBack.Visible = b;

			talkBack.Visible = b;

			buttonSkip.Visible = b;
			buttonAuto.Visible = b;
			buttonMenu.Visible = b;
			setB = b;
			// When shown, the text layer matches the panel size; otherwise it covers the whole
			// game area.
			if (b)
            {
				talkDraw.disposeBitmap();
				talkDraw.setBitmap(new Bitmap((int)talkBack.Width, (int)talkBack.Height));
			}
			else
            {
				talkDraw.disposeBitmap();
				talkDraw.setBitmap(new Bitmap(Root.RV.NowProject.gameWidth, Root.RV.NowProject.gameHeight));
			}
			// pointX picks vertical placement. "center" with game height 720 and Height 200 moves
			// down 260. "right" puts it 20 above the bottom, 500. Other values are parsed as
			// numbers, and only that case uses pointY.
			if(pointX == "left")
            {
				setPoint(0, 0);
			}
			else if(pointX == "center")
            {
				setPoint(0, (int)((Root.RV.NowProject.gameHeight - Height) / 2));
			}
			else if (pointX == "right")
			{
				setPoint(0, (int)(Root.RV.NowProject.gameHeight - Height - 20));
			}
			else
            {
				setPoint(int.Parse(pointX), int.Parse(pointY));
			}
		}
		/// <summary>
		/// Name shifts and origin changes add to current values, so calling this twice doubles
		/// them.
		/// </summary>
		public void setOther(double hd,double vd,int ndx,int ndy,int mdx,int mdy)
        {
			spacingH = hd;
			spacingV = vd;

			nameBack.X += ndx;
			nameDraw.X += ndx;
			nameBack.Y += ndy;
			nameDraw.Y += ndy;

			dx += mdx;
			dy += mdy;
		}
		/// <summary>
		/// Disposes any previous face first; an empty path leaves none. A left face pushes the text
		/// origin right by its width; a right face reserves its width in dw.
		/// </summary>
		public void setFace(string path,string pointX,string pointY)
        {
			if(face != null)
            {
				face.dispose();
				face = null;
            }
			if (path.Length <= 0) return;
			face = new USprite(canvas, Root.RF.LoadBitmap(Root.RV.WorkPath + "/pic/" + path));
			face.Z = 8002;
			if (pointX.IndexOf("_") < 0)
			{
				if (pointX == "left")
				{
					face.X = talkBack.X;
					face.Y = talkBack.Y + talkBack.Height - face.Height;
					dx += face.Width;
				}
				else if (pointX == "right")
				{
					face.X = talkBack.X + talkBack.Width - face.Width;
					face.Y = talkBack.Y + talkBack.Height - face.Height;
					dw = face.Width;
				}
				else
				{
					face.X = talkBack.X + int.Parse(pointX);
					face.Y = talkBack.Y + talkBack.Height - face.Height + int.Parse(pointY);
					dx += face.Width + int.Parse(pointX);
				}
			}
			else
			{
				// In the "side_offset" form pointY must also contain "_". Any side other than
				// "left" is treated as right, e.g. width 200 and offset -10 shift the face 10 left
				// and set dw to 210.
				string[] ponx = pointX.Split('_');
				string[] pony = pointY.Split('_');
				if (ponx[0] == "left")
				{
					face.X = talkBack.X + int.Parse(ponx[1]);
					face.Y = talkBack.Y + talkBack.Height - face.Height + int.Parse(pony[1]);
					dx += face.Width + int.Parse(ponx[1]);
				}
				else
				{
					face.X = talkBack.X + talkBack.Width - face.Width + int.Parse(ponx[1]);
					face.Y = talkBack.Y + talkBack.Height - face.Height + int.Parse(pony[1]);
					dw = face.Width - int.Parse(ponx[1]);
				}
			}
		}

		/// <summary>
		/// Hides the seven parts at once, with no animation; the face is not touched.
		/// </summary>
		public void fadeOut()
		{
			talkBack.Visible = false;
			talkDraw.Visible = false;
			nameBack.Visible = false;
			nameDraw.Visible = false;
			buttonSkip.Visible = false;
			buttonAuto.Visible = false;
			buttonMenu.Visible = false;
		}

		/// <summary>
		/// Every part returns to the last setThis flag, including the name parts whatever the
		/// current name.
		/// </summary>
		public void fadeIn()
		{
			talkBack.Visible = setB;
			talkDraw.Visible = setB;
			nameBack.Visible = setB;
			nameDraw.Visible = setB;
			buttonSkip.Visible = setB;
			buttonAuto.Visible = setB;
			buttonMenu.Visible = setB;
		}
		/// <summary>
		/// Forwards press events from the panel, text and name sprites to onClick; with no
		/// subscriber nothing happens.
		/// </summary>
		private void Sp_onDown(UBase uCtrl, MouseButtonEventArgs e)
		{
			onClick?.Invoke();
		}
		private USprite initButton(DUIButton button, ZoomableCanvas zc,List<UBase> flist)
		{
			Bitmap bp = null;
			// With picType 1, pic1 is a value id whose string is the image file name; an unknown
			// id leaves the bitmap null. Otherwise pic1 is the file name itself.
			if (button.picType == 1)
			{
				DValue value = Root.RF.FindValue(button.pic1);
				if (value != null)
				{
					bp = Root.RF.CacheGetBitmap(Root.RV.WorkPath + "/pic/" + value.getStringValue());
				}
			}
			else
			{
				bp = Root.RF.CacheGetBitmap(Root.RV.WorkPath + "/pic/" + button.pic1);
			}

			USprite up = new USprite(zc, bp);

			up.data = button;
			up.Z = button.level;
			// Zoom is stored in percent and opacity in 0–255, e.g. 128 gives about 0.502. Buttons
			// are not wired to onClick.
			up.ZoomX = button.zoomX * 1.0 / 100;
			up.ZoomY = button.zoomY * 1.0 / 100;
			up.Opacity = button.opacity * 1.0 / 255;
			up.Angle = button.angle;
			up.drawMinText(button.text);
			up.flist = flist;
			return up;
		}
		private USprite initAutoPic(DUIAutoPic aPic, ZoomableCanvas zc, bool isDown, List<UBase> flist)
		{
			Bitmap bp = USprite.getAutoPic(aPic);
			USprite up = new USprite(zc, bp);

			up.data = aPic;
			up.Z = aPic.level;
			up.Opacity = aPic.opacity * 1.0 / 255;
			if (isDown) up.onDown += Sp_onDown;
			up.flist = flist;
			return up;
		}
		private USprite initText(DUIText text, ZoomableCanvas zc, List<UBase> flist,bool isDown)
        {
			// The bitmap is sized by measuring the text with its colour and size written in front,
			// using line spacing 1.2.
			ISprite.JSize jSize = ISprite.getDrawTextSize(text.fontColor.TColor() + "#|" + text.fontSize.ToString() + "【" + text.getDrawText(), text.isAutoNewLine, text.lineSize, 1.2);
			USprite up = new USprite(zc, new Bitmap((int)jSize.width, (int)jSize.height));
			up.drawUIText(text);

			up.data = text;
			up.Z = text.level;

			up.ZoomX = text.zoomX * 1.0 / 100;
			up.ZoomY = text.zoomY * 1.0 / 100;
			up.Opacity = text.opacity * 1.0 / 255;
			up.flist = flist;
			if (isDown)
			{
				up.onDown += Sp_onDown;
			}
			up.Angle = text.angle;
			return up;
		}
	}
}
